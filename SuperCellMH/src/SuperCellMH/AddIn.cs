/*
 * Ties an add-in into the host quantitation application. On Initialize it puts the main window
 * back at its saved bounds, pulls it onto the desktop and starts a DDE server whose service name
 * comes from the open batch's results path. Batch-open and batch-save events register that server
 * again, and a save also sends LOADBATCHES to a DDE service named SuperCell. The nested server
 * turns execute strings into host commands, and an ISTD substitution starts a timer that saves the
 * batch table. Uninitialize detaches both batch handlers and disposes the server and timer.
 */
using System;
using System.Linq;
using System.Text;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIUtils2;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIScriptIF;
using NDde.Server;
using System.Windows.Forms;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative;
using Agilent.MassSpectrometry.CommandModel;
using System.Drawing;
using System.Drawing.Design;


namespace SuperCellMH
{
    public class AddIn : IAddIn
    {
        public static string DebugCategory = "[SUPERCELL]";

        public IMainFrame _AnalysisForm;
        public IUIState IuiState;
        private MyDdeServer _ddeServer;
        public string Service;
        public Timer SaveTimer;

        private bool _addInEnabled = true;
        public bool EventsEnabled = true;
        private EventHandler _batchFileOpened, _batchFileSaved;

        /// <summary>
        /// The flag starts false so that Initialize runs its setup. The flag is cleared before
        /// Upgrade, and settings only reach disk when Save runs, which in this file is on main
        /// window close.
        /// </summary>
        public AddIn()
        {
            _addInEnabled = false;
            if (Properties.Settings.Default.UpgradeRequired)
            {
                Properties.Settings.Default.UpgradeRequired = false;
                Properties.Settings.Default.Upgrade();
            }
        }

        public void Initialize(object state)
        {
            // A second Initialize while already enabled returns at once, so handlers and the timer
            // are not created twice.
            if (_addInEnabled)
                return;

            // Get IUIState
            IuiState = (IUIState)state;

            // MAIN FORM
            _AnalysisForm = IuiState.MainFrame;

            _addInEnabled = true;

            // The window is first sized from saved settings, and only then clamped to the working
            // area by EnsureOnDesktop.
            RestoreQuantMainWindow();
            EnsureOnDesktop(IuiState.MainFrame);

            // Does nothing if no batch is open yet; the BatchFileOpened handler registers later.
            RegisterDdeServer();

            // register event
            IuiState._AppCommandContext.BatchFileOpened += _batchFileOpened = (sender, e) =>
            {
                // A failure to enter manual integration mode is ignored, so the server is still
                // registered for the new batch.
                try
                {
                    IuiState.ChromSpecPane.EnterManualIntegrationMode();
                }
                catch (Exception) { }
                RegisterDdeServer();
            };

            IuiState._AppCommandContext.BatchFileSaved += _batchFileSaved = (sender, e) =>
            {
                // Setting EventsEnabled to false makes saves skip both re-registration and the
                // SuperCell notification.
                if (!EventsEnabled)
                    return;
                RegisterDdeServer();

                DdeExecSuperCell("LOADBATCHES");
            };

            // The tick stops the timer before saving, so each Start gives a single save about 500
            // ms later on the UI thread.
            SaveTimer = new Timer();
            SaveTimer.Interval = 500;
            SaveTimer.Tick += (object sender, EventArgs args) =>
            {
                SaveTimer.Stop();
                new CmdSaveBatchTable(this.IuiState._AppCommandContext, 0).Do();
                Application.DoEvents();
            };
        }

        /// <summary>
        /// A 0x0 size, the default for an unset Size setting, counts as small.
        /// </summary>
        public static bool IsSmallWindow(Size size)
        {
            return size.Width < 100 || size.Height < 30;
        }

        /// <summary>
        /// The working area comes from the screen holding the window's location. Example with area
        /// X 0 to 1920: X = -50 is below -10, so X becomes 0, while X = -5 is left alone; X = 1900
        /// with width 800 gives 1900 + 100 &gt; 1920, so X becomes 1920 - 800 = 1120.
        /// </summary>
        public static void EnsureOnDesktop(IWindow form)
        {
            var size = new Size(form.Width, form.Height);
            var location = form.Location;

            /// ensure on desktop
            var workingArea = Screen.GetWorkingArea(location);

            //// move if off screen
            if (location.X < workingArea.X - 10)
                location.X = workingArea.X;
            if (location.Y < workingArea.Y - 10)
                location.Y = workingArea.Y;
            //// move back if past the right or bottom edge
            if (location.X + 100 > workingArea.X + workingArea.Width)
                location.X = (workingArea.X + workingArea.Width) - size.Width;
            if (location.Y + 100 > workingArea.Y + workingArea.Height)
                location.Y = (workingArea.Y + workingArea.Height) - size.Height;

            // Width and height are written back unchanged; only the location moves.
            form.Location = location;
            form.Width = size.Width;
            form.Height = size.Height;
        }

