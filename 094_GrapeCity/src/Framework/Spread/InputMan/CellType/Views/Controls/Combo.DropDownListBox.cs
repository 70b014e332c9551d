using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;

#if !GC_ONLY
using FarPoint.Win;
#endif

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal partial class Combo
    {
        internal class DropDownListBox : ListBox
        {
            private Combo _owner;

            public DropDownListBox(Combo owner)
            {
                SetStyle(ControlStyles.Selectable, false);
                _owner = owner;

                HighlightHoverItem = true;

                this.AutoSize = true;
            }

            protected override Size GetPreferredSize(Size proposedSize)
            {
                Size preferredSize = base.GetPreferredSize(proposedSize);
                Size minSize = _owner.InitalizingCombo ? _owner.Holder.Size : new Size(_owner.Width, this.ItemHeight);

                if (preferredSize.Width < minSize.Width)
                {
                    preferredSize.Width = minSize.Width;
                }
                if (preferredSize.Height < minSize.Height)
                {
                    preferredSize.Height = minSize.Height;
                }

                if (_owner.InitalizingCombo)
                {
                    return preferredSize;
                }

                Rectangle contentRect = new Rectangle(Point.Empty, preferredSize);
                Padding padding = (_owner.DroppedDownElement as NormalBorder).Padding;
                return Alignmentor.DeflateRectangle(contentRect, padding).Size;
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                _owner.PerformCloseUp(true);
                base.OnMouseUp(e);
            }
            
            protected override Size DefaultSize
            {
                get
                {
                    return new Size(116, this.ItemHeight);
                }
            }
        }
    }
}
