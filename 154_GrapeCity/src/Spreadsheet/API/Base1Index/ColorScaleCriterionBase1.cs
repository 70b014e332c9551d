/*
 * Wraps one color-scale criterion, forwarding color, value type and value unchanged. Only its
 * reported Index is shifted so that it counts from one.
 */
namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class ColorScaleCriterionBase1 : IColorScaleCriterion
{
    private IColorScaleCriterion _colorScaleCriterion;

    public ColorScaleCriterionBase1(IColorScaleCriterion colorScaleCriterion)
    {
        _colorScaleCriterion = colorScaleCriterion;
    }

    public Color FormatColor
    {
        get
        {
            return _colorScaleCriterion.FormatColor;
        }

        set
        {
            _colorScaleCriterion.FormatColor = value;
        }
    }

    public CfValueType Type
    {
        get
        {
            return _colorScaleCriterion.Type;
        }

        set
        {
            _colorScaleCriterion.Type = value;
        }
    }

    public object Value
    {
        get
        {
            return _colorScaleCriterion.Value;
        }

        set
        {
            _colorScaleCriterion.Value = value;
        }
    }

    /// <summary>
    /// Read-only and offset by one: an inner index of 0 reports 1, which matches
    /// ColorScaleCriteriaBase1's indexer, since that indexer subtracts one.
    /// </summary>
    public int Index
    {
        get
        {
            return _colorScaleCriterion.Index + 1;
        }
    }
}
