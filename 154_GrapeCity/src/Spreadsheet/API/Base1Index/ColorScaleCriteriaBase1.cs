/*
 * Exposes color-scale criteria by one-based position, mapping index n to inner n - 1 and wrapping
 * each result.
 */
namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class ColorScaleCriteriaBase1 : IColorScaleCriteria
{
    private IColorScaleCriteria _colorScaleCriteria;

    public ColorScaleCriteriaBase1(IColorScaleCriteria colorScaleCriteria)
    {
        _colorScaleCriteria = colorScaleCriteria;
    }

    /// <summary>
    /// Valid indexes run from 1 to Count; index 1 reads inner element 0.
    /// </summary>
    public IColorScaleCriterion this[int index]
    {
        get
        {
            return new ColorScaleCriterionBase1(_colorScaleCriteria[index - 1]);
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
