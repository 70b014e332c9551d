/*
 * A list box that owner-draws each item as a colour swatch with a black border, followed by the
 * colour's name. Every item must be a Color, because the drawing code unboxes items directly. The
 * row height follows the font and is recalculated at construction and whenever the font changes.
 * ColorArray replaces the whole item list when set, and reading it yields null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    using System.Reflection;

    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal class ColorListBox : ListBox
    {
        #region Data

        /// <summary>
        /// Gap in pixels between a row's edge and the swatch border, counted in both the row height
        /// and the swatch geometry.
        /// </summary>
        private const int RECT_MARGIN = 2;
        /// <summary>
        /// Pixel offset of the name text; with the extra 4 the text starts at 28, clear of the
        /// border that ends at 21.
        /// </summary>
        private const int NAME_OFFSET = 24;
        
        #endregion

        #region Code

        #region Construction

        public ColorListBox()
        {
            // OwnerDrawFixed routes every row through OnDrawItem and gives all rows the single
            // ItemHeight.
            DrawMode = DrawMode.OwnerDrawFixed;
            adjustItemHeight();
        }

        #endregion

        #region Overrides

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            bool isSelected = ( (e.State & DrawItemState.Selected) > 0 );

            // Index is -1 when the control paints with no item, for example an empty list, so
            // nothing is drawn then.
            if (e.Index != -1)
                DrawListBoxItem(e.Graphics, e.Bounds, e.Index, isSelected);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            adjustItemHeight();
        }

        #endregion

        #region Handlers

        private void adjustItemHeight()
        {
            // For example, a font height of 13 gives 13 + 2*2 = 17-pixel rows.
            ItemHeight = Font.Height + 2 * RECT_MARGIN;
        }
        #endregion

        #endregion
        
        #region Public Members

        public ListBox.ObjectCollection Items
        {
            get { return base.Items; }
        }

        public object[] ColorArray
        {
            get { return null; }
            set
            {
                // Clearing first means that assigning null or an empty array leaves the list
                // empty.
                Items.Clear();
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        object o = value[i];
                        Items.Add(o);
                    }
                }
            }
        }
        protected void DrawListBoxItem(Graphics g, Rectangle bounds, int index, bool selected)
        {
            if (index >= 0 && index < Items.Count)
            {
                // background
                if (selected)
                    g.FillRectangle(SystemBrushes.Highlight, bounds.Left, bounds.Top,
                        bounds.Width, bounds.Height);
                else
                    g.FillRectangle(SystemBrushes.Window, bounds.Left, bounds.Top,
                        bounds.Width, bounds.Height);

                // An unboxing cast, so any item that is not a Color throws InvalidCastException
                // during painting.
                Color color = (Color)Items[index];

                // draw color sample
                using (Brush brush = new SolidBrush(color))
                    g.FillRectangle(brush, bounds.Left + RECT_MARGIN + 1, bounds.Top + RECT_MARGIN + 1,
                        18, bounds.Height - 2 * RECT_MARGIN - 2);

                // The border starts at the margin and is 19 wide, so the 18-wide fill drawn one
                // pixel further in lies inside it; with a 17-pixel row the fill covers rows 3 to
                // 13 and the border rows 2 to 14.
                g.DrawRectangle(System.Drawing.Pens.Black,
                    new Rectangle(bounds.Left + RECT_MARGIN, bounds.Top + RECT_MARGIN, 19,
                        bounds.Height - RECT_MARGIN * 2 - 1));
                
                // color name
                g.DrawString(color.Name, SystemInformation.MenuFont, SystemBrushes.ControlText,
                    new Point(bounds.Left + NAME_OFFSET + 4, bounds.Top));
            }
        }
        #endregion
    }
}
