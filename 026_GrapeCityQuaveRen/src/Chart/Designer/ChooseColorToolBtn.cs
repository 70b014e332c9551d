/*
 * Drop-down toolbar button for picking a color: a ColorPicker hosted in the drop-down writes each
 * picked color into the public Color field, and the owner-drawn face paints that color as a
 * swatch.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class ChooseColorToolBtn : ToolStripDropDown, IOwnerDrawButton
	{
		public Color Color;
		private ColorPicker control = new ColorPicker();

		public ChooseColorToolBtn()
		{
			// The host takes this same fixed size, with AutoSize off, so the drop-down opens at
			// 208x228.
			control.Size = new Size(208, 228);
			control.Picked += new ColorChangeEventHandler(colorPicker_Picked);

			var cthost = new ToolStripControlHost(control) { AutoSize = false, Size = control.Size, Visible = false };
			this.Items.Add(cthost);
		}

		void IOwnerDrawButton.Draw(System.Drawing.Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			// The host is created hidden and only becomes visible once the face is painted.
			this.Items[0].Visible = true;
			using (Brush brush = new SolidBrush(this.Color))
				g.FillRectangle(brush, new Rectangle(bounds.X + 6, bounds.Y + 4, bounds.Width - 18, bounds.Height - 8));

			if (!enabled)
				DrawHelper.DrawDisabled(g, bounds);
		}

		internal ColorPicker Control
		{
			get { return this.control; }
		}

		private void colorPicker_Picked(object sender, ColorChangeArgs e)
		{
			this.Color = e.NewColor;
		}
	}
}