        public void RestoreQuantMainWindow()
        {
            SuperCell.FormExtensions.Restore(IuiState.MainFrame.Handle);
            // Example: a primary working area at (0,0) of 1920x1040 gives location (0,520) and
            // size 1920x520, the bottom half.
            if (IsSmallWindow(Properties.Settings.Default.MainQuantSize))
            {
                var pt = Screen.PrimaryScreen.WorkingArea.Location;
                var size = Screen.PrimaryScreen.WorkingArea.Size;
                Properties.Settings.Default.MainQuantLocation = new Point(pt.X, pt.Y + size.Height / 2);
                Properties.Settings.Default.MainQuantSize = new Size(size.Width, size.Height / 2);
            }
            IuiState.MainFrame.Location = Properties.Settings.Default.MainQuantLocation;
            IuiState.MainFrame.Width = Properties.Settings.Default.MainQuantSize.Width;
            IuiState.MainFrame.Height = Properties.Settings.Default.MainQuantSize.Height;

            // The flag keeps repeated calls from attaching more than one Closed handler.
            if (!_isMainFrameCloseEventSet)
            {
                IuiState.MainFrame.Closed += (object sender, EventArgs args) =>
                {
                    SaveQuantMainWindow();
                };
                _isMainFrameCloseEventSet = true;
            }
        }
        private bool _isMainFrameCloseEventSet = false;

