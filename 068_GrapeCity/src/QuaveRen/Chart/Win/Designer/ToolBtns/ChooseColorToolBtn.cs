/*
 * Toolbar drop-down for choosing a color. It hosts a ColorPicker, stores each color the picker
 * reports in Color, and paints that color as a swatch on the button face.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Support;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal class ChooseColorToolBtn : ToolStripDropDown, IButtonRenderer
	{
		public Color Color;
		private ColorPicker control = new ColorPicker();

		public ChooseColorToolBtn()
		{
			control.Size = new Size(208 , 228);
			control.Picked += colorPicker_Picked;

			Items.Add (new ToolStripControlHost(control) {AutoSize = false, Size = control.Size, Visible = false});
		}

		/// <summary>
		/// The swatch is inset 6 px on the left, 4 px on the top, 12 px on the right and 4 px on
		/// the bottom, so 40x22 bounds give a 22x14 swatch. The hosted picker is created hidden and
		/// becomes visible on the first draw.
		/// </summary>
		void IButtonRenderer.Draw(System.Drawing.Graphics g, Rectangle bounds, bool selected, bool pressed, bool enabled)
		{
			ToolStripItem d = Items[0];
			d.Visible = true;
			using (Brush br = new SolidBrush(Color))
				g.FillRectangle(br,
					new Rectangle(bounds.X + 6, bounds.Y + 4, bounds.Width - 18, bounds.Height - 8));

			if (! selected)
				HatchPainter.FillHatchBackground(g, bounds);
		}

		internal ColorPicker Control 
		{
			get {return control;}
		}

		private void colorPicker_Picked(object sender, PickedColorEventArgs e)
		{
			Color = e.PickedColor;
		}

	}


}
