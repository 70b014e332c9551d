/*
 * Paints a gradient that radiates from a chosen centre point to each of a rectangle's four edges,
 * as four triangles that all use the same color list. The centre is held in coordinates relative
 * to the rectangle. There -1 means the left or top edge, 0 the middle, and 1 the right or bottom
 * edge.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using C1.Framework.Drawing.Gdi.DeviceContexts;

namespace C1.Framework.Drawing.Gdi
{
	internal sealed class TriangleBoxGradientBrush : BoxGradientBrush
	{
		private Color[] _colors;
		private PointF _centrePoint;

		public TriangleBoxGradientBrush( Color[] colors, PointF centrePoint )
		{
			_colors = colors;
			_centrePoint = centrePoint;
		}

		/// <summary>
		/// Each of the nine ContentAlignment values maps to a corner, an edge midpoint or the
		/// centre in those relative units; any other value throws ArgumentException.
		/// </summary>
		public TriangleBoxGradientBrush( Color[] colors, ContentAlignment centrePoint )
		{
			_colors = colors;
			switch ( centrePoint )
			{
				case ContentAlignment.TopLeft:
					_centrePoint = new PointF( -1, -1 );
					break;
				case ContentAlignment.TopCenter:
					_centrePoint = new PointF( 0, -1 );
					break;
				case ContentAlignment.TopRight:
					_centrePoint = new PointF( 1, -1 );
					break;
				case ContentAlignment.MiddleLeft:
					_centrePoint = new PointF( -1, 0 );
					break;
				case ContentAlignment.MiddleCenter:
					_centrePoint = new PointF( 0, 0 );
					break;
				case ContentAlignment.MiddleRight:
					_centrePoint = new PointF( 1, 0 );
					break;
				case ContentAlignment.BottomLeft:
					_centrePoint = new PointF( -1, 1 );
					break;
				case ContentAlignment.BottomCenter:
					_centrePoint = new PointF( 0, 1 );
					break;
				case ContentAlignment.BottomRight:
					_centrePoint = new PointF( 1, 1 );
					break;
                default:
					throw new ArgumentException( "centrePoint" );
			}
		}

		public Color[] Colors
		{
			get{ return _colors; }
			set{ _colors = value; }
		}

		public PointF CentrePoint
		{
			get{ return _centrePoint; }
			set{ _centrePoint = value; }
		}

		internal override void PaintRectangle( DeviceContext dc, Rectangle rect )
		{
			if ( Colors == null || Colors.Length == 0 )
				return;
			// Maps the relative centre into pixels as the midpoint plus half the size times the
			// factor, then truncates. For example, Left 0 and Width 100 with X = 1 give 50 + 50 =
			// 100, the right edge, and X = -0.5 gives 25.
			Point c = new Point( (int)( (float)( rect.Left + rect.Right ) / 2 + rect.Width * CentrePoint.X / 2 ), (int)( (float)( rect.Top + rect.Bottom ) / 2 + rect.Height * CentrePoint.Y / 2 ) );
			// The triangles go clockwise through the top, right, bottom and left edges, each with
			// the computed centre as its first vertex.
			FillTriangle( dc, c, new Point( rect.Left, rect.Top ), new Point( rect.Right, rect.Top ), Colors );
			FillTriangle( dc, c, new Point( rect.Right, rect.Top ), new Point( rect.Right, rect.Bottom ), Colors );
			FillTriangle( dc, c, new Point( rect.Right, rect.Bottom ), new Point( rect.Left, rect.Bottom ), Colors );
			FillTriangle( dc, c, new Point( rect.Left, rect.Bottom ), new Point( rect.Left, rect.Top ), Colors );
		}
	}
}
