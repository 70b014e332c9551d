/*
 * Ties a drawing shape to the Chart it shows, so that Clone deep-copies both the underlying shape
 * data and the chart and returns them as a new ChartShape.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates.Drawing
{
	internal class ChartShape : UnparsedShape, ICloneable
	{
		private Chart chart;

		public ChartShape(UnparsedShape shape, Chart chart) : base(shape)
		{
			this.chart = chart;
		}

        public Chart Chart
        {
            get
            {
                return chart;
            }
        }

        public override object Clone()
        {
            return new ChartShape((UnparsedShape)base.Clone(), (Chart)this.chart.Clone());
        }
    }
}
