/*
 * Runs the designer's bottom bar: grid mode and grid settings drop-downs, zoom, select and pan
 * mouse-mode buttons, and a corner that resizes the main form by dragging. Assigning
 * ReportDesigner builds both popups around that designer and subscribes to its layout and status
 * events, so the popups and mode buttons follow changes made elsewhere. Assigning MainForm hooks
 * its Resize event to hide the corner while maximized. The mode-button handlers and UpdateSettings
 * use the designer and popups directly, so ReportDesigner must be assigned first. The bar's own
 * surface lets mouse hit tests pass through, while its child controls still get input.
 */
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.AdvancedDesigner.Controls
{
    internal class StatusBar : UserControl
    {
        private IContainer components;
        private DesignerForm _mainForm;
        private FlatDesigner _reportDesigner;
        private GridSettingsPanel _gridSettingsPanel;
        private GridModeSettingsPopup _gridModePopup;
        /// <summary>
        /// True only between a mouse-down and a mouse-up on the resize corner; mouse moves resize
        /// the form only while it is set.
        /// </summary>
        private bool _resizing;
        /// <summary>
        /// The pointer's position inside the resize corner when the drag began.
        /// </summary>
        private Point _offset;
        private MainPanel mainPanel;
        private Button resizeBtn;
        private ResizeCorner resizeCorner;
        private DropDownButton gridBtn;
        private DropDownButton gridSettingsBtn;
        private ZoomStatusBarPanel zoomStatusBarPanel;
        private ToolTip toolTip;
        private ToolModeButton selectModeBtn;
        private ToolModeButton panModeBtn;
        private Panel toolModePanel;

        internal DesignerForm MainForm
        {
            get => _mainForm;
            set
            {
                _mainForm = value;
                if (_mainForm != null)
                {
                    _mainForm.Resize += MainForm_Resize;
                }
            }
        }

        /// <summary>
        /// Control for current report object
        /// </summary>
        public FlatDesigner ReportDesigner
        {
            get => _reportDesigner;
            set
            {
                _reportDesigner = value;
                if (_reportDesigner != null)
                {
                    // The popups are only created when a non-null designer is assigned;
                    // UpdateSettings relies on them existing.
                    _gridSettingsPanel = new GridSettingsPanel(_reportDesigner);
                    gridSettingsBtn.PopUpPanel = _gridSettingsPanel;
                    _gridModePopup = new GridModeSettingsPopup(_reportDesigner);
                    gridBtn.PopUpPanel = _gridModePopup;
                    zoomStatusBarPanel.ReportDesigner = _reportDesigner;
                    // Only report layout and grid mode changes refresh the grid popups; other
                    // layout change types are ignored.
                    _reportDesigner.LayoutChanged += (_, args) =>
                    {
                        switch (args.Type)
                        {
                            case LayoutChangeType.ReportLayoutChanged:
                            case LayoutChangeType.GridModeChanged:
                                UpdateSettings();
                                break;
                        }
                    };
                    // Re-reads the mouse-mode state on every status change, so the buttons match
                    // the designer even when the mode is changed by something other than them.
                    _reportDesigner.StatusChanged += (_, args) =>
                    {
                        UpdateMouseModeButtonsStates();
                    };
                }
            }
        }

        public StatusBar()
        {
            InitializeComponent();
            InitTooltips();
        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            // Only the maximized state hides the corner; every other window state, minimized
            // included, shows it.
            if (MainForm.WindowState == FormWindowState.Maximized)
            {
                resizeCorner.Visible = false;
                return;
            }

            resizeCorner.Visible = true;
        }

        private void InitTooltips()
        {
            toolTip.SetToolTip(gridBtn, Resources.GridMode);
            toolTip.SetToolTip(gridSettingsBtn, Resources.GridSettings);
            toolTip.SetToolTip(resizeCorner, Resources.Resize);
        }
        
        /// <summary>
        /// For page reports this cycles the grid from off to lines, from lines to dots, and from
        /// dots back to off. Any shown mode other than Lines counts as the last step and turns the
        /// grid off. Section reports use the switch in DesignerUtils, and other report types are
        /// left unchanged.
        /// </summary>
        private void SwitchGridMode()
        {
            if (_reportDesigner == null)
            {
                return;
            }

            var pageReport = _reportDesigner.Report as PageReport;
            if (pageReport != null)
            {
                if (_reportDesigner.DrawGrid)
                {
                    if (_reportDesigner.GridMode == GridMode.Lines)
                    {
                        _reportDesigner.GridMode = GridMode.Dots;
                        _reportDesigner.ExecuteAction(DesignerAction.SetGridMode, _reportDesigner.GridMode);
                    }
                    else
                    {
                        _reportDesigner.DrawGrid = false;
                        _reportDesigner.ExecuteAction(DesignerAction.ToggleDrawGrid, null);
                    }
                }
                else
                {
                    _reportDesigner.DrawGrid = true;
                    _reportDesigner.GridMode = GridMode.Lines;
                    _reportDesigner.ExecuteAction(DesignerAction.SetGridMode, _reportDesigner.GridMode);
                }
            }

            if (_reportDesigner.Report is SectionReport)
            {
                DesignerUtils.SwitchGrigModeForSectionReports();
            }
        }

        private void UpdateSettings()
        {
            _gridSettingsPanel.UpdateGridSpacingVisibility();
            _gridModePopup.Sync();
        }
        
        private void UpdateMouseModeButtonsStates()
        {
            // Each button's Active flag is whether the designer reports that action as checked.
            selectModeBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.EnableSelectMouseMode);
            panModeBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.EnablePanMouseMode);
        }

        private void selectModeBtn_Click(object sender, EventArgs e)
        {
            // The states are re-read from the designer right after the action rather than toggled
            // locally.
            _reportDesigner.ExecuteAction(DesignerAction.EnableSelectMouseMode);
            UpdateMouseModeButtonsStates();
        }

        private void panModeBtn_Click(object sender, EventArgs e)
        {
            _reportDesigner.ExecuteAction(DesignerAction.EnablePanMouseMode);
            UpdateMouseModeButtonsStates();
        }

        private void resizeCorner_MouseDown(object sender, MouseEventArgs e)
        {
            _resizing = true;
            _offset = new Point(e.X, e.Y);
            // Capture keeps mouse messages coming to the corner even when the pointer leaves it
            // during the drag.
            resizeCorner.Capture = true;
        }

        private void resizeCorner_MouseMove(object sender, MouseEventArgs e)
        {
            if (_resizing)
            {
                // e.X and e.Y are in corner coordinates, so the distance from the grab point is
                // added to the form size. Grabbing at (5, 5) and moving to (15, 8) makes the form
                // 10 wider and 3 taller.
                MainForm.Width += e.X - _offset.X;
                MainForm.Height += e.Y - _offset.Y;
                // Update repaints at once, so the form keeps pace with the drag.
                MainForm.Update();
            }
        }

        private void resizeCorner_MouseUp(object sender, MouseEventArgs e)
        {
            _resizing = false;
            resizeCorner.Capture = false;
        }

        protected override void WndProc(ref Message m)
        {
            // 0x0084 == WM_NCHITTEST
            if (m.Msg == 0x0084)
            {
                // -1 is HTTRANSPARENT: Windows treats the bar's own surface as transparent to hit
                // testing and sends that mouse input to the window beneath it in the same thread.
                // Child controls have their own handles and are hit-tested separately.
                m.Result = (IntPtr)(-1);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusBar));
            mainPanel = new MainPanel();
            toolModePanel = new System.Windows.Forms.Panel();
            panModeBtn = new GrapeCity.QuaveRen.AdvancedDesigner.Controls.ToolModeButton();
            selectModeBtn = new GrapeCity.QuaveRen.AdvancedDesigner.Controls.ToolModeButton();
            resizeBtn = new System.Windows.Forms.Button();
            gridBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(false, 3, 0);
            gridSettingsBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(false, 3, 0);
            zoomStatusBarPanel = new GrapeCity.QuaveRen.AdvancedDesigner.Controls.ZoomStatusBarPanel();
            resizeCorner = new ResizeCorner();
            toolTip = new System.Windows.Forms.ToolTip(components);
            ((System.Windows.Forms.Control)(mainPanel)).SuspendLayout();
            ((System.Windows.Forms.Control)(toolModePanel)).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(resizeCorner)).BeginInit();
            SuspendLayout();
            // 
            // mainPanel
            // 
            mainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(45)))), ((int)(((byte)(64)))));
            mainPanel.Controls.Add(toolModePanel);
            mainPanel.Controls.Add(resizeBtn);
            mainPanel.Controls.Add(gridBtn);
            mainPanel.Controls.Add(gridSettingsBtn);
            mainPanel.Controls.Add(zoomStatusBarPanel);
            mainPanel.Controls.Add(resizeCorner);
            resources.ApplyResources(mainPanel, "mainPanel");
            mainPanel.Name = "mainPanel";
            // 
            // toolModePanel
            // 
            ((System.Windows.Forms.Control)(toolModePanel)).Controls.Add(panModeBtn);
            ((System.Windows.Forms.Control)(toolModePanel)).Controls.Add(selectModeBtn);
            resources.ApplyResources(toolModePanel, "toolModePanel");
            ((System.Windows.Forms.Control)(toolModePanel)).Name = "toolModePanel";
            // 
            // panModeBtn
            // 
            panModeBtn.Active = false;
            panModeBtn.blockClick = true;
            panModeBtn.ActiveColor = System.Drawing.Color.Empty;
            panModeBtn.ActiveFontColor = System.Drawing.Color.Empty;
            panModeBtn.ActiveImage = (System.Drawing.Image)resources.GetObject("panModeBtn.ActiveImage");
            panModeBtn.ActiveText = null;
            resources.ApplyResources(panModeBtn, "panModeBtn");
            panModeBtn.FlatAppearance.BorderSize = 0;
            panModeBtn.HoverColor = System.Drawing.Color.Empty;
            panModeBtn.HoverFontColor = System.Drawing.Color.Empty;
            panModeBtn.InActiveImage = (System.Drawing.Image)resources.GetObject("panModeBtn.InActiveImage");
            panModeBtn.InActiveText = null;
            panModeBtn.IsTextShown = false;
            panModeBtn.Name = "panModeBtn";
            panModeBtn.NonActiveColor = System.Drawing.Color.Empty;
            panModeBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            toolTip.SetToolTip(panModeBtn, resources.GetString("panModeBtn.ToolTip"));
            panModeBtn.UseVisualStyleBackColor = true;
            panModeBtn.Click += new System.EventHandler(panModeBtn_Click);
            // 
            // selectModeBtn
            // 
            selectModeBtn.Active = false;
            selectModeBtn.blockClick = true;
            selectModeBtn.ActiveColor = System.Drawing.Color.Empty;
            selectModeBtn.ActiveFontColor = System.Drawing.Color.Empty;
            selectModeBtn.ActiveImage = (System.Drawing.Image)resources.GetObject("selectModeBtn.ActiveImage");
            selectModeBtn.ActiveText = null;
            resources.ApplyResources(selectModeBtn, "selectModeBtn");
            selectModeBtn.FlatAppearance.BorderSize = 0;
            selectModeBtn.HoverColor = System.Drawing.Color.Empty;
            selectModeBtn.HoverFontColor = System.Drawing.Color.Empty;
            selectModeBtn.InActiveImage = (System.Drawing.Image)resources.GetObject("selectModeBtn.InActiveImage");
            selectModeBtn.InActiveText = null;
            selectModeBtn.IsTextShown = false;
            selectModeBtn.Name = "selectModeBtn";
            selectModeBtn.NonActiveColor = System.Drawing.Color.Empty;
            selectModeBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            toolTip.SetToolTip(selectModeBtn, resources.GetString("selectModeBtn.ToolTip"));
            selectModeBtn.UseVisualStyleBackColor = true;
            selectModeBtn.Click += new System.EventHandler(selectModeBtn_Click);
            // 
            // resizeBtn
            // 
            resizeBtn.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            resources.ApplyResources(resizeBtn, "resizeBtn");
            resizeBtn.FlatAppearance.BorderSize = 0;
            resizeBtn.Name = "resizeBtn";
            resizeBtn.UseVisualStyleBackColor = true;
            // 
            // gridBtn
            // 
            resources.ApplyResources(gridBtn, "gridBtn");
            gridBtn.FlatAppearance.BorderSize = 0;
            gridBtn.HoverFontColor = System.Drawing.Color.Empty;
            gridBtn.Image = global::GrapeCity.QuaveRen.AdvancedDesigner.Resources.grid_small;
            gridBtn.Name = "gridBtn";
            gridBtn.UseVisualStyleBackColor = true;
            gridBtn.ShowArrow = false;
            gridBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(54)))), ((int)(((byte)(76)))));
            // 
            // gridSettingsBtn
            // 
            resources.ApplyResources(gridSettingsBtn, "gridSettingsBtn");
            gridSettingsBtn.FlatAppearance.BorderSize = 0;
            gridSettingsBtn.HoverFontColor = System.Drawing.Color.Empty;
            gridSettingsBtn.Image = global::GrapeCity.QuaveRen.AdvancedDesigner.Resources.magnet_small;
            gridSettingsBtn.Name = "gridSettingsBtn";
            gridSettingsBtn.UseVisualStyleBackColor = true;
            gridSettingsBtn.ShowArrow = false;
            gridSettingsBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(54)))), ((int)(((byte)(76)))));
            // 
            // zoomStatusBarPanel
            // 
            zoomStatusBarPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(45)))), ((int)(((byte)(64)))));
            resources.ApplyResources(zoomStatusBarPanel, "zoomStatusBarPanel");
            zoomStatusBarPanel.ForeColor = System.Drawing.Color.WhiteSmoke;
            zoomStatusBarPanel.Name = "zoomStatusBarPanel";
            zoomStatusBarPanel.ReportDesigner = null;
            // 
            // resizeCorner
            // 
            resources.ApplyResources(resizeCorner, "resizeCorner");
            resizeCorner.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            resizeCorner.Name = "resizeCorner";
            resizeCorner.TabStop = false;
            resizeCorner.MouseDown += new MouseEventHandler(resizeCorner_MouseDown);
            resizeCorner.MouseMove += new MouseEventHandler(resizeCorner_MouseMove);
            resizeCorner.MouseUp += new MouseEventHandler(resizeCorner_MouseUp);
            // 
            // StatusBar
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(mainPanel);
            Name = "StatusBar";
            ((System.Windows.Forms.Control)(mainPanel)).ResumeLayout(false);
            ((System.Windows.Forms.Control)(toolModePanel)).ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(resizeCorner)).EndInit();
            ResumeLayout(false);

        }
        #endregion
    }
}
