/*
 * Resolves the data-set rows that one compound needs for a sample cell. The base constructor runs
 * Update first, so BatchId and SampleId are already set when this body looks up the target
 * compound by name in that batch and sample. From that row it follows the internal-standard
 * compound to its peak 0, and the primary hit to its peak row. The cell shows as a left header
 * when the compound has no row, and as right-aligned normal otherwise.
 */
using System;
using System.Linq;
using SourceGrid;
using SourceGrid.Cells.Controllers;
using System.Data;

namespace SuperCell
{
    public abstract class CellSampleCompoundRoot : CellSampleRoot
    {

        public int Compound;
        public short CompoundId, IstdCompoundId;
        /// <summary>
        /// Each of these rows stays null when its lookup finds no match, so callers must check them
        /// before use.
        /// </summary>
        public DataRow TargetCompoundRow, IstdCompoundRow;
        public DataRow PeakRow, IstdPeakRow;
        public DataRow QCompoundRow;
        
        public CellSampleCompoundRoot(int iSeparation, int iDilution, int compound) :
            base(iDilution, iSeparation, compound)
        {
            View = QView.NormalRight;
            AddController(ControlsDataFile.Default);

            this.Compound = compound;
            QCompoundRow = SuperDataSet.superDataSet.RowsSortedSuperCompound[compound];
            string compoundName = (string)QCompoundRow["CompoundName"];

            // Single quotes in the name are doubled so it stays one string literal in the filter
            // expression, e.g. 5'-AMP becomes 5''-AMP.
            DataRow[] cs = SuperDataSet.superDataSet.TableTargetCompound.Select(
                String.Format("BatchID={0} AND SampleID={1} AND CompoundName='{2}'", BatchId, SampleId, compoundName.Replace("'", "''")));
            switch (cs.Length)
            {
                case 0:
                    View = QView.HeaderLeft;
                    break;
                case 1:
                    TargetCompoundRow = cs[0];
                    CompoundId = (short)TargetCompoundRow["CompoundID"];
                    // A null ISTDCompoundID becomes -1, so the lookup below then only matches rows
                    // whose CompoundID is -1.
                    IstdCompoundId = TargetCompoundRow.IsNull("ISTDCompoundID") ? (short)-1 : (short)TargetCompoundRow["ISTDCompoundID"];
                    DataRow[] istdCompoundRows = SuperDataSet.superDataSet.TableTargetCompound.Select(
                                      String.Format("BatchID={0} AND SampleID={1} AND CompoundID='{2}'", BatchId, SampleId, IstdCompoundId));
                    if (istdCompoundRows.Length == 1)
                    {
                        IstdCompoundRow = istdCompoundRows[0];
                        // The internal standard's peak is always read at PeakID 0, while the
                        // target uses its primary hit instead.
                        short peakId = 0;
                        DataRow[] istdPeakRows =
                      SuperDataSet.superDataSet.TablePeak.Select(
                        String.Format("BatchID={0} AND SampleID={1} AND CompoundID={2} AND PeakID={3}",
                          BatchId, SampleId, IstdCompoundId, peakId));
                        if (istdCompoundRows.Length == 1 && istdPeakRows.Length != 0)
                        {
                            IstdPeakRow = istdPeakRows[0];
                        }
                    }
                    // This uses the same -1 convention: with no primary hit, the lookup only finds
                    // a peak stored with PeakID -1.
                    short primaryHitPeakId = TargetCompoundRow.IsNull("PrimaryHitPeakID") ? (short)-1 : (short)TargetCompoundRow["PrimaryHitPeakID"];
                    DataRow[] hr =
                      SuperDataSet.superDataSet.TablePeak.Select(
                        String.Format("BatchID={0} AND SampleID={1} AND CompoundID={2} AND PeakID={3}",
                          BatchId, SampleId, CompoundId, primaryHitPeakId));
                    // No peak leaves PeakRow null and is not an error, but more than one row for
                    // the key throws.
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
                default:
                    {
                        throw new Exception(String.Format("A compound occurs multiple time in (Batch)\n{0}", compoundName.Replace("'", "''")));
                    }
            }
        }
    }
}
