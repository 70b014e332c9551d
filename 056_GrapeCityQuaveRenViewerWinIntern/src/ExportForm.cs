/*
 * A modal dialog for choosing an export format, editing its options and writing the output. The
 * constructor builds three fixed lists of formats, one each for section, page (cpl) and page (fpl)
 * reports. Show picks one list by ReportType, fills the combo box and opens the dialog. Changing
 * the selection sends that format's options and hidden property names to the FilteredPropertyGrid.
 * OK asks for a file or a folder and then calls DoExport. Cancelling that file or folder prompt
 * closes the form, and Show then opens it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    /// <summary>
    /// A dialog for exporting a report.
    /// </summary>
    public class ExportForm : Form
    {
        /// <summary>
        /// Specifies type of report.
        /// Accordingly, filtered properties of exports accepted.
        /// </summary>
        public enum ReportType
        {
            /// <summary>
            /// Use only SectionReport filtering.
            /// </summary>
            Section = 0,
            /// <summary>
            /// PageExport.ConvertPageBreaks is ignored. All exports remained in
            /// visible in collection.
            /// </summary>
            PageCpl,
            /// <summary>
            /// PageExport.ConvertPageBreaks is true. Exports marked with
            /// CplOnlyAttribute will be ignored.
            /// </summary>
			PageFpl,
        }

        /// <summary>
        /// Initialize new instance of <see cref="ExportForm"/>.
        /// </summary>
        /// <param name="usePdfExportFilter">if true Pdf is exported as single page.</param>
        public ExportForm(bool usePdfExportFilter)
        {
            // Controls must exist before the export lists are built, because Show and the
            // selection handler use them.
            InitializeComponent();

            var sectionExports = new List<Export>();
            var cplExports = new List<Export>();
            var fplExports = new List<Export>();

            // Every ExportType except Html goes into all three lists. When usePdfExportFilter is
            // true, Pdf uses SectionExport in the page lists; otherwise the page lists use
            // PageExport, with false for cpl and true for fpl.
            foreach (ExportType exportType in Enum.GetValues(typeof (ExportType)))
            {
                if (exportType != ExportType.Html)
                {
                    sectionExports.Add(new SectionExport(exportType));
                    cplExports.Add(usePdfExportFilter && exportType == ExportType.Pdf ? (Export)new SectionExport(exportType) : new PageExport(exportType, false));
                    fplExports.Add(usePdfExportFilter && exportType == ExportType.Pdf ? (Export)new SectionExport(exportType) : new PageExport(exportType, true));
                }
            }

            //Html
            sectionExports.Add(new SectionExport(ExportType.Html, true));
            // Html gets an extra true argument in each list, so it is added outside the loop.
            cplExports.Add(new PageExport(ExportType.Html, false, true));
            fplExports.Add(new PageExport(ExportType.Html, true, true));

            //Word
            cplExports.Add(new SectionExport(ExportType.Word));
            // These SectionExport entries are added to the page lists on top of the entries the
            // loop already created for every type other than Html.
            cplExports.Add(new SectionExport(ExportType.Image));

            //Word
            fplExports.Add(new SectionExport(ExportType.Word));
            fplExports.Add(new SectionExport(ExportType.Image));

            // The lists are ordered by Extension, case-insensitively in the current culture, so
            // the combo box lists formats alphabetically by extension.
            sectionExports.Sort((e1, e2) => string.Compare(e1.Extension, e2.Extension, StringComparison.CurrentCultureIgnoreCase));
            cplExports.Sort((e1, e2) => string.Compare(e1.Extension, e2.Extension, StringComparison.CurrentCultureIgnoreCase));
            fplExports.Sort((e1, e2) => string.Compare(e1.Extension, e2.Extension, StringComparison.CurrentCultureIgnoreCase));

            // Disabled exports are dropped here, once, so the lists never change after
            // construction.
            _sectionExports = sectionExports.Where(e=>e.Enabled).ToArray();
            _cplExports = cplExports.Where(e=>e.Enabled).ToArray();
            _fplExports = fplExports.Where(e=>e.Enabled).ToArray();
        }

        /// <summary>
        /// These are stored as object[] so that ComboBox.Items.AddRange can take them directly.
        /// </summary>
        private readonly object[] _sectionExports;
        private readonly object[] _cplExports;
        private readonly object[] _fplExports;

        private IExportViewer _viewer;
        private Timer _timer;

        /// <summary>
        /// Show export dialog.
        /// </summary>
        /// <param name="parent">Parent control of the export dialog.</param>
        /// <param name="viewer">Exported viewer.</param>
        /// <param name="reportType">Type of report that a viewer is displaying.</param>
        public void Show(Control parent, IExportViewer viewer, ReportType reportType)
        {
            _viewer = viewer;

            // If the viewer cannot export yet, OK stays disabled and the timer polls until it can.
            if (!viewer.CanExport)
            {
                Cursor = Cursors.WaitCursor;
                btnOK.Enabled = false;
                StartTimer();
            }
            var items = _sectionExports;
            switch (reportType)
            {
                case ReportType.PageCpl:
                    items = _cplExports;
                    break;
                case ReportType.PageFpl:
                    items = _fplExports;
                    break;
            }
            // The grid's ReportType is set before any item is selected, so the first property
            // query already filters by it.
            pgOptions.ReportType = reportType;

            // The previous index is kept so that reopening the dialog shows the same format again.
            var lastSelecteIndex = cboExportFormat.SelectedIndex;
            cboExportFormat.Items.Clear();
            cboExportFormat.Items.AddRange(items);

            // With an empty list, nothing is selected and the options grid is left as it was.
            if (cboExportFormat.Items.Count > 0)
            {
                // BeginInvoke needs a window handle, and a form that was never shown has none yet.
                if (Handle == IntPtr.Zero)
                {
                    CreateHandle();
                }

                // The selection is posted, so it runs once ShowDialog's message loop is running
                // and fires SelectedIndexChanged to fill the grid. The index is clamped into
                // range: -1 becomes 0, and 5 with three items becomes 2.
                BeginInvoke(new MethodInvoker(() => 
                    cboExportFormat.SelectedIndex = Math.Max(0, Math.Min(lastSelecteIndex, cboExportFormat.Items.Count - 1))));
            }

            ShowDialog(parent);

            // A cancelled file or folder prompt has already hidden the form through btnOK_Click,
            // so the dialog is shown again with the same arguments.
            if (_cancelPressedInSaveDialog)
            {
                _cancelPressedInSaveDialog = false;
                Show(parent, viewer, reportType);
            }
        }

        /// <summary>
        /// The timer is created once and reused. Stop followed by Start restarts it even if it is
        /// already running.
        /// </summary>
        void StartTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.Interval = 100;
                // Every 100 ms the handler checks CanExport again. Once it is true, the handler
                // stops the timer and restores the cursor and the OK button.
                _timer.Tick += delegate
				{
					if (!_viewer.CanExport)
					{
						return;
					}
					_timer.Stop();
					Cursor = Cursors.Default;
					btnOK.Enabled = true;
				};
            }

            _timer.Stop();
            _timer.Start();
        }

        private bool _cancelPressedInSaveDialog;

        /// <summary>
        /// Errors from the prompts or the export go to the viewer's HandleError. The finally block
        /// resets the cursor and hides the form in every case, including a cancelled prompt.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                Export export = (Export)cboExportFormat.SelectedItem;

                if (export.IsOneFileExport)
                {
                    string fileName = PromptSaveFile(export);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        export.DoExport(_viewer, fileName);
                    }
                }
                else
                {
                    string folderPath = PromptSaveFiles(export);
                    if (!string.IsNullOrEmpty(folderPath))
                    {
                        string extension = export.Extension;
						// For exports that write more than one file, the base file name is the
						// DefaultFileName resource plus the extension, placed inside the chosen
						// folder.
						string fileName = Path.Combine(folderPath, ExportResources.GetResource("DefaultFileName") + extension);
                        export.DoExport(_viewer, fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                _viewer.HandleError(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
                Hide();
            }
        }

        /// <summary>
        /// Sets up the save dialog from the export's filter and extension. It records a cancel in
        /// _cancelPressedInSaveDialog so that Show reopens the form.
        /// </summary>
        private string PromptSaveFile(Export export)
        {
            string extension = export.Extension;
            dlgSaveFile.Filter = export.Filter;
            dlgSaveFile.FileName = ExportResources.GetResource("DefaultFileName") + extension;
            dlgSaveFile.FilterIndex = 0;
            dlgSaveFile.RestoreDirectory = true;
            dlgSaveFile.DefaultExt = extension;

            if (dlgSaveFile.ShowDialog() == DialogResult.OK)
            {
                _cancelPressedInSaveDialog = false;
                return dlgSaveFile.FileName;
            }
            _cancelPressedInSaveDialog = true;
            return null;
        }

        /// <summary>
        /// Folder version of PromptSaveFile, with the same cancel flag.
        /// </summary>
        private string PromptSaveFiles(Export export)
        {
            if (dlgSaveFiles.ShowDialog() == DialogResult.OK)
            {
                _cancelPressedInSaveDialog = false;
                return dlgSaveFiles.SelectedPath;
            }
            _cancelPressedInSaveDialog = true;
            return null;
        }

        /// <summary>
        /// FilteredProperties is assigned before SelectedObject, so the grid rebuilds its
        /// properties with the new format's hidden names already in place.
        /// </summary>
        private void cboExportFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            Export export = (Export)cboExportFormat.SelectedItem;

            pgOptions.FilteredProperties = export.FilteredProperties;
            pgOptions.SelectedObject = export.ExportOptions;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Disposes the polling timer along with the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. Text and layout come from the form's resources through
        /// ApplyResources. OK and Cancel also act as the form's AcceptButton and CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportForm));
            this.pBanner = new System.Windows.Forms.Panel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblExport = new System.Windows.Forms.Label();
            this.cboExportFormat = new System.Windows.Forms.ComboBox();
            this.lblExportFormat = new System.Windows.Forms.Label();
            this.lblExportOptions = new System.Windows.Forms.Label();
            this.dlgSaveFile = new System.Windows.Forms.SaveFileDialog();
            this.dlgSaveFiles = new System.Windows.Forms.FolderBrowserDialog();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pgOptions = new GrapeCity.QuaveRen.Viewer.Win.Internal.Export.FilteredPropertyGrid();
            this.pBanner.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBanner
            // 
            resources.ApplyResources(this.pBanner, "pBanner");
            this.pBanner.BackColor = System.Drawing.Color.White;
            this.pBanner.Controls.Add(this.lblDescription);
            this.pBanner.Controls.Add(this.lblExport);
            this.pBanner.Name = "pBanner";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // lblExport
            // 
            resources.ApplyResources(this.lblExport, "lblExport");
            this.lblExport.Name = "lblExport";
            // 
            // cboExportFormat
            // 
            resources.ApplyResources(this.cboExportFormat, "cboExportFormat");
            this.cboExportFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboExportFormat.Name = "cboExportFormat";
            this.cboExportFormat.SelectedIndexChanged += new System.EventHandler(this.cboExportFormat_SelectedIndexChanged);
            // 
            // lblExportFormat
            // 
            resources.ApplyResources(this.lblExportFormat, "lblExportFormat");
            this.lblExportFormat.Name = "lblExportFormat";
            // 
            // lblExportOptions
            // 
            resources.ApplyResources(this.lblExportOptions, "lblExportOptions");
            this.lblExportOptions.Name = "lblExportOptions";
            // 
            // dlgSaveFile
            // 
            this.dlgSaveFile.FileName = "QuaveRen";
            this.dlgSaveFiles.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pgOptions
            // 
            resources.ApplyResources(this.pgOptions, "pgOptions");
            this.pgOptions.FilteredProperties = null;
            this.pgOptions.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.pgOptions.Name = "pgOptions";
            // 
            // ExportForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.pgOptions);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblExportOptions);
            this.Controls.Add(this.lblExportFormat);
            this.Controls.Add(this.cboExportFormat);
            this.Controls.Add(this.pBanner);
            this.Name = "ExportForm";
            this.pBanner.ResumeLayout(false);
            this.pBanner.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblExport;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.ComboBox cboExportFormat;
        private System.Windows.Forms.Label lblExportFormat;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Panel pBanner;
        private System.Windows.Forms.Label lblExportOptions;
        private System.Windows.Forms.SaveFileDialog dlgSaveFile;
        private System.Windows.Forms.FolderBrowserDialog dlgSaveFiles;
        /// <summary>
        /// Options editor that hides properties based on ReportType and on FilteredProperties.
        /// </summary>
        private FilteredPropertyGrid pgOptions;

    }
}
