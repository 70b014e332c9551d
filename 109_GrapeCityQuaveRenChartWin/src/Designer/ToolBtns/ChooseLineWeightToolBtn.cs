/*
 * Toolbar combo box for choosing a line weight from 1 to 7 pixels. Each entry is drawn as a line
 * of that width in the dash style set through GdiDashStyle, followed by a localized pixel label.
 * The items are added only outside design time. Weight selects index n − 1 when set, and when read
 * it parses the selected item's text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart;
using System.ComponentModel.Design;
using System.Drawing.Imaging;

using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	sealed class ChooseLineWeightToolBtn : ToolStripComboBox
	{
		public const int MAX_WEIGHT = 7;
		
		private int weight = 1;
		private DashStyle gdiDashStyle;
		
		
		public ChooseLineWeightToolBtn() : base()
		{
		    // Owner drawing is what lets ComboBox_DrawItem paint the rows.
		    this.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
			if ( !DesignMode && LicenseManager.UsageMode != LicenseUsageMode.Designtime )
			{
				this.ComboBox.Items.AddRange(new object[] {1, 2, 3, 4, 5, 6, 7});
				this.SelectedIndex = 0;
			}
			this.ComboBox.DrawItem += ComboBox_DrawItem;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		
		
		
		private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			Rectangle rect = e.Bounds;
			System.Drawing.Graphics gr = e.Graphics;
			e.DrawBackground();
			if ( e.Index < 0 )
			{
				string s = string.Format(strings.WatermarkWatermark, new object[0]);
				gr.DrawString(s, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(rect.Left + 2, rect.Top));
			}
			else
			{
				// Measures the widest label, 7 plus the pixel suffix, so every row reserves the
				// same text column and all lines end at the same x position.
				int textWidth = (int)gr.MeasureString(7 + strings.DesignerPixel, SystemInformation.MenuFont).Width;
				int r = rect.Height / 2;
				
				// The pen width is e.Index + 1 because index 0 holds weight 1.
				using ( Pen pen = new Pen(SystemBrushes.ControlText, e.Index + 1) )
				{
					pen.DashStyle = GdiDashStyle;
					gr.DrawLine(pen, rect.Left + r, rect.Top + r, rect.Right - r - textWidth, rect.Top + r);
				}
				
				gr.DrawString(e.Index + 1 + strings.DesignerPixel,
				              SystemInformation.MenuFont,
				              SystemBrushes.ControlText,
				              new Point(rect.Right - textWidth + 4, rect.Top));
				e.DrawFocusRectangle();
			}
		}

		public DashStyle GdiDashStyle
		{
			get { return gdiDashStyle; }
			set { gdiDashStyle = value; }
		}
		
		public int Weight
		{
			get
			{
				if ( this.SelectedItem == null )
					return weight;
				return int.Parse(this.SelectedItem.ToString());
			}
			set
			{
				// Weight 0 gives index −1, which clears the selection, and the getter then returns
				// the stored 0. Values below 0 or above 7 throw before weight is stored.
				this.SelectedIndex = value - 1;
				weight = value;
			}
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			((Control)Parent).Focus();
		}
	}
}
