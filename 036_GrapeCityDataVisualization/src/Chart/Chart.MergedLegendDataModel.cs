/*
 * Two merged itemized legend models built from a pair of legend data models through the generic
 * base: one for range point items and one for value point items. The value variant also carries a
 * symbol definition iterator.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _MergedRangeLegendDataModel : _MergedItemizedLegendDataModel<_ItemizedRangePointLegendItem>
	{
		public _MergedRangeLegendDataModel(ILegendDataModel first, ILegendDataModel second)
			: base(first, second)
		{
		}
	}
	public class _MergedValueLegendDataModel : _MergedItemizedLegendDataModel<_ItemizedValuePointLegendItem>
	{
		/// <summary>
		/// Not set by the constructor, so it stays null until assigned through the public setter.
		/// </summary>
		private ISymbolDefinitionIterator symbolDefinitionIterator;

		public _MergedValueLegendDataModel(ILegendDataModel first, ILegendDataModel second)
			: base(first, second)
		{
		}

		public ISymbolDefinitionIterator __symbolDefinitionIterator
		{
			get
			{
				return symbolDefinitionIterator;
			}
			set
			{
				symbolDefinitionIterator = value;
			}
		}
	}
}
