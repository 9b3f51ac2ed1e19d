/*
 * Locates the batch and sample that hold one compound for a given separation and dilution group,
 * and keeps their rows in public fields for subclasses. Update can be called again to move the
 * cell to another separation or compound, and it rewrites every field it sets, to -1 or null when
 * nothing matches.
 */
using System;
using System.Linq;
using SourceGrid;
using SourceGrid.Cells.Controllers;
using System.Data;

namespace SuperCell
{
    public abstract class CellSampleRoot : CellHRoot
    {
        public int DilutionGroup;
        public int Separation;
        public int CompoundSet;
        public short BatchId, SampleId;
        public DataRow BatchRow;
        public DataRow QBatchRow, BatchInfoRow;
        
        /// <summary>
        /// This constructor leaves Separation, CompoundSet, BatchId and SampleId at 0 and the rows
        /// null, not at the -1 that Update uses for no match.
        /// </summary>
        public CellSampleRoot(int dilution)
        {
            DilutionGroup = dilution;
        }

        public CellSampleRoot(int dilution, int iSeparation, int compound)
        {
            DilutionGroup = dilution;
            Update(iSeparation, compound);
        }
        
        public virtual void Update(int iSeparation, int iCompound)
        {
            this.Separation = iSeparation;
            DataRow rc = SuperDataSet.superDataSet.RowsSortedSuperCompound[iCompound];
            String resultCode = (String)rc["ResultCode"];
            String batchCodes = (String)rc["BatchCodes"];
            // Separations is a space-separated list and iSeparation indexes it, so it must be
            // below the item count, e.g. 0 or 1 for "A B".
            String[] separations = ((String)rc["Separations"]).Split(' ');
            // The last clause keeps batches whose BatchCode is a substring of the compound's
            // BatchCodes, e.g. code B2 matches "A1 B2".
            String where = String.Format("SampleNumber='{0}' AND Separation='{1}' AND Dilution={2} AND '{3}' LIKE '%'+BatchCode+'%'",
                SuperDataSet.SuperSelection.GetSampleNumber(), separations[iSeparation], SuperDataSet.superDataSet.SuperCategory.Dilutions[DilutionGroup], batchCodes);
            DataRow[] cs = SuperDataSet.superDataSet.TableSuperBatch.Select(where);
            switch (cs.Length)
            {
                case 0:
                    this.QBatchRow = null;
                    this.CompoundSet = -1;
                    this.BatchRow = null;
                    this.BatchId = -1;
                    this.SampleId = -1;
                    BatchInfoRow = null;
                    break;
                case 1:
                    this.QBatchRow = cs[0];
                    string compoundSet = (string)QBatchRow["CompoundSet"];
                    this.CompoundSet = SuperDataSet.superDataSet.SuperCategory.CompoundSets.IndexOf(compoundSet);
                    // Indexing [0] throws if no Batch row has this data file name, and the same
                    // holds below for the BatchInfo row.
                    this.BatchRow = SuperDataSet.superDataSet.TableBatch.Select(String.Format("DataFileName='{0}'", ((string)this.QBatchRow["DataFileName"]).Replace("'", "''")))[0];
                    this.BatchId = (short)BatchRow["BatchID"];
                    this.SampleId = (short)BatchRow["SampleID"];
                    DataRow[] batchInfos = SuperDataSet.superDataSet.TableSuperBatchInfo.Select(String.Format("BatchID={0}", BatchId));
                    BatchInfoRow = batchInfos[0];
                    break;
                default:
                    {
                        throw new Exception(String.Format("A compound occurs multiple time in (Separation,CompoundSet)\n{0}", resultCode));
                    }
            }
        }
    }
}
