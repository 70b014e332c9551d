/*
 * Presents icon-set criteria by one-based position, wrapping each criterion it returns.
 */
namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class IconCriteriaBase1 : IIconCriteria
{
    private IIconCriteria _colorScaleCriteria;

    public IconCriteriaBase1(IIconCriteria colorScaleCriteria)
    {
        _colorScaleCriteria = colorScaleCriteria;
    }

    public IIconCriterion this[int index]
    {
        get
        {
            // Index 1 reads inner element 0, so valid indexes run from 1 to Count.
            return new IconCriterionBase1(_colorScaleCriteria[index - 1]);
        }
    }

    public int Count
    {
        get
        {
            return _colorScaleCriteria.Count;
        }
    }
}
