/*
 * Connects a quantitative-analysis host to an outside program over DDE through the IAddIn
 * interface. Initialize takes the host state, registers a DDE server whose service name comes from
 * the open batch's results path, and hooks batch-opened and batch-saved events that register it
 * again; the save event also sends LOADBATCHES as a client to a "SuperCell" service. The nested
 * server turns execute commands into host actions: manual integration, closing, navigation and
 * internal-standard substitution, the last followed by a batch save deferred through SaveTimer.
 * The main window's placement is restored from settings at start and stored on close, and
 * Uninitialize detaches the handlers and disposes the server and timer.
 */
using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIScriptIF;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NDde.Server;
using SuperCellMH.Properties;

namespace SuperCellMH
{
    using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIUtils2;

    public class SuperCellMH : IAddIn
    {
        /// <summary>
        /// The service name is read from the owner's Service field when the server is constructed,
        /// so Service must be set first, as RegisterDdeServer does; changing Service later does not
        /// rename a running server.
        /// </summary>
        private sealed class MyDdeServer : DdeServer
        {
            private SuperCellMH _superCellMh;

            public MyDdeServer(SuperCellMH superCellMh) : base(superCellMh.Service)
            {
                this._superCellMh = superCellMh;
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
            /// Every topic is accepted, so clients may connect under any topic name.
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
            /// Only clipboard format 1 (CF_TEXT) may be advised; other formats are refused.
            /// </summary>
            protected override bool OnStartAdvise(NDde.Server.DdeConversation conversation, string item, int format)
            {
                return format == 1;
            }

            protected override void OnStopAdvise(NDde.Server.DdeConversation conversation, string item)
            {
            }

            /// <summary>
            /// The command line is split on spaces with empty entries dropped; the first word picks
            /// the command regardless of case and the second word holds comma-separated arguments.
            /// </summary>
            protected override NDde.Server.DdeServer.ExecuteResult OnExecute(NDde.Server.DdeConversation conversation, string commandline)
            {
                string[] args = commandline.Split(new Char[] {' '}, StringSplitOptions.RemoveEmptyEntries);

                switch (args[0].ToUpper())
                {
                    case "MANINT":  // start manual (GUI) integration, required for all manual changes at the moment
                        try
                        {
                            if (_superCellMh.IuiState.ChromSpecPane.ManualIntegrateMode == false)
                                _superCellMh.IuiState.ChromSpecPane.EnterManualIntegrationMode();
                        }
                        catch
                        {
                        }
                        break;

                    // The dirty flag is cleared before closing so the host does not stop to ask
                    // about saving; each step swallows its own failure, so a failed flag reset
                    // still lets the close run.
                    case "CLOSE":
                        try
                        {
                            _superCellMh.IuiState._AppCommandContext.SetBatchDirty(0, false); // Don't prompt to save batch anymore
                        }
                        catch
                        {
                        }

                        try
                        {
                            _superCellMh.IuiState.CloseMainForm();
                        }
                        catch
                        {
                        }
                        break;

                    case "NAVIGATE":
                        // Expects exactly three numbers, for example "NAVIGATE 1,2,15" for batch
                        // 1, sample 2 and compound 15; any other count ignores the command.
                        string[] navArgs = args[1].Split(new Char[] {','});
                        if (navArgs.Length != 3)
                            break;
                        short batchid;
                        // A value that does not parse leaves the id as 0, so "x,2,15" navigates to
                        // batch 0.
                        short.TryParse(navArgs[0], out batchid);
                        short sampleid;
                        short.TryParse(navArgs[1], out sampleid);
                        short compoundid;
                        short.TryParse(navArgs[2], out compoundid);

                        try
                        {
                            _superCellMh.IuiState._DataNavigator.NavigateCompound(batchid, sampleid, compoundid);
                            if (_superCellMh.IuiState.ChromSpecPane.ManualIntegrateMode == false)
                                _superCellMh.IuiState.ChromSpecPane.EnterManualIntegrationMode(); // start manual int
                        }
                        catch
                        {
                        }
                        break;

                    case "SUBSTITUTE_ISTD":
                        // For example "SUBSTITUTE_ISTD 3,7" points every target compound whose
                        // ISTDCompoundID is 3 at compound 7; a pair that is not exactly two
                        // numbers is ignored.
                        string[] istdArgs = args[1].Split(new Char[] { ',' });
                        if (istdArgs.Length != 2)
                            break;
                        short oldistd;
                        short.TryParse(istdArgs[0], out oldistd);
                        short newistd;
                        short.TryParse(istdArgs[1], out newistd);

                        try
                        {
                            IDataRow[] allrows = _superCellMh.IuiState.BatchDataSet.TargetCompoundTable.Select(string.Format("ISTDCompoundID={0}", oldistd));
                            // Holds the batch of the last matched row and is used for the
                            // quantitation below; with no matching rows it stays 0.
                            short istdBatchId = 0;
                            foreach (IDataRow r in allrows)
                            {
                                istdBatchId = (short) r["BatchID"];
                                new Agilent.MassSpectrometry.DataAnalysis.Quantitative.CmdSetTargetCompoundAttribute(_superCellMh.IuiState._AppCommandContext, istdBatchId,
                                                                                                                (short)r["SampleID"], (short)r["CompoundID"],
                                                                                                                "ISTDCompoundID", newistd, true).Do();
                            }

                            // Quantitation runs once, after all rows have been changed, not per
                            // row.
                            new Agilent.MassSpectrometry.DataAnalysis.Quantitative.CmdQuantitate(_superCellMh.IuiState._AppCommandContext, istdBatchId).Do();

                            _superCellMh.SaveTimer.Start();  // use timer to call DDE path, fails to get command if doing it in this co-thread
                        }
                        catch
                        {
                            // This is the only path that reports NotProcessed to the DDE client.
                            return NDde.Server.DdeServer.ExecuteResult.NotProcessed;
                        }
                        break;
                }
                // Every command is reported as processed, including unknown names and commands
                // whose work threw and was swallowed, except a failed ISTD substitution.
                return NDde.Server.DdeServer.ExecuteResult.Processed;
            }

            /// <summary>
            /// Poked data is accepted and discarded.
            /// </summary>
            protected override NDde.Server.DdeServer.PokeResult OnPoke(NDde.Server.DdeConversation conversation, string item, byte[] data, int format)
            {
                return NDde.Server.DdeServer.PokeResult.Processed;
            }

            protected override NDde.Server.DdeServer.RequestResult OnRequest(NDde.Server.DdeConversation conversation, string item, int format)
            {
                if (format == 1)
                {
                    // The reply is ASCII text "Time=" plus the current local time in the current
                    // culture's format, ending in a NUL as CF_TEXT requires; other formats are not
                    // processed.
                    Byte[] requestResult = Encoding.ASCII.GetBytes("Time=" + DateTime.Now.ToString() + "\0");
                    return new NDde.Server.DdeServer.RequestResult(requestResult);
                }
                else
                {
                    return NDde.Server.DdeServer.RequestResult.NotProcessed;
                }
            }

            /// <summary>
            /// Advise data uses the same time text as OnRequest, and null for any format other than
            /// CF_TEXT.
            /// </summary>
            protected override byte[] OnAdvise(string topic, string item, int format)
            {
                if (format == 1)
                {
                    return Encoding.ASCII.GetBytes("Time=" + DateTime.Now.ToString() + "\0");
                }
                else
                {
                    return null;
                }
            }
        }

