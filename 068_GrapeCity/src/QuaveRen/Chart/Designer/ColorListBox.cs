/*
 * A list box that draws each item itself as a colour swatch followed by the colour's name. Every
 * item must be a boxed Color, because drawing unboxes it without a type check. The ColorArray
 * setter replaces the whole list. The row height follows the font and is recalculated whenever the
 * font changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal class ColorListBox : System.Windows.Forms.ListBox
	{
		/// <summary>
		/// RECT_MARGIN is the gap between the row edge and the swatch outline; NAME_OFFSET is the
		/// horizontal room left for the swatch before the name.
		/// </summary>
		private const int RECT_MARGIN = 2;
		private const int NAME_OFFSET = 24;

		public ColorListBox()
		{
      DrawMode = DrawMode.OwnerDrawFixed;
      adjustItemHeight();
    }

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint (pe);
		}

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      bool selected = ((e.State & DrawItemState.Selected) > 0);
      // Index is -1 when there is no item to draw, for example in an empty list, and nothing is
      // painted then.
      if (e.Index != -1)
        DrawListBoxItem(e.Graphics, e.Bounds, e.Index, selected);
    }

    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged (e);
      adjustItemHeight();
    }

    private void adjustItemHeight()
    {
      // Rows get 4 px of padding above the font height; for example, a 13 px font gives 17 px
      // rows.
      ItemHeight = Font.Height + 4;
    }
    #region Public members
    public new System.Windows.Forms.ListBox.ObjectCollection Items
    {
      get { return base.Items; }
    }

    public object[] ColorArray
    {
      get
      {
        return null;
      }
      set
      {
        // Clearing first means that assigning null leaves the list empty.
        Items.Clear();
        if (value!=null)
          for (int i = 0; i < value.Length; i++)
          {
            object c = value[i];
            Items.Add(c);
          }
      }
    }
    #endregion
		#region Private methods for drawing
    protected void DrawListBoxItem(Graphics g, Rectangle bounds, int index, bool selected)
    {
      Rectangle itemBounds = bounds;
      if (index >= 0 && index < Items.Count)
      {
        if (selected)
          g.FillRectangle(SystemBrushes.Highlight, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
        else
          g.FillRectangle(SystemBrushes.Window, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
        // A non-Color item would throw InvalidCastException here.
        Color c = (Color)Items[index];
        using (Brush brush = new SolidBrush(c))
        {
          // The fill starts 3 px in and is 18 px wide, with a height of the row height minus 6.
          // The outline below starts 2 px in with width 19 and height minus 5, so it frames the
          // fill with a 1 px border; a 17 px row gives an 11 px fill inside a 12 px outline.
          g.FillRectangle(brush, bounds.Left + RECT_MARGIN + 1, bounds.Top + RECT_MARGIN + 1, 18, bounds.Height - 2 * RECT_MARGIN - 2);
        }
        g.DrawRectangle(Pens.Black, new Rectangle(bounds.Left + RECT_MARGIN, bounds.Top + RECT_MARGIN,
          19, bounds.Height - 2 * RECT_MARGIN - 1));
        // The name starts at 28 px, just right of the swatch, and uses the system menu font rather
        // than the list box font.
        g.DrawString(c.Name,
          SystemInformation.MenuFont,
          SystemBrushes.ControlText,
          new Point(itemBounds.Left + NAME_OFFSET + 2 * RECT_MARGIN, itemBounds.Top));
      }
    }
		#endregion

	}
}
