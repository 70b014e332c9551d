/*
 * Exposes a color-scale conditional format through the public interfaces. It looks up its rule
 * from the inherited condition list once, at construction. It acts as its own criteria collection,
 * and each indexer read builds a new criterion view.
 */
namespace GrapeCity.Spreadsheet.API
{
	internal sealed class ColorScaleImpl : FormatConditionImpl, IColorScale, IColorScaleCriteria
	{
		private ColorScaleCfRule _colorScaleCfRule;

		internal ColorScaleImpl(FormatConditionsImpl formatConditionsImpl, int index, WorkbookStyleStorage workbookStyleStorage)
			: base(formatConditionsImpl, index, workbookStyleStorage)
		{
			_colorScaleCfRule = _conditions[_index]._item as ColorScaleCfRule;
		}

		IColorScaleCriterion IColorScaleCriteria.this[int index]
		{
			get
			{
				return new ColorScaleCriterionImpl(this, index);
			}
		}

		IColorScaleCriteria IColorScale.ColorScaleCriteria => this;

		int IColorScaleCriteria.Count => _colorScaleCfRule.ValuesCount;
	}
}
