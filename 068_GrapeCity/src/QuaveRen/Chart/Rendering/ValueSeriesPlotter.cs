/*
 * Draws each row of a series as a stick element built from four values converted to positions on
 * the target axis. BeginPoint caches the series, its point views and a fresh StickElement in
 * fields, GetPointLocation reads them for each row, and EndPoint clears them, so GetPointLocation
 * only works between those two calls. A row is skipped, with an empty location, when any of its
 * four values reports IsSelected.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using Sd = GrapeCity.QuaveRen.Chart.Core.Draw;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Plots points made of four values as sticks.
	/// </summary>
	internal class ValueSeriesPlotter : SeriesRendererBase
	{
		protected SeriesViewCollection valueList;

		protected StickElement pointRenderer;

		protected DataSeries series;

		public ValueSeriesPlotter( ChartLayer layer ) : base( layer )
		{
		}

		/// <summary>
		/// Gets the index of the value that is used for the dimension specified.
		/// </summary>
		/// <param name="dimension">Dimension (axis).</param>
		/// <returns>Index of the value.</returns>
		public override int MapSeriesIndex( Sd.SeriesIndexes dimension )
		{
			// Only Count is answered here, as four values per point; other dimensions fall back to
			// the base mapping.
			if( dimension != Sd.SeriesIndexes.Count )
			{
				return base.MapSeriesIndex( dimension );
			}

			return 4;
		}

		public override LegendEntryBase[] CreateLegendEntries( DataSeries series )
		{
			// A subclass that overrides Count, such as ScatterSeriesPlotter returning 2, gets
			// false here.
			bool fourValues = this.MapSeriesIndex( Sd.SeriesIndexes.Count ) == 4;
			LegendEntryBase entry = new LegendBarEntry( series, LegendRendererBase.GetSeriesName( series ), fourValues );
			return new LegendEntryBase[]{ entry };
		}

		protected override void BeginPoint( ChartRendererBase renderer, DataSeries series )
		{
			this.valueList = series.Points;
			this.pointRenderer = new StickElement();
			this.series = series;
		}

		protected override void EndPoint( ChartRendererBase renderer, DataSeries series )
		{
			this.valueList = null;
			this.pointRenderer = null;
			this.series = null;
		}

		protected override void GetPointLocation( ChartRendererBase renderer, float x, int row, out PointF location )
		{
			if( valueList[0].IsSelected( row ) || valueList[1].IsSelected( row ) || valueList[2].IsSelected( row ) || valueList[3].IsSelected( row ) )
			{
				location = PointF.Empty;
				return;
			}

			AxisBase2 axis = this.Context.TargetSpace;
			double first = axis.ValueToPosition( valueList[0][row] );
			double second = axis.ValueToPosition( valueList[1][row] );
			double third = axis.ValueToPosition( valueList[2][row] );
			double fourth = axis.ValueToPosition( valueList[3][row] );
			this.pointRenderer.SetPosition( x, first, second, third, fourth );

			// Presentation is indexed by FirstIndex plus row, so row counts from the first index.
			this.pointRenderer.Style = series.Presentation[this.FirstIndex + row].bacr as LeaderLineStyle;
			this.pointRenderer.Draw( renderer );

			// The reported location is the row's x and the first value's axis position.
			location = new PointF( x, ( float )first );
		}
	}
}
