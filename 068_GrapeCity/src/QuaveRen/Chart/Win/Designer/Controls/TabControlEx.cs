/*
 * A tab control that paints its own tab strip: tabs drawn as slanted shapes with settable fill,
 * outline, frame and text colors, over a background in the active frame color. Each color setter
 * and each selection change invalidates the control, so the strip is repainted. OnPaint calls
 * paintTabs, which records the strip height, clips out the page area, draws the page outline, then
 * draws the inactive tabs from last to first and the selected tab last, so it sits on top.
 * GetTabPoints supplies the four corners that DrawTab fills, outlines and labels, and it reads the
 * tabsHeight that paintTabs stores first.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	using Graphics = System.Drawing.Graphics;
	#region Internal Class TabControlEx
	internal class TabControlEx : TabControl
	{
		/// <summary>
		/// Top of the page area, which is the height of the tab strip. It is set at the start of
		/// each paintTabs, so GetTabPoints and DrawTab see 0 or an old value if they are called
		/// before a paint.
		/// </summary>
		private int tabsHeight;

		private Color inactiveColor = ChartPalette2.MidBlue;
		private Color outlineColor = ChartPalette2.BorderColor;
		private Color activeFrameColor = Color.AliceBlue;
		private Color inactiveFrameColor = ChartPalette2.LightBlue;
		private Color textColor = Color.Black;

		public Color TextColor
		{
			get { return textColor; }
			set
			{
				textColor = value;
				Invalidate( );
			}
		}
		public Color InactiveColor
		{
			get { return inactiveColor; }
			set
			{
				inactiveColor = value;
				Invalidate( );
			}
		}
		public Color OutlineColor
		{
			get { return outlineColor; }
			set
			{
				outlineColor = value;
				Invalidate( );
			}
		}
		public Color ActiveFrameColor
		{
			get { return activeFrameColor; }
			set
			{
				activeFrameColor = value;
				Invalidate( );
			}
		}
		public Color InactiveFrameColor
		{
			get { return inactiveFrameColor; }
			set
			{
				inactiveFrameColor = value;
				Invalidate( );
			}
		}

		public TabControlEx( )
		{
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public new TabAppearance Appearance
		{
			get { return base.Appearance; }
			set
			{
				if( base.Appearance != TabAppearance.Buttons )
					base.Appearance = TabAppearance.Buttons;
			}
		}

		protected override void OnSelectedIndexChanged( EventArgs e )
		{
			base.OnSelectedIndexChanged( e );
			// The whole control is repainted, so the old tab is redrawn as inactive and the new
			// one as active.
			Invalidate( );
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );

			// Any exception while drawing tabs is caught and dropped. The paint then keeps
			// whatever had been drawn up to that point.
			try
			{
				paintTabs( e.Graphics );
			}
			catch
			{ }
		}

		internal void paintTabs( Graphics g )
		{
			// Need to take this size off the top of the rect, or else the
			// tab pages are drawn over the tab control's borders.
			tabsHeight = DisplayRectangle.Top;

			// Don't draw over tab page area.
			Region r = new Region( new Rectangle( Point.Empty, Size ) );
			// Clipping to everything outside DisplayRectangle means the fill below colors only the
			// strip and the borders around the pages.
			r.Exclude( DisplayRectangle );
			g.Clip = r;

			Rectangle rect = new Rectangle( Point.Empty, Size );

			using( Brush activeFrameBrush = new SolidBrush( activeFrameColor ) )
				g.FillRectangle( activeFrameBrush, rect );

			using( Pen outlinePen = new Pen( outlineColor ) )
			using( Pen activeFramePen = new Pen( activeFrameColor ) )
			using( Pen inactiveFramePen = new Pen( inactiveFrameColor ) )
			{
				// Outline around the pages, starting 2 pixels above the page top. For example, a
				// 300x200 control with pages at top 22 gives (2,20) sized 295x177.
				Rectangle contentRect = new Rectangle( 2, DisplayRectangle.Top - 2, rect.Width - 5, rect.Height - DisplayRectangle.Top - 1 );
				g.DrawRectangle( outlinePen, contentRect );

				// One brush is shared by every DrawTab call and disposed after the selected tab is
				// drawn.
				Brush textBrush = new SolidBrush( textColor );

				int n = TabCount;
				while( n-- > 0 )
				{
					// Draw inactive tabs first in reverse order.
					// The first selected one will be at the back, over the others.
					if( n != SelectedIndex )
						DrawTab( g, n, this.Font, textBrush, outlinePen, inactiveFramePen );
				}

				// Shrunk by one pixel so that the line in the active frame color sits just inside
				// the outline.
				contentRect.Inflate( -1, -1 );

				g.DrawLine( activeFramePen, contentRect.X, contentRect.Y, contentRect.Width, contentRect.Y );

				// SelectedIndex is -1 when nothing is selected, and then no tab is drawn as
				// active.
				if( SelectedIndex >= 0 )
				{
					DrawTab( g, SelectedIndex, this.Font, textBrush, outlinePen, activeFramePen );

					// The base corners of the selected tab set the span of a frame-colored line
					// that covers the outline beneath it, joining the tab to its page.
					Point[] pts = GetTabPoints( SelectedIndex );

					// Active area border over tabs.
					g.DrawLine( activeFramePen, pts[0].X + 1, pts[0].Y - 2, pts[3].X - 3, pts[0].Y - 2 );
				}
				textBrush.Dispose( );
			}
		}

		/// <summary>
		/// Example: tabsHeight 20 and a tab at X 10 that is 60 wide give extraWidth -5 and corners
		/// (10,20), (10,2), (60,2), (78,20). The result is a shape with a slanted right edge.
		/// </summary>
		protected Point[] GetTabPoints( int index )
		{
			Point[] pts = new Point[ 4 ];
			Rectangle rect = GetTabRect( index );
			// Compensate for the height for the tab rotation effect.
			int extraWidth = -tabsHeight / 4;

			pts[ 0 ] = new Point( rect.X, tabsHeight );
			pts[ 1 ] = new Point( rect.X, 2 );
			pts[ 2 ] = new Point( rect.X + extraWidth + rect.Width + extraWidth, 2 );
			pts[ 3 ] = new Point( rect.X + extraWidth + rect.Width + extraWidth + tabsHeight - 2, tabsHeight );
			return pts;
		}

		protected void DrawTab( Graphics g, int index, Font font, Brush textBrush, Pen blackPen, Pen whitePen )
		{
			TabPage page = TabPages[ index ];
			Point[] pts = GetTabPoints( index );

			// The left corners move 2 pixels right for the fill only and are restored before the
			// lines are drawn.
			pts[ 0 ].X += 2;

			// Avoid overwriting horizontal line at the bottom of the tabs.
			pts[ 1 ].X += 2;

			// The selected tab is filled in the active frame color, matching the background; all
			// other tabs use the inactive color.
			using( Brush b = new SolidBrush( index == SelectedIndex ? activeFrameColor : inactiveColor ) )
				g.FillPolygon( b, pts );

			pts[ 0 ].X -= 2;
			pts[ 1 ].X -= 2;

			// Correct for line widths.
			pts[ 0 ].Y -= 2;
			pts[ 3 ].Y -= 2;

			pts[ 3 ].X -= 2;

			// A line in the frame pen runs one pixel inside the left, top and slanted edges before
			// the outline is drawn.
			g.DrawLines( whitePen, new Point[] {
												   new Point( pts[0].X + 1, pts[0].Y + 1 ),
												   new Point( pts[1].X + 1, pts[1].Y + 1 ),
												   new Point( pts[2].X, pts[2].Y + 1 ),
												   new Point( pts[3].X, pts[3].Y + 1 )
											   } );

			// blackPen and whitePen receive the outline pen and a frame pen, whatever their actual
			// colors.
			g.DrawPolygon( blackPen, pts );

			// Compensate for the height for the tab rotation effect.
			Rectangle rect = GetTabRect( index );
			// Unlike GetTabPoints, the slant here comes from the height of the tab rectangle.
			int extraWidth = -rect.Height / 4;

			// Example: a tab at X 10 that is 60 wide and 20 high gives a text box at (19,1) that
			// is 59 wide and as tall as the strip.
			rect = new Rectangle( 9 + rect.X, 1, extraWidth + rect.Width + extraWidth + 9, tabsHeight );

			StringFormat sf = new StringFormat( );
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Center;

			// Text is drawn grayed when the whole control or only that page is disabled.
			if( !this.Enabled )
				ControlPaint.DrawStringDisabled( g, page.Text, font, textColor, rect, sf );
			else
			{ 
				if( TabPages[ index ].Enabled )
					g.DrawString( page.Text, font, textBrush, rect, sf );
				else
					ControlPaint.DrawStringDisabled( g, page.Text, font, textColor, rect, sf );
			}
		}
	}
	#endregion Internal Class TabControlEx
}
