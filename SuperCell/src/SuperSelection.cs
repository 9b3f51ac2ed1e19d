using System.Collections.Generic;

namespace SuperCell;

/// <summary>
/// What is chosen in the main window: the sample, and the focused cell with its indexes.
/// </summary>
public class SuperSelection
{
    public CellSampleCompoundRoot Cell;
    public int Compound, Dilution, Separation, CompoundSet;
    public string SampleNumber = "";

    public string GetSampleNumber()
    {
        return SampleNumber;
    }
}

/// <summary>
/// Sorted distinct values of the super batch; Dilutions and Signals index the grid's columns.
/// </summary>
public class SuperCategory
{
    public List<string> CompoundSets = new List<string>();
    public List<string> SampleNumbers = new List<string>();
    public List<string> Separations = new List<string>();
    public List<int> Dilutions = new List<int>();
    public List<int> Signals = new List<int>();
}
