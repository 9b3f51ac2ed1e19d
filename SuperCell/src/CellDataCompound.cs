/*
 * Builds one sample's quantitation results for one compound. Signal 0 is the target compound's own
 * peak, and signals 1 to NSignal-1 are its qualifiers in QualifierID order. The constructor reads
 * batch, peak and calibration rows from the shared SuperDataSet and parses each signal's
 * calibration formula into A, B and C. It then inverts the curves to turn responses into
 * concentrations in two ways: through the target's curve after ratio correction, and through the
 * qualifier's own curve. From these it derives ion-ratio matrices, a QValue, calibration-range
 * flags and pass flags for each signal. Every result exists as a ByRatio and a ByCurve set, and
 * the last step points the unsuffixed arrays at one of them for CellPeak cells to read by signal
 * index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SourceGrid.Cells.Controllers;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative;

namespace SuperCell
{
	/// <summary>
	/// Uses the identifiers and the BatchRow, TargetCompoundRow, PeakRow, IstdCompoundRow and
	/// IstdPeakRow rows provided by CellSampleCompoundRoot, whose constructor runs before this one.
	/// </summary>
	public class CellDataCompound : CellSampleCompoundRoot
	{
		public CellCompound CompoundCell;
		public List<CellPeak> DataCellList			= new List<CellPeak>();

		public DateTime AcqDateTime;
		public double IstdDilution					= 1;
		public double Dilution						= 1;
		public string DataFileName;
		public double SampleAmount					= 1;
		public double TotalSampleAmount				= 1;
		public string SampleName					= "";
		public string AcqMethodFileName				= "";
		public string IstdCompoundName				= "";
		public string IstdShortName					= "";
		public string UserAnnotation				= "";
		/// <summary>
		/// Each per-signal array has NSignal entries, index 0 being the target compound and index k
		/// qualifier k; most stay null when the constructor returns before allocating them.
		/// </summary>
		public double[] ActualRetentionTime;
		public double[] ExpectedRetentionTime;
		public double[] DeltaRetentionTime;
		public CellPeakState[] State;
		public double[] Width;
		public bool[] ManualIntegration;
		public double[] Concentration;
		public double[] ConcentrationByRatio;
		public double[] ConcentrationByCurve;
		public bool[] HasConcentrationByCurve;
		public double[] FinalConcentration;
		public double[] FinalConcentrationByRatio;
		public double[] FinalConcentrationByCurve;
		public object[] Values;
		public object[] ValuesByRatio;
		public object[] ValuesByCurve;
		public bool[] ValueIsByCurve;
		public bool[] HasPeak;
		public bool[] InCalibRange;

		public double[] Response;
		/// <summary>
		/// Entry [i,j] holds signal j's response as a percentage of signal i's; row 0 is filled per
		/// signal and the other rows are derived from it.
		/// </summary>
		public double[,] RatioExpected;
		public double[,] RatioActual;
		public bool[,] RatioPassed;
		public double[,] RatioLimit;
		public double[,] RatioDeviation;
		/// <summary>
		/// Ion-ratio quality score per signal, clamped to at least 1.
		/// </summary>
		public ushort[] QValue;
		public bool[] QValuePassed;
		public bool[] RatiosPassed;

		public bool[] BelowCalibrationRange;
		public bool[] AboveCalibrationRange;
		public bool[] BelowCalibrationRangeByRatio;
		public bool[] AboveCalibrationRangeByRatio;
		public bool[] BelowCalibrationRangeByCurve;
		public bool[] AboveCalibrationRangeByCurve;
		public bool[] ValidResponse;
		public bool[] ValidResponseByRatio;
		public bool[] ValidResponseByCurve;
		public bool[] Passed;
		public bool[] PassedByRatio;
		public bool[] PassedByCurve;
		public double[] SignalName;
		public string[] Transition;

		public double RespIstd;
		public double ConcIstd;
		public int NSignal;

		public string[] CurveFit;
		public string[] CurveFitOrigin;
		public string[] Formula;
		/// <summary>
		/// Curve coefficients from ParseCurveFormula per signal, NaN when the formula does not fit
		/// the expected layout.
		/// </summary>
		public double[] A;
		public double[] B;
		public double[] C;

		/// <summary>
		/// Splits the "Separations" text on single spaces and returns the entry at this cell's
		/// Separation index; CompoundSetText likewise indexes the shared CompoundSets by
		/// CompoundSet.
		/// </summary>
		public string SeparationText { get { return ((string)QCompoundRow["Separations"]).Split(' ')[Separation]; } }
		public string CompoundSetText { get { return SuperDataSet.superDataSet.SuperCategory.CompoundSets[CompoundSet]; } }

		/// <summary>
		/// Splits a curve formula on spaces and reads coefficients from fixed token positions
		/// chosen by curveFit; joining two tokens lets a separate sign token combine with the
		/// number after it. All outputs start as NaN and stay NaN for an empty formula, too few
		/// tokens, a mismatched layout or an unknown curve type, which later makes the inverted
		/// concentration NaN.
		/// </summary>
		private void ParseCurveFormula(string formula, string curveFit, out double a, out double b, out double c)
		{
			string[] src	= formula.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			a = b = c = Double.NaN;

			if (src.Length < 1)
				return;

			switch (curveFit)
			{
				case "fitFirstOrderLog":
					// y = b + a * log x
					if (src.Length < 8)
						return;

					// Token 2 is the intercept b, and tokens 3 and 4 are joined to give the signed
					// slope a.
					a = Double.Parse(src[3] + src[4], CultureInfo.InvariantCulture);
					b = Double.Parse(src[2], CultureInfo.InvariantCulture);
					c = 0;
					return;

				case "fitSecondOrderLog":
					if (src.Length < 15)
						return;

					a = Double.Parse(src[9] + src[10], CultureInfo.InvariantCulture);
					b = Double.Parse(src[4] + src[5], CultureInfo.InvariantCulture);
					c = Double.Parse(src[3], CultureInfo.InvariantCulture);
					return;

				case "fitQuadratic":
					// A linear formula has no "^" at token 5, so this guard and the matching one
					// for fitLinear keep each case from reading the other layout.
					if (src.Length < 6 || src[5] != "^")
						return;

					// For "y = 1.2 * x ^ 2 + 0.5 * x + 0.1" this gives a = 1.2, b = "+0.5" = 0.5
					// and, with 13 tokens, c = 0.1; with 11 or fewer tokens c stays 0.
					a = Double.Parse(src[2], CultureInfo.InvariantCulture);
					b = src.Length > 8 ? Double.Parse(src[7] + src[8], CultureInfo.InvariantCulture) : 0;
					c = 0;		// power 2
					if (src.Length <= 11)
						return;

					c	= Double.Parse(src[11] + src[12], CultureInfo.InvariantCulture);	// power 1
					return;

				case "fitLinear":
				case "fitAverageOfResponseFactors":
					if (src.Length > 5 && src[5] == "^")
						return;

					// For "y = 2.5 * x + 0.3" this gives a = 2.5 and b = "+0.3" = 0.3; with six or
					// fewer tokens b stays 0.
					a	= Double.Parse(src[2], CultureInfo.InvariantCulture);
					b	= 0;
					if (src.Length > 6)
						b	= Double.Parse(src[5] + src[6], CultureInfo.InvariantCulture);
					return;
			}
		}

		/// <summary>
		/// Returns the single non-space character in parentheses at the end of the name, so
		/// "Standard (D)" gives "D"; any other name, including a longer bracketed suffix, comes
		/// back unchanged.
		/// </summary>
		public static string GetIstdShortName(string name)
		{
			System.Text.RegularExpressions.Regex regExpr = new System.Text.RegularExpressions.Regex(@"\((\S)\)$");
			System.Text.RegularExpressions.Match match = regExpr.Match(name);
			return match.Success ? match.Groups[1].Value : name;
		}

		/// <summary>
		/// All results are computed in this constructor from the shared data set; compoundCell is
		/// only stored.
		/// </summary>
		public CellDataCompound(CellCompound compoundCell, int iSeparation, int iDilution, int iCompound) : base(iSeparation, iDilution, iCompound)
		{
			CompoundCell			= compoundCell;

			if(IstdCompoundRow != null && TargetCompoundRow != null)
			{
				IstdCompoundName		= string.Format("{0}", IstdCompoundRow["CompoundName"]);
				IstdShortName			= GetIstdShortName(IstdCompoundName);
				UserAnnotation			= string.Format("{0}", TargetCompoundRow["UserAnnotation"]);
			}

			// Qualifier rows are ordered by QualifierID, and NSignal adds one for the target
			// compound itself, so a compound with two qualifiers has three signals.
			DataRow[] TargetQualifierRows	= SuperDataSet.superDataSet.TableTargetQualifier.Select(string.Format("BatchID={0} AND SampleID={1} AND CompoundID={2}", BatchId, SampleId, CompoundId), "QualifierID");
			NSignal						= TargetQualifierRows.Length + 1;

			// These three arrays are sized before the early returns below, so they exist even when
			// the rest stay null; CellPeak checks Values and its flag arrays for null for that
			// case.
			ValuesByRatio				= new object[NSignal];
			ValuesByCurve				= new object[NSignal];
			ValueIsByCurve				= new bool[NSignal];

			View						= ViewDataIstd.Default;
			AddController(ControlsIstd.Default);
			int iSignal					= 0;

			if (BatchRow == null)
				return;

			if (TargetCompoundRow == null)
				return;

			// Each peak's response comes from its Height or Area column, as the compound's
			// QuantitateByHeight flag selects.
			string quant				= (bool)TargetCompoundRow["QuantitateByHeight"] ? "Height" : "Area";
			// Without a stated ISTD concentration the multiplier is 1, and without an ISTD peak
			// the response divisor is 1.
			ConcIstd			= 1;
			if(IstdCompoundRow != null && !IstdCompoundRow.IsNull("ISTDConcentration"))
				ConcIstd		= (double)IstdCompoundRow["ISTDConcentration"];
			RespIstd			= IstdPeakRow == null ? 1 : (double)IstdPeakRow[quant];

			CurveFit			= new string[NSignal];
			CurveFitOrigin		= new string[NSignal];
			Formula				= new string[NSignal];
			A					= new double[NSignal];
			B					= new double[NSignal];
			C					= new double[NSignal];

			AcqDateTime				= BatchRow.IsNull("AcqDateTime") ? new DateTime(0) : (DateTime)BatchRow["AcqDateTime"];
			SampleName				= BatchRow.IsNull("SampleName") ? "" : (string)BatchRow["SampleName"];
			AcqMethodFileName		= BatchRow.IsNull("AcqMethodFileName") ? "" : (string)BatchRow["AcqMethodFileName"];
			DataFileName			= BatchRow.IsNull("DataFileName") ? "" : (string)BatchRow["DataFileName"];
			Dilution				= BatchRow.IsNull("Dilution") ? 1.0 : (double)BatchRow["Dilution"];
			IstdDilution			= BatchRow.IsNull("ISTDDilution") ? 1.0 : (double)BatchRow["ISTDDilution"];
			// Missing amounts become 0 rather than 1, which skips those factors in the
			// final-concentration scaling, since only positive values are applied.
			SampleAmount			= BatchRow.IsNull("SampleAmount") ? 0.0 : (double)BatchRow["SampleAmount"];
			TotalSampleAmount		= BatchRow.IsNull("TotalSampleAmount") ? 0.0 : (double)BatchRow["TotalSampleAmount"];

			HasPeak					= new bool[NSignal];
			State					= new CellPeakState[NSignal];
			ConcentrationByRatio		= new double[NSignal];
			FinalConcentrationByRatio	= new double[NSignal];
			ConcentrationByCurve		= new double[NSignal];
			HasConcentrationByCurve		= new bool[NSignal];
			FinalConcentrationByCurve	= new double[NSignal];
			SignalName				= new double[NSignal];
			Transition				= new string[NSignal];

			Width					= new double[NSignal];
			Response				= new double[NSignal];
			RatioExpected			= new double[NSignal, NSignal];
			RatioActual				= new double[NSignal, NSignal];
			RatioPassed				= new bool[NSignal, NSignal];
			QValue					= new ushort[NSignal];
			QValuePassed			= new bool[NSignal];
			InCalibRange			= new bool[NSignal];
			RatiosPassed			= new bool[NSignal];

			AboveCalibrationRangeByRatio	= new bool[NSignal];
			BelowCalibrationRangeByRatio	= new bool[NSignal];
			AboveCalibrationRangeByCurve	= new bool[NSignal];
			BelowCalibrationRangeByCurve	= new bool[NSignal];
			ValidResponseByRatio	= new bool[NSignal];
			ValidResponseByCurve	= new bool[NSignal];
			PassedByRatio			= new bool[NSignal];
			PassedByCurve			= new bool[NSignal];

			ManualIntegration		= new bool[NSignal];
			ActualRetentionTime		= new double[NSignal];
			ExpectedRetentionTime	= new double[NSignal];
			DeltaRetentionTime		= new double[NSignal];
			RatioLimit				= new double[NSignal, NSignal];
			RatioDeviation			= new double[NSignal, NSignal];

			iSignal					= 0;
			// Signal 0 always reports by curve and takes its curve from the target compound row;
			// its A, B and C are reused to invert every qualifier's response by ratio.
			ValueIsByCurve[iSignal]	= true;
			HasConcentrationByCurve[iSignal]	= true;
			CurveFit[iSignal]		= (string)TargetCompoundRow["CurveFit"];
			CurveFitOrigin[iSignal]		= (string)TargetCompoundRow["CurveFitOrigin"];
			Formula[iSignal]			= TargetCompoundRow["CurveFitFormula"].ToString().Replace(',', '.');
			ParseCurveFormula(Formula[iSignal], CurveFit[iSignal], out A[iSignal], out B[iSignal], out C[iSignal]);

			if (PeakRow != null)
			{
				HasPeak[iSignal]		= true;
				// The stored calculated concentration is used for both methods; with none but a
				// positive response, +∞ marks it as uncalculable, and otherwise both stay 0.
				if(!PeakRow.IsNull("CalculatedConcentration"))
					ConcentrationByCurve[iSignal] = ConcentrationByRatio[iSignal] = (double)PeakRow["CalculatedConcentration"];
				else if ((double)PeakRow[quant] > 0.0)
					ConcentrationByCurve[iSignal] = ConcentrationByRatio[iSignal] = Double.PositiveInfinity;

				ActualRetentionTime[iSignal]	= (double)PeakRow["RetentionTime"];
				ExpectedRetentionTime[iSignal]	= (double)TargetCompoundRow["RetentionTime"];
				DeltaRetentionTime[iSignal]		= ActualRetentionTime[iSignal] - ExpectedRetentionTime[iSignal];
				ManualIntegration[iSignal]		= (bool)PeakRow["ManuallyIntegrated"];

				Width[iSignal]			= PeakRow.IsNull("FullWidthHalfMaximum") ? 0 : (double)PeakRow["FullWidthHalfMaximum"];
				Response[iSignal]		= PeakRow.IsNull(quant) ? 0 : (double)PeakRow[quant];
				// The target is the 100 % reference for row 0 of both ratio matrices.
				RatioExpected[0, iSignal]	= 100.0;
				RatioActual[0, iSignal]	= 100.0;
			}
			else
			{
				HasPeak[iSignal]		= false;
			}

			SignalName[iSignal]			= (double)TargetCompoundRow["MZ"];
			Transition[iSignal]			= TargetCompoundRow.IsNull("Transition") ? null : (string)TargetCompoundRow["Transition"];

			foreach(DataRow qualifier in TargetQualifierRows)
			{
				// QualifierID is the index before the increment, so signal k looks up qualifier
				// k-1; the peak ID is the target's primary hit, or -1 when none is stored.
				short qualifierId	= (short)iSignal;
				short peakId		= TargetCompoundRow.IsNull("PrimaryHitPeakID") ? (short)-1 : (short)TargetCompoundRow["PrimaryHitPeakID"];

				iSignal++;			// iSignal==0 ist Peak of that targetCompoundRow -> MZ
				Transition[iSignal]			= qualifier.IsNull("Transition") ? null : (string)qualifier["Transition"];
				SignalName[iSignal]			= (double)qualifier["MZ"];
				ValueIsByCurve[iSignal]		= false;

				// A qualifier has its own curve only if a target compound named "<compound name>
				// Q<k>" exists for this batch and sample, for example "Name Q1" for signal 1.
				QuantitationDataSet.TargetCompoundRow[] CompoundQualifierRows = SuperDataSet.superDataSet.TableTargetCompound.Rows.Cast<QuantitationDataSet.TargetCompoundRow>()
					.Where(tc => tc.BatchID == BatchId && tc.SampleID == SampleId
					&& tc.CompoundName == string.Format("{0} Q{1}", TargetCompoundRow["CompoundName"], iSignal)).ToArray();
				if(CompoundQualifierRows.Length < 1)
				{
					// Without it, the qualifier keeps the target's curve type but no formula, so
					// its A, B and C stay 0 and it reports by ratio.
					HasConcentrationByCurve[iSignal]	= false;
					CurveFit[iSignal]	= (string)TargetCompoundRow["CurveFit"];
				}
				else
				{
					HasConcentrationByCurve[iSignal]	= true;
					// With its own curve, the QualiferCurve setting decides which method this
					// signal reports.
					ValueIsByCurve[iSignal]		= Settings1.Default.QualiferCurve;
					QuantitationDataSet.TargetCompoundRow compoundQualifierRow	= CompoundQualifierRows[0];
					CurveFit[iSignal]			= (string)compoundQualifierRow["CurveFit"];
					CurveFitOrigin[iSignal]		= (string)compoundQualifierRow["CurveFitOrigin"];
					Formula[iSignal]			= compoundQualifierRow["CurveFitFormula"].ToString().Replace(',', '.');
					ParseCurveFormula(Formula[iSignal], CurveFit[iSignal], out A[iSignal], out B[iSignal], out C[iSignal]);
				}

				DataRow[] PeakRows		= SuperDataSet.superDataSet.TablePeakQualifier.Select(string.Format(
					"BatchID={0} AND SampleID={1} AND CompoundID={2} AND QualifierID={3} AND PeakID={4}", BatchId, SampleId, CompoundId, qualifierId, peakId));
				// The expected ratio is the qualifier's stored relative response, in percent of
				// the target.
				RatioExpected[0, iSignal]	= (double)qualifier["RelativeResponse"];

				if (PeakRows.Length > 0)
				{
					HasPeak[iSignal]		= true;
					DataRow peakRow			= PeakRows[0];

					Width[iSignal]			= (double)peakRow["FullWidthHalfMaximum"];
					Response[iSignal]		= (double)peakRow[quant];
					ManualIntegration[iSignal]	= (bool)peakRow["ManuallyIntegrated"];
					RatioActual[0, iSignal]	= peakRow.IsNull("QualifierResponseRatio") ? 0 : (double)peakRow["QualifierResponseRatio"];

					// resp turns the qualifier into a target-equivalent response relative to the
					// ISTD, while respQualifier leaves it unscaled. For example, response 500,
					// relative response 50 and ISTD response 1000 give resp = 500 × 2 / 1000 = 1.0
					// and respQualifier = 0.5.
					double resp				= Response[iSignal] * (100.0 / RatioExpected[0, iSignal]) / RespIstd;
					double respQualifier	= Response[iSignal] / RespIstd;
					double concByRatio		= 0;
					double concByCurve		= 0;
					// Both switches solve the curve equation for x, using the positive square root
					// for the quadratic forms and exp for the log forms; with linear A[0] = 2 and
					// B[0] = 0, resp 1.0 gives 0.5.
					switch (CurveFit[0])			// Curve type from ReferenceQualifier!
					{
						case "fitSecondOrderLog":
							concByRatio		= Math.Exp((-B[0] + Math.Sqrt(B[0] * B[0] - 4 * A[0] * (C[0] - Math.Log(resp)))) / (2 * A[0]));
							break;

						case "fitQuadratic":
							concByRatio		= (-B[0] + Math.Sqrt(B[0] * B[0] - 4 * A[0] * (C[0] - resp))) / (2 * A[0]);
							break;

						case "fitLinear":
							concByRatio		= (resp - B[0]) / A[0];
							break;

						case "fitAverageOfResponseFactors":
							concByRatio		= resp / A[0];
							break;

						case "fitFirstOrderLog":
							concByRatio		= Math.Exp((resp - B[0]) / A[0]);
							break;
					}
					switch (CurveFit[iSignal])
					{
						case "fitSecondOrderLog":
							concByCurve		= Math.Exp((-B[iSignal] + Math.Sqrt(B[iSignal] * B[iSignal] - 4 * A[iSignal] * (C[iSignal] - Math.Log(respQualifier)))) / (2 * A[iSignal]));
							break;

						case "fitQuadratic":
							concByCurve		= (-B[iSignal] + Math.Sqrt(B[iSignal] * B[iSignal] - 4 * A[iSignal] * (C[iSignal] - respQualifier))) / (2 * A[iSignal]);
							break;

						case "fitLinear":
							concByCurve		= (respQualifier - B[iSignal]) / A[iSignal];
							break;

						case "fitAverageOfResponseFactors":
							concByCurve		= respQualifier / A[iSignal];
							break;

						case "fitFirstOrderLog":
							concByCurve		= Math.Exp((respQualifier - B[iSignal]) / A[iSignal]);
							break;
					}
					// A negative discriminant or a NaN coefficient yields NaN; with a positive
					// response this becomes +∞, which the validity checks below treat as an
					// invalid response.
					if(resp > 0 && Double.IsNaN(concByRatio))
						concByRatio	= Double.PositiveInfinity;
					if(respQualifier > 0 && Double.IsNaN(concByCurve))
						concByCurve	= Double.PositiveInfinity;
					// Scales the ISTD-relative result by the ISTD concentration and the ISTD
					// dilution.
					ConcentrationByRatio[iSignal]	= ConcIstd * concByRatio * IstdDilution;
					ConcentrationByCurve[iSignal]	= ConcIstd * concByCurve * IstdDilution;
				}
				else
				{
					// With no qualifier peak everything reads 0, which falls below any calibration
					// range whose lowest level is positive.
					HasPeak[iSignal]		= false;
					Width[iSignal]			= 0.0;
					Response[iSignal]		= 0.0;
					RatioActual[0, iSignal]	= 0.0;
					ConcentrationByRatio[iSignal]	= 0.0;
					ConcentrationByCurve[iSignal]	= 0.0;
				}
			}

			// Rebuilds rows 1 and up from row 0, so [i,j] is signal j relative to signal i in
			// percent: with row 0 = 100, 50, 25, row 1 becomes 200, 100, 50. An entry whose row-0
			// value is near zero becomes 0.
			for (int i = 1; i < NSignal; i++)
				for (int j = 0; j < NSignal; j++)
				{
					RatioExpected[i, j]	= Math.Abs(RatioExpected[0, j]) < 1e-5 ? 0 : 100.0 / RatioExpected[0, i] * RatioExpected[0, j];
					RatioActual[i, j]	= Math.Abs(RatioActual[0, j]) < 1e-5 ? 0 : 100.0 / RatioActual[0, i] * RatioActual[0, j];
				}


			for (int i = 0; i < NSignal; i++)
			{
				QValue[i]			= 0;
				double sumError		= 0.0;
				double sumExp		= 0.0;
				for (int j = 0; j < NSignal; j++)
					if (i != j)
					{
						sumError	+= Math.Abs(RatioActual[i, j] - RatioExpected[i, j]) * Math.Pow(Math.Log(RatioExpected[i, j] + 1), 2) / 21.3;	// 21.3 = 2*0.3*Log[FC+1]^2-Erwartunswert bei einem Verhältnis von 1:1 und 30% Abweichung
						sumExp		+= RatioExpected[i, j];
					}
				// With no expected ratios, as for a lone target signal, the score is 100.
				if (Math.Abs(sumExp) < 1e-5)
					QValue[i]	= 100;
				else
				{
					// The score is 100 minus the weighted error as a percentage of the summed
					// expected ratios, rounded; NaN or anything below 1 is clamped to 1.
					double d	= Math.Round(100.0 - sumError / sumExp * 100.0);
					if (Double.IsNaN(d) || d < 1)
						QValue[i]	= 1;
					else
						QValue[i]	= (ushort)d;
				}

				double ConcLLOQ			= 0;
				double ConcULOQ			= Double.MaxValue;
				// The range comes from the batch's calibration reference sample: the lowest and
				// highest enabled level concentrations in ascending order. Without levels it runs
				// from 0 to Double.MaxValue, so only negative or infinite concentrations fall
				// outside it.
				short SampleID			= (short)BatchRow["CalibrationReferenceSampleID"];
				DataRow[] calibRows		= SuperDataSet.superDataSet.TableCalibration.Select(
					string.Format("BatchID={0} AND SampleID={1} AND CompoundID={2} AND CalibrationType='Calibration' AND LevelEnable=True",
					BatchId, SampleID, CompoundId), "LevelConcentration");

				if (calibRows.Length > 0)
				{
					ConcLLOQ	= (double)calibRows.First()["LevelConcentration"];
					ConcULOQ	= (double)calibRows.Last()["LevelConcentration"];
				}
				ValidResponseByRatio[i]		= true;
				ValidResponseByCurve[i]		= true;
				// A QValue of 90 or more passes.
				QValuePassed[i]				= QValue[i] >= 90;

				// An infinite concentration, or NaN while signal 0 is infinite, marks the response
				// invalid and shows "∞", or "n/a" when the signal has no curve of its own.
				if (Double.IsInfinity(ConcentrationByCurve[i]) || Double.IsNaN(ConcentrationByCurve[i]) && Double.IsInfinity(ConcentrationByCurve[0]))
				{
					ValidResponseByCurve[i]	= false;
					ValuesByCurve[i]			= HasConcentrationByCurve[i] ? "∞" : "n/a";
				}
				else
				{
					// The final value is concentration × Dilution × TotalSampleAmount ÷
					// SampleAmount, skipping any factor that is not positive: 0.5 with Dilution 2,
					// total amount 10 and sample amount 5 gives 0.5 × 2 × 10 ÷ 5 = 2.
					FinalConcentrationByCurve[i]	= ConcentrationByCurve[i];
					if(Dilution > 0.0)
						FinalConcentrationByCurve[i]	*= Dilution;
					if(TotalSampleAmount > 0.0)
						FinalConcentrationByCurve[i]	*= TotalSampleAmount;
					if(SampleAmount > 0.0)
						FinalConcentrationByCurve[i]	/= SampleAmount;

					ValuesByCurve[i]					= HasPeak[i] ? (object)FinalConcentrationByCurve[i] : "no peak";
				}

				// The ratio method uses the same validity rule but always shows "∞".
				if (Double.IsInfinity(ConcentrationByRatio[i]) || Double.IsNaN(ConcentrationByRatio[i]) && Double.IsInfinity(ConcentrationByRatio[0]))
				{
					ValidResponseByRatio[i]	= false;
					ValuesByRatio[i]		= "∞";
				}
				else
				{
					FinalConcentrationByRatio[i]	= ConcentrationByRatio[i];
					if(Dilution > 0.0)
						FinalConcentrationByRatio[i]	*= Dilution;
					if(TotalSampleAmount > 0.0)
						FinalConcentrationByRatio[i]	*= TotalSampleAmount;
					if(SampleAmount > 0.0)
						FinalConcentrationByRatio[i]	/= SampleAmount;

					ValuesByRatio[i]		= HasPeak[i] ? (object)FinalConcentrationByRatio[i] : "no peak";
				}

				BelowCalibrationRangeByRatio[i]	= AboveCalibrationRangeByRatio[i]	= false;
				// The range flags compare the concentration before dilution and sample-amount
				// scaling, and an infinite value is flagged as above the range.
				if (ConcentrationByRatio[i] < ConcLLOQ)
					BelowCalibrationRangeByRatio[i]	= true;
				if (ConcentrationByRatio[i] > ConcULOQ)
					AboveCalibrationRangeByRatio[i]	= true;

				BelowCalibrationRangeByCurve[i]	= AboveCalibrationRangeByCurve[i]	= false;
				if (ConcentrationByCurve[i] < ConcLLOQ)
					BelowCalibrationRangeByCurve[i]	= true;
				if (ConcentrationByCurve[i] > ConcULOQ)
					AboveCalibrationRangeByCurve[i]	= true;

				RatiosPassed[i]		= true;
				for (int j = 0; j < NSignal; j++)
				{
					RatioPassed[i, j]	= false;
					if (j != i)
					{
						if (!Double.IsNaN(RatioActual[i, j]) && !Double.IsInfinity(RatioActual[i, j]))
						{
							// The allowed deviation tightens as the expected ratio grows: 50 % up
							// to 10, 20 % up to 20, 15 % up to 50, and 10 % otherwise. For
							// example, expected 40 and actual 45 give 12.5 %, which is under 15 %,
							// so the pair passes.
							if (RatioExpected[i, j] <= 10)
								RatioLimit[i, j]	= 50.0;
							else if (RatioExpected[i, j] <= 20)
								RatioLimit[i, j]	= 20.0;
							else if (RatioExpected[i, j] <= 50)
								RatioLimit[i, j]	= 15.0;
							else
								RatioLimit[i, j]	= 10.0;

							RatioDeviation[i, j]	= (RatioActual[i, j] - RatioExpected[i, j]) / RatioExpected[i, j] * 100.0;
							if (Math.Abs(RatioDeviation[i, j]) < RatioLimit[i, j])
								RatioPassed[i, j]	= true;
						}
						// A pair with a NaN or infinite actual ratio never passes, and any failed
						// pair fails RatiosPassed for the signal; the diagonal is skipped.
						if (!RatioPassed[i, j])
							RatiosPassed[i]	= false;
					}
				}
				// A signal passes when its response is valid and either all of its ratios or its
				// QValue pass.
				PassedByRatio[i]	= (ValidResponseByRatio[i] && (RatiosPassed[i] || QValuePassed[i]));
				PassedByCurve[i]	= (ValidResponseByCurve[i] && (RatiosPassed[i] || QValuePassed[i]));
			}

			// Signal 1's method decides for all signals, and the unsuffixed arrays then refer to
			// the same arrays as the chosen set, so writes through either name are shared. A lone
			// target signal always uses the curve set.
			if(NSignal == 1 || ValueIsByCurve[1])
			{
				Values					= ValuesByCurve;
				Passed					= PassedByCurve;
				ValidResponse			= ValidResponseByCurve;
				Concentration			= ConcentrationByCurve;
				FinalConcentration		= FinalConcentrationByCurve;
				BelowCalibrationRange	= BelowCalibrationRangeByCurve;
				AboveCalibrationRange	= AboveCalibrationRangeByCurve;
			}
			else
			{
				Values					= ValuesByRatio;
				Passed					= PassedByRatio;
				ValidResponse			= ValidResponseByRatio;
				Concentration			= ConcentrationByRatio;
				FinalConcentration		= FinalConcentrationByRatio;
				BelowCalibrationRange	= BelowCalibrationRangeByRatio;
				AboveCalibrationRange	= AboveCalibrationRangeByRatio;
			}
		}
	}
}
