/*
 * Holds the data behind one itemized legend entry: its owning legend, title, colour, symbol,
 * option, shape, size and filtered flag. _applyOption sets the title either from an option's
 * explicit text or by rendering the legend's template through the template engine. The template is
 * read through an _ItemizedLegendItemTextProxy over this model, and the parsed string pieces are
 * joined back into plain text. The proxy answers $text by calling _title, so evaluation reads
 * whatever title was set before it. Subclasses can override title generation, template choice, the
 * label view builder and related plot definitions.
 */
using GrapeCity.DataVisualization.Options;
using System;
using System.Collections.Generic;
using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;


namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _ItemizedLegendItemDataModel : IItemizedLegendItemDataModel, IStyleLegendItem, IColorLegendItem, IQueryInterface
    {
        private string _titleText;
        private ILegendSymbolView _symbol;
        private IColor _itemColor;
        private ILegendItemOption _option;
        private bool _isFilter = false;
        /// <summary>
        /// The setter writes only when the value differs, and nothing else is triggered by a
        /// change.
        /// </summary>
        public bool _filtered
        {
            get
            {
                return _isFilter;
            }
            set
            {
                if (_isFilter != value) {
                    _isFilter = value;
                }
            }
        }
        protected readonly IStringFormatting _stringFormatting;

        private ILegendDataModel _myLegend;

        public ILegendDataModel _legend
        {
            get 
            {
                return _myLegend;
            }
            private set
            {
                _myLegend = value;
            }
        }

        private string _myShape;

        public string _shape {
            get
            {
                return _myShape;
            }
            set
            {
                _myShape = value;
            }
        }

        private double? _mySize;

        public double? _size {
            get
            {
                return _mySize;
            }
            set
            {
                _mySize = value;
            }
        }

        public virtual ILegendItemLabelViewBuilder _getLegendItemLabelViewBuilder()
        {
            return _LegendItemLabelViewBuilder._legendItemLabelViewBuilder();
        }

        /// <summary>
        /// The symbol is created lazily. The first call without a symbol makes a default
        /// _LegendSymbolView with null arguments and caches it, so later calls return that same
        /// instance until _setSymbol replaces it.
        /// </summary>
        public ILegendSymbolView _getSymbol()
        {
            if(_symbol == null)
            {
                _symbol = new _LegendSymbolView(null, null);
            }
            return _symbol;
        }

        public void _setSymbol(ILegendSymbolView value)
        {
            _symbol = value;
        }

        public _ItemizedLegendItemDataModel(
            ILegendDataModel legend,
            string title,
            IStringFormatting stringFormatting)
        {
            _legend = legend;
            _titleText = title;
            _stringFormatting = stringFormatting;
        }

        /// <summary>
        /// The base returns a fresh empty list on each call, meaning no related plot definitions.
        /// </summary>
        public virtual List<IPlotDefinition> _relatedPlotDefinition(IPlotAreaView plotAreaView)
        {
            return new List<IPlotDefinition>();
        }

        public virtual string _title()
        {
            return _titleText;
        }

        public ILegendItemOption _getOption()
        {
            return _option;
        }

        public void _setOption(ILegendItemOption value)
        {
            _option = value;
        }

        public IColor _color()
        {
            return _itemColor;
        }
        public void _updateColor(IColor color)
        {
            if (_itemColor != color){
                _itemColor = color;
             }
        }

        /// <summary>
        /// Reads the format from the owning legend's definition, so the legend and its definition
        /// must be present. _generateTitle passes this value to the text proxy as its default
        /// format.
        /// </summary>
        protected string _labelFormat()
        {
            return this._legend._getDefinition()._format;
        }

        /// <summary>
        /// Explicit option text wins and ends the method. A null option, or an option without text,
        /// falls through to template generation. A null option leaves any previously stored option
        /// in place.
        /// </summary>
        public virtual void _applyOption(ILegendItemOption option)
        {
            if (option != null){
                _option = option;
                if (option.text != null){
                    _titleText = option.text;
                    return;
                }
            }
            _titleText = _generateTitle(this);
        }

        /// <summary>
        /// The engine reads the current title through the proxy's $text token. With the default
        /// template, the result is the existing title after string-object parsing. A null result
        /// falls back to _title unchanged. Plugin options are passed as null, so only the plot
        /// definition's plugin collection reaches the engine.
        /// </summary>
        protected virtual string _generateTitle(_ItemizedLegendItemDataModel model)
        {
            string template = _getTemplate(model);
            _TemplateSyntaxEngine engine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            ITemplateSyntaxExpression expression = engine.parse(template);
            _ItemizedLegendItemTextProxy _proxy = new _ItemizedLegendItemTextProxy(model, model._labelFormat(), _stringFormatting);
            List<IConfigPluginOption>  plugins = null;
            PluginCollection pluginCollection = _legend._getDefinition()._plotDefinition._pluginCollection;
            string text = engine.evaluate(expression, new 
                _TemplateProxyAgent(_proxy, null, _proxy), plugins, pluginCollection);
            if (text != null)
            {
                return _parseText(text);
            }
            else
            {
                return _title();
            }
        }

        /// <summary>
        /// Concatenates only the value of each parsed string object. A parse that yields no objects
        /// returns an empty string.
        /// </summary>
        protected string _parseText(string text)
        {
            List<IStringObject> items = StringObject._parse(text);
            String returnString = "";
            foreach (IStringObject item in items)
            {
                returnString += item.value;
            }
            return returnString;
        }

        /// <summary>
        /// Uses the legend option's template when one is set, and otherwise a default that prints
        /// only the item's own $text token.
        /// </summary>
        protected virtual string _getTemplate(_ItemizedLegendItemDataModel model)
        {
            ILegendOption option = model._legend._option;
            if (option != null)
            {
                if (option.template != null)
                {
                    return option.template;
                }
            }
            return "{item.$text}";
        }

        /// <summary>
        /// Exposes no interface by name; every query returns null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            return null;
        }
    }
}
