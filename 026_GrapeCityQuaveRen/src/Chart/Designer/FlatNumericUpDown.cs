/*
 * Gives a numeric spin box a flat one-pixel border and gradient-painted spin buttons. When the
 * border style is Fixed3D, the control's WndProc lets the default painting run first and then
 * paints over the 3D edge through a window device context. When the child arrow-button control is
 * added, it is hooked by UpDownButtonsControl, a NativeWindow that sees that child's paint and
 * mouse messages. That class tracks which half the mouse is over and paints gradients and
 * triangles over the default buttons. The focus handlers repaint so the border colour can switch
 * between focused and unfocused.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using Win32;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[ToolboxBitmapAttribute( typeof( NumericUpDown ) )]
	[Obfuscation( Exclude = true, Feature = "renaming" )]
	class FlatNumericUpDown
		: NumericUpDown
	{
		/// <summary>
		/// Set only once a child control whose type name contains "UpDownButtons" has been added.
		/// </summary>
		private UpDownButtonsControl upDownButtons;
		public FlatNumericUpDown()
			: base()
		{
			SetStyle( ControlStyles.DoubleBuffer, true );
		}

		protected override void OnControlAdded( ControlEventArgs e )
		{
			base.OnControlAdded( e );
			// The match is a substring of the child's type name, so any child whose type name
			// contains that text gets hooked.
			if ( e.Control.GetType().Name.IndexOf( "UpDownButtons" ) >= 0 )
				upDownButtons = new UpDownButtonsControl( e.Control, this );
		}

		/// <summary>
		/// The border uses the strong border colour only while the control is both focused and
		/// enabled; otherwise it uses the normal start colour.
		/// </summary>
		private void PaintFlatControlBorder( Control ctrl, Graphics g )
		{
			Rectangle rc = new Rectangle( 0, 0, ctrl.Width, ctrl.Height );
			ControlPaint.DrawBorder( g, rc,
				ctrl.Focused && ctrl.Enabled ? OfficeColors.BorderColor : OfficeColors.NormalStartColor,
				ButtonBorderStyle.Solid );
		}

		protected override void WndProc( ref Message m )
		{
			// Other border styles get fully default handling, with no device context taken.
			if ( this.BorderStyle != BorderStyle.Fixed3D )
			{
				base.WndProc( ref m );
				return;
			}

			// The window DC includes the non-client area, so coordinates start at the window's
			// top-left corner and the border can be painted over.
			IntPtr hdc = Win.GetWindowDC( this.Handle );
			Graphics g = Graphics.FromHdc( hdc );
			switch ( m.Msg )
			{
				case Win.WM_NCPAINT:
					{
						base.WndProc( ref m );

						// Paints over the inner ring of the 3D edge in the back colour, or in
						// Control when disabled, so only the flat outer border is seen.
						using ( Pen p = new Pen( this.Enabled ? this.BackColor : SystemColors.Control, 1 ) )
						{
							g.DrawRectangle( p, new Rectangle( 1, 1, this.Width - 2, this.Height - 3 ) );
						}
						PaintFlatControlBorder( this, g );
						m.Result = new IntPtr( 1 );
					}
					break;
				case Win.WM_PAINT:
					{
						base.WndProc( ref m );
						using ( Pen p = new Pen( this.Enabled ? this.BackColor : SystemColors.Control, 1 ) )
						{
							g.DrawRectangle( p, new Rectangle( 1, 1, this.Width - 2, this.Height - 3 ) );
						}
						PaintFlatControlBorder( this, g );
					}
					break;
				default:
					{
						base.WndProc( ref m );
						break;
					}
			}
			// The Graphics object is disposed before the DC it wraps is released.
			g.Dispose();
			Win.ReleaseDC( m.HWnd, hdc );
		}

		protected override void OnLostFocus( EventArgs e )
		{
			base.OnLostFocus( e );
			this.Invalidate();
		}

		protected override void OnGotFocus( EventArgs e )
		{
			base.OnGotFocus( e );
			this.Invalidate();
		}
	}
	/// <summary>
	/// Attaches to the native spin-button window through AssignHandle, so its WndProc sees the
	/// messages sent to that window.
	/// </summary>
	class UpDownButtonsControl : NativeWindow
	{
		enum UpDownHoverState { None, Up, Down };

		IntPtr buttonsHandle = IntPtr.Zero;
		bool isButtonPressed;

		UpDownHoverState udHoverState;
		/// <summary>
		/// Index 0 is the up half and index 1 the down half, both in the buttons' client
		/// coordinates.
		/// </summary>
		Rectangle[] buttonBound = new Rectangle[ 2 ];
		UpDownBase owner;
		Control upDownButtons;

		public UpDownButtonsControl( Control upDownButtons, UpDownBase owner )
			: base()
		{
			this.owner = owner;
			this.upDownButtons = upDownButtons;
			this.buttonsHandle = upDownButtons.Handle;

			this.AssignHandle( this.buttonsHandle );

			Rectangle rect = new Rectangle( Point.Empty, upDownButtons.ClientSize );
			// Each half is (height - 4) / 2 tall. With a client height of 20, up covers y 0–7 and
			// down covers y 8–15, and the bottom rows fall in neither. The bounds are computed
			// once here.
			rect.Height = ( rect.Height - 4 ) / 2;
			this.buttonBound[ 0 ] = rect;
			rect.Offset( 0, rect.Height );
			this.buttonBound[ 1 ] = rect;
		}

		protected override void WndProc( ref Message m )
		{
			// The default handling runs first, so the default buttons are drawn and then painted
			// over.
			base.WndProc( ref m );
			switch ( m.Msg )
			{
				case Win.WM_PAINT:
					using ( Graphics g = Graphics.FromHwnd( m.HWnd ) )
						onPaint( g );
					break;
				case Win.WM_MOUSEMOVE:
					// The low word of LParam is x and the high word is y, so 0x000A0005 gives x 5
					// and y 10.
					onMouseMove( m.LParam.ToInt32() & 0xFFFF, m.LParam.ToInt32() >> 16 );
					break;
				case Win.WM_MOUSELEAVE:
					onMouseLeave();
					break;
			}
		}

		protected virtual void onMouseMove( int x, int y )
		{
			// A point in neither rectangle, such as the bottom rows, counts as no hover.
			UpDownHoverState state = UpDownHoverState.None;
			if ( buttonBound[ 0 ].Contains( x, y ) )
				state = UpDownHoverState.Up;
			else if ( buttonBound[ 1 ].Contains( x, y ) )
				state = UpDownHoverState.Down;

			if ( udHoverState != state )
			{
				udHoverState = state;
				upDownButtons.Invalidate();
			}
		}
		private void onMouseLeave()
		{
			udHoverState = UpDownHoverState.None;
			upDownButtons.Invalidate();
		}
		protected virtual void onPaint( Graphics g )
		{

			// Capture is read fresh on each paint. getColors needs both pressed and hot, so only
			// the hovered half gets the pressed look.
			isButtonPressed = upDownButtons.Capture;

			DrawBackground( g, getColors( owner.Enabled, udHoverState == UpDownHoverState.Up, isButtonPressed ), buttonBound[ 0 ] );
			DrawBackground( g, getColors( owner.Enabled, udHoverState == UpDownHoverState.Down, isButtonPressed ), buttonBound[ 1 ] );

			DrawArrow( g, buttonBound[ 0 ], owner.Enabled, false );
			DrawArrow( g, buttonBound[ 1 ], owner.Enabled, true );
		}
		private ColorUtil.GradientColors getColors( bool enabled, bool hot, bool pressed )
		{
			// The checks run in order of precedence: disabled, then pressed and hot, then hot,
			// then normal.
			if ( !enabled )
				return new ColorUtil.GradientColors( SystemColors.ControlLight );
			if ( pressed & hot )
				return new ColorUtil.GradientColors( OfficeColors.HotSelectedStartColor, OfficeColors.HotSelectedEndColor );
			if ( hot )
				return new ColorUtil.GradientColors( OfficeColors.HotStartColor, OfficeColors.HotEndColor );
			return new ColorUtil.GradientColors( OfficeColors.NormalStartColor, OfficeColors.NormalEndColor );
		}

		private static void DrawBackground( Graphics g, ColorUtil.GradientColors colors, Rectangle rect )
		{
			if ( rect.Width <= 0 || rect.Height <= 0 )
				return;
			using ( Brush brush = ( colors.Start == colors.End ) ?
					( Brush )( new SolidBrush( colors.Start ) ) :
					( Brush )( new LinearGradientBrush( rect, colors.Start, colors.End, LinearGradientMode.Vertical ) ) )
			{
				g.FillRectangle( brush, rect );
			}
		}
		private static void DrawArrow( Graphics g, Rectangle rect, bool enabled, bool down )
		{
			int width = rect.Width - 8;
			// An odd width lets the apex sit on a whole pixel at the centre.
			if ( width % 2 == 0 )
				width++;
			Point p = new Point( rect.X + 4, rect.Y + rect.Height / 2 - 2 );
			// For a 16-wide half at y 0 with height 8: width becomes 9, height 5, and p is (4,2).
			// Down then gives (5,2),(12,2),(8,6). Up gives (4,6),(8,1),(13,6).
			int height = ( width + 1 ) / 2;
			using ( Brush brush = new SolidBrush( enabled ? SystemColors.ControlText : SystemColors.ControlDark ) )
			{
				if ( down )
				{
					width -= 2;
					height -= 1;
					p.X += 1;
					g.FillPolygon( brush, new Point[] { p, new Point( p.X + width, p.Y ), new Point( p.X + ( width - 1 ) / 2, p.Y + height ) } );
				}
				else
				{
					p.Y += height - 1;
					g.FillPolygon( brush, new Point[] { p, new Point( p.X + ( width - 1 ) / 2, p.Y - height ), new Point( p.X + width, p.Y ) } );
				}
			}
		}
	}
}
