/*
 * Drop-down toolbar button for choosing a gradient type. The constructor fills an owner-drawn
 * DropDownListBox with one localizable item per GradientType value and hosts it in the drop-down.
 * This object is passed to the list box as its IDropDownListHandler, so it paints each row through
 * DrawItem and records the choice in Picked. The face and every row preview their gradient with
 * the same createGradientBrush, which blends sampleColor1 into sampleColor2, so the sample colors
 * should be set before anything is painted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class ChooseGradientTypeToolBtn : System.Windows.Forms.ToolStripDropDown, IOwnerDrawButton, IDropDownListHandler
	{
		private DropDownListBox control;
		private GradientType gradientType = GradientType.Vertical;
		private Color sampleColor1 = Color.Black;
		private Color sampleColor2 = Color.White;

		public ChooseGradientTypeToolBtn()
		{
			control = new DropDownListBox(this);
			control.Visible = false;
			control.IntegralHeight = false;
			control.DrawMode = DrawMode.OwnerDrawFixed;
			// Rows are two pixels taller than the menu font that DrawItem uses for its labels.
			control.ItemHeight = SystemInformation.MenuFont.Height + 2;
			control.Items.Clear();
			foreach (GradientType dt in (GradientType[]) Enum.GetValues(typeof(GradientType)))
				control.Items.Add(new UiUtil.LocalizableListItem(dt, typeof(GradientType)));

			// Height fits every row plus 4 px, e.g. 6 items of 15 px would give 94; with
			// IntegralHeight off the size is kept as given.
			control.Size = new Size(130, control.Items.Count * control.ItemHeight + 4);
			var cthost = new ToolStripControlHost(control) { AutoSize = false, Size = new Size(130, control.Items.Count * control.ItemHeight + 4) };
			this.Items.Add(cthost);
		}

		public Color SampleColor1
		{
			set { this.sampleColor1 = value; }
		}

		public Color SampleColor2
		{
			set { this.sampleColor2 = value; }
		}

		public GradientType GradientType
		{
			get { return this.gradientType; }
			set { this.gradientType = value; }
		}

		internal DropDownListBox Control
		{
			get { return this.control; }
		}

		void IOwnerDrawButton.Draw(System.Drawing.Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			// Leaves the right 12 px unpainted and insets the swatch 3 px per side, e.g. bounds
			// 40x22 give a 22x16 swatch at (3,3).
			Rectangle rect = new Rectangle(bounds.X, bounds.Y, bounds.Width - 12, bounds.Height);
			rect.Inflate(-3, -3);
			// createGradientBrush returns null for any type it has no case for; using accepts
			// null, and the fill and outline are then skipped.
			using (Brush brush = createGradientBrush(rect, this.gradientType))
				if (brush != null)
				{
					g.FillRectangle(brush, rect);
					g.DrawRectangle(SystemPens.ControlText, rect);
				}

			if (!enabled)
				DrawHelper.DrawDisabled(g, bounds);
		}

		void IDropDownListHandler.DrawItem(System.Drawing.Graphics g, Rectangle bounds, int index, bool selected)
		{
			if (index < 0) return;
			if (control == null)
				return;
			using (Brush brush = new SolidBrush(selected ? SystemColors.Highlight : control.BackColor))
				g.FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width, bounds.Height);

			UiUtil.LocalizableListItem item = (UiUtil.LocalizableListItem)control.Items[index];
			GradientType dt = (GradientType) item.Item;

			Rectangle rect = bounds;
			// The preview is 1.5 times as wide as the row is high, e.g. a 17 px row gives 25 px,
			// then 21x13 after the 2 px inset, and the label starts at that width plus 4, here 25
			// px from the row's left.
			rect.Width = rect.Height * 3 / 2;
			rect.Inflate(-2, -2);
			using (Brush brush = createGradientBrush(rect, dt))
				if (brush != null)
				{
					g.FillRectangle(brush, rect);
					g.DrawRectangle(SystemPens.ControlText, rect);
				}
			g.DrawString(item.ToString(), SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Left + rect.Width + 4, bounds.Top));
		}

		void IDropDownListHandler.Picked()
		{
			// A negative SelectedIndex, meaning nothing is selected, falls back to Vertical
			// through gradientTypeFromIndex.
			if (control != null)
				gradientType = gradientTypeFromIndex(control.SelectedIndex);
		}

		private GradientType gradientTypeFromIndex(int index)
		{
			if (control == null || index < 0 || index > control.Items.Count)
				return GradientType.Vertical;
			else
				return (GradientType) ((UiUtil.LocalizableListItem) control.Items[index]).Item;
		}

		private Brush createGradientBrush(Rectangle rect, GradientType dt)
		{
			Brush resultBrush = null;
			switch (dt)
			{
				case GradientType.DiagonalUp:
					resultBrush = new LinearGradientBrush(rect, sampleColor1, sampleColor2, LinearGradientMode.BackwardDiagonal);
					break;
				case GradientType.DiagonalDown:
					resultBrush = new LinearGradientBrush(rect, sampleColor1, sampleColor2, LinearGradientMode.ForwardDiagonal);
					break;
				case GradientType.FromCenter:
				case GradientType.FromCorner:
					// The circle's diameter is the rectangle's diagonal and it is centered on the
					// rectangle, so it covers all four corners, e.g. 30x20 gives about 36.1; the
					// center uses integer halves.
					float diameter = (float) System.Math.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height);
					GraphicsPath path = new GraphicsPath();
					PointF center = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);

					path.AddEllipse(center.X - diameter / 2, center.Y - diameter / 2, diameter, diameter);
					PathGradientBrush brush = new PathGradientBrush(path);
					brush.CenterPoint = center;
					// FromCenter runs from sampleColor1 in the middle to sampleColor2 at the edge;
					// FromCorner swaps the two.
					brush.CenterColor = (GradientType.FromCenter == dt) ? this.sampleColor1 : sampleColor2;
					brush.SurroundColors = new Color[] {(GradientType.FromCenter == dt) ? sampleColor2 : sampleColor1};
					resultBrush = brush;
					break;
				case GradientType.Horizontal:
					resultBrush = new LinearGradientBrush(rect, sampleColor1, sampleColor2, LinearGradientMode.Horizontal);
					break;
				case GradientType.Vertical:
					resultBrush = new LinearGradientBrush(rect, sampleColor1, sampleColor2, LinearGradientMode.Vertical);
					break;
			}
			return resultBrush;
		}
	}
}
