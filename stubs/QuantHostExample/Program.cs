// Stand-in for the quantitation host program, as far as it hosts the add-in SuperCellMH.AddIn: it opens the batch file
// given as argument (<batch folder>/QuantResults/<batch file>), shows its target compounds in the main window and runs
// the add-in until the window is closed.
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIScriptIF;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIUtils2;

namespace QuantHostExample
{
    /// <summary>
    /// Main reads the batch file path from the first argument and, once the window loads,
    /// initializes the add-in, opens the batch from the folder two levels above the file and binds
    /// the TargetCompound table to the grid. After the window closes it uninitializes the add-in.
    /// MainWindow also acts as main frame, chromatogram pane and navigator.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string path = Path.GetFullPath(args[0]);
            var window = new MainWindow();
            var state = new UIState(window);
            var addIn = new SuperCellMH.AddIn();
            window.Load += (sender, e) =>
            {
                addIn.Initialize(state);
                state._AppCommandContext.OpenBatch(Path.GetDirectoryName(Path.GetDirectoryName(path)), Path.GetFileName(path));
                window.ShowBatch(state._AppCommandContext);
            };
            Application.Run(window);
            addIn.Uninitialize(state);
        }
    }

    /// <summary>The main window: the open batch's target compounds, navigated to by compound; doubles as the chromatogram pane.</summary>
    class MainWindow : Form, IMainFrame, IChromSpecPane, IDataNavigator
    {
        readonly DataGridView _grid = new() { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
        string _batchFileName;

        public MainWindow()
        {
            StartPosition = FormStartPosition.Manual;
            Controls.Add(_grid);
        }

        public bool ManualIntegrateMode { get; private set; }

        public void ShowBatch(AppCommandContext context)
        {
            _grid.DataSource = context.BatchDataSet.Tables["TargetCompound"];
            _batchFileName = context.BatchFileName;
            ShowTitle();
        }

        public void EnterManualIntegrationMode()
        {
            ManualIntegrateMode = true;
            ShowTitle();
        }

        void ShowTitle() => Text = _batchFileName + (ManualIntegrateMode ? " - manual integration" : "");

        public void NavigateCompound(short batchId, short sampleId, short compoundId)
        {
            foreach (DataGridViewRow row in _grid.Rows)
                if (row.DataBoundItem is DataRowView view && (short)view["BatchID"] == batchId && (short)view["SampleID"] == sampleId
                    && (short)view["CompoundID"] == compoundId)
                {
                    _grid.CurrentCell = row.Cells[0];
                    return;
                }
        }
    }

    class UIState(MainWindow window) : IUIState
    {
        public IMainFrame MainFrame => window;
        public AppCommandContext _AppCommandContext { get; } = new();
        public IChromSpecPane ChromSpecPane => window;
        public IDataNavigator _DataNavigator => window;
        public IBatchDataSet BatchDataSet => _AppCommandContext.BatchDataSet;
        public bool HasBatch => BatchDataSet != null;
        public string BatchDirectory => _AppCommandContext.BatchDirectory;
        public string BatchFileName => _AppCommandContext.BatchFileName;
        public void CloseMainForm() => window.Close();
    }
}
