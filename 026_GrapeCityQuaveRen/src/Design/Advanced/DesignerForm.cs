/*
 * Hosts the report designer window: it builds the control tree, wires the designer, toolbox,
 * ribbon, tabs, file panel, script editor and viewer to each other, and routes previews, exports,
 * drag-drop and keyboard shortcuts between them. Most controls receive the shared reportDesigner
 * in the constructor, which also sets up two split containers whose fixed side panels are resized
 * by event handlers. A SessionManager restores state on Load and saves it on closing. The visible
 * surface switches between the file panel, the design surface, the script editor and the preview
 * viewer, and the shortcut and paint logic depends on which one is visible.
 */
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.Advanced;
using GrapeCity.QuaveRen.Design.Advanced.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Toolbox;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Internal.Export;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Button = System.Windows.Forms.Button;

namespace GrapeCity.QuaveRen.Design.Advanced
{
    /// <summary>
    /// Summary description for DesignerForm.
    /// </summary>
    public partial class DesignerForm : ShadowedForm, IColorScheme
    {
        /// <summary>
        /// Set to the most recently constructed form, so other code can reach it statically.
        /// </summary>
        internal static new DesignerForm Instance { get; private set; }

        public ISessionSettingsStorage SessionSettingsStorage
        {
            get => sessionManager.Storage;
            set => sessionManager.Storage = value;
        }

        public IExportViewerFactory ExportViewerFactory { get; set; }

        internal SessionManager SessionManager => sessionManager;

        [DllImport("User32.dll")]
        public static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags);

