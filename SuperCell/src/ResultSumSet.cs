/*
 * Scores a candidate set of compounds once, at construction, by its summed ReportedResult and its
 * count of selected peaks. CompareTo ranks sets with the most selections first, then the smallest
 * sum.
 */
using System;
using System.Collections.Generic;

namespace SuperCell;

internal class ResultSumSet : IComparable
{
    public double SummedResult;
    public int SelectedCompounds;
    public IList<CellCompound> CompoundList;

    public ResultSumSet( IList<CellCompound> list )
    {
        CompoundList = list;
        Sum();
    }

    void Sum()
    {
        SummedResult = 0;
        SelectedCompounds = 0;
        foreach ( CellCompound c in CompoundList )
        {
            SummedResult += c.ReportedResult;
            // Every peak number of an auto-decided compound is counted, not one per compound: peak
            // lists of 2 and 1 give 3.
            if ( c.AutoDecided != null ) SelectedCompounds += c.PeakNumbers.Count;
        }
    }

    public int CompareTo(object other)
    {
        ResultSumSet x = (ResultSumSet) other;
        int cmp = -SelectedCompounds.CompareTo( x.SelectedCompounds ); // - for reverse sorting: most selections first
        if ( cmp != 0 ) return cmp;
        cmp = SummedResult  .CompareTo( x.SummedResult ); // least result first
        return cmp;
    } 
}
