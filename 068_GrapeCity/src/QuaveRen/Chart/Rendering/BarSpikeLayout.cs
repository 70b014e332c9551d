/*
 * Draws a stacked area segment as a solid ribbon with side and top faces in a projected 3D frame.
 * DrawSegmentOutline removes vertical end edges from the outline points and builds the ribbon. It
 * then adds the faces, the ribbon and the base class's flat fill and stroke to the renderer in a
 * fixed order. That order depends on which directions the renderer reports through
 * ContainsPointAt. The face depth is StackScale times the style's Blur, and GetSegmentWidth
 * reports the same Blur as the segment width.
 */
using System;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Represents a stacked bar. 
	/// </summary>
	internal sealed class BarSpikeLayout : AreaSeriesBase
	{
		#region Constructors (1)

		public BarSpikeLayout( ChartLayer layer )
			: base( layer, true )
		{
		}

		#endregion Constructors

		#region Methods (5)

		/// <summary>
		/// Only ShadowStyle series with at least two points are drawn here. Other styles produce
		/// nothing, not even the base class outline.
		/// </summary>
		protected override void DrawSegmentOutline( GrapeCity.QuaveRen.Chart.Rendering.ChartRendererBase renderer, System.Collections.ArrayList points, GrapeCity.QuaveRen.Chart.Rendering.DataSeries series )
		{
			ShadowStyle
				style;

			if ((style = series.Style as ShadowStyle) == null)
			{
				return;
			}

			if (points.Count < 2)
			{
				return;
			}

			int
				count = points.Count;

			int
				start = 0;

			// A vertical last edge is dropped, then a vertical first edge, so the ribbon follows
			// only the sloped top. For points (0,0),(0,5),(10,5),(10,0), count falls from 4 to 2
			// and start becomes 1, leaving (0,5),(10,5).
			if (((System.Drawing.PointF)points[count - 1]).X == ((System.Drawing.PointF)points[count - 2]).X)
			{
				count--;
			}

			if (((System.Drawing.PointF)points[0]).X == ((System.Drawing.PointF)points[1]).X)
			{
				count--;
				start = 1;
			}

			// Fewer than two points after trimming leave nothing for the ribbon to span.
			if (count < 2)
			{
				return;
			}

			var
				ribbonPoints = new System.Drawing.PointF[count];

			for (int index = 0; index < count; index++)
			{
				ribbonPoints[index] = (System.Drawing.PointF)points[index + start];
			}

			GrapeCity.QuaveRen.Chart.Graphics.Backdrop
				fill = null;

			// The ribbon prefers ShadowFill, whereas the side and top faces prefer Fill.
			if (style.ShadowFill != null)
			{
				fill = style.ShadowFill.Backdrop;
			}
			else if (style.Fill != null)
			{
				fill = style.Fill.Backdrop;
			}

			var
				ribbon = new RibbonRenderer( style.BorderLine, fill, this.StackScale * style.Blur, style.Width, ribbonPoints );
			ribbon.Thickness = style.Width;
			ribbon.Width = this.StackScale * style.Blur;

			// A zero-weight edge is removed, so a ribbon left with neither edge nor fill is not
			// added at step 1.
			if (ribbon.Edge != null && ribbon.Edge.Weight == 0)
			{
				ribbon.Edge = null;
			}

			// Steps run from -1 to 3: the top face when the renderer contains UnitY, the first
			// side face, the ribbon plus the base outline, the second side face, then the top face
			// when it contains -UnitY. AddItem calls follow this sequence.
			for (int step = -1; step < 4; step++)
			{
				if (step == 1)
				{
					if (ribbon.Edge != null || ribbon.Fill != null)
					{
						renderer.AddItem( ribbon );
					}

					base.DrawSegmentOutline( renderer, points, series );
					continue;
				}

				if (step == 0 || step == 2)
				{
					var
						first = (System.Drawing.PointF)points[0];
					// Without UnitX the two side steps swap ends, so step 0 uses the last ribbon
					// point and step 2 the first.
					var
						reversed = !renderer.ContainsPointAt( OrientationKind.UnitX );
					var
						last = ribbonPoints[reversed ? (step == 0 ? count - 1 : 0) : (step == 0 ? 0 : count - 1)];

					// Both side faces start at the untrimmed first point's Y. A face is skipped
					// when the chosen end has the same Y, since it would have zero height.
					if (last.Y != first.Y)
					{
						DrawSideFace( renderer, style, first, last );
					}
				}
				else if ((step == 3 && renderer.ContainsPointAt( -OrientationKind.UnitY )) || (step == -1 && renderer.ContainsPointAt( OrientationKind.UnitY )))
				{
					var
						first = (System.Drawing.PointF)points[0];
					var
						last = ribbonPoints[count - 1];

					// A top face that spans no horizontal distance is skipped.
					if (first.X == last.X)
					{
						continue;
					}

					DrawTopFace( renderer, style, first, last );
				}
			}
		}

		/// <summary>
		/// ShadowStyle series report their Blur as the segment width; other styles fall back to the
		/// base class.
		/// </summary>
		protected override float GetSegmentWidth( GrapeCity.QuaveRen.Chart.Rendering.DataSeries series )
		{
			ShadowStyle
				style;

			if ((style = series.Style as ShadowStyle) != null)
			{
				return style.Blur;
			}

			return base.GetSegmentWidth( series );
		}

		private void DrawSideFace( GrapeCity.QuaveRen.Chart.Rendering.ChartRendererBase renderer, GrapeCity.QuaveRen.Chart.Rendering.ShadowStyle style, System.Drawing.PointF start, System.Drawing.PointF end )
		{
			using (new ChartRendererBase.StateScope( renderer ))
			{
				// The face plane starts at end.X and start.Y on the base plane and spans -Normal
				// by the depth and SecondEdge by the height, so the face is built in local
				// coordinates from (0,0).
				renderer.SetPoints( renderer.BasePoint + renderer.FirstEdge * end.X + renderer.SecondEdge * start.Y, -renderer.Normal, renderer.SecondEdge );

				float x = 0, y = 0;
				float width = this.StackScale * style.Blur;
				// The fill is fitted to the face itself, not to the Y bounds of an earlier segment.
				float height = end.Y - start.Y;

				var
					bounds = new System.Drawing.RectangleF( x, y, width, height );

				var
					backdrop = style.Fill != null ? style.Fill.Backdrop : style.ShadowFill.Backdrop;

				// A vertical gradient is replaced by a solid backdrop of its second colour instead
				// of being fitted. Any other backdrop is fitted to the face rectangle.
				if (backdrop.GraphicsBackdropStyle == GrapeCity.QuaveRen.Chart.Graphics.BackdropStyle.Gradient && (int)backdrop.Gradient == (int)GrapeCity.QuaveRen.Chart.Graphics.GradientType.Vertical)
				{
					backdrop = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop( backdrop.GraphicsColor2 );
				}
				else
				{
					backdrop.FitToRectangle( bounds );
				}

				var
					face = new GrapeCity.QuaveRen.Chart.Rendering.RectanglePolygon( style.BorderLine, backdrop, 0, 0, this.StackScale * style.Blur, end.Y - start.Y );
				renderer.AddItem( face );
			}
		}

		private void DrawTopFace( GrapeCity.QuaveRen.Chart.Rendering.ChartRendererBase renderer, GrapeCity.QuaveRen.Chart.Rendering.ShadowStyle style, System.Drawing.PointF start, System.Drawing.PointF end )
		{
			using (new ChartRendererBase.StateScope( renderer ))
			{
				// The top face plane starts at start.X and start.Y and spans FirstEdge along the
				// segment and -Normal by the depth.
				renderer.SetPoints( renderer.BasePoint + renderer.FirstEdge * start.X + renderer.SecondEdge * start.Y, renderer.FirstEdge, -renderer.Normal );

				float x = 0, y = 0;
				// The fit rectangle uses the absolute horizontal distance, while the face itself
				// takes the signed end.X - start.X.
				float width = Math.Abs( end.X - start.X ), height = this.StackScale * style.Blur;

				var
					bounds = new System.Drawing.RectangleF( x, y, width, height );

				var
					backdrop = style.Fill != null ? style.Fill.Backdrop : style.ShadowFill.Backdrop;

				if (backdrop.GraphicsBackdropStyle == GrapeCity.QuaveRen.Chart.Graphics.BackdropStyle.Gradient && (int)backdrop.Gradient == (int)GrapeCity.QuaveRen.Chart.Graphics.GradientType.Vertical)
				{
					backdrop = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop( backdrop.GraphicsColor2 );
				}
				else
				{
					backdrop.FitToRectangle( bounds );
				}

				var
					face = new GrapeCity.QuaveRen.Chart.Rendering.RectanglePolygon( style.BorderLine, backdrop, 0, 0, end.X - start.X, this.StackScale * style.Blur );
				renderer.AddItem( face );
			}
		}

        /// <summary>
        /// Legend entries for this layout use the bar marker.
        /// </summary>
        public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
        {
            return GetEntries(series, GrapeCity.QuaveRen.Chart.Core.Objects.StdLegendMarkers.Bar);
        }

        #endregion Methods
    }
}
