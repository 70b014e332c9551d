/*
 * Exposes the docking type of an item and the chart area it docks into.
 */
using GrapeCity.QuaveRen.Chart.Axis;

namespace GrapeCity.QuaveRen.Chart
{
	internal interface IDockable
	{
		DockType Docking { get; }

		ChartArea DockArea { get; }
	}

}
