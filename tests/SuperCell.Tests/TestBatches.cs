using System;
using System.Data;
using System.IO;
using System.Linq;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative;

namespace SuperCell.Tests
{
	/// <summary>
	/// Small quantitation batches in the host's file form, root/code/QuantResults/code.batch.bin.
	/// Every data file has the ISTD "d10-Anthracene (D)" (area 1000) and is its own calibration
	/// reference (levels 1, 5 and 20); curves are y = 0.5 x, so a peak's area is 500 * Conc. A file
	/// ending in "_10" is diluted 10 times. Anthracene (group ANT, limit of quantitation 0.5) has two
	/// qualifiers expected at 50 % and 20 %; the other compounds are in group BF.
	/// </summary>
	static class TestBatches
	{
		public class Peak(string file, string compound, double conc, double q1 = 50, double q2 = 20)
		{
			public readonly string File = file, Compound = compound;
			public readonly double Conc = conc, Q1 = q1, Q2 = q2;
		}

		/// <summary>
		/// QC3_SS1: samples 1001 (dilutions 1 and 10) and 1002; QC4_SS1: 1001 and 1002. In 1001 the
		/// undiluted Anthracene fails its ion ratios, and BF is BbF + BkF = 6 (BbkF alone gives 7).
		/// </summary>
		public static string[] Write(string root)
		{
			return new[]
			{
				Write(root, "QC3_SS1",
					new Peak("QC3_SS1_1001", "Anthracene", 8, 80, 22), new Peak("QC3_SS1_1001_10", "Anthracene", 1.2, 52, 21),
					new Peak("QC3_SS1_1002", "Anthracene", 0.3),
					new Peak("QC3_SS1_1001", "BbkF (1,2)", 7), new Peak("QC3_SS1_1001_10", "BbkF (1,2)", 0.75),
					new Peak("QC3_SS1_1002", "BbkF (1,2)", 3)),
				Write(root, "QC4_SS1",
					new Peak("QC4_SS1_1001", "BbF (1)", 2), new Peak("QC4_SS1_1001", "BkF (2)", 4),
					new Peak("QC4_SS1_1002", "BbF (1)", 1), new Peak("QC4_SS1_1002", "BkF (2)", 1.5)),
			};
		}

		public static string Write(string root, string code, params Peak[] peaks)
		{
			var ds = new BatchDataSet(new AppCommandContext());
			var files = peaks.Select(p => p.File).Distinct().ToList();
			var names = peaks.Select(p => p.Compound).Distinct().ToList();
			for (short s = 0; s < files.Count; s++)
			{
				Add(ds, "Batch", "BatchID SampleID DataFileName AcqMethodFileName SampleName AcqDateTime Dilution ISTDDilution CalibrationReferenceSampleID",
					0, s, files[s] + ".D", code + ".m", files[s], new DateTime(2024, 1, 1), files[s].EndsWith("_10") ? 10.0 : 1.0, 1.0, s);
				Compound(ds, s, 0, "d10-Anthracene (D)", null, "ISTD", null);
				for (short c = 1; c <= names.Count; c++)
				{
					var name = names[c - 1];
					bool ant = name == "Anthracene";
					Compound(ds, s, c, name, ant ? "ANT" : "BF", "TARGET", ant ? 0.5 : null);
					foreach (var level in new[] { 1.0, 5, 20 })
						Add(ds, "Calibration", "BatchID SampleID CompoundID LevelName CalibrationType LevelConcentration LevelResponse LevelEnable",
							0, s, c, "L" + level, "Calibration", level, level / 2, true);
					var peak = peaks.FirstOrDefault(p => p.File == files[s] && p.Compound == name);
					if (peak != null)
						Add(ds, "Peak", "BatchID SampleID CompoundID PeakID Area Height TargetResponse CalculatedConcentration RetentionTime FullWidthHalfMaximum ManuallyIntegrated",
							0, s, c, 0, 500 * peak.Conc, 50 * peak.Conc, 500 * peak.Conc, peak.Conc, 5.0 + c, 0.05, false);
					for (short q = 0; ant && q < 2; q++)
					{
						Add(ds, "TargetQualifier", "BatchID SampleID CompoundID QualifierID MZ RelativeResponse", 0, s, c, q, 170.0 + q, q == 0 ? 50.0 : 20);
						if (peak != null)
							Add(ds, "PeakQualifier", "BatchID SampleID CompoundID QualifierID PeakID Area Height QualifierResponseRatio FullWidthHalfMaximum ManuallyIntegrated",
								0, s, c, q, 0, 5 * peak.Conc * (q == 0 ? peak.Q1 : peak.Q2), 1.0, q == 0 ? peak.Q1 : peak.Q2, 0.05, false);
					}
				}
				Add(ds, "Peak", "BatchID SampleID CompoundID PeakID Area Height TargetResponse RetentionTime FullWidthHalfMaximum ManuallyIntegrated",
					0, s, 0, 0, 1000.0, 100.0, 1000.0, 5.0, 0.05, false);
			}
			var folder = Path.Combine(root, code);
			ds.SaveBatchTable(folder, code + ".batch.bin");
			return Path.Combine(folder, "QuantResults", code + ".batch.bin");
		}

		static void Compound(DataSet ds, short sample, short id, string name, string group, string type, double? loq)
		{
			Add(ds, "TargetCompound", "BatchID SampleID CompoundID CompoundName CompoundGroup CompoundType CurveFit CurveFitOrigin CurveFitFormula ISTDCompoundID PrimaryHitPeakID ISTDConcentration RetentionTime MZ LimitOfQuantitation QuantitateByHeight",
				0, sample, id, name, group, type, "fitLinear", "Ignore", "y = 0.5 * x + 0", id == 0 ? null : (short?)0, (short)0, 1.0, 5.0 + id, 150.0 + id, loq, false);
		}

		static void Add(DataSet ds, string table, string columns, params object[] values)
		{
			var row = ds.Tables[table].NewRow();
			var names = columns.Split(' ');
			for (int i = 0; i < names.Length; i++)
				row[names[i]] = values[i] ?? DBNull.Value;
			ds.Tables[table].Rows.Add(row);
		}
	}
}