        /// <summary>
        /// The only Save call in this file, so any settings changed elsewhere here are also
        /// persisted at this point.
        /// </summary>
        private void SaveQuantMainWindow()
        {
            Properties.Settings.Default.MainQuantLocation = IuiState.MainFrame.Location;
            Properties.Settings.Default.MainQuantSize = new Size(IuiState.MainFrame.Width, IuiState.MainFrame.Height);
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Sends one execute to service SuperCell, topic SYSTEM, with a 3000 ms timeout. Disconnect
        /// runs in finally, and any exception, including no server being present, is swallowed.
        /// </summary>
        private void DdeExecSuperCell(string cmd)
        {
            try
            {
                using var client = new NDde.Client.DdeClient("SuperCell", "SYSTEM");
                client.Connect();
                try
                {
                    client.Execute(cmd, 3000);
                }
                finally
                {
                    client.Disconnect();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Without an open batch, any earlier server is kept as is. Otherwise the old server is
        /// unregistered and disposed before a new one takes the name.
        /// </summary>
        private void RegisterDdeServer()
        {
            if (IuiState.HasBatch)
            {
                if (_ddeServer != null && _ddeServer.IsRegistered)
                    _ddeServer.Unregister();
                _ddeServer?.Dispose();

                // Example: directory C:\Data and file B.batch.bin give service "SuperCellMH
                // C:\Data\QuantResults\B.batch.bin".
                var path = System.IO.Path.Combine(IuiState.BatchDirectory, "QuantResults", IuiState.BatchFileName);
                Service = "SuperCellMH " + SuperCell.MyUtils.RemoveDiacritic(path);
                // Service has to be set before this call, since the base constructor reads
                // addIn.Service as the service name.
                _ddeServer = new MyDdeServer(this);
                _ddeServer.Register();
            }
        }

        /// <summary>
        /// Inner Class
        /// </summary>
        private sealed class MyDdeServer : DdeServer
        {
            AddIn _addIn;
            public MyDdeServer(AddIn addIn)
                : base(addIn.Service)
            {
                _addIn = addIn;
            }
            public override void Register()
            {
                base.Register();
            }
            public override void Unregister()
            {
                base.Unregister();
            }
            /// <summary>
            /// Accepts a connection on every topic.
            /// </summary>
            protected override bool OnBeforeConnect(string topic)
            {
                return true;
            }
            protected override void OnAfterConnect(NDde.Server.DdeConversation conversation)
            {
            }
            protected override void OnDisconnect(NDde.Server.DdeConversation conversation)
            {
            }
            /// <summary>
            /// Format 1 is the Windows CF_TEXT clipboard format; no other format is accepted.
            /// </summary>
            protected override bool OnStartAdvise(NDde.Server.DdeConversation conversation, string item, int format)
            {
                return format == 1;
            }
            protected override void OnStopAdvise(NDde.Server.DdeConversation conversation, string item)
            {
            }

            protected override ExecuteResult OnExecute(NDde.Server.DdeConversation conversation, string commandline)
            {
                // The verb is the first space-separated token and its parameter list the second,
                // so parameters cannot hold spaces.
                var cmds = commandline.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                switch (cmds[0].ToUpper())
                {
                    // Batch 0 is marked clean before the close. Each step's failure is ignored on
                    // its own.
                    case "CLOSE":
                        try
                        {
                            _addIn.IuiState._AppCommandContext.SetBatchDirty(0, false);
                        }
                        catch { }
                        try
                        {
                            _addIn.IuiState.CloseMainForm();
                        }
                        catch { }
                        break;
                    case "MANINT":
                        try
                        {
                            if (!_addIn.IuiState.ChromSpecPane.ManualIntegrateMode)
                                _addIn.IuiState.ChromSpecPane.EnterManualIntegrationMode();
                        }
                        catch { }
                        break;
                    case "NAVIGATE":
                        {
                            // Example: "NAVIGATE 1,5,12" goes to batch 1, sample 5, compound 12.
                            // Any other number of values breaks out and still reports Processed.
                            var param = cmds[1].Split(new char[] { ',' });
                            if (param.Length != 3)
                                break;

                            // An unparsable value leaves the id at 0.
                            short batchId, sampleId, compoundId;
                            short.TryParse(param[0], out batchId);
                            short.TryParse(param[1], out sampleId);
                            short.TryParse(param[2], out compoundId);
                            try
                            {
                                _addIn.IuiState._DataNavigator.NavigateCompound(batchId, sampleId, compoundId);
                                if (!_addIn.IuiState.ChromSpecPane.ManualIntegrateMode)
                                    _addIn.IuiState.ChromSpecPane.EnterManualIntegrationMode();
                            }
                            catch { }
                        }
                        break;
                    case "SUBSTITUTE_ISTD":
                        {
                            var param = cmds[1].Split(new char[] { ',' });
                            if (param.Length != 2)
                                break;

                            short compoundId, istd_compoundId;
                            short.TryParse(param[0], out compoundId);
                            short.TryParse(param[1], out istd_compoundId);

                            try
                            {
                                // Example: "SUBSTITUTE_ISTD 7,9" moves every target compound row
                                // that used ISTD 7 over to ISTD 9.
                                var rows = _addIn.IuiState.BatchDataSet.TargetCompoundTable.Select($"ISTDCompoundID={compoundId}");
                                // batchId ends as the last matched row's batch, or 0 when no row
                                // matched, and only that batch is quantitated.
                                short batchId = 0;
                                foreach (var row in rows)
                                {
                                    batchId = (short)row["BatchID"];
                                    new CmdSetTargetCompoundAttribute(_addIn.IuiState._AppCommandContext, batchId, (short)row["SampleID"], (short)row["CompoundID"], "ISTDCompoundID", istd_compoundId, true).Do();
                                }

                                new CmdQuantitate(_addIn.IuiState._AppCommandContext, batchId).Do();

                                // Saving is left to the timer rather than done inline.
                                _addIn.SaveTimer.Start();
                            }
                            catch { return ExecuteResult.NotProcessed; }
                        }
                        break;
                }

                // Reports Processed, also for unknown verbs and failed commands, except a failed
                // ISTD substitution.
                return ExecuteResult.Processed;
            }

            /// <summary>
            /// Poked data is discarded but reported as handled.
            /// </summary>
            protected override PokeResult OnPoke(NDde.Server.DdeConversation conversation, string item, byte[] data, int format)
            {
                return PokeResult.Processed;
            }

            /// <summary>
            /// For any item in CF_TEXT, replies with ASCII "Time=" plus the current local time and
            /// a terminating zero byte.
            /// </summary>
            protected override RequestResult OnRequest(NDde.Server.DdeConversation conversation, string item, int format)
            {
                if (format == 1)
                    return new RequestResult(System.Text.Encoding.ASCII.GetBytes("Time=" + DateTime.Now.ToString() + "\0"));

                return RequestResult.NotProcessed;
            }

            /// <summary>
            /// Advise data is built the same way as a request; other formats return null.
            /// </summary>
            protected override byte[] OnAdvise(string topic, string item, int format)
            {
                if (format == 1)
                    return System.Text.Encoding.ASCII.GetBytes("Time=" + DateTime.Now.ToString() + "\0");
                else
                    return null;
            }
        }

        /// <summary>
        /// Clears the enabled flag, so a later Initialize sets everything up again.
        /// </summary>
        public void Uninitialize(object state)
        {
            _addInEnabled = false;
            IuiState._AppCommandContext.BatchFileOpened -= _batchFileOpened;
            IuiState._AppCommandContext.BatchFileSaved -= _batchFileSaved;
            _ddeServer?.Dispose();
            SaveTimer?.Dispose();
        }

        /// <summary>
        /// Ignores its parameters and returns null.
        /// </summary>
        public object Execute(params object[] parameters)
        {
            return null;
        }

        public string DisplayName
        {
            get { return "SuperCell by Obmetor"; }
        }

        /// <summary>
        /// False from construction until Initialize and again after Uninitialize.
        /// </summary>
        public bool Enabled { get { return _addInEnabled; } }
    }
}
