/*
 * Lists zoom levels as stacked buttons in a popup and applies the chosen level to a FlatDesigner.
 * SetZoomButtons creates one button per string. A click runs the designer's Zoom action with that
 * string and then the optional ClickAction callback. The designer's ZoomChanged event marks which
 * button is active, by comparing each button's number with the designer's Zoom times 100. OnPaint
 * draws a grey one-pixel border through a device context for the whole window.
 */
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.AdvancedDesigner.Controls
{
    /// <summary>
    /// Represents the popup panel for zoom options.
    /// </summary>
    /// <exclude />
    internal class ZoomPopupPanel : PopUpPanel
    {
        private Design.FlatDesigner _reportDesigner;

        /// <summary>
        /// Action to perform when item of this popup panel is clicked.
        /// </summary>
        public Action<string> ClickAction;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoomPopupPanel" /> class with zoom options specified <see cref="FlatDesigner" />.
        /// </summary>
        /// <param name="reportDesigner">Report designer</param>
        public ZoomPopupPanel(Design.FlatDesigner reportDesigner)
        {
            InitializeComponent();
            _reportDesigner = reportDesigner;
            if (_reportDesigner != null)
            {
                // Keeps the active highlight correct when the zoom is changed from somewhere other
                // than this panel.
                _reportDesigner.ZoomChanged += OnZoomChanged;
            }
        }

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags);

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The border is drawn on a device context fetched for the window rather than on
            // e.Graphics.
            IntPtr hdc = GetDCEx(Handle, IntPtr.Zero, (int)
                    (DeviceContextValues.Cache | DeviceContextValues.LockWindowUpdate | DeviceContextValues.Window));
            try
            {
                using (Graphics graphics = Graphics.FromHdc(hdc))
                {
                    // The rectangle is one pixel smaller than the control because a one-pixel pen
                    // rectangle covers width+1 by height+1 pixels; a 56-wide panel draws from x 0
                    // to 55.
                    var rect = new Rectangle(0, 0, Width - 1, Height - 1);
                    using (Pen borderPen = new Pen(Color.FromArgb(224, 224, 224), 1))
                    {
                        graphics.DrawRectangle(borderPen, rect);
                    }
                }
            }
            finally
            {
                // Runs even if drawing throws, so the device context is always released.
                ReleaseDC(Handle, hdc);
            }
        }

        private void OnZoomChanged(object sender, EventArgs e)
        {
            foreach (HoverButton control in Controls.OfType<HoverButton>())
                control.Active = IsCurrentZoom(control.Text);
        }

        private bool IsCurrentZoom(string value)
        {
            // If parsing fails, zoom stays 0; for example, "150%" gives 150, which matches a Zoom
            // of 1.5.
            int.TryParse(value.Trim('%', ' '), out var zoom);
            return zoom == _reportDesigner.Zoom * 100;
        }

        /// <summary>
        /// Fills the popup panel with items from the specified <paramref name="zoomList"/>.
        /// </summary>
        /// <param name="zoomList"></param>
        public void SetZoomButtons(List<string> zoomList)
        {
            // Existing buttons are not removed, so each call adds another set.
            foreach (var zoom in zoomList)
            {
                HoverButton zoomButton = new HoverButton()
                {
                    blockClick = true,
                    Size = new Size(56, 23),
                    Dock = DockStyle.Top,
                    Font = new System.Drawing.Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204))),
                };
                zoomButton.FlatAppearance.BorderSize = 0;
                zoomButton.ActiveColor = Color.FromArgb(175, 175, 175);
                zoomButton.Text = zoom;
                zoomButton.Active = IsCurrentZoom(zoom);
                zoomButton.Click += new EventHandler((object sender, EventArgs e) =>
                {
                    // Clicks raised without mouse data, such as from the keyboard, are ignored.
                    if (!(e is MouseEventArgs))
                        return;
                    _reportDesigner.ExecuteAction(DesignerAction.Zoom, zoom);
                    ClickAction?.Invoke(zoom);
                });

                Controls.Add(zoomButton);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZoomPopupPanel));
            this.SuspendLayout();
            // 
            // ZoomPopupPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(241, 241, 241);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Name = "ZoomPopupPanel";
            this.ResumeLayout(false);
        }
    }
}
