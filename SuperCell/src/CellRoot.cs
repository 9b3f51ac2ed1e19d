using System;
using System.Data;

namespace SuperCell
{
    /// <summary>
    /// Base of every cell of the SuperGrid.
    /// </summary>
    public abstract class CellRoot : SourceGrid.Cells.Cell
    {
    }

    /// <summary>
    /// Base of the header cells and of the cells tied to a sample.
    /// </summary>
    public abstract class CellHRoot : CellRoot
    {
        public CellHRoot()
        {
            View = QView.HeaderLeft;
        }
    }

    /// <summary>
    /// A cell of one super compound row; its text form is the compound's name, which the quick
    /// compound bar is searched for.
    /// </summary>
    public abstract class CellCompoundRoot : CellRoot
    {
        public DataRow SuperCompoundRow;

        public CellCompoundRoot(int iCompound)
        {
            SuperCompoundRow = SuperDataSet.superDataSet.RowsSortedSuperCompound[iCompound];
        }

        public override string ToString()
        {
            return String.Format("{0}", SuperCompoundRow["CompoundName"]);
        }
    }

    public abstract class CellHCompoundRoot : CellCompoundRoot
    {
        public CellHCompoundRoot(int iCompound) : base(iCompound)
        {
        }
    }

    /// <summary>
    /// A cell of one separation row of a super compound; its text is its own value.
    /// </summary>
    public abstract class CellSeparationRoot : CellRoot
    {
        public DataRow SuperCompoundRow;

        public CellSeparationRoot(int iCompound)
        {
            SuperCompoundRow = SuperDataSet.superDataSet.RowsSortedSuperCompound[iCompound];
            View = QView.HeaderLeft;
        }
    }

    /// <summary>
    /// Shows one of the compound's separations; the grid gives each separation its own row.
    /// </summary>
    public class CellSeparation : CellSeparationRoot
    {
        public CellSeparation(int iCompound, int iSeparation) : base(iCompound)
        {
            Value = ((string)SuperCompoundRow["Separations"]).Split(' ')[iSeparation];
        }
    }
}
