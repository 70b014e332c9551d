using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using Bn = GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using Ln = GrapeCity.QuaveRen.Chart.Graphics.Line;
using HT = GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using Si = GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Plots ranged bars with a side face or a spike shape.
	/// </summary>
	internal sealed class BarSeriesPlotter : ColumnSeriesPlotter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BarSeriesPlotter"/> class.
		/// </summary>
		/// <param name="layer">Chart layer.</param>
		public BarSeriesPlotter( ChartLayer layer ) : base( layer )
		{
		}

		/// <summary>
		/// Gets the element of a bar.
		/// </summary>
		/// <param name="series">Series associated with element.</param>
		/// <param name="index">Index of the series in the cluster.</param>
		/// <param name="row">Row in matrix.</param>
		/// <param name="item">Element.</param>
		/// <param name="center">Center of the bar.</param>
		/// <param name="buffer">Builder.</param>
		protected override void CalculateMarker( DataSeries series, int index, int row, out ChartItem item, out PointF center, SeriesPointBuffer buffer )
		{
			BorderStyle2 style = series.Presentation[row].bacr as BorderStyle2;
			RectangleF bounds = RectangleF.Empty;
			PointF barCenter = PointF.Empty;

			// Hidden bars lose their stroke but keep their fill.
			bool hidden = !this.TryGetBarBounds( series, index, row, ref bounds, ref barCenter );
			bool hasStroke = style != null && style.Stroke != null && style.Stroke.Weight > 0;
			Ln line = !hidden & hasStroke ? style.Stroke : null;

			Bn backdrop = null;
			if( style != null && style.Fill != null && bounds.Height > 0 )
			{
				backdrop = style.Fill.babj.Clone() as Bn;
				backdrop.InvertedY = true;
			}

			// When there is nothing to draw, the buffer still gets an empty point, so later
			// lookups by row stay aligned.
			if( backdrop == null && line == null || this.barWidth < float.Epsilon )
			{
				buffer.SetPoint( index, row - this.firstIndex, PointF.Empty );
				item = null;
				center = PointF.Empty;
				return;
			}

			BarSeriesStyle barStyle = style as BarSeriesStyle;
			if( IsPlainBar( barStyle ) )
			{
				// Without a bar style the side face is as deep as the bar is wide, which is 100
				// percent.
				float maxWidth = 100;
				if( barStyle != null )
				{
					maxWidth = barStyle.MaxWidth;
				}

				var face = new SideFaceRenderer( line, backdrop, bounds );
				// Example: a width of 20 with MaxWidth 50 gives a depth of 10 and an offset of 5,
				// centering the face.
				face.Depth = bounds.Width * maxWidth / 100;
				face.Offset = face.Depth / 2;
				item = face;
			}
			else if( barStyle.Style == Si.BarStyle.Bar || barStyle.Style == Si.BarStyle.Pyramid || barStyle.Style == Si.BarStyle.Cone )
			{
				// Bar, Pyramid and Cone use full spikes; other styles use simple spikes.
				item = SpikeMarker.CreateSpike( barStyle, bounds, backdrop, line, HT.SpikeDirections.Up );
			}
			else
			{
				item = SpikeMarker.CreateSimpleSpike( barStyle, bounds, backdrop, line, HT.SpikeDirections.Up );
			}

			center = barCenter;
		}

		private static bool IsPlainBar( BarSeriesStyle style )
		{
			return style == null || style.Style == Si.BarStyle.Bar;
		}
	}
}
