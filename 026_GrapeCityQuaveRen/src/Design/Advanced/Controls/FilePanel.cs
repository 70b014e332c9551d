/*
 * Acts as the designer's file panel: it creates, opens, saves and closes reports through the
 * Designer and keeps the main form's title and Save buttons in step with the current file name and
 * dirty state. The file path, local dirty flag and cached report type are shared by every
 * operation and are refreshed together in SetReportName. MainForm has to be assigned before
 * ReportDesigner, because the ReportDesigner setter already writes the title and Save button state
 * on MainForm. Each panel button first hides the panel through SwitchToDesigner and then runs the
 * matching Call or Perform method, so dialogs appear over the designer.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System.ComponentModel.Design;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using System.Reflection;
using GrapeCity.QuaveRen.Design;
using Action = System.Action;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    internal partial class FilePanel : UserControl, IColorScheme
    {
        /// <summary>
        /// Holds the last value passed to EnablePanel; IsEnabled exposes it read-only.
        /// </summary>
        bool _isEnabled;
        public Designer _reportDesigner;
        /// <summary>
        /// Local dirty flag, OR'd with the designer's own flag in IsDirty; it is cleared after each
        /// successful save and when the report is cleared.
        /// </summary>
        bool _isDirty;
        /// <summary>
        /// Full path of the current file, or null or empty for an unsaved report. It decides the
        /// title text and whether Save falls through to Save As.
        /// </summary>
        string _reportName;
        /// <summary>
        /// Cached type that picks the default name and the save filter; assigning it through the
        /// ReportType property raises ReportTypeChanged.
        /// </summary>
        DesignerReportType _reportType;

        internal DesignerForm MainForm { get; set; }

        internal bool IsEnabled
        {
            get { return _isEnabled; }
        }

        public Designer ReportDesigner
        {
            get
            {
                return _reportDesigner;
            }
            set
            {
                // The handlers below refresh the title on every report change and reset the name
                // on a report clear. The Save buttons are enabled here no matter what the dirty
                // state is; SetReportName later narrows that.
                _reportDesigner = value;

                if (_reportDesigner != null)
                {
                    _reportDesigner.ReportChanged += (_, __) => UpdateReportName();
                    _reportDesigner.LayoutChanged += OnDesignerLayoutChanged;
                    ReportType = _reportDesigner.ReportType;
                    UpdateReportName(_reportName);
                    EnableSaveBtns(true);
                }
            }
        }

        /// <summary>
        /// Reads ReportDesigner without a null check, so it needs a designer to be assigned.
        /// </summary>
        private bool IsDirty => ReportDesigner.IsDirty || _isDirty;

        private DesignerReportType ReportType
        {
            get { return _reportType; }
            set
            {
                _reportType = value;
                // Raised on every assignment, even when the type has not changed.
                ReportTypeChanged?.Invoke(_reportType);
            }
        }
        public Action<DesignerReportType> ReportTypeChanged;

        /// <summary>
        /// Invoked by the close button after the panel has been hidden.
        /// </summary>
        public Action CloseAction;

        public FilePanel()
        {
            InitializeComponent();

            toolTip.SetToolTip(backBtn, GrapeCity.QuaveRen.Design.Resources.AdvancedResources.Back);

            //for the Save button the text color has to be adjusted based on the Save button state, otherwise the font appears darker. 
            saveBtn.RepaintTextOnDisable = true;
            saveBtn.TextRepaintColor = Color.DarkGray;
            saveBtn.TextRepaintPoint = new Point(25, 8);
        }

        #region Private methods

        public void EnablePanel(bool enable)
        {
            // Passing true turns the panel on: the form switches to its secondary color, hides its
            // title buttons and shows the files panel. Passing false reverses each of these. The
            // MainForm updates run inside a PaintSuspender, and the title is rebuilt before that
            // block ends.
            Cursor = Cursors.WaitCursor;
            _isEnabled = enable;

            using (new PaintSuspender(MainForm))
            {
                MainForm.SwitchToSecondaryColor(enable);
                MainForm.TitleButtonsVisible = !enable;
                MainForm.EnableFilesPanel(enable);
                UpdateReportName(_reportName);
            }

            Cursor = Cursors.Default;
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            EnablePanel(false);
        }

        public void CallNewReport()
        {
            // A Cancel in the unsaved-changes prompt aborts; choosing Yes first saves the report,
            // and the new report is created only if that save succeeded.
            if (!ConfirmSaveChanges(this))
                return;
            ReportDesigner.ExecuteAction(DesignerAction.NewReport, MainForm);
        }

        private void EnableSaveBtns(bool isEnable)
        {
            saveBtn.Enabled = isEnable;
            MainForm.SaveButton.Enabled = isEnable;
        }

        internal void TryLoadReport(string fileName, bool useSuspender = true)
        {
            // The name is recorded, and the recent-files list updated, only after LoadReport
            // succeeds. A failed load therefore leaves _reportName pointing at the previous file.
            Action<string> load = name =>
            {
                ReportDesigner.LoadReport(new FileInfo(name));
                SetReportName(name);
                RecentFilesManager.AddToRecentFiles(new RecentFile(name, ReportDesigner.ReportType));
            };
            Cursor old = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (useSuspender)
                {
                    using (new PaintSuspender(MainForm))
                    {
                        load(fileName);
                    }
                }
                else
                {
                    load(fileName);
                }
            }
            catch (Exception)
            {
                // Fallback after a failed load: if there was no previous file, or the failing file
                // is the current one, an empty report of the current type is created; otherwise
                // the previous file is reloaded. Example: with a.rdlx open, a failed load of
                // b.rdlx reloads a.rdlx. If that reload also fails, _reportName equals the file
                // name, so the second pass makes a new report and the recursion stops.
                MessageBox.Show(this,
                    string.Format(AdvancedResources.ReportIsNotValid, fileName),
                    AdvancedResources.DesignerFormTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (string.IsNullOrEmpty(_reportName) || _reportName == fileName)
                {
                    ReportDesigner.NewReport(ReportType);
                }
                else
                {
                    TryLoadReport(_reportName);
                }
            }
            finally
            {
                // Restored in finally, so the cursor comes back even after the error dialog.
                Cursor.Current = old;
            }
        }

        public void CallOpenReport()
        {
            if (!ConfirmSaveChanges(this))
                return;

            using (var fileOpenDialog = new OpenFileDialog())
            {
                fileOpenDialog.Filter = AdvancedResources.OpenFilter;
                if (fileOpenDialog.ShowDialog(this, new string[] { AdvancedResources.OpenAsLibrary }, out int idx) == DialogResult.OK)
                {
                    // An index of 0 sends the file to the reports library service, found through
                    // the report's designer host, and leaves the current report in place. Any
                    // other index loads the file as the report. When the host or the service is
                    // missing, nothing happens.
                    if (idx != 0)
                    {
                        TryLoadReport(fileOpenDialog.FileName);
                    }
                    else
                    {
                        var host = ((IComponent)_reportDesigner.Report).Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                        var service = host?.GetService(typeof(IReportsLibraryService)) as IReportsLibraryService;
                        service?.LoadReport(fileOpenDialog.FileName);
                    }
                }
            }
        }
        #endregion Private methods

        internal void SwitchToDesigner()
        {
            EnablePanel(false);
            // Handles pending window messages, such as the repaint after hiding the panel, before
            // the caller goes on to open dialogs or load files.
            Application.DoEvents();
        }

        private void UpdateReportName()
        {
            // Goes through SetReportName, so the report type and Save button state are also
            // refreshed, not just the title.
            SetReportName(_reportName);
        }

        private void UpdateReportName(string reportName)
        {
            // The format receives the file name or a default name, then the dirty sign or nothing,
            // then the designer title. For example, C:\r\sales.rdlx yields sales.rdlx as the first
            // argument.
            string resultTitle =
                string.Format(AdvancedResources.TitleFormat,
                (string.IsNullOrEmpty(reportName))
                    ? GetDefaultReportName(ReportType)
                    : Path.GetFileName(reportName),
                IsDirty ? AdvancedResources.DirtySign : string.Empty,
                AdvancedResources.DesignerFormTitle);
            MainForm.TitleLabel = resultTitle;
        }

        private void SetReportName(string reportName)
        {
            // The type is set first because UpdateReportName picks the default name from
            // ReportType; the Save buttons are enabled only while the report is dirty.
            ReportType = ReportDesigner.ReportType;
            _reportName = reportName;
            EnableSaveBtns(IsDirty);
            UpdateReportName(reportName);
        }

        /// <summary>
        /// Section, Rdl and Page are the only supported types; any other value throws
        /// ApplicationException.
        /// </summary>
        private string GetDefaultReportName(DesignerReportType reportType)
        {
            switch (reportType)
            {
                case DesignerReportType.Section:
                    return AdvancedResources.DefaultReportNameRpx;

                case DesignerReportType.Rdl:
                    if (!GetIsMaster())
                    {
                        return AdvancedResources.DefaultReportNameRdl;
                    }
                    else
                    {
                        return AdvancedResources.DefaultReportNameRdlxMaster;
                    }

                case DesignerReportType.Page:
                    return AdvancedResources.DefaultReportNameRdlx;

                default:
                    throw new ApplicationException("Unsupported report type: " + reportType.ToString());
            }
        }

        /// <summary>
        /// Gets value indicating whether opened report is master (has MasterPage property).
        /// </summary>
        /// <returns>True is report is master; false if report is not master.</returns>
        private bool GetIsMaster()
        {
            // Stays false unless the report is Rdl, has a site with a designer host, and that host
            // offers a master content service reporting IsMaster.
            bool isMaster = false;

            if (ReportDesigner.ReportType == DesignerReportType.Rdl)
            {
                ISite site = ((Component)ReportDesigner.Report)?.Site;

                if (site != null)
                {
                    IDesignerHost designer = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if (designer != null)
                    {
                        isMaster = designer.GetService(typeof(IMasterContentService)) is IMasterContentService service && service.IsMaster;
                    }
                }
            }

            return isMaster;
        }

        /// <summary>
        /// Returns true when the caller may proceed: the report is not dirty, the user answered No,
        /// or the user answered Yes and the save succeeded. It returns false on Cancel or when the
        /// Save As dialog is dismissed.
        /// </summary>
        public bool ConfirmSaveChanges(Control control)
        {
            if (IsDirty)
            {
                string reportName = (_reportName != null) ? Path.GetFileName(_reportName) : GetDefaultReportName(_reportType);
                DialogResult dr = MessageBox.Show(control, string.Format(AdvancedResources.EudUnsavedChangesMessage, reportName), AdvancedResources.EudUnsavedChangesTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.Cancel)
                    return false;
                if (dr == DialogResult.Yes)
                    return CallSaveReport();
            }
            return true;
        }

        private bool PerformSaveAs()
        {
            using (var fileSaveDialog = new SaveFileDialog())
            {
                // Suggests the current file name, or the type's default name for an unsaved
                // report.
                string defaultName = (_reportName != null) ? Path.GetFileName(_reportName) : GetDefaultReportName(ReportType);

                fileSaveDialog.FileName = defaultName;
                fileSaveDialog.Filter = GetSaveFilter(ReportDesigner.ReportType, GetIsMaster());
                if (fileSaveDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // After a successful save the local flag is cleared before SetReportName, so
                    // the title drops the dirty sign and the Save buttons follow the designer's
                    // flag.
                    ReportDesigner.SaveReport(new FileInfo(fileSaveDialog.FileName));
                    _isDirty = false;
                    SetReportName(fileSaveDialog.FileName);
                    RecentFilesManager.AddToRecentFiles(new RecentFile(fileSaveDialog.FileName, ReportDesigner.ReportType));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pure mapping from type and master flag to a dialog filter; unknown types fall back to
        /// the section filter.
        /// </summary>
        private static string GetSaveFilter(DesignerReportType type, bool isMaster)
        {
            switch (type)
            {
                case DesignerReportType.Section:
                    return AdvancedResources.SaveRpxFilter;
                case DesignerReportType.Page:
                    return AdvancedResources.SaveRdlxFilter;
                case DesignerReportType.Rdl:
                    if (!isMaster)
                    {
                        return AdvancedResources.SaveRdlFilter;
                    }
                    else
                    {
                        return AdvancedResources.SaveRdlxMasterFilter;
                    }
                default:
                    return AdvancedResources.SaveRpxFilter;
            }
        }

        public bool CallSaveReport()
        {
            // Falls back to Save As when there is no name, when the name has no directory part
            // (for example report.rdlx), or when the file no longer exists on disk. Otherwise the
            // report overwrites the existing file.
            if (string.IsNullOrEmpty(_reportName) ||
                string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(_reportName)) ||
                !File.Exists(_reportName))
            {
                return PerformSaveAs();
            }
            else
            {
                ReportDesigner.SaveReport(new FileInfo(_reportName));
                _isDirty = false;
                UpdateReportName();
                return true;
            }
        }

        #region Buttons
        private void SaveBtn_Click(object sender, EventArgs e)
        {
            SwitchToDesigner();
            CallSaveReport();
        }

        private void OpenBtn_Click(object sender, EventArgs e)
        {
            SwitchToDesigner();
            CallOpenReport();
        }

        private void NewBtn_Click(object sender, EventArgs e)
        {
            SwitchToDesigner();
            CallNewReport();
        }

        private void saveAsBtn_Click(object sender, EventArgs e)
        {
            SwitchToDesigner();
            PerformSaveAs();
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            // The panel is hidden before CloseAction runs.
            EnablePanel(false);
            CloseAction?.Invoke();
        }

        private void aboutBtn_Click(object sender, EventArgs e)
        {
            // Reads the LicenseProviderAttribute on the designer's runtime type and needs exactly
            // one. It creates that provider and calls its non-public instance ShowAboutBox method
            // through reflection, passing the designer type, and does nothing when the method is
            // absent.
            var attr = _reportDesigner.GetType().GetCustomAttributes(typeof(LicenseProviderAttribute), false);
            if (attr.Length != 1)
                return;
            var attribute = (LicenseProviderAttribute)attr[0];
            var licenseProvider = (LicenseProvider)System.Activator.CreateInstance(attribute.LicenseProvider);
            var aboutMethod = licenseProvider.GetType().GetMethod("ShowAboutBox", BindingFlags.Instance | BindingFlags.NonPublic);
            if (aboutMethod != null)
            {
                aboutMethod.Invoke(licenseProvider, new object[] { _reportDesigner.GetType() });
            }
        }
        #endregion Buttons
        
        #region IColorScheme methods
        /// <summary>
        /// Recolors only the left panel and the back button; the other buttons keep their own
        /// settings.
        /// </summary>
        public void SetColor(Color color)
        {
            leftPanel.BackColor = color;
            backBtn.BackColor = color;
        }
        #endregion

        #region Infrastructural code to allow file panel to close on ESC
        private void FilePanel_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape hides the panel the same way as the back button.
            if (e.KeyCode == Keys.Escape)
            {
                EnablePanel(false);
            }
        }
        #endregion

        private void OnDesignerLayoutChanged(object sender, LayoutChangedArgs e)
        {
            // A report clear resets the local flag and drops the file name, so the title shows the
            // default name and Save goes to Save As.
            if (e.Type == LayoutChangeType.ReportClear)
            {
                _isDirty = false;
                SetReportName(null);
            }
        }
    }
}