        [DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        const int minDesignerSize = 100;

        // minimum width of toolBoxPanel (expanded state)
        private int minMaximizedLeftPanelWidth = 230;
        // minimum width of toolBoxPanel (minimized state)
        private int minMinimizedLeftPanelWidth = 50;
        // minimum width of tabsPanel (expanded state)
        private int minMaximizedRigthPanelWidth = 200;
        // minimum width of tabsPanel (minimized state)
        private int minMinimizedRightPanelWidth = 1;

        /// <summary>
        /// Restored and normal windows get a 1-pixel padding; maximizedPadding is computed once in
        /// the constructor from the border size.
        /// </summary>
        private Padding defaultPadding = new Padding(1, 1, 1, 1);
        private Padding maximizedPadding;

        internal readonly Color PrimaryColor = Color.FromArgb(51, 102, 153);
        internal readonly Color SecondaryColor = Color.FromArgb(241, 241, 241);
        internal readonly Color PrimaryFontColor = Color.WhiteSmoke;
        internal readonly Color SecondaryFontColor = Color.FromArgb(60, 60, 60);
        internal readonly Color SeparatorColor = Color.FromArgb(224, 224, 224);
        internal readonly Color TitleNotActiveColor = Color.FromArgb(177, 177, 177);

        internal Color currentForeColor = Color.WhiteSmoke;
        private readonly SessionManager sessionManager;

        private ExportForm _exportForm;
        private const ExportForm.ReportType DefaultReportType = ExportForm.ReportType.PageCpl;

        public DesignerForm()
        {
            // Assigned before InitializeComponent, so Instance is already set while the child
            // controls are created and wired.
            Instance = this;

			InitializeComponent();
            SetColor(PrimaryColor);
			FrameColor = PrimaryColor;
            SetStyle(ControlStyles.ResizeRedraw, true);

            // The wiring below hands the one reportDesigner to every control that needs it; the
            // controls are created with null designers in InitializeComponent and are only usable
            // after this.
            reportDesigner.Toolbox = toolBox.ToolboxService;
            ribbonTitle.SetTabsControl(tabsControl);
            ribbonTitle.FilePane = filePanel;
            // Each preview path sets the viewer's back action first: from the toolbox, Back
            // returns to the designer and restores the title buttons.
            toolBox.PreviewAction += delegate
            {
                flatViewer.BackButtonAction = delegate
                {
                    reportDesigner.ExecuteAction(DesignerAction.EditDesigner);
                    TitleButtonsVisible = true;
                };
                PreviewReport();
            };
            toolBox.ReportDesigner = reportDesigner;
            ribbonTitle.RibbonContainer = ribbonContainer;
            ribbonTitle.ToolBox = toolBox;
            ribbonTitle.ScriptEditor = flatScriptEditor;
            titleBar.ReportDesigner = reportDesigner;
            ribbonContainer.ReportDesigner = reportDesigner;
            ribbonContainer.FilePane = filePanel;
            filePanel.MainForm = this;
            filePanel.ReportDesigner = reportDesigner;
            filePanel.CloseAction += delegate
            {
                Close();
            };
            filePanel.ReportTypeChanged += delegate (DesignerReportType reportType)
            {
                toolBox.SetToolPanel(reportType);
                ribbonTitle.SetReportTypeTabs(reportType);
            };
            recentFilesControl.FilePane = filePanel;
            flatViewer.ExportButtonClicked += FlatViewer_ExportButtonClicked;
            tabsControl.ReportDesigner = reportDesigner;
            reportDesigner.PropertyGrid = tabsControl.PropertyGrid;
            reportDesigner.PropertyGrid.ToolbarVisible = false;
            reportDesigner.PropertyGridShow += delegate
            {
                ribbonTitle.ShowPropertyGrid();
            };

            SizeChanged += DesignerForm_SizeChanged;
            titleBar.MainForm = this;
            statusBar.MainForm = this;
            statusBar.ReportDesigner = reportDesigner;
            reportDesigner.ReportTabsPanelVisible = false;
            reportDesigner.DeignerTabChanged += EnableTabs;
            ribbonPanel.Paint += OnPaint;
            flatScriptEditor.ReportDesigner = reportDesigner;
            // The quick-access buttons are enabled only while scripting is off, and leaving the
            // script editor refreshes the ribbon.
            flatScriptEditor.EnableChanged += enable =>
            {
                titleBar.EnableQat(!enable);
                if (!enable)
                {
                    RefreshMainScreen();
                }
            };
            flatScriptEditor.SetPreviewAction(() =>
            {
                // From the script editor, Back returns to scripting rather than to the designer.
                flatViewer.BackButtonAction = () =>
                {
                    flatScriptEditor.EnableScripting(true);
                };
                PreviewReport();
            });
            tabsControl.VisibleChanged += CloseRightPanel;
            toolBox.MaximizedAction += LeftPanelSize;
            toolBox.ToolsPanelSizeChanged += UpdateToolBoxMinimizedWidth;
            // Start with the right tabs panel collapsed (minimum 1, distance equal to the full
            // width) and the left toolbox at its minimized width. FixedPanel keeps both side
            // panels' widths when the form resizes.
            rightSplitContainer.Panel2MinSize = minMinimizedRightPanelWidth;
            leftSplitContainer.Panel1MinSize = FlatToolBox.MinimizedWidth;
            rightSplitContainer.SplitterWidth = 1;
            rightSplitContainer.SplitterDistance = rightSplitContainer.Width;
            leftSplitContainer.SplitterDistance = FlatToolBox.MinimizedWidth;
            rightSplitContainer.IsSplitterFixed = true;
            leftSplitContainer.IsSplitterFixed = true;
            leftSplitContainer.FixedPanel = FixedPanel.Panel1;
            rightSplitContainer.FixedPanel = FixedPanel.Panel2;

            // The designer's minimum widths depend on both splitters, the container size and the
            // ribbon title, so they are recomputed whenever any of these changes.
            leftSplitContainer.SplitterMoved += (_, __) => SetPanelsMinWidth();
            rightSplitContainer.SplitterMoved += (_, __) => SetPanelsMinWidth();
            rightSplitContainer.SizeChanged += (_, __) => SetPanelsMinWidth();
            ribbonTitle.TitleChanged += (_, __) => SetPanelsMinWidth();

            // Form size offset by Float mode border. It is used during maximize.
            var padding = (SizeFromClientSize(Size).Width - Size.Width)/2;
            maximizedPadding = new Padding(padding, padding, padding, padding);

            sessionManager = new SessionManager(this, tabsControl, ribbonTitle, toolBox);

            // Starts on the design surface with the file panel hidden.
            EnableFilesPanel(false);

            this.DragEnter += DesignerForm_DragEnter;
            this.DragDrop += DesignerForm_DragDrop;

            titleBar.ForegroundColor = currentForeColor;

            CaptionHeight = titleBar.Height;
            SysMenuSize = new Size(15, titleBar.Height);

            // The title text is dimmed while the window is inactive. currentForeColor remembers
            // the active color, because SwitchToSecondaryColor can change it.
            Activated += () => { titleBar.ForegroundColor = currentForeColor; };
            Deactivated += () => { titleBar.ForegroundColor = TitleNotActiveColor; };

            UpdateMaximizedBounds();
            SetPanelsMinWidth();
        }

        private void FlatViewer_ExportButtonClicked(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // The export form is created once and reused, so the PDF filter flag is read only on
            // first use. ExportViewerFactory must be set before this runs.
            if (_exportForm == null)
            {
                _exportForm = new ExportForm(ConfigurationHelper.GetConfigFlag("UsePdfExportFilter") == true);
            }
            _exportForm.Show(this, ExportViewerFactory.CreateExportViewer(flatViewer.ReportViewer), DetermineReportType());
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Section reports map to Section. A page report whose body holds exactly one FixedPage
        /// maps to PageFpl. Every other case, including a null report, model or body, maps to
        /// PageCpl.
        /// </summary>
        private ExportForm.ReportType DetermineReportType()
        {
            if (reportDesigner.Report is SectionReport)
                return ExportForm.ReportType.Section;
            var report = reportDesigner.Report as GrapeCity.QuaveRen.PageReport;
            if (report == null)
                return ExportForm.ReportType.PageCpl;
            var reportModel = report.Report;
            if (reportModel == null || reportModel.Body == null)
                return ExportForm.ReportType.PageCpl;
            var reportItems = reportModel.Body.ReportItems;
            if (reportItems == null || reportItems.Count != 1 || !(reportItems[0] is FixedPage))
                return ExportForm.ReportType.PageCpl;
            return ExportForm.ReportType.PageFpl;
        }

        private void UpdateToolBoxMinimizedWidth()
        {
            // Re-pins the splitter only while the toolbox is minimized, so a user-sized expanded
            // toolbox is left alone.
            if (toolBox.IsMaximized)
                return;
            leftSplitContainer.Panel1MinSize = FlatToolBox.MinimizedWidth;
            leftSplitContainer.SplitterDistance = FlatToolBox.MinimizedWidth;
        }


        internal void SwitchToSecondaryColor(bool isSecondary)
        {
            BackColor = isSecondary ? SecondaryColor : PrimaryColor;
            titleBar.ForegroundColor = isSecondary ? SecondaryFontColor : PrimaryFontColor;
            currentForeColor = isSecondary ? SecondaryFontColor : PrimaryFontColor;
        }

        private void CloseRightPanel(object sender, EventArgs e)
        {

            // Assigns and tests IsSplitterFixed together: a hidden tabs panel fixes the splitter
            // and collapses the panel. A visible one unfixes it and opens it to PanelWidth, e.g. a
            // width of 1200 with PanelWidth 268 puts the splitter at 932.
            if (rightSplitContainer.IsSplitterFixed = !tabsControl.Visible)
            {
                rightSplitContainer.Panel2MinSize = minMinimizedRightPanelWidth;
                rightSplitContainer.SplitterWidth = 1;
                rightSplitContainer.SplitterDistance = rightSplitContainer.Width;
            }
            else
            {
                rightSplitContainer.Panel2MinSize = minMaximizedRigthPanelWidth;
                rightSplitContainer.SplitterWidth = 4;
                rightSplitContainer.SplitterDistance = rightSplitContainer.Width - tabsControl.PanelWidth;
            }
        }

        /// <summary>
        /// Sets the left splitter to width, which allows dragging only when the panel is expanded
        /// (minimum 230, versus 50 when collapsed). When collapsing, the minimum is lowered before
        /// the distance shrinks, so the smaller distance never conflicts with the old larger
        /// minimum.
        /// </summary>
        private void LeftPanelSize(bool isPanelActivated, int width)
        {
            var min = isPanelActivated ? minMaximizedLeftPanelWidth : minMinimizedLeftPanelWidth;
            if (!isPanelActivated)
                leftSplitContainer.Panel1MinSize = min;
            leftSplitContainer.SplitterDistance = width;
            leftSplitContainer.IsSplitterFixed = !isPanelActivated;
            leftSplitContainer.Panel1MinSize = min;
        }

        private void DesignerForm_Load(object sender, EventArgs e)
        {
            // Restores the saved session first, so a report passed as the first command-line
            // argument (args[0] is the program path) opens on top of the restored state.
            sessionManager.RestoreSession();

            var args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
                filePanel.TryLoadReport(args[1], true);
        }

        private void DesignerForm_KeyDown(object sender, KeyEventArgs e)
		{
            if (e.KeyCode == Keys.Escape && filePanel.Visible)
                filePanel.EnablePanel(false);
		}

        private void DesignerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves the form state through the session manager
            sessionManager.SaveSession();
        }

        internal void PerformSaveReport()
        {
            filePanel.CallSaveReport();
        }

        internal void PerformOpenReport()
        {
            filePanel.CallOpenReport();
        }

        internal void PerformNewReport()
        {
            filePanel.CallNewReport();
        }

        // Method updates max size of form to current screen work area
        private void UpdateMaximizedBounds()
        {
            // Uses the working area's size at origin 0,0, so a maximized window does not cover the
            // taskbar. For example, 1920x1080 with a 40-pixel taskbar gives 1920x1040.
            var workingArea = Screen.FromControl(this).WorkingArea;
            var workingRectangle = new Rectangle(0, 0, workingArea.Width, workingArea.Height);
            MaximizedBounds = workingRectangle;
        }

        private void RefreshMainScreen()
        {
            ribbonContainer.RefreshRibbon();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // With no file panel the close proceeds; if the user declines the save prompt, the
            // close is cancelled.
            if (!(filePanel?.ConfirmSaveChanges(this) ?? true))
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Descends only into children that are Panel instances; controls nested under any other
        /// kind of container are not visited.
        /// </summary>
        private void GetAllControl(Control c, List<Control> list)
        {
            foreach (Control x in c.Controls)
            {
                list.Add(x);
                if (x is Panel)
                    GetAllControl(x, list);
            }
        }

        /// <summary>
        /// Applies the color to the form and to all its color scheme controls
        /// </summary>
        public void SetColor(Color color)
        {
            // Pushes the color to every collected control that implements IColorScheme, then sets
            // the title bar and the form directly.
            List<Control> list = new List<Control>();
            GetAllControl(this, list);
            foreach (var item in list)
            {
                if (item is IColorScheme)
                    ((IColorScheme)item).SetColor(color);
            }
            titleBar.BackColor = color;
            titleBar.BackgroundColor = color;
            this.BackColor = color;
        }

        // Method for maximizing MainForm
        internal void Maximize()
        {
            // Bounds are refreshed first, so maximizing on another monitor uses that screen's
            // working area.
            UpdateMaximizedBounds();
            WindowState = FormWindowState.Maximized;
            Padding = maximizedPadding;
        }

        // Method used to minimize form
        internal void Minimize()
        {
            WindowState = FormWindowState.Minimized;
        }

        // Method used to restore form after maximize
        internal void Restore()
        {
            WindowState = FormWindowState.Normal;
            Padding = defaultPadding;
        }

        internal bool TitleButtonsVisible
        {
            set
            {
                titleBar.EnableQat(value);
            }
        }

        internal Button SaveButton
        {
            get
            {
                return titleBar.SaveButton;
            }
        }

        internal string TitleLabel
        {
            set
            {
                titleBar.Text = value;
                Text = value;
            }
        }

        /// <summary>
        /// Toggles between the file view and the design surface; the title bar takes the secondary
        /// color while the file view is shown.
        /// </summary>
        internal void EnableFilesPanel(bool isEnable)
        {
            designPanel.Visible = !isEnable;
            filePanel.Visible = isEnable;
            recentFilesControl.Visible = isEnable;
            titleBar.BackgroundColor = isEnable ? SecondaryColor : PrimaryColor;
            if (isEnable)
                recentFilesControl.SelectFirst();
        }

        private void SetPanelsMinWidth()
        {
            // Leaves the minimums unchanged while minimized.
            if (WindowState == FormWindowState.Minimized)
                return;

            // The designer keeps at least 100 pixels, or the space left after the widest toolbox
            // panel, whichever is larger. For example, a width of 1000 and a panel of 300 give
            // 700; a panel of 950 gives 100. The right container's left side must hold the toolbox
            // plus 100.
            var maxMenuPanelWidth = leftSplitContainer.Width - ribbonTitle.GetMaxToolBoxPanelWidth();
            leftSplitContainer.Panel2MinSize = Math.Max(minDesignerSize, maxMenuPanelWidth);
            rightSplitContainer.Panel1MinSize = leftSplitContainer.Panel1.Width + minDesignerSize;
        }

        private void DesignerForm_SizeChanged(object sender, EventArgs e)
        {
            // Padding is kept in step with the window state here as well, for state changes made
            // outside Maximize and Restore.
            Padding = WindowState == FormWindowState.Maximized ? maximizedPadding : defaultPadding;
            tabsControl.SizeUpdate(Width, Height);
        }

        /// <summary>Preview Button</summary>
        private void PreviewReport()
        {
            // The order matters: the designer switches to preview first, so its ReportViewer
            // exists before it is handed to the flat viewer. The viewer is then enabled according
            // to whether an export factory is set.
            Cursor = Cursors.WaitCursor;
            reportDesigner.Focus();
            reportDesigner.ExecuteAction(DesignerAction.EditPreview);
            flatViewer.ReportViewer = reportDesigner.ReportViewer;
            flatScriptEditor.EnableScripting(false);
            flatViewer.EnableViewer(ExportViewerFactory != null);
            TitleButtonsVisible = false;
            Cursor = Cursors.Default;
        }

        private void PreviewHotKey()
        {
            // F5 does nothing while the file panel is open. From the script editor it uses the
            // editor's own preview, so Back returns to scripting; otherwise it runs the toolbox
            // preview.
            if (filePanel.IsEnabled)
                return;
            if (flatScriptEditor.IsEnabledPanel)
            {
                flatScriptEditor.PreviewReport();
                return;
            }
            toolBox.PreviewAction?.Invoke();
        }

        private void EnableTabs(DesignerTab tab)
        {
            // Only the Script tab needs action here, and it opens the script editor panel.
            if (tab == DesignerTab.Designer)
                return;
            if (tab == DesignerTab.Script)
                flatScriptEditor.EnablePanel(true);
        }

        private void DesignerForm_DragEnter(object sender, DragEventArgs e)
        {
            // Drags are ignored while the form is visible but cannot take focus, such as while it
            // is disabled.
            if (Visible && !CanFocus)
                return;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Only the first dropped file is checked, and the extension comparison is
                // case-sensitive. Data that is not a file drop leaves the effect unchanged.
                var fi = new FileInfo(((string[])e.Data.GetData(DataFormats.FileDrop))[0]);
                if (fi.Extension == ".rdlx" || fi.Extension == ".rpx" || fi.Extension == ".rdlx-master" || fi.Extension == ".rdl")
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        private void DesignerForm_DragDrop(object sender, DragEventArgs e)
        {
            var files = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (files.Length == 0)
                return;
            // The user is asked about unsaved changes before the dropped report replaces the
            // current one.
            if (!(filePanel?.ConfirmSaveChanges(this) ?? true))
                return;
            filePanel.TryLoadReport(files[0], true);
        }

        // send a char to the action
        private void CallShortCut(char code)
        {
            // In preview, 'e' exports, 'x' closes the viewer, 'p' refreshes, and 's' is ignored.
            // Any other code ('n', 'o', 'g') first returns to the designer and then falls through
            // to the switch below.
            if (flatViewer.Visible)
            {
                if (code == 's')
                    return;
                if (code == 'e')
                {
                    flatViewer.CallExportReport();
                    return;
                }
                if (code == 'x')
                {
                    flatViewer.CloseViewer();
                    return;
                }
                if (code == 'p')
                {
                    flatViewer.Refresh();
                    return;
                }
                Cursor = Cursors.WaitCursor;
                reportDesigner.ExecuteAction(DesignerAction.EditDesigner);
                TitleButtonsVisible = true;
                flatViewer.EnableViewer(false);
                Cursor = Cursors.Default;
            }
            else if (flatScriptEditor.Visible && code != 'p')
                flatScriptEditor.CloseScriptEditor();

            if (filePanel == null)
                return;
            switch (code)
			{
				case 'n':
                    // The new, open and save commands first switch to the designer when the design
                    // surface is not visible.
                    if(!designerPanel.Visible)
                        filePanel.SwitchToDesigner();
					filePanel.CallNewReport();
					break;
				case 'o':
                    if (!designerPanel.Visible)
                        filePanel.SwitchToDesigner();
                    filePanel.CallOpenReport();
					break;
				case 's':
                    if (!designerPanel.Visible)
                        filePanel.SwitchToDesigner();
                    filePanel.CallSaveReport();
					break;
				case 'p':	// Preview
					PreviewHotKey();
					break;
                case 'g':
                    ribbonTitle.ActivateTab(ActiveTab.PropertyGrid);
                    tabsControl.EnablePropertyGrid(true);
                    reportDesigner.PropertyGrid.Focus();
                    break;
                case 'q':
                    break;
                case 'r':
                    break;
                default:
                    if (code == 'x' && filePanel.Visible)
                        filePanel.EnablePanel(false);
                    break;
			}
		}


		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
            // Each matched key returns true, so it never reaches the focused control. Ctrl+Z and
            // Ctrl+Y go to the script editor when it is visible, and otherwise to the designer.
            if (keyData == (Keys.Control | Keys.N))
                CallShortCut('n');
            else if (keyData == (Keys.Control | Keys.O))
                CallShortCut('o');
            else if (keyData == (Keys.Control | Keys.S))
                CallShortCut('s');
            else if (keyData == (Keys.Control | Keys.E))
                CallShortCut('e');
            else if (keyData == Keys.Escape)
                CallShortCut('x');
            else if (keyData == Keys.F5)
                CallShortCut('p');
            else if (keyData == (Keys.Alt | Keys.Enter)) // shortcut "ActiveTab.PropertyGrid"
				CallShortCut('g');
            else if (keyData == (Keys.Control | Keys.Z) && flatScriptEditor.Visible)
                flatScriptEditor.Undo();
            else if (keyData == (Keys.Control | Keys.Y) && flatScriptEditor.Visible)
                flatScriptEditor.Redo();
            else if (keyData == (Keys.Control | Keys.Z) && reportDesigner.Visible)
                reportDesigner.ExecuteAction(DesignerAction.EditUndo);
            else if (keyData == (Keys.Control | Keys.Y) && reportDesigner.Visible)
                reportDesigner.ExecuteAction(DesignerAction.EditRedo);
            else
                return base.ProcessCmdKey(ref msg, keyData);
            return true;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        private void OnPaint(object sender, PaintEventArgs e)
        {
            // The separator is drawn only while the design surface is showing.
            if (flatViewer.Visible || flatScriptEditor.Visible || recentFilesControl.Visible)
                return;
            // Draws on the whole window's device context, so the line under the ribbon can be
            // drawn outside ribbonPanel's own paint area. The finally block returns the DC even if
            // drawing throws.
            var hdc = GetDCEx(Handle, IntPtr.Zero, (int)(DeviceContextValues.Cache | DeviceContextValues.Window | DeviceContextValues.LockWindowUpdate));
            try
            {
                using (var graphics = Graphics.FromHdc(hdc))
                {
                    // Converts the ribbon panel's position to form client coordinates, because the
                    // window DC draws in those coordinates.
                    var controlPoint = ribbonPanel.FindForm().PointToClient(ribbonPanel.PointToScreen(ribbonPanel.Location));
                    var newRectangle = new Rectangle(controlPoint, ribbonContainer.Size);
                    using (var pen = new Pen(SeparatorColor, 1))
                    {
                        // Draws a 1-pixel line along the ribbon's bottom edge, starting 4 pixels
                        // in from its left side.
                        graphics.DrawLine(pen, newRectangle.Left + 4, newRectangle.Bottom, newRectangle.Right, newRectangle.Bottom);
                    }
                }
            }
            finally
            {
                ReleaseDC(Handle, hdc);
            }
        }
    }
}
