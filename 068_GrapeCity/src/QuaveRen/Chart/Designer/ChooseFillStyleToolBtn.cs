/*
 * Offers every BackdropStyle value in an owner-drawn list inside a drop-down, with a sample swatch
 * and a localized name on each row, and keeps the chosen style. The hosted DropDownListBox calls
 * back through IListDraw. DrawItem paints each row, and Picked stores the clicked entry in
 * FillStyle before the list box closes the drop-down. The IGmButton face shows the localized name
 * of the current FillStyle. SampleColor1 and SampleColor2 only take effect on swatches painted
 * after they are set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal class ChooseFillStyleToolBtn : ToolStripDropDown, IGmButton, IListDraw
	{
		DropDownListBox control;
		BackdropStyle fillStyle;
		Color sampleColor1 = Color.DarkBlue;
		Color sampleColor2 = Color.White;

		public ChooseFillStyleToolBtn()
		{
			this.control = new DropDownListBox(this);
			this.control.Visible = false;
			this.control.IntegralHeight = false;
			this.control.DrawMode = DrawMode.OwnerDrawFixed;
			// Row height follows the menu font plus 2 pixels, because DrawItem writes each label
			// in that same font.
			this.control.ItemHeight = SystemInformation.MenuFont.Height + 2;
			control.Items.Clear();
			foreach (BackdropStyle fs in Enum.GetValues(typeof(BackdropStyle)))
				control.Items.Add(new EnumWrapper(fs, typeof(BackdropStyle)));

			// The height fits every row plus 4 pixels, but the list box caps its own size at 130
			// by 150, so a longer list is clipped to that limit.
			control.Size = new Size(70, control.Items.Count * control.ItemHeight + 4);

			// AutoSize is off so the host keeps this explicit size, which is 20 pixels wider than
			// the list.
			this.Items.Add(new ToolStripControlHost(this.control) { AutoSize = false, Size = new Size(90, control.Items.Count*control.ItemHeight+4) });
		}
		
		public Color SampleColor1
		{
			set { sampleColor1 = value; }
		}

		public Color SampleColor2
		{
			set { sampleColor2 = value; }
		}

		public BackdropStyle FillStyle
		{
			get { return fillStyle; }
			set { fillStyle = value; }
		}

		internal DropDownListBox Control {
			get { return this.control; }
		}

		#region IGmButton Members

		void IGmButton.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			// Takes 12 pixels off the right edge, so the frame and the text stop short of that
			// strip.
			bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - 12, bounds.Height);
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Center;
			string s = EnumWrapper.GetLocalizedEnumName(this.FillStyle, typeof (BackdropStyle));
			if (enabled)
			{
				// Insets by one pixel for the frame, then by one more vertically so the text does
				// not touch it.
				bounds.Inflate(-1, -1);
				g.DrawRectangle(SystemPens.ControlLight, bounds);
				bounds.Inflate(0, -1);
				g.DrawString(s, this.Font, SystemBrushes.ControlText, bounds, sf);
			}
			else
				ControlPaint.DrawStringDisabled(g, s, this.Font, SystemColors.GrayText, bounds, sf);
		}

		#endregion

		#region IListDraw Members

		void IListDraw.DrawItem(Graphics g, Rectangle bounds, int index, bool selected)
		{
			// A negative index means there is no item to paint.
			if (index < 0)
				return;

			Color back = selected ? SystemColors.Highlight : control.BackColor;
			using (Brush bBack = new SolidBrush(back))
				g.FillRectangle(bBack, bounds.Left, bounds.Top, bounds.Width, bounds.Height);

			EnumWrapper ew = (EnumWrapper)control.Items[index];
			BackdropStyle bs = (BackdropStyle)ew.Item;
			Rectangle rect = bounds;
			// The swatch is 1.5 times the row height wide before the inset, so a 17-pixel row
			// gives 25 by 17, then 21 by 13 after shrinking 2 pixels on each side.
			rect.Width = rect.Height * 3 / 2;
			rect.Inflate(-2, -2);
			// Picture has no brush from createBrush, so a small red box overlapped by a blue
			// ellipse stands in as its swatch.
			if (bs == BackdropStyle.Picture)
			{
				Rectangle rp = new Rectangle(rect.X + 4, rect.Y + 1, 10, 7);
				using (Brush bRed = new SolidBrush(Color.Red))
					g.FillRectangle(bRed, rp);
				g.DrawRectangle(Pens.Black, rp);

				// Shifting and enlarging the second shape makes it overlap the lower right of the
				// red box.
				rp.Offset(2, 3);
				rp.Size = new Size(12, 9);
				using (Brush bBlue = new SolidBrush(Color.Blue))
					g.FillEllipse(bBlue, rp);
				g.DrawRectangle(SystemPens.ControlText, rect);
			}
			else
			{
				// createBrush returns null for styles it has no case for, so those rows get no
				// swatch and only their label.
				using (Brush brush = createBrush(rect, (BackdropStyle)bs))
				{
					if (brush != null)
					{
						g.FillRectangle(brush, rect);
						g.DrawRectangle(SystemPens.ControlText, rect);
					}
				}
			}
			// draw the string associated with the object being drawn
			// we need to offset the text rectangle by the x extent of the color swatch
			g.DrawString(ew.ToString(), SystemInformation.MenuFont, SystemBrushes.ControlText, (PointF)new Point(bounds.Left + rect.Width + 4, bounds.Top));
		}

		void IListDraw.Picked()
		{
			// Reads the list's current selection, so it has to run before the drop-down closes.
			if (control != null)
				fillStyle = fillStyleFromIndex(control.SelectedIndex);
		}

		#endregion


		/// <summary>
		/// A negative index, such as -1 when nothing is selected, falls back to Transparent.
		/// </summary>
		BackdropStyle fillStyleFromIndex(int index)
		{
			if (this.control != null && (index >= 0 && index <= this.control.Items.Count))
				return (BackdropStyle)((EnumWrapper)control.Items[index]).Item;
			else
				return BackdropStyle.Transparent;
		}

		/// <summary>
		/// Solid uses SampleColor1. Gradient runs horizontally from SampleColor1 to SampleColor2.
		/// Pattern draws SampleColor2 grid lines on a SampleColor1 background. Any other style gets
		/// null, and the caller disposes the brush.
		/// </summary>
		Brush createBrush(Rectangle rect, BackdropStyle fs)
		{
			Brush brush = null;
			switch (fs)
			{
				case BackdropStyle.Solid:
					brush = new SolidBrush(sampleColor1);
					break;
				case BackdropStyle.Gradient:
					brush = new LinearGradientBrush(rect, sampleColor1, sampleColor2, LinearGradientMode.Horizontal);
					break;
				case BackdropStyle.Pattern:
					brush = new HatchBrush(HatchStyle.SmallGrid, sampleColor2, sampleColor1);
					break;
			}
			return brush;
		}
	}
}
