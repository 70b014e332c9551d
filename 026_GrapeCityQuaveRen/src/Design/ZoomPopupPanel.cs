/*
 * Shows a popup of zoom-level buttons for a designer. SetZoomButtons adds one button per label. A
 * mouse click on a button sends its label to the designer as a zoom value, then reports the label
 * through ClickAction. The designer's ZoomChanged event re-marks which button is active, and
 * OnPaint adds a light-gray frame after normal painting.
 */
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design
{
    internal class ZoomPopupPanel : PopUpPanel
    {
        private FlatDesigner _reportDesigner;
        /// <summary>
        /// Invoked with the clicked label, such as "125%", after the designer has been told to
        /// zoom.
        /// </summary>
        public Action<string> ClickAction;
        private System.ComponentModel.IContainer components;

        [DllImport("User32.dll")]
        internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags);

        [DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Draws the frame on a DC obtained with GetDCEx for the panel's handle, not on e.Graphics.
        /// The finally block releases the DC even if drawing throws. Width - 1 and Height - 1 are
        /// used because DrawRectangle covers one pixel past the rectangle's right and bottom edges.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var handle = this.Handle;
            var hrgnClip = IntPtr.Zero;
            var dwExFlags = DeviceContextValues.Cache | DeviceContextValues.LockWindowUpdate | DeviceContextValues.Window;
            var color = Color.FromArgb(224, 224, 224);
            var hdc = GetDCEx(handle, hrgnClip, (int)dwExFlags);
            try
            {
                using (var graphics = Graphics.FromHdc(hdc))
                {
                    var rectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                    using (var pen = new Pen(color, 1.0f))
                    {
                        graphics.DrawRectangle(pen, rectangle);
                    }
                }
            }
            finally
            {
                ReleaseDC(handle, hdc);
            }
        }

        /// <summary>
        /// A null designer is accepted here and leaves the buttons without zoom syncing, but
        /// SetZoomButtons reads the designer's Zoom, so it needs one.
        /// </summary>
        public ZoomPopupPanel(FlatDesigner reportDesigner)
        {
            this.InitializeComponent();
            _reportDesigner = reportDesigner;
            if (_reportDesigner != null)
                _reportDesigner.ZoomChanged += OnZoomChanged;
        }

        private void OnZoomChanged(object sender, EventArgs e)
        {
            foreach (var zoomButton in this.Controls.OfType<HoverButton>())
                zoomButton.Active = IsCurrentZoom(zoomButton.Text);
        }

        /// <summary>
        /// Strips spaces and percent signs and compares the number with the zoom factor as a
        /// percentage: "125%" gives 125, which matches a Zoom of 1.25. A label that fails to parse
        /// gives 0, which matches only a zero zoom.
        /// </summary>
        private bool IsCurrentZoom(string value)
        {
            int zoomValue;
            Int32.TryParse(value.Trim(new char[] { ' ', '%' }), out zoomValue);
            return zoomValue == _reportDesigner.Zoom * 100;
        }

        /// <summary>
        /// Creates buttons in list order, docks each to the top, and starts a button active if its
        /// label equals the current zoom.
        /// </summary>
        public void SetZoomButtons(List<string> zoomList)
        {
            foreach (var zoom in zoomList)
            {
                var zoomButton = new HoverButton();
                zoomButton.blockClick = true;
                zoomButton.Size = new Size(56, 23);
                zoomButton.Dock = DockStyle.Top;
                zoomButton.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 204);
                zoomButton.FlatAppearance.BorderSize = 0;
                zoomButton.ActiveColor = Color.FromArgb(175, 175, 175);
                zoomButton.Text = zoom;
                zoomButton.Active = IsCurrentZoom(zoom);

                zoomButton.Click += (_, e) =>
                {
                    // Only clicks that carry MouseEventArgs act, so a click raised without mouse
                    // data, such as from PerformClick, changes nothing.
                    if (e is MouseEventArgs)
                    {
                        _reportDesigner.ExecuteAction(DesignerAction.ZoomValue, zoom);
                        this.ClickAction?.Invoke(zoom);
                    }
                };
                this.Controls.Add(zoomButton);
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

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(241, 241, 241);
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Name = "ZoomPopupPanel";
            this.ResumeLayout(false);
        }
    }
}
