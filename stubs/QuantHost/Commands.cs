// Stand-in for the quantitation host's commands the add-ins run on the open batch of an AppCommandContext: setting a
// target compound's column, quantitating a batch and saving the batch file.
using System;
using System.Data;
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
    /// Sets each target compound's TargetResponse (its primary peak's area, or height, divided by that of its ISTD in the
    /// same sample) and CalculatedConcentration (by a line fitted through the compound's enabled calibration levels).
    /// </summary>
    public class CmdQuantitate(AppCommandContext context, short batchId) : CommandBase
    {
        public override void Do()
        {
            DataTable compounds = context.BatchDataSet.Tables["TargetCompound"];
            foreach (DataRow compound in compounds.Select("BatchID=" + batchId))
            {
                DataRow peak = PrimaryPeak(compound);
                if (peak == null)
                    continue;
                double response = Response(compound, peak);
                if (!compound.IsNull("ISTDCompoundID"))
                {
                    DataRow istd = compounds.Rows.Find(new[] { compound["BatchID"], compound["SampleID"], compound["ISTDCompoundID"] });
                    DataRow istdPeak = istd == null ? null : PrimaryPeak(istd);
                    response = istdPeak == null ? double.NaN : response / Response(istd, istdPeak);
                }
                peak["TargetResponse"] = response;
                peak["CalculatedConcentration"] = Concentration(compound, response);
            }
            context.SetBatchDirty(batchId, true);
        }

        private static DataRow PrimaryPeak(DataRow compound)
        {
            return compound.IsNull("PrimaryHitPeakID") ? null : compound.Table.DataSet.Tables["Peak"].Rows.Find(
                new[] { compound["BatchID"], compound["SampleID"], compound["CompoundID"], compound["PrimaryHitPeakID"] });
        }

        private static double Response(DataRow compound, DataRow peak)
        {
            return peak[compound["QuantitateByHeight"] is true ? "Height" : "Area"] is double value ? value : double.NaN;
        }

        private static object Concentration(DataRow compound, double response)
        {
            var levels = compound.GetChildRows("FK_TargetCompound_Calibration")
                .Where(level => level["LevelEnable"] is true && level["LevelConcentration"] is double && level["LevelResponse"] is double)
                .Select(level => (x: (double)level["LevelConcentration"], y: (double)level["LevelResponse"])).ToArray();
            if (levels.Length < 2)
                return DBNull.Value;
            double mx = levels.Average(l => l.x), my = levels.Average(l => l.y);
            double slope = levels.Sum(l => (l.x - mx) * (l.y - my)) / levels.Sum(l => (l.x - mx) * (l.x - mx));
            return slope == 0 || double.IsNaN(slope) ? DBNull.Value : (response - (my - slope * mx)) / slope;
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
