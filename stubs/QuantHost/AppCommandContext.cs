// Stand-in for the quantitation host's AppCommandContext: the command context a BatchDataSet is created with. It holds
// the open batch the commands work on, its dirty flag and the events of opening and saving the batch file.
using System;

namespace Agilent.MassSpectrometry.DataAnalysis.Quantitative
{
    public class AppCommandContext
    {
        public event EventHandler BatchFileOpened;
        public event EventHandler BatchFileSaved;

        public BatchDataSet BatchDataSet { get; private set; }
        public string BatchDirectory { get; private set; }
        public string BatchFileName { get; private set; }
        public bool IsBatchDirty { get; private set; }

        /// <summary>Opens batchDirectory/QuantResults/batchFileName as the context's batch and raises BatchFileOpened.</summary>
        public void OpenBatch(string batchDirectory, string batchFileName)
        {
            var data = new BatchDataSet(this);
            data.OpenBatchTable(batchDirectory, batchFileName, false);
            BatchDataSet = data;
            BatchDirectory = batchDirectory;
            BatchFileName = batchFileName;
            IsBatchDirty = false;
            BatchFileOpened?.Invoke(this, EventArgs.Empty);
        }

        public void SetBatchDirty(short batchId, bool dirty)
        {
            IsBatchDirty = dirty;
        }

        internal void OnBatchFileSaved()
        {
            BatchFileSaved?.Invoke(this, EventArgs.Empty);
        }
    }
}
