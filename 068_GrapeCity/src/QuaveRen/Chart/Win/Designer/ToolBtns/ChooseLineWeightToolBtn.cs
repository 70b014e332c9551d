/*
 * Owner-drawn combo box listing weights 1 to 7. Each weight is shown as a sample line of that
 * pixel width in the current GdiDashStyle, followed by a text label. Weight parses the selected
 * item and falls back to the last assigned value when nothing is selected.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal sealed class ChooseLineWeightToolBtn : ToolStripComboBox
	{
		public const int MAX_WEIGHT = 7;
		private DashStyle gdiDashStyle = DashStyle.Solid;
		private int weight = 1;

		public ChooseLineWeightToolBtn()
		{
			ComboBox.DrawMode = DrawMode.OwnerDrawFixed;

			if (! DesignMode && System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
			{
				ComboBox.Items.AddRange(new object[] {1, 2, 3, 4, 5, 6, 7});
				SelectedIndex = 0;
			}
			ComboBox.DrawItem += ComboBox_DrawItem;

			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();

			// in case not initialized
			if (e.Index < 0)
			{
				string s = string.Format(Chart.Win.Globalization.strings.bbas);
				e.Graphics.DrawString(s, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(e.Bounds.Left + 2, e.Bounds.Top));
				return;
			}

			Rectangle r = e.Bounds;
			System.Drawing.Graphics g = e.Graphics;

			// calculate offsets
			SizeF sf = g.MeasureString(MAX_WEIGHT.ToString() + Chart.Win.Support.ResourceLookup.LookupValue(90989), SystemInformation.MenuFont);
			int SIZE_OFFSET = (int)sf.Width;
			int LINE_OFFSET = r.Height / 2;

			//	draw a line
			using (Pen p = new Pen(SystemBrushes.ControlText, e.Index + 1))
			{
				p.DashStyle = GdiDashStyle;
				g.DrawLine(p, r.Left + LINE_OFFSET, r.Top + LINE_OFFSET, r.Right - LINE_OFFSET - SIZE_OFFSET, r.Top + LINE_OFFSET);
			}

			// draw string
			g.DrawString((e.Index + 1).ToString() + Chart.Win.Support.ResourceLookup.LookupValue(90900), SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(r.Right - SIZE_OFFSET + 4, r.Top));

			// Draw the focus rectangle around the entire item if we need to.
			e.DrawFocusRectangle();
		}

        
		/// <summary>
		/// Dash style used for every sample line; setting it only changes later redraws.
		/// </summary>
		public DashStyle GdiDashStyle 
		{
			get { return gdiDashStyle; } 
			set { gdiDashStyle = value; }
		}
		
		public int Weight
		{
			get
			{
				if (SelectedItem == null)
					return weight;
				else
					return int.Parse(SelectedItem.ToString());
			}
			set
			{
                // Weight w selects index w-1. A weight of 0 gives index -1, which clears the
                // selection, so the getter then returns the stored field.
                SelectedIndex = value - 1;
				weight = value;
			}
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			Parent.Focus();
		}
	}
}
