/*
 * Aggregates the compounds of one result code for the current sample into a reported value.
 * DecideResultCodeSum picks which CellCompounds to sum by matching their peak numbers to the
 * result's own. CalculateResult then adds their reported values, applies any manual overrule and
 * compares the total against the lowest LIMS specification limit for the matching inspection
 * methods. Overrule and comment changes are written to the result attribute table with an audit
 * entry, and the constructor restores both for the current sample. Values are held in a generic
 * scale, and units containing "%" are shown divided by 10000.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Views;

namespace SuperCell
{
    /// <summary>
    /// Contains aggregated results for compounds, on sample level
    /// </summary>
    public class CellResult : CellCompoundRoot
    {
    	public List<CellCompound> CellCompoundList = new List<CellCompound>();
    	public String ResultCode, Unit = "";
    	public List<int> PeakNumbers = new List<int>();
    	public int Decimals = 1;
    	public String FResultSmallerPrefix = "";
        public double result;
        public double FUnitScaledSpecificationLimit;

        public bool AboveSpecificationLimit;
        public bool ResultSmaller;
        public bool ResultValid;
        
        /// <summary>
        /// An overrule of zero or more replaces the calculated value; -1 means none.
        /// </summary>
        public double Result
        {
            get
            {
                return OverruleConcentration >= 0 ? OverruleConcentration : result;
            }
            set { result = value; }
        }

        public double UnitScaledResult { get { return GetUnitScaledValue(Result, Unit); } }
        public double UnitScaledSpecificationLimit
        {
            get { return FUnitScaledSpecificationLimit; }
            set { FUnitScaledSpecificationLimit = value; }
        }
        public double SpecificationLimit { get { return GetGenericScaledValue(FUnitScaledSpecificationLimit, Unit); } }

        public string ResultSmallerPrefix
        {
        	get { return OverruleConcentration >= 0 ? "" : FResultSmallerPrefix; }
        	set { FResultSmallerPrefix = value; }
        }

        /// <summary>
        /// Converts from generic to unit scale: with a "%" unit 2500 becomes 0.25, and other units
        /// are unchanged.
        /// </summary>
        public double GetUnitScaledValue(double value, string unit)
        {
            return value / (unit.Contains("%") ? 10000 : 1);
        }

        /// <summary>
        /// Inverse of GetUnitScaledValue.
        /// </summary>
        public double GetGenericScaledValue(double value, string unit)
        {
            return value * (unit.Contains("%") ? 10000 : 1);
        }
        
        public string FormattedUnitScaledResult { get { return GetFormattedResult(UnitScaledResult); } }
        public string FormattedUnitScaledSpecificationLimit { get { return GetFormattedResult(UnitScaledSpecificationLimit); } }

        /// <summary>
        /// Decimals 2 builds "{0:0.00}", so 3.14159 shows as 3.14; Decimals 0 rounds to a whole
        /// number.
        /// </summary>
        private string GetFormattedResult(double value)
        {
            return String.Format("{0:0." + new string('0', Decimals) + "}", value);
        }

        /// <summary>
        /// Doubles single quotes for DataTable filter literals, so a'b becomes a''b.
        /// </summary>
        private static string EscapeFilter(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public double OverruleConcentration
        {
        	get
        	{
        		// A null column reads as -1. Callers test for >= 0, so any negative value counts
        		// as no overrule.
        		if (!SuperCompoundRow.IsNull("OverruleConcentration"))
        			return (double)SuperCompoundRow["OverruleConcentration"];
        		return -1;
        	}
        	set
        	{
        		// Only a real change marks the set modified, is audited, is persisted to the
        		// attribute table and is mirrored into the row before the result is recalculated.
        		if (!value.Equals(OverruleConcentration))
        		{
        			SuperDataSet.Modified = true;
                    SuperDataSet.AddAuditTrail("OverruleConcentration",
                                               String.Format("Sample={0} ResultCode={1}: {2}",
                                               SuperDataSet.SuperSelection.GetSampleNumber(), (string)SuperCompoundRow["ResultCode"], value));
					SuperDataSet.superDataSet.UpdateResultAttribTable(SuperDataSet.SuperSelection.GetSampleNumber(), (string)SuperCompoundRow["ResultCode"], "OverruleConcentration", value);
					SuperCompoundRow["OverruleConcentration"] = value;
					CalculateResult();
				}
        	}
       	}

		/// <summary>
		/// The comment lives in the cell's Value, so the grid shows it directly.
		/// </summary>
		public string Comment {
			get {return (String)Value;}
			set {
				if (!object.Equals(Value, value))
				{
					SuperDataSet.Modified = true;
		            SuperDataSet.AddAuditTrail("ResultComment", "Sample="+ SuperDataSet.SuperSelection.GetSampleNumber() + " ResultCode=" + (string)SuperCompoundRow["ResultCode"] + ": " + value);
		            SuperDataSet.superDataSet.UpdateResultAttribTable(SuperDataSet.SuperSelection.GetSampleNumber(), (string)SuperCompoundRow["ResultCode"], "Comment", value);
				    Value = value;
				}
			}
		}
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iCompound"></param>
        public CellResult(int iCompound) : base(iCompound)
        {
			base.AddController(ControlsResult.Default);
			ResultCode = SuperCompoundRow.IsNull("ResultCode")
			                    	? "" :
			                      	(string) SuperCompoundRow["ResultCode"];
            View = ViewResult.Default;
            // Restores comment and overrule for this sample. Without a stored row, the overrule
            // column is cleared to DBNull so that none applies.
            var rows = SuperDataSet.superDataSet.TableResultAttributes.Select("SampleNumber='" + EscapeFilter(SuperDataSet.SuperSelection.GetSampleNumber()) +
                                                                "' AND ResultCode='" + EscapeFilter(ResultCode) + "'");
            if (rows.Length > 0)
            {
                Value = rows[0].IsNull("Comment") ? "" : (String)rows[0]["Comment"];
                SuperCompoundRow["OverruleConcentration"] = rows[0]["OverruleConcentration"];
            } else
            {
                Value = "";
                SuperCompoundRow["OverruleConcentration"] = DBNull.Value;
            }
        }

        public void DecideResultCodeSum()
        {
            // Remembers the current selection and clears all flags, so only the chosen combination
            // ends up summed.
            var previousCompounds = new List<CellCompound>();
            foreach (var cellComp in CellCompoundList)
                if (cellComp.DoSum)
                {
                    previousCompounds.Add(cellComp);
                    cellComp.DoSum = false;
                }

            var resultList = new List<ResultSumSet>();

            // Tries combination sizes from 1 upward and stops once UpperIndex exceeds 10.
            for (int i=1; i < CellCompoundList.Count+1; i++)
            {
                var combinations = new Combinations<CellCompound>(CellCompoundList, i, GenerateOption.WithoutRepetition);
                if (combinations.UpperIndex > 10)
                    break;
                foreach (var combination in combinations)
                {
                    var peakN = new List<int>();
                    foreach (var c in combination)
                    {
                    	// A compound with a negative state empties the collected numbers, so the
                    	// combination cannot match a non-empty peak list.
                    	if ((sbyte)c.State < 0)
                    	{
                    		peakN.Clear();
                    		break;
                    	}
                        foreach (var p in c.PeakNumbers)
                            peakN.Add(p);
                    }
                    peakN.Sort();

                    // Matches only when the sorted peak numbers equal the result's list exactly,
                    // duplicates included. Compounds (1,2) and (3) match [1,2,3], but (1,2) and
                    // (2,3) give [1,2,2,3] and do not.
                    if (peakN.SequenceEqual(PeakNumbers))
                    {
                        resultList.Add(new ResultSumSet(combination));
                    }
                }
            }

            ResultValid = resultList.Count > 0;
            if (resultList.Count > 0)
            {
                // The least ResultSumSet by its own ordering wins.
                foreach (var cellComp in resultList.Min().CompoundList)
                    cellComp.DoSum = true;
            }
            
            // XOR logs only the compounds whose inclusion changed.
            foreach (var cell in CellCompoundList)
            	if ( previousCompounds.Contains(cell) ^ cell.DoSum)
            		SuperDataSet.AddAuditTrail("DecideResultCodeSum", "ResultCode " + ResultCode + ": " + cell.CompoundName + ": " + (cell.DoSum ? "Included" : "Excluded"));

            CalculateResult();
        }
        
        /// <summary>
        /// Prefers the decided peak of the summed compound with the highest reported result.
        /// Failing that, it takes the highest-concentration peak among summed compounds, then among
        /// all compounds.
        /// </summary>
        public CellPeak GetPrimaryPeak()
        {
        	return CellCompoundList?.Where(c => c.DoSum && c.AutoDecided != null).OrderByDescending(c => c.ReportedResult).FirstOrDefault()?.AutoDecided
        	?? CellCompoundList?.Where(c => c.DoSum).SelectMany(c => c.PeakCellList).OrderByDescending(p => p.FinalConcentration).FirstOrDefault()
        	?? CellCompoundList?.SelectMany(c => c.PeakCellList).OrderByDescending(p => p.FinalConcentration).FirstOrDefault();
        }
        
        public string GetMethodCode()
        {
        	return GetPrimaryPeak()?.DataCompoundCell.CompoundSetText;
		}

        public void CalculateResult()
        {
            double result = 0;
            int decimals = 1;
            bool smaller = false, valid = false, overDetectionLimit = false;
            double specLimUnt = 0;
            string unit = "";
            bool  any = false;
            // Sums the reported results of summed compounds; a single smaller flag makes the whole
            // total smaller.
            foreach (var cellComp in CellCompoundList)
            {
                if (!cellComp.DoSum)
                    continue;
                any = true;
                valid = true;
                smaller |= cellComp.ReportedResultSmaller;
                result += cellComp.ReportedResult;
            }
            if (OverruleConcentration >= 0)
            	result = OverruleConcentration;
            // Nothing summed gives 0 flagged smaller. This runs after the overrule, though the
            // Result getter still returns the overrule.
            if (!any)
            {
            	valid = true;
            	smaller = true;
            	result = 0;
            }
            
            if (SuperDataSet.superDataSet.TableFromLims != null)
            {
            	var method = GetMethodCode();
            	// Inspection methods for the primary peak's method code form an IN list. An empty
            	// list becomes '' so that the filter stays valid.
            	var methods = SuperDataSet.inspectionMethodDataSet.Methods.Select("MethodCode LIKE '" + EscapeFilter(method) + "'");
            	var methodsFilter = String.Join(",", methods.Select(r => "'" + EscapeFilter(((InspectionMethodDataSet.MethodsRow)r).InspectionMethod) + "'").ToList());
            	if (String.IsNullOrWhiteSpace(methodsFilter))
            		methodsFilter = "''";
                // Selects specification rows for this sample whose result code contains
                // ResultCode, sorted by raw SpecificationLimit.
                var specRows = SuperDataSet.superDataSet.TableFromLims.Select("SampleNumber='" +
                                                   EscapeFilter(SuperDataSet.SuperSelection.GetSampleNumber()) +
                                                   "' AND ResultCode LIKE '%" + EscapeFilter(ResultCode) + "%' AND InspMeth in (" + methodsFilter + ")", "SpecificationLimit");
                double ab = double.MaxValue;                                   
                // Keeps the lowest limit after generic scaling. For example, 0.05 in "%" becomes
                // 500, and a result of 600 sets AboveSpecificationLimit.
                foreach (var r in specRows)
                {
                	unit = (string)r["Unit"];
                	var sl = (double)r["SpecificationLimit"];
                	var sgl =  GetGenericScaledValue(sl,unit);
                	if (sgl < ab)
                	{
                		ab = sgl;
                		decimals = (int)r["Decimals"];
                		specLimUnt = sgl;
                		overDetectionLimit |= result > specLimUnt;
                	}
                }
                
                // Unit and decimals finally come from the first row in raw-limit order, and the
                // lowest limit is converted back to that unit, turning 500 into 0.05.
                if (specRows.Length > 0)
                {
                	var r = specRows[0];
                	unit = (string)r["Unit"];
                	decimals = (int)r["Decimals"];
                	specLimUnt = GetUnitScaledValue(specLimUnt, unit);
                }
            }
            
            // Writes an audit entry only when some stored value differs from the new calculation.
            if (!Result.Equals(result) || !ResultSmaller.Equals(smaller) || !ResultValid.Equals(valid) || !AboveSpecificationLimit.Equals(overDetectionLimit) || !UnitScaledSpecificationLimit.Equals(specLimUnt) || !Unit.Equals(unit) || !Decimals.Equals(decimals))
            	SuperDataSet.AddAuditTrail("CalculateResult", String.Format("ResultCode {0}: ResultSmaller={1} Result={2} Unit={3} Valid={4} AboveSpec={5} SpecificationLimit={6} Decimals={7}", ResultCode, smaller, result, unit, valid ? "Yes" : "No", overDetectionLimit ? "Yes" : "No", specLimUnt, decimals));
            Result = result;
            Unit = unit;
            ResultSmaller = smaller;
            ResultValid = valid;
            AboveSpecificationLimit = overDetectionLimit;
            UnitScaledSpecificationLimit = specLimUnt;
            Decimals = decimals;
            // ResultSmallerPrefix itself returns empty while an overrule applies.
            ResultSmallerPrefix = ResultSmaller ? "<" : "";
        }
    }
}
