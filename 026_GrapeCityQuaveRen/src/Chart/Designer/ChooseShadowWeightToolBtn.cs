/*
 * Drop-down toolbar button for choosing a shadow offset from 0 to MAX_WEIGHT pixels. The
 * constructor hosts an owner-drawn DropDownListBox of eight rows, "0" to "7", and passes itself as
 * the list's IDropDownListHandler. DrawItem paints each row and Picked stores the chosen index in
 * the public ShadowWeight field. The face previews ShadowWeight as a rectangle shadowed along its
 * bottom and right edges, in colors set through the write-only sample properties.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class ChooseShadowWeightToolBtn : System.Windows.Forms.ToolStripDropDown, IDropDownListHandler, IOwnerDrawButton
	{
		private DropDownListBox control;
		public const int RECT_SIZE = 14;
		public const int MAX_WEIGHT = 7;
		public int ShadowWeight;
		private int sampleLineWeight = 1;
		private Color sampleRectColor = Color.Black, sampleShadowColor = Color.DarkGray, sampleBackColor = Color.White;

		public ChooseShadowWeightToolBtn()
		{
			control = new DropDownListBox(this);
			control.Visible = false;
			control.IntegralHeight = false;
			control.DrawMode = DrawMode.OwnerDrawFixed;
			control.ItemHeight = 23;
			control.Items.Clear();
			for (int i = 0; i <= ChooseShadowWeightToolBtn.MAX_WEIGHT; ++i)
				control.Items.Add(i.ToString());

			control.Size = new Size(130, control.Items.Count * control.ItemHeight + 4);
			var cthost = new ToolStripControlHost(control) { AutoSize = false, Size = new Size(130, control.Items.Count * control.ItemHeight + 4) };
			this.Items.Add(cthost);
		}

		public int SampleLineWeight
		{
			set { this.sampleLineWeight = value; }
		}

		public Color SampleShadowColor
		{
			set { this.sampleShadowColor = value; }
		}

		public Color SampleRectColor
		{
			set { this.sampleRectColor = value; }
		}

		internal DropDownListBox Control
		{
			get { return this.control; }
		}

		void IOwnerDrawButton.Draw(System.Drawing.Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - 12, bounds.Height);
			if (ShadowWeight >= 0)
			{
				int offset = ShadowWeight;

				// The sample is inset 2 px, keeps 7 more px free on the right, and shrinks in
				// height by the offset, so a shadow of up to 7 px stays inside the face.
				Rectangle rcMain = new Rectangle(bounds.Left + 2, bounds.Top + 2, bounds.Width - 7 - 4, bounds.Height - offset - 4);
				using (Pen pen = new Pen(sampleRectColor, 1))
				{
					if (hot)
						using (Brush brush = new SolidBrush(sampleBackColor))
							g.FillRectangle(brush, rcMain);

					g.DrawRectangle(pen, rcMain);
				}
				if (offset > 0)
					using (Pen pen = new Pen(this.sampleShadowColor, offset))
					{
						// Each shadow edge is a line as thick as the offset, centered offset/2 + 1
						// past the rectangle: for offset 3 the bottom bar runs from Left+3 to
						// Right+3 at Bottom+2, and the right bar from Top+3 to Bottom+4 at
						// Right+2.
						g.DrawLine(pen, rcMain.Left + offset, rcMain.Bottom + offset / 2 + 1, rcMain.Right + offset, rcMain.Bottom + offset / 2 + 1);
						g.DrawLine(pen, rcMain.Right + offset / 2 + 1, rcMain.Top + offset, rcMain.Right + offset / 2 + 1, rcMain.Bottom + offset + (offset <= 1 ? 0 : 1));
					}

				// The disabled hatch sits inside the ShadowWeight check, so it is painted only
				// when ShadowWeight is not negative.
				if (!enabled)
					DrawHelper.DrawDisabled(g, bounds);
			}
		}

		void IDropDownListHandler.DrawItem(System.Drawing.Graphics g, Rectangle bounds, int index, bool selected)
		{
			if (index == -1) return;
			if (control == null)
				return;
			using (Brush brush = new SolidBrush(selected ? SystemColors.Highlight : control.BackColor))
				g.FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width, bounds.Height);

			// Row 0 means no shadow and shows the localized none text.
			if (index > 0)
			{
				// make label align right
				SizeF sizeText = g.MeasureString(ChooseShadowWeightToolBtn.MAX_WEIGHT.ToString() + " px  -",
					SystemInformation.MenuFont);
				int textLength = (int) sizeText.Width;
				int _index = index;

				// The sample leaves room for the right-aligned label and is RECT_SIZE high minus
				// half the sample line weight, e.g. weight 3 gives 13 px.
				Rectangle rcMain = new Rectangle(bounds.Left + 4, bounds.Top + 2, bounds.Width - 7 - textLength - 4, ChooseShadowWeightToolBtn.RECT_SIZE - sampleLineWeight / 2);
				using (Pen pen = new Pen(this.sampleRectColor, sampleLineWeight))
				{
					g.FillRectangle(new SolidBrush(sampleBackColor), rcMain);
					g.DrawRectangle(pen, rcMain);
				}

				using (Pen pen = new Pen(this.sampleShadowColor, _index))
				{
					// The row index is the shadow width; the (sampleLineWeight + 1) / 2 terms push
					// the bars past the thicker outline, e.g. weight 3 adds 2 px.
					g.DrawLine(pen, rcMain.Left + _index, rcMain.Bottom + _index / 2 + (int) (sampleLineWeight + 1) / 2, rcMain.Right + _index + (sampleLineWeight - 1) / 2, rcMain.Bottom + _index / 2 + (sampleLineWeight + 1) / 2);
					g.DrawLine(pen, rcMain.Right + _index / 2 + (int) (1 + sampleLineWeight) / 2, rcMain.Top + _index, rcMain.Right + _index / 2 + (1 + sampleLineWeight) / 2, rcMain.Bottom + _index + (sampleLineWeight + 1) / 2 + (_index > 1 ? 0 : -1));

					g.DrawString(_index.ToString() + " px", SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Right - textLength + 4, bounds.Top + sampleLineWeight));
				}
			}
			else
			{
				string text = SR.GetString(SR.DropDownList_NoneListItem);
				g.DrawString(text, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Left + 2, bounds.Top));
			}
		}

		void IDropDownListHandler.Picked()
		{
			if (control != null)
				ShadowWeight = System.Math.Max(0, control.SelectedIndex);
		}
	}
}
