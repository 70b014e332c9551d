/*
 * Owner-drawn combo box for picking a chart line style. Each entry is drawn as a sample line in
 * the matching GDI+ dash style at the current weight, except the first entry, which is drawn as
 * text. LineStyle reads the selection and falls back to the last assigned value when nothing is
 * selected. GdiDashStyle converts that style through the shared map.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal class ChooseLineStyleToolBtn : ToolStripComboBox
	{
		/// <summary>
		/// Shared by all instances and rebuilt by each runtime constructor. None maps to Solid.
		/// </summary>
		private static Hashtable styleToDashStyleMap;
		private const int LINE_WEIGHT = 2;
		private LineStyle lineStyle;
		private int lineWeight = LINE_WEIGHT;

		public ChooseLineStyleToolBtn()
		{
			ComboBox.DrawMode = DrawMode.OwnerDrawFixed;

			// At design time neither the map nor the item list is set, so the list stays empty.
			if (! DesignMode && System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
			{
				styleToDashStyleMap = new Hashtable();
				styleToDashStyleMap[LineStyle.None]        = DashStyle.Solid;
				styleToDashStyleMap[LineStyle.Solid]       = DashStyle.Solid;
				styleToDashStyleMap[LineStyle.Dot]         = DashStyle.Dot;
				styleToDashStyleMap[LineStyle.Dash]        = DashStyle.Dash;
				styleToDashStyleMap[LineStyle.DashDot]     = DashStyle.DashDot;
				styleToDashStyleMap[LineStyle.DashDotDot]  = DashStyle.DashDotDot;
				
				ComboBox.DataSource = new LineStyle[]{LineStyle.None, LineStyle.Solid,
														 LineStyle.Dash, LineStyle.DashDot,
														 LineStyle.DashDotDot, LineStyle.Dot};
			}
			ComboBox.DrawItem += ComboBox_DrawItem;

			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			Rectangle r = e.Bounds;
			System.Drawing.Graphics g = e.Graphics;

			if (e.Index != -1)
			{
				e.DrawBackground();

				// Index 0 holds LineStyle.None in the DataSource order, so it gets a text label
				// instead of a line.
				if (e.Index > 0)
				{
					// Half the item height serves as both the horizontal inset and the vertical
					// centre. For example, a height of 16 draws from Left+8 to Right-8 at Top+8.
					int OFFSET = r.Height / 2;

					using (Pen p = new Pen(SystemBrushes.ControlText, lineWeight))
					{
						p.DashStyle = (DashStyle) styleToDashStyleMap[lineStyleFromIndex(e.Index)];
						g.DrawLine(p, r.Left + OFFSET, r.Top + OFFSET, r.Right - OFFSET, r.Top + OFFSET);
					}
				}
				else
				{
					string s = string.Format(Chart.Win.Globalization.strings.bbas);
					g.DrawString(s, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(r.Left + 2, r.Top));
				}
				e.DrawFocusRectangle();
			}
		}
        
		public LineStyle LineStyle 
		{
			get 
			{
				if (SelectedItem == null)
					return lineStyle;
				else
					return (LineStyle) SelectedItem;
			}
			set 
			{
				SelectedItem = value;
				// The field is kept as the fallback for when SelectedItem is null.
				lineStyle = value;
			}
		}

		public int LineWeight 
		{
			set
			{
                // Clamped to the range 1 to the weight button's MAX_WEIGHT, so 0 becomes 1 and 9
                // becomes 7. The change only affects samples drawn afterwards.
                lineWeight = Math.Min(ChooseLineWeightToolBtn.MAX_WEIGHT, Math.Max(1, value));
            }
		}

		public DashStyle GdiDashStyle
		{
			get 
			{
				return (DashStyle) styleToDashStyleMap[LineStyle];
			}
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			// Returns focus to the owning tool strip once the list closes.
			Parent.Focus();
		}

		private LineStyle lineStyleFromIndex(int index)
		{
			if ((ComboBox == null) || (index <= 0) || (index > ComboBox.Items.Count))
				return LineStyle.None;
			else
				return (LineStyle) ComboBox.Items[index];
		}
	}
}
