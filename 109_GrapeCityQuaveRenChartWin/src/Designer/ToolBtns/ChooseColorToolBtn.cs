/*
 * A drop-down hosting a color picker: each pick stores its color in the Color field, and when
 * painted as a button it fills a swatch of that color, hatched over when disabled.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal class ChooseColorToolBtn : ToolStripDropDown, IButtonPainter
	{
		internal ColorPicker Control
		{
			get
			{
				return this.control;
			}
		}

		public ChooseColorToolBtn()
		{
			this.control.Size = new Size(208, 228);
			this.control.Picked += this.colorPicker_Picked;
			// The host item starts hidden and is made visible by the first Draw call.
			this.Items.Add(new ToolStripControlHost(this.control)
			{
				AutoSize = false,
				Size = this.control.Size,
				Visible = false
			});
		}

		void IButtonPainter.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			ToolStripItem toolStripItem = this.Items[0];
			toolStripItem.Visible = true;
			using (Brush brush = new SolidBrush(this.Color))
			{
				// The swatch is inset 6 left, 16 right and 4 top and bottom, so a 40×22 button
				// gives an 18×14 swatch.
				g.FillRectangle(brush, new Rectangle(bounds.X + 6, bounds.Y + 4, bounds.Width - 22, bounds.Height - 8));
			}
			if (!enabled)
			{
				HatchPainter.FillHatch(g, bounds);
			}
		}

		private void colorPicker_Picked(object sender, ColorEventArgs e)
		{
			this.Color = e.Color;
		}

		private ColorPicker control = new ColorPicker();

		public Color Color;
	}
}
