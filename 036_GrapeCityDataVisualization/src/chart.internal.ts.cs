/*
 * Resolves template tokens for one rankflow category value by reading labels, aggregates and
 * values from the plot definition and the value model, and supplies default format settings for
 * text formatting. getTokenValue takes the key from the token name and routes it by token type to
 * the value lookup or the category lookup. Unknown types or keys yield null. Each resolved value
 * is wrapped in a _DataValueInfo that shares the proxy's string formatting.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

internal class _RankflowCategoryValueTemplateProxy : ITemplateProxy, ITokenProxy, IQueryInterface, IIdentifierProxy, ITextFormatProxy
{
    private readonly IRankflowPlotView _plotView;

    private readonly IParallelCategoryValueModel _valueModel;

    private readonly GrapeCity.DataVisualization.Options.IFormatOption _formatOption;

    private readonly IStringFormatting _stringFormatting;
    public _RankflowCategoryValueTemplateProxy(IRankflowPlotView plotView, IParallelCategoryValueModel valueModel, GrapeCity.DataVisualization.Options.IFormatOption formatOption, IStringFormatting stringFormatting)
    {
        _plotView = plotView;
        _valueModel = valueModel;
        _formatOption = formatOption;
        _stringFormatting = stringFormatting;
    }

    public IValue getTokenValue(string tokenType, string tokenName, double? value)
    {
        // Only the first segment of the split token name is used as the key. The numeric value
        // argument is not read.
        string key = ArrayExtension.@get<string>(StringExtension.split(tokenName, cz.j("", 61144)), cy.a(0));
        if (tokenType == cz.j("", 57730))
        {
            return this._getValueTokenValue(key);
        }

        if (tokenType == cz.j("", 57780))
        {
            return this._getCategoryTokenValue(key);
        }

        return null;
    }
    /// <summary>
    /// Nothing resolves when the value model has no data field definition, including the aggregate
    /// key, which does not otherwise use that definition.
    /// </summary>
    private IValue _getValueTokenValue(string key)
    {
        IDataFieldDefinition fieldDefinition = _valueModel._getDataFieldDefinition();
        if ((fieldDefinition == null ? 0 : 1) == 0)
        {
            return null;
        }

        if (key == cz.j("", 61497))
        {
            string label = fieldDefinition._label;
            if (label != null)
            {
                return new _DataValueInfo(((GrapeCity.DataVisualization.Options.DataValueType)label), this._stringFormatting);
            }

            return null;
        }

        if (key == cz.j("", 63119))
        {
            // The plot definition is cast directly, so it must implement IParallelPlotDefinition.
            // Only its first value definition is consulted, and it yields a value only when it
            // carries an aggregate.
            IValueEncodingDefinition valueDefinition = ArrayExtension.@get<IValueEncodingDefinition>(((IParallelPlotDefinition)_plotView._getDefinition())._getValueDefinitions(), cy.a(0));
            if ((valueDefinition as IAggregateValueEncodingDefinition) != null)
            {
                GrapeCity.DataVisualization.Options.Aggregate? aggregate = (valueDefinition as IAggregateValueEncodingDefinition)._getAggregate();
                if (aggregate.HasValue)
                {
                    // The aggregate enum is converted through ax.a before it is wrapped as a data
                    // value.
                    return new _DataValueInfo(((GrapeCity.DataVisualization.Options.DataValueType)(ax.a(aggregate.Value))), this._stringFormatting);
                }
            }
        }

        return null;
    }

    private IValue _getCategoryTokenValue(string key)
    {
        // Category keys resolve only when the category encoding is a parallel category encoding;
        // any other encoding yields null.
        ICategoryEncodingDefinition categoryDefinition = _plotView._getDefinition()._getEncodingsDefinition()._getCategoryEncodingDefinition();
        if ((categoryDefinition as IParallelCategoryEncodingDefinition) != null)
        {
            IParallelCategoryEncodingDefinition parallelDefinition = (categoryDefinition as IParallelCategoryEncodingDefinition);
            if (key == cz.j("", 61568))
            {
                string label = parallelDefinition._getDataFieldDefinition()._label;
                if (label != null)
                {
                    return new _DataValueInfo(((GrapeCity.DataVisualization.Options.DataValueType)label), this._stringFormatting);
                }

                return null;
            }

            if (key == cz.j("", 58706))
            {
                // This key returns the model's own category value rather than a field label.
                GrapeCity.DataVisualization.Options.DataValueType value = _valueModel._getValue();
                if (value != null)
                {
                    return new _DataValueInfo(((GrapeCity.DataVisualization.Options.DataValueType)value), this._stringFormatting);
                }

                return null;
            }
        }

        return null;
    }

    /// <summary>
    /// Identifiers are not resolved by this proxy, so it always returns null.
    /// </summary>
    public object getIdentifierValue(string identifier)
    {
        return null;
    }

    /// <summary>
    /// Returns the configured format string, or null when there is no format option or value; the
    /// expression argument is not consulted.
    /// </summary>
    public string _getDefaultFormat(ISyntaxExpression expression)
    {
        if (this._formatOption != null)
        {
            if (this._formatOption.value != null)
            {
                return this._formatOption.value;
            }
        }

        return null;
    }

    /// <summary>
    /// Mirrors _getDefaultFormat but reads the format type instead of the format string.
    /// </summary>
    public string _getDefaultFormatType()
    {
        if (this._formatOption != null)
        {
            if (this._formatOption.type != null)
            {
                return this._formatOption.type;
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
        // The proxy returns itself for three recognised interface names and null for any other
        // name, which lets callers discover the capabilities it implements.
        if (name == cz.j("", 58511) || name == cz.j("", 61744) || name == cz.j("", 58501))
        {
            return this;
        }

        return null;
    }
}
