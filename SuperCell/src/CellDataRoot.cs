/*
 * Base for grid cells that show one signal of a compound in a sample. Signal k maps to QualifierID
 * k-1, and the constructor fetches that qualifier's target row and its peak with PeakID 0. Missing
 * rows leave those fields null and Signal at 0, and more than one match at either step throws.
 */
using SourceGrid.Cells.Controllers;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace SuperCell
{
	public abstract class CellDataRoot : CellSampleCompoundRoot
	{
		public int			Signal;
		public short		QualifierId;
		public DataRow		TargetQualifierRow;
		public DataRow		PeakQualifierRow;

		public CellDataRoot(int iSeparation, int iDilution, int iCompound, int signal) : base(iSeparation, iDilution, iCompound)
		{
			QualifierId	= (short)(signal - 1);

			// Without a target compound the cell becomes a left header.
			if(TargetCompoundRow == null)
			{
				View	= QView.HeaderLeft;
				return;
			}

			DataRow[] TargetQualifierRows	= SuperDataSet.superDataSet.TableTargetQualifier.Select(string.Format("BatchID={0} AND SampleID={1} AND CompoundID={2} AND QualifierID={3}", BatchId, SampleId, CompoundId, QualifierId));
			switch(TargetQualifierRows.Length)
			{
				case 0:
					return;

				case 1:
					TargetQualifierRow		= TargetQualifierRows[0];
					short PeakId					= 0;
					Signal					= signal;
					DataRow[] PeakQualifierRows	= SuperDataSet.superDataSet.TablePeakQualifier.Select(string.Format(
						"BatchID={0} AND SampleID={1} AND CompoundID={2} AND QualifierID={3} AND PeakID={4}", BatchId, SampleId, CompoundId, QualifierId, PeakId));
					switch(PeakQualifierRows.Length)
					{
						case 0:
							return;

						case 1:
							PeakQualifierRow		= PeakQualifierRows[0];
							return;
					}
					break;
			}

			throw new Exception("Should not occur");
		}
	}
}
