/*
 * Owner-drawn toolbar combo box for choosing a line weight from 1 to MAX_WEIGHT pixels; each row
 * draws a line of its own weight in the dash style last given to GdiDashStyle, next to a
 * right-aligned "n px" label.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal sealed class ChooseLineWeightToolBtn : System.Windows.Forms.ToolStripComboBox
	{
		public const int MAX_WEIGHT = 7;

		private DashStyle gdiDashStyle;
		private int weight = 1;

		public ChooseLineWeightToolBtn()
		{
			ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
			if (!DesignMode && LicenseManager.UsageMode != LicenseUsageMode.Designtime)
			{
				ComboBox.Items.AddRange(new object[] {
																  1,
																  2,
																  3,
																  4,
																  5,
																  6,
																  ChooseLineWeightToolBtn.MAX_WEIGHT});
				// The first entry, weight 1, starts selected.
				this.SelectedIndex = 0;
			}

			ComboBox.DrawItem += ComboBox_DrawItem;
			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			Rectangle rectangle = e.Bounds;
			System.Drawing.Graphics graphics = e.Graphics;
			e.DrawBackground();
			if (e.Index >= 0)
			{
				// make label align right
				SizeF sizeText = graphics.MeasureString(ChooseLineWeightToolBtn.MAX_WEIGHT.ToString() + " px  -",
					SystemInformation.MenuFont);
				// The width of the widest label is reserved on the right of every row, so all
				// lines end at the same point and the labels line up.
				int textLength = (int) sizeText.Width;
				int pos = rectangle.Height / 2;

				// Row index i holds weight i + 1, so the pen is as thick as the entry it shows.
				using (Pen pen = new Pen(SystemBrushes.ControlText, (float)(e.Index + 1)))
				{
					pen.DashStyle = this.GdiDashStyle;
					graphics.DrawLine(pen, rectangle.Left + pos, rectangle.Top + pos, rectangle.Right - pos - textLength, rectangle.Top + pos);
				}

				graphics.DrawString((e.Index + 1).ToString() + " px", SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(rectangle.Right - textLength + 4, rectangle.Top));

				e.DrawFocusRectangle();
			}
			else
			{
				// A negative index shows the localized none text.
				string text = SR.GetString(SR.DropDownList_NoneListItem);
				graphics.DrawString(text, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(rectangle.Left + 2, rectangle.Top));
			}
		}

		public DashStyle GdiDashStyle
		{
			get
			{
				return gdiDashStyle;
			}
			set
			{
				this.gdiDashStyle = value;
			}
		}

		public int Weight
		{
			get
			{
				if (this.SelectedItem == null)
					return weight;
				else
					return int.Parse(this.SelectedItem.ToString());
			}
			set
			{
				// Weight n selects index n - 1, e.g. 3 selects index 2; 0 sets index -1, clearing
				// the selection so the getter returns the stored 0.
				this.SelectedIndex = value - 1;
				weight = value;
			}
		}

		protected override void OnDropDownClosed(System.EventArgs e)
		{
			this.Parent.Focus();
		}
	}
}
