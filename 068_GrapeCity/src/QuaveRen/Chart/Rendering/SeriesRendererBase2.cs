using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using Si = GrapeCity.QuaveRen.Chart.Core.Objects;
using Sd = GrapeCity.QuaveRen.Chart.Core.Draw;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Base of renderers that stack the points of a series.
	/// </summary>
	internal abstract class SeriesRendererBase2 : LegendRendererBase
	{
		/// <summary>
		/// Represents a stacked point.
		/// </summary>
		internal struct StackedValue
		{
			public int Index;

			public double Value;

			/// <summary>
			/// Initializes a new instance of the <see cref="StackedValue"/> structure.
			/// </summary>
			/// <param name="index">Index of the point.</param>
			/// <param name="value">Value of the point.</param>
			public StackedValue( int index, double value )
			{
				this.Index = index;
				this.Value = value;
			}

			/// <summary>
			/// Gets the value indicating whether the point is collapsed into zero width.
			/// </summary>
			public bool IsEmpty
			{
				get
				{
					// Zero and negative values count as empty, because the test compares against
					// double.Epsilon.
					return this.Value <= double.Epsilon;
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SeriesRendererBase2"/> class.
		/// </summary>
		/// <param name="layer">Chart layer.</param>
		protected SeriesRendererBase2( ChartLayer layer ) : base( layer )
		{
		}

		public override void LayoutLegend( ChartRendererBase renderer, ref RenderContext context )
		{
			float width = this.Context.SourceSpace.Length;
			// Only the funnel-like layouts clamp the width to the render scale under a non-zero
			// projection.
			bool sorted = this is SortedBarLegend || this is BarSeriesLayout;
			if( ( (int)renderer.Projection != 0 ) & sorted )
			{
				width = Math.Min( this.Context.RenderScale, width );
			}

			float height = this.Context.TargetSpace.Length;
			DataSeries series = null;
			// Only the first series is used; with no enabled series nothing is laid out.
			foreach( object item in this.__n8cd7613cbba05ca501511efb() )
			{
				series = (DataSeries)item;
				break;
			}

			if( series == null )
			{
				return;
			}

			SizeF size;
			this.MeasureLabel( renderer, series, out size );
			var availableWidth = width - size.Width;
			var availableHeight = height - size.Height;
			// The label starts centered horizontally, half a label height down.
			var location = new PointF( ( this.Context.SourceSpace.Length - size.Width ) / 2, size.Height / 2 );

			FunnelSeriesStyle style = series.Style as FunnelSeriesStyle;
			if( style != null && (int)style.LabelPlacement == 0 )
			{
				// LabelPlacement 0 moves the label one label width to the right of center.
				location.X += size.Width;
			}

			using( new ChartRendererBase.StateScope( renderer ) )
			{
				var origin = renderer.BasePoint;
				// The depth coordinate is set to the middle of the render scale.
				origin.azfc = this.Context.RenderScale * .5F;

				renderer.SetPoints( origin, renderer.FirstEdge, renderer.SecondEdge );
				this.DrawLabel( renderer, this.Context, location, availableWidth, availableHeight, series );
			}
		}

		public override LegendEntryBase[] CreateLegendEntries( DataSeries series )
		{
			return this.CollectEntries( series, Si.StdLegendMarkers.Bar );
		}

		/// <summary>
		/// Gets the series that can be rendered in this cluster.
		/// </summary>
		/// <returns>The first enabled series.</returns>
		public override IEnumerable GetEnabledSeries()
		{
			var result = new ArrayList();

			foreach( DataSeries series in this.Context.DataView )
			{
				if( series.Enabled )
				{
					result.Add( series );
					// Only the first enabled series is returned; an empty list means none is
					// enabled.
					break;
				}
			}

			return result;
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

				return 1;

			case Sd.SeriesIndexes.YValue:

				return 0;
			}

			return -1;
		}

		protected void MeasureLabel( ChartRendererBase renderer, DataSeries series, out SizeF size )
		{
			var width = 0F;
			var height = 0F;

			FunnelSeriesStyle style = series.Style as FunnelSeriesStyle;
			if( style != null )
			{
				int count = series.FirstPoint.Count;
				for( int index = 0 ; index < count ; index++ )
				{
					LegendMarker marker = series.Presentation[index].bacq;
					if( marker == null || marker.Decoration == null )
					{
						continue;
					}

					AlignedTextElement label = marker.Decoration;
					int border = 0;
					if( label.Line != null && (int)label.Line.Style != 0 )
					{
						// A visible border adds its weight on both sides horizontally but only
						// once vertically.
						border = label.Line.Weight;
					}

					var text = new TextLabel( new Shape2(){ azer = label.Style.mqy }, PointF.Empty, this.Context.FormatLabelText( series, index, label.Text ) );
					ProjectedPoint measured = renderer.__neac246d156cce3167223053c( text );
					width = Math.Max( width, measured.azen.Width + border * 2 );
					height = Math.Max( height, measured.azen.Height + border );
				}
			}

			size = new SizeF( width, height );
		}

		/// <summary>
		/// Fills the array of stacked values of the series.
		/// </summary>
		/// <param name="series">Series.</param>
		/// <param name="total">Sum of all stacked values.</param>
		/// <returns>Stacked values.</returns>
		protected StackedValue[] ComputeStacks( DataSeries series, out double total )
		{
			int count = series.FirstPoint.Count;
			// Only positive values are summed, and that sum is the base for the minimum slice
			// size.
			double sum = series.FirstPoint.Aggregate( AggregateFunc.PosSum );
			var stacks = new ArrayList( count );
			var style = series.Style as FunnelSeriesStyle;

			double minimum = 0;
			if( style != null )
			{
				// TopWidth is a percentage of that sum. Example: a sum of 200 with a TopWidth of
				// 10 gives every slice at least 20.
				minimum = sum * style.TopWidth / 100;
			}

			total = 0;
			for( int index = 0 ; index < count ; index++ )
			{
				// Points for which IsVisible returns true are skipped, so they add nothing to the
				// total.
				if( series.FirstPoint.IsVisible( index ) )
				{
					continue;
				}

				// Negative and small values are raised to the minimum, so the total can exceed the
				// sum.
				var value = Math.Max( minimum, series.FirstPoint[index] );
				stacks.Add( new StackedValue( index, value ) );
				total += value;
			}

			return (StackedValue[])stacks.ToArray( typeof( StackedValue ) );
		}

		/// <summary>
		/// Draws the labels of the series.
		/// </summary>
		protected abstract void DrawLabel( ChartRendererBase renderer, ChartLayer layer, PointF location, float width, float height, DataSeries series );
	}
}
