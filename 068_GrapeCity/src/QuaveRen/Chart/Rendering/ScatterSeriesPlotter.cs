using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using Sd = GrapeCity.QuaveRen.Chart.Core.Draw;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Plots points made of two values as sticks.
	/// </summary>
	internal sealed class ScatterSeriesPlotter : ValueSeriesPlotter
	{
		public ScatterSeriesPlotter( ChartLayer layer ) : base( layer )
		{
		}

		protected override void GetPointLocation( ChartRendererBase renderer, float x, int row, out PointF location )
		{
			if( valueList[0].IsSelected( row ) || valueList[1].IsSelected( row ) )
			{
				location = PointF.Empty;
				return;
			}

			double first = this.Context.TargetSpace.ValueToPosition( valueList[0][row] );
			double second = this.Context.TargetSpace.ValueToPosition( valueList[1][row] );
			// The unused third and fourth positions are passed as zero.
			this.pointRenderer.SetPosition( x, first, second, 0, 0 );

			this.pointRenderer.Style = series.Presentation[this.FirstIndex + row].bacr as LeaderLineStyle;
			// The trail and mid lines are cleared on the shared style object itself, so the change
			// stays with that point's style.
			this.pointRenderer.Style.TrailLine = null;
			this.pointRenderer.Style.MidLine = null;
			this.pointRenderer.Draw( renderer );

			location = new PointF( x, ( float )first );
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

				// The two values per point map to Y count 2.
				return 2;

			case Sd.SeriesIndexes.Value:
			case Sd.SeriesIndexes.YValue:

				return 0;
			}

			return -1;
		}
	}
}