        public static string DebugCategory = "[SUPERCELL]";
        /// <summary>
        /// Guards against a second Initialize; the constructor and Uninitialize set it to false,
        /// overriding this initializer.
        /// </summary>
        private bool _addInEnabled = true;
        /// <summary>
        /// Public switch that lets other code skip the batch-saved handler, which otherwise
        /// registers again and notifies the outside program.
        /// </summary>
        public bool EventsEnabled = true;
        private MyDdeServer _ddeServer = null;
        /// <summary>
        /// The handler instances are kept so Uninitialize can remove exactly the delegates that
        /// were added.
        /// </summary>
        private EventHandler _batchFileOpened, _batchFileSaved;

        public IMainFrame _AnalysisForm;
        public IUIState IuiState;
        /// <summary>
        /// Written by RegisterDdeServer and read by the MyDdeServer constructor.
        /// </summary>
        public string Service;
        public Timer SaveTimer;

        public SuperCellMH()
        {
            // The add-in stays disabled until Initialize succeeds.
            _addInEnabled = false;

            // Safely upgrade saved user settings between versions
            if (global::SuperCellMH.Properties.Settings.Default.UpgradeRequired)
            {
                // The flag is only cleared in memory here; it reaches disk when
                // SaveQuantMainWindow calls Save.
                global::SuperCellMH.Properties.Settings.Default.UpgradeRequired = false;
                global::SuperCellMH.Properties.Settings.Default.Upgrade();
            }
        }

