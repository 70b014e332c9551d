using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using Bn = GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using Ln = GrapeCity.QuaveRen.Chart.Graphics.Line;
using Sd = GrapeCity.QuaveRen.Chart.Core.Draw;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Plots ranged columns in cartesian coordinate system.
	/// </summary>
	internal class ColumnSeriesPlotter : SeriesLayoutBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnSeriesPlotter"/> class.
		/// </summary>
		/// <param name="layer">Chart layer.</param>
		public ColumnSeriesPlotter( ChartLayer layer ) : base( layer )
		{
		}

		/// <summary>
		/// Gets the index of the value that is used for the dimension specified.
		/// </summary>
		/// <param name="dimension">Dimension (axis).</param>
		/// <returns>Index of the value, or -1.</returns>
		public override int MapSeriesIndex( Sd.SeriesIndexes dimension )
		{
			switch( dimension )
			{
			case Sd.SeriesIndexes.Count:

				// The Y value count is 2, the low and high values.
				return 2;

			case Sd.SeriesIndexes.Value:
			case Sd.SeriesIndexes.YValue:

				return 0;
			}

			return -1;
		}

		/// <summary>
		/// Gets the indices of the values that are used for the dimension specified.
		/// </summary>
		/// <param name="dimension">Dimension (axis).</param>
		/// <returns>Indices of the values.</returns>
		public override int[] GetIndexes( Sd.SeriesIndexes dimension )
		{
			// The Y value count also sets how many indexes X gets. Here it is 2, giving indexes 0
			// and 1.
			int count = this.MapSeriesIndex( Sd.SeriesIndexes.Count );

			switch( dimension )
			{
			case Sd.SeriesIndexes.Value:
			case Sd.SeriesIndexes.YValue:
				int[] indexes = new int[ count ];
				for( int index = 0 ; index < count ; index++ )
				{
					indexes[index] = index;
				}

				return indexes;
			}

			return base.GetIndexes( dimension );
		}

		/// <summary>
		/// Gets values indicating whether the bar can be rendered.
		/// </summary>
		/// <param name="series">Series.</param>
		/// <param name="index">Index of the series in the cluster.</param>
		/// <param name="row">Row in matrix.</param>
		/// <param name="bounds">Location of the bar.</param>
		/// <param name="center">Center of the bar.</param>
		/// <returns><strong>True</strong> when the bar is large enough; <strong>False</strong> otherwise.</returns>
		protected override bool TryGetBarBounds( DataSeries series, int index, int row, ref RectangleF bounds, ref PointF center )
		{
			SeriesView lowValues = series.Points[0];
			SeriesView highValues = series.Points[1];
			float low = this.Context.TargetSpace.ValueToPosition( lowValues[row] );
			float high = this.Context.TargetSpace.ValueToPosition( highValues[row] );
			// The bar is normalized so that bounds always have a non-negative height, whichever of
			// the two values is larger.
			if( low > high )
			{
				float swap = low;
				low = high;
				high = swap;
			}

			float left, right;
			this.Context.SourceSpace.GetLabelSize( row, out left, out right );

			// The bars of a row are placed side by side: the series at cluster position index is
			// shifted by index bar widths plus the offset.
			bounds = new RectangleF( left + this.barWidth * index + this.offset, low, this.barWidth, high - low );
			center = new PointF( bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2 );

			// Bars under 4 pixels in height or width are reported as not renderable.
			bool tooSmall = Math.Abs( bounds.Height ) < 4 || this.barWidth < 4;
			return !tooSmall;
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

			// The result is ignored; the size test is repeated below, and it only drops the stroke
			// of small bars, so their fill is still drawn.
			this.TryGetBarBounds( series, index, row, ref bounds, ref barCenter );
			bool tooSmall = Math.Abs( bounds.Height ) < 4 || this.barWidth < 4;
			bool hasStroke = style != null && style.Stroke != null && style.Stroke.Weight > 0;
			Ln line = !tooSmall & hasStroke ? style.Stroke : null;

			Bn backdrop = null;
			if( style != null && style.Fill != null && bounds.Height > 0 )
			{
				// The fill is cloned because InvertedY and FitToRectangle change it for this bar
				// only.
				backdrop = style.Fill.babj.Clone() as Bn;
				backdrop.InvertedY = true;
				backdrop.FitToRectangle( bounds );
			}

			if( backdrop != null || line != null )
			{
				item = new RectanglePolygon( line, backdrop, bounds );
				center = barCenter;
				return;
			}

			item = null;
			center = PointF.Empty;
		}
	}
}
