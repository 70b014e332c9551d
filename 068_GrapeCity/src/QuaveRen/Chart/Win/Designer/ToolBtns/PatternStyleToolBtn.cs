/*
 * A drop-down that lets the user choose a GDI+ hatch style and shows the chosen one on a button.
 * The constructor fills an owner-drawn DropDownListBox with the entries that
 * UiHelpers.GetStaticIntFields returns for HatchStyle, each read back as a NamedValue, and hosts
 * it at 130x170. DrawItem paints each entry as a hatch swatch followed by its name, Picked stores
 * the selected entry in the HatchStyle field, and Draw fills the button face with that hatch in
 * the current foreground and background colours.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Drawing = System.Drawing;   // to resolve conflict between GraphicsPath
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using GrapeCity.QuaveRen.Chart.Win.Designer;
using GrapeCity.QuaveRen.Chart.Win.Support;


namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	////////////////// PatternStyleToolBtn ////////////////
	
	internal class PatternStyleToolBtn: ToolStripDropDown, IButtonRenderer, IOwnerDrawItem
	{
		DropDownListBox control;
		Color backColor = Color.Transparent;
		Color foreColor =  Color.Black;
		const int LINE_WEIGHT = 2;

		public PatternStyleToolBtn()
		{
			control = new DropDownListBox(this);
			
			control.Size = new System.Drawing.Size(10, 180);
			control.Visible = false;
			control.BorderStyle = BorderStyle.None;
			control.DrawMode = DrawMode.OwnerDrawFixed;
			// Each row follows the menu font height with a floor of 4, plus one pixel.
			control.ItemHeight = Math.Max(4, SystemInformation.MenuFont.Height) + 1;
			control.Items.Clear();

			// DrawItem and hatchStyle both cast these items to NamedValue and read Value as a
			// HatchStyle.
			control.Items.AddRange(UiHelpers.GetStaticIntFields(typeof(HatchStyle)));
			// AutoSize is off, so the host keeps this fixed size whatever the list's own size is.
			Items.Add(new ToolStripControlHost(control) { AutoSize = false, Size = new Size(130, 170) });
		}
		/// <summary>
		/// Write-only; used as the hatch background in Draw and DrawItem.
		/// </summary>
		public System.Drawing.Color BackColor
		{
			set
			{
				backColor = value;
			}
		}
		/// <summary>
		/// Write-only; used as the hatch foreground in Draw and DrawItem.
		/// </summary>
		public Color ForeColor
		{
			set
			{
				foreColor = value;
			}
		}
		void IButtonRenderer.Draw(System.Drawing.Graphics g, Rectangle r, bool isEnabled, bool isSelected, bool control)
		{
			int x = r.X;
			int y = r.Y;
			// Leaves the rightmost 12 pixels unpainted, then insets 3 on every side; a 40x22 rect
			// becomes a 22x16 swatch at (x+3, y+3).
			int width = r.Width - 12;
			int height = r.Height;
			
			r = new Rectangle(x, y, width, height);
			r.Inflate(-3, -3);
			using (Brush brush = new HatchBrush(HatchStyle, foreColor, backColor))
			{
				g.FillRectangle(brush, r);
				g.DrawRectangle(System.Drawing.SystemPens.ControlText, r);
			}
			// The disabled overlay covers the area before the 3-pixel inset.
			if (!isEnabled)
				HatchPainter.FillHatchBackground(g, Rectangle.Inflate(r, 3, 3));
		}

		internal DropDownListBox Control { get { return control; } }

		void IOwnerDrawItem.DrawItem(System.Drawing.Graphics g, Rectangle r, int index, bool isSelected)
		{
			if (control == null)
				return;
			// An index of -1 means there is no item to draw.
			if (index == -1)
				return;

			using (Brush brush = new SolidBrush(isSelected ? System.Drawing.SystemColors.Highlight : control.BackColor))
				g.FillRectangle(brush, r.Left, r.Top, r.Width, r.Height);
			NamedValue item = (NamedValue)control.Items[index];
			using (Brush sample = new HatchBrush((HatchStyle)item.Value, foreColor, backColor))
			{
				Rectangle sampleRect = r;
				// The swatch is a square as tall as the row, inset by one pixel, and the name
				// starts 2 pixels to its right.
				sampleRect.Width = sampleRect.Height;
				sampleRect.Inflate(-1, -1);
				g.FillRectangle(sample, sampleRect);
			}

			g.DrawString(item.Name, SystemInformation.MenuFont, SystemBrushes.ControlText,(PointF)new Point(r.Left + r.Height + 2, r.Top));
		}
		void IOwnerDrawItem.Picked()
		{
			if (control != null)
			{
				// Updates the field that Draw reads, so the button shows the pick the next time it
				// is painted.
				HatchStyle = hatchStyle(control.SelectedIndex);
			}
		}
		/// <summary>
		/// Holds default(HatchStyle) until a pick is made.
		/// </summary>
		public HatchStyle HatchStyle;
		
		private HatchStyle hatchStyle(int index)
		{
			if (control == null)
				return HatchStyle.Cross;
			// With no selection (index -1), Cross is returned.
			if (index < 0 || index > control.Items.Count)
				return HatchStyle.Cross;
			return (HatchStyle)((NamedValue)control.Items[index]).Value;
		}
	}	// class PatternStyleToolBtn
}