        /// <summary>
        /// The state must be an IUIState or the cast throws; a repeat call while enabled returns
        /// without doing anything.
        /// </summary>
        public void Initialize(object state)
        {
            if (_addInEnabled)
                return;

            IuiState = (IUIState) state;
            _AnalysisForm = IuiState.MainFrame;
            _addInEnabled = true;

            // Registers at once if a batch is already open; otherwise the batch-opened handler
            // does it later.
            RegisterDdeServer();

            // Opening a batch changes the results path, so the server is registered again under
            // the new service name.
            IuiState._AppCommandContext.BatchFileOpened += _batchFileOpened = delegate
                {
                    try
                    {
                        IuiState.ChromSpecPane.EnterManualIntegrationMode();
                    }
                    catch (Exception)
                    {
                    }
                    RegisterDdeServer();
                    return;
                };

            // Registration comes before the notice, so the outside program finds the server under
            // the current batch name when it reloads.
            IuiState._AppCommandContext.BatchFileSaved += _batchFileSaved = delegate
                {
                    if (EventsEnabled == false)
                        return;
                    RegisterDdeServer();
                    DdeExecSuperCell("LOADBATCHES");
                    return;
                };

            // 11/15/2013 For manual ISTD substitution, need to make sure Batch table is saved up
            //   after current event handling is done, as that is when the batch table,
            //   the quant method, etc., will fully return to normal state.
            // The main Quant window must be in the foreground, and the Batch Table dirty flag be set,
            //   in order to save the current batch data.
            SaveTimer = new System.Windows.Forms.Timer();
            // The 500 ms delay lets the substitution's event handling finish before the save runs.
            SaveTimer.Interval = 500;
            SaveTimer.Tick += delegate
            {
                // Stopping first makes each Start produce exactly one save.
                SaveTimer.Stop();
                new Agilent.MassSpectrometry.DataAnalysis.Quantitative.CmdSaveBatchTable(IuiState._AppCommandContext, 0).Do();
                // Lets pending window messages run right after the save.
                System.Windows.Forms.Application.DoEvents();
            };

            // Restoring before clamping means a saved location that lies off-screen is pulled back
            // onto the desktop.
            RestoreQuantMainWindow();
            EnsureOnDesktop(IuiState.MainFrame);
        }

        private void RestoreQuantMainWindow()
        {
            // An empty size means nothing has been saved yet, so the host's own placement is kept.
            if (Settings.Default.MainQuantSize != Size.Empty)
            {
                IuiState.MainFrame.Location = Settings.Default.MainQuantLocation;
                IuiState.MainFrame.Width = Settings.Default.MainQuantSize.Width;
                IuiState.MainFrame.Height = Settings.Default.MainQuantSize.Height;
            }

            // Set the event handler to catch and save the events
            IuiState.MainFrame.Closed += delegate(object sender, EventArgs args)
                                            {
                                                SaveQuantMainWindow();
                                            };
        }

