/*
 * Resolves template tokens for the label text of a rankflow flow. Token lookups are answered from
 * the flow's rank value or its detail value, wrapped with the shared string formatting, while
 * format lookups return the settings of the label's format option.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

class _FlowTemplateProxy : ITemplateProxy, ITokenProxy, IQueryInterface, IIdentifierProxy, ITextFormatProxy
{
    public _FlowTemplateProxy(IRankflowFlowView flowView, IFormatOption formatOption, IStringFormatting stringFormatting)
    {
        this._flowView = flowView;
        this._formatOption = formatOption;
        this._stringFormatting = stringFormatting;
    }

    public IValue getTokenValue(string type, string name, double? value)
    {

        // Only tokens whose type equals default are resolved; any other type yields null.
        return type == default ? this._getValue(name) : null;
    }

    private IValue _getValue(string name)
    {
        if (name == default)
        {
            // The integer rank is widened to double before it is converted to DataValueType.
            return new _DataValueInfo((DataValueType)(double)this._flowView._getRankValue(), this._stringFormatting);
        }


        if (name == default)
        {
            // A missing detail value or a missing key gives null rather than an empty value.
            IDetailValue detailValue = this._flowView._getDetailValue();
            if (detailValue != null)
            {
                DataValueType key = detailValue._key();
                if (key != null)
                {
                    return new _DataValueInfo(key, this._stringFormatting);
                }

            }

            return null;
        }


        if (name == default)
        {
            IDetailValue detailValue = this._flowView._getDetailValue();
            if (detailValue != null)
            {
                if (detailValue._definition() != null)
                {
                    // The label comes from the field definition of the detail value; a null at any
                    // step gives null.
                    if (detailValue._definition()._dataFieldDefinition._label is var label && label != null)
                    {
                        return new _DataValueInfo((DataValueType)label, this._stringFormatting);
                    }

                }

            }

            return null;
        }


        return null;
    }

    /// <summary>
    /// This proxy does not resolve identifiers; every name yields null.
    /// </summary>
    public object getIdentifierValue(string name)
    {

        return null;
    }

    public string _getDefaultFormat(ISyntaxExpression expression)
    {
        // Returns the format option's value, or null when either the option or its value is
        // missing; _getDefaultFormatType does the same with the type.
        if (this._formatOption != null)
        {
            if (this._formatOption.value is var value && value != null)
            {
                return value;
            }

        }

        return null;
    }

    public string _getDefaultFormatType()
    {
        if (this._formatOption != null)
        {
            if (this._formatOption.type is var type && type != null)
            {
                return type;
            }

        }

        return null;
    }

    public IStringFormatting _getStringFormatting()
    {
        return this._stringFormatting;
    }

    public IQueryInterface queryInterface(string name)
    {
        // Answers with this proxy itself for the matching interface names and with null for any
        // other name.
        if (name == default || name == default || name == default)
        {
            return this;
        }


        return null;
    }

    private readonly IRankflowFlowView _flowView;
    private readonly IFormatOption _formatOption;
    private readonly IStringFormatting _stringFormatting;
}
