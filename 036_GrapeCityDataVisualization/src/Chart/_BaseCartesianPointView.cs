/*
 * Implements the shared view behaviour of one data point in a cartesian or radial series. It
 * builds the point's identity string, resolves style values through a four-level cascade and keeps
 * the stacked display values used for layout. It builds and paints the background band for the
 * point's category, and it answers template tokens for data labels and tooltips. The point reaches
 * its group, plot and axis views through its owner series view at call time, so it stores no
 * references to them. _resetLayout clears the display values, and the setters then fill them in.
 * The rectangle stored by _setRectangle is what trackers, hit tests, shapes and bounds read, so
 * those need layout to have set it first. Points without a data model carry their own x and y
 * dimension values instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract partial class _BaseCartesianPointView<TSeriesView, TDataModel> : _BasePointView<TSeriesView, TDataModel>, ICartesianPointView, IRectangleView, ITemplateProxy, ITokenProxy, IIdentifierProxy, ITextFormatProxy, IShowTrackerViewModel
    where TSeriesView : ICartesianSeriesView
    where TDataModel : ICartesianPointDataModel
    {
        /// <summary>
        /// Supplies the adorner locations for _createAdornerLocations. The constructor always sets
        /// it to the default rectangle-view builder, and nothing reassigns it.
        /// </summary>
        private readonly IRectangleViewAdornerLocationListBuilderCallback _cartesianPointViewAdornerLocationListBuilderCallback;
        /// <summary>
        /// Overlay items attached to this point. _overlayItemViews returns this same list object,
        /// so callers add to and remove from it directly.
        /// </summary>
        private readonly List<IOverlayItemView> _overlayItemViewList = new List<IOverlayItemView>();
        /// <summary>
        /// Optional x position that overrides the x value index in _getXPos. It stays null until
        /// _setXPos is called, and nothing in this class clears it again.
        /// </summary>
        private double? _posX;
        /// <summary>
        /// Data label option for this point. The text getter clones it lazily from the plot's data
        /// point label option and returns the cached instance on every later read.
        /// </summary>
        private GrapeCity.DataVisualization.Options.IDataLabelOption _text;
        /// <summary>
        /// Position of this point in its series' point view list. The previous and next properties
        /// index that list with it, so it must match the list order.
        /// </summary>
        private int _indexSet = 0;
        private double? _offset;
        private string _waterfallPointType;

        /// <summary>
        /// Lower or base display value from stacking; for range points and points without data it
        /// is the lower bound. _resetLayout sets it back to null.
        /// </summary>
        private double? _previousDisplayValue;
        /// <summary>
        /// Upper or current display value set during layout. When non-null it takes precedence over
        /// the value read from the data model.
        /// </summary>
        private double? _currentDisplayValue;

        /// <summary>
        /// Dimension values used only when the point has no data model. _setXDimensionValue fills
        /// the x value, and the y values are updated in place by _resetLayout, _setDisplayValue and
        /// _setPreviousDisplayValue.
        /// </summary>
        private IDimensionValue _xDimensionValue;
        private IDimensionValue _yDimensionValue;
        private IDimensionValue _yUpperDimensionValue;

        /// <summary>
        /// The point's own filter flag. _isFiltered ORs it with the base class state.
        /// </summary>
        private bool _filtered = false;
        private IRectangle _rectangle;
        /// <summary>
        /// Exposed through valueIsOutOfAxesRange and read or written only by other code.
        /// </summary>
        private bool _valueIsOutOfAxesRange = false;
        /// <summary>
        /// Scale filter state. _isVisible hides the point for any non-null value other than VALUE,
        /// and the background is hidden for DATETIME and CATEGORY.
        /// </summary>
        private _DataScaleFilteredType? _isDataFilteredByScaleType = null;

        /// <summary>
        /// A point view of a series: its data, its index in the series and its style builder (the
        /// default point style builder for null).
        /// </summary>
        protected _BaseCartesianPointView(TSeriesView ownerView, TDataModel data, int index, IPointStyleBuilder pointStyleBuilder = null)
            : base(ownerView, data, pointStyleBuilder)
        {
            _indexSet = index;
            // Every cartesian point uses the default rectangle-view adorner location builder,
            // regardless of its series.
            _cartesianPointViewAdornerLocationListBuilderCallback = _RectangleViewAdornerLocationListBuilderCallback._getDefaultBuilderCallback();
        }

        /// <summary>
        /// Add-only form of the dimension update. The value is added only when the dimension has an
        /// encoding definition and its default scale type is not ordinal. The three-argument
        /// overload below applies the same two checks and can also remove the value.
        /// </summary>
        private void _addXDimensionValue(IDimension dimension, IDimensionValue dimensionValue)
        {
            if (dimension._getDefinition()._getEncodingDefinition() != null)
            {
                if (dimension._getDefinition()._getDefaultScaleType() != GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
                {
                    dimension._addValue(dimensionValue);
                }
            }
        }

        /// <summary>
        /// Walks series view to group view to plot view on every call; nothing here is cached.
        /// </summary>
        protected ICartesianPlotView _getCartesianPlotView()
        {
            return _getCartesianGroupView()._getCartesianPlotView();
        }

        protected ICartesianGroupView _getCartesianGroupView()
        {
            return _getCartesianSeriesView()._getCartesianGroupView();
        }

        protected bool _isSwapedAxes()
        {
            return _getCartesianPlotView()._isSwapedAxes();
        }

        /// <summary>
        /// Returns the key of the series data model's detail value, or null when the series has no
        /// detail value. It is used in the identity string, the detail property and point path
        /// lookups.
        /// </summary>
        private GrapeCity.DataVisualization.Options.DataValueType _getDetailValue()
        {
            IDetailValue detailValue = _getCartesianSeriesView()._getCartesianSeriesDataModel()._detailValue();
            if (detailValue != null)
            {
                return detailValue._key();
            }
            return null;
        }

        /// <summary>
        /// Builds the identity string in this order: the x key parts joined by ".", the mirror
        /// dimension key for mirror groups, the raw x value, the y definition's identifier, the
        /// detail key and the aggregate text. The result is prefixed with "C" and passed through
        /// _toLowerCaseFirstLetter. For example, keys ["North","East"] start the content with
        /// "North.East".
        /// </summary>
        protected override string _createIdentityContent()
        {
            string idContent = "";
            TDataModel data = _data;
            // A point with a data model uses its own x value; otherwise it uses the dimension
            // value given through _setXDimensionValue.
            IDimensionValue dimenValue = (data != null ? data._xValue() : _xDimensionValue);
            if (dimenValue._keys.Count > 0)
            {
                var values = dimenValue._keys;
                var size = values.Count;
                for (var i = 0; i < size; i++)
                {
                    // Null keys are skipped, but the separator depends only on the position in the
                    // list. So ["A", null] produces "A." and [null, "B"] produces "B".
                    if (values[i] != null)
                    {
                        idContent += values[i].toString();
                        if (i < size - 1)
                        {
                            idContent += ".";
                        }
                    }
                }
            } 
            else
            {
                // With no x keys, the point's position in the plot-wide cartesian point view list
                // stands in for the x part. The result therefore changes if that list is
                // reordered.
                idContent += _getCartesianPlotView()._getCartesianPointViews().indexOf(this).toString();
            }

            if (_getCartesianGroupView() != null)
            {
                var groupDataModel = _getCartesianGroupView()._getCartesianGroupDataModel();
                // Only mirror group data models add the mirror dimension key. Points with the same
                // x and y in different mirror groups therefore still get different identities.
                if (groupDataModel is ICartesianMirrorGroupDataModel)
                {
                    var mirrorGroupDataModel = (groupDataModel as ICartesianMirrorGroupDataModel);
                    idContent += mirrorGroupDataModel._mirrorDimension()._key();
                }
            }

            idContent += _getXValue();

            IValueEncodingDefinition valueEncodingDefinition;
            valueEncodingDefinition = _getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition();

            idContent += valueEncodingDefinition._getIdentifier();

            idContent += this._getDetailValue();

            // The aggregate text is appended only for aggregate y definitions with a non-null
            // aggregate, so the same field read with different aggregates yields distinct
            // identities.
            if (valueEncodingDefinition is IAggregateValueEncodingDefinition)
            {
                var aggregate = (valueEncodingDefinition as IAggregateValueEncodingDefinition)._getAggregate();
                if (aggregate != null)
                {
                    idContent += aggregate.Value._toAggregateText();
                }
            }
            return ("C" + idContent)._toLowerCaseFirstLetter();
        }

        /// <summary>
        /// Builds the adorner locations through the builder callback chosen in the constructor,
        /// passing this point as the rectangle view.
        /// </summary>
        protected override List<IPoint> _createAdornerLocations()
        {
            return _cartesianPointViewAdornerLocationListBuilderCallback._buildAdornerLocations(this);
        }

        public int _index()
        {
            return _indexSet;
        }

        public override GrapeCity.DataVisualization.Options.IDataLabelOption text
        {
            get
            {
                // Cloned on first read from the plot's data point label option, using the plot
                // text definition's clone marker. Later reads return the same cached option
                // object.
                if (_text == null)
                {
                    _text = _getPlotView()._textDefinition().dataLabelCloneMarker._cloneOf(_getPlotView()._dataPointDataLabelOption());
                }
                return _text;
            }
        }

        public override GrapeCity.DataVisualization.Options.IPlotConfigTooltipOption tooltip
        {
            get
            {

                // Same lazy pattern as text, but the cache lives in the base class field
                // ___tooltipOption and the clone comes from the plot's data point tooltip option.
                if (___tooltipOption == null)
                {
                    ___tooltipOption = _PlotConfigTooltipOptionCloneMarker._plotConfigTooltipOptionCloneMarker._cloneOf(_getPlotView()._dataPointTooltipOption());
                }
                return ___tooltipOption;
            }
        }

        /// <summary>
        /// Produces data label lines by choosing a template, parsing it with the default syntax
        /// engine and evaluating it against this point's token, template and text format proxies.
        /// Null is returned when no template is chosen or the result has no lines.
        /// </summary>
        protected override IDataLabelContent _createDataLabelContent()
        {
            var contentDefinitions = _getPlotView()._getDefinition()._getEncodingsDefinition()._textEncodingDefinitions;
            string dataLabelTemplate = null;
            if (contentDefinitions != null)
            {
                // A template is chosen only when the plot has at least one text encoding. A custom
                // template wins; otherwise the default one is built from those encodings.
                if (contentDefinitions.Count > 0)
                {
                    dataLabelTemplate = _customDataLabelTemplate();
                    if (dataLabelTemplate == null)
                    {
                        dataLabelTemplate = _defaultDataLabelTemplate(contentDefinitions);
                    }
                }
            }
            // A null or empty template means the point shows no label; the engine is never invoked
            // in that case.
            if (dataLabelTemplate == null || dataLabelTemplate == "")
            {
                return null;
            }
            var engine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var syntax = engine.parse(dataLabelTemplate);
            var plugins = _getDefinition()._plotConfigOption.plugins;
            var pluginCollection = _getDefinition()._pluginCollection;
            // The token proxy gets the text encodings and the plot's string formatting. The text
            // format proxy gets the label option's format, so label formatting follows
            // text.format.
            var tokenProxy = new _PointViewTokenProxy(this, contentDefinitions, _getCartesianPlotView()._stringFormatting(), this);
            var textProxy = new _PointViewTextFormatProxy(text.format, this);
            var formattedText = engine.evaluate(syntax, new _TemplateProxyAgent(tokenProxy, this, textProxy), plugins, pluginCollection);
            // The evaluated text is split into lines, and an empty line list also yields no label
            // content.
            var formattedTextLines = _toLines(formattedText);
            if (formattedTextLines != null && formattedTextLines.Count > 0)
                return new _DataLabelContent(formattedTextLines, this);
            return null;
        }

        /// <summary>
        /// Emits one template section per distinct field name, in encoding order, and joins the
        /// sections with "_". For example, text encodings on Sales, Profit and Sales give two
        /// sections: Sales, then Profit. The repeated Sales is skipped by the name check.
        /// </summary>
        protected override string _defaultDataLabelTemplate(List<IAggregateFieldEncodingDefinition> contentDefinitions)
        {
            var template = new List<string>();

            var descriptions = new List<string>();

            foreach (var field in contentDefinitions)
            {
                var name = field._dataFieldDefinition._dataField._name;
                if (descriptions.some(a => a == name))
                    continue;
                var format = field._dataFieldDefinition._format;
                template.push(_EscapedCharacterStringUtility.getTemplateValueSection(name, format, false));
                descriptions.push(name);
            }

            return template.join("_");
        }

        /// <summary>
        /// Builds tooltip HTML by choosing a template, evaluating it with this point as both
        /// template and text format proxy, and converting the result with _toHtml. When the tooltip
        /// encoding list exists, a custom template is used even if the list is empty; the default
        /// template needs at least one encoding.
        /// </summary>
        public override string _createTooltipHtmlContent(GrapeCity.DataVisualization.Options.IPlotConfigTooltipOption option)
        {
            var contentDefinitions = _getCartesianPlotView()._getCartesianPlotDefinition()._encodingsDefinition._tooltipEncodingDefinitions;
            string tooltipTemplate = null;
            if (contentDefinitions != null)
            {
                tooltipTemplate = _customTooltipTemplate(option);
                if (tooltipTemplate == null)
                {
                    if (contentDefinitions.Count > 0)
                    {
                        tooltipTemplate = _defaultTooltipTemplate(contentDefinitions);
                    }
                }
            }

            var engine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var syntax = engine.parse(tooltipTemplate);
            var plugins = _getDefinition()._plotConfigOption.plugins;
            var pluginCollection = _getDefinition()._pluginCollection;
            var tokenProxy = new _PointViewTokenProxy(this, contentDefinitions, _getCartesianPlotView()._stringFormatting(), this);

            var formattedText = engine.evaluate(syntax, new _TemplateProxyAgent(tokenProxy, this, this), plugins, pluginCollection);
            return _toHtml(formattedText);
        }

        /// <summary>
        /// Builds the default tooltip template. "Category" comes first when a category encoding
        /// exists, then "Series" when the series has a detail value, then one section per remaining
        /// distinct field. For example, category Region, series Product and tooltip fields Region
        /// and Sales give "Category_Series_" followed by the Sales section.
        /// </summary>
        protected override string _defaultTooltipTemplate(List<IAggregateFieldEncodingDefinition> contentDefinitions)
        {
            var din = new List<string>();
            List<string> definitionIdsForTemplate = null;
            ICartesianCategoryEncodingDefinition cartesianCategoryEncodingDefinitions = null;

            cartesianCategoryEncodingDefinitions = _getCartesianPlotView()._getCartesianPlotDefinition()._encodingsDefinition._getCartesianCategoryEncodingDefinition();
            definitionIdsForTemplate = new List<string>();
            if (cartesianCategoryEncodingDefinitions != null)
            {
                din.push("Category");
                // Only the first category field's name is recorded, so only that field is kept out
                // of the later field sections.
                definitionIdsForTemplate.push(cartesianCategoryEncodingDefinitions._dataFieldDefinitions[0]._dataField._name);
            }

            var seriesEncodingDefinition = _getSeriesEncodingDefinition();
            if(seriesEncodingDefinition != null)
            {
                din.push("Series");
                definitionIdsForTemplate.push(seriesEncodingDefinition._definition()._dataFieldDefinition._dataField._name);
            }

            // Field names already covered by Category, Series or an earlier section are skipped,
            // and the format flag passed here is true, unlike the data label template.
            foreach (var definition in contentDefinitions)
            {
                var name = definition._dataFieldDefinition._dataField._name;
                if (definitionIdsForTemplate.some(a => a == name))
                    continue;
                var format = definition._dataFieldDefinition._format;
                din.push(_EscapedCharacterStringUtility.getTemplateValueSection(name, format, true));
                definitionIdsForTemplate.push(name);
            }

            return din.join("_");
        }

        /// <summary>
        /// Starts from the plot config style and merges the series data model's style into it. The
        /// per-point model therefore begins with series values layered over plot-wide ones.
        /// </summary>
        protected override _DataPointStyleOptionModel _createStyleModel()
        {
            var internalStyle = new _DataPointStyleOptionModel(_getDefinition()._plotConfigOption.style);

            var seriesDataModel = _getCartesianSeriesView()._getCartesianSeriesDataModel();

            _DataPointStyleOptionExtension._mergeToInternalDataPointStyleOption(internalStyle, seriesDataModel._seriesStyle());

            return internalStyle;
        }

        /// <summary>
        /// Returns the position set by _setXPos, or else the x value index. Before _setXPos is
        /// called, the point needs a data model or an x dimension value, because .Value on a null
        /// index throws InvalidOperationException.
        /// </summary>
        public double _getXPos()
        {
            if (_posX == null)
            {
                return _getXValueIndex().Value;
            }
            return _posX.Value;
        }

        public void _setXPos(double value)
        {
            _posX = value;
        }

        public List<IOverlayItemView> _overlayItemViews()
        {
            return _overlayItemViewList;
        }

        /// <summary>
        /// A new manager and rectangle attachment agent are created on each call. Agents work from
        /// the rectangle current at creation time rather than one cached here.
        /// </summary>
        public override AttachmentAgentManager _getAttachmentAgentManager()
        {
            return new AttachmentAgentManager(new _CartesianPointViewRectangleAttachmentAgent(this));
        }

        /// <summary>
        /// Asks the owning plot whether it is reversed; the plot view is cast to
        /// ICartesianPlotView, so a non-cartesian plot yields null here.
        /// </summary>
        public bool _reversed()
        {
            return (_getPlotView() as ICartesianPlotView)._reversed();
        }

        /// <summary>
        /// Builds one tracker per configured tracker option that yields one. Options that map to
        /// null, such as KEEP, are dropped, so the list can be shorter than the config or empty.
        /// </summary>
        public virtual List<ITracker> _tracker()
        {
            var trackers = new List<ITracker>();

            foreach (var option in _getDefinition()._plotConfigOption.trackers)
            {
                var tracker = _getTrackerWithOption(option);
                if (tracker != null)
                {
                    trackers.push(tracker);
                }
            }
            return trackers;
        }

        protected virtual ITracker _getTrackerWithOption(GrapeCity.DataVisualization.Options.ITrackerOption option)
        {
            // KEEP and every tracker type other than LINE produce nothing. LINE also produces
            // nothing unless the x axis is a line axis.
            if (option.type == GrapeCity.DataVisualization.Options.TrackerType.KEEP)
            {
                return null;
            }
            if (option.type == GrapeCity.DataVisualization.Options.TrackerType.LINE)
            {
                var xAxisView = _getCartesianGroupView()._xAxisView();
                if (xAxisView is ILineAxisView)
                {
                    var view = xAxisView as ILineAxisView;
                    _Point point1, point2;

                    // With swapped axes, the line is horizontal through the vertical middle of the
                    // point rectangle and spans the axis plot rectangle's width. Otherwise it is
                    // vertical through the horizontal middle and spans the plot height.
                    if (_isSwapedAxes())
                    {
                        var top = _getRectangle().top + _getRectangle().height / 2;

                        point1 = new _Point(view._plotRect().left, top);
                        point2 = new _Point(view._plotRect().right, top);
                    }
                    else
                    {
                        var left = _getRectangle().left + _getRectangle().width / 2;
                        point1 = new _Point(left, view._plotRect().top);
                        point2 = new _Point(left, view._plotRect().bottom);
                    }

                    return new _CartesianTrackLine(option, point1, point2, _getRectangle());
                }
            }
            return null;
        }

        /// <summary>
        /// Hit test used for tracker display: the point answers with itself when its shape contains
        /// (x, y) and null otherwise.
        /// </summary>
        public IShowTrackerViewModel _queryRelatedViewModel(double x, double y)
        {
            var point = new _Point(x, y);
            if (contains(point))
            {
                return this;
            }
            return null;
        }

        public override IShape _shape()
        {
            // The shape is rebuilt from the stored rectangle's center and size on each call, so it
            // reflects the latest _setRectangle.
            return new _RectangleShape(_getRectangle().center.x, _getRectangle().center.y, _getRectangle().width, _getRectangle().height, 0);
        }

        /// <summary>
        /// Picks the background fill. The style cascade gives the base color. When the plot area
        /// has a selection, a selected point takes the selected style color and then any
        /// API-selected style background color, which wins last. An unselected point takes the
        /// unselected style color. A null at any step keeps the earlier color.
        /// </summary>
        protected GrapeCity.DataVisualization.Options.IColorOption _backgroundColor(IRenderContext context)
        {
            var color = _getStyleBackgroundColor();
            if (context.hasSelectionInPlotArea)
            {
                if (_isSelected())
                {
                    var selectedColor = _getSelectedStyleBackgroundColor();
                    if (selectedColor != null)
                    {
                        color = selectedColor;
                    }

                    var selectedStyle = context.apiSelectedStyle;
                    if (selectedStyle != null)
                    {
                        if (selectedStyle.backgroundColor != null)
                        {
                            color = selectedStyle.backgroundColor;
                        }
                    }
                }
                else
                {
                    var unselectedColor = _getUnselectedStyleBackgroundColor();
                    if (unselectedColor != null)
                    {
                        color = unselectedColor;
                    }
                }
            }

            return color;
        }
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            base._layoutContent(render, context);

            // Clearing ___backgroundShape after the base layout discards any background shape held
            // from before this layout pass.
            ___backgroundShape = null;
        }

        /// <summary>
        /// Builds the cartesian background band for this point's category. It spans 0.47 of the
        /// minimum dimension value distance on each side of the point's x scale value, clamped to
        /// the x axis range. The band covers the whole y axis range. For example, with x 3, unit 1
        /// and an x axis from 0 to 3, the band runs from 2.53 to 3.
        /// </summary>
        protected IShape _buildCartesianBackgroundShape()
        {
            double? originValue = null, originPos = null, originValue2 = null, originPos2 = null;
            var xAxisView = _getCartesianGroupView()._xAxisView();
            var yAxisView = _getCartesianGroupView()._yAxisView();

            var minDistanceInDimensionValues = _getCartesianPlotView()._minDistanceInDimensionValues();
            // When the plot reports no minimum distance, one unit is used, so the band is 0.94
            // units wide before clamping.
            double dimensionValueUnit = (minDistanceInDimensionValues != null) ? minDistanceInDimensionValues.Value : 1;


            // A null x scale value is treated as 0, which places the band at the axis start.
            var xPos = _getCartesianGroupView()._getXScaleValue(this);
            double min = Math.max(
                (xPos ?? 0) - dimensionValueUnit * 0.47,
                xAxisView._scaleModel._minimum
            );
            double max = Math.min(
                (xPos ?? 0) + dimensionValueUnit * 0.47,
                xAxisView._scaleModel._maximum
            );

            // With swapped axes the x band maps along the vertical direction and the full y range
            // horizontally. The variable roles swap so that the rectangle below is always built as
            // horizontal center, vertical center, width, height.
            if (_isSwapedAxes())
            {
                originValue = yAxisView._scaleModel._value(yAxisView._scaleModel._minimum);
                originPos = xAxisView._scaleModel._value(min);
                originValue2 = yAxisView._scaleModel._value(yAxisView._scaleModel._maximum);
                originPos2 = xAxisView._scaleModel._value(max);
            }
            else
            {
                originValue = xAxisView._scaleModel._value(min);
                originPos = yAxisView._scaleModel._value(yAxisView._scaleModel._minimum);
                originValue2 = xAxisView._scaleModel._value(max);
                originPos2 = yAxisView._scaleModel._value(yAxisView._scaleModel._maximum);
            }

            // If any of the four scale mappings returns null, no shape is built and the background
            // is not drawn.
            if (originValue != null && originPos != null && originValue2 != null && originPos2 != null)
                return new _RectangleShape(((double)originValue + (double)originValue2) / 2, ((double)originPos + (double)originPos2) / 2, Math.abs((double)originValue2 - (double)originValue), Math.abs((double)originPos2 - (double)originPos), 0);

            return null;
        }

        /// <summary>
        /// Radial counterpart of the band. It returns a donut segment centered on the y axis
        /// center, or null when either axis is not radial.
        /// </summary>
        protected IShape _buildRadialBackgroundShape()
        {
            var xAxisView = _getCartesianGroupView()._xAxisView();
            var yAxisView = _getCartesianGroupView()._yAxisView();

            var minDistanceInDimensionValues = _getCartesianPlotView()._minDistanceInDimensionValues();
            double dimensionValueUnit = (minDistanceInDimensionValues != null) ? (double)minDistanceInDimensionValues.Value : 1;

            var xPos = _getCartesianGroupView()._getXScaleValue(this);
            if (xAxisView is IRadialAxisView && yAxisView is IRadialAxisView)
            {
                IRadialAxisView xRadialAxisView = xAxisView as IRadialAxisView;
                IRadialAxisView yRadialAxisView = yAxisView as IRadialAxisView;

                _Point center = new _Point(yRadialAxisView._cx, yRadialAxisView._cy);

                // With swapped axes, the radii run across the full y range, and the sweep is the
                // clamped ±0.47-unit x band. For example, sweep values 30 and 50 give a start of
                // 30 and a sweep of 20.
                if (_isSwapedAxes())
                {
                    double? radiusValue1 = yRadialAxisView._scaleModel._value(yRadialAxisView._scaleModel._maximum);
                    double? radiusValue2 = yRadialAxisView._scaleModel._value(yRadialAxisView._scaleModel._minimum);

                    double? sweepValue1 = xRadialAxisView._scaleModel._value(Math.max(
                        (xPos ?? 0) - dimensionValueUnit * 0.47,
                        xRadialAxisView._scaleModel._minimum
                    ));
                    double? sweepValue2 = xRadialAxisView._scaleModel._value(Math.min(
                        (xPos ?? 0) + dimensionValueUnit * 0.47,
                        xRadialAxisView._scaleModel._maximum
                    ));

                    // Null mapped values become 0, so a failed mapping gives a zero radius or
                    // angle instead of skipping the shape.
                    double radiusValue1Double = (radiusValue1 == null) ? 0 : (double)radiusValue1;
                    double radiusValue2Double = (radiusValue2 == null) ? 0 : (double)radiusValue2;
                    double sweepValue1Double = (sweepValue1 == null) ? 0 : (double)sweepValue1;
                    double sweepValue2Double = (sweepValue2 == null) ? 0 : (double)sweepValue2;
                    double sweepValueDiff = sweepValue2Double - sweepValue1Double;

                    return new _DonutShape(center, radiusValue1Double, radiusValue2Double, sweepValue1Double, sweepValueDiff);
                }
                else
                {
                    // Without swapping, the clamped x band, shifted by the x axis radius offset,
                    // gives the two radii. The angles come from the y axis start angle and sweep,
                    // so the segment is a ring across the y axis sweep.
                    var sweep1 = xRadialAxisView._scaleModel._value(Math.min(
                        (xPos ?? 0) + xRadialAxisView._getRadiusOffset() + dimensionValueUnit * 0.47,
                        xRadialAxisView._scaleModel._maximum
                    ));
                    var sweep2 = xRadialAxisView._scaleModel._value(Math.max(
                        (xPos ?? 0) + xRadialAxisView._getRadiusOffset() - dimensionValueUnit * 0.47,
                        xRadialAxisView._scaleModel._minimum
                    ));

                    double sweep1Double = (sweep1 == null) ? 0 : (double)sweep1;
                    double sweep2Double = (sweep2 == null) ? 0 : (double)sweep2;

                    return new _DonutShape(center, sweep1Double, sweep2Double, yRadialAxisView._startAngle(), yRadialAxisView._sweep);
                }
            }

            return null;
        }

        /// <summary>
        /// Paints the background band when it is visible, has a color and has a shape. The drawing
        /// sits between beginTransform and restoreTransform, so the fill settings changed here do
        /// not leak to later drawing.
        /// </summary>
        public virtual void _renderBackground(IRender render, IRenderContext context)
        {
            if (!_isBackgroundVisible())
            {
                return;
            }

            IColor legendBackgroundColor = _getLegendBackgroundColor();
            GrapeCity.DataVisualization.Options.IColorOption color = _backgroundColor(context);
            // The legend color alone is enough to paint, even when the style cascade and selection
            // give no color.
            if (color != null || legendBackgroundColor != null)
            {
                var outerShape = _backgroundShape();
                if (outerShape != null)
                {
                    render.beginTransform();
                    // Fill opacity is cleared first so that an opacity left by earlier drawing
                    // does not apply to the band.
                    render.fillOpacity = null;                    

                    if (legendBackgroundColor != null)
                    {
                        render.fill = legendBackgroundColor;
                    }
                    // The color option is applied after the legend color, so when both exist the
                    // option is applied last.
                    if (color != null)
                    {
                        render._applyFillOption(color);
                    }

                    var borderRadiusOption = _getStyleBorderRadius();
                    if (outerShape is _RectangleShape)
                    {
                        // A rounded rectangle path is tried first from the border radius. When it
                        // returns null, a plain rectangle with the same bounds is drawn.
                        var path = _PathUtility._buildRectangleWithBorderRadius(
                            (outerShape as _RectangleShape).center.x - (outerShape as _RectangleShape).size.width / 2,
                            (outerShape as _RectangleShape).center.y - (outerShape as _RectangleShape).size.height / 2,
                            (outerShape as _RectangleShape).size.width,
                            (outerShape as _RectangleShape).size.height,
                            borderRadiusOption
                            );
                        if (path != null)
                            render.drawPath(path, GrapeCity.DataVisualization.Options.PathFillType.WINDING, GrapeCity.DataVisualization.Options.LineCap.ROUND, GrapeCity.DataVisualization.Options.LineJoin.ROUND, null, null);
                        else
                            render.drawRect((outerShape as _RectangleShape).center.x - (outerShape as _RectangleShape).size.width / 2,
                            (outerShape as _RectangleShape).center.y - (outerShape as _RectangleShape).size.height / 2,
                            (outerShape as _RectangleShape).size.width,
                            (outerShape as _RectangleShape).size.height, null, null);
                    }
                    else if (outerShape is _DonutShape)
                    {
                        // For donut shapes a rounded segment path is tried first. When it returns
                        // null, a plain donut with the same geometry is drawn.
                        var path = _PathUtility._buildDonutSegmentWithBorderRadius(
                            (outerShape as _DonutShape).center.x,
                            (outerShape as _DonutShape).center.y,
                            (outerShape as _DonutShape).radius,
                            (outerShape as _DonutShape).innerRadius,
                            (outerShape as _DonutShape).startAngle,
                            (outerShape as _DonutShape).sweepAngle,
                            borderRadiusOption
                        );
                        if (path != null)
                            render.drawPath(path, GrapeCity.DataVisualization.Options.PathFillType.WINDING, GrapeCity.DataVisualization.Options.LineCap.ROUND, GrapeCity.DataVisualization.Options.LineJoin.ROUND, null, null);
                        else
                            render.drawDonut(
                            (outerShape as _DonutShape).center.x,
                            (outerShape as _DonutShape).center.y,
                            (outerShape as _DonutShape).radius,
                            (outerShape as _DonutShape).innerRadius,
                            (outerShape as _DonutShape).startAngle,
                            (outerShape as _DonutShape).sweepAngle, null, null);
                    }
                    render.restoreTransform();
                }
            }
        }

        /// <summary>
        /// The background is hidden for filtered points and for points filtered out by a DATETIME
        /// or CATEGORY scale. A VALUE scale filter or none leaves it visible.
        /// </summary>
        private bool _isBackgroundVisible()
        {
            if (_isFiltered())
            {
                return false;
            }
            var scaleType = _dataScaleFilteredType;
            if (scaleType == _DataScaleFilteredType.DATETIME || scaleType == _DataScaleFilteredType.CATEGORY)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the plot whether the display value is positive. Without a display value, null is
        /// passed to _yPositive.
        /// </summary>
        public bool _isPositive()
        {
            double? value = null;
            var dp = _getDisplayValue();
            if (dp != null)
            {
                value = dp.value;
            }
            return (_getPlotView() as ICartesianPlotView)._yPositive(value);
        }

        /// <summary>
        /// Resolves the symbol size from the point's own style, then the series view style, then
        /// the series data model style, then the plot config style. The first non-null value wins,
        /// and the default is 5.
        /// </summary>
        public override double _getStyleSymbolSize()
        {
            var internalStyle = _internalStyle();
            if (internalStyle != null && internalStyle.symbolSize != null)
            {
                return internalStyle.symbolSize.Value;
            }

            internalStyle = _getCartesianSeriesView()._internalStyle();
            if (internalStyle != null && internalStyle.symbolSize != null)
            {
                return internalStyle.symbolSize.Value;
            }

            internalStyle = _getCartesianSeriesView()._getCartesianSeriesDataModel()._seriesStyle();
            if (internalStyle != null && internalStyle.symbolSize != null)
            {
                return internalStyle.symbolSize.Value;
            }

            internalStyle = _getDefinition()._plotConfigOption.style;
            if (internalStyle != null && internalStyle.symbolSize != null)
            {
                return internalStyle.symbolSize.Value;
            }
            return 5;
        }

        /// <summary>
        /// Same four-level cascade as the symbol size, but empty strings count as unset, so an
        /// empty point shape falls through to the series. Null is returned when no level sets a
        /// shape.
        /// </summary>
        public override string _getStyleSymbolShape()
        {
            var internalStyle = _internalStyle();
            if (internalStyle != null && internalStyle.symbolShape != null && internalStyle.symbolShape != "")
            {
                return internalStyle.symbolShape;
            }

            internalStyle = _getCartesianSeriesView()._internalStyle();
            if (internalStyle != null && internalStyle.symbolShape != null && internalStyle.symbolShape != "")
            {
                return internalStyle.symbolShape;
            }

            internalStyle = _getCartesianSeriesView()._getCartesianSeriesDataModel()._seriesStyle();
            if (internalStyle != null && internalStyle.symbolShape != null && internalStyle.symbolShape != "")
            {
                return internalStyle.symbolShape;
            }

            internalStyle = _getDefinition()._plotConfigOption.style;
            if (internalStyle != null && internalStyle.symbolShape != null && internalStyle.symbolShape != "")
            {
                return internalStyle.symbolShape;
            }
            return null;
        }
        /// <summary>
        /// Same four-level cascade for the background color, returning null when no level sets one.
        /// _backgroundColor then layers selection state over this result.
        /// </summary>
        public override GrapeCity.DataVisualization.Options.IColorOption _getStyleBackgroundColor()
        {
            var internalStyle = _internalStyle();
            if (internalStyle != null && internalStyle.backgroundColor != null)
            {
                return internalStyle.backgroundColor;
            }

            internalStyle = _getCartesianSeriesView()._internalStyle();
            if (internalStyle != null && internalStyle.backgroundColor != null)
            {
                return internalStyle.backgroundColor;
            }

            internalStyle = _getCartesianSeriesView()._getCartesianSeriesDataModel()._seriesStyle();
            if (internalStyle != null && internalStyle.backgroundColor != null)
            {
                return internalStyle.backgroundColor;
            }

            internalStyle = _getDefinition()._plotConfigOption.style;
            if (internalStyle != null && internalStyle.backgroundColor != null)
            {
                return internalStyle.backgroundColor;
            }
            return null;
        }

        /// <summary>
        /// Same cascade for the border radius. A null result makes the rectangle and donut path
        /// builders in _renderBackground work without a radius option.
        /// </summary>
        public GrapeCity.DataVisualization.Options.IBorderRadiusOption _getStyleBorderRadius()
        {
            var internalStyle = _internalStyle();
            if (internalStyle != null && internalStyle.borderRadius != null)
            {
                return internalStyle.borderRadius;
            }

            internalStyle = _getCartesianSeriesView()._internalStyle();
            if (internalStyle != null && internalStyle.borderRadius != null)
            {
                return internalStyle.borderRadius;
            }

            internalStyle = _getCartesianSeriesView()._getCartesianSeriesDataModel()._seriesStyle();
            if (internalStyle != null && internalStyle.borderRadius != null)
            {
                return internalStyle.borderRadius;
            }

            internalStyle = _getDefinition()._plotConfigOption.style;
            if (internalStyle != null && internalStyle.borderRadius != null)
            {
                return internalStyle.borderRadius;
            }
            return null;
        }

        /// <summary>
        /// Same four-level cascade for the stroke width, returning null when no level sets one.
        /// </summary>
        public override GrapeCity.DataVisualization.Options.IStrokeWidthOption _getStyleStrokeWidth()
        {
            var internalStyle = _internalStyle();
            if (internalStyle != null && internalStyle.strokeWidth != null)
            {
                return internalStyle.strokeWidth;
            }

            internalStyle = _getCartesianSeriesView()._internalStyle();
            if (internalStyle != null && internalStyle.strokeWidth != null)
            {
                return internalStyle.strokeWidth;
            }

            internalStyle = _getCartesianSeriesView()._getCartesianSeriesDataModel()._seriesStyle();
            if (internalStyle != null && internalStyle.strokeWidth != null)
            {
                return internalStyle.strokeWidth;
            }

            internalStyle = _getDefinition()._plotConfigOption.style;
            if (internalStyle != null && internalStyle.strokeWidth != null)
            {
                return internalStyle.strokeWidth;
            }
            return null;
        }

        /// <summary>
        /// The point's extent for the base class is simply its layout rectangle.
        /// </summary>
        protected override IRectangle _pointsRect()
        {
            return _getRectangle();
        }

        /// <summary>
        /// Keeps the group's x and y dimensions in step with the filter state. Filtering removes
        /// this point's values and unfiltering adds them back. A point with data contributes its x
        /// value and every y value; a point without data contributes its own x, upper y and lower y
        /// values, skipping the null ones.
        /// </summary>
        protected override void _onFilteredChanged(bool filtered)
        {
            TDataModel data = _data;
            var xAxis = _getCartesianGroupView()._getCartesianGroupDataModel()._x();
            var yAxis = _getCartesianGroupView()._getCartesianGroupDataModel()._y();
            if (data != null)
            {
                this._addXDimensionValue(xAxis, data._xValue(), filtered);

                foreach (var yValue in data._yValues())
                {
                    this._addXDimensionValue(yAxis, yValue, filtered);
                }
            }
            else
            {
                this._addXDimensionValue(xAxis, _xDimensionValue, filtered);
                if (_yUpperDimensionValue != null)
                {
                    this._addXDimensionValue(yAxis, _yUpperDimensionValue, filtered);
                }
                if (_yDimensionValue != null)
                {
                    this._addXDimensionValue(yAxis, _yDimensionValue, filtered);
                }
            }
        }

        /// <summary>
        /// Both checks must pass before any change: the dimension needs an encoding definition, and
        /// its default scale must not be ordinal. Ordinal dimensions are never changed by
        /// filtering.
        /// </summary>
        private void _addXDimensionValue(IDimension dimension, IDimensionValue dimensionValue, bool filtered)
        {
            if (dimension._getDefinition()._getEncodingDefinition() != null)
            {
                if (dimension._getDefinition()._getDefaultScaleType() != GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
                {
                    if (filtered)
                    {
                        dimension._removeValue(dimensionValue);
                    }
                    else
                    {
                        dimension._addValue(dimensionValue);
                    }
                }
            }
        }

        public ICartesianPointDataModel _getCartesianPointDataModel()
        {
            return (ICartesianPointDataModel)_data;
        }

        public ICartesianSeriesView _getCartesianSeriesView()
        {
            return (ICartesianSeriesView)_ownerView;
        }

        public bool valueIsOutOfAxesRange
        {
            get { return _valueIsOutOfAxesRange; }
            set { _valueIsOutOfAxesRange = value; }
        }

        /// <summary>
        /// Combines the series data model's symbols setting with the plot's showSymbol() through
        /// _toNonNullBoolean, so the result is always a plain bool.
        /// </summary>
        public virtual bool showSymbol()
        {
            return (_getCartesianSeriesView()._getCartesianSeriesDataModel()._symbols()._toNonNullBoolean(_getCartesianPlotView().showSymbol()));
        }

        public _DataScaleFilteredType? _dataScaleFilteredType
        {
            get { return _isDataFilteredByScaleType; }
            set { _isDataFilteredByScaleType = value; }
        }

        public virtual IRectangle _getOutlineRectangle()
        {
            return _getRectangle();
        }

        /// <summary>
        /// Returns the scaled x value from the data model, or from the dimension value set by
        /// _setXDimensionValue, or null when neither exists.
        /// </summary>
        public double? _getXValueIndex()
        {
            TDataModel data = _data;
            if (data != null)
            {
                return data._xValue()._value();
            }
            else if (_xDimensionValue != null)
            {
                return _xDimensionValue._value();
            }
            return null;
        }

        /// <summary>
        /// Same fallback order as _getXValueIndex, but returns the raw x value that the identity
        /// string and dimension token use.
        /// </summary>
        public GrapeCity.DataVisualization.Options.DataValueType _getXValue()
        {
            TDataModel data = _data;
            if (data != null)
            {
                return data._xValue().rawValue;
            }
            else if (_xDimensionValue != null)
            {
                return _xDimensionValue.rawValue;
            }
            return null;
        }

        public void _setXDimensionValue(IDimensionValue dimensionValue)
        {
            _xDimensionValue = dimensionValue;
        }

        /// <summary>
        /// Clears both display values before a new layout. A point without data under ShowNulls
        /// AS_ZERO gets a current value of 0, and its upper dimension value becomes 0. Under a
        /// range y definition its lower value and lower dimension value also become 0. Data-backed
        /// points stay null until the setters run.
        /// </summary>
        public void _resetLayout()
        {
            _previousDisplayValue = null;
            _currentDisplayValue = null;

            if (_data == null)
            {
                if (_getCartesianPlotView()._showNulls() == GrapeCity.DataVisualization.Options.ShowNulls.AS_ZERO)
                {
                    _currentDisplayValue = 0;
                    if (_yUpperDimensionValue != null)
                    {
                        _yUpperDimensionValue._updatevalue(0);
                    }

                    if (_getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition() is IRangeValueEncodingDefinition)
                    {
                        _previousDisplayValue = 0;
                        if (_yDimensionValue != null)
                        {
                            _yDimensionValue._updatevalue(0);
                        }
                    }
                }
            }
        }

        private IDetailValue _getSeriesEncodingDefinition()
        {
            return _getCartesianSeriesView()._getCartesianSeriesDataModel()._detailValue();
        }

        /// <summary>
        /// The data model's value, or null for a point without data; isMax, isMin and the value
        /// property read through this.
        /// </summary>
        public double? _value()
        {
            TDataModel data = _data;
            if (data != null)
            {
                return data._value();
            }
            return null;
        }

        /// <summary>
        /// A point is a range point when its data is a range data model. A point without data
        /// counts as one when the group's y definition is a range definition, so data-less points
        /// follow their group.
        /// </summary>
        public bool _isRangePointView()
        {
            TDataModel data = _data;
            if (data is IRangeValuePointDataModel)
            {
                return true;
            }
            else if (_data == null)
            {
                if (_getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition() is IRangeValueEncodingDefinition)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stores the lower or base display value. A range data model gets its lower dimension
        /// value updated, with null written as 0. A data-less point under a range definition
        /// updates its own lower dimension value the same way.
        /// </summary>
        public void _setPreviousDisplayValue(double? value)
        {
            _previousDisplayValue = value;

            TDataModel data = _data;
            if (data is IRangeValuePointDataModel)
            {
                var dataModel = (data as IRangeValuePointDataModel);
                dataModel._updateLowerDimensionValue(value == null ? 0 : value.Value);
            }
            else if (_data == null)
            {
                if (_getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition() is IRangeValueEncodingDefinition)
                {
                    if (_yDimensionValue != null)
                    {
                        _yDimensionValue._updatevalue(value == null ? 0 : value.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the upper or current display value and pushes it into the matching dimension
        /// value. XY data updates its dimension value, range data its upper value, and a data-less
        /// point its upper dimension value. Unlike the lower setter, null is passed through
        /// unchanged.
        /// </summary>
        public void _setDisplayValue(double? value)
        {
            _currentDisplayValue = value;

            TDataModel data = _data;
            if (data is IXyValuePointDataModel)
            {
                (data as IXyValuePointDataModel)._updateDimensionValue(value);
            }
            else if (data is IRangeValuePointDataModel)
            {
                (data as IRangeValuePointDataModel)._updateUpperDimensionValue(value);
            }
            else if (_data == null)
            {
                if (_yUpperDimensionValue != null)
                {
                    _yUpperDimensionValue._updatevalue(value);
                }
            }
        }

        /// <summary>
        /// Layout's current value wins. Otherwise XY data falls back to its raw value, and other
        /// models give null.
        /// </summary>
        protected double? _displayValue()
        {
            if (_currentDisplayValue != null)
            {
                return _currentDisplayValue.Value;
            }

            TDataModel data = _data;
            if (data is IXyValuePointDataModel)
            {
                return (data as IXyValuePointDataModel)._getValue();
            }

            return null;
        }

        /// <summary>
        /// Layout's current value wins. Otherwise range data falls back to its upper bound, and
        /// other models give null.
        /// </summary>
        protected double? _displayUpper()
        {
            if (_currentDisplayValue != null)
            {
                return _currentDisplayValue.Value;
            }

            TDataModel data = _data;
            if (data is IRangeValuePointDataModel)
            {
                return (data as IRangeValuePointDataModel)._getUpper();
            }
            return null;
        }

        /// <summary>
        /// For range data the previous value wins. If only a current value is set, the lower bound
        /// is null rather than the raw lower value. With neither set, the data model's lower value
        /// is used. Non-range data always gets null.
        /// </summary>
        protected double? _displayLower()
        {
            TDataModel data = _data;
            if (data is IRangeValuePointDataModel)
            {
                if (_previousDisplayValue != null)
                {
                    return _previousDisplayValue.Value;
                }
                if (_currentDisplayValue != null)
                {
                    return null;
                }
                return (data as IRangeValuePointDataModel)._getLower();
            }

            return null;
        }

        /// <summary>
        /// Pairs the top and base of the point for stacking. XY data gives (display value,
        /// previous), range data gives (upper, lower) and a data-less point gives its two stored
        /// values. Any other non-null model gives null.
        /// </summary>
        public virtual INumberStackValue _getDisplayValue()
        {
            TDataModel data = _data;
            if (data is IXyValuePointDataModel)
            {
                return new _NumberStackValueInfo(_displayValue(), _previousDisplayValue);
            }
            else if (data is IRangeValuePointDataModel)
            {
                return new _NumberStackValueInfo(_displayUpper(), _displayLower());
            }
            else if (_data == null)
            {
                return new _NumberStackValueInfo(_currentDisplayValue, _previousDisplayValue);
            }
            return null;
        }

        /// <summary>
        /// XY data lists its previous value only when one is set. Range and data-less points always
        /// list two entries, which may be null. Any other model gives an empty list.
        /// </summary>
        public virtual List<double?> _getYValues(bool isDisplayed)
        {
            TDataModel data = _data;
            if (data is IXyValuePointDataModel)
            {
                if (_previousDisplayValue != null)
                {
                    return new List<double?>() { _displayValue(), _previousDisplayValue };
                }
                return new List<double?>() { _displayValue() };
            }
            else if (data is IRangeValuePointDataModel)
            {
                return new List<double?>() { _displayUpper(), _displayLower() };
            }
            else if (_data == null)
            {
                return new List<double?>() { _currentDisplayValue, _previousDisplayValue };
            }
            return new List<double?>();
        }

        /// <summary>
        /// Writes only to the data model's flag. A point without data is left unchanged, and the
        /// private _filtered field is not touched.
        /// </summary>
        public void _setFilter(bool filtered)
        {
            TDataModel data = _data;
            if (data != null)
            {
                data._filtered = filtered;
            }
        }

        /// <summary>
        /// Goes through the owner series view's group to find the plot, like _getCartesianPlotView.
        /// </summary>
        public override IPlotView _getPlotView()
        {
            TSeriesView ownerView = _ownerView;
            return ownerView._getCartesianGroupView()._getCartesianPlotView();
        }

        /// <summary>
        /// Filtered when the base class says so or when the point's own flag is set.
        /// </summary>
        public override bool _isFiltered()
        {
            if (base._isFiltered())
            {
                return true;
            }
            return _filtered;
        }

        /// <summary>
        /// Returns the point's share of the total for its category value as |value| / total. For
        /// example, value -20 and total 80 give 0.25. A zero total, a missing x value or no data
        /// give 0.
        /// </summary>
        private double? _valuePrecent()
        {
            TDataModel data = _data;
            if (data != null)
            {
                if (data._xValue() != null)
                {
                    double totalValue = data._plot()._totalValueByCategoryValue(data);
                    if (totalValue != 0) // calc percent
                    {
                        return Math.abs(data._value()) / totalValue;
                    }
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same ratio as _valuePrecent, but against the total for the point's detail (series)
        /// value. It gives 0 when the data has no detail value.
        /// </summary>
        private double? _valuePrecentSeries()
        {
            TDataModel data = _data;
            if (data != null)
            {
                if (data._detailValue() != null)
                {
                    double totalValue = data._plot()._totalValueByDetailsValue(data);
                    if (totalValue != 0) // calc percent
                    {
                        return Math.abs(data._value()) / totalValue;
                    }
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same ratio against the plot-wide total for this data. A zero total or no data give 0.
        /// </summary>
        private double? _valuePrecentAll()
        {
            TDataModel data = _data;
            if (data != null)
            {
                double totalValue = data._plot()._totalValue(data);
                if (totalValue != 0) // calc percent
                {
                    return Math.abs(data._value()) / totalValue;
                }
                return 0;
            }
            return 0;
        }

        public void _setWaterfallPointType(string type)
        {
            _waterfallPointType = type;
        }

        public string _getWaterfallPointType()
        {
            return _waterfallPointType;
        }

        /// <summary>
        /// Rectangle set by the last _setRectangle. Until layout sets it this is null, which
        /// trackers and shapes read without a check.
        /// </summary>
        public IRectangle _getRectangle()
        {
            return _rectangle;
        }

        public void _setRectangle(IRectangle value)
        {
            // Stores the rectangle before calling _afterShapeChanged, so the shape-change handling
            // sees the new rectangle.
            _rectangle = value;
            _afterShapeChanged();
        }

        /// <summary>
        /// Returns null when there is no rectangle or when it is the shared _Rectangle.ReadOnlyRect
        /// instance. Otherwise it returns rect.clone() instead of the stored rectangle.
        /// </summary>
        public virtual IRectangle _getBoundingRectangle()
        {
            var rect = _getRectangle();

            if (rect == null || rect == _Rectangle.ReadOnlyRect)
            {
                return null;
            }
            return rect.clone();
        }
        /// <summary>
        /// Looks up a field of the point's data item by name. When the plot has detail definitions,
        /// the detail key is first written into the map returned by _item() under the first detail
        /// field's name, so a path naming that field resolves to the series key. Without data the
        /// result is null.
        /// </summary>
        public GrapeCity.DataVisualization.Options.DataValueType _getPointPathPropertyValue(string pointPathPropertyName)
        {
            if (_data != null)
            {
                Dictionary<string, GrapeCity.DataVisualization.Options.DataValueType> pointPathValueMap;
                var data = _data;
                var definition = _getCartesianPlotView()._getCartesianPlotDefinition();

                pointPathValueMap = data._item();

                if (definition._detailDefinitions() != null && definition._detailDefinitions().Count > 0)
                {
                    string customDetailKey = definition._detailDefinitions()[0]._dataFieldDefinition._dataField._name;
                    pointPathValueMap._set(customDetailKey, _getDetailValue());
                }

                return pointPathValueMap._get(pointPathPropertyName);
            }
            return null;
        }

        /// <summary>
        /// Any scale filter type other than VALUE hides the point before the base visibility check
        /// runs. A null type defers to the base.
        /// </summary>
        public override bool _isVisible()
        {
            var scaleType = _dataScaleFilteredType;
            if (scaleType != null && scaleType != _DataScaleFilteredType.VALUE)
            {
                return false;
            }
            return base._isVisible();
        }

        /// <summary>
        /// Setting a different waterfall type marks the plot area data dirty. Assigning the current
        /// value again does nothing.
        /// </summary>
        public string waterfallType
        {
            get { return _getWaterfallPointType(); }
            set
            {
                if (_getWaterfallPointType() != value)
                {
                    _setWaterfallPointType(value);
                    _getPlotView()._getLayoutView()._getPlotAreaView()._isDataDirty = true;
                }
            }
        }

        /// <summary>
        /// Identifier of the group's y value definition; the same identifier is part of the
        /// identity string.
        /// </summary>
        public string valueDefinition
        {
            get
            {
                return _getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition()._getIdentifier();
            }
        }

        public GrapeCity.DataVisualization.Options.DataValueType detail
        {
            get
            {
                return _getDetailValue();
            }
        }

        public GrapeCity.DataVisualization.Options.DataValueType dimension
        {
            get
            {
                return _getXValue();
            }
        }

        public Double? value
        {
            get
            {
                TDataModel data = _data;
                if (data != null)
                {
                    return data._value();
                }
                return null;
            }
        }

        public ISeriesModel series
        {
            get
            {
                // Null when the owner series view does not implement ISeriesModel.
                if (!(_ownerView is ISeriesModel))
                {
                    return null;
                }
                return _ownerView as ISeriesModel;
            }
        }

        public int index
        {
            get
            {
                return _index();
            }
        }

        /// <summary>
        /// Neighbour in the owning series' point view list, found by _index. Index 0 has no
        /// previous point, and the last index has no next point.
        /// </summary>
        public ICartesianPointModel previous
        {
            get
            {
                var index = _index();
                if (index > 0)
                {
                    return _getCartesianSeriesView()._getCartesianPointViews()[index - 1] as ICartesianPointModel;
                }
                return null;
            }
        }

        public ICartesianPointModel next
        {
            get
            {
                var index = _index();
                if (index < _getCartesianSeriesView()._getCartesianPointViews().Count - 1)
                {
                    return _getCartesianSeriesView()._getCartesianPointViews()[index + 1] as ICartesianPointModel;
                }
                return null;
            }
        }

        /// <summary>
        /// True when no unfiltered point in the series has a larger value, with null values counted
        /// as 0. Ties count as the maximum, so values 3, 5, 5 make both 5s the max. Filtered points
        /// and points without XY data give false.
        /// </summary>
        public virtual bool isMax
        {
            get
            {
                if (_data is IXyValuePointDataModel)
                {
                    var value = _value() == null ? 0 : _value().Value;
                    if (_isFiltered())
                    {
                        return false;
                    }
                    return _getCartesianSeriesView()._getCartesianPointViews().some(a => {

                        if (a._isFiltered())
                        {
                            return false;
                        }
                        return (a._value() == null ? 0 : a._value().Value) > value;
                    }) == false;
                }
                return false;
            }
        }

        /// <summary>
        /// Mirror of isMax: true when no unfiltered point has a smaller value, with nulls counted
        /// as 0. Ties also count.
        /// </summary>
        public virtual bool isMin
        {
            get
            {
                if (_data is IXyValuePointDataModel)
                {
                    var value = _value() == null ? 0 : _value().Value;
                    if (_isFiltered())
                    {
                        return false;
                    }
                    return _getCartesianSeriesView()._getCartesianPointViews().some(a => {
                        if (a._isFiltered())
                        {
                            return false;
                        }
                        return (a._value() == null ? 0 : a._value().Value) < value;
                    }) == false;
                }
                return false;
            }
        }

        public double? offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public override IViewModel parent
        {
            get
            {
                return _getCartesianSeriesView();
            }
        }

        /// <summary>
        /// The tokens value, percent and yvalue get the plot's default number format. Token
        /// expressions are matched on their token, other expressions on their full text, and
        /// anything else gets null.
        /// </summary>
        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            string syntax;
            if (syntaxExpression is ITokenSyntaxExpression)
            {
                syntax = (syntaxExpression as ITokenSyntaxExpression).token;
            }
            else
            {
                syntax = syntaxExpression.syntaxExpression;
            }
            if (syntax == "value" || syntax == "percent" || syntax == "yvalue")
            {
                return _getCartesianPlotView()._stringFormatting().defaultFormat(GrapeCity.DataVisualization.Options.DataType.NUMBER, true);
            }

            return null;
        }

        public string _getDefaultFormatType()
        {
            return null;
        }

        public IStringFormatting _getStringFormatting()
        {
            return _getCartesianPlotView()._stringFormatting();
        }

        /// <summary>
        /// Resolves the first path segment as a binding on the value object. A null or empty list
        /// throws RuntimeError with NO_FIELD_SPECIFIED.
        /// </summary>
        private object getAnyValue(object a, List<string> b)
        {
            if (b != null && b.Count > 0)
            {
                foreach (var value in b)
                {
                    var binding = new _AnyValueBinding(value);
                    return binding._getValue(a);
                }
            }
            throw new RuntimeError(ErrorCode.NO_FIELD_SPECIFIED, b);

        }

        /// <summary>
        /// Reads the first path segment as a field: String gives the data model's string form,
        /// Number gives the category share from _valuePrecent, and other fields give null.
        /// </summary>
        private IValue getDataTokenValue(List<string> a)
        {
            var field = (string)a.shift();
            if (field == "String")
            {
                return new _DataValueInfo(_data.toString(), _getCartesianPlotView()._stringFormatting());
            }
            else if (field == "Number")
            {
                var percent = _valuePrecent();
                if (percent != null)
                {
                    return new _DataValueInfo(percent, _getCartesianPlotView()._stringFormatting());
                }
            }
            return null;
        }

        /// <summary>
        /// String gives the raw x value, and Number gives the share within the point's detail value
        /// from _valuePrecentSeries.
        /// </summary>
        private IValue getCategoryTokenValue(List<string> a)
        {
            var field = (string)a.shift();
            if (field == "String")
            {
                return new _DataValueInfo(_data._xValue()?.rawValue, _getCartesianPlotView()._stringFormatting());
            }
            else if (field == "Number")
            {
                var percent = _valuePrecentSeries();
                if (percent != null)
                {
                    return new _DataValueInfo(percent, _getCartesianPlotView()._stringFormatting());
                }
            }
            return null;
        }

        /// <summary>
        /// String gives the detail key, and Number gives the share of the plot-wide total from
        /// _valuePrecentAll.
        /// </summary>
        private IValue getDetailTokenValue(List<string> a)
        {
            var field = (string)a.shift();

            if (field == "String")
            {
                return new _DataValueInfo(_data._detailValue()?._key(), _getCartesianPlotView()._stringFormatting());
            }
            else if (field == "Number")
            {
                return new _DataValueInfo(_valuePrecentAll(), _getCartesianPlotView()._stringFormatting());
            }
            return null;
        }

        /// <summary>
        /// Name gives the y definition's label, and Aggregate gives the aggregate text of an
        /// aggregate y definition. Range gives date or number range info for range data, with
        /// remaining path segments selecting a member through getAnyValue. For other data, Range
        /// falls back to the default y value.
        /// </summary>
        private IValue getSeriesTokenValue(List<string> a)
        {
            var field = (string)a.shift();
            var yDefinition = _getCartesianSeriesView()._getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition();
            if (field == "Name")
            {
                if (yDefinition != null)
                {
                    var name = yDefinition._getLabel();
                    if (name != null)
                    {
                        return new _DataValueInfo(name, _getCartesianPlotView()._stringFormatting());
                    }
                }
            }
            else if (field == "Range")
            {
                var dataModel = _data;
                if (dataModel is IRangeValuePointDataModel)
                {
                    var rangeValueData = dataModel as IRangeValuePointDataModel;
                    // Both bounds must be dates, or both numbers; mixed bounds produce null.
                    if (rangeValueData.lower._isDate() && rangeValueData.upper._isDate())
                    {
                        var info = new _DateRangeValueInfo((GrapeCity.DataVisualization.TypeScript.Date)rangeValueData.lower, (GrapeCity.DataVisualization.TypeScript.Date)rangeValueData.upper, _getCartesianPlotView()._stringFormatting());
                        if (a == null || a.Count <= 0)
                        {
                            return info;
                        }
                        return new _DataValueInfo((GrapeCity.DataVisualization.TypeScript.Date)getAnyValue(info, a), _getCartesianPlotView()._stringFormatting());
                    }
                    else if (rangeValueData.lower._isNumber() && rangeValueData.upper._isNumber())
                    {
                        var info = new _NumberRangeValueInfo((double?)rangeValueData.lower, (double?)rangeValueData.upper, _getCartesianPlotView()._stringFormatting());
                        if (a == null || a.Count <= 0)
                        {
                            return info;
                        }
                        var value = (double?)getAnyValue(info, a);
                        if (value != null)
                        {
                            return new _DataValueInfo(value, _getCartesianPlotView()._stringFormatting());
                        }
                    }
                    return null;
                }
                // Points without range data use the y definition's aggregated value, so Range
                // still yields a single value for them.
                var yValueDefinition = _getCartesianSeriesView()._getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition();
                var rangeValue = this._getDefaultYValue(yValueDefinition, this);
                if (rangeValue != null)
                {
                    return new _DataValueInfo(rangeValue, _getCartesianPlotView()._stringFormatting());
                }
            }
            else if (field == "Aggregate")
            {
                if (yDefinition != null)
                {
                    var aggregateDefinition = yDefinition is IAggregateValueEncodingDefinition ? (IAggregateValueEncodingDefinition)yDefinition : null;
                    if (aggregateDefinition != null)
                    {
                        var aggregate = aggregateDefinition._getAggregate();
                        if (aggregate != null)
                        {
                            var aggregateText = aggregate.Value._toAggregateText();
                            if (aggregateText != null)
                            {
                                return new _DataValueInfo(aggregateText, _getCartesianPlotView()._stringFormatting());
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Name gives the label of the x encoding when it is an identifier encoding, and Value
        /// gives the raw x value. Null results are not wrapped.
        /// </summary>
        private IValue getDimensionTokenValue(List<string> a)
        {
            var field = (string)a.shift();
            if (field == "Name")
            {
                var xEncodingDefinition = _getCartesianSeriesView()._getCartesianGroupView()._getCartesianGroupDataModel()._xEncodingDefinition();
                if (xEncodingDefinition != null)
                {
                    if (xEncodingDefinition is IIdentifierEncodingDefinition)
                    {
                        var name = (xEncodingDefinition as IIdentifierEncodingDefinition)._getLabel();
                        if (name != null)
                        {
                            return new _DataValueInfo(name, _getCartesianPlotView()._stringFormatting());
                        }
                    }
                }
            }
            else if (field == "Value")
            {
                var dimensionValue = _getXValue();
                if (dimensionValue != null)
                {
                    return new _DataValueInfo(dimensionValue, _getCartesianPlotView()._stringFormatting());
                }
            }
            return null;
        }

        /// <summary>
        /// Selects one category field by index, defaulting to 0: Name gives its label, Value its
        /// unaggregated value. Anything other than a category x encoding, or an index outside the
        /// field list, gives null.
        /// </summary>
        private IValue getFieldTokenValue(List<string> a, double? index)
        {
            var field = (string)a.shift();

            var xEncodingDefinition = _getCartesianSeriesView()._getCartesianGroupView()._getCartesianGroupDataModel()._xEncodingDefinition();

            if (xEncodingDefinition is ICategoryEncodingDefinition)
            {
                if (index == null)
                {
                    index = 0;
                }
                var definitions = (xEncodingDefinition as ICartesianCategoryEncodingDefinition)._dataFieldDefinitions;
                if (definitions != null)
                {
                    if (index >= 0 && index < definitions.Count)
                    {
                        if (field == "Name")
                        {
                            var type = definitions[(int)index]._label;
                            if (type != null)
                            {
                                return new _DataValueInfo(type, _getCartesianPlotView()._stringFormatting());
                            }
                        }
                        else if (field == "Value")
                        {
                            var type = this._getAggregateValue(definitions[(int)index]._dataField, GrapeCity.DataVisualization.Options.Aggregate.NONE);
                            if (type != null)
                            {
                                return new _DataValueInfo(type, _getCartesianPlotView()._stringFormatting());
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Name gives the series field's label, and Value gives the series key. Both need the
        /// series detail value and its definition.
        /// </summary>
        private IValue getDetailsTokenValue(List<string> a)
        {
            var field = (string)a.shift();

            var seriesEncoding = _getSeriesEncodingDefinition();
            if (seriesEncoding != null)
            {
                if (seriesEncoding._definition() != null)
                {
                    if (field == "Name")
                    {
                        var type = seriesEncoding._definition()._dataFieldDefinition._label;
                        if (type != null)
                        {
                            return new _DataValueInfo(type, _getCartesianPlotView()._stringFormatting());
                        }
                    }
                    else if (field == "Value")
                    {
                        var type = seriesEncoding._key();
                        if (type != null)
                        {
                            return new _DataValueInfo(type, _getCartesianPlotView()._stringFormatting());
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// XY definitions read their field without aggregation. Aggregate definitions use their
        /// aggregate, or NONE when it is null. Other definitions give null.
        /// </summary>
        private GrapeCity.DataVisualization.Options.DataValueType _getDefaultYValue(IValueEncodingDefinition definition, IPointView pointView)
        {
            GrapeCity.DataVisualization.Options.DataValueType value = null;
            if (definition is IXyValueEncodingDefinition)
            {
                var valueDefinition = definition as IXyValueEncodingDefinition;
                value = pointView._getAggregateValue(valueDefinition._getDataFieldDefinition()._dataField, GrapeCity.DataVisualization.Options.Aggregate.NONE);
            }
            else if (definition is IAggregateValueEncodingDefinition)
            {
                var valueDefinition = definition as IAggregateValueEncodingDefinition;
                var aggregate = valueDefinition._getAggregate();
                value = pointView._getAggregateValue(valueDefinition._getDataFieldDefinition()._dataField, (aggregate != null) ? aggregate.Value : GrapeCity.DataVisualization.Options.Aggregate.NONE);
            }
            return value;
        }

        /// <summary>
        /// Dispatches a template token to its reader. The path is split on "."; for example, token
        /// "series" with path "Range.X" calls the series reader, which takes "Range" as its field
        /// and leaves ["X"] for getAnyValue. Color, shape and size tokens pass the whole path to
        /// the shared utility, and unknown or null tokens give null.
        /// </summary>
        public virtual IValue getTokenValue(string token, string path, double? index)
        {
            if (token == null)
            {
                return null;
            }

            var a = path.split(".");
            if (token == "data")
            {
                return getDataTokenValue(a);
            }
            else if (token == "category")
            {
                return getCategoryTokenValue(a);
            }
            else if (token == "detail")
            {
                return getDetailTokenValue(a);
            }
            else if (token == "series")
            {
                return getSeriesTokenValue(a);
            }
            else if (token == "dimension")
            {
                return getDimensionTokenValue(a);
            }
            else if (token == "field")
            {
                return getFieldTokenValue(a, index);
            }
            else if (token == "details")
            {
                return getDetailsTokenValue(a);
            }
            else if (token == "color")
            {
                return _PointViewTokenProxyUtility._getColorFieldProperty(this, _getCartesianPlotView()._stringFormatting(), path);
            }
            else if (token == "shape")
            {
                return _PointViewTokenProxyUtility._getShapeFieldProperty(this, _getCartesianPlotView()._stringFormatting(), path);
            }
            else if (token == "size")
            {
                return _PointViewTokenProxyUtility._getSizeFieldProperty(this, _getCartesianPlotView()._stringFormatting(), path);
            }
            return null;
        }

        public object getIdentifierValue(string identifier)
        {
            return _PointViewIdentifierProxyUtility.getIdentifierValue(this, identifier);
        }

        /// <summary>
        /// This point itself serves as the text format, token, identifier and template proxy. Other
        /// interface names go to the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "inject_text_format_proxy" ||
                name == "token_proxy" ||
                name == "identifier_proxy" ||
                name == "template_proxy")
            {
                return this;
            }

            return base.queryInterface(name);
        }
    }
}
