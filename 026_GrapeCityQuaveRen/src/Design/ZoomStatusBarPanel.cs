/*
 * Runs a status-bar zoom control for a designer. Plus and minus change the zoom by 10 points, and
 * the actual-size button returns to 100%. The percent button opens the preset popup on a single
 * press or becomes an editable box on a double press. Every path ends in SetZoomValue, which
 * clamps the factor to 0.5–4, sends it to the designer as text such as "135%" and shows it on the
 * button. Subscribing to ZoomChanged keeps the text in step with zoom changes made elsewhere.
 */
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design
{
    internal partial class ZoomStatusBarPanel : UserControl
    {
        private ZoomPopupPanel _zoomPopupPanel;

        /// <summary>
        /// Each non-null assignment builds a popup with the seven presets and attaches it to the
        /// percent button. Choosing a preset closes the popup and copies the label onto the button.
        /// </summary>
        public FlatDesigner ReportDesigner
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
                    _zoomPopupPanel = new ZoomPopupPanel(_reportDesigner);
                    _zoomPopupPanel.SetZoomButtons(new List<string> { "50%", "75%", "100%", "125%", "150%", "200%", "400%" });
                    _zoomPopupPanel.AutoSize = true;
                    percentBtn.PopUpPanel = _zoomPopupPanel;
                    _zoomPopupPanel.ClickAction += (string zoom) => {
                        percentBtn.HidePopUp();
                        percentBtn.Text = zoom;
                    };
                    _reportDesigner.ZoomChanged += OnZoomChanged;
                }
            }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor; }
            // The chained assignment gives the panel and the minus, percent and plus buttons the
            // same color; the actual-size button keeps its own.
            set { minusBtn.ForeColor = base.ForeColor = percentBtn.ForeColor = plusBtn.ForeColor = value; }
        }

        private System.Windows.Forms.Timer doubleClickTimer;
        private bool isDoubleClick;
        /// <summary>
        /// Zoom factor added or removed per plus or minus click: 1.25 becomes 1.35, shown as
        /// "135%".
        /// </summary>
        private float _zoomStep = 0.1f;
        private bool isFirstClick = true;
        private FlatDesigner _reportDesigner;

        /// <summary>
        /// The percent button's own click is turned off. Presses go through a timer that waits one
        /// system double-click interval, which tells a single press from a double press.
        /// </summary>
        public ZoomStatusBarPanel()
        {
            InitializeComponent();
            InitTooltips();
            this.percentTB.Cursor = Cursors.Default;
            this.percentTB.LostFocus += (_, __) => { PercentTB_Leave(); };
            this.percentTB.Visible = false;
            doubleClickTimer = new System.Windows.Forms.Timer();
            this.percentBtn.MouseDown += PercentBtn_MouseDown;
            this.percentBtn.ClickAllow = false;
            this.percentTB.KeyDown += tb_KeyDown;
            doubleClickTimer.Interval = SystemInformation.DoubleClickTime;
            doubleClickTimer.Tick += doubleClickTimer_Tick;
        }

        /// <summary>
        /// The first press starts the timer, and a second press before it fires marks a double
        /// press. doubleClickTimer_Tick then acts and resets both flags.
        /// </summary>
        private void PercentBtn_MouseDown(object sender, MouseEventArgs e)
        {
            if (isFirstClick)
            {
                isFirstClick = false;
                doubleClickTimer.Start();
            }
            else
            {
                if (doubleClickTimer.Enabled)
                    isDoubleClick = true;
            }
        }

        private void OnZoomChanged(object sender, EventArgs e)
        {
            SetZoomValue(_reportDesigner.Zoom);
        }

        private void InitTooltips()
        {
            toolTip.SetToolTip(plusBtn, AdvancedResources.ZoomIn);
            toolTip.SetToolTip(minusBtn, AdvancedResources.ZoomOut);
            toolTip.SetToolTip(percentBtn, AdvancedResources.CurrentZoom);
        }

        /// <summary>
        /// An open edit box is committed first, then the step is added to ReportDesigner.Zoom,
        /// which must be set.
        /// </summary>
        private void plusBtn_Click(object sender, EventArgs e)
        {
            if (percentTB.Visible)
                PercentTB_Leave();
            SetZoomValue(ReportDesigner.Zoom + _zoomStep);
        }

        private void minusBtn_Click(object sender, EventArgs e)
        {
            if (percentTB.Visible)
                PercentTB_Leave();
            SetZoomValue(ReportDesigner.Zoom - _zoomStep);
        }

        /// <summary>
        /// Clamps to 0.5–4, then rounds to a whole percent: 4.05 gives "400%", 0.45 gives "50%" and
        /// 1.234 gives "123%". The button text changes even when no designer is set.
        /// </summary>
        private void SetZoomValue(float zoomValue)
        {
            zoomValue = zoomValue < 0.5f ? 0.5f : zoomValue;
            zoomValue = zoomValue > 4f ? 4f : zoomValue;
            var value = ((int)Math.Round(zoomValue * 100)).ToString() + "%";
            if (ReportDesigner != null)
            {
                ReportDesigner.ExecuteAction(DesignerAction.ZoomValue, value);
            }
            percentBtn.Text = value;
        }

        private void actualSizeBtn_Click(object sender, EventArgs e)
        {
            if (percentTB.Visible)
                PercentTB_Leave();
            SetZoomValue(1f);
        }

        private void percentTB_Click(object sender, EventArgs e)
        {
            plusBtn_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// After one double-click interval, a double press opens the edit box. A single press
        /// toggles the popup, using the button's Active state to tell whether it is open.
        /// </summary>
        private void doubleClickTimer_Tick(object sender, EventArgs e)
        {
            doubleClickTimer.Stop();
            if (isDoubleClick)
                percentTB_DoubleClick();
            else
            {
                if (percentBtn.Active)
                    percentBtn.HidePopUp();
                else
                    percentBtn.OpenPopUp();
            }
            isFirstClick = true;
            isDoubleClick = false;
        }

        /// <summary>
        /// Fills the box with the zoom as a bare number (1.25 gives "125"), closes any open popup,
        /// and puts the box in the button's place with its text selected for typing over.
        /// </summary>
        private void percentTB_DoubleClick()
        {
            this.percentTB.Text = (_reportDesigner.Zoom * 100).ToString();
            if (percentBtn.Active)
                percentBtn.HidePopUp();
            percentBtn.Visible = false;
            percentTB.Visible = true;
            percentTB.SelectAll();
            percentTB.Focus();
        }

        /// <summary>
        /// Accepts an optional percent sign, so "250" or "250%" becomes 2.5, and "900" is clamped
        /// to 4. Text that is not an integer leaves the zoom unchanged. In every case the button
        /// returns and the box hides. Called on Enter, on focus loss and before the zoom buttons
        /// act.
        /// </summary>
        private void PercentTB_Leave()
        {
            int zoomValue;
            if (Int32.TryParse(percentTB.Text.Trim(new char[] { ' ', '%' }), out zoomValue))
                SetZoomValue(zoomValue / 100f);

            percentBtn.Visible = true;
            percentTB.Visible = false;
        }

        private void tb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                PercentTB_Leave();
        }

        /// <summary>
        /// Unsubscribes from ZoomChanged so the designer's event no longer references this panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (_reportDesigner != null)
                _reportDesigner.ZoomChanged -= OnZoomChanged;

            base.Dispose(disposing);
        }
    }
}
