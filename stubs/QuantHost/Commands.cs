// Stand-in for the quantitation host's commands the add-ins run on the open batch of an AppCommandContext: setting a
// target compound's column, quantitating a batch and saving the batch file.
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Agilent.MassSpectrometry.CommandModel
{
    public abstract class CommandBase
    {
        public abstract void Do();
    }
}

namespace Agilent.MassSpectrometry.DataAnalysis.Quantitative
{
    using Agilent.MassSpectrometry.CommandModel;

    public class CmdSetTargetCompoundAttribute(AppCommandContext context, short batchId, short sampleId, short compoundId, string column, object value, bool setDirty) : CommandBase
    {
        public override void Do()
        {
            var row = context.BatchDataSet.Tables["TargetCompound"].Rows.Find(new object[] { batchId, sampleId, compoundId })
                ?? throw new ArgumentException("No target compound " + compoundId + " in sample " + sampleId + ".");
            row[column] = value;
            if (setDirty)
                context.SetBatchDirty(batchId, true);
        }
    }

    /// <summary>
    /// Sets each target compound's TargetResponse (its primary peak's area, or height), fits a straight line through its
    /// enabled calibration levels (response relative to the ISTD against concentration relative to the ISTD
    /// concentration), writes it as CurveFitFormula and calculates CalculatedConcentration from it, times the ISTD
    /// concentration and the sample's ISTDDilution.
    /// </summary>
    public class CmdQuantitate(AppCommandContext context, short batchId) : CommandBase
    {
        public override void Do()
        {
            DataSet batch = context.BatchDataSet;
            DataRow[] compounds = batch.Tables["TargetCompound"].Select("BatchID=" + batchId);
            foreach (DataRow compound in compounds)
                if (PrimaryPeak(compound) is DataRow primary)
                    primary["TargetResponse"] = primary[compound["QuantitateByHeight"] is true ? "Height" : "Area"];
            foreach (DataRow compound in compounds)
            {
                DataRow istd = compound.IsNull("ISTDCompoundID") ? null
                    : compound.Table.Rows.Find(new[] { compound["BatchID"], compound["SampleID"], compound["ISTDCompoundID"] });
                double istdConcentration = istd == null || istd.IsNull("ISTDConcentration") ? 1 : (double)istd["ISTDConcentration"];
                DataRow[] levels = compound.GetChildRows("FK_TargetCompound_Calibration").Where(level => level["LevelEnable"] is true).ToArray();
                compound["CurveFit"] = "fitLinear";
                if (levels.Length < 2)
                    continue;
                double[] x = levels.Select(l => (double)l["LevelConcentration"] / istdConcentration).ToArray();
                double[] y = levels.Select(l => (double)l["LevelResponse"]).ToArray();
                double mx = x.Average(), my = y.Average();
                double a = x.Zip(y, (xi, yi) => (xi - mx) * (yi - my)).Sum() / x.Sum(xi => (xi - mx) * (xi - mx));
                double b = my - a * mx;
                compound["CurveFitFormula"] = string.Format(CultureInfo.InvariantCulture, "y = {0:G6} * x {1} {2:G6}", a, b < 0 ? "-" : "+", Math.Abs(b));

                DataRow peak = PrimaryPeak(compound);
                DataRow istdPeak = istd == null ? null : PrimaryPeak(istd);
                if (peak == null || (istd != null && istdPeak == null))
                    continue;
                double response = (double)peak["TargetResponse"] / (istdPeak == null ? 1 : (double)istdPeak["TargetResponse"]);
                DataRow sample = batch.Tables["Batch"].Rows.Find(new[] { compound["BatchID"], compound["SampleID"] });
                double istdDilution = sample.IsNull("ISTDDilution") ? 1 : (double)sample["ISTDDilution"];
                peak["CalculatedConcentration"] = (response - b) / a * istdConcentration * istdDilution;
            }
            context.SetBatchDirty(batchId, true);
        }

        private static DataRow PrimaryPeak(DataRow compound)
        {
            return compound.IsNull("PrimaryHitPeakID") ? null : compound.Table.DataSet.Tables["Peak"].Rows.Find(
                new[] { compound["BatchID"], compound["SampleID"], compound["CompoundID"], compound["PrimaryHitPeakID"] });
        }
    }

    /// <summary>Writes the context's batch to its file (see BatchDataSet.SaveBatchTable) and raises BatchFileSaved.</summary>
    public class CmdSaveBatchTable(AppCommandContext context, short batchId) : CommandBase
    {
        public override void Do()
        {
            context.BatchDataSet.SaveBatchTable(context.BatchDirectory, context.BatchFileName);
            context.SetBatchDirty(batchId, false);
            context.OnBatchFileSaved();
        }
    }
}
