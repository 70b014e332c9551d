/*
 * Plain map plot with its points and the content sites that fill tooltip and data label templates.
 * _MapPlotData creates a _MapPointData1 for each item group, each with an optional keyed location.
 * A point returns a rectangle shape from its view and builds a new tooltip or label site on every
 * property read. Both sites share _MapContentSite, which resolves a template token to an object
 * with a name and a value, first from the plot's tooltip or text definitions and then from three
 * built-in literal tokens. A site's template is null when the plot has no matching definitions;
 * otherwise a configured template wins, or one is built from the encoding fields.
 */
using System.Collections.Generic;
using System.Linq;
using DataVisualization.options;
using DataVisualization.models;
using System.Dynamic;
using DataVisualization.plugins;
using DataVisualization.Map.options;

namespace DataVisualization.Map.models
{
    #region _MapPlotData
    internal class _MapPlotData
    : _BaseMapPlot
    {
        public _MapPlotData(_MapPlotView plotView, _DataSource dataSource, IPlotOption option)
            : base(plotView, dataSource, option)
        {

        }
        public override _PlotView _plotView()
        {
            return this.PlotView();
        }
        public _MapPlotView PlotView()
        {
            return base._plotView() as _MapPlotView;
        }
        public override List<_BaseMapPoint> _points()
        {
            return base._points();
        }
        /// <summary>
        /// The as cast turns points of other types into null entries, keeping the list aligned with
        /// _points().
        /// </summary>
        public List<_MapPointData1> Points()
        {
            return this._points().Select(i => i as _MapPointData1).ToList();
        }

        public override _EncodingsAnalyser _createEncodingsAnalyser(_DataSource dataSource)
        {
            return new _MapEncodingsAnalyser(dataSource._fields());
        }
        /// <summary>
        /// A null key leaves the point without a location; otherwise the location keeps the key and
        /// the view's coordinate system.
        /// </summary>
        public override _BaseMapPoint _createPoint(List<object> items, string key)
        {
            _IdentifyGeographicalLocation identify = null;
            if (key != null)
            {
                identify = new _IdentifyGeographicalLocation(this.PlotView()._coordinateSystemView(), key);
            }
            return new _MapPointData1(this, identify, items);
        }
    }
    #endregion
    #region _MapPointData
    internal class _MapPointData1
        : _BaseMapPoint
    {
        public _MapPointData1(_MapPlotData plot, IGeographicalLocation location, List<object> items)
            : base(plot, location, items)
        {

        }
        /// <summary>
        /// A new rectangle shape is built on every read from the point view's current rectangle.
        /// </summary>
        public override IShape Shape
        {
            get
            {
                return new RectangleShape(this._pointView._rectangle());
            }
        }
        #region Template
        /// <summary>
        /// Each read makes a fresh site, so a template and its tokens reflect the plot's current
        /// options and definitions, and the literal token cache lives only as long as that site.
        /// </summary>
        public override IContentSite tooltipContentSite
        {
            get
            {
                return (new _TooltipContentSite(this));
            }
        }
        public override IContentSite dataLabelContentSite
        {
            get
            {
                return (new _TextContentSite(this));
            }
        }
        public override _BaseMapPlot _plot()
        {
            return this.Plot();
        }
        public _MapPlotData Plot()
        {
            return base._plot() as _MapPlotData;
        }
        #endregion
    }
    #endregion

