/*
 * Builds a report viewer toolbar as a user control and ties its buttons, page number box and zoom
 * controls to the toolbar view model of the assigned FlatViewer's ReportViewer. Assigning
 * FlatViewer calls BindToModel, then builds the zoom, view mode and mouse mode popup panels and
 * subscribes to zoom changes. Each binding returns an IDisposable that is kept in a list, so a
 * second bind disposes the earlier ones first. The page box sends typed text back to
 * CurrentPageAndCount and steps pages with arrow keys and the mouse wheel. The zoom button uses a
 * timer to tell a single press, which toggles its popup, from a double press, which swaps it for
 * an editable text box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq.Expressions;
using System.Media;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    /// <summary>For internal use only</summary>
    [global::System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class FlatToolStripContainer : UserControl
    {
        /// <summary>
        /// Popup panels hosted by the zoom, view mode and mouse mode drop-down buttons; they are
        /// created in the FlatViewer setter, so they stay null until a viewer is assigned.
        /// </summary>
        private PreviewZoomPopupPanel _previewZoomPanel;
        private ViewModePopUpPanel _viewModePanel;
        private MouseModePopUpPanel _mouseModePanel;

        /// <summary>
        /// Called by the export button click; if it is left null, clicking export does nothing.
        /// </summary>
        internal Action ExportAction;
        /// <summary>
        /// Filled by BindToModel; on a later call each entry is disposed and the list is cleared
        /// before the new bindings are added.
        /// </summary>
        private List<IDisposable> bindings; //collection of bindings for properties with event like Visibility and others

        FlatViewer _flatViewer;

        public FlatViewer FlatViewer
        {
            get
            {
                return _flatViewer;
            }
            set
            {
                // A null assignment is ignored, so the previous viewer, panels and bindings stay
                // in place.
                if (value == null)
                {
                    return;
                }

                _flatViewer = value;
                // BindToModel throws when the Toolbar view model is null; by then the field
                // already holds the new viewer, but no popup panels have been created yet.
                BindToModel();

                _previewZoomPanel = new PreviewZoomPopupPanel(_flatViewer.ReportViewer);
                // Preset zoom levels, in percent, offered by the zoom popup.
                _previewZoomPanel.SetZoomValues(new List<int> {10, 25, 50, 75, 100, 200, 400, 800});
                _previewZoomPanel.ClickAction += () => zoomBtn.HidePopUp();

                zoomBtn.PopUpPanel = _previewZoomPanel;

                _viewModePanel = new ViewModePopUpPanel(_flatViewer.ReportViewer);
                viewModeDDBtn.PopUpPanel = _viewModePanel;

                // A choice in the view mode popup closes the popup and returns keyboard focus to
                // the report's primary view.
                _viewModePanel.ClickAction += () =>
                                              {
                                                  viewModeDDBtn.HidePopUp();
                                                  _flatViewer.ReportViewer.FocusPrimaryView();
                                              };
                // The multipage editor is hidden every time, just before the view mode popup
                // opens.
                viewModeDDBtn.BeforeShowAction += () => _viewModePanel.HideMultipageEditor();

                _mouseModePanel = new MouseModePopUpPanel(_flatViewer.ReportViewer);
                mouseModeBtn.PopUpPanel = _mouseModePanel;

                _mouseModePanel.ClickAction += () => mouseModeBtn.HidePopUp();

                // A zoom change made anywhere while zoomTB is being edited commits the typed
                // value; see ReportViewer_ZoomChanged.
                _flatViewer.ReportViewer.ZoomChanged += ReportViewer_ZoomChanged;
            }
        }

        public FlatToolStripContainer()
        {
            InitializeComponent();
            // Most buttons live on scrolledPanel, and this horizontal scrollbar scrolls that
            // panel.
            scrollbar.SetScrolledControl(scrolledPanel);

            backBtn.blockClick = true;
            refreshBtn.blockClick = true;
            cancelBtn.blockClick = true;
            printBtn.blockClick = true;
            // Both buttons start hidden; the AllowCancel bindings in BindToModel later show
            // exactly one of them.
            refreshBtn.Visible = cancelBtn.Visible = false;
            pagesTextBox.KeyDown += (_, args) => PagesTextBoxKeyDown(args);
            pagesTextBox.MouseWheel += (_, args) => PagesTextBoxMouseWheel(args);
            pagesTextBox.LostFocus += (_, args) => PagesTextBoxLostFocus(args);

            zoomTB.Cursor = Cursors.Default;
            // Moving focus out of the zoom text box commits its value and restores the zoom
            // button.
            zoomTB.LostFocus += (_, __) => ZoomTB_Leave();
            zoomTB.Visible = false;
            // The timer waits one system double-click interval after the first press on zoomBtn;
            // ZoomBtn_MouseDown starts it and doubleClickTimer_Tick decides what the press meant.
            doubleClickTimer = new Timer();
            zoomBtn.MouseDown += ZoomBtn_MouseDown;
            // The zoom popup is opened and closed from doubleClickTimer_Tick through OpenPopUp and
            // HidePopUp, not by the button's own click handling.
            zoomBtn.ClickAllow = false;
            zoomTB.KeyDown += tb_KeyDown;
            doubleClickTimer.Interval = SystemInformation.DoubleClickTime;
            doubleClickTimer.Tick += doubleClickTimer_Tick;
        }

        /// <summary>
        /// Needs FlatViewer to be set, since it reads _flatViewer without a null check. It can be
        /// called again to rebind, and the earlier binding handles are disposed first. Command
        /// bindings pass a toolbar command; property bindings pass a selector and a callback that
        /// receives the control and the new value.
        /// </summary>
        public void BindToModel()
        {
            if (_flatViewer.ReportViewer.ViewModel.Toolbar == null)
            {
                throw new Exception("ToolbarViewModel is null");
            }

            if (bindings == null)
            {
                bindings = new List<IDisposable>();
            }
            else
            {
                foreach (var bm in bindings)
                {
                    // The null-conditional skips any binding that returned no handle.
                    bm?.Dispose();
                }

                bindings.Clear();
            }

            bindings.Add(refreshBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.RefreshReport));

            bindings.Add(cancelBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.CancelLoading));
            bindings.Add(printBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.Print));
            bindings.Add(findBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.DisplayFindDialog));
            bindings.Add(historyBackBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoHistoryBack));
            bindings.Add(historyForwardBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoHistoryNext));
            bindings.Add(copyBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.CopySelection));
            bindings.Add(backToParentBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.AllowBackToParent, (btn, hd) =>
                                          {
                                              if (_disposed)
                                              {
                                                  return;
                                              }

                                              btn.Visible = hd;
                                          }));
            bindings.Add(backToParentBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.BackToParentReport));
            // Refresh and cancel are set from the same flag in opposite ways: AllowCancel true
            // shows cancel and hides refresh, and false does the reverse.
            bindings.Add(refreshBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.AllowCancel, (btn, hd) =>
                                    {
                                        if (_disposed)
                                        {
                                            return;
                                        }

                                        btn.Visible = !hd;
                                    }));
            bindings.Add(cancelBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.AllowCancel, (btn, hd) =>
                                    {
                                        if (_disposed)
                                        {
                                            return;
                                        }

                                        btn.Visible = hd;
                                    }));

            bindings.Add(pagesTextBox.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.IsUIEnabled, (t, hd) =>
                                    {
                                        if (_disposed)
                                        {
                                            return;
                                        }

                                        // The page box is editable only when the UI is enabled and
                                        // nothing can be cancelled; for example, IsUIEnabled true
                                        // with AllowCancel true leaves it disabled. AllowCancel is
                                        // read only at the moment this callback runs.
                                        t.Enabled = hd && !_flatViewer.ReportViewer.ViewModel.Toolbar.AllowCancel;
                                    }));

            bindings.Add(pagesTextBox.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.CurrentPageAndCount, (box, s) =>
                                            {
                                                if (_disposed)
                                                {
                                                    return;
                                                }

                                                Viewer.SafeWin32Call(() =>
                                                                     {
                                                                         box.Text = s;
                                                                     });
                                            }));

            // Only a true value acts, giving the box focus; PagesTextBoxLostFocus sets the flag
            // back to false.
            bindings.Add(pagesTextBox.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.PageNumberHasFocus, (box, b) =>
                                           {
                                               if (b)
                                               {
                                                   box.Focus();
                                               }
                                           }));

            bindings.Add(firstBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoFirstPage));
            bindings.Add(prevBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoPreviousPage));
            bindings.Add(nextBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoNextPage));
            bindings.Add(lastBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoLastPage));

            bindings.Add(sidePanelBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.IsUIEnabled, (btn, hrd) =>
                                    {
                                        btn.Enabled = hrd;
                                    }));
            // The button's highlighted state follows the view model's sidebar visibility.
            bindings.Add(sidePanelBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.SidebarVisible, (btn, b) =>
                                       {
                                           btn.Active = b;
                                       }));

            bindings.Add(zoomInBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.ZoomIn));
            bindings.Add(zoomOutBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.ZoomOut));
            // Shows the zoom text from the view model, in the same "N%" form that ZoomTB_Leave
            // writes.
            bindings.Add(zoomBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar, m => m.ZoomValue,
                                      (button, zoom) => button.Text = zoom));

            bindings.Add(zoomBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.IsUIEnabled, (t, b) =>
                                    {
                                        if (_disposed)
                                        {
                                            return;
                                        }

                                        t.Enabled = b;
                                    }));

            bindings.Add(viewModeDDBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.IsUIEnabled, (t, hd) =>
                                    {
                                        if (_disposed)
                                        {
                                            return;
                                        }

                                        t.Enabled = hd;
                                    }));

            bindings.Add(exportBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.IsUIEnabled, (t, hd) =>
                                    {
                                        if (_disposed)
                                        {
                                            return;
                                        }

                                        t.Enabled = hd;
                                    }));

            // The mouse mode button is shown or hidden from the view model, separately from its
            // enabled state below.
            bindings.Add(mouseModeBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.MouseModeButtonsVisible, (a, b) =>
                                                {
                                                    a.Visible = b;
                                                }));

            bindings.Add(mouseModeBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
                m => m.IsUIEnabled, (t, hd) =>
                                    {
                                        if (_disposed)
                                        {
                                            return;
                                        }

                                        t.Enabled = hd;
                                    }));
        }

        private void OnBackButtonClick(object sender, EventArgs e)
        {
            this.FlatViewer.CloseViewer();
        }

        /// <summary>
        /// On click, the box's text is replaced by the current page number alone and selected, so
        /// typing overwrites it.
        /// </summary>
        private void pagesTextBox_Click(object sender, EventArgs e)
        {
            pagesTextBox.Text = this._flatViewer.ReportViewer.CurrentPage.ToString();
            pagesTextBox.SelectAll();
        }

        /// <summary>
        /// Escape pressed while the page box has focus undoes the text edit and returns focus to
        /// the report; returning true stops further handling of the key. Any other key goes to the
        /// base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape && pagesTextBox.Focused)
            {
                pagesTextBox.Undo();
                FlatViewer.ReportViewer.FocusPrimaryView();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Return commits the typed text to CurrentPageAndCount, which the view model interprets,
        /// then focuses the report. SuppressKeyPress keeps the Return from reaching the text box.
        /// Up and Down move one page, but only when the matching command reports it can run.
        /// </summary>
        private void PagesTextBoxKeyDown(KeyEventArgs args)
        {
            if (_flatViewer.ReportViewer == null)
            {
                return;
            }

            switch (args.KeyCode)
            {
                case Keys.Return:
                    _flatViewer.ReportViewer.ViewModel.Toolbar.CurrentPageAndCount = pagesTextBox.Text;
                    _flatViewer.ReportViewer.FocusPrimaryView();
                    args.Handled = args.SuppressKeyPress = true; break;

                case Keys.Up:
                    args.Handled = true;
                    if (_flatViewer.ReportViewer.ViewModel.Toolbar.GoPreviousPage.CanExecute(null))
                    {
                        _flatViewer.ReportViewer.ViewModel.Toolbar.GoPreviousPage.Execute(null);
                    }

                    break;

                case Keys.Down:
                    args.Handled = true;
                    if (_flatViewer.ReportViewer.ViewModel.Toolbar.GoNextPage.CanExecute(null))
                    {
                        _flatViewer.ReportViewer.ViewModel.Toolbar.GoNextPage.Execute(null);
                    }
                    break;
            }
        }

        /// <summary>
        /// A negative delta (wheel turned toward the user) goes to the next page; a positive or
        /// zero delta goes to the previous page. Each move runs only if its command can execute.
        /// </summary>
        private void PagesTextBoxMouseWheel(MouseEventArgs args)
        {
            if (_flatViewer.ReportViewer == null)
            {
                return;
            }

            if (args.Delta < 0)
            {
                if (_flatViewer.ReportViewer.ViewModel.Toolbar.GoNextPage.CanExecute(null))
                {
                    _flatViewer.ReportViewer.ViewModel.Toolbar.GoNextPage.Execute(null);
                }
            }
            else
            {
                if (_flatViewer.ReportViewer.ViewModel.Toolbar.GoPreviousPage.CanExecute(null))
                {
                    _flatViewer.ReportViewer.ViewModel.Toolbar.GoPreviousPage.Execute(null);
                }
            }
        }

        /// <summary>
        /// Leaving the box always commits whatever text it holds, so a page typed and then clicked
        /// away from is applied just as it is with Return.
        /// </summary>
        private void PagesTextBoxLostFocus(EventArgs args)
        {
            if (_flatViewer.ReportViewer == null)
            {
                return;
            }

            _flatViewer.ReportViewer.ViewModel.Toolbar.PageNumberHasFocus = false;
            _flatViewer.ReportViewer.ViewModel.Toolbar.CurrentPageAndCount = pagesTextBox.Text;
            _flatViewer.ReportViewer.FocusPrimaryView();
        }

        /// <summary>
        /// Flips the sidebar's visibility directly on the ReportViewer and updates the button's
        /// Active state.
        /// </summary>
        private void sidePanelBtn_Click(object sender, EventArgs e)
        {
            FlatViewer.ReportViewer.Sidebar.Visible = !FlatViewer.ReportViewer.Sidebar.Visible;
            sidePanelBtn.Active = !FlatViewer.ReportViewer.Sidebar.Visible;
        }

        private void exportBtn_Click(object sender, EventArgs e)
        {
            ExportAction?.Invoke();
        }

        /// <summary>
        /// Reflects the exportBtn state, which the IsUIEnabled binding keeps current.
        /// </summary>
        internal bool ExportButtonEnabled()
        {
            return exportBtn.Enabled;
        }

        /// <summary>
        /// Only digits and control characters such as Backspace get through; any other character is
        /// dropped with a system beep.
        /// </summary>
        private void pagesTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar))
            {
                e.Handled = true;
                SystemSounds.Beep.Play();
            }
        }

        /// <summary>
        /// isFirstClick is true while no press is pending; isDoubleClick records a second press
        /// that came before the timer fired.
        /// </summary>
        bool isFirstClick = true;
        private bool isDoubleClick;
        Timer doubleClickTimer;

        /// <summary>
        /// The first press starts the timer. A second press while it runs marks a double press, and
        /// more presses in the same interval change nothing.
        /// </summary>
        private void ZoomBtn_MouseDown(object sender, MouseEventArgs e)
        {
            if (isFirstClick)
            {
                isFirstClick = false;
                doubleClickTimer.Start();
            }
            else if (doubleClickTimer.Enabled)
            {
                isDoubleClick = true;
            }
        }

        /// <summary>
        /// Runs once the double-click interval after the first press has passed. With a system
        /// interval of 500 ms, two presses within 500 ms open the zoom editor, and a single press
        /// toggles the popup. Both flags are then reset for the next press.
        /// </summary>
        private void doubleClickTimer_Tick(object sender, EventArgs e)
        {
            doubleClickTimer.Stop();
            if (isDoubleClick)
            {
                percentTB_DoubleClick();
            }
            else
            {
                if (zoomBtn.Active)
                    zoomBtn.HidePopUp();
                else
                    zoomBtn.OpenPopUp();
            }
            isFirstClick = true;
            isDoubleClick = false;
        }

        /// <summary>
        /// Hides any open popup, swaps the zoom button for the text box at its position, and fills
        /// the box with the current zoom with the text selected and focused for typing.
        /// </summary>
        private void percentTB_DoubleClick()
        {
            zoomTB.Text = _flatViewer.ReportViewer.ViewModel.Toolbar.ZoomValue;
            if (zoomBtn.Active)
                zoomBtn.HidePopUp();
            zoomBtn.Visible = false;
            zoomTB.Visible = true;
            zoomTB.SelectAll();
            zoomTB.Focus();
        }

        /// <summary>
        /// Strips '%' and spaces from both ends and parses an integer, so " 150 %" becomes 150 and
        /// is stored as "150%". Text that does not parse, such as "abc", leaves ZoomValue
        /// unchanged. In both cases the button comes back and the box is hidden. No range is
        /// checked here.
        /// </summary>
        private void ZoomTB_Leave()
        {
            if (int.TryParse(zoomTB.Text.Trim('%', ' '), out var zoom))
                _flatViewer.ReportViewer.ViewModel.Toolbar.ZoomValue = zoom + "%";

            zoomBtn.Visible = true;
            zoomTB.Visible = false;
        }

        /// <summary>
        /// Return commits the zoom text the same way that losing focus does.
        /// </summary>
        private void tb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                ZoomTB_Leave();
        }

        /// <summary>
        /// Does nothing unless the zoom editor is showing.
        /// </summary>
        private void ReportViewer_ZoomChanged(object sender, ZoomChangedEventArgs e)
        {
            if (zoomTB.Visible)
            {
                ZoomTB_Leave();
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Owns the tooltip and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Set by Dispose; most binding callbacks check it and return so that late view model
        /// notifications do not touch a disposed control.
        /// </summary>
        private bool _disposed;
        private HoverButton backBtn;
        private HoverButton firstBtn;
        private HoverButton prevBtn;
        private Panel pagesPanel;
        private TextBox pagesTextBox;
        private HoverButton nextBtn;
        private HoverButton lastBtn;
        private TableLayoutPanel mainPanel;
        private Panel groupPanel1;
        private Panel groupPanel2;
        private Panel groupPanel3;
        private HoverButton sidePanelBtn;
        private HoverButton zoomInBtn;
        private DropDownButton zoomBtn;
        private TextBox zoomTB;
        private HoverButton zoomOutBtn;
        private HoverButton exportBtn;
        private HoverButton backToParentBtn;
        private HoverButton refreshBtn;
        private HoverButton cancelBtn;
        private HoverButton printBtn;
        private HoverButton findBtn;
        private HoverButton historyBackBtn;
        private HoverButton historyForwardBtn;
        private DropDownButton mouseModeBtn;
        private HoverButton copyBtn;
        private DropDownButton viewModeDDBtn;
        private PictureBox separator1;
        private PictureBox separator2;
        private PictureBox separator3;
        private PictureBox separator4;
        private Panel scrolledPanel;
        private HorizontalScrollbar scrollbar;
        private ToolTip toolTip;

        /// <summary>
        /// Disposes the component container when disposing explicitly and marks the control as
        /// disposed before base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. mainPanel is a table with three groups: the back button, the
        /// scrolled strip that holds most buttons and the page box, and the zoom group with zoomTB
        /// stacked under zoomBtn. Layout and tooltip text come from the class resources. Layout is
        /// suspended for the whole build and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FlatToolStripContainer));
            this.pagesPanel = new Panel();
            this.pagesTextBox = new TextBox();
            this.mainPanel = new TableLayoutPanel();
            this.groupPanel1 = new Panel();
            this.separator1 = new PictureBox();
            this.backBtn = new HoverButton();
            this.groupPanel2 = new Panel();
            this.scrollbar = new HorizontalScrollbar();
            this.scrolledPanel = new Panel();
            this.mouseModeBtn = new DropDownButton(true, 0, 0);
            this.viewModeDDBtn = new DropDownButton(true, 0, 0);
            this.separator3 = new PictureBox();
            this.cancelBtn = new HoverButton();
            this.refreshBtn = new HoverButton();
            this.backToParentBtn = new HoverButton();
            this.historyForwardBtn = new HoverButton();
            this.historyBackBtn = new HoverButton();
            this.lastBtn = new HoverButton();
            this.nextBtn = new HoverButton();
            this.prevBtn = new HoverButton();
            this.firstBtn = new HoverButton();
            this.separator4 = new PictureBox();
            this.printBtn = new HoverButton();
            this.exportBtn = new HoverButton();
            this.separator2 = new PictureBox();
            this.copyBtn = new HoverButton();
            this.findBtn = new HoverButton();
            this.sidePanelBtn = new HoverButton();
            this.groupPanel3 = new Panel();
            this.zoomOutBtn = new HoverButton();
            this.zoomBtn = new DropDownButton(true, 0, 45);
            this.zoomTB = new TextBox();
            this.zoomInBtn = new HoverButton();
            this.toolTip = new ToolTip(this.components);
            this.pagesPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.groupPanel1.SuspendLayout();
            ((ISupportInitialize)(this.separator1)).BeginInit();
            this.groupPanel2.SuspendLayout();
            this.scrolledPanel.SuspendLayout();
            ((ISupportInitialize)(this.separator3)).BeginInit();
            ((ISupportInitialize)(this.separator4)).BeginInit();
            ((ISupportInitialize)(this.separator2)).BeginInit();
            this.groupPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // pagesPanel
            // 
            this.pagesPanel.Controls.Add(this.pagesTextBox);
            resources.ApplyResources(this.pagesPanel, "pagesPanel");
            this.pagesPanel.Name = "pagesPanel";
            // 
            // pagesTextBox
            // 
            this.pagesTextBox.AcceptsReturn = true;
            this.pagesTextBox.AcceptsTab = true;
            resources.ApplyResources(this.pagesTextBox, "pagesTextBox");
            this.pagesTextBox.BackColor = Color.FromArgb(241, 241, 241);
            this.pagesTextBox.BorderStyle = BorderStyle.None;
            this.pagesTextBox.ForeColor = Color.Black;
            this.pagesTextBox.Name = "pagesTextBox";
            this.toolTip.SetToolTip(this.pagesTextBox, resources.GetString("pagesTextBox.ToolTip"));
            this.pagesTextBox.Click += new EventHandler(this.pagesTextBox_Click);
            this.pagesTextBox.KeyPress += new KeyPressEventHandler(this.pagesTextBox_KeyPress);
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Controls.Add(this.groupPanel1, 0, 0);
            this.mainPanel.Controls.Add(this.groupPanel2, 1, 0);
            this.mainPanel.Controls.Add(this.groupPanel3, 3, 0);
            this.mainPanel.Name = "mainPanel";
            // 
            // groupPanel1
            // 
            this.groupPanel1.Controls.Add(this.separator1);
            this.groupPanel1.Controls.Add(this.backBtn);
            resources.ApplyResources(this.groupPanel1, "groupPanel1");
            this.groupPanel1.Name = "groupPanel1";
            // 
            // separator1
            // 
            resources.ApplyResources(this.separator1, "separator1");
            this.separator1.Name = "separator1";
            this.separator1.TabStop = false;
            // 
            // backBtn
            // 
            this.backBtn.Active = false;
            this.backBtn.ActiveColor = Color.Empty;
            this.backBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.backBtn, "backBtn");
            this.backBtn.FlatAppearance.BorderSize = 0;
            this.backBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.backBtn.HoverFontColor = Color.Empty;
            this.backBtn.IsTextShown = false;
            this.backBtn.Name = "backBtn";
            this.backBtn.NonActiveColor = Color.Empty;
            this.backBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.backBtn, resources.GetString("backBtn.ToolTip"));
            this.backBtn.UseVisualStyleBackColor = false;
            this.backBtn.Click += new EventHandler(this.OnBackButtonClick);
            // 
            // groupPanel2
            // 
            this.groupPanel2.Controls.Add(this.scrollbar);
            this.groupPanel2.Controls.Add(this.scrolledPanel);
            resources.ApplyResources(this.groupPanel2, "groupPanel2");
            this.groupPanel2.Name = "groupPanel2";
            // 
            // scrollbar
            // 
            this.scrollbar.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(this.scrollbar, "scrollbar");
            this.scrollbar.Name = "scrollbar";
            this.scrollbar.ThumbColor = Color.FromArgb(190, 190, 190);
            this.scrollbar.ThumbHeight = 5;
            // 
            // scrolledPanel
            // 
            this.scrolledPanel.Controls.Add(this.mouseModeBtn);
            this.scrolledPanel.Controls.Add(this.viewModeDDBtn);
            this.scrolledPanel.Controls.Add(this.separator3);
            this.scrolledPanel.Controls.Add(this.cancelBtn);
            this.scrolledPanel.Controls.Add(this.refreshBtn);
            this.scrolledPanel.Controls.Add(this.backToParentBtn);
            this.scrolledPanel.Controls.Add(this.historyForwardBtn);
            this.scrolledPanel.Controls.Add(this.historyBackBtn);
            this.scrolledPanel.Controls.Add(this.lastBtn);
            this.scrolledPanel.Controls.Add(this.nextBtn);
            this.scrolledPanel.Controls.Add(this.pagesPanel);
            this.scrolledPanel.Controls.Add(this.prevBtn);
            this.scrolledPanel.Controls.Add(this.firstBtn);
            this.scrolledPanel.Controls.Add(this.separator4);
            this.scrolledPanel.Controls.Add(this.printBtn);
            this.scrolledPanel.Controls.Add(this.exportBtn);
            this.scrolledPanel.Controls.Add(this.separator2);
            this.scrolledPanel.Controls.Add(this.copyBtn);
            this.scrolledPanel.Controls.Add(this.findBtn);
            this.scrolledPanel.Controls.Add(this.sidePanelBtn);
            resources.ApplyResources(this.scrolledPanel, "scrolledPanel");
            this.scrolledPanel.Name = "scrolledPanel";
            // 
            // mouseModeBtn
            // 
            this.mouseModeBtn.Active = false;
            this.mouseModeBtn.ActiveColor = Color.Empty;
            this.mouseModeBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.mouseModeBtn, "mouseModeBtn");
            this.mouseModeBtn.FlatAppearance.BorderSize = 0;
            this.mouseModeBtn.ForeColor = Color.Black;
            this.mouseModeBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.mouseModeBtn.HoverFontColor = Color.Empty;
            this.mouseModeBtn.IsTextShown = true;
            this.mouseModeBtn.Name = "mouseModeBtn";
            this.mouseModeBtn.NonActiveColor = Color.Empty;
            this.mouseModeBtn.NonActiveFontColor = Color.Empty;
            this.mouseModeBtn.PopUpPanel = null;
            this.mouseModeBtn.ShowArrow = true;
            this.toolTip.SetToolTip(this.mouseModeBtn, resources.GetString("mouseModeBtn.ToolTip"));
            this.mouseModeBtn.UseVisualStyleBackColor = false;
            // 
            // viewModeDDBtn
            // 
            this.viewModeDDBtn.Active = false;
            this.viewModeDDBtn.ActiveColor = Color.Empty;
            this.viewModeDDBtn.ActiveFontColor = Color.Black;
            resources.ApplyResources(this.viewModeDDBtn, "viewModeDDBtn");
            this.viewModeDDBtn.FlatAppearance.BorderSize = 0;
            this.viewModeDDBtn.ForeColor = Color.Black;
            this.viewModeDDBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.viewModeDDBtn.HoverFontColor = Color.Empty;
            this.viewModeDDBtn.IsTextShown = true;
            this.viewModeDDBtn.Name = "viewModeDDBtn";
            this.viewModeDDBtn.NonActiveColor = Color.Empty;
            this.viewModeDDBtn.NonActiveFontColor = Color.Empty;
            this.viewModeDDBtn.PopUpPanel = null;
            this.viewModeDDBtn.ShowArrow = true;
            this.toolTip.SetToolTip(this.viewModeDDBtn, resources.GetString("viewModeDDBtn.ToolTip"));
            // 
            // separator3
            // 
            resources.ApplyResources(this.separator3, "separator3");
            this.separator3.Name = "separator3";
            this.separator3.TabStop = false;
            // 
            // cancelBtn
            // 
            this.cancelBtn.Active = false;
            this.cancelBtn.ActiveColor = Color.Empty;
            this.cancelBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.FlatAppearance.BorderSize = 0;
            this.cancelBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.cancelBtn.HoverFontColor = Color.Empty;
            this.cancelBtn.IsTextShown = true;
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.NonActiveColor = Color.Empty;
            this.cancelBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.cancelBtn, resources.GetString("cancelBtn.ToolTip"));
            this.cancelBtn.UseVisualStyleBackColor = false;
            // 
            // refreshBtn
            // 
            this.refreshBtn.Active = false;
            this.refreshBtn.ActiveColor = Color.Empty;
            this.refreshBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.refreshBtn, "refreshBtn");
            this.refreshBtn.FlatAppearance.BorderSize = 0;
            this.refreshBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.refreshBtn.HoverFontColor = Color.Empty;
            this.refreshBtn.IsTextShown = true;
            this.refreshBtn.Name = "refreshBtn";
            this.refreshBtn.NonActiveColor = Color.Empty;
            this.refreshBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.refreshBtn, resources.GetString("refreshBtn.ToolTip"));
            this.refreshBtn.UseVisualStyleBackColor = false;
            // 
            // backToParentBtn
            // 
            this.backToParentBtn.Active = false;
            this.backToParentBtn.ActiveColor = Color.Empty;
            this.backToParentBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.backToParentBtn, "backToParentBtn");
            this.backToParentBtn.FlatAppearance.BorderSize = 0;
            this.backToParentBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.backToParentBtn.HoverFontColor = Color.Empty;
            this.backToParentBtn.IsTextShown = false;
            this.backToParentBtn.Name = "backToParentBtn";
            this.backToParentBtn.NonActiveColor = Color.Empty;
            this.backToParentBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.backToParentBtn, resources.GetString("backToParentBtn.ToolTip"));
            this.backToParentBtn.UseVisualStyleBackColor = false;
            // 
            // historyForwardBtn
            // 
            this.historyForwardBtn.Active = false;
            this.historyForwardBtn.ActiveColor = Color.Empty;
            this.historyForwardBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.historyForwardBtn, "historyForwardBtn");
            this.historyForwardBtn.FlatAppearance.BorderSize = 0;
            this.historyForwardBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.historyForwardBtn.HoverFontColor = Color.Empty;
            this.historyForwardBtn.IsTextShown = false;
            this.historyForwardBtn.Name = "historyForwardBtn";
            this.historyForwardBtn.NonActiveColor = Color.Empty;
            this.historyForwardBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.historyForwardBtn, resources.GetString("historyForwardBtn.ToolTip"));
            this.historyForwardBtn.UseVisualStyleBackColor = false;
            // 
            // historyBackBtn
            // 
            this.historyBackBtn.Active = false;
            this.historyBackBtn.ActiveColor = Color.Empty;
            this.historyBackBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.historyBackBtn, "historyBackBtn");
            this.historyBackBtn.FlatAppearance.BorderSize = 0;
            this.historyBackBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.historyBackBtn.HoverFontColor = Color.Empty;
            this.historyBackBtn.IsTextShown = false;
            this.historyBackBtn.Name = "historyBackBtn";
            this.historyBackBtn.NonActiveColor = Color.Empty;
            this.historyBackBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.historyBackBtn, resources.GetString("historyBackBtn.ToolTip"));
            this.historyBackBtn.UseVisualStyleBackColor = false;
            // 
            // lastBtn
            // 
            this.lastBtn.Active = false;
            this.lastBtn.ActiveColor = Color.Empty;
            this.lastBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.lastBtn, "lastBtn");
            this.lastBtn.FlatAppearance.BorderSize = 0;
            this.lastBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.lastBtn.HoverFontColor = Color.Empty;
            this.lastBtn.IsTextShown = false;
            this.lastBtn.Name = "lastBtn";
            this.lastBtn.NonActiveColor = Color.Empty;
            this.lastBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.lastBtn, resources.GetString("lastBtn.ToolTip"));
            this.lastBtn.UseVisualStyleBackColor = false;
            // 
            // nextBtn
            // 
            this.nextBtn.Active = false;
            this.nextBtn.ActiveColor = Color.Empty;
            this.nextBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.nextBtn, "nextBtn");
            this.nextBtn.FlatAppearance.BorderSize = 0;
            this.nextBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.nextBtn.HoverFontColor = Color.Empty;
            this.nextBtn.IsTextShown = false;
            this.nextBtn.Name = "nextBtn";
            this.nextBtn.NonActiveColor = Color.Empty;
            this.nextBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.nextBtn, resources.GetString("nextBtn.ToolTip"));
            this.nextBtn.UseVisualStyleBackColor = false;
            // 
            // prevBtn
            // 
            this.prevBtn.Active = false;
            this.prevBtn.ActiveColor = Color.Empty;
            this.prevBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.prevBtn, "prevBtn");
            this.prevBtn.FlatAppearance.BorderSize = 0;
            this.prevBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.prevBtn.HoverFontColor = Color.Empty;
            this.prevBtn.IsTextShown = false;
            this.prevBtn.Name = "prevBtn";
            this.prevBtn.NonActiveColor = Color.Empty;
            this.prevBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.prevBtn, resources.GetString("prevBtn.ToolTip"));
            this.prevBtn.UseVisualStyleBackColor = false;
            // 
            // firstBtn
            // 
            this.firstBtn.Active = false;
            this.firstBtn.ActiveColor = Color.Empty;
            this.firstBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.firstBtn, "firstBtn");
            this.firstBtn.FlatAppearance.BorderSize = 0;
            this.firstBtn.ForeColor = Color.WhiteSmoke;
            this.firstBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.firstBtn.HoverFontColor = Color.Empty;
            this.firstBtn.IsTextShown = false;
            this.firstBtn.Name = "firstBtn";
            this.firstBtn.NonActiveColor = Color.Empty;
            this.firstBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.firstBtn, resources.GetString("firstBtn.ToolTip"));
            this.firstBtn.UseVisualStyleBackColor = false;
            // 
            // separator4
            // 
            resources.ApplyResources(this.separator4, "separator4");
            this.separator4.Name = "separator4";
            this.separator4.TabStop = false;
            // 
            // printBtn
            // 
            this.printBtn.Active = false;
            this.printBtn.ActiveColor = Color.Empty;
            this.printBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.printBtn, "printBtn");
            this.printBtn.FlatAppearance.BorderSize = 0;
            this.printBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.printBtn.HoverFontColor = Color.Empty;
            this.printBtn.IsTextShown = false;
            this.printBtn.Name = "printBtn";
            this.printBtn.NonActiveColor = Color.Empty;
            this.printBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.printBtn, resources.GetString("printBtn.ToolTip"));
            this.printBtn.UseVisualStyleBackColor = false;
            // 
            // exportBtn
            // 
            this.exportBtn.Active = false;
            this.exportBtn.ActiveColor = Color.Empty;
            this.exportBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.exportBtn, "exportBtn");
            this.exportBtn.FlatAppearance.BorderSize = 0;
            this.exportBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.exportBtn.HoverFontColor = Color.Empty;
            this.exportBtn.IsTextShown = false;
            this.exportBtn.Name = "exportBtn";
            this.exportBtn.NonActiveColor = Color.Empty;
            this.exportBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.exportBtn, resources.GetString("exportBtn.ToolTip"));
            this.exportBtn.UseVisualStyleBackColor = false;
            this.exportBtn.Click += new EventHandler(this.exportBtn_Click);
            // 
            // separator2
            // 
            resources.ApplyResources(this.separator2, "separator2");
            this.separator2.Name = "separator2";
            this.separator2.TabStop = false;
            // 
            // copyBtn
            // 
            this.copyBtn.Active = false;
            this.copyBtn.ActiveColor = Color.Empty;
            this.copyBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.copyBtn, "copyBtn");
            this.copyBtn.FlatAppearance.BorderSize = 0;
            this.copyBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.copyBtn.HoverFontColor = Color.Empty;
            this.copyBtn.IsTextShown = false;
            this.copyBtn.Name = "copyBtn";
            this.copyBtn.NonActiveColor = Color.Empty;
            this.copyBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.copyBtn, resources.GetString("copyBtn.ToolTip"));
            this.copyBtn.UseVisualStyleBackColor = false;
            // 
            // findBtn
            // 
            this.findBtn.Active = false;
            this.findBtn.ActiveColor = Color.Empty;
            this.findBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.findBtn, "findBtn");
            this.findBtn.FlatAppearance.BorderSize = 0;
            this.findBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.findBtn.HoverFontColor = Color.Empty;
            this.findBtn.IsTextShown = false;
            this.findBtn.Name = "findBtn";
            this.findBtn.NonActiveColor = Color.Empty;
            this.findBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.findBtn, resources.GetString("findBtn.ToolTip"));
            this.findBtn.UseVisualStyleBackColor = false;
            // 
            // sidePanelBtn
            // 
            this.sidePanelBtn.Active = false;
            this.sidePanelBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            this.sidePanelBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.sidePanelBtn, "sidePanelBtn");
            this.sidePanelBtn.FlatAppearance.BorderSize = 0;
            this.sidePanelBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.sidePanelBtn.HoverFontColor = Color.Empty;
            this.sidePanelBtn.IsTextShown = false;
            this.sidePanelBtn.Name = "sidePanelBtn";
            this.sidePanelBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            this.sidePanelBtn.NonActiveFontColor = Color.Empty;
            this.toolTip.SetToolTip(this.sidePanelBtn, resources.GetString("sidePanelBtn.ToolTip"));
            this.sidePanelBtn.UseVisualStyleBackColor = false;
            this.sidePanelBtn.Click += new EventHandler(this.sidePanelBtn_Click);
            // 
            // groupPanel3
            // 
            this.groupPanel3.Controls.Add(this.zoomOutBtn);
            this.groupPanel3.Controls.Add(this.zoomBtn);
            this.groupPanel3.Controls.Add(this.zoomTB);
            this.groupPanel3.Controls.Add(this.zoomInBtn);
            resources.ApplyResources(this.groupPanel3, "groupPanel3");
            this.groupPanel3.Name = "groupPanel3";
            // 
            // zoomOutBtn
            // 
            this.zoomOutBtn.Active = false;
            this.zoomOutBtn.ActiveColor = Color.Empty;
            this.zoomOutBtn.ActiveFontColor = Color.Black;
            resources.ApplyResources(this.zoomOutBtn, "zoomOutBtn");
            this.zoomOutBtn.FlatAppearance.BorderSize = 0;
            this.zoomOutBtn.ForeColor = Color.Black;
            this.zoomOutBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.zoomOutBtn.HoverFontColor = Color.Empty;
            this.zoomOutBtn.IsTextShown = false;
            this.zoomOutBtn.Name = "zoomOutBtn";
            this.zoomOutBtn.NonActiveColor = Color.Empty;
            this.zoomOutBtn.NonActiveFontColor = Color.Black;
            this.toolTip.SetToolTip(this.zoomOutBtn, resources.GetString("zoomOutBtn.ToolTip"));
            this.zoomOutBtn.UseVisualStyleBackColor = false;
            this.zoomOutBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // 
            // zoomBtn
            // 
            this.zoomBtn.Active = false;
            this.zoomBtn.ActiveColor = Color.Empty;
            this.zoomBtn.ActiveFontColor = Color.FromArgb(26, 113, 200);
            resources.ApplyResources(this.zoomBtn, "zoomBtn");
            this.zoomBtn.FlatAppearance.BorderSize = 0;
            this.zoomBtn.ForeColor = Color.FromArgb(26, 113, 200);
            this.zoomBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.zoomBtn.HoverFontColor = Color.Empty;
            this.zoomBtn.IsTextShown = true;
            this.zoomBtn.Name = "zoomBtn";
            this.zoomBtn.NonActiveColor = Color.Empty;
            this.zoomBtn.NonActiveFontColor = Color.FromArgb(26, 113, 200);
            this.toolTip.SetToolTip(this.zoomBtn, resources.GetString("zoomBtn.ToolTip"));
            this.zoomBtn.UseVisualStyleBackColor = false;
            this.zoomBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // 
            // zoomInBtn
            // 
            this.zoomInBtn.Active = false;
            this.zoomInBtn.ActiveColor = Color.Empty;
            this.zoomInBtn.ActiveFontColor = Color.Black;
            resources.ApplyResources(this.zoomInBtn, "zoomInBtn");
            this.zoomInBtn.FlatAppearance.BorderSize = 0;
            this.zoomInBtn.ForeColor = Color.Black;
            this.zoomInBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.zoomInBtn.HoverFontColor = Color.Empty;
            this.zoomInBtn.IsTextShown = false;
            this.zoomInBtn.Name = "zoomInBtn";
            this.zoomInBtn.NonActiveColor = Color.Empty;
            this.zoomInBtn.NonActiveFontColor = Color.Black;
            this.toolTip.SetToolTip(this.zoomInBtn, resources.GetString("zoomInBtn.ToolTip"));
            this.zoomInBtn.UseVisualStyleBackColor = false;
            this.zoomInBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.zoomBtn.blockClick = true;
            // 
            // zoomTB
            // 
            this.zoomTB.BackColor = Color.White;
            this.zoomTB.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.zoomTB, "zoomTB");
            this.zoomTB.ForeColor = Color.Black;
            this.zoomTB.Name = "zoomTB";
            this.zoomTB.Location = new Point(45, 13);
            this.zoomTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.zoomTB.Size = new Size(45, 40);
            this.zoomTB.Text = "100%";
            this.zoomTB.Font = new Font("Segoe UI", 9f);
            this.zoomTB.Visible = false;
            // 
            // FlatToolStripContainer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(241, 241, 241);
            this.Controls.Add(this.mainPanel);
            this.Name = "FlatToolStripContainer";
            this.pagesPanel.ResumeLayout(false);
            this.pagesPanel.PerformLayout();
            this.mainPanel.ResumeLayout(false);
            this.groupPanel1.ResumeLayout(false);
            ((ISupportInitialize)(this.separator1)).EndInit();
            this.groupPanel2.ResumeLayout(false);
            this.scrolledPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.separator3)).EndInit();
            ((ISupportInitialize)(this.separator4)).EndInit();
            ((ISupportInitialize)(this.separator2)).EndInit();
            this.groupPanel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
