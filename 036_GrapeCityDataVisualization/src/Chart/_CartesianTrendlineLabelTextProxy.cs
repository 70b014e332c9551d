/*
 * Supplies values to trendline label templates. It turns the value and category tokens into
 * _DataValueInfo objects that share one string formatting. It also exposes the overlay view as the
 * context identifier and resolves identifiers that carry the data-value prefix by binding the rest
 * against that view. queryInterface returns the instance itself for three interface names. When no
 * formatting is passed, the built-in one is built from the view definition's plugin collection.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianTrendlineLabelTextProxy : ITemplateProxy, ITokenProxy, IQueryInterface, IIdentifierProxy, ITextFormatProxy
    {
        private readonly ITrendlineCartesianOverlayView _context;
        private readonly DataValueType _groupKey;
        private readonly string _valueFieldName;
        private readonly IStringFormatting _stringFormatting;

        public _CartesianTrendlineLabelTextProxy(ITrendlineCartesianOverlayView context, DataValueType groupKey, string valueFieldName, IStringFormatting stringFormatting)
        {
            _context = context;
            _groupKey = groupKey;
            // Stored as an empty string when null, so the non-null check in getTokenValue passes
            // whenever the token matches.
            _valueFieldName = valueFieldName == null ? "" : valueFieldName;
            _stringFormatting = stringFormatting == null ? _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, this._context._getDefinition()._pluginCollection) : stringFormatting;
        }
        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            // Always the number format, whatever expression is passed.
            return _stringFormatting.defaultFormat(DataType.number);
        }

        public string _getDefaultFormatType()
        {
            // Returns null for every call.
            return null;
        }

        public IStringFormatting _getStringFormatting()
        {
            return _stringFormatting;
        }

        public IValue getTokenValue(string token, string path, double? index)
        {
            if (token == null)
            {
                return null;
            }

            if (token == Constants.ValueIdentifier && _valueFieldName != null)
            {
                // What gets wrapped is the field name string itself cast to DataValueType, not a
                // value looked up by that name.
                return new _DataValueInfo((DataValueType)_valueFieldName, _stringFormatting);
            }

            // The category token resolves only when a group key was supplied.
            if (token == Constants.CategoryValueIdentifier && _groupKey != null)
            {
                return new _DataValueInfo(_groupKey, _stringFormatting);
            }

            return null;
        }

        public object getIdentifierValue(string identifier)
        {
            if (identifier == Constants.ContextIdentifier)
            {
                return _context;
            }
            else if (identifier.Length > Constants.DataValueProxyIdentifier.Length && identifier.Substring(0, Constants.DataValueProxyIdentifier.Length) == Constants.DataValueProxyIdentifier)
            {
                // The identifier must be strictly longer than the prefix. The text after the
                // prefix becomes a binding path read from the context, and a null context yields
                // null.
                if (_context != null)
                {
                    var binding = new _AnyValueBinding(identifier.Substring(Constants.DataValueProxyIdentifier.Length));
                    return binding._getValue(_context);
                }
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Any other name yields null.
            if (name == Constants.TemplateProxyIdentifier || name == Constants.DataIdentifier || name == Constants.QueryTokenProxyIdentifier)
            {
                return this;
            }
            return null;
        }
    }
}
