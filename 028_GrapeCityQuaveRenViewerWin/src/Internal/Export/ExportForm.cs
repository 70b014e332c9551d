/*
 * Shows a modal dialog where the user picks an export format and edits its options, then writes
 * the viewer's document to a chosen file or folder. The constructor builds four format lists once,
 * for section, CPL, FPL and dashboard reports, and keeps only the enabled entries. Show picks the
 * list for the report type and fills the combo box. If the viewer is not ready, Show keeps OK
 * disabled while a timer polls the viewer, then opens the form modally. Choosing a format binds
 * its options to the property grid. OK asks for a file or folder and calls the entry's DoExport.
 * If that save prompt is cancelled, Show opens the form again.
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
    /// Export form
    /// </summary>
    public class ExportForm : Form
    {
        /// <summary>
        /// Format entries for each report type, built once and reused by every Show call, so
        /// options edited in the grid stay on their entry. They are typed object[] so they can be
        /// passed straight to Items.AddRange.
        /// </summary>
        private readonly object[] _sectionExports;
        private readonly object[] _cplExports;
        private readonly object[] _fplExports;
        private readonly object[] _dashboardExports;

        /// <summary>
        /// Set by Show. It is read by the timer, the OK handler and the error path, so it is null
        /// until the first Show.
        /// </summary>
        private IExportViewer _viewer;
        /// <summary>
        /// Created on first need by StartTimer, kept across Show calls, and disposed in Dispose.
        /// </summary>
        private System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Set by the save prompts when the user dismisses them. Show reads it after ShowDialog
        /// returns to decide whether to reopen the form.
        /// </summary>
        private bool _cancelPressedInSaveDialog;

        private Label lblExport;
        private Label lblDescription;
        private ComboBox cboExportFormat;
        private Label lblExportFormat;
        private Button btnOK;
        private Button btnCancel;
        private System.ComponentModel.Container components = null;
        private Panel pBanner;
        private Label lblExportOptions;
        private SaveFileDialog dlgSaveFile;
        private FolderBrowserDialog dlgSaveFiles;
        private FilteredPropertyGrid pgOptions;

        /// <summary>
        /// Initializes a new instance of the <c>ExportForm</c> class
        /// </summary>
        /// <param name="usePdfExportFilter">
        /// Option is deprecated.
        /// Use <see cref="GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport.CreatePdfFilter">PdfExport.CreatePdfFilter</see>
        /// or
        /// <see cref="GrapeCity.QuaveRen.Export.Pdf.Page.PdfExport.CreatePdfFilter">PdfExport.CreatePdfFilter</see>
        /// instead.
        /// Attempting to use PdfTagged export with disabled custom filter may corrupt output.
        /// </param>
        [Obsolete("Option is deprecated. Use PdfExport.CreatePdfFilter instead. "
                  + "Attempting to use PdfTagged export with disabled custom filter may corrupt output.")]
        public ExportForm(bool usePdfExportFilter) : this() { }

        /// <summary>
        /// Initializes a new instance of the <c>ExportForm</c> class
        /// </summary>
        public ExportForm()
        {
            // The fonts are assigned after InitializeComponent so they replace the ones applied
            // from resources. The banner title is one point larger and bold.
            InitializeComponent();
            this.Font = DefaultFontFactory.DefaultWinFormsFont;
            this.lblExport.Font = DefaultFontFactory.GetDefaultWinFormsFont(this.Font.Size + 1, FontStyle.Bold);

            var sectionExports = new List<Export>();
            var cplExports = new List<Export>();
            var fplExports = new List<Export>();
            var dashboardExports = new List<Export>();

            // Rdf is skipped here because each list gets its own RDF entry later. ExcelTD is left
            // out of the section list but still reaches the page lists. Every other type gets a
            // SectionExport. Both page lists receive every non-Rdf type, but the dashboard list
            // receives only the five types tested below.
            foreach (ExportType t in Enum.GetValues(typeof(ExportType)))
            {
                switch (t)
                {
                    case ExportType.Rdf:
                        continue;
                    case ExportType.ExcelTD:
                        break;
                    default:
                        sectionExports.Add(new SectionExport(t));
                        break;
                }
                if (t == ExportType.Xml || t == ExportType.Csv || t == ExportType.Json || t == ExportType.ExcelTD || t == ExportType.Txt)
                    dashboardExports.Add(new PageExport(t, true));
                cplExports.Add(new PageExport(t, false));
                fplExports.Add(new PageExport(t, true));
            }

            // These Html entries are added on top of the Html entries from the loop, with
            // different constructor flags. Word reaches the page lists as a SectionExport.
            sectionExports.Add(new SectionExport(ExportType.Html, true, false));
            cplExports.Add(new PageExport(ExportType.Html, false, true));
            fplExports.Add(new PageExport(ExportType.Html, true, true));

            cplExports.Add(new SectionExport(ExportType.Word, true, true));
            fplExports.Add(new SectionExport(ExportType.Word, true, true));

            // Sorting by file extension, ignoring case, sets the combo box order. That order is
            // alphabetical by extension, not enum order.
            sectionExports.Sort((e1, e2) => string.Compare(e1.Extension, e2.Extension, StringComparison.CurrentCultureIgnoreCase));
            cplExports.Sort((e1, e2) => string.Compare(e1.Extension, e2.Extension, StringComparison.CurrentCultureIgnoreCase));
            fplExports.Sort((e1, e2) => string.Compare(e1.Extension, e2.Extension, StringComparison.CurrentCultureIgnoreCase));
            dashboardExports.Sort((e1, e2) => string.Compare(e1.Extension, e2.Extension, StringComparison.CurrentCultureIgnoreCase));

            // The RDF entries are inserted after sorting so they stay first. The dashboard list
            // gets none.
            sectionExports.Insert(0, new SectionToRdfExport());
            cplExports.Insert(0, new PageToRdfExport());
            fplExports.Insert(0, new PageToRdfExport());

            // Disabled entries are dropped here, once. A list can end up empty, and Show handles
            // that by leaving OK disabled.
            _sectionExports = sectionExports.Where(e => e.Enabled).ToArray();
            _cplExports = cplExports.Where(e => e.Enabled).ToArray();
            _fplExports = fplExports.Where(e => e.Enabled).ToArray();
            _dashboardExports = dashboardExports.Where(e => e.Enabled).ToArray();
        }

        /// <summary>
        /// Function that will actually display the form
        /// </summary>
        /// <param name="parent">the parent control</param>
        /// <param name="viewer">the ExportViewer control</param>
        /// <param name="reportType">The type of the report</param>
        public void Show(Control parent, IExportViewer viewer, ReportType reportType)
        {
            _viewer = viewer;
            // Each section entry takes the current document's compatibility mode. When the viewer
            // has no document, the entries keep whatever mode they had before.
            foreach (SectionExport export in _sectionExports.Where(e => e is SectionExport))
            {
                if (_viewer.Document == null)
                    continue;
                export.SetMode(_viewer.Document.CompatibilityMode);
            }

            // When the viewer cannot export yet, the wait cursor shows and the timer polls until
            // it can.
            if (!viewer.CanExport)
            {
                Cursor = Cursors.WaitCursor;
                btnOK.Enabled = false;
                StartTimer();
            }

            // The section list is the default, so any ReportType value not matched below uses it.
            var exports = _sectionExports;
            switch (reportType)
            {
                case ReportType.PageCpl:
                    exports = _cplExports;
                    break;
                case ReportType.PageFpl:
                    exports = _fplExports;
                    break;
                case ReportType.Dashboard:
                    exports = _dashboardExports;
                    break;

            }
            // OK needs both a non-empty list and a ready viewer. When the viewer becomes ready
            // later, the timer re-enables OK.
            btnOK.Enabled = exports.Length != 0 && viewer.CanExport;
            this.pgOptions.ReportType = reportType;
            // The previous index is kept so the selection carries over when the list is swapped,
            // clamped into range. For example, index 5 with a new list of 3 items gives Min(5, 2)
            // = 2, and -1 (nothing selected) gives Max(0, -1) = 0.
            var selecteIndex = cboExportFormat.SelectedIndex;
            cboExportFormat.Items.Clear();
            cboExportFormat.Items.AddRange(exports);

            if (cboExportFormat.Items.Count > 0)
            {
                // BeginInvoke needs a window handle. The selection is queued and runs once the
                // modal loop of ShowDialog pumps messages. Setting it raises SelectedIndexChanged,
                // which fills the grid.
                if (!IsHandleCreated)
                    CreateHandle();
                BeginInvoke((MethodInvoker)(() => cboExportFormat.SelectedIndex = Math.Max(0, Math.Min(selecteIndex, cboExportFormat.Items.Count - 1))));
            }

            // Blocks until OK, Cancel or Hide ends the modal dialog.
            ShowDialog(parent);

            // The flag is cleared before the recursive call so the reopened form starts clean.
            // Each cancelled prompt adds one nested Show call.
            if (_cancelPressedInSaveDialog)
            {
                _cancelPressedInSaveDialog = false;
                Show(parent, viewer, reportType);
            }
        }

        /// <summary>
        /// Polls every 100 ms. The timer and its single Tick handler are created only once, so
        /// repeated calls do not stack handlers. Stop followed by Start restarts the interval.
        /// </summary>
        private void StartTimer()
        {
            if (_timer == null)
            {
                _timer = new System.Windows.Forms.Timer
                {
                    Interval = 100
                };
                _timer.Tick += (a, b) =>
                {
                    // The timer keeps ticking until the viewer is ready. It then stops itself,
                    // restores the cursor, and enables OK only if a format is selected.
                    if (!_viewer.CanExport) return;
                    _timer.Stop();
                    Cursor = Cursors.Default;
                    btnOK.Enabled = cboExportFormat.SelectedItem != null;
                };
            }
            _timer.Stop();
            _timer.Start();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            var oldCursor = Cursor.Current;

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                var export = (Export)cboExportFormat.SelectedItem;
                // Single-file formats ask for a file name. Other formats ask for a folder.
                if (export.IsOneFileExport)
                {
                    var file = PromptSaveFile(export);
                    if (!string.IsNullOrEmpty(file))
                        export.DoExport(_viewer, file);
                }
                else
                {
                    var folder = PromptSaveFiles(export);
                    if (!string.IsNullOrEmpty(folder))
                    {
                        var extension = export.Extension;
                        // The output path is the folder plus the resource default name plus the
                        // extension, for example folder C:\Out with extension .html gives
                        // C:\Out\<default name>.html.
                        var file = Path.Combine(folder, ExportResources.GetResource("DefaultFileName") + extension);
                        export.DoExport(_viewer, file);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the prompts or from DoExport go to the viewer instead of
                // propagating.
                _viewer.HandleError(ex);
            }
            finally
            {
                // The cursor is restored and the form hidden on every path, including a cancelled
                // prompt, after which Show reopens the form.
                Cursor.Current = oldCursor;
                this.Hide();
            }
        }

        /// <summary>
        /// Suggests the default name with the export's extension and filter. It returns null and
        /// sets the cancel flag when the dialog is not confirmed with OK.
        /// </summary>
        private string PromptSaveFile(Export export)
        {
            var oldCursor = Cursor.Current;
            var extension = export.Extension;
            dlgSaveFile.FileName = ExportResources.GetResource("DefaultFileName") + extension;
            dlgSaveFile.Filter = export.Filter;
            dlgSaveFile.FilterIndex = 0;
            dlgSaveFile.RestoreDirectory = true;
            dlgSaveFile.DefaultExt = extension;

            if (dlgSaveFile.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = oldCursor;
                _cancelPressedInSaveDialog = false;
                return dlgSaveFile.FileName;
            }
            _cancelPressedInSaveDialog = true;
            return null;
        }

        /// <summary>
        /// Same contract as PromptSaveFile, but it returns a folder path.
        /// </summary>
        private string PromptSaveFiles(Export export)
        {
            var oldCursor = Cursor.Current;
            var dialogResult = dlgSaveFiles.ShowDialog();

            if (dialogResult != DialogResult.OK)
            {
                _cancelPressedInSaveDialog = true;
                return null;
            }

            Cursor.Current = oldCursor;
            _cancelPressedInSaveDialog = false;
            return dlgSaveFiles.SelectedPath;
        }

        private void cboExportFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            var export = (Export)cboExportFormat.SelectedItem;
            // The grid edits the entry's ExportOptions object directly, so changes are what
            // DoExport uses and stay for later Show calls.
            pgOptions.FilteredProperties = export.FilteredProperties;
            pgOptions.SelectedObject = export.ExportOptions;
        }

        /// <summary>
        /// Hides without setting the cancel flag, so Show does not reopen the form.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) => Hide();

        /// <summary>
        /// Releases the unmanaged resources used by the form and optionally releases the managed resources
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources</param>
        protected override void Dispose(bool disposing)
        {
            // The timer is created in code rather than added to components, so it is disposed
            // separately.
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Builds the controls and applies their layout and text from the form's resources. It
        /// wires the combo box, OK and Cancel handlers, and sets OK and Cancel as the Enter and
        /// Escape buttons.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportForm));
            pBanner = new Panel();
            lblDescription = new Label();
            lblExport = new Label();
            cboExportFormat = new ComboBox();
            lblExportFormat = new Label();
            lblExportOptions = new Label();
            dlgSaveFile = new SaveFileDialog();
            dlgSaveFiles = new FolderBrowserDialog();
            btnOK = new Button();
            btnCancel = new Button();
            pgOptions = new FilteredPropertyGrid();
            pBanner.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBanner
            // 
            resources.ApplyResources(pBanner, "pBanner");
            pBanner.BackColor = Color.White;
            pBanner.Controls.Add(lblDescription);
            pBanner.Controls.Add(lblExport);
            pBanner.Name = "pBanner";
            // 
            // lblDescription
            // 
            resources.ApplyResources(lblDescription, "lblDescription");
            lblDescription.Name = "lblDescription";
            // 
            // lblExport
            // 
            resources.ApplyResources(lblExport, "lblExport");
            lblExport.Name = "lblExport";
            // 
            // cboExportFormat
            // 
            resources.ApplyResources(cboExportFormat, "cboExportFormat");
            cboExportFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            cboExportFormat.Name = "cboExportFormat";
            cboExportFormat.SelectedIndexChanged += cboExportFormat_SelectedIndexChanged;
            // 
            // lblExportFormat
            // 
            resources.ApplyResources(lblExportFormat, "lblExportFormat");
            lblExportFormat.Name = "lblExportFormat";
            // 
            // lblExportOptions
            // 
            resources.ApplyResources(lblExportOptions, "lblExportOptions");
            lblExportOptions.Name = "lblExportOptions";
            // 
            // dlgSaveFile
            // 
            dlgSaveFile.FileName = "QuaveRen";
            // 
            // dlgSaveFiles
            // 
            dlgSaveFiles.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Name = "btnOK";
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            // 
            // pgOptions
            // 
            resources.ApplyResources(pgOptions, "pgOptions");
            pgOptions.FilteredProperties = null;
            pgOptions.LineColor = SystemColors.ScrollBar;
            pgOptions.Name = "pgOptions";
            // 
            // ExportForm
            // 
            resources.ApplyResources(this, "$this");
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.Add(pgOptions);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(lblExportOptions);
            Controls.Add(lblExportFormat);
            Controls.Add(cboExportFormat);
            Controls.Add(pBanner);
            Name = "ExportForm";
            pBanner.ResumeLayout(false);
            pBanner.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Defines the types of report
        /// </summary>
        public enum ReportType
        {
            /// <summary>
            /// Section report
            /// </summary>
            Section = 0,

            /// <summary>
            /// Paginated report for control (in Preview)
            /// </summary>
            PageCpl = 1,

            /// <summary>
            /// Paginated report for full browser (send to Print viewer)
            /// </summary>
            PageFpl = 2,

            /// <summary>
            /// Dashboard
            /// </summary>
            Dashboard = 3
        }
    }
}
