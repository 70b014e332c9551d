/*
 * Builds three lists of export formats when the form is constructed, one for each report kind, and
 * shows a modal dialog where the user picks a format from the list that matches the report and
 * edits its options in the property grid. Show loads the matching list into the combo box. If the
 * viewer cannot export yet, it disables OK and polls the viewer with a timer, then runs the
 * dialog. OK asks for a file or a folder, passes the path to the export's DoExport and hides the
 * form. Cancelling the save prompt sets a flag that makes Show open the dialog again with the same
 * arguments.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    /// <summary>
    /// Represents the export to file form.
    /// </summary>
    public partial class ExportForm : Form
    {
        /// <summary>
        /// Filtered, sorted format lists for section, PageCpl and PageFpl reports, fixed once the
        /// constructor has run.
        /// </summary>
        private readonly object[] _sectionExports;
        private readonly object[] _cplExports;
        private readonly object[] _fplExports;
        private IExportViewer _viewer;
        private Timer _timer;
        /// <summary>
        /// Set when the user cancels a file or folder prompt; Show reads it after the modal dialog
        /// has closed.
        /// </summary>
        private bool _cancelPressedInSaveDialog;

        /// <summary>
        /// Public constructor.
        /// </summary>
        public ExportForm(bool usePdfExportFilter)
        {
            InitializeComponent();

            var sectionExports = new System.Collections.Generic.List<Export>();
            var pageCplExports = new System.Collections.Generic.List<Export>();
            var pageFplExports = new System.Collections.Generic.List<Export>();
            // Each ExportType except None adds one entry to each list; the page lists get a
            // SectionExport for Pdf only when usePdfExportFilter is true.
            foreach (ExportType tip in Enum.GetValues(typeof(ExportType)))
            {
                if (tip == ExportType.None) continue;
                sectionExports.Add(new SectionExport(tip));
                pageCplExports.Add(tip == ExportType.Pdf && usePdfExportFilter ? (Export)new SectionExport(tip) : new PageExport(tip, false));
                pageFplExports.Add(tip == ExportType.Pdf && usePdfExportFilter ? (Export)new SectionExport(tip) : new PageExport(tip, true));
            }
            // These entries come on top of the loop's entries, so a type such as Html can appear
            // more than once in a list, built with an extra argument.
            const ExportType exportTypeHtml = ExportType.Html;
            sectionExports.Add(new SectionExport(exportTypeHtml, true));
            pageCplExports.Add(new PageExport(exportTypeHtml, false, true));
            pageFplExports.Add(new PageExport(exportTypeHtml, true, true));

            const ExportType exportTypeWord = ExportType.Word;
            pageCplExports.Add(new SectionExport(exportTypeWord));
            pageFplExports.Add(new SectionExport(exportTypeWord));

            const ExportType exportTypeImage = ExportType.Image;
            pageCplExports.Add(new SectionExport(exportTypeImage));
            pageFplExports.Add(new SectionExport(exportTypeImage));

            // Lists are ordered by extension, ignoring case, so the combo box order does not
            // follow the enum order.
            sectionExports.Sort((e1, e2) => string.Compare(e1.Extension, e2.Extension, StringComparison.CurrentCultureIgnoreCase));
            pageCplExports.Sort((e1, e2) => string.Compare(e1.Extension, e2.Extension, StringComparison.CurrentCultureIgnoreCase));
            pageFplExports.Sort((e1, e2) => string.Compare(e1.Extension, e2.Extension, StringComparison.CurrentCultureIgnoreCase));

            // Disabled exports are dropped after sorting, so they never reach the combo box.
            _sectionExports = sectionExports.Where(e => e.Enabled).ToArray();
            _cplExports = pageCplExports.Where(e => e.Enabled).ToArray();
            _fplExports = pageFplExports.Where(e => e.Enabled).ToArray();
        }

        // reports of different types might have different export options, so:
        public enum ReportType { Section, PageCpl, PageFpl }

        public void Show(Control parent, IExportViewer viewer, ReportType reportType)
        {
            _viewer = viewer;
            // While the viewer cannot export, OK stays disabled and a wait cursor shows until the
            // timer sees CanExport turn true.
            if (!viewer.CanExport)
            {
                Cursor = Cursors.WaitCursor;
                btnOK.Enabled = false;
                StartTimer();
            }

            var exports = reportType == ReportType.PageCpl ? _cplExports
                : reportType == ReportType.PageFpl ? _fplExports : _sectionExports;
            pgOptions.ReportType = reportType;

            // Keeps the previous selection across calls; for example, a former index of 5 with
            // three new items becomes Min(5, 2) = 2, and -1 becomes 0.
            var selecteIndex = cboExportFormat.SelectedIndex;
            cboExportFormat.Items.Clear();
            cboExportFormat.Items.AddRange(exports);
            if (cboExportFormat.Items.Count > 0)
            {
                // BeginInvoke needs a window handle; the queued selection runs once ShowDialog
                // starts pumping messages, which fills the property grid.
                if (Handle == IntPtr.Zero) CreateHandle();
                BeginInvoke((MethodInvoker) (() =>
                {
                    cboExportFormat.SelectedIndex = Math.Max(0, Math.Min(selecteIndex, cboExportFormat.Items.Count - 1));
                }));
            }

            ShowDialog(parent);
            // A cancelled save prompt reopens the form by calling Show again, and the flag is
            // cleared first so this happens only once per cancel.
            if (_cancelPressedInSaveDialog)
            {
                _cancelPressedInSaveDialog = false;
                Show(parent, viewer, reportType);
            }
        }

        private void StartTimer()
        {
            if (_timer == null)
            {
                // Created lazily and reused across calls; each tick, every 100 ms, checks _viewer
                // until it can export, then stops and restores the UI.
                _timer = new Timer();
                _timer.Interval = 100;
                _timer.Tick += (d, s) =>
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
            // Stopping before starting restarts the interval when the timer was already running.
            _timer.Stop();
            _timer.Start();
        }

        /// <summary>
        /// Initiate an export operation based on the selected export format
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                var export = (Export)cboExportFormat.SelectedItem;

                // Single-file exports ask for a file name; the others ask for a folder and write
                // to the default file name plus the extension inside it.
                if (export.IsOneFileExport)
                {
                    var filePath = PromptSaveFile(export);
                    if (!string.IsNullOrEmpty(filePath))
                        export.DoExport(_viewer, filePath);
                }
                else
                {
                    var dirPath = PromptSaveFiles(export);
                    if (!string.IsNullOrEmpty(dirPath))
                    {
                        var extension = export.Extension;
                        var filePath = System.IO.Path.Combine(dirPath,
                            ExportResources.GetResource("DefaultFileName") + extension);
                        export.DoExport(_viewer, filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during the prompt or the export is handed to the viewer, not thrown
                // out of the click handler.
                _viewer.HandleError(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
                // Runs on success, cancel and error alike, so the dialog always closes after OK.
                Hide();
            }
        }

        private string PromptSaveFile(Export export)
        {
            var extension = export.Extension;
            // The dialog is reconfigured on every call because one SaveFileDialog is shared by all
            // formats.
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

            // Returning null makes btnOK_Click skip the export, and the flag makes Show reopen the
            // form.
            _cancelPressedInSaveDialog = true;
            return null;
        }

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

        private void cboExportFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            var export = (Export)cboExportFormat.SelectedItem;
            // The filter list is set before SelectedObject, so the grid builds its rows with the
            // new export's filter.
            pgOptions.FilteredProperties = export.FilteredProperties;
            pgOptions.SelectedObject = export.ExportOptions;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_timer != null)
                {
                    // The timer is disposed here because it is not added to components.
                    _timer.Dispose();
                    _timer = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