        /// <summary>
        /// Any failure reading the window or writing settings is ignored, so closing never fails
        /// here.
        /// </summary>
        private void SaveQuantMainWindow()
        {
            try
            {
                Settings.Default.MainQuantLocation = IuiState.MainFrame.Location;
                Settings.Default.MainQuantSize =
                    new Size(IuiState.MainFrame.Width, IuiState.MainFrame.Height);

                Settings.Default.Save();
            }
            catch
            {
                /* ignored */
            }
        }

        /// <summary>
        /// Uses the working area of the screen holding the top-left corner; the size is written
        /// back unchanged. Example: with a working area 0 to 1920 wide, X = 1850 and width 800,
        /// 1850 + 100 &gt; 1920, so X becomes 1920 - 800 = 1120 and the right edge meets the screen
        /// edge.
        /// </summary>
        public static void EnsureOnDesktop(IWindow form)
        {
            Size size = new Size(form.Width, form.Height);
            Point location = form.Location;
            Rectangle screen = Screen.GetWorkingArea(location);

            // A 10-pixel tolerance applies: X = -15 on a screen starting at 0 snaps to 0, while X
            // = -5 is kept.
            if (location.X < screen.X - 10)
                location.X = screen.X;

            if (location.Y < screen.Y - 10)
                location.Y = screen.Y;

            if (location.X + 100 > screen.X + screen.Width)
                location.X = screen.X + screen.Width - size.Width;

            if (location.Y + 100 > screen.Y + screen.Height)
                location.Y = screen.Y + screen.Height - size.Height;

            form.Location = location;
            form.Width = size.Width;
            form.Height = size.Height;
        }

        /// <summary>
        /// Connects as a client to service "SuperCell", topic "SYSTEM", and waits up to 3000 ms for
        /// the command; any failure, such as no server running, is swallowed and the using
        /// declaration disposes the client.
        /// </summary>
        private void DdeExecSuperCell(string cmd)
        {
            try
            {
                using NDde.Client.DdeClient client = new NDde.Client.DdeClient("SuperCell", "SYSTEM");

                client.Connect();
                try
                {
                    // If the connection is successful,
                    // send an XTYP_EXECUTE transaction and then disconnect.
                    client.Execute(cmd, 3000);
                }
                finally
                {
                    // Disconnect from the server.
                    client.Disconnect();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing without an open batch; the previous server is unregistered and disposed
        /// before a new one takes the name derived from the current batch.
        /// </summary>
        private void RegisterDdeServer()
        {
            if (IuiState.HasBatch == true)
            {
                if (_ddeServer != null && _ddeServer.IsRegistered)
                    _ddeServer.Unregister();
                _ddeServer?.Dispose();

                string quantPath = Path.Combine(IuiState.BatchDirectory, "QuantResults",
                    IuiState.BatchFileName);
                // Example: directory "D:\Run" and file "a.batch.bin" give "SuperCellMH
                // D:\Run\QuantResults\a.batch.bin", with diacritics stripped from the path.
                Service = "SuperCellMH " + SuperCell.MyUtils.RemoveDiacritic(quantPath);

                // Service must already hold the new name, because the server's base constructor
                // reads it here.
                _ddeServer = new MyDdeServer(this);
                _ddeServer.Register();
            }
        }

        public void Uninitialize(object state)
        {
            // The event handlers, the DDE server and the timer go; a later Initialize sets them up
            // again.
            _addInEnabled = false;
            IuiState._AppCommandContext.BatchFileOpened -= _batchFileOpened;
            IuiState._AppCommandContext.BatchFileSaved -= _batchFileSaved;
            // Disposing covers a server left registered, since Dispose is called without a
            // separate Unregister.
            _ddeServer?.Dispose();
            SaveTimer?.Dispose();
        }

        /// <summary>
        /// Parameters are ignored and null is always returned.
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
        /// True only between a successful Initialize and the next Uninitialize.
        /// </summary>
        public bool Enabled
        {
            get { return _addInEnabled; }
        }
    }
}
