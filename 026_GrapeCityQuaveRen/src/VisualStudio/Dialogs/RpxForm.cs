/*
 * Runs a two-step upgrade dialog. The constructor shows the list of items to update. Pressing OK
 * swaps that list for progress bars and a read-only log, then runs the conversion callback
 * synchronously. If that callback returns true, the package-update callback runs on a background
 * task. The Log* methods are event handlers that outside code attaches to converter and
 * package-manager events; they append to the log, advance the bars and set hasErrors on failures.
 * A continuation on the UI thread then re-enables Close, reports success or errors, and writes the
 * log text to UpgradeLog.txt in the solution folder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using GrapeCity.QuaveRen.VisualStudio.Converter;

namespace GrapeCity.QuaveRen.VisualStudio.Dialogs
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal class RpxForm : Form
    {
        private Panel panel1;
        private Button _btnOK;
        private Button _btnClose;
        private Panel _pnlTop;
        private Label label1;
        private GroupBox groupBox1;
        private ProgressBar progressBar1;
        private TextBox UpgradeLog;
        private Label NugetInstallationLabel;
        private Label ItemUpdateLabel;
        private ProgressBar NugetInstallationProgress;
        private ListBox listBox;
        /// <summary>
        /// Set by the failure handlers and by a faulted package task, and read once when the
        /// package task finishes to choose the completion message; nothing in this class clears it.
        /// </summary>
        private bool hasErrors;
        private string logDir;
        /// <summary>
        /// Runs on the UI thread from the OK click; a false result skips the package update
        /// entirely.
        /// </summary>
        private Func<bool> convertItems;
        /// <summary>
        /// Runs on a thread-pool task, and only after convertItems has returned true.
        /// </summary>
        private Action updatePackages;
        private Container components = null;

        /// <summary>
        /// items fill the list shown before OK is pressed, and solutionFolder is where the log file
        /// is written. Both bars start at 0 and advance by 1 per PerformStep, so each event moves a
        /// bar one unit.
        /// </summary>
        public RpxForm(string[] items, Func<bool> convert, Action update, string solutionFolder)
        {
            InitializeComponent();
            listBox.Items.AddRange(items);
            progressBar1.Value = 0;
            NugetInstallationProgress.Value = 0;
            NugetInstallationProgress.Step = 1;
            progressBar1.Step = 1;

            label1.Visible = true;
            listBox.Visible = true;
            NugetInstallationLabel.Visible = true;

            NugetInstallationLabel.Visible = false;
            ItemUpdateLabel.Visible = false;
            progressBar1.Visible = false;
            NugetInstallationProgress.Visible = false;
            UpgradeLog.Visible = false;

            convertItems = convert;
            updatePackages = update;
            logDir = solutionFolder;
        }


        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent( )
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RpxForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.listBox = new System.Windows.Forms.ListBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.NugetInstallationProgress = new System.Windows.Forms.ProgressBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnClose = new System.Windows.Forms.Button();
            this._pnlTop = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.NugetInstallationLabel = new System.Windows.Forms.Label();
            this.ItemUpdateLabel = new System.Windows.Forms.Label();
            this.UpgradeLog = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this._pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.UpgradeLog);
            this.panel1.Controls.Add(this.listBox);
            this.panel1.Controls.Add(this.progressBar1);
            this.panel1.Controls.Add(this.NugetInstallationProgress);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this._btnOK);
            this.panel1.Controls.Add(this._btnClose);
            this.panel1.Controls.Add(this.NugetInstallationLabel);
            this.panel1.Controls.Add(this.ItemUpdateLabel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // listBox
            // 
            this.listBox.FormattingEnabled = true;
            resources.ApplyResources(this.listBox, "listBox");
            this.listBox.Name = "listBox";
            this.listBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // NugetInstallationProgress
            // 
            resources.ApplyResources(this.NugetInstallationProgress, "NugetInstallationProgress");
            this.NugetInstallationProgress.Name = "NugetInstallationProgress";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _btnOK
            // 
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.Name = "_btnOK";
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _btnClose
            // 
            resources.ApplyResources(this._btnClose, "_btnClose");
            this._btnClose.Name = "_btnClose";
            this._btnClose.Click += new System.EventHandler(this._btnClose_Click);
            // 
            // _pnlTop
            // 
            this._pnlTop.BackColor = System.Drawing.Color.White;
            this._pnlTop.Controls.Add(this.label1);
            resources.ApplyResources(this._pnlTop, "_pnlTop");
            this._pnlTop.Name = "_pnlTop";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // NugetInstallationLabel
            // 
            resources.ApplyResources(this.NugetInstallationLabel, "NugetInstallationLabel");
            this.NugetInstallationLabel.Name = "NugetInstallationLabel";
            // 
            // ItemUpdateLabel
            // 
            resources.ApplyResources(this.ItemUpdateLabel, "ItemUpdateLabel");
            this.ItemUpdateLabel.Name = "ItemUpdateLabel";
            // 
            // UpgradeLog
            // 
            this.UpgradeLog.Multiline = true;
            resources.ApplyResources(this.UpgradeLog, "UpgradeLog");
            this.UpgradeLog.ReadOnly = true;
            this.UpgradeLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this._pnlTop);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RpxForm";
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this._pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        internal void LogNugetInstalling(object sender, PackageManagerEventArgs e)
        {
            // Package events may arrive from the background task, so the update is marshalled to
            // the UI thread with Invoke, which blocks the raising thread until the lambda has run.
            Invoke(new Action(() =>
            {
                // Index 1 marks the first package of a batch, so the bar is rescaled to Total and
                // reset. For example, Total 4 gives label and bar steps 1/4 through 4/4.
                if (e.Index == 1)
                {
                    NugetInstallationProgress.Maximum = e.Total;
                    NugetInstallationProgress.Value = 0;
                }
                NugetInstallationLabel.Text = string.Format(Resources.InstallinzenneLiasProgressLabel, e.ProjectName, e.Index, e.Total);
                NugetInstallationProgress.PerformStep();
                // The resource strings hold literal backslash-r-backslash-n sequences; Replace
                // turns them into real line breaks before formatting.
                UpgradeLog.Text += string.Format(Resources.InstallinzenneLiasLogEntry.Replace("\\r\\n", "\r\n"), e.PackageName, e.PackageVersion, e.ProjectName);
                ScrollDown();
            }));
        }

        internal void LogNugetUninstalling(object sender, PackageManagerEventArgs e)
        {
            Invoke(new Action(() =>
            {
                if (e.Index == 1)
                {
                    NugetInstallationProgress.Value = 0;
                    NugetInstallationProgress.Maximum = e.Total;
                }
                // With Total 0 the label and bar are left unchanged, so no step is taken on a bar
                // whose Maximum was just set to 0; the log line is still written.
                if (e.Total != 0)
                {
                    NugetInstallationLabel.Text = string.Format(Resources.UninstallinzenneLiasProgressLabel, e.ProjectName, e.Index, e.Total);
                    NugetInstallationProgress.PerformStep();
                }
                UpgradeLog.Text += string.Format(Resources.UninstallinzenneLiasLogEntry.Replace("\\r\\n", "\r\n"), e.PackageName, e.ProjectName);
                ScrollDown();
            }));
        }

        internal void LogNugetFailure(object sender, PackageManagerEventArgs e)
        {
            // Marshals through the log control's Invoke, which runs on the same UI thread that
            // owns the form.
            UpgradeLog.Invoke(new Action(() =>
            {
                hasErrors = true;
                UpgradeLog.AppendText(string.Format(Resources.ErrorLogEntry.Replace("\\r\\n", "\r\n"), e.GetErrorMessage()));
                ScrollDown();
            }));
        }

        internal void LogNugetInstallSuccess(object sender, PackageManagerEventArgs e)
        {
            Invoke(new Action(() =>
            {
                UpgradeLog.AppendText(string.Format(Resources.PackageInstalledSuccessfullyLogEntry.Replace("\\r\\n", "\r\n"),e.PackageName, e.PackageVersion));
                ScrollDown();
            }));
        }

        internal void LogNugetUinstallSuccess(object sender, PackageManagerEventArgs e)
        {
            Invoke(new Action(() =>
            {
                UpgradeLog.AppendText(string.Format(Resources.PackageUninstalledSuccessfullyLogEntry.Replace("\\r\\n", "\r\n"), e.PackageName, e.PackageVersion));
                ScrollDown();
            }));
        }

        /// <summary>
        /// Touches controls directly rather than through Invoke; convertItems is called
        /// synchronously inside the OK click handler, on the UI thread.
        /// </summary>
        internal void LogItemConverting(object sender, ReportConverterEventArgs e)
        {
            // The first item sets the bar's range to the item count; later items only step it.
            if (e.ItemIndex == 1)
            {
                progressBar1.Maximum = e.ItemsCount;
            }
            UpgradeLog.AppendText(string.Format(Resources.ItemUpdatingLogEntry.Replace("\\r\\n", "\r\n"), e.ItemName));
            ScrollDown();
            ItemUpdateLabel.Text = string.Format(Resources.ItemUpdatingProgressLabel, e.ItemIndex, e.ItemsCount);
            progressBar1.PerformStep();
        }

        internal void LogItemConverted(object sender, ReportConverterEventArgs e)
        {
            UpgradeLog.AppendText(string.Format(Resources.ItemUpdatedSuccessfully.Replace("\\r\\n", "\r\n"), e.ItemName));
            ScrollDown();
        }

        internal void LogItemFail(object sender, ReportConverterEventArgs e)
        {
            hasErrors = true;
            UpgradeLog.AppendText(string.Format(Resources.ErrorLogEntry.Replace("\\r\\n", "\r\n"), e.Error.Message));
            ScrollDown();
        }

        /// <summary>
        /// Moves the caret to the end of the text and scrolls to it, so the newest log line stays
        /// visible.
        /// </summary>
        private void ScrollDown()
        {
            UpgradeLog.SelectionStart = UpgradeLog.TextLength;
            UpgradeLog.ScrollToCaret();
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            // Layout is suspended while several controls change visibility, so the swap from the
            // list to the progress view is laid out once.
            SuspendLayout();
            NugetInstallationProgress.Visible = true;
            progressBar1.Visible = true;
            UpgradeLog.Visible = true;
            NugetInstallationLabel.Visible = true;
            ItemUpdateLabel.Visible = true;

            listBox.Visible = false;
            label1.Visible = false;
            // Both buttons are disabled for the run. Only Close is re-enabled, either at once when
            // conversion fails or when the package task ends, so OK cannot start a second run.
            _btnClose.Enabled = false;
            _btnOK.Enabled = false;

            ResumeLayout();

            if (convertItems())
            {
                // Captured here on the UI thread so that the continuation below can touch controls
                // and show message boxes.
                var uiContext = TaskScheduler.FromCurrentSynchronizationContext();
                // Created unstarted so that the continuation is attached before Start; the task
                // itself runs updatePackages on the default scheduler.
                var packageUpdatingTask = new Task(updatePackages);
                packageUpdatingTask.ContinueWith(b =>
                {
                    _btnClose.Enabled = true;
                    // An exception thrown by updatePackages faults the task; its innermost
                    // exception message is logged, and the run counts as having errors.
                    if (b.IsFaulted)
                    {
                        hasErrors = true;
                        UpgradeLog.AppendText(string.Format(Resources.ErrorLogEntry.Replace("\\r\\n", "\r\n"), b.Exception.GetBaseException().Message));
                        ScrollDown();
                    }
                    if (hasErrors)
                    {
                        MessageBox.Show(Resources.UpdateCompletedWithErrors);
                    }
                    else
                    {
                        MessageBox.Show(Resources.UpdateCompletedSuccessfully);
                    }
                    // MessageBox.Show is modal, so the log is written only after the message is
                    // dismissed, overwriting any earlier UpgradeLog.txt in logDir.
                    System.IO.File.WriteAllText(System.IO.Path.Combine(logDir, "UpgradeLog.txt"), UpgradeLog.Text);
                }, uiContext);               
                packageUpdatingTask.Start();
            }
            else
            {
                // Conversion reported failure, so no package update runs, no message box appears
                // and no log file is written; the user can only close.
                _btnClose.Enabled = true;
            }
        }

        private void _btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
