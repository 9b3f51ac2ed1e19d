using System;

namespace SuperCell
{
    /// <summary>
    /// Fixed-row header of a dilution: ViewDataFile draws the data file of the focused separation
    /// and compound, which ControlsDataFile sets through Update.
    /// </summary>
    public class CellDataFile : CellSampleRoot
    {
        public CellDataFile(int dilution) : base(dilution)
        {
            View = ViewDataFile.Default;
        }

        /// <summary>
        /// The value rounded to the given number of significant digits, e.g. 1234.5678 and 4 give
        /// 1235, 0.012345 and 2 give 0.012. Zero, NaN and infinities come back unchanged.
        /// </summary>
        public double SetSigFigs(double value, int digits)
        {
            if (value == 0 || Double.IsNaN(value) || Double.IsInfinity(value))
                return value;
            int decimals = digits - 1 - (int)Math.Floor(Math.Log10(Math.Abs(value)));
            double scale = Math.Pow(10, Math.Abs(decimals));
            return decimals >= 0
                ? Math.Round(value * scale, MidpointRounding.AwayFromZero) / scale
                : Math.Round(value / scale, MidpointRounding.AwayFromZero) * scale;
        }
    }

    /// <summary>
    /// Fixed-row header above a dilution's internal standard column.
    /// </summary>
    public class CellIstd : CellSampleRoot
    {
        public CellIstd(int dilution) : base(dilution)
        {
            Value = "ISTD";
        }
    }

    /// <summary>
    /// Fixed-row header above a dilution's signal column: signal 0 is the target, the others its
    /// qualifiers.
    /// </summary>
    public class CellSignal : CellIstd
    {
        public CellSignal(int dilution, int signal) : base(dilution)
        {
            Value = signal == 0 ? "Target" : "Qualifier " + signal;
        }
    }
}
