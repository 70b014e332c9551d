/*
 * Abstract base for the view of one data point. It wraps an optional point data model and exposes
 * it through model-style properties. It resolves the point's style, tooltip and data-label
 * templates by layering per-point overrides over plot-level and chart-level options. The
 * constructor builds a layout list view from the plot definition; _layout lays that list out after
 * _layoutContent, and _renderChildren renders it. Identity, adorner locations, data label content,
 * tooltip info, model proxy and style models are created on first use and cached. Hover and
 * selection flags feed _calculateStyle, and legend or data filtering hides the point through
 * _isVisible.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BasePointView<TOwnerView, TDataModel> : _BaseView<TOwnerView>, IPointView, IShowTooltipModel
        where TDataModel : IPointDataModel
        where TOwnerView : IView
    {
        /// <summary>
        /// Filled by the first _getAdornerLocations call and kept until _afterShapeChanged sets it
        /// back to null.
        /// </summary>
        private List<IPoint> _cachedAdornerLocations;

        protected abstract List<IPoint> _createAdornerLocations();

        public abstract IPlotView _getPlotView();

        /// <summary>
        /// Either built on first _id call or copied from another point by cloneId; once non-null it
        /// is never rebuilt.
        /// </summary>
        private string _identity;
        /// <summary>
        /// Null when the plot definition has no plot area definition for points; layout and child
        /// rendering of the list are then skipped.
        /// </summary>
        private readonly _PointLayoutListView _layoutListView;
        private bool _filtered;
        /// <summary>
        /// Created on the first ModelProxy query in queryInterface and returned by _modelProxy;
        /// null before that.
        /// </summary>
        private IModelProxy _proxy;
        /// <summary>
        /// Created on the first Tooltip query, and only when a data model exists.
        /// </summary>
        private ITooltipInfo _tooltip;

        /// <summary>
        /// Defaults are scale 1, visible for animation, not floated, no external style and empty
        /// coordinate lists. Without a style builder, a _PointStyleBuilder constructed with false
        /// is used.
        /// </summary>
        public _BasePointView(TOwnerView plotView = default, TDataModel data = default,IPointStyleBuilder pointStyleBuilder = default)
            : base(plotView)
        {
            this._animationVisible = true;
            this._scale = 1;
            this._externalStyle = null;
            this._floated = false;
            this._xs = new List<double>();
            this._ys = new List<double>();

            this._data = data;
            this._pointStyleBuilder =  pointStyleBuilder != null ? (IPointStyleBuilder)pointStyleBuilder : new _PointStyleBuilder<IPointView>(false);

            this._legendLightness = null;

            // Goes through the property, but since _filtered already starts false,
            // _onFilteredChanged is not called here.
            this._legendFiltered = false;

            // Building the list view calls _getDefinition and so the abstract _getPlotView during
            // construction, so an override of _getPlotView must already work at this point.
            this._layoutListView = this._createPointLayoutListView();
        }

        /// <summary>
        /// The setter calls _onFilteredChanged only when the value really changes; assigning the
        /// current value does nothing.
        /// </summary>
        public bool _legendFiltered
        {
            get
            {
                return this._filtered;
            }
            set
            {
                if (this._filtered != value)
                {
                    this._filtered = value;
                    this._onFilteredChanged(value);
                }
            }
        }

        protected virtual void _onFilteredChanged(bool filtered)
        {
        }

        /// <summary>
        /// Call after the point's geometry changes so that the next _getAdornerLocations call
        /// rebuilds the locations instead of returning stale ones.
        /// </summary>
        protected void _afterShapeChanged()
        {
            this._cachedAdornerLocations = null;
        }

        protected IPlotDefinition _getDefinition()
        {
            return _getPlotView()._getDefinition();
        }

        protected readonly TDataModel _data;
        /// <summary>
        /// Suffix that _id appends to the plot view's id to tell this point apart from the plot's
        /// other points; it is read only once, when the id is first built.
        /// </summary>
        protected virtual string _createIdentityContent()
        {
            return (Strings.Empty);
        }

        public abstract IShape _shape();

        protected IPointStyleBuilder _pointStyleBuilder;

        public IStyle _externalStyle { get; set; }
        public double _scale { get; set; }

        public virtual List<double> _getXs()
        {
            return _xs;
        }
        /// <summary>
        /// Stores the caller's list as is, so later changes to that list show through _getXs.
        /// </summary>
        public void _setXs(List<double> xs)
        {
            _xs = xs;
        }

        public virtual List<double> _getYs()
        {
            return _ys;
        }
        public void _setYs(List<double> ys)
        {
            _ys = ys;
        }

        public bool _floated { get; set; }

        protected List<double> _xs;
        protected List<double> _ys;

        protected void _onHoverChanged()
        {
        }

        protected void _onSelectedChanged()
        {
        }

        /// <summary>
        /// Because _id builds an identity only while _identity is null, the copied id is kept from
        /// then on.
        /// </summary>
        public void cloneId(IPointView source)
        {
            this._identity = source._id();
        }

        public IModelProxy _modelProxy()
        {
            return this._proxy;
        }

        #region IViewModel

        public abstract IViewModel parent { get; }

        public abstract IDataLabelOption text { get; }

        public virtual AttachmentAgentManager _getAttachmentAgentManager()
        {
            return null;
        }

        /// <summary>
        /// Caches the content on first use. The default factory returns null, so the cache stays
        /// empty and the factory runs again on every call until a subclass returns content.
        /// </summary>
        public IDataLabelContent _dataLabel()
        {
            if (this._dataLabelContent == null)
            {
                this._dataLabelContent = this._createDataLabelContent();
            }
            return this._dataLabelContent;
        }

        protected virtual IDataLabelContent _createDataLabelContent()
        {
            return default(IDataLabelContent);
        }

        /// <summary>
        /// Returns the template of the point's text option, or null when the option or its template
        /// is missing.
        /// </summary>
        protected string _customDataLabelTemplate()
        {
            var option = this.text;
            if (option != null && option.template != null)
            {
                return option.template;
            }

            return null;
        }

        /// <summary>
        /// Emits one template section per distinct field name, in first-seen order, joined with the
        /// default separator. For fields A, B, A the result holds sections for A and B only, with
        /// A's format taken from its first definition. Unlike the tooltip version, this passes
        /// false to getTemplateValueSection.
        /// </summary>
        protected virtual string _defaultDataLabelTemplate(List<IAggregateFieldEncodingDefinition> contentEncodingDefinitions)
        {
            var format = default(string);
            var parts = new List<string>();
            var fieldNames = new List<string>();
            foreach (var contentEncodingDefinition in contentEncodingDefinitions)
            {
                var fieldName = contentEncodingDefinition._dataFieldDefinition._dataField._name;
                if (!fieldNames.some(a => a == fieldName))
                {
                    format = contentEncodingDefinition._dataFieldDefinition._format;
                    parts.push(_EscapedCharacterStringUtility.getTemplateValueSection(fieldName, format, false));
                    fieldNames.push(fieldName);
                }
            }

            return parts.join(Strings.DefaultValueSeperator);
        }

        /// <summary>
        /// Doubles as getter and setter: a non-null instance replaces the stored view, while null
        /// only reads, so this call cannot clear it.
        /// </summary>
        public IDataLabelView _dataLabelView(IDataLabelView instance = null)
        {
            if (instance != null)
                this._dataLabelViewImpl = instance;
            return this._dataLabelViewImpl;
        }

        public virtual IShape _backgroundShape()
        {
            return this.___backgroundShape;
        }

        /// <summary>
        /// Returns the per-point style model only when it has been created through the style
        /// property and reports a change; otherwise null, which sends the style getters below to
        /// the plot options.
        /// </summary>
        public IDataPointStyleOption _internalStyle()
        {
            if (this._styleImpl != null && this._styleImpl._isChanged())
            {
                return this._styleImpl;
            }
            else
            {
                return null;
            }
        }
        public IDataPointStyleOption _internalSelectedStyle()
        {
            if (this._selectedStyleImpl != null && this._selectedStyleImpl._isChanged())
            {
                return this._selectedStyleImpl;
            }
            else
            {
                return null;
            }
        }
        public IDataPointStyleOption _internalUnselectedStyle()
        {
            if (this._unselectedStyleImpl != null && this._unselectedStyleImpl._isChanged())
            {
                return this._unselectedStyleImpl;
            }
            else
            {
                return null;
            }
        }

        protected virtual void _applyDataPointExternalStyle(IStyle style)
        {
            _StyleUtility._applyAllStyle(style, this._externalStyle);
        }

        /// <summary>
        /// Layers styles in rising priority: the built point style, then the selected or unselected
        /// style, then the hover style. Selection styles apply only when the plot area has a
        /// selection. The selected style is used when this point or the context is selected,
        /// otherwise the unselected one. For example, a hovered, unselected point in an area with a
        /// selection gets the base, unselected and hover layers.
        /// </summary>
        public virtual IStyle _calculateStyle(IRenderContext context)
        {
            var style = this._pointStyleBuilder._buildPointStyle(this);

            var selectedStyle = default(IStyle);
            var unselectedStyle = default(IStyle);
            var hoverStyle = default(IStyle);
            if (context.hasSelectionInPlotArea)
            {
                if (this._isSelected() || context.selected)
                {
                    selectedStyle = this._pointStyleBuilder._buildSelectedPointStyle(this, context.apiSelectedStyle);
                }
                else
                {
                    unselectedStyle = this._pointStyleBuilder._buildUnselectedPointStyle(this);
                }
            }
            if (this._isHover())
            {
                hoverStyle = this._pointStyleBuilder._buildHoverPointStyle(this);
            }

            var pointStyle = _StyleUtility._buildStyle();
            _StyleUtility._applyAllStyle(pointStyle, style);
            _StyleUtility._applyAllStyle(pointStyle, selectedStyle);
            _StyleUtility._applyAllStyle(pointStyle, unselectedStyle);
            _StyleUtility._applyAllStyle(pointStyle, hoverStyle);
            return pointStyle;
        }

        /// <summary>
        /// Yields content only when _createTooltipHtmlContent returns a non-empty string; the
        /// default returns null, so a point whose subclass does not override it shows no tooltip.
        /// </summary>
        public virtual ITooltipContent _tooltipContent()
        {
            var content = this._createTooltipHtmlContent(this.tooltip);
            var tooltipStyle = this._tooltipStyle();
            if (content != null && content.Length > 0)
            {
                return new _TextTooltipContent(content, tooltipStyle);
            }
            return default(ITooltipContent);
        }

        public virtual string _createTooltipHtmlContent(IPlotConfigTooltipOption option)
        {
            return default(string);
        }

        /// <summary>
        /// The custom template is used only when the option's scope equals Strings.Empty and the
        /// template is non-empty; any other scope gives null.
        /// </summary>
        protected string _customTooltipTemplate(IPlotConfigTooltipOption tooltipOption)
        {
            if (tooltipOption != null)
            {
                if (tooltipOption.scope == (Strings.Empty))
                {
                    if (tooltipOption.template != null && tooltipOption.template.Length > 0)
                    {
                        return tooltipOption.template;
                    }
                }
            }

            return default(string);
        }

        /// <summary>
        /// Same distinct-field rule as _defaultDataLabelTemplate, but passes true to
        /// getTemplateValueSection.
        /// </summary>
        protected virtual string _defaultTooltipTemplate(List<IAggregateFieldEncodingDefinition> contentEncodingDefinitions)
        {
            var format = default(string);
            var parts = new List<string>();
            var fieldNames = new List<string>();
            foreach (var contentEncodingDefinition in contentEncodingDefinitions)
            {
                var fieldName = contentEncodingDefinition._dataFieldDefinition._dataField._name;
                if (!fieldNames.some(a => a == fieldName))
                {
                    format = contentEncodingDefinition._dataFieldDefinition._format;
                    parts.push(_EscapedCharacterStringUtility.getTemplateValueSection(fieldName, format, true));
                    fieldNames.push(fieldName);
                }
            }

            return parts.join(Strings.DefaultValueSeperator);
        }

        /// <summary>
        /// Starts from _cloneOf the default text style and applies options in rising priority, with
        /// later calls winning. The order is chart-level fill, line and text, then the point
        /// tooltip's fill and line, then plot-level text, then the point tooltip's own text style.
        /// </summary>
        protected IStyle _tooltipStyle()
        {
            var tooltipStyle = _StyleCloneMaker._styleCloneMaker._cloneOf(_ViewUtility._defaultTextStyle());

            var plotAreaOption = this._getDefinition()._dvConfigOption;
            _OptionUtility._applyFillStyleFromStyleOption(tooltipStyle, plotAreaOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(tooltipStyle, plotAreaOption.style);
            _OptionUtility._applyTextStyleOption(tooltipStyle, plotAreaOption.textStyle);

            _OptionUtility._applyFillStyleFromStyleOption(tooltipStyle, this.tooltip.style);
            _OptionUtility._applyLineStyleFromStyleOption(tooltipStyle, this.tooltip.style);

            _OptionUtility._applyTextStyleOption(tooltipStyle, this._getDefinition()._plotConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(tooltipStyle, this.tooltip.textStyle);

            return tooltipStyle;
        }

        /// <summary>
        /// The default hit test accepts any position, so queryRelatedTooltipViewModel then depends
        /// only on whether tooltip content exists.
        /// </summary>
        public virtual bool contains(IPoint point)
        {
            return true;
        }

        /// <summary>
        /// Returns null when the plot definition has no plot area definition for points.
        /// </summary>
        private _PointLayoutListView _createPointLayoutListView()
        {
            var plotAreaDef = this._getDefinition().plotAreaDefinitionOfPoint;
            if (plotAreaDef != null)
            {
                return new _PointLayoutListView(this, plotAreaDef);
            }
            return null;
        }

        protected virtual IRectangle _pointsRect()
        {
            return null;
        }

        public IPointLayoutListView _pointLayoutListView()
        {
            return this._layoutListView;
        }

        #endregion IViewModel

        #region IView
        /// <summary>
        /// Sets both coordinate lists to null, so _getXs and _getYs return null after layout until
        /// an override fills them again.
        /// </summary>
        protected virtual void _layoutContent(IRender render, IRenderContext context)
        {
            this._xs = null;
            this._ys = null;
        }

        /// <summary>
        /// Renders the point layout list, when there is one, after this point's own element.
        /// </summary>
        protected override void _renderChildren(IRender render, IRenderContext context)
        {
            if (this._layoutListView != null)
            {
                this._layoutListView._render(render, context);
            }
        }

        #endregion IView

        public virtual IDataLabelView _createDataLabelView(IPlotConfigTextOption option)
        {
            return default(IDataLabelView);
        }

        /// <summary>
        /// Lookup order is a changed per-point style, then the plot config style, then 10. With no
        /// per-point change and a plot symbol size of 6, the result is 6.
        /// </summary>
        public virtual double _getStyleSymbolSize()
        {
            var style = this._internalStyle();
            if (style != null && style.symbolSize.HasValue)
            {
                return (double)style.symbolSize;
            }
            else
            {
                style = this._getDefinition()._plotConfigOption.style;
                if (style != null && style.symbolSize.HasValue)
                {
                    return (double)style.symbolSize;
                }
            }
            return 10;
        }

        /// <summary>
        /// An empty shape string counts as unset at both levels; when neither level has a shape,
        /// null is returned.
        /// </summary>
        public virtual string _getStyleSymbolShape()
        {
            var style = this._internalStyle();
            if (style != null && style.symbolShape != null && style.symbolShape != "")
            {
                return style.symbolShape;
            }
            else
            {
                style = this._getDefinition()._plotConfigOption.style;
                if (style != null && style.symbolShape != null && style.symbolShape != "")
                {
                    return style.symbolShape;
                }
            }
            return default(string);
        }

        /// <summary>
        /// Same two-level lookup as the symbol size, returning null when neither level sets a
        /// background color.
        /// </summary>
        public virtual IColorOption _getStyleBackgroundColor()
        {
            var style = this._internalStyle();
            if (style != null && style.backgroundColor != null)
            {
                return style.backgroundColor;
            }
            else
            {
                style = this._getDefinition()._plotConfigOption.style;
                if (style != null && style.backgroundColor != null)
                {
                    return style.backgroundColor;
                }
            }
            return default(IColorOption);
        }
        /// <summary>
        /// Three-level lookup: a changed per-point selected style, then the chart-level selected
        /// style, then the plot-level selected style, returning null if none sets a color.
        /// </summary>
        public IColorOption _getSelectedStyleBackgroundColor()
        {
            var style = this._internalSelectedStyle();
            if (style != null && style.backgroundColor != null)
            {
                return style.backgroundColor;
            }
            else
            {
                style = this._getDefinition()._dvConfigOption.selectedStyle;
                if (style != null && style.backgroundColor != null)
                {
                    return style.backgroundColor;
                }
                style = this._getDefinition()._plotConfigOption.selectedStyle;
                if (style != null && style.backgroundColor != null)
                {
                    return style.backgroundColor;
                }
            }
            return default(IColorOption);
        }
        /// <summary>
        /// Same three-level order as the selected variant, using the unselected styles.
        /// </summary>
        public IColorOption _getUnselectedStyleBackgroundColor()
        {
            var style = this._internalUnselectedStyle();
            if (style != null && style.backgroundColor != null)
            {
                return style.backgroundColor;
            }
            else
            {
                style = this._getDefinition()._dvConfigOption.unselectedStyle;
                if (style != null && style.backgroundColor != null)
                {
                    return style.backgroundColor;
                }
                style = this._getDefinition()._plotConfigOption.unselectedStyle;
                if (style != null && style.backgroundColor != null)
                {
                    return style.backgroundColor;
                }
            }
            return default(IColorOption);
        }

        /// <summary>
        /// Per-point changed style first, then the plot config style, otherwise null.
        /// </summary>
        public virtual IStrokeWidthOption _getStyleStrokeWidth()
        {
            var style = this._internalStyle();
            if (style != null && style.strokeWidth != null)
            {
                return style.strokeWidth;
            }
            else
            {
                style = this._getDefinition()._plotConfigOption.style;
                if (style != null && style.strokeWidth != null)
                {
                    return style.strokeWidth;
                }
            }
            return default(IStrokeWidthOption);
        }
        /// <summary>
        /// Same three-level order as _getSelectedStyleBackgroundColor, applied to stroke width.
        /// </summary>
        public IStrokeWidthOption _getSelectedStyleStrokeWidth()
        {
            var style = this._internalSelectedStyle();
            if (style != null && style.strokeWidth != null)
            {
                return style.strokeWidth;
            }
            else
            {
                style = this._getDefinition()._dvConfigOption.selectedStyle;
                if (style != null && style.strokeWidth != null)
                {
                    return style.strokeWidth;
                }
                style = this._getDefinition()._plotConfigOption.selectedStyle;
                if (style != null && style.strokeWidth != null)
                {
                    return style.strokeWidth;
                }
            }
            return default(IStrokeWidthOption);
        }
        /// <summary>
        /// Same three-level order as the unselected background color, applied to stroke width.
        /// </summary>
        public IStrokeWidthOption _getUnselectedStyleStrokeWidth()
        {
            var style = this._internalUnselectedStyle();
            if (style != null && style.strokeWidth != null)
            {
                return style.strokeWidth;
            }
            else
            {
                style = this._getDefinition()._dvConfigOption.unselectedStyle;
                if (style != null && style.strokeWidth != null)
                {
                    return style.strokeWidth;
                }
                style = this._getDefinition()._plotConfigOption.unselectedStyle;
                if (style != null && style.strokeWidth != null)
                {
                    return style.strokeWidth;
                }
            }
            return default(IStrokeWidthOption);
        }

        /// <summary>
        /// Delegates to the color builder held by the point style builder, passing this view.
        /// </summary>
        public IColor _getPointColor()
        {
            return this._pointStyleBuilder._pointColorBuilder._buildColor(this);
        }

        /// <summary>
        /// Splits on the end-of-line marker wrapped in double quotes, then rebuilds each piece from
        /// the values StringObject._parse yields. The split list itself is updated in place and
        /// returned. Null input gives an empty list.
        /// </summary>
        public List<string> _toLines(string str)
        {
            var lines = new List<string>();

            if (str != null)
            {
                var lineTexts = str.split($"{Characters.DOUBLE_QUOTE}{Strings.EndOfLine}{Characters.DOUBLE_QUOTE}");
                for (var i = 0; i < lineTexts.Count; i++)
                {
                    //convert escaped "\" and "\"" in line string to normal characters
                    var lineTextStringObjects = StringObject._parse(lineTexts.@get(i));
                    var newLineText = "";
                    foreach (var item in lineTextStringObjects)
                    {
                        newLineText += item.value;
                    }
                    lineTexts.@set(i, newLineText);
                }
                lines = lineTexts;
            }

            return lines;
        }

        /// <summary>
        /// Unlike _toLines, splits on the bare end-of-line marker and writes each line as one
        /// _startLine, _append, _endLine group in the HTML builder. Null or whitespace-only input
        /// gives an empty string.
        /// </summary>
        public string _toHtml(string str)
        {
            if (str != null && str.trim().Length > 0)
            {
                var lines = str.split(Strings.EndOfLine);
                var html = new _ContentHtmlBuilder();
                foreach (var line in lines)
                {
                    html._startLine();
                    var list = StringObject._parse(line);
                    foreach (var item in list)
                    {
                        html._append(item);
                    }
                    html._endLine();
                }
                return html._html();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns this view only when the position hits the point and tooltip content exists. The
        /// content is built here only to be tested; it is not kept.
        /// </summary>
        public IShowTooltipModel queryRelatedTooltipViewModel(double x, double y)
        {
            if (this.contains(new _Point(x, y)))
            {
                if (this._tooltipContent() != null)
                {
                    return this;
                }
            }
            return null;
        }
        #region _BaseView

        /// <summary>
        /// The six point-related names return this view itself. Tooltip info is created once, and
        /// only when a data model exists; otherwise the result is null. The model proxy is created
        /// on the first request whether or not data exists. Other names go to the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == InternalStrings.QueryInterface_Point ||
                name == InternalStrings.QueryInterface_DataPointLegendItem ||
                name == InternalStrings.QueryInterface_PointModel ||
                name == InternalStrings.QueryInterface_ShapeModel ||
                name == InternalStrings.QueryInterface_ShowTooltipModel ||
                name == InternalStrings.QueryInterface_QueryShowTooltipModel)
            {
                return this;
            }

            if (name == InternalStrings.QueryInterface_Tooltip)
            {
                if (this._data != null)
                {
                    if (this._tooltip == null)
                    {
                        this._tooltip = new _DataPointTooltipInfo(this);
                    }
                    return this._tooltip;
                }
                return null;
            }

            if (name == InternalStrings.QueryInterface_ModelProxy)
            {
                if (this._proxy == null)
                {
                    this._proxy = new ModelProxy(this);
                }
                return this._proxy;
            }

            return base.queryInterface(name);
        }

        public virtual ElementType type
        {
            get
            {
                return ElementType.Point;
            }
        }

        #endregion

        /// <summary>
        /// Runs _layoutContent, then lays the list view out inside _pointsRect. Because the default
        /// _pointsRect is null, the list is laid out only when a subclass supplies a rectangle.
        /// </summary>
        public void _layout(IRender render, IRenderContext context)
        {
            this._layoutContent(render, context);

            var pointsRect = this._pointsRect();
            if (this._layoutListView != null && pointsRect != null)
            {
                this._layoutListView._layout(render, pointsRect, context);
            }
        }

        /// <summary>
        /// Without data a new empty list is returned on every call, so adding to it has no effect.
        /// </summary>
        public List<object> items
        {
            get
            {
                if (this._data == null) 
                    return new List<object>();
                return this._data._dataSlices._items;
            }
        }

        public Dictionary<string, DataValueType> item
        {
            get
            {
                if (this._data == null)
                    return default(Dictionary<string, DataValueType>);
                return this._data._item();
            }
        }

        public IDataLabelOption _getTextOption()
        {
            return this.text;
        }

        /// <summary>
        /// Filtered data always hides the point; otherwise, as well as when there is no data model,
        /// only the legend filter flag decides.
        /// </summary>
        public virtual bool _isFiltered()
        {
            if (this._data == null)
                return this._legendFiltered;
            else if (!this._data._filtered)
                return this._legendFiltered;
            else
                return true;
        }
        public bool _isEmptyModel()
        {
            return this._data == null;
        }

        /// <summary>
        /// Returns the default value when there is no data model or no aggregate is given.
        /// </summary>
        public DataValueType _getAggregateValue(IDataField dataField, Aggregate? aggregate = default)
        {
            if (this._data != null && aggregate != null)
            {
                return this._data._getAggregateValue(dataField, (Aggregate)aggregate);
            }
            return default(DataValueType);
        }

        public IDataSlices _dataSlices
        {
            get
            {
                if (this._data == null)
                    return null;
                return this._data._dataSlices;
            }
        }

        /// <summary>
        /// Uses -1 as the index of a point without a data model.
        /// </summary>
        public double _dataIndex
        {
            get
            {
                if (this._data == null)
                    return -1;
                return this._data._dataIndex;
            }
        }

        private bool _hover;
        public bool _isHover()
        {
            return this._hover;
        }
        /// <summary>
        /// Calls _onHoverChanged only when the flag really changes.
        /// </summary>
        public void _updateHover(bool value)
        {
            if (this._hover != value)
            {
                this._hover = value;
                this._onHoverChanged();
            }
        }

        public virtual List<IPoint> _getAdornerLocations()
        {
            if (this._cachedAdornerLocations == null)
            {
                this._cachedAdornerLocations = this._createAdornerLocations();
            }
            return this._cachedAdornerLocations;
        }

        private bool _selected;
        public bool _isSelected()
        {
            return this._selected;
        }
        /// <summary>
        /// Calls _onSelectedChanged only when the flag really changes.
        /// </summary>
        public void _updateSelected(bool value)
        {
            if (this._selected != value)
            {
                this._selected = value;
                this._onSelectedChanged();
            }
        }

        /// <summary>
        /// Built once from the plot view's id followed by _createIdentityContent, then cached, so
        /// later changes to either are not reflected.
        /// </summary>
        public string _id()
        {
            if (this._identity == null)
            {
                this._identity = this._getPlotView()._id() + this._createIdentityContent();
            }
            return this._identity;
        }

        public void _applyConditionFormattingRule(IConditionalFormattingRule rule)
        {
            rule._evaluate(this);
        }

        public virtual void _afterApplyConditionFormattingRules()
        {
        }

        /// <summary>
        /// Returns the same value as _getLegendColor, set through _setLegendColor.
        /// </summary>
        public IColor color
        {
            get
            {
                return this._color;
            }
        }

        private IColor _color;
        public IColor _getLegendColor()
        {
            return this._color;
        }
        public void _setLegendColor(IColor color)
        {
            this._color = color;
        }

        private string _legendShape;
        public string _getLegendShape()
        {
            return this._legendShape;
        }
        public void _setLegendShape(string shape)
        {
            this._legendShape = shape;
        }

        private double? _legendSize;
        public double? _getLegendSize()
        {
            return this._legendSize;
        }
        public void _setLegendSize(double? size)
        {
            this._legendSize = size;
        }

        private IColor _legendBackgroundColor;
        public IColor _getLegendBackgroundColor()
        {
            return this._legendBackgroundColor;
        }
        public void _setLegendBackgroundColor(IColor color)
        {
            this._legendBackgroundColor = color;
        }

        private double? _legendLightness;
        public double? _getLegendLightness()
        {
            return this._legendLightness;
        }
        public void _setLegendLightness(double? lightness)
        {
            this._legendLightness = lightness;
        }

        #region IView

        /// <summary>
        /// Filtering hides the point whatever the base reports; otherwise both the base check and
        /// _animationVisible must be true.
        /// </summary>
        public override bool _isVisible()
        {
            if (this._isFiltered())
            {
                return false;
            }
            return base._isVisible() && this._animationVisible;
        }

        public bool _animationVisible { get; set; }

        #endregion IView

        #region model implement
        /// <summary>
        /// Without a data model the getter returns null and the setter silently ignores the value.
        /// </summary>
        public string additionalKind
        {
            get
            {
                if (this._data == null)
                    return default(string);
                return this._data.additionalKind;
            }
            set
            {
                if (this._data == null)
                    return;
                this._data.additionalKind = value;
            }
        }

        public bool selected
        {
            get
            {
                return this._isSelected();
            }

            set
            {
                this._updateSelected(value);
            }
        }

        public bool hover
        {
            get
            {
                return this._isHover();
            }

            set
            {
                this._updateHover(value);
            }
        }

        public bool isVisible()
        {
            return this._isVisible();
        }

        public IPlotModel plot
        {
            get
            {
                return _PlotViewModelUtility._toPlotModel(this._getPlotView());
            }
        }

        /// <summary>
        /// Visits plot areas through _traversePlotAreaView of the chart-level view reached from
        /// this point's plot. Each layout view's plot views are converted to models, and views with
        /// no model are skipped. A new list is built on every read.
        /// </summary>
        public List<IPlotModel> plots
        {
            get
            {
                List<IPlotModel> plotModels = new List<IPlotModel>();
                this._getPlotView()._getLayoutView()._getPlotAreaView()._getDvView()._traversePlotAreaView<ITraverseContext>(
                    (plotAreaView, context) =>
                    {
                        foreach (ILayoutView layoutView in plotAreaView._getLayoutViews())
                        {
                            foreach (IPlotView plotView in layoutView._findAllPlotViews())
                            {
                                var plotModel = _PlotViewModelUtility._toPlotModel(plotView);
                                if (plotModel != null)
                                {
                                    plotModels.push(plotModel);
                                }
                            }
                        }
                    }, null);

                return plotModels;
            }
        }

        public IPlotAreaModel plotArea
        {
            get
            {
                return _PlotAreaViewModelUtility._toPlotAreaModel(this._getPlotView()._getLayoutView()._getPlotAreaView());
            }
        }

        /// <summary>
        /// Returns the stored label view only when it also implements IDataLabelModel; otherwise
        /// null.
        /// </summary>
        public virtual IDataLabelModel dataLabel
        {
            get
            {
                var labelView = this._dataLabelView();
                if (labelView != null && labelView is IDataLabelModel)
                {
                    return labelView as IDataLabelModel;
                }
                return null;
            }
        }

        public abstract IPlotConfigTooltipOption tooltip { get; }


        private _DataPointStyleOptionModel _styleImpl;
        /// <summary>
        /// Created on first access and seeded from the plot config style. Only after this property
        /// has been read can _internalStyle return a per-point style.
        /// </summary>
        public IDataPointStyleOption style
        {
            get
            {
                if (this._styleImpl == null)
                {
                    this._styleImpl = this._createStyleModel();
                }
                return this._styleImpl;
            }
        }

        /// <summary>
        /// Subclasses can override this to seed the model from other options; it is called once, on
        /// the first read of style.
        /// </summary>
        protected virtual _DataPointStyleOptionModel _createStyleModel()
        {
            return new _DataPointStyleOptionModel(this._getDefinition()._plotConfigOption.style);
        }

        private _DataPointSelectionStyleOptionModel _selectedStyleImpl;
        /// <summary>
        /// Created on first access from the chart-level selected style, then merged with the
        /// plot-level selected style.
        /// </summary>
        public ISelectionStyleOption selectedStyle
        {
            get
            {
                if (this._selectedStyleImpl == null)
                {
                    this._selectedStyleImpl = new _DataPointSelectionStyleOptionModel(this._getDefinition()._dvConfigOption.selectedStyle);
                    this._selectedStyleImpl._mergeToInternalSelectionStyleOption(this._getDefinition()._plotConfigOption.selectedStyle);
                }
                return this._selectedStyleImpl;
            }
        }

        private _DataPointSelectionStyleOptionModel _unselectedStyleImpl;
        /// <summary>
        /// Built the same way as selectedStyle, from the chart-level and then plot-level unselected
        /// styles.
        /// </summary>
        public ISelectionStyleOption unselectedStyle
        {
            get
            {
                if (this._unselectedStyleImpl == null)
                {
                    this._unselectedStyleImpl = new _DataPointSelectionStyleOptionModel(this._getDefinition()._dvConfigOption.unselectedStyle);
                    this._unselectedStyleImpl._mergeToInternalSelectionStyleOption(this._getDefinition()._plotConfigOption.unselectedStyle);
                }
                return this._unselectedStyleImpl;
            }
        }

        /// <summary>
        /// Returns a new one-element list wrapping _shape() on every read.
        /// </summary>
        public List<IShape> shapes
        {
            get
            {
                return new List<IShape>() { this._shape() };
            }
        }

        /// <summary>
        /// Cache behind _dataLabel; stays null while the factory returns null.
        /// </summary>
        private IDataLabelContent _dataLabelContent;
        /// <summary>
        /// Stored and read through _dataLabelView.
        /// </summary>
        protected IDataLabelView _dataLabelViewImpl;
        protected IShape ___backgroundShape;
        protected IPlotConfigTooltipOption ___tooltipOption;

        #endregion
    }
}
