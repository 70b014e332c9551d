/*
 * Drop-down that lists every HatchStyle value as an owner-drawn entry and shows the chosen style
 * on its toolbar button face. The list box is hosted as the drop-down's only item. The button face
 * and each list entry are painted with a HatchBrush in the colours set through ForeColor and
 * BackColor. Picking an entry stores its style in HatchStyle, which later paints of the button
 * use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Internal;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal class PatternStyleToolBtn : ToolStripDropDown, IToolStripItemButtonRenderer, IDrawItemRenderer
	{
		public HatchStyle HatchStyle;

		private DropDownListBox control;
    	private const int LINE_WEIGHT = 2;
		private Color backColor = Color.Transparent;
		private Color foreColor = Color.Black;
    
		public PatternStyleToolBtn()
		{
			this.control = new DropDownListBox(this);
			this.control.Size = new Size(10, 180);
			this.control.Visible = false;
			this.control.BorderStyle = BorderStyle.None;
			this.control.DrawMode = DrawMode.OwnerDrawFixed;
			// Row height follows the menu font with a floor of 4 pixels, plus one, so the label
			// drawn at each row's top fits.
			this.control.ItemHeight = Math.Max(4, SystemInformation.MenuFont.Height) + 1;
			this.control.Items.Clear();
			this.control.Items.AddRange(EnumerationRenderer.GetEnumConstants(typeof(HatchStyle)));
			this.Items.Add(new ToolStripControlHost(this.control) { AutoSize = false, Size = new Size(130, 170) });
		}

		public Color BackColor
		{ 
			set 
			{
				this.backColor = value;
			} 
		}

		public Color ForeColor
		{ 
			set 
			{
				this.foreColor = value;
			} 
		}

		internal DropDownListBox Control
		{
			get
			{
				return this.control;
			}
		}

		void IToolStripItemButtonRenderer.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			// Leaves 12 pixels free on the right, then insets 3 pixels on each side for the
			// swatch; the disabled overlay grows back by 3 to cover the narrowed area.
			bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - 12, bounds.Height);
			bounds.Inflate(-3, -3);

			using (Brush b = new HatchBrush(HatchStyle, this.foreColor, this.backColor))
			{
				g.FillRectangle(b, bounds);
				g.DrawRectangle(SystemPens.ControlText, bounds);
			}

			if (!enabled)
			{
				bounds.Inflate(3, 3);
				HatchDisabled.DrawDisabled(g, bounds);
			}
		}

		void IDrawItemRenderer.DrawItem(Graphics g, Rectangle bounds, int index, bool selected)
		{
			if (this.control == null)
				return;

			// Index -1, meaning no item, paints nothing.
			if (index != -1)
			{
				using (Brush b = new SolidBrush(selected ? SystemColors.Highlight : this.control.BackColor))
				g.FillRectangle(b, bounds.Left, bounds.Top, bounds.Width, bounds.Height);

				EnumerationItem item = (EnumerationItem)this.control.Items[index];
				using (Brush b = new HatchBrush((HatchStyle)item.value, this.foreColor, this.backColor))
					{
					Rectangle r = bounds;
					// The swatch is a square as wide as the row is tall, inset by one pixel; the
					// label starts 2 pixels past it.
					r.Width = r.Height;
					r.Inflate(-1, -1);

					g.FillRectangle(b, r);
					}

				g.DrawString(item.text, SystemInformation.MenuFont, SystemBrushes.ControlText,
					new PointF(bounds.Left + bounds.Height + 2, bounds.Top));
			}
		}

    	void IDrawItemRenderer.Picked()
		{
			if (this.control != null)
				this.HatchStyle = this.hatchStyle(this.control.SelectedIndex);
		}

    	private HatchStyle hatchStyle(int index)
		{
			// A negative index, as when nothing is selected, or a missing list yields Cross.
			return (control != null && index >= 0 && index <= control.Items.Count)
										? (HatchStyle)((EnumerationItem)control.Items[index]).value 
										: HatchStyle.Cross;
		}
	}
}