    #region _MapContentSite 
    internal abstract class _MapContentSite
        : IContentSite
    {
        protected string _template;
        protected _MapPointData1 _point;
        public abstract string template { get; }
        public string defaultProperty { get; } = "value";
        /// <summary>
        /// Keeps the point whose items supply every token value and whose parent plot supplies the
        /// definitions and options.
        /// </summary>
        public _MapContentSite(_MapPointData1 point)
        {
            this._point = point;
        }
        /// <summary>
        /// Built on first read and kept for the site's lifetime. It holds the three built-in token
        /// names valueField, colorField and detailFields, none of them with a default format.
        /// </summary>
        private List<LiteralToken> ___literalTokens;
        public List<LiteralToken> literalTokens
        {
            get
            {
                if (this.___literalTokens == null)
                {
                    var formatting = _Plugins._stringFormatting("Default");
                    this.___literalTokens = new List<LiteralToken>()
                    {
                        new LiteralToken(){ name="valueField", defaultFormat= null  },
                        new LiteralToken(){ name="colorField", defaultFormat= null },
                        new LiteralToken(){ name="detailFields", defaultFormat= null }
                    };
                }
                return this.___literalTokens;
            }
        }
        public abstract object fromToken(string token, double index);
        /// <summary>
        /// Returns an expando object whose name and value come from the first match. Any stops at
        /// the first definition whose name equals the token, so later duplicates are ignored. If no
        /// definition matches, the literal tokens are tried next. When nothing matches, or a
        /// literal token finds no field, the object comes back without a name or value rather than
        /// as null.
        /// </summary>
        protected object _fromTokenByType(string token, double index, List<_ContentDefinition> fieldsType)
        {
            dynamic result = new ExpandoObject();
            if (fieldsType.Any(item => { if (item.name == token) { result.name = item._label(); result.value = item._toItem(this._point._items()); return true; } return false; }))
            {
                return result;
            }
            else if (this.literalTokens.Any(item =>
            {
                if (item.name == token)
                {
                    // valueField reads the plot's value definition and leaves the result empty
                    // when that definition is null.
                    if (item.name == "valueField")
                    {
                        var field = this._point.parent._valueDefinition();
                        if (field != null)
                        {
                            result.name = field._label();
                            result.value = field._toItem(this._point._items());
                        }
                    }
                    else
                    {
                        // The other literal tokens look up a field list, and index picks one
                        // entry, truncated toward zero after the range check; for example, index
                        // 0.5 with one color field passes 0.5 < 1 and reads field 0. A null list,
                        // as for token names _fieldsFromToken does not handle, or an index out of
                        // range leaves the result empty.
                        var fields = this._fieldsFromToken(token);
                        if (fields != null && fields.Count > 0 && index >= 0 && index < fields.Count)
                        {
                            result.name = fields[(int)index]._label();
                            result.value = fields[(int)index]._field()._toItem(this._point._items());
                        }
                    }
                    return true;
                }
                return false;
            }))
            { }
            return result;
        }
        /// <summary>
        /// Maps a token name to the field behind the plot's color, shape or size legend. Only
        /// certain legend classes yield a field: color accepts itemized value, itemized range and
        /// binned range; shape accepts only itemized value; size accepts only itemized range. Any
        /// other or missing legend gives an empty list, and an unknown token name gives null.
        /// </summary>
        private List<_FieldDefinition> _fieldsFromToken(string tokenName)
        {
            var plot = this._point.parent;
            if (tokenName == "colorField")
            {
                var _colorDefinition = plot._colorDefinition();
                if (_colorDefinition != null)
                {
                    if (_colorDefinition is _ItemizedValueLegendDefinition)
                    {
                        return new List<_FieldDefinition>() { ((_ItemizedValueLegendDefinition)_colorDefinition)._fieldDefinition() };
                    }
                    if (_colorDefinition is _ItemizedRangeLegendDefinition)
                    {
                        return new List<_FieldDefinition> { ((_ItemizedRangeLegendDefinition)_colorDefinition)._fieldDefinition() };
                    }
                    if (_colorDefinition is _BinItemizedRangeLegendDefinition)
                    {
                        return new List<_FieldDefinition> { ((_BinItemizedRangeLegendDefinition)_colorDefinition)._fieldDefinition() };
                    }
                    return new List<_FieldDefinition>();
                }
                return new List<_FieldDefinition>();
            }
            else if (tokenName == "shapeField")
            {
                var _shapeDefinition = plot._shapeDefinition();
                if (_shapeDefinition != null)
                {
                    if (_shapeDefinition is _ItemizedValueLegendDefinition)
                    {
                        return new List<_FieldDefinition>() { ((_ItemizedValueLegendDefinition)_shapeDefinition)._fieldDefinition() };
                    }
                }
                return new List<_FieldDefinition>();
            }
            else if (tokenName == "sizeField")
            {
                var _sizeDefinition = plot._sizeDefinition();
                if (_sizeDefinition != null)
                {
                    if (_sizeDefinition is _ItemizedRangeLegendDefinition)
                    {
                        return new List<_FieldDefinition>() { ((_ItemizedRangeLegendDefinition)_sizeDefinition)._fieldDefinition() };
                    }
                }
                return new List<_FieldDefinition>();
            }
            return null;
        }
    }
    #endregion
    #region _TooltipContentSite
    internal class _TooltipContentSite
        : _MapContentSite
    {
        public _TooltipContentSite(_MapPointData1 point)
            : base(point)
        {
            var a = this._point.parent._option().config.tooltip.template;
        }
        /// <summary>
        /// Null when the plot has no tooltip definitions, even if a template is configured.
        /// Otherwise it returns the configured template, or a built one when that template is null.
        /// </summary>
        public override string template
        {
            get
            {
                var fields = this._point.parent._tooltipDefinitions();
                if(fields!=null && fields.Count>0)
                {
                    var tpl = this._point.parent._option().config.tooltip.template;
                    if (tpl != null) return tpl;
                    return this._defaultTemplate();
                }
                return null;
            }
        }
        /// <summary>
        /// Builds one line per distinct tooltip field name, in first-seen order, joined by
        /// newlines. For example, fields pop, pop, area give two lines, {pop.name}:{pop.value} and
        /// {area.name}:{area.value}. With no tooltip encoding fields the result is null.
        /// </summary>
        protected string _defaultTemplate()
        {
            var fields = this._point.parent._option().encodings.tooltip;
            List<string> tokens = new List<string>();
            if (fields.Count > 0)
            {
                foreach (var field in fields)
                {
                    if (tokens.IndexOf(field.field) == -1) tokens.Add(field.field);
                }
            }
            else
            {
                return null;
            }
            var values = tokens.Select(token => "{" + token + ".name}:{" + token + ".value}");
            return string.Join("\n", values);
        }

        /// <summary>
        /// Resolves the token against the plot's tooltip definitions first and then against the
        /// literal tokens.
        /// </summary>
        public override object fromToken(string token, double index)
        {
            return this._fromTokenByType(token, index, this._point.parent._tooltipDefinitions());
        }
    }
    #endregion
    #region _TextContentSite
    internal class _TextContentSite
        : _MapContentSite
    {
        public _TextContentSite(_MapPointData1 point)
            : base(point)
        {
            var a = this._point.parent._option().config.text.template;
        }
        /// <summary>
        /// Follows the same rule as the tooltip site, but uses the text definitions and the text
        /// template.
        /// </summary>
        public override string template
        {
            get
            {
                var fields = this._point.parent._textDefinitions();
                if(fields!=null && fields.Count>0)
                {
                    var tpl = this._point.parent._option().config.text.template;
                    if (tpl != null) return tpl;
                    return this._defaultTemplate();
                }
                return null;
            }
        }
        /// <summary>
        /// Works like the tooltip default, but each line holds only the value part; fields pop,
        /// area give {pop.value} and {area.value} on two lines.
        /// </summary>
        protected string _defaultTemplate()
        {
            var fields = this._point.parent._option().encodings.text;
            List<string> tokens = new List<string>();
            if (fields.Count > 0)
            {
                foreach (var field in fields)
                {
                    if (tokens.IndexOf(field.field) == -1) tokens.Add(field.field);
                }
            }
            else
            {
                return null;
            }
            var values = tokens.Select(token => "{" + token + ".value}");
            return string.Join("\n", values);
        }

        /// <summary>
        /// Resolves the token against the plot's text definitions first and then against the
        /// literal tokens.
        /// </summary>
        public override object fromToken(string token, double index)
        {
            return this._fromTokenByType(token, index, this._point.parent._textDefinitions());
        }
    }
    #endregion
}
