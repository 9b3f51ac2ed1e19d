/*
 * Holds one compound of a result for the current sample. The constructor reads the compound's
 * name, comment and stored selection state, parses peak numbers from a trailing "(n,m)" in the
 * name, and registers them with the owning CellResult. DecidePeak then picks one peak from
 * PeakCellList and derives the detection limits and the reported value that CellResult sums.
 * Changing State writes an audit entry and the compound attribute row, while DoSum is set by the
 * result's sum decision.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Views;

namespace SuperCell
{
    /// <summary>
    /// Contains all peaks for one compound for the whole sample
    /// </summary>
    public class CellCompound : CellHCompoundRoot
    {

        /// <summary>
        /// Name of compound
        /// </summary>
        public string CompoundName;
        /// <summary>
        /// Comment associated to compound (stored as an attribute in superCompound dataset)
        /// </summary>
        public string Comment;

        public List<CellDataCompound> DataCompoundCellList = new List<CellDataCompound>();
        public List<CellPeak> PeakCellList = new List<CellPeak>();
        public List<int> PeakNumbers = new List<int>();
        public bool DoSum = true;

        /// <summary>
        /// Backing field; the constructor sets it directly so that loading a stored state neither
        /// marks the data set modified nor writes an audit entry.
        /// </summary>
        private CellCompoundSumState _fState;
        /// <summary>
        /// Peak selection state (enum)
        /// </summary>
        public CellCompoundSumState State
        {
            set
            {
                if (value != _fState)
                {
                    SuperDataSet.Modified = true;
                    SuperDataSet.AddAuditTrail("CellCompoundSumState",
                                               String.Format("Compound {0}: {1}", CompoundName, value));

                    // LoadDataRow updates the row matching the table's primary key among these
                    // values, or adds a new one, and then accepts the change.
                    SuperDataSet.superDataSet.TableCompoundAttributes.LoadDataRow(new object[]
                                                                                       {
                                                                                       SuperDataSet.SuperSelection.
                                                                                           GetSampleNumber(),
                                                                                       ResultCell.ResultCode,
                                                                                       CompoundName,
                                                                                       value
                                                                                       }, true);
                    _fState = value;
                }
            }
            get { return _fState; }
        }
        /// <summary>
        /// For attributes
        /// </summary>
        public CellResult ResultCell;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iCompound">Index of the compound</param>
        /// <param name="resultCell">Return result based on single compound or the sum of multiple compounds</param>
        public CellCompound(int iCompound, CellResult resultCell) : base(iCompound)
        {
        	// Placeholder limits taken from the settings until DecidePeak computes the real ones.
        	ReportedResult = PeakDetectionLimit = Settings1.Default.DetectionLimit;
        	base.AddController(ControlsCompound.Default);
            ResultCell = resultCell;

            // Get compoundname
            CompoundName = SuperCompoundRow.IsNull("CompoundName")
                                   ? ""
                                   : (string) SuperCompoundRow["CompoundName"];

            // Get the state of this compound for the current sample
            var rows =
                SuperDataSet.superDataSet.TableCompoundAttributes.Rows
                            .Cast<DataRow>()
                            .Where(r =>
                                       String.Format("{0}", r["SampleNumber"]) ==
                                       SuperDataSet.SuperSelection.GetSampleNumber() &&
                                       String.Format("{0}", r["CompoundName"]) == CompoundName).ToArray();

            // The stored value is unboxed as int and narrowed to sbyte before the enum cast;
            // without a stored row the state keeps its default.
            if (rows.Length > 0)
                _fState = (CellCompoundSumState) (sbyte) (int) rows[0]["State"];
                        
            // A name ending in "(3,5)" gives peaks 3 and 5; duplicates are skipped, and each
            // number is also added once to the result's list.
            var match = Regex.Match(CompoundName, @"\(([0-9,]+)\)$");
            if (match.Success)
            {
            	foreach(var p in match.Groups[1].Value.Split(new[]{','},StringSplitOptions.RemoveEmptyEntries)) {
            		var n = int.Parse(p);
            		if (!PeakNumbers.Contains(n)) {
            			PeakNumbers.Add(n);
	            		if (!resultCell.PeakNumbers.Contains(n))
	            			resultCell.PeakNumbers.Add(n);
            		}
            	}
            	PeakNumbers.Sort();
            }
            
            // With no numbers in the name, the compound takes one below the lowest number the
            // result already holds: 3 when it holds 4 and 7, or -1 when it holds none.
            if (PeakNumbers.Count == 0) {
            	// To add a peak number to a compound where none could be found
            	resultCell.PeakNumbers.Sort();
            	var n = resultCell.PeakNumbers.FirstOrDefault() - 1;
            	PeakNumbers.Add(n);
            	resultCell.PeakNumbers.Add(n);
            }
            // Kept sorted because DecideResultCodeSum compares it element by element with a sorted
            // list.
            resultCell.PeakNumbers.Sort();
            
            // Get comment
            Comment = SuperCompoundRow.IsNull("Comment")
                              ? ""
                              : (string) SuperCompoundRow["Comment"];

            View = ViewCompound.Default;
            Value = CompoundName;
        }

        public double Result { get { return AutoDecided?.FinalConcentration ?? 0; } }
        
        public double PeakDetectionLimit;
        public double ReportedResult;
        public bool ReportedResultSmaller = true;
        public double SumDetectionLimit;
        public CellPeak AutoDecided;
        
        /// <summary>
        /// Returns the dilution of the non-rejected peak with the lowest dilution group, or 1 when
        /// there is none.
        /// </summary>
        public double GetFirstNotRejectedDilution()
        {
        	return PeakCellList.Where(p => (p.State != CellPeakState.Rejected)).OrderBy(p => p.DilutionGroup).FirstOrDefault()?.DataCompoundCell.Dilution ?? 1;
        }
        
        public void DecidePeak() {
        	var diluteResult = GetFirstNotRejectedDilution();
        	diluteResult = RoundToSignificantDigits(diluteResult, 1);
        	// Eligible peaks have a valid peak and were either passed or manually accepted. Those
        	// within calibration range come first (false sorts before true), then the lower
        	// dilution group, then the lower concentration.
        	var peak = (
        		from p in PeakCellList
        		where p.HasPeak && p.ValidResponse && p.State != CellPeakState.Rejected && ( p.Passed || p.State == CellPeakState.Accepted )
        		orderby !p.WithinCalibrationRange, p.DilutionGroup, p.FinalConcentration
        		select p
        	).FirstOrDefault();
        	
        	// An audit entry is written only when the choice changes.
        	if (peak != AutoDecided) {
        		AutoDecided = peak;
        		SuperDataSet.AddAuditTrail("DecidePeak", AutoDecided == null ? "Compound " + CompoundName + ": nothing" : String.Format("Compound {0}: DataFile {1}, Signal {2}", CompoundName, AutoDecided.DataCompoundCell.DataFileName, AutoDecided.Signal));
        	}
        	
        	// Determine the detection limit
        	var targetCompoundRows =  PeakCellList.Where(p => p.TargetCompoundRow!=null).Select(p => p.TargetCompoundRow).Distinct();
        	
        	// Takes the lowest quantitation limit among the peaks' target rows. Enumerable.Min
        	// yields NaN if any row lacks a limit, and then the setting default applies.
        	var lim = targetCompoundRows.Any() ? targetCompoundRows.Min(c => c.IsNull("LimitOfQuantitation") ? Double.NaN : (double)c["LimitOfQuantitation"]) : Double.NaN;
        	
        	if (Double.IsNaN(lim))
        		lim = Settings1.Default.DetectionLimit;
        		
        	ReportedResult = PeakDetectionLimit = lim;  

        	// A decided peak's own limit is used as is. Otherwise the per-peak limit is multiplied
        	// by the peak count, so 0.5 with three peaks gives 1.5.
        	if (AutoDecided != null && !AutoDecided.TargetCompoundRow.IsNull("LimitOfQuantitation"))
        	{
        		SumDetectionLimit = ReportedResult = PeakDetectionLimit = (double)AutoDecided.TargetCompoundRow["LimitOfQuantitation"];
        	}
        	else
        		SumDetectionLimit = PeakDetectionLimit * PeakNumbers.Count;
        		
        	// With dilution 12 rounded to 10, a sum limit of 1.5 becomes 15.
        	if (Settings1.Default.DiluteDetectionLimit)
        		SumDetectionLimit *= diluteResult;
        	
        	ReportedResult = AutoDecided?.FinalConcentration ?? 0;
        	// This overrules everything !!!!!!!!!!
        	if (ReportedResult < SumDetectionLimit) {
        		ReportedResult = SumDetectionLimit;
        		ReportedResultSmaller = true;
        	} else
        		ReportedResultSmaller = false;
        }
        
        /// <summary>
        /// Rounds to the given count of significant digits using decimal. For 0.036 and one digit
        /// the scale is 0.1, 0.36 rounds to 0.4, and the result is 0.04.
        /// </summary>
        public static double RoundToSignificantDigits(double d, int digits)
        {
            var scale = (decimal)Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
            return (double) (scale*Math.Round((decimal)d/scale, digits));
        }        

        /// <summary>
        /// Sets the state of every data cell in every data-compound cell.
        /// </summary>
        public void SetStateAll(CellPeakState state)
        {
            DataCompoundCellList.ForEach(cdc => cdc.DataCellList.ForEach(cd => cd.State = state));
        }

        public void SetStateSelection(CellPeakState state)
        {
            foreach (var cdc in DataCompoundCellList)
                foreach (var cd in cdc.DataCellList)
                    cd.State = state;
        }
    }
}
