/*
 * Wraps an icon-set conditional format for callers that count from one, forwarding most members
 * unchanged. Reads of IconCriteria, AppliesTo and Interior return fresh IconCriteriaBase1,
 * RangeBase1 and InteriorBase1 wrappers. The icon set type, display flags and formulas pass
 * straight through. Modify and ModifyAppliesToRange go through the IFormatCondition view of the
 * inner condition and return its result.
 */
namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class IconSetConditionBase1 : IIconSetCondition, IFormatCondition
{
    /// <summary>
    /// The condition being adapted; it is assigned once by the constructor.
    /// </summary>
    private IIconSetCondition _iconSetCondition;

    public IconSetConditionBase1(IIconSetCondition iconSetCondition)
    {
        _iconSetCondition = iconSetCondition;
    }

    public IIconCriteria IconCriteria
    {
        get
        {
            // A new wrapper is built on each read, and criteria are then looked up with indexes 1
            // to Count.
            return new IconCriteriaBase1(_iconSetCondition.IconCriteria);
        }
    }

    /// <summary>
    /// IconSet, PercentileValues, ReverseOrder and ShowIconOnly are stored only on the inner
    /// condition; this class keeps no copy, so a read returns whatever the inner condition
    /// currently holds.
    /// </summary>
    public IconSetType IconSet
    {
        get
        {
            return _iconSetCondition.IconSet;
        }

        set
        {
            _iconSetCondition.IconSet = value;
        }
    }

    public bool PercentileValues
    {
        get
        {
            return _iconSetCondition.PercentileValues;
        }

        set
        {
            _iconSetCondition.PercentileValues = value;
        }
    }

    public bool ReverseOrder
    {
        get
        {
            return _iconSetCondition.ReverseOrder;
        }

        set
        {
            _iconSetCondition.ReverseOrder = value;
        }
    }

    public bool ShowIconOnly
    {
        get
        {
            return _iconSetCondition.ShowIconOnly;
        }

        set
        {
            _iconSetCondition.ShowIconOnly = value;
        }
    }

    /// <summary>
    /// The range is wrapped in a new RangeBase1 on every read. The property has no setter;
    /// ModifyAppliesToRange is how the range is changed.
    /// </summary>
    public IRange AppliesTo
    {
        get
        {
            return new RangeBase1(_iconSetCondition.AppliesTo);
        }
    }

    public IBorders Borders
    {
        get
        {
            return _iconSetCondition.Borders;
        }
    }

    public IFont Font
    {
        get
        {
            return _iconSetCondition.Font;
        }
    }

    public string Formula1
    {
        get
        {
            return _iconSetCondition.Formula1;
        }
    }

    public string Formula2
    {
        get
        {
            return _iconSetCondition.Formula2;
        }
    }

    /// <summary>
    /// Wraps the inner Interior in a new InteriorBase1 for each read, while Borders and Font above
    /// come back unwrapped.
    /// </summary>
    public IInterior Interior
    {
        get
        {
            return new InteriorBase1(_iconSetCondition.Interior);
        }
    }

    public string NumberFormat
    {
        get
        {
            return _iconSetCondition.NumberFormat;
        }

        set
        {
            _iconSetCondition.NumberFormat = value;
        }
    }

    public FormatConditionOperator Operator
    {
        get
        {
            return _iconSetCondition.Operator;
        }
    }

    public ContainsOperator TextOperator
    {
        get
        {
            return _iconSetCondition.TextOperator;
        }

        set
        {
            _iconSetCondition.TextOperator = value;
        }
    }

    public TimePeriods DateOperator
    {
        get
        {
            return _iconSetCondition.DateOperator;
        }

        set
        {
            _iconSetCondition.DateOperator = value;
        }
    }

    public int Priority
    {
        get
        {
            return _iconSetCondition.Priority;
        }

        set
        {
            _iconSetCondition.Priority = value;
        }
    }

    public bool StopIfTrue
    {
        get
        {
            return _iconSetCondition.StopIfTrue;
        }

        set
        {
            _iconSetCondition.StopIfTrue = value;
        }
    }

    public string Text
    {
        get
        {
            return _iconSetCondition.Text;
        }

        set
        {
            _iconSetCondition.Text = value;
        }
    }

    public FormatConditionType Type
    {
        get
        {
            return _iconSetCondition.Type;
        }
    }

    /// <summary>
    /// Deletion is forwarded; this wrapper keeps its reference to the inner condition afterward.
    /// </summary>
    public void Delete()
    {
        _iconSetCondition.Delete();
    }

    public bool Modify(FormatConditionType type, FormatConditionOperator @operator = FormatConditionOperator.Equal, string formula1 = null, string formula2 = null, ContainsOperator textOperator = ContainsOperator.Contains, TimePeriods dateOperator = TimePeriods.Today)
    {
        IIconSetCondition iconSetCondition = _iconSetCondition;
        // Routing through IFormatCondition reaches the inner member whether it is implemented
        // implicitly or explicitly, and the bool from the inner call is returned as is.
        return ((IFormatCondition)iconSetCondition).Modify(type, @operator, formula1, formula2, textOperator, dateOperator);
    }

    public bool Modify(ContainsOperator @operator, string text)
    {
        IIconSetCondition iconSetCondition = _iconSetCondition;
        return ((IFormatCondition)iconSetCondition).Modify(@operator, text);
    }

    public bool Modify(TimePeriods dateOperator)
    {
        IIconSetCondition iconSetCondition = _iconSetCondition;
        return ((IFormatCondition)iconSetCondition).Modify(dateOperator);
    }

    /// <summary>
    /// The new range is passed on untranslated, whether it is given as a Reference or a string.
    /// </summary>
    public void ModifyAppliesToRange(Reference range)
    {
        IIconSetCondition iconSetCondition = _iconSetCondition;
        ((IFormatCondition)iconSetCondition).ModifyAppliesToRange(range);
    }

    public void ModifyAppliesToRange(string range)
    {
        IIconSetCondition iconSetCondition = _iconSetCondition;
        ((IFormatCondition)iconSetCondition).ModifyAppliesToRange(range);
    }

    /// <summary>
    /// Moving this condition among its peers is done entirely by the inner condition.
    /// </summary>
    public void SetFirstPriority()
    {
        _iconSetCondition.SetFirstPriority();
    }

    public void SetLastPriority()
    {
        _iconSetCondition.SetLastPriority();
    }
}
