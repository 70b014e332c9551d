/*
 * Draws a custom caption for the designer window. From it the user can drag, minimize, maximize,
 * restore and close that window, and can run new, open, save, undo and redo from icon buttons.
 * Window actions go through MainForm and undo/redo through ReportDesigner's UndoManager, so both
 * properties must be set before those buttons or dragging are used. The panel and the title label
 * share one set of mouse handlers, and the _Moving and _Offset state that moves the form. The undo
 * and redo buttons are refreshed from designer events, and the maximize glyph follows the form's
 * MaximizeChanged event.
 */
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    /// <summary>
    /// Represents the title bar of advanced designer.
    /// </summary>
    /// <exclude />
    internal class TitleBar : UserControl, IColorScheme
    {
        /// <summary>
        /// True between a mouse-down and the next mouse-up on the panel or title label; while it is
        /// true, mouse moves drag the form.
        /// </summary>
        private bool _Moving = false;
        /// <summary>
        /// Cursor position at mouse-down, in the coordinates of the control that was pressed; each
        /// later move shifts the form by the distance from this point.
        /// </summary>
        private Point _Offset;
        private Design.Designer _reportDesigner;
        private DesignerForm mainForm;

        private System.ComponentModel.IContainer components = null;
        private FlatPanel mainPanel;
        private IconButton closeBtn;
        private IconButton saveBtn;
        private IconButton redoBtn;
        private IconButton undoBtn;
        private IconButton minimizeBtn;
        private IconButton maximizeBtn;
        private ToolTip toolTip;
        private FlatPanel sysMenuPanel;
        private TitleBarLabel titleBarLabel;
        private IconButton openBtn;
        private IconButton newBtn;

        /// <summary>
        /// Gets or sets the title in title bar.
        /// </summary>
        public override string Text
        {
            // Goes through the inner label, which shortens the shown text with an ellipsis when it
            // does not fit, while its getter still returns the full string.
            get { return titleBarLabel.Text; }
            set { titleBarLabel.Text = value; }
        }

        /// <summary>
        /// ReportDesigner reference
        /// </summary>
        public Design.Designer ReportDesigner
        {
            get
            {
                return _reportDesigner;
            }
            set
            {
                _reportDesigner = value;
                if (_reportDesigner != null)
                {
                    // Each assignment of a non-null designer adds new handlers, and the direct
                    // call below sets the undo/redo state before any event fires.
                    _reportDesigner.ReportChanged += (_, __) => { EnablingRibbonButtons(); };
                    _reportDesigner.LayoutChanged += (_, __) => { EnablingRibbonButtons(); };
                    EnablingRibbonButtons();
                }
            }
        }
        /// <summary>
        /// Save button
        /// </summary>
        public Button SaveButton => saveBtn;

        /// <summary>
        /// Indicates background color of the control.
        /// </summary>
        public Color BackgroundColor
        {
            get { return mainPanel.BackColor; }
            set { mainPanel.BackColor = value; }
        }

        /// <summary>
        /// Set-only; it colours the title and the three window buttons and leaves the quick-access
        /// buttons unchanged.
        /// </summary>
        public Color ForegroundColor
        {
            set
            {
                titleBarLabel.ForeColor = closeBtn.ForeColor = minimizeBtn.ForeColor = maximizeBtn.ForeColor = value;
            }
        }

        /// <summary>
        /// Get access to the <see cref="IconButton"/>.
        /// </summary>
        public IconButton CloseButton => closeBtn;

        /// <summary>
        /// Glyph strings for the maximize button's text; UpdateMaximizeIcon picks one from the
        /// form's window state.
        /// </summary>
        private string normalIcon = "\uF031";
        private string maximizeIcon = "\uF032";

        internal DesignerForm MainForm
        {
            get => mainForm;
            set
            {
                // Subscribing UpdateMaximizeIcon keeps the button correct when the form is
                // maximized or restored by some means other than this button.
                mainForm = value;
                if (mainForm != null)
                    mainForm.MaximizeChanged += UpdateMaximizeIcon;
            }
        }

        public TitleBar()
        {
            // InitializeComponent creates the label and the tooltip, so it must run before the
            // handlers and tooltips below are attached.
            InitializeComponent();
            // The label covers part of the panel, so it gets the same drag handlers; without them,
            // pressing on the title would not move the form.
            titleBarLabel.MouseDown += mainPanel_MouseDown;
            titleBarLabel.MouseUp += mainPanel_MouseUp;
            titleBarLabel.MouseMove += mainPanel_MouseMove;
            InitToolTips();
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            MainForm?.Close();
        }

        private void InitToolTips()
        {
            toolTip.SetToolTip(closeBtn, Resources.Exit);
            toolTip.SetToolTip(maximizeBtn, Resources.Maximize);
            toolTip.SetToolTip(minimizeBtn, Resources.Minimize);
            toolTip.SetToolTip(undoBtn, Resources.Undo);
            toolTip.SetToolTip(redoBtn, Resources.Redo);
            toolTip.SetToolTip(saveBtn, Resources.SaveToolTip);
            toolTip.SetToolTip(openBtn, Resources.Open);
            toolTip.SetToolTip(newBtn, Resources.New);
        }

        private void mainPanel_MouseDown(object sender, MouseEventArgs e)
        {
            _Moving = true;
            _Offset = new Point(e.X, e.Y);
        }

        private void mainPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (_Moving)
            {
                _Moving = false;
            }
        }

        private void mainPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (_Moving)
            {
                // _Offset is not updated while dragging, because the form moves with the cursor
                // and the press point stays under it; for example, a press at (10,5) and a move
                // event at (14,3) shift the form by (+4,-2).
                Point newLocation = MainForm.Location;
                newLocation.X += e.X - _Offset.X;
                newLocation.Y += e.Y - _Offset.Y;
                MainForm.Location = newLocation;
            }
        }

        private void maximizeBtn_Click(object sender, EventArgs e)
        {
            // Toggles between maximized and restored through DesignerForm's own methods, then
            // refreshes the glyph and tooltip at once rather than waiting for an event.
            if (MainForm.WindowState == FormWindowState.Maximized)
                MainForm.Restore();
            else
                MainForm.Maximize();
            UpdateMaximizeIcon();
        }

        private void UpdateMaximizeIcon()
        {
            // When the form is maximized, the button shows maximizeIcon with the Restore tooltip;
            // in any other state it shows normalIcon with the Maximize tooltip.
            maximizeBtn.Text = (MainForm.WindowState == FormWindowState.Maximized) ? maximizeIcon : normalIcon;
            toolTip.SetToolTip(maximizeBtn, (MainForm.WindowState == FormWindowState.Maximized) ? Resources.Restore : Resources.Maximize);
        }

        private void minimizeBtn_Click(object sender, EventArgs e)
        {
            MainForm.WindowState = FormWindowState.Minimized;
        }

        private void titleBarLabel_Click(object sender, EventArgs e)
        {
            maximizeBtn_Click(sender, e);
        }

        /// <summary>
        /// Double-clicking the empty caption area does the same as the maximize button.
        /// </summary>
        private void mainPanel_DoubleClick(object sender, EventArgs e)
        {
            maximizeBtn_Click(sender, e);
        }

        private void OnSaveReport(object sender, EventArgs e)
        {
            MainForm.PerformSaveReport();
        }

        private void OnOpenReport(object sender, EventArgs e)
        {
            MainForm.PerformOpenReport();
        }

        private void OnNewReport(object sender, EventArgs e)
        {
            MainForm.PerformNewReport();
        }

        /// <summary>
        /// Enables/Disables the qat buttons.
        /// </summary>
        /// <param name="enable">True to enable and false to disable.</param>
        public void EnableQat(bool enable)
        {
            // Hides or shows the five quick-access buttons; their Enabled state is left as
            // EnablingRibbonButtons set it.
            undoBtn.Visible = enable;
            redoBtn.Visible = enable;
            saveBtn.Visible = enable;
            openBtn.Visible = enable;
            newBtn.Visible = enable;
        }

        /// <summary>
        /// Enables / Disables of the Undo and Redo buttons depending on the relevant property.
        /// </summary>
        private void EnablingRibbonButtons()
        {
            // Each button is usable only when its stack holds at least one step; for example,
            // counts of 0 and 2 disable undo and enable redo.
            undoBtn.Enabled = _reportDesigner.UndoManager.UndoCount > 0;
            redoBtn.Enabled = _reportDesigner.UndoManager.RedoCount > 0;
        }

        private void undoBtn_Click(object sender, EventArgs e)
        {
            // The buttons are not refreshed here; in this class their state changes only in the
            // ReportDesigner setter and on the designer's ReportChanged or LayoutChanged events.
            _reportDesigner.UndoManager.Undo();
        }

        private void redoBtn_Click(object sender, EventArgs e)
        {
            _reportDesigner.UndoManager.Redo();
        }
        
        /// <summary>
        /// Sets background of main panel which contains buttons and title.
        /// </summary>
        /// <param name="color">Background color.</param>
        public void SetColor(Color color)
        {
            // Unlike BackgroundColor, this also paints the control itself, so any area the panel
            // does not cover matches it.
            mainPanel.BackColor = color;
            BackColor = color;
        }

        protected override void WndProc(ref Message m)
        {
            //invalidate move window messages
            if (m.Msg == 0x84)
                m.Result = (IntPtr)(-1);
            else base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The tooltip was created inside this container, so disposing the container
                // disposes the tooltip; child controls are disposed by the base call.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The placement, size and docking of every child come from the resource file through
        /// ApplyResources, not from code; all button Click handlers and the panel's mouse and
        /// double-click handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TitleBar));
            this.toolTip = new ToolTip(this.components);
            this.mainPanel = new FlatPanel();
            this.titleBarLabel = new TitleBarLabel();
            this.minimizeBtn = new IconButton();
            this.maximizeBtn = new IconButton();
            this.saveBtn = new IconButton();
            this.openBtn = new IconButton();
            this.newBtn = new IconButton();
            this.redoBtn = new IconButton();
            this.undoBtn = new IconButton();
            this.closeBtn = new IconButton();
            this.sysMenuPanel = new FlatPanel();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = Color.FromArgb(38, 166, 154);
            this.mainPanel.Controls.Add(this.titleBarLabel);
            this.mainPanel.Controls.Add(this.minimizeBtn);
            this.mainPanel.Controls.Add(this.maximizeBtn);
            this.mainPanel.Controls.Add(this.saveBtn);
            this.mainPanel.Controls.Add(this.openBtn);
            this.mainPanel.Controls.Add(this.newBtn);
            this.mainPanel.Controls.Add(this.redoBtn);
            this.mainPanel.Controls.Add(this.undoBtn);
            this.mainPanel.Controls.Add(this.closeBtn);
            this.mainPanel.Controls.Add(this.sysMenuPanel);
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.DoubleClick += new EventHandler(this.mainPanel_DoubleClick);
            this.mainPanel.MouseDown += new MouseEventHandler(this.mainPanel_MouseDown);
            this.mainPanel.MouseMove += new MouseEventHandler(this.mainPanel_MouseMove);
            this.mainPanel.MouseUp += new MouseEventHandler(this.mainPanel_MouseUp);
            // 
            // titleBarLabel
            // 
            resources.ApplyResources(this.titleBarLabel, "titleBarLabel");
            this.titleBarLabel.BackColor = Color.Transparent;
            this.titleBarLabel.Name = "titleBarLabel";
            // 
            // minimizeBtn
            // 
            resources.ApplyResources(this.minimizeBtn, "minimizeBtn");
            this.minimizeBtn.FlatAppearance.BorderSize = 0;
            this.minimizeBtn.ForeColor = Color.WhiteSmoke;
            this.minimizeBtn.HoverFontColor = Color.Empty;
            this.minimizeBtn.Name = "minimizeBtn";
            this.minimizeBtn.UseVisualStyleBackColor = true;
            this.minimizeBtn.Click += new EventHandler(this.minimizeBtn_Click);
            // 
            // maximizeBtn
            // 
            resources.ApplyResources(this.maximizeBtn, "maximizeBtn");
            this.maximizeBtn.FlatAppearance.BorderSize = 0;
            this.maximizeBtn.ForeColor = Color.WhiteSmoke;
            this.maximizeBtn.HoverFontColor = Color.Empty;
            this.maximizeBtn.Name = "maximizeBtn";
            this.maximizeBtn.UseVisualStyleBackColor = true;
            this.maximizeBtn.Click += new EventHandler(this.maximizeBtn_Click);
            // 
            // saveBtn
            // 
            resources.ApplyResources(this.saveBtn, "saveBtn");
            this.saveBtn.FlatAppearance.BorderSize = 0;
            this.saveBtn.ForeColor = Color.WhiteSmoke;
            this.saveBtn.HoverFontColor = Color.Empty;
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.UseVisualStyleBackColor = true;
            this.saveBtn.Click += new EventHandler(this.OnSaveReport);
            // 
            // openBtn
            // 
            resources.ApplyResources(this.openBtn, "openBtn");
            this.openBtn.FlatAppearance.BorderSize = 0;
            this.openBtn.ForeColor = Color.WhiteSmoke;
            this.openBtn.HoverFontColor = Color.Empty;
            this.openBtn.Name = "openBtn";
            this.openBtn.UseVisualStyleBackColor = true;
            this.openBtn.Click += new EventHandler(this.OnOpenReport);
            // 
            // newBtn
            // 
            resources.ApplyResources(this.newBtn, "newBtn");
            this.newBtn.FlatAppearance.BorderSize = 0;
            this.newBtn.ForeColor = Color.WhiteSmoke;
            this.newBtn.HoverFontColor = Color.Empty;
            this.newBtn.Name = "newBtn";
            this.newBtn.UseVisualStyleBackColor = true;
            this.newBtn.Click += new EventHandler(this.OnNewReport);
            // 
            // redoBtn
            // 
            resources.ApplyResources(this.redoBtn, "redoBtn");
            this.redoBtn.FlatAppearance.BorderSize = 0;
            this.redoBtn.ForeColor = Color.WhiteSmoke;
            this.redoBtn.HoverFontColor = Color.Empty;
            this.redoBtn.Name = "redoBtn";
            this.redoBtn.UseVisualStyleBackColor = true;
            this.redoBtn.Click += new EventHandler(this.redoBtn_Click);
            // 
            // undoBtn
            // 
            resources.ApplyResources(this.undoBtn, "undoBtn");
            this.undoBtn.FlatAppearance.BorderSize = 0;
            this.undoBtn.ForeColor = Color.WhiteSmoke;
            this.undoBtn.HoverFontColor = Color.Empty;
            this.undoBtn.Name = "undoBtn";
            this.undoBtn.UseVisualStyleBackColor = true;
            this.undoBtn.Click += new EventHandler(this.undoBtn_Click);
            // 
            // closeBtn
            // 
            resources.ApplyResources(this.closeBtn, "closeBtn");
            this.closeBtn.FlatAppearance.BorderSize = 0;
            this.closeBtn.FlatAppearance.MouseDownBackColor = Color.FromArgb(242, 89, 101);
            this.closeBtn.FlatAppearance.MouseOverBackColor = Color.FromArgb(202, 17, 35);
            this.closeBtn.ForeColor = Color.WhiteSmoke;
            this.closeBtn.HoverFontColor = Color.Empty;
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.UseVisualStyleBackColor = true;
            this.closeBtn.Click += new EventHandler(this.closeBtn_Click);
            // 
            // sysMenuPanel
            // 
            resources.ApplyResources(this.sysMenuPanel, "sysMenuPanel");
            this.sysMenuPanel.Name = "sysMenuPanel";
            // 
            // TitleBar
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(38, 166, 154);
            this.Controls.Add(this.mainPanel);
            this.Name = "TitleBar";
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
