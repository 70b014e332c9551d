/*
 * Shows a text alignment choice in two ways: as a drop-down that hosts a TextAlignPicker, and as a
 * painted button icon made of two short lines placed by the current Alignment. Picking in the
 * picker updates the Alignment field, and the next Draw call paints the icon from that value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using IButtonPainter = GrapeCity.QuaveRen.Chart.Win.Support.IButtonRenderer;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	using Graphics = System.Drawing.Graphics;
    internal class TextAlignToolBtn : ToolStripDropDown, IButtonPainter
    {

        #region ====== 常量 ======
        const int CDROPDOWN_WIDTH = 12;
        #endregion

        #region ====== 字段 ======
        /// <summary>
        /// The only item added to Items, so Draw's Items[0] is this picker's host.
        /// </summary>
        private TextAlignPicker control = new TextAlignPicker();

        /// <summary>
        /// The constructor copies this value into the picker once; after that, only Picked writes
        /// it back.
        /// </summary>
        public Alignment Alignment = Alignment.Center;
        #endregion

        #region ====== 构造 ======
        public TextAlignToolBtn()
        {
            control.Alignment = Alignment;
            control.Size = new Size(100, 128);
            control.Picked += new EventHandler(pp_Picked);

            // The host starts hidden, and Draw is what makes it visible.
            Items.Add(new ToolStripControlHost(control)
            {
                AutoSize = false,
                Size = control.Size,
                Visible = false
            });
        }
        #endregion

        #region ====== 属性 ======
        internal TextAlignPicker Control
        {
            get { return this.control; }
        }

        #endregion

        #region ====== 方法 ======
        void IButtonPainter.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
        {
            ToolStripItem item = this.Items[0];
            item.Visible = true;
            // Leaves CDROPDOWN_WIDTH for the arrow. For example, bounds 40×20 gives r.Width 28 and
            // w 18, so Center gives x = 5 and Right gives x = 10.
            Rectangle r = new Rectangle(bounds.X, bounds.Y, bounds.Width - CDROPDOWN_WIDTH, bounds.Height);
            r.Offset(-1, 0);
            var w = 2 * r.Width / 3;
            var x = 0;
            var x2 = 0; var w2 = 0;
            switch (this.Alignment)
            {
                case Alignment.Center:
                case Alignment.Top:
                case Alignment.Bottom:
                    x = (r.Width - w) / 2;
                    break;
                case Alignment.Right:
                case Alignment.TopRight:
                case Alignment.BottomRight:
                    x = r.Width - w;
                    // The sign of w2 picks the edge of the second line that is shortened: negative
                    // shortens the left end, positive the right end, and zero (the centred cases)
                    // both ends.
                    w2 = -2;
                    break;
                default:
                    x = 0;
                    w2 = 2;
                    break;
            }

            // Bottom cases sit at Height−3 and middle cases at half that. Top cases keep x2 = 0.
            switch (this.Alignment)
            {
                case Alignment.Bottom:
                case Alignment.BottomLeft:
                case Alignment.BottomRight:
                    x2 = r.Height - 3;
                    break;
                case Alignment.Center:
                case Alignment.Left:
                case Alignment.Right:
                    x2 = (r.Height - 3) / 2;
                    break;
            }
            var p = r.Location;
            p.Offset(x, x2);
            var p2 = p;
            p2.Offset(w, 0);
            g.DrawLine(SystemPens.ControlText, p, p2);
            // The second line is drawn 2 pixels below the first and trimmed to show the alignment.
            p.Y += 2; p2.Y += 2;
            if (w2 >= 0) p2.X -= 2;
            if (w2 <= 0) p.X += 2;
            g.DrawLine(SystemPens.ControlText, p, p2);
            if (!enabled) HatchPainter.FillHatch(g, bounds);
        }
        #endregion

        #region ====== 事件 ======
        private void pp_Picked(object sender, EventArgs e)
        {
            var box = sender as TextAlignPicker;
            // A sender that is not a TextAlignPicker leaves Alignment unchanged.
            if (box == null) return;
            this.Alignment = box.Alignment;
        }
        #endregion
    }
}
