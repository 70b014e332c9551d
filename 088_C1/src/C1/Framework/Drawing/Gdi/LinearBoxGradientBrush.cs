/*
 * Paints a multi-stop linear gradient across a rectangle in one of eight directions, which
 * BoxGradientBrush then clips to other shapes. Upward and leftward directions are reduced to their
 * downward or rightward mirrors by reversing the color order. As a result, only horizontal,
 * vertical and two diagonal cases need drawing code. The diagonal cases split the stops between
 * two triangles that end on a shared middle color.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using C1.Framework.Drawing.Gdi.DeviceContexts;

namespace C1.Framework.Drawing.Gdi
{
	internal sealed class LinearBoxGradientBrush : BoxGradientBrush
	{
		private Color[] _colors;
		private GradientDirection _direction;

		public LinearBoxGradientBrush( Color[] colors, GradientDirection direction )
		{
			_colors = colors;
			_direction = direction;
		}

		public Color[] Colors
		{
			get{ return _colors; }
			set{ _colors = value; }
		}

		public GradientDirection Direction
		{
			get{ return _direction; }
			set{ _direction = value; }
		}

		internal override void PaintRectangle( DeviceContext dc, Rectangle rect )
		{
			Color[] colors = Colors;
			GradientDirection direction = Direction;
			if ( colors == null || colors.Length == 0 )
				return;
			if ( colors.Length == 1 )
			{
				// A single stop cannot form a gradient, so the rectangle is filled solid and the
				// temporary brush is disposed.
				Brush b = new SolidBrush( colors[ 0 ] );
				dc.FillRectangle( b.Handle, rect );
				b.Dispose( );
				return;
			}
			// Reversing the stops and flipping the direction gives the same picture: Up with [red,
			// blue] becomes Down with [blue, red], and Right|Up becomes Left|Down the same way. A
			// direction value that the second switch does not handle paints nothing.
			switch ( direction )
			{
				case GradientDirection.Left:
					colors = GradientBrush.ReverseColors( colors );
					direction = GradientDirection.Right;
					break;
				case GradientDirection.Up:
					colors = ReverseColors( colors );
					direction = GradientDirection.Down;
					break;
				case GradientDirection.Left | GradientDirection.Up:
					colors = ReverseColors( colors );
					direction = GradientDirection.Right | GradientDirection.Down;
					break;
				case GradientDirection.Right | GradientDirection.Up:
					colors = ReverseColors( colors );
					direction = GradientDirection.Left | GradientDirection.Down;
					break;
			}
			switch ( direction )
			{
				case GradientDirection.Right:
					// The width is cut into one band per adjacent color pair using integer
					// division. The last band takes whatever remains, so the bands reach the right
					// edge. For example, Width 100 with 4 colors gives bands starting at 0, 33 and
					// 66, and the last band is 34 wide.
					for ( int i = 0; i < colors.Length - 2; i++ )
						dc.FillRectangle( colors[ i ], colors[ i + 1 ], new Rectangle( rect.X + rect.Width * i / ( colors.Length - 1 ), rect.Y, rect.Width * ( i + 1 ) / ( colors.Length - 1 ) - rect.Width * i / ( colors.Length - 1 ), rect.Height ), false );
					dc.FillRectangle( colors[ colors.Length - 2 ], colors[ colors.Length - 1 ], new Rectangle( rect.X + rect.Width * ( colors.Length - 2 ) / ( colors.Length - 1 ), rect.Y, rect.Width - rect.Width * ( colors.Length - 2 ) / ( colors.Length - 1 ), rect.Height ), false );
					break;
				case GradientDirection.Down:
					// Same banding as the Right case, applied to the height, with the final
					// argument true instead of false.
					for ( int i = 0; i < colors.Length - 2; i++ )
						dc.FillRectangle( colors[ i ], colors[ i + 1 ], new Rectangle( rect.X, rect.Y + rect.Height * i / ( colors.Length - 1 ), rect.Width, rect.Height * ( i + 1 ) / ( colors.Length - 1 ) - rect.Height * i / ( colors.Length - 1 ) ), true );
					dc.FillRectangle( colors[ colors.Length - 2 ], colors[ colors.Length - 1 ], new Rectangle( rect.X, rect.Y + rect.Height * ( colors.Length - 2 ) / ( colors.Length - 1 ), rect.Width, rect.Height - rect.Height * ( colors.Length - 2 ) / ( colors.Length - 1 ) ), true );
					break;
				case GradientDirection.Left | GradientDirection.Down:
				case GradientDirection.Right | GradientDirection.Down:
					// Each half holds n/2 stops plus one slot for the middle color. With 4 colors,
					// c1 is [colors[0], colors[1], mid] and c2 is [mid, colors[2], colors[3]].
					// With 3 colors, c1 is [colors[0], colors[1]] and c2 is [colors[1],
					// colors[2]].
					Color[] c1 = new Color[ colors.Length / 2 + 1 ];
					Color[] c2 = new Color[ colors.Length / 2 + 1 ];
					Array.Copy( colors, c1, colors.Length / 2 );
					Array.Copy( colors, colors.Length - colors.Length / 2, c2, 1, colors.Length / 2 );
					// An even count has no middle stop, so the two central colors are averaged per
					// channel with integer division; for example, alphas of 255 and 0 give 127.
					if ( colors.Length % 2 == 0 )
					{
						Color c = Color.FromArgb( ( colors[ colors.Length / 2 - 1 ].A + colors[ colors.Length / 2 ].A ) / 2, ( colors[ colors.Length / 2 - 1 ].R + colors[ colors.Length / 2 ].R ) / 2, ( colors[ colors.Length / 2 - 1 ].G + colors[ colors.Length / 2 ].G ) / 2, ( colors[ colors.Length / 2 - 1 ].B + colors[ colors.Length / 2 ].B ) / 2 );
						c1[ c1.Length - 1 ] = c;
						c2[ 0 ] = c;
					}
					else
						c1[ c1.Length - 1 ] = c2[ 0 ] = colors[ colors.Length / 2 ];
					// After reversing, the middle color is the last entry of both c1 and c2.
					Array.Reverse( c2 );
					// Right|Down splits the box along the diagonal from top-right to bottom-left,
					// with c1 on the top-left triangle and c2 on the bottom-right. Left|Down
					// splits it from top-left to bottom-right, with c1 on the top-right triangle.
					if ( direction == ( GradientDirection.Right | GradientDirection.Down ) )
					{
						FillTriangle( dc, new Point( rect.X, rect.Y ), new Point( rect.Right, rect.Y ), new Point( rect.X, rect.Bottom ), c1 );
						FillTriangle( dc, new Point( rect.Right, rect.Bottom ), new Point( rect.X, rect.Bottom ), new Point( rect.Right, rect.Y ), c2 );
					}
					else
					{
						FillTriangle( dc, new Point( rect.Right, rect.Y ), new Point( rect.Right, rect.Bottom ), new Point( rect.X, rect.Y ), c1 );
						FillTriangle( dc, new Point( rect.X, rect.Bottom ), new Point( rect.X, rect.Y ), new Point( rect.Right, rect.Bottom ), c2 );
					}
					break;
			}
		}
	}
}
