/*
 * Tab control that paints its own tab strip. OnPaint lets the base class paint, then paintTabs
 * clips to the area outside DisplayRectangle, fills it with the active frame color and outlines
 * the page area. It then draws each tab as a slanted polygon through DrawTab and GetTabPoints.
 * Unselected tabs are drawn first, right to left, and the selected tab last so that it overlaps
 * its neighbours. paintTabs stores the strip height in tabsHeight, which GetTabPoints and DrawTab
 * read, so their results only hold after it has run.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	[
    ToolboxItem(false)
	]
	internal class TabControlEx : TabControl
	{
		private Color inactiveColor = ColorScheme.NormalEndColor;
		private Color outlineColor = ColorScheme.BorderColor;
		private Color activeFrameColor = Color.AliceBlue;
		private Color inactiveFrameColor = ColorScheme.NormalStartColor;
		private Color textColor = Color.Black;
		private Font tabFont = DefaultFontFactory.DefaultTabsFont;
		/// <summary>
		/// Top of DisplayRectangle, used as the tab strip height; reset at the start of each
		/// paintTabs.
		/// </summary>
		private int tabsHeight;

		public TabControlEx()
			: base()
		{
			base.SetStyle(ControlStyles.DoubleBuffer, true);
			base.SetStyle(ControlStyles.UserPaint, true);
			base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new TabAppearance Appearance
		{
			get { return base.Appearance; }
			// Any assignment makes Appearance Buttons, whatever the value. Until the first
			// assignment, the base default stays.
			set 
			{ 
				if (base.Appearance != TabAppearance.Buttons)
				{
					base.Appearance = TabAppearance.Buttons;
				}
			}
		}

		#region Public Properties
		public Color TextColor
		{
			get { return textColor; }
			set
			{
				textColor = value;
				Invalidate();
			}
		}

		public Color InactiveColor
		{
			get { return inactiveColor; }
			set
			{
				inactiveColor = value;
				Invalidate();
			}
		}

		public Color OutlineColor
		{
			get { return outlineColor; }
			set
			{
				outlineColor = value;
				Invalidate();
			}
		}

		public Color ActiveFrameColor
		{
			get { return activeFrameColor; }
			set
			{
				activeFrameColor = value;
				Invalidate();
			}
		}

		public Color InactiveFrameColor
		{
			get { return inactiveFrameColor; }
			set
			{
				inactiveFrameColor = value;
				Invalidate();
			}
		}

		public Font TabFont
		{
			get { return tabFont; }
			set
			{
				tabFont = value;
				Invalidate();
			}
		}
		#endregion
    
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged (e);
			// Repaints so the newly selected tab is drawn last and in the active color.
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			// Any exception from paintTabs is swallowed, leaving whatever had been drawn so far.
			try
			{
				paintTabs(e.Graphics);
			}
			catch
			{}
		}

		internal void paintTabs (Graphics g)
		{
			tabsHeight = this.DisplayRectangle.Top;

			// Clipping to the control minus DisplayRectangle keeps the fill and the tabs off the
			// page area.
			Region r = new Region(new Rectangle(Point.Empty, Size));
			r.Exclude(this.DisplayRectangle);
			g.Clip = r;

			Rectangle tabControlRect = new Rectangle(Point.Empty, Size);
			using (Brush brush = new SolidBrush(activeFrameColor))
			{
				g.FillRectangle(brush, tabControlRect);
			}

			using (Pen outlinePen = new Pen(outlineColor))
			using (Pen activePen = new Pen(activeFrameColor))
			using (Pen inactivePen = new Pen(inactiveFrameColor))
			{
				// The page outline starts 2 pixels above the DisplayRectangle top, where the
				// bottoms of the tabs meet it.
				Rectangle rect = new Rectangle(2, this.DisplayRectangle.Top - 2, tabControlRect.Width - 5, tabControlRect.Height - this.DisplayRectangle.Top - 1);
				g.DrawRectangle(outlinePen, rect);

				Brush textBrush = new SolidBrush(textColor);
				// Counts down from TabCount-1 to 0, skipping the selected tab.
				for (int i = TabCount; i-- > 0;)
				{
					if (i != SelectedIndex)
					{
						DrawTab(g, i, TabFont, textBrush, outlinePen, inactivePen);
					}
				}

				rect.Inflate(-1, -1);

				g.DrawLine(activePen, rect.X, rect.Y, rect.Width, rect.Y);
				if (SelectedIndex >= 0)
				{
					DrawTab(g, SelectedIndex, TabFont, textBrush, outlinePen, activePen);
					Point[] points = GetTabPoints(SelectedIndex);
					// Covers the outline beneath the selected tab with the active color, so that
					// the tab appears open to the page.
					g.DrawLine(activePen, points[0].X + 1, points[0].Y - 2, points[3].X - 3, points[0].Y - 2);
				}
				textBrush.Dispose();
			}
		}

		protected Point[] GetTabPoints(int index)
		{
			Point[] points = new Point[4];
			Rectangle rect = base.GetTabRect(index);
			// Example: with tabsHeight 20 the margin is -5, so the top edge is rect.Width - 10
			// long and the right side slopes 18 pixels outward down to the strip bottom.
			int margin = -tabsHeight / 4;
			points[0] = new Point(rect.X, tabsHeight);
			points[1] = new Point(rect.X, 2);
			points[2] = new Point(rect.X + margin + rect.Width + margin, 2);
			points[3] = new Point(rect.X + margin + rect.Width + margin + tabsHeight - 2, tabsHeight);
			return points;
		}

		protected void DrawTab(Graphics g, int index, Font font, Brush textBrush, Pen blackPen, Pen whitePen)
		{
			TabPage page = TabPages[index];
			Point[] points = GetTabPoints(index);
			// The fill's left edge is shifted 2 pixels right. The points are then restored and the
			// bottom raised 2 pixels for the outline.
			points[0].X += 2;
			points[1].X += 2;

			using (Brush fillBrush = new SolidBrush(index == SelectedIndex ? activeFrameColor : inactiveColor))
			{
				g.FillPolygon(fillBrush, points);
			}

			points[0].X -= 2;
			points[1].X -= 2;
			points[0].Y -= 2;
			points[3].Y -= 2;
			points[3].X -= 2;

			// The frame pen (active for the selected tab, otherwise inactive) draws a highlight
			// one pixel inside the edges; the outline pen then draws the polygon.
			g.DrawLines(whitePen, new Point[] { new Point(points[0].X + 1, points[0].Y + 1), new Point(points[1].X + 1, points[1].Y + 1), new Point(points[2].X, points[2].Y + 1), new Point(points[3].X, points[3].Y + 1) });
			g.DrawPolygon(blackPen, points);

			Rectangle rect = GetTabRect(index);
			int m = -rect.Height / 4;
			// The text box uses the same quarter-height margin as GetTabPoints, but taken from the
			// tab rectangle's own height. It is widened by 9 and spans the strip height.
			rect = new Rectangle(rect.X + 4, 1, m + rect.Width + m + 9, tabsHeight);

			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Center;
			// Grayed text is drawn when either the control or the page is disabled.
			if (this.Enabled && TabPages[index].Enabled)
			{
				g.DrawString(page.Text, font, textBrush, rect, sf);
			}
			else
			{
				ControlPaint.DrawStringDisabled(g, page.Text, font, textColor, rect, sf);
			}
		}
	}
}
