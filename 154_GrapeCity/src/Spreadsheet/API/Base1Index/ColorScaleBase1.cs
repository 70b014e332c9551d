/*
 * Wraps a color-scale conditional format so callers use positions counted from one. Almost every
 * member is forwarded to the inner object; only Priority and the criteria collection are
 * translated. Reads of ColorScaleCriteria return a ColorScaleCriteriaBase1, so criterion lookups
 * and reported indexes shift by one as well. Other format pieces come back exactly as the inner
 * object returns them. The Modify and ModifyAppliesToRange calls go through the IFormatCondition
 * view of the wrapped instance.
 */
namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class ColorScaleBase1 : IColorScale, IFormatCondition
{
    /// <summary>
    /// The wrapped, zero-based condition; it is set once in the constructor and never replaced.
    /// </summary>
    private IColorScale _colorScale;

    public ColorScaleBase1(IColorScale colorScale)
    {
        _colorScale = colorScale;
    }

    public IColorScaleCriteria ColorScaleCriteria
    {
        get
        {
            // Each read builds a new wrapper, so two reads give different object references over
            // the same inner criteria.
            return new ColorScaleCriteriaBase1(_colorScale.ColorScaleCriteria);
        }
    }

    public IRange AppliesTo
    {
        get
        {
            return _colorScale.AppliesTo;
        }
    }

    public IBorders Borders
    {
        get
        {
            return _colorScale.Borders;
        }
    }

    public IFont Font
    {
        get
        {
            return _colorScale.Font;
        }
    }

    public string Formula1
    {
        get
        {
            return _colorScale.Formula1;
        }
    }

    public string Formula2
    {
        get
        {
            return _colorScale.Formula2;
        }
    }

    public IInterior Interior
    {
        get
        {
            return _colorScale.Interior;
        }
    }

    public string NumberFormat
    {
        get
        {
            return _colorScale.NumberFormat;
        }

        set
        {
            _colorScale.NumberFormat = value;
        }
    }

    public FormatConditionOperator Operator
    {
        get
        {
            return _colorScale.Operator;
        }
    }

    public ContainsOperator TextOperator
    {
        get
        {
            return _colorScale.TextOperator;
        }

        set
        {
            _colorScale.TextOperator = value;
        }
    }

    public TimePeriods DateOperator
    {
        get
        {
            return _colorScale.DateOperator;
        }

        set
        {
            _colorScale.DateOperator = value;
        }
    }

    /// <summary>
    /// Priority is offset by one in both directions: an inner value of 0 reads as 1, and assigning
    /// 3 stores 2, so a read after a write returns the value assigned.
    /// </summary>
    public int Priority
    {
        get
        {
            return _colorScale.Priority + 1;
        }

        set
        {
            _colorScale.Priority = value - 1;
        }
    }

    public bool StopIfTrue
    {
        get
        {
            return _colorScale.StopIfTrue;
        }

        set
        {
            _colorScale.StopIfTrue = value;
        }
    }

    public string Text
    {
        get
        {
            return _colorScale.Text;
        }

        set
        {
            _colorScale.Text = value;
        }
    }

    public FormatConditionType Type
    {
        get
        {
            return _colorScale.Type;
        }
    }

    public void Delete()
    {
        _colorScale.Delete();
    }

    public bool Modify(FormatConditionType type, FormatConditionOperator @operator = FormatConditionOperator.Equal, string formula1 = null, string formula2 = null, ContainsOperator textOperator = ContainsOperator.Contains, TimePeriods dateOperator = TimePeriods.Today)
    {
        // Calling through IFormatCondition reaches the member whether the wrapped object
        // implements it implicitly or explicitly, and the bool it gives back is returned
        // unchanged.
        IColorScale colorScale = _colorScale;
        return ((IFormatCondition)colorScale).Modify(type, @operator, formula1, formula2, textOperator, dateOperator);
    }

    public bool Modify(ContainsOperator @operator, string text)
    {
        IColorScale colorScale = _colorScale;
        return ((IFormatCondition)colorScale).Modify(@operator, text);
    }

    public bool Modify(TimePeriods dateOperator)
    {
        IColorScale colorScale = _colorScale;
        return ((IFormatCondition)colorScale).Modify(dateOperator);
    }

    /// <summary>
    /// Both range overloads pass the Reference or string along as given, with no index translation
    /// in this class.
    /// </summary>
    public void ModifyAppliesToRange(Reference range)
    {
        IColorScale colorScale = _colorScale;
        ((IFormatCondition)colorScale).ModifyAppliesToRange(range);
    }

    public void ModifyAppliesToRange(string range)
    {
        IColorScale colorScale = _colorScale;
        ((IFormatCondition)colorScale).ModifyAppliesToRange(range);
    }

    /// <summary>
    /// Reordering is done by the inner condition; the Priority getter above reads the inner value
    /// fresh each time, so nothing is cached here.
    /// </summary>
    public void SetFirstPriority()
    {
        _colorScale.SetFirstPriority();
    }

    public void SetLastPriority()
    {
        _colorScale.SetLastPriority();
    }
}
