/*
 * Draws a text box's single-pixel border in a color that follows its state. Gaining focus or the
 * mouse entering sets BorderColor to the theme's selected-text color. Losing focus or the mouse
 * leaving sets it back to the dark control color. Each change invalidates the control. WndProc
 * lets default handling process message 0xF first; then, while BorderStyle is FixedSingle, Draw
 * strokes the border through a Graphics taken from the window handle. The font, starting border
 * color and DPI-scaled height come from a ControlRendering built with an optional theme manager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    [ToolboxItem(false)]
    public class TextBoxEx : TextBox, ILayoutControl, ILayoutIndentable
    {
        private ControlRendering _controlRendering;
        /// <summary>
        /// Border color that Draw reads; it starts as the dark control color.
        /// </summary>
        private Color _borderColor;
        private TextBoxInfo _controlInfo;
        private int _indentions;
        private int cornerRadius;

        public TextBoxEx(IServiceProvider serviceProvider, IThemeManager themeManager=null)
        {
            cornerRadius = 5;
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, true);
            _controlRendering = new ControlRendering(serviceProvider, themeManager);
            _controlInfo = _controlRendering.ControlInfo(typeof(TextBoxEx)) as TextBoxInfo;
            BorderStyle = BorderStyle.FixedSingle;
            Font = _controlInfo.Font;
            _borderColor = _controlRendering.Colors.ControlDark;
            Height = _controlRendering.ScaleToCurrentDpiY(Height);
        }

        public Color BorderColor
        {
            // Can only be set from outside; setting it invalidates, so the next paint uses the new
            // color.
            private get { return _borderColor; }
            set
            {
                _borderColor = value;
                Invalidate();
            }
        }

        public ControlInfo ControlInfo
        {
            get { return _controlInfo; }
        }

        public int Indentions
        {
            get { return _indentions;}
            set { _indentions = value; }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            BorderColor = _controlRendering.Colors.SelectedText;
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            BorderColor = _controlRendering.Colors.ControlDark;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            BorderColor = _controlRendering.Colors.SelectedText;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            BorderColor = _controlRendering.Colors.ControlDark;
            Invalidate();
        }

        /// <summary>
        /// Any move or resize invalidates, so the border is redrawn at the new client size.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);
            Invalidate();
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0xF)
            {
                // Default handling paints first and the border is drawn afterwards, so it sits on
                // top of the text box's own painting.
                base.DefWndProc(ref m);
                if (this.BorderStyle == BorderStyle.FixedSingle)
                {
                    Draw();
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        private void Draw()
        {
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                // Width and height are reduced by one because DrawRectangle strokes one pixel
                // beyond the given size; a 100x20 client area gives a 99x19 rectangle lying on the
                // last pixels.
                var rect = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width - 1,
                    this.ClientRectangle.Height - 1);
                if (this.BorderStyle == BorderStyle.FixedSingle)
                {
                    using (Pen pen = new Pen(this.BorderColor))
                    {
                        g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                    }
                }
            }
        }
    }
}
