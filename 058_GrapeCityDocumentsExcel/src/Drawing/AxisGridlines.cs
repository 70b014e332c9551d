/*
 * Exposes an AxisFormat as IGridlines, forwarding its Format and wrapping its Extension in a
 * ChartAxis2 for Parent.
 */
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class AxisGridlines : ExtensionFactory, IGridlines
	{
		private AxisFormat Gridlines => owner as AxisFormat;

		public IAxis Parent => GetOrCreateExtension<ChartAxis2>(Gridlines.Extension);

		public IChartFormat Format => Gridlines.Format;
	}
}
