/*
 * Owner-draw list box that shows each item, which must be a Color, as a framed colour swatch
 * followed by the colour's name. Item height follows the font: it is set in the constructor, when
 * the font changes, and again before each item is drawn. Setting ColorArray replaces the whole
 * item list, while its getter returns null, so it works only as an input.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal class ColorListBox : System.Windows.Forms.ListBox
	{
		private const int RECT_MARGIN = 2;
		private const int NAME_OFFSET = 24;

		public ColorListBox()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
			adjustItemHeight();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);
		}

		// Handler of the "OnDrawItem" event
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			bool selected = (e.State & DrawItemState.Selected) > 0;

			// correct current item height if font is changed
			adjustItemHeight();

			// Determine the color of the brush to draw each item based on the index of the item to draw.
			if (e.Index != -1)
				DrawListBoxItem( e.Graphics, e.Bounds, e.Index,selected);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			adjustItemHeight();
		}

		#region private void adjustItemHeight()
		private void adjustItemHeight()
		{
			// Example: a font height of 13 gives 17-pixel rows, which leaves RECT_MARGIN free
			// above and below the swatch.
			ItemHeight = Font.Height + RECT_MARGIN*2;
		}
		#endregion		

		public new ListBox.ObjectCollection Items
		{
			get{return base.Items;}
		}

		public object[] ColorArray
		{
			get{return null;}
			set
			{
				// The list is cleared even when value is null, so assigning null empties the list.
				Items.Clear();
				if(value!=null)
					for(int i=0;i<value.Length;i++)
					{
						object c=value[i];
						Items.Add(c);
					}
			}
		}

		protected void DrawListBoxItem(Graphics g, Rectangle bounds, int index, bool selected)
		{
			if(index<0 || index>=Items.Count)
				return;
			#region Highlight item
			if(selected)
				g.FillRectangle(SystemBrushes.Highlight,bounds.Left,bounds.Top, bounds.Width,bounds.Height);
			else
				g.FillRectangle(SystemBrushes.Window,bounds.Left,bounds.Top, bounds.Width,bounds.Height);
			#endregion
			// The cast throws InvalidCastException if an item is not a Color.
			Color color = (Color)Items[index];
			#region Draw Color Rectangle
			using(Brush brush = new SolidBrush(color))
				g.FillRectangle(brush,bounds.Left+RECT_MARGIN+1,bounds.Top+RECT_MARGIN+1,18,bounds.Height-RECT_MARGIN*2-2);
			g.DrawRectangle(Pens.Black,new Rectangle(bounds.Left+RECT_MARGIN,bounds.Top+RECT_MARGIN,19,bounds.Height-RECT_MARGIN*2-1));
			#endregion
			#region Draw color name
			// The name starts 28 pixels in, past the swatch frame, which ends at 21; it uses the
			// menu font rather than the control's Font.
			g.DrawString(color.Name,SystemInformation.MenuFont,SystemBrushes.ControlText,new Point(bounds.Left+NAME_OFFSET+4,bounds.Top));
			#endregion
		}
	}
}
