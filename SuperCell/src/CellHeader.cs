namespace SuperCell
{
    /// <summary>
    /// Corner header above the result column.
    /// </summary>
    public class CellHResult : CellHRoot
    {
        public CellHResult()
        {
            Value = "Result";
        }
    }

    /// <summary>
    /// Corner header of the row with the dilutions' data files.
    /// </summary>
    public class CellHDilution : CellHRoot
    {
        public CellHDilution()
        {
            Value = "Dilution";
        }
    }

    /// <summary>
    /// Corner header of the row with the signals.
    /// </summary>
    public class CellHSignal : CellHRoot
    {
        public CellHSignal()
        {
            Value = "Signal";
        }
    }

    /// <summary>
    /// Corner header above the separation column.
    /// </summary>
    public class CellHSeparation : CellHRoot
    {
        public CellHSeparation()
        {
            Value = "Sep.";
        }
    }
}
