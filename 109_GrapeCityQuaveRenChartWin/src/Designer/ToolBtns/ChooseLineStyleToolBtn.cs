/*
 * Toolbar combo box for choosing a LineStyle, painting each entry as a sample line. Item 0 shows
 * localized text instead of a line, and later items hold LineStyle values that the shared
 * styleToDashStyleMap turns into GDI+ DashStyle values. LineStyle falls back to the last assigned
 * value while nothing is selected, and GdiDashStyle converts that result through the same map.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.ComponentModel.Design;
using System.Drawing.Imaging;

using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	class ChooseLineStyleToolBtn : ToolStripComboBox
	{
		private static Hashtable styleToDashStyleMap;
		LineStyle lineStyle;
		int lineWeight;
		private const int LINE_WEIGHT = 2;
		
		private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			Rectangle rect= e.Bounds;
			System.Drawing.Graphics gr = e.Graphics;
			if(e.Index >= 0)
			{
				e.DrawBackground();
				if (e.Index > 0 )
				{
					// r is half the row height, so the line sits on the row's vertical center and
					// is inset by r at both ends; a 16-pixel row gives r = 8.
					int r = rect.Height/2;
					using ( Pen pen = new Pen(SystemBrushes.ControlText, lineWeight) )
					{
						pen.DashStyle = (DashStyle)styleToDashStyleMap[lineStyleFromIndex(e.Index)];
						gr.DrawLine(pen, rect.Left + r, rect.Top + r, rect.Right - r , rect.Top + r);
					}
				}
				else
				{
					string s = string.Format(strings.WatermarkWatermark, new object[0]);
					gr.DrawString(s, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(rect.Left + 2, rect.Top));
				}
				e.DrawFocusRectangle();
			}
		}

		public LineStyle LineStyle
		{
			get
			{
				if ( this.SelectedItem == null )
					return lineStyle;
				return (LineStyle)this.SelectedItem;
			}
			set
			{
				this.SelectedItem = value;
				lineStyle = value;
			}
		}

		/// <summary>
		/// Write-only, and clamped to 1..7: 0 becomes 1 and 10 becomes 7.
		/// </summary>
		public int LineWeight { set { lineWeight = Math.Min(7, Math.Max(1, value)); } }

		public DashStyle GdiDashStyle
		{
			get { return (DashStyle)styleToDashStyleMap[LineStyle]; }
		}

		/// <summary>
		/// The base method is not called, so this item's DropDownClosed event is not raised from
		/// here.
		/// </summary>
		protected override void OnDropDownClosed(EventArgs e)
		{
            //Sets Focus to the ToolStrip
			((Control)Parent).Focus();
		}

		private LineStyle lineStyleFromIndex(int index)
		{
			// Returns LineStyle 0 when the hosted combo box is missing or the index is not
			// positive, so item 0 never maps to a style.
			if ( ComboBox == null || index <= 0 || index > ComboBox.Items.Count )
				return 0;
			return (LineStyle)ComboBox.Items[index];
		}
	}
}
