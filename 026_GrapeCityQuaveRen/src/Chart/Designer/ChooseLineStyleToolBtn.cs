/*
 * Owner-drawn toolbar combo box for choosing a line style, listing None first and drawing every
 * other entry as a sample line. At run time the constructor fills a static LineStyle-to-DashStyle
 * table that both the row painter and GdiDashStyle read. The table is shared by all instances and
 * left unfilled at design time.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class ChooseLineStyleToolBtn : System.Windows.Forms.ToolStripComboBox
	{
		private const int LINE_WEIGHT = 2;
		private LineStyle lineStyle;
		private int lineWeight = LINE_WEIGHT;
		private static Hashtable styleToDashStyleMap;

		public ChooseLineStyleToolBtn()
		{
			ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
			if (!DesignMode && LicenseManager.UsageMode != LicenseUsageMode.Designtime)
			{
				styleToDashStyleMap = new Hashtable();
				// None has no dash pattern of its own and is given Solid, so GdiDashStyle still
				// returns a valid pen style for it.
				styleToDashStyleMap[LineStyle.None] = DashStyle.Solid;
				styleToDashStyleMap[LineStyle.Solid] = DashStyle.Solid;
				styleToDashStyleMap[LineStyle.Dot] = DashStyle.Dot;
				styleToDashStyleMap[LineStyle.Dash] = DashStyle.Dash;
				styleToDashStyleMap[LineStyle.DashDot] = DashStyle.DashDot;
				styleToDashStyleMap[LineStyle.DashDotDot] = DashStyle.DashDotDot;

				ComboBox.DataSource = new LineStyle[] {LineStyle.None, LineStyle.Solid, LineStyle.Dash,
														LineStyle.DashDot, LineStyle.DashDotDot, LineStyle.Dot};
			}

			ComboBox.DrawItem += ComboBox_DrawItem;
			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			Rectangle rectangle = e.Bounds;
			System.Drawing.Graphics graphics = e.Graphics;

			if (e.Index != -1)
			{
				e.DrawBackground();
				// Row 0 is None and shows the localized none text instead of a line.
				if (e.Index > 0)
				{
					// The line is inset by half the row height on each side and drawn at
					// mid-height, e.g. a 16 px row gives a line from Left+8 to Right-8 at Top+8.
					int pos = rectangle.Height / 2;
					using (Pen pen = new Pen(SystemBrushes.ControlText, lineWeight))
					{
						pen.DashStyle = (DashStyle) styleToDashStyleMap[(LineStyle) lineStyleFromIndex(e.Index)];
						graphics.DrawLine(pen, rectangle.Left + pos, rectangle.Top + pos, rectangle.Right - pos, rectangle.Top + pos);
					}
				}
				else
				{
					string text = SR.GetString(SR.DropDownList_NoneListItem);
					graphics.DrawString(text, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(rectangle.Left + 2, rectangle.Top));
				}
				e.DrawFocusRectangle();
			}
		}

		public LineStyle LineStyle
		{
			get
			{
				// With nothing selected, the value last assigned through the setter is returned.
				if (this.SelectedItem == null)
					return lineStyle;
				else
					return (LineStyle) this.SelectedItem;
			}
			set
			{
				SelectedItem = value;
				lineStyle = value;
			}
		}

		public int LineWeight
		{
			// Clamped to 1 through ChooseLineWeightToolBtn.MAX_WEIGHT, e.g. 0 becomes 1 and 10
			// becomes 7.
			set { lineWeight = Math.Min(ChooseLineWeightToolBtn.MAX_WEIGHT, Math.Max(1, value)); }
		}

		public DashStyle GdiDashStyle
		{
			get { return (DashStyle) styleToDashStyleMap[LineStyle]; }
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			// Hands focus back to the containing tool strip once the list closes.
			this.Parent.Focus();
		}

		private LineStyle lineStyleFromIndex(int index)
		{
			if (ComboBox == null || index <= 0 || index > ComboBox.Items.Count)
				return LineStyle.None;
			else
				return (LineStyle) ComboBox.Items[index];
		}
	}
}
