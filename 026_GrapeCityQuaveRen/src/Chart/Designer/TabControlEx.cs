/*
 * A tab control that draws its own tab strip. Each paint clips to the area outside the page
 * rectangle, fills it with the active frame colour and outlines the page area. It then draws the
 * unselected tabs from last to first, and draws the selected tab last, with a line that joins it
 * to the page. paintTabs stores the strip height in tabsHeight, and GetTabPoints and DrawTab read
 * it, so their shapes depend on a paint having run. Every colour property repaints when it is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[Obfuscation( Exclude = true, Feature = "renaming" )]
	class TabControlEx
		: TabControl
	{
		public TabControlEx()
		{
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
		}

		[DesignerSerializationVisibilityAttribute( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public new TabAppearance Appearance
		{
			get { return base.Appearance; }
			// Any assignment leaves the Appearance as Buttons, whatever value is given.
			set
			{
				if ( base.Appearance != TabAppearance.Buttons )
					base.Appearance = TabAppearance.Buttons;
			}
		}

		/// <summary>
		/// The top of DisplayRectangle, that is, the height of the tab strip.
		/// </summary>
		int tabsHeight;
		private Color inactiveColor = OfficeColors.NormalEndColor;
		private Color outlineColor = OfficeColors.BorderColor;
		private Color activeFrameColor = Color.AliceBlue;
		private Color inactiveFrameColor = OfficeColors.NormalStartColor;
		private Color textColor = Color.Black;

		public Color TextColor
		{
			get { return this.textColor; }
			set
			{
				this.textColor = value;
				this.Invalidate();
			}
		}

		public Color InactiveColor
		{
			get
			{
				return this.inactiveColor;
			}
			set
			{
				this.inactiveColor = value;
				this.Invalidate();
			}
		}

		public Color OutlineColor
		{
			get
			{
				return this.outlineColor;
			}
			set
			{
				this.outlineColor = value;
				this.Invalidate();
			}
		}

		public Color ActiveFrameColor
		{
			get
			{
				return this.activeFrameColor;
			}
			set
			{
				this.activeFrameColor = value;
				this.Invalidate();
			}
		}

		public Color InactiveFrameColor
		{
			get
			{
				return this.inactiveFrameColor;
			}
			set
			{
				this.inactiveFrameColor = value;
				this.Invalidate();
			}
		}

		protected override void OnSelectedIndexChanged( EventArgs e )
		{
			base.OnSelectedIndexChanged( e );
			this.Invalidate();
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
			// Any exception from drawing the tabs is swallowed, so the strip is left partly
			// painted.
			try
			{
				paintTabs( e.Graphics );
			}
			catch { }
		}

		internal void paintTabs( Graphics g )
		{
			tabsHeight = this.DisplayRectangle.Top;
			Region clippingRegion = new Region( new Rectangle( Point.Empty, this.Size ) );
			// Keeps the fill and the lines off the page area.
			clippingRegion.Exclude( this.DisplayRectangle );
			g.Clip = clippingRegion;

			Rectangle rect = new Rectangle( Point.Empty, this.Size );
			using ( Brush background = new SolidBrush( this.activeFrameColor ) )
				g.FillRectangle( background, rect );

			using ( Pen outlinePen = new Pen( outlineColor ) )
			using ( Pen borderPen = new Pen( activeFrameColor ) )
			using ( Pen whitePen = new Pen( inactiveFrameColor ) )
			{

				// For a 200x150 control with the page starting at 24, the outline is
				// (2,22,195,127).
				Rectangle outlineRect = new Rectangle( 2, this.DisplayRectangle.Top - 2, rect.Width - 5, rect.Height - this.DisplayRectangle.Top - 1 );
				g.DrawRectangle( outlinePen, outlineRect );

				Brush InitTextBrush = new SolidBrush( this.textColor );

				// Draw non-selected tabs first
				int i = this.TabCount;
				// Unselected tabs are drawn first so the selected tab covers the edges it shares
				// with them.
				while ( i-- > 0 )
				{
					if ( i == this.SelectedIndex )
						continue;
					DrawTab( g,
							i,
							this.Font,
							InitTextBrush,
							outlinePen,
							whitePen );
				}

				outlineRect.Inflate( -1, -1 );
				g.DrawLine( borderPen, outlineRect.X, outlineRect.Y, outlineRect.Width, outlineRect.Y );

				if ( this.SelectedIndex >= 0 )
				{
					DrawTab( g,
						this.SelectedIndex,
						this.Font,
						InitTextBrush,
						outlinePen,
						borderPen );
					Point[] selectedTabRect = this.GetTabPoints( this.SelectedIndex );
					// Draws over the outline under the selected tab so the tab opens onto the
					// page.
					g.DrawLine( borderPen, selectedTabRect[ 0 ].X + 1, selectedTabRect[ 0 ].Y - 2, selectedTabRect[ 3 ].X - 3, selectedTabRect[ 0 ].Y - 2 );
				}
				InitTextBrush.Dispose();
			}
		}

		protected Point[] GetTabPoints( int index )
		{
			Point[] points = new Point[ 4 ];
			Rectangle rect = this.GetTabRect( index );
			// The right edge slants: for a tab at X 10, 60 wide, with a strip 24 high, the points
			// are (10,24),(10,2),(58,2),(80,24).
			int addPixels = ( -this.tabsHeight / 4 );

			points[ 0 ] = new Point( rect.X, this.tabsHeight );
			points[ 1 ] = new Point( rect.X, 2 );
			points[ 2 ] = new Point( rect.X + addPixels + rect.Width + addPixels, 2 );
			points[ 3 ] = new Point( rect.X + addPixels + rect.Width + addPixels + this.tabsHeight - 2, this.tabsHeight );

			return points;
		}

		protected void DrawTab( Graphics g, int index, Font font, Brush textBrush, Pen blackPen, Pen whitePen )
		{
			TabPage page = this.TabPages[ index ];
			Point[] points = this.GetTabPoints( index );

			// The tab is filled with its left edge 2 pixels in, then the points are restored. The
			// bottom corners are raised 2 pixels for the highlight and the outline.
			points[ 0 ].X += 2;
			points[ 1 ].X += 2;
			using ( Brush tabBrush = new SolidBrush( index == this.SelectedIndex ? this.activeFrameColor : this.inactiveColor ) )
			{
				g.FillPolygon( tabBrush, points );
			}
			points[ 0 ].X -= 2;
			points[ 1 ].X -= 2;
			points[ 0 ].Y -= 2;
			points[ 3 ].Y -= 2;
			points[ 3 ].X -= 2;
			// Draw highlight on tab
			g.DrawLines( whitePen, new Point[] { new Point( points[ 0 ].X + 1, points[ 0 ].Y + 1 ), new Point( points[ 1 ].X + 1, points[ 1 ].Y + 1 ), new Point( points[ 2 ].X, points[ 2 ].Y + 1 ), new Point( points[ 3 ].X, points[ 3 ].Y + 1 ) } );

			// Draw outline
			g.DrawPolygon( blackPen, points );

			Rectangle rect2 = this.GetTabRect( index );
			// This uses the tab rectangle's own height, not tabsHeight. A 20-high tab trims 5
			// pixels from each side of the text width.
			int addPixels = ( -rect2.Height / 4 );
			rect2 = new Rectangle( 9 + rect2.X, 1, addPixels + rect2.Width + addPixels + 9, this.tabsHeight );

			StringFormat SF = new StringFormat();
			SF.Alignment = StringAlignment.Near;
			SF.LineAlignment = StringAlignment.Center;
			// Text is drawn as disabled if either the control or the page is disabled.
			if ( this.Enabled && this.TabPages[ index ].Enabled )
				g.DrawString( page.Text, font, textBrush, rect2, SF );
			else
				ControlPaint.DrawStringDisabled( g, page.Text, font, this.textColor, rect2, SF );
		}
	}
}
