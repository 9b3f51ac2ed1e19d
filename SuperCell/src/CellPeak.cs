/*
 * A grid cell for one signal of a CellDataCompound. It shows that signal's entry of the compound's
 * Values, and its properties read the compound's per-signal arrays by Signal. A peak state set
 * through State is persisted in TablePeakAttributes under sample number, data file, result code,
 * compound name and signal, and is reapplied when the cell is built.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace SuperCell
{
	public class CellPeak : CellDataRoot
	{
		public CellDataCompound		DataCompoundCell;
		
		public CellPeak (CellDataCompound compoundCell, int iSeparation, int iDilution, int iCompound, int iSignal) : base(iSeparation, iDilution, iCompound, iSignal)
		{
			AddController (ControlsPeak.Default);
			View = ViewPeak.Default;

			DataCompoundCell = compoundCell;
			Value = compoundCell.Values == null ? null : compoundCell.Values[iSignal];

			DataRow[] rows = SuperDataSet.superDataSet.TablePeakAttributes.Rows.Cast<DataRow>().Where(
				r => (string)r["SampleNumber"] == SuperDataSet.SuperSelection.GetSampleNumber() &&
				(string)r["DataFileName"] == DataCompoundCell.DataFileName &&
				(string)r["ResultCode"] == DataCompoundCell.CompoundCell.ResultCell.ResultCode &&
				(string)r["CompoundName"] == DataCompoundCell.CompoundCell.CompoundName &&
				(int)r["SignalID"] == iSignal).ToArray();

			// The stored state, saved as an integer, overrides the compound's State entry for this
			// signal.
			if (rows.Length > 0)
				compoundCell.State[iSignal]	= (CellPeakState)(sbyte)(int)rows[0]["State"];
		}
		
		public double FinalConcentration { get { return DataCompoundCell.FinalConcentration[Signal]; } }
		public bool Passed { get { return DataCompoundCell.Passed != null && DataCompoundCell.Passed[Signal]; } }
		public bool HasPeak { get { return DataCompoundCell.HasPeak != null && DataCompoundCell.HasPeak[Signal]; } }

		public CellPeakState State
		{
			get { return DataCompoundCell.State[Signal]; }
			set
			{
				// Only a peak with a valid response can take a state other than Default.
				CellPeakState s		= ValidResponse && HasPeak ? value : CellPeakState.Default;

				if(DataCompoundCell.State[Signal] != s)
				{
					SuperDataSet.Modified	= true;
					// Writes the row under the same five keys the constructor reads, with
					// acceptChanges true.
					SuperDataSet.superDataSet.TablePeakAttributes.LoadDataRow(new object[] {
						SuperDataSet.SuperSelection.GetSampleNumber(), DataCompoundCell.DataFileName, DataCompoundCell.CompoundCell.ResultCell.ResultCode, DataCompoundCell.CompoundCell.CompoundName, Signal, s }, true);
				}

				// The state is updated, logged to the audit trail and the compound cell re-decides
				// its peak only when the state actually changes.
				if (DataCompoundCell.State[Signal] != s)
				{
					SuperDataSet.Modified = true;
					DataCompoundCell.State[Signal] = s;
					SuperDataSet.AddAuditTrail("CellPeakState", string.Format("DataFile {0}, Compound {1}, Signal {2}, State={3}", DataCompoundCell.DataFileName, DataCompoundCell.CompoundCell.CompoundName, Signal, s));
					DataCompoundCell.CompoundCell.DecidePeak();
				}
			}
		}

		public bool ValidResponse { get { return DataCompoundCell.ValidResponse != null && DataCompoundCell.ValidResponse[Signal]; } }

		public bool AutoDecided { get { return DataCompoundCell.CompoundCell.AutoDecided == this; } }
		public bool AboveCalibrationRange { get { return DataCompoundCell.AboveCalibrationRange[Signal]; } }
		public bool BelowCalibrationRange { get { return DataCompoundCell.BelowCalibrationRange[Signal]; } }
		/// <summary>
		/// Within range means neither flag is set, so a concentration equal to a level bound counts
		/// as within.
		/// </summary>
		public bool WithinCalibrationRange { get { return !DataCompoundCell.BelowCalibrationRange[Signal] && !DataCompoundCell.AboveCalibrationRange[Signal]; } }
	}
}
