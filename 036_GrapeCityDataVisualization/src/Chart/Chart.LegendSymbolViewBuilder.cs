/*
 * Decides when two plot config options count as equal, and builds legend symbol views. The
 * comparer treats identical references as equal and a single null as unequal. When `showSymbols`
 * is set, it compares the `symbols` flags, and it then compares styles through one of two shared
 * style comparers chosen by `useSymbolStyle`. The builder creates this comparer from its own
 * constructor flags and exposes it. It builds a symbol view by attaching the plot definition to a
 * new `_LegendSymbolView`.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	internal class _PlotConfigOptionUsageEqualityComparer : IEqualityComparer<IPlotConfigOption>
	{
		private readonly bool showSymbols;

		private readonly bool useSymbolStyle;

		public _PlotConfigOptionUsageEqualityComparer(bool showSymbols = false, bool useSymbolStyle = true)
		{
			this.showSymbols = showSymbols;
			this.useSymbolStyle = useSymbolStyle;
		}

		public bool _equalsWith(IPlotConfigOption first, IPlotConfigOption second)
		{
			// Same reference, including both null, is equal.
			if (first == second)
			{
				return true;
			}
			if (first == null || second == null)
			{
				return false;
			}
			// With `showSymbols` off, differing symbol flags are ignored. With it on, the lifted
			// `!=` treats null and false as different: null vs false gives not equal.
			if (showSymbols)
			{
				bool? symbols = first.symbols;
				bool? symbols2 = second.symbols;
				if (symbols != symbols2)
				{
					return false;
				}
			}
			// The default `useSymbolStyle` of true compares styles with the symbol style comparer;
			// false switches to the plain style comparer.
			if (useSymbolStyle)
			{
				return _SymbolDataPointStyleOptionEqualityComparer._symbolDataPointStyleOptionEqualityComparer._equalsWith(first.style, second.style);
			}
			return _StyleDataPointStyleOptionEqualityComparer._styleDataPointStyleOptionEqualityComparer._equalsWith(first.style, second.style);
		}
	}
	public class _LegendSymbolViewBuilder : ILegendSymbolViewBuilder
	{
		private IEqualityComparer<IPlotConfigOption> plotConfigOptionUsageEqualityComparer;

		public _LegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true)
		{
			_plotConfigOptionUsageEqualityComparer = new _PlotConfigOptionUsageEqualityComparer(showSymbols, useSymbolStyle);
		}

		public IEqualityComparer<IPlotConfigOption> _plotConfigOptionUsageEqualityComparer
		{
			get
			{
				return plotConfigOptionUsageEqualityComparer;
			}
			private set
			{
				plotConfigOptionUsageEqualityComparer = value;
			}
		}

		public virtual ILegendSymbolView _buildLegendSymbolView(IPlotDefinition plotDefinition)
		{
			// The view is created with null arguments and receives only the plot definition
			// afterwards; the method is virtual for subclasses that build differently.
			_LegendSymbolView legendSymbolView = new _LegendSymbolView(null, null);
			legendSymbolView._setPlotDefinition(plotDefinition);
			return legendSymbolView;
		}
	}
}
