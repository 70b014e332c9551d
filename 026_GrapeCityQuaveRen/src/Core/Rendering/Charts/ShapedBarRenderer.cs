/*
 * Draws each stacked bar as a 3D pyramid-type or cone shape instead of a flat rectangle. It
 * overrides CreateBarShape from BarSeriesRenderer and reuses that class's stacking, sorting and
 * drawing. Styles that are not a BarSeriesStyle produce no shape.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class ShapedBarRenderer : BarSeriesRenderer
	{
		public ShapedBarRenderer() : this( 100f, false )
		{
		}

		public ShapedBarRenderer( float barGapPct, bool isStacked100Pct )
			: base( barGapPct, isStacked100Pct )
		{
		}
		protected override ChartShape CreateBarShape( ProjectedDeviceBase device, RectangleF rectBar, ShapeSeriesStyle _seriesStyle )
		{
			var seriesStyle = _seriesStyle as BarSeriesStyle;
			if( seriesStyle == null )
				return null;
			StrokeStyle pen = null;
			Backdrop2 backdrop = null;
			var ss = seriesStyle;
			// A border pen needs both height and width of at least 80, so a 100 × 60 bar gets
			// none.
			pen = ss == null || ss.BorderLine == null || !( Math.Abs( rectBar.Height ) >= 80 && rectBar.Width >= 80 ) ? null : ss.BorderLine;

			if ( ss != null && ss.Backdrop != null && rectBar.Height > 0 )
			{
				// As in the base class, the style's backdrop is cloned before being fitted, so
				// fitting one bar does not change the shared style.
				backdrop = ss.Backdrop.GraphicsBackdrop.Clone() as Backdrop2;
				backdrop.IsLocked = true;
				backdrop.FitToRectangle( rectBar );
            }
			if ( backdrop == null && pen == null )
				return null;
			
			// Bar, Pyramid and Custom become a PyramidShape; every other BarType becomes a
			// Cone3D2.
			if ( seriesStyle.BarType == BarStyle.Bar || seriesStyle.BarType == BarStyle.Pyramid || seriesStyle.BarType == BarStyle.Custom)
			{
				var temp = new PyramidShape( pen, backdrop, rectBar );
                int vertexNumber;
				float angle;
				if( seriesStyle.BarType == BarStyle.Custom )
				{
					vertexNumber = seriesStyle.VertexNumber;
					angle = seriesStyle.RotationAngle;
				}
				else
				{
					// Bar and Pyramid use four vertices turned 45 degrees. Only Custom takes its
					// vertex count and angle from the style.
					vertexNumber = 4;
					angle = 45;
				}
				temp.TopRadiusFactor = CalcBarTopPer( seriesStyle );
				// DepthPct is a percentage, so 100 gives a depth of 1.0.
				temp.Depth = seriesStyle.DepthPct / 100.0f;
				temp.VertexCount = vertexNumber;
				// Converts degrees to radians, so 45 gives about 0.785.
				temp.RotationAngle = ( float )Math.PI * angle / 180f;
				return temp;
			}
			else
			{
				var bar = new Cone3D2( pen, backdrop, rectBar );
				bar.TopRadiusFactor = CalcBarTopPer( seriesStyle );
				bar.Depth = seriesStyle.DepthPct / 100.0f;
				return bar;
			}
		}

		private float CalcBarTopPer( BarSeriesStyle seriesStyle )
		{
			// Top radius as a fraction of the base: Pyramid gives 0, which makes a point. Cone and
			// Custom use BarTopPer, so 50 gives 0.5. Any other type, such as Bar, gives 1.0.
			var val = seriesStyle.BarType == BarStyle.Pyramid
				          ? 0
				          : (seriesStyle.BarType == BarStyle.Cone || seriesStyle.BarType == BarStyle.Custom ? seriesStyle.BarTopPer : 100);
			return val / 100.0f;
		}
	}
}
