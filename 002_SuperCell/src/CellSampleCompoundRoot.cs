using System;
using System.Linq;
using SourceGrid;
using SourceGrid.Cells.Controllers;
using System.Data;

namespace SuperCell
{
    /// <summary>
    /// Adds target and ISTD compound rows and peak rows on top of the sample's batch lookup.
    /// </summary>
    public abstract class CellSampleCompoundRoot : CellSampleRoot
    {

        public int Compound;
        public short CompoundId, IstdCompoundId;
        public DataRow TargetCompoundRow, IstdCompoundRow;
        public DataRow PeakRow, IstdPeakRow;
        public DataRow QCompoundRow;
        
        /// <summary>
        /// The base constructor runs Update first, so BatchId and SampleId are set (or -1) before
        /// the lookups below.
        /// </summary>
        public CellSampleCompoundRoot(int iSeparation, int iDilution, int compound) :
            base(iDilution, iSeparation, compound)
        {
            View = QView.NormalRight;
            AddController(ControlsDataFile.Default);

            this.Compound = compound;
            QCompoundRow = SuperDataSet.superDataSet.RowsSortedSuperCompound[compound];
            string compoundName = (string)QCompoundRow["CompoundName"];

            DataRow[] cs = SuperDataSet.superDataSet.TableTargetCompound.Select(
                String.Format("BatchID={0} AND SampleID={1} AND CompoundName='{2}'", BatchId, SampleId, compoundName.Replace("'", "''")));
            switch (cs.Length)
            {
                // The compound is absent from this batch, so it is shown as a header and every row
                // field stays null.
                case 0:
                    View = QView.HeaderLeft;
                    break;
                case 1:
                    TargetCompoundRow = cs[0];
                    CompoundId = (short)TargetCompoundRow["CompoundID"];
                    // A missing ISTD becomes -1, which matches no compound row, so IstdCompoundRow
                    // stays null.
                    IstdCompoundId = TargetCompoundRow.IsNull("ISTDCompoundID") ? (short)-1 : (short)TargetCompoundRow["ISTDCompoundID"];
                    DataRow[] cs2 = SuperDataSet.superDataSet.TableTargetCompound.Select(
                                      String.Format("BatchID={0} AND SampleID={1} AND CompoundID='{2}'", BatchId, SampleId, IstdCompoundId));
                    if (cs2.Length == 1)
                    {
                        IstdCompoundRow = cs2[0];
                        // The ISTD peak is always looked up at PeakID 0, not at the ISTD's primary
                        // hit.
                        short peakId = 0;
                        DataRow[] hr2 =
                      SuperDataSet.superDataSet.TablePeak.Select(
                        String.Format("BatchID={0} AND SampleID={1} AND CompoundID={2} AND PeakID={3}",
                          BatchId, SampleId, IstdCompoundId, peakId));
                        if (cs2.Length == 1 && hr2.Length != 0)
                        {
                            IstdPeakRow = hr2[0];
                        }
                    }
                    // A missing primary hit becomes -1, which leaves PeakRow null.
                    short peakId2 = TargetCompoundRow.IsNull("PrimaryHitPeakID") ? (short)-1 : (short)TargetCompoundRow["PrimaryHitPeakID"];
                    DataRow[] hr =
                      SuperDataSet.superDataSet.TablePeak.Select(
                        String.Format("BatchID={0} AND SampleID={1} AND CompoundID={2} AND PeakID={3}",
                          BatchId, SampleId, CompoundId, peakId2));
                    // No peak is allowed and more than one is a data error. The order of the case
                    // labels does not matter.
                    switch (hr.Length)
                    {
                        case 0:
                            break;
                        default:
                            {
                                throw new Exception(String.Format("A compound has multiple peaks\n{0}", compoundName));
                            }
                        case 1:
                            this.PeakRow = hr[0];
                            break;
                    }
                    break;
                // The same compound name twice in one batch sample is a data error.
                default:
                    {
                        throw new Exception(String.Format("A compound occurs multiple time in (Batch)\n{0}", compoundName.Replace("'", "''")));
                    }
            }
        }
    }
}
