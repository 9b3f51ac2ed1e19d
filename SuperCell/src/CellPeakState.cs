namespace SuperCell;

/// <summary>
/// Review state of one peak signal; the sign carries the meaning, rows store it as int.
/// </summary>
public enum CellPeakState : sbyte
{
    Rejected = -1,
    Default = 0,
    Accepted = 1
}

/// <summary>
/// Whether a compound may take part in its result code's sum; negative leaves it out.
/// </summary>
public enum CellCompoundSumState : sbyte
{
    Excluded = -1,
    Default = 0
}
