/*
 * Produces the text of one label on a Cartesian axis and acts as the proxy that the template
 * engine queries for tokens, identifiers and formats. On a linear scale, when the label's tick
 * equals a dimension value and the axis option has a labelTemplate, the label getter evaluates
 * that template once and caches the result. Token values are formatted through the string
 * formatting built in the constructor, and _getDefaultFormat uses the value last stored in
 * _currentValue.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianAxisLabelView : _BaseAxisLabelView, ITemplateProxy, ITokenProxy, IIdentifierProxy, ITextFormatProxy
    {
        /// <summary>
        /// Built once in the constructor from the default builders and the coordinate system's
        /// plugin collection. It is shared by every token value this label returns.
        /// </summary>
        readonly IStringFormatting _stringFormatting;
        DataValueType _currentValue;
        /// <summary>
        /// Caches the evaluated template, so the template is parsed only on the first read of
        /// label.
        /// </summary>
        string _templateLabel;
		public double tick { get; private set; }
        /// <summary>
        /// A null or empty label sets _visible to false before the base check runs. Nothing here
        /// sets it back to true.
        /// </summary>
        public override bool _isVisible() {
            if (_label == null || _label == "")
            {
                _visible = false;
            }
            return base._isVisible();
        }

        public override string label
        {
            get
            {
                // Any other scale type, a tick that matches no dimension value, or a missing
                // template leaves _label unchanged.
                var axisView = _getAxisView();
                if (axisView._getScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Linear)
                {
                    if (_IsDimensionsValueEqual(tick, axisView))
                    {
                        var template = axisView._getDefinition()._option.labelTemplate;
                        if (template != null)
                        {
                            if (_templateLabel == null)
                            {
                                _templateLabel = _replaceTemplateProxy(template);
                                _label = _templateLabel;
                            }
                        }
                    }
                }
                return _label;
            }
        }

        public _CartesianAxisLabelView(
            IAxisView axisView,
            string label,
            double tick,
            DataValueType value,
            List<DataValueType> keys,
            List<string> wordSeparators = null
        ) : base(axisView, label, value, keys, wordSeparators)
        {
            this.tick = tick;
			// Construction needs the axis view's coordinate system definition to be available,
			// because its plugin collection is read here.
			_stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(default, _getAxisView()._getCoordinateSystemView()._getDefinition()._pluginCollection);
        }

        /// <summary>
        /// Uses exact double equality and returns on the first match. Scanning from the last
        /// dimension to the first does not change the result.
        /// </summary>
        bool _IsDimensionsValueEqual(double a, IAxisView b)
        {
            var dimensions = b._getDimensions();
            for (var index = dimensions.Count - 1; index >= 0; index -= 1)
            {
                var values = dimensions.get(index)._dimensionValues();
                foreach (var value in values)
                {
                    if (value._value() == a)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Parses the template and then evaluates it with this view as the proxy. The plugin option
        /// list is passed as default.
        /// </summary>
        string _replaceTemplateProxy(string template)
        {
            var syntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var syntaxExpression = syntaxEngine.parse(template);
			List<IConfigPluginOption> defaultConfigPluginOptions = default!;
			PluginCollection pluginCollection = _getAxisView()._getCoordinateSystemView()._getDefinition()._pluginCollection;
			return syntaxEngine.evaluate(syntaxExpression, this, defaultConfigPluginOptions, pluginCollection);
		}

        public IValue getTokenValue(string token, string path, double? index = null) {
            if(token ==null) {
                return null;
			}
			// With an empty path, the token text itself is wrapped as a data value. For example,
			// the token "5" becomes a value that is formatted through _stringFormatting.
			if (path == "")
			{
				return new _DataValueInfo((DataValueType) token, _stringFormatting);
			}
			if (path == "")
			{
				var ret = _getAxisView()._getTokenValue(token, tick);
				if (ret != null)
				{
					_currentValue = ret;
					return new _DataValueInfo(ret, _stringFormatting);
				}
			}

			return null;
        }

        /// <summary>
        /// An empty identifier resolves to this view. Otherwise the first _LabelIdentifier.Count +
        /// 1 characters must equal _LabelIdentifier.Label, and the rest becomes a binding path read
        /// from this view. An identifier of exactly that length, or shorter, returns null.
        /// </summary>
        public object getIdentifierValue(string identifier) {
            if (identifier == "")
            {
                return this;
            }
            if (identifier.Length > (_LabelIdentifier.Count + 1))
            {
                if (identifier.substring(0, _LabelIdentifier.Count + 1) == _LabelIdentifier.Label)
                {
                    if (this != null)
                    {
                        _AnyValueBinding binding = new _AnyValueBinding(identifier.substring(_LabelIdentifier.Count + 1)); 
                        return binding._getValue(this);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The syntax expression argument is not used. The format depends only on _currentValue and
        /// the label keys.
        /// </summary>
        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            return _getAxisView()._getLabelFormat(_currentValue, _keys);
        }

        /// <summary>
        /// Returns null when the axis option has no format.
        /// </summary>
        public string _getDefaultFormatType()
        {
            if (_getAxisView()._getDefinition()._option.format == null)
            {
                return null;
            }
            return _getAxisView()._getDefinition()._option.format.type;
        }
        public IStringFormatting _getStringFormatting()
        {
            return _stringFormatting;
        }
    }
}
