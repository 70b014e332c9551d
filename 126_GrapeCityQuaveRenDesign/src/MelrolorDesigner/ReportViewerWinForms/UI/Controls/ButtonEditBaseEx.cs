/*
 * An abstract edit control that keeps a button strip on one side, draws it after the base
 * painting, and tracks a pressed state from left mouse clicks. The button rectangle and content
 * rectangle both come from ControlRendering with the same flat flag, scaled width and alignment,
 * so they stay in step. Changing ButtonAlign calls SetPosTextBox and then repaints.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.MelrolorDesigner.ReportViewerWinForms.UI.Controls
{
	public abstract class ButtonEditBaseEx : EditBaseEx
	{
        private bool _isPressed;
        private ButtonAlign _buttonAlign;
        /// <summary>
        /// Width at 96 DPI; ButtonWidth scales it with ControlRendering.ScaleToCurrentDpiX on each
        /// read.
        /// </summary>
        private int _buttonWidthAt96Dpi = 16;

        protected ButtonEditBaseEx(IServiceProvider serviceProvider, IThemeManager themeManager = null) : base(serviceProvider, themeManager)
        {
            _buttonAlign = ButtonAlign.Right;
        }

        public Rectangle GetButtonRect(Rectangle bounds)
        {
            return ControlRendering.GetButtonRect(bounds, Flat, ButtonWidth, ButtonAlign);
        }

        protected Rectangle GetPaintRect()
        {
            // Shrinks by one pixel in each direction, e.g. a 100x20 client area gives (0, 0, 99,
            // 19).
            return new Rectangle(0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
        }

        protected override Rectangle GetContentRect()
        {
            return ControlRendering.GetContentRect(GetPaintRect(), Flat, ButtonWidth, ButtonAlign);
        }

        /// <summary>
        /// Cursor.Position is in screen coordinates, so it is converted to client coordinates
        /// before the hit test.
        /// </summary>
        protected bool IsMouseOverButton => GetButtonRect(ClientRectangle).Contains(PointToClient(Cursor.Position));

        public virtual ButtonAlign ButtonAlign
        {
            get => _buttonAlign;
            set
            {
                _buttonAlign = value;
                SetPosTextBox();
                Invalidate();
            }
        }

        public virtual int ButtonWidth => ControlRendering.ScaleToCurrentDpiX(_buttonWidthAt96Dpi);

        protected override void OnPaint(PaintEventArgs p)
        {
            base.OnPaint(p);

            var gr = p.Graphics;
            var btnRect = GetButtonRect(ClientRectangle);
            ControlRendering.DrawButton(gr, btnRect, null,
                _isPressed, Focused || IsMouseOver, IsMouseOverButton, Enabled || false, Flat, ControlRendering.Colors);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Bit test on the button flags: only a left press changes _isPressed, and it is set
            // only when the pointer is over the button.
            if (((int)e.Button & (int)MouseButtons.Left) > 0)
                _isPressed = IsMouseOverButton;
            // Focus and repaint happen for any button and any pointer position.
            Focus();
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (((int)e.Button & (int)MouseButtons.Left) > 0)
                _isPressed = false;

            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Only flat mode repaints on every move; otherwise the hover look of the button
            // updates at the next repaint.
            if (Flat)
                Invalidate();
        }
    }
}
