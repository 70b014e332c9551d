/*
 * Narrows SheetContext to a chart, exposing its Sheet as ChartData.
 */
namespace GrapeCity.SharpCells.Implementation.Biff
{
	class ChartContext : SheetContext
	{
		public ChartContext(Context context) : base(context)
		{
		}
		public GrapeCity.SharpCells.Implementation.Charts.ChartData Chart
		{
			// Throws InvalidCastException if the underlying Sheet is not a ChartData.
			get { return (GrapeCity.SharpCells.Implementation.Charts.ChartData)base.Sheet; }
			set { base.Sheet = value;}
		}
	}
}
