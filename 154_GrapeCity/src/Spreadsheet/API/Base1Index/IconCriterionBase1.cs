/*
 * Wraps one icon-set criterion, forwarding icon, value type, value and comparison operator
 * unchanged. Its Index is reported counting from one.
 */
namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class IconCriterionBase1 : IIconCriterion
{
    private IIconCriterion _iconCriterion;

    public IconCriterionBase1(IIconCriterion iconCriterion)
    {
        _iconCriterion = iconCriterion;
    }

    public CfIcon Icon
    {
        get
        {
            return _iconCriterion.Icon;
        }

        set
        {
            _iconCriterion.Icon = value;
        }
    }

    /// <summary>
    /// Read-only; an inner index of 0 reads as 1, which matches IconCriteriaBase1's indexer, since
    /// that indexer subtracts one.
    /// </summary>
    public int Index
    {
        get
        {
            return _iconCriterion.Index + 1;
        }
    }

    public CfValueType Type
    {
        get
        {
            return _iconCriterion.Type;
        }

        set
        {
            _iconCriterion.Type = value;
        }
    }

    public object Value
    {
        get
        {
            return _iconCriterion.Value;
        }

        set
        {
            _iconCriterion.Value = value;
        }
    }

    public Operator Operator
    {
        get
        {
            return _iconCriterion.Operator;
        }

        set
        {
            _iconCriterion.Operator = value;
        }
    }
}
