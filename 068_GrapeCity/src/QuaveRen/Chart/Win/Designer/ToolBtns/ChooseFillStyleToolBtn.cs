/*
 * Lets the user pick a backdrop fill style from a drop-down list of every BackdropStyle value,
 * each row shown with a colored swatch. The constructor fills an owner-drawn list box that is
 * hosted in this drop-down. DrawItem paints the list rows. Picked copies the selection into
 * FillStyle. The button face (IButtonRenderer.Draw) shows the current style as text. The swatch
 * colors come from SampleColor1 and SampleColor2 and are used only when brushes are built for list
 * rows.
 */
using GrapeCity.QuaveRen.Chart.Win.Support;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GT = GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	/// <summary>
	/// Choose backdrop (surface) style tool button.
	/// </summary>
	internal class ChooseFillStyleToolBtn : ToolStripDropDown, IButtonRenderer, IOwnerDrawItem
	{
		/// <summary>
		/// List shown in the drop-down; DrawItem paints its rows and Picked reads its selection
		/// back.
		/// </summary>
		private DropDownListBox control;
		private GT.BackdropStyle fillStyle;
		/// <summary>
		/// Colors used only by createBrush: Solid uses the first, Gradient runs from the first to
		/// the second, and Pattern draws the second as grid lines on the first.
		/// </summary>
		private Color sampleColor1 = Color.DarkBlue, sampleColor2 = Color.White;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChooseFillStyleToolBtn"/> class.
		/// </summary>
		public ChooseFillStyleToolBtn()
		{
			control = new DropDownListBox(this);
			control.Visible = false;
			control.IntegralHeight = false;
			control.DrawMode = DrawMode.OwnerDrawFixed;
			// Rows are two pixels taller than the menu font, so a 15-pixel font gives 17-pixel
			// rows.
			control.ItemHeight = SystemInformation.MenuFont.Height + 2;
			control.Items.Clear();
            foreach(GT.BackdropStyle _fillStyle in Enum.GetValues(typeof(GT.BackdropStyle)))
            {
                // Each enum value is wrapped so the row text comes from the wrapper's ToString,
                // while DrawItem and fillStyleFromIndex cast its Value back to the enum.
                control.Items.Add(new UiHelpers.TypedValueWrapper(_fillStyle, typeof(GT.BackdropStyle)));
            }
            // The height fits every row plus 4 pixels.
            control.Size = new Size(70, control.Items.Count * control.ItemHeight + 4);

			// AutoSize is off, so the host keeps the size set here: 90 pixels wide and as tall as
			// the list.
			this.Items.Add(new ToolStripControlHost(control)
			{
				AutoSize = false,
				Size = new Size(90, control.Items.Count * control.ItemHeight + 4)
			});
		}

		public Color SampleColor1
		{
			set { sampleColor1 = value; }
		}

		public Color SampleColor2
		{
			set { sampleColor2 = value; }
		}

		public GT.BackdropStyle FillStyle
		{
			get { return fillStyle; }
			set { fillStyle = value; }
		}

		internal DropDownListBox Control
		{
			get { return control; }
		}

		#region IButtonRenderer

		void IButtonRenderer.Draw(System.Drawing.Graphics g, Rectangle bounds, bool enabled, bool selected, bool down)
		{
			// Only the left part is painted; the rightmost 12 pixels of the button are left
			// untouched.
			bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - 12, bounds.Height);
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Center;
			string text = UiHelpers.TypedValueWrapper.FormatValue(FillStyle, typeof(GT.BackdropStyle));

			// When enabled, a light border is drawn one pixel in and the text goes one pixel
			// further in vertically. When disabled, only the grayed text is drawn, in the full
			// trimmed bounds.
			if(enabled)
			{
				bounds.Inflate(-1, -1);
				g.DrawRectangle(SystemPens.ControlLight, bounds);
				bounds.Inflate(0, -1);
				g.DrawString(
					text,
					Font,
					SystemBrushes.ControlText,
					bounds,
					sf);
			}
			else
			{
				ControlPaint.DrawStringDisabled(
					g,
					text,
					Font,
					SystemColors.GrayText,
					bounds,
					sf);
			}
		}

		void IOwnerDrawItem.DrawItem(System.Drawing.Graphics g, Rectangle bounds, int index, bool selected)
		{
			// A negative index carries no item, so nothing is painted.
			if(index < 0)
				return;
			using(Brush backBrush = new SolidBrush(selected ? SystemColors.Highlight : control.BackColor))
			{
				g.FillRectangle(backBrush, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
			}

			// Draw sample style
            object o = control.Items[index];
            UiHelpers.TypedValueWrapper eItem = (UiHelpers.TypedValueWrapper)o;
			GT.BackdropStyle fs = (GT.BackdropStyle)eItem.Value;

			Rectangle r = bounds;
			// The swatch is 1.5 times the row height wide, then inset 2 pixels: a 17-pixel row
			// gives 25 wide, then 21 by 13.
			r.Width = r.Height * 3 / 2;
			r.Inflate(-2, -2);
			// Picture has no brush, so a small icon stands in: a red rectangle, with a blue
			// ellipse shifted down and right over it.
			if(fs == GT.BackdropStyle.Picture)
			{
				Rectangle pict = new Rectangle(r.X + 4, r.Y + 1, 10, 7);
				using(Brush redBrush = new SolidBrush(Color.Red))
				{
					g.FillRectangle(redBrush, pict);
				}
				g.DrawRectangle(Pens.Black, pict);
				pict.Offset(2, 3);
				pict.Size = new Size(12, 9);
				using(Brush blueBrush = new SolidBrush(Color.Blue))
				{
					g.FillEllipse(blueBrush, pict);
				}
				g.DrawRectangle(SystemPens.ControlText, r);
			}
			else
			{
                using (Brush brush = createBrush(r, fs))
                {
                    // createBrush returns null for styles it has no case for, such as Transparent,
                    // and those rows get no swatch.
                    if (brush != null)
                    {
                        g.FillRectangle(brush, r);
                        g.DrawRectangle(SystemPens.ControlText, r);
                    }
                }
            }

			// The label starts 4 pixels past the inset swatch width, measured from the row's left
			// edge.
			g.DrawString(
				eItem.ToString(),
				SystemInformation.MenuFont,
				SystemBrushes.ControlText,
				new PointF(bounds.Left + r.Width + 4, bounds.Top));
		}

		void IOwnerDrawItem.Picked()
		{
			// The selection becomes FillStyle, which the button face then shows.
			if(control != null)
				fillStyle = fillStyleFromIndex(control.SelectedIndex);
		}

		#endregion IButtonRenderer

		#region Private methods

		private GT.BackdropStyle fillStyleFromIndex(int index)
		{
			// A negative index falls back to Transparent.
			if(control == null || index < 0 || index > control.Items.Count)
				return GT.BackdropStyle.Transparent;
			else
				return (GT.BackdropStyle)(((UiHelpers.TypedValueWrapper)(control.Items[index])).Value);
		}

		/// <summary>
		/// Returns a new brush that the caller disposes, or null when the style has no case.
		/// </summary>
		private Brush createBrush(Rectangle rect, GT.BackdropStyle fs)
		{
			Brush brush = null;
			switch(fs)
			{
				case GT.BackdropStyle.Solid:
					brush = new SolidBrush(sampleColor1);
					break;
				case GT.BackdropStyle.Gradient:
					brush = new LinearGradientBrush(rect, sampleColor1, sampleColor2,
						LinearGradientMode.Horizontal);
					break;
				case GT.BackdropStyle.Pattern:
					brush = new HatchBrush(HatchStyle.SmallGrid, sampleColor2,
						sampleColor1);
					break;
			}
			return brush;
		}
		#endregion Private methods
	}
}
