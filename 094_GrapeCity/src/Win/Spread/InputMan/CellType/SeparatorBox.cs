using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A box drawing a separator mark between the input boxes (SeparatorBoxInfo's editing box): a
    /// filled rectangle or a line of SeparatorSize, placed by the box's ContentAlignment in the
    /// box's fore color. It takes no typing and no caret.
    /// </summary>
    public class SeparatorBox : CharBox
    {
        /// <summary>
        /// The mark drawn; the same values as the settings' SeparatorShape (SeparatorBoxInfo casts one to the other).
        /// </summary>
        public enum SeparatorShape
        {
            Line,
            Rectangle
        }

        private SeparatorShape _shape = SeparatorShape.Rectangle;
        private Size _separatorSize = DpiHelper.Scale(new Size(6, 3));

        /// <summary>
        /// Initializes a new instance of the <c>SeparatorBox</c> class with SeparatorBoxInfo's defaults.
        /// </summary>
        public SeparatorBox()
            : base(true, new Size(10, 17))
        {
        }

        public SeparatorShape Shape
        {
            get { return _shape; }
            set
            {
                if (!Enum.IsDefined(typeof(SeparatorShape), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(SeparatorShape));
                if (_shape != value)
                {
                    _shape = value;
                    OnPropertyChanged("SeparatorShape");
                }
            }
        }

        public Size SeparatorSize
        {
            get { return _separatorSize; }
            set
            {
                // As SeparatorBoxInfo: each side kept within 0..32767.
                value.Width = Math.Max(0, Math.Min(32767, value.Width));
                value.Height = Math.Max(0, Math.Min(32767, value.Height));
                if (_separatorSize != value)
                {
                    _separatorSize = value;
                    OnPropertyChanged("SeparatorSize");
                }
            }
        }

        internal void ResetSeparatorSize()
        {
            SeparatorSize = DpiHelper.Scale(new Size(6, 3));
        }

        internal override CharBoxView CreateInnerView()
        {
            return new SeparatorBoxView(this);
        }

        internal class SeparatorBoxView : CharBoxView
        {
            public SeparatorBoxView(SeparatorBox owner)
                : base(owner)
            {
            }

            public override Size GetPreferredSize(Size proposedSize)
            {
                Size separatorSize = ((SeparatorBox)_owner).SeparatorSize;
                return new Size(separatorSize.Width + Padding.Horizontal + Border.Left.LineWidth + Border.Right.LineWidth,
                    separatorSize.Height + Padding.Vertical + Border.Top.LineWidth + Border.Bottom.LineWidth);
            }

            internal override void PaintContent(System.Windows.Forms.PaintEventArgs e, Rectangle innerBounds)
            {
                if (!ComponentRender.IsValidBounds(innerBounds))
                    return;
                if (BackColor.A > 0)
                    ComponentRender.FillRectangle(e.Graphics, BackColor, innerBounds);
                SeparatorBox box = (SeparatorBox)_owner;
                Rectangle area = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.DeflateRectangle(innerBounds, Padding);
                Rectangle mark = new Rectangle(
                    GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(area.Size, box.SeparatorSize, box.ContentAlignment),
                    box.SeparatorSize);
                mark.Offset(area.Location);
                Color color = State == CharBoxState.Inactive && Editor != null ? Editor.DisabledForeColor : ForeColor;
                if (box.Shape == SeparatorShape.Rectangle)
                {
                    ComponentRender.FillRectangle(e.Graphics, color, mark);
                }
                else
                {
                    // A line as long as the separator is wide, across the middle of its height.
                    int y = mark.Top + mark.Height / 2;
                    using (Pen pen = new Pen(color))
                        e.Graphics.DrawLine(pen, mark.Left, y, mark.Right - 1, y);
                }
            }
        }
    }
}
