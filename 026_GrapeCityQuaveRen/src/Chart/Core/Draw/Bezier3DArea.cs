/*
 * Renders a 3D area series whose top edge is a cardinal spline. FillArea trims the fill path, then
 * draws the ribbon and the flat front face, plus whichever end walls and horizontal plane face the
 * viewer. Each helper positions a drawing plane and draws one shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

using GrapeCity.QuaveRen.Chart.Interfaces;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Core.CoreClasses;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Layouts;
using Rectangle = GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal sealed class Bezier3DArea : Area
	{
        /// <summary>
        /// Shared by the ribbon and the front-face flattening so both outlines follow the same
        /// curve.
        /// </summary>
        float _tension = 0.5f;

		public Bezier3DArea( ChartLayer layer )
            :base(layer, true)
		{
		}

		protected override void FillArea( Device device, ArrayList fillPath, SeriesView sv )
		{
            SeriesStyleArea3D style = sv.Style as SeriesStyleArea3D;
			if ( style == null ) 
			{
				return;
			}
			if ( fillPath.Count < 2 )
			{
				return;
			}

			// cut points with same X coordinate
			int pathLength = fillPath.Count;
			int destrIndex = 0;
			// Drops a last or first point that shares its X with its neighbour, so the spline has
			// no vertical step. Example: (0,0),(0,5),(1,7),(2,3),(2,0) becomes (0,5),(1,7),(2,3).
			if ( ( (PointF)fillPath[pathLength - 1] ).X == ( (PointF)fillPath[pathLength - 2] ).X )
			{
				pathLength--;
			}
			if ( ( (PointF)fillPath[0] ).X == ( (PointF)fillPath[1] ).X  )
			{
				pathLength--;
				destrIndex = 1;
			}
			if ( pathLength < 2 ) 
			{
				return;
			}
			PointF[] bezierPoints = new PointF[pathLength]; 
			for ( int i = 0; i < pathLength; i++ )
			{
				bezierPoints[i] = (PointF)fillPath[i + destrIndex];
			}

			Backdrop backdrop = null;
			if ( style.LineBackdrop != null )
			{
				backdrop = style.LineBackdrop.GraphicsBackdrop;
			}
			else if ( style.Backdrop != null )
			{
				backdrop = style.Backdrop.GraphicsBackdrop;
			}
			Bezier3D bezier3d = new Bezier3D( style.Line, backdrop, style.Width,
				_tension,  
				bezierPoints );
			// A zero-weight line is cleared so the ribbon gets no outline.
			if ( bezier3d.LineStyle != null && bezier3d.LineStyle.Weight == 0 )
			{
				bezier3d.LineStyle = null;
			}
			// Faces go in the order -1 top, 0 and 2 end walls, 1 front, 3 bottom.
			for( int side = -1; side < 4; side++ )
			{
				if ( side == 1 )  // front
				{
					if ( bezier3d.LineStyle != null ||
						bezier3d.FillStyle != null )
					{
						device.Draw( bezier3d );
					}
					DrawFrontPlane( device, style.Line, backdrop, bezierPoints );
				}
				else if ( side == 0 || side == 2 ) // sides 
				{
					PointF endPoint1 = (PointF)fillPath[0];
					bool nullReferencePt;
					PointF endEnding;

                    // When the X axis vector does not face the viewer, wall 0 takes the last curve
                    // point and wall 2 the first; otherwise the reverse. A wall level with the
                    // untrimmed first point has zero height and is skipped.
                    nullReferencePt = !device.IsVectorOrientedToObserver(Vector3d.OrtX);
                    endEnding = bezierPoints[nullReferencePt ? side == 0 ? pathLength - 1 : 0 : side == 0 ? 0 : pathLength - 1];

					if ( endEnding.Y != endPoint1.Y )
					{
						DrawSidePlane( device, style, endPoint1, endEnding );
					}
				}
				else if( side == 3  ||  side == -1 ) // 3  == bottom   -1 == top
				{
					// Drawn only when this face's normal points toward the observer.
					if ( (side == 3  &&
						device.IsVectorOrientedToObserver(-Vector3d.OrtY)) ||
						(side == -1 &&
						device.IsVectorOrientedToObserver(Vector3d.OrtY) )  )
					{
						PointF endPoint1 = (PointF)fillPath[0];
						PointF endEnding = bezierPoints[pathLength - 1];

						if ( endEnding.X != endPoint1.X )
						{
							DrawBottomPlane( device, style, endPoint1, endEnding );
						}
					}
				}
			}
		}

		private void DrawSidePlane( Device device, SeriesStyleArea3D seriesStyle, 
			PointF zeroPoint, PointF endingPoint )
		{
			using ( new Device.StateKeeper ( device ) )
			{
				// The wall stands at the end point's X and the base Y, with depth along -Z; its
				// height endingPoint.Y - zeroPoint.Y may be negative.
				device.SetPlane( device.LastPlaneOrigin + 
					new Vector3d( endingPoint.X, zeroPoint.Y, 0 ),
					-Vector3d.OrtZ, Vector3d.OrtY );


				RectangleF r = new RectangleF( 0, 0, seriesStyle.Width, maxY - minY );
				Backdrop bd = seriesStyle.Backdrop != null ? seriesStyle.Backdrop.GraphicsBackdrop : seriesStyle.LineBackdrop.GraphicsBackdrop;
				// A right-diagonal gradient becomes a solid fill in its second colour; other
				// backdrops are stretched over the plane rectangle.
				if ( bd.GraphicsBackdropStyle == BackdropStyle.Gradient  &&  bd.Gradient == GradientStyle.RightDiagonal )
				{
					bd = new Backdrop( bd.GraphicsColor2 );
				}
				else
				{
					bd.FitToRectangle( r );
				}

				Rectangle rectangle = new Rectangle( seriesStyle.Line, bd, 
					0, 0, 
					seriesStyle.Width, endingPoint.Y - zeroPoint.Y);
				device.Draw( rectangle );
			}
		}

		private void DrawBottomPlane( Device device, SeriesStyleArea3D seriesStyle, PointF p1, PointF p2 )
		{
			using ( new Device.StateKeeper ( device ) )
			{
				// Horizontal plane at Y 0 starting at p1.X, spanning X and depth.
				device.SetPlane( device.LastPlaneOrigin + new Vector3d( p1.X, 0, 0 ),
					Vector3d.OrtX, -Vector3d.OrtZ );

				RectangleF r = new RectangleF( 0, 0, Math.Abs( p2.X - p1.X ), 
					seriesStyle.Width );

				Backdrop bd = seriesStyle.Backdrop != null ? seriesStyle.Backdrop.GraphicsBackdrop : seriesStyle.LineBackdrop.GraphicsBackdrop;
				if ( bd.GraphicsBackdropStyle == BackdropStyle.Gradient  &&  bd.Gradient == GradientStyle.RightDiagonal )
				{
					bd = new Backdrop( bd.GraphicsColor2 );
				}
				else
				{
					bd.FitToRectangle( r );
				}

				Rectangle rectangle = new Rectangle( seriesStyle.Line, bd, 
					0, 0, 
					p2.X - p1.X, seriesStyle.Width );

				device.Draw( rectangle );
			}
		}

		private void DrawFrontPlane(Device device, Line lineStyle, Backdrop fillStyle, PointF[] fillPath)
		{
			PointF[] polyPts;

			using ( GraphicsPath gp = new GraphicsPath() )
			{
				gp.AddCurve( fillPath, _tension );			
				// Flattening turns the spline into line segments for DrawPolygon.
				gp.Flatten( new System.Drawing.Drawing2D.Matrix(), 1 );
				int length = gp.PathPoints.Length;

				// Both extra points repeat the first and last X and keep Y 0, closing the polygon
				// down to the zero line.
				polyPts = new PointF[length + 2];
				gp.PathPoints.CopyTo( polyPts, 1 );
				polyPts[0].X = gp.PathPoints[0].X;
				polyPts[length + 1].X = gp.PathPoints[length - 1].X;
			}
			device.DrawPolygon( fillStyle, polyPts );
		}

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems( seriesView, StdLegendMarkers.Area );
        }
    }
}
