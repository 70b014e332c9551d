/*
 * Represents one data point of a parallel series at a single category, holding the category value
 * it was built for, its dimension value read from the point data model, and a string formatting
 * object built from the plot definition's plugins. Symbol size and shape are looked up through a
 * cascade: the point's own internal style, then the owner series view's style, then the series
 * data model's style, then the plot config style, stopping at the first level that sets the
 * property. Data-label and tooltip options are cloned from the plot view on first read and then
 * cached. getTokenValue resolves template tokens by sending the path's first segment or the whole
 * path to value, color, shape, size, dimension or detail handlers, which wrap results with the
 * shared string formatting. Plot, parent and series lookups all go through the owner series view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public abstract partial class _BaseParallelPointView<TOwnerView, TPointDataModel> : _BasePointView<TOwnerView, TPointDataModel>, IParallelPointView, IPointView, IView, IQueryInterface, IHoverView, IAdornerSelectingView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, ISupportLegendColorView, ISupportLegendShapeView, ISupportLegendSizeView, ISupportLegendLightnessView, ISupportLegendBackgroundColorView, IAnimationView, IViewModel, IModel, IParallelPointModel, IPointModel, ITemplateProxy, ITokenProxy, IIdentifierProxy, ITextFormatProxy where TOwnerView : IParallelSeriesView where TPointDataModel : IParallelPointDataModel
    {
        /// <summary>
        /// Stored as passed at construction; read by dimension, _getCategoryValue and the
        /// dimension-token handler.
        /// </summary>
        private readonly IParallelCategoryValueModel _categoryValue;
        /// <summary>
        /// Null when the point data model is null; otherwise the model's value, read once and then
        /// served by value and _getValue.
        /// </summary>
        private readonly IDimensionValue _dimensionValue;
        /// <summary>
        /// Built once per point and passed into every _DataValueInfo that the token handlers
        /// create, so all token output shares one formatter.
        /// </summary>
        private readonly IStringFormatting _stringFormatting;

        /// <summary>
        /// A point view of a parallel series at one category: its data, its value on that
        /// category's axis, and the string formatting of the plot's plugins.
        /// </summary>
        protected _BaseParallelPointView(TOwnerView seriesView, IParallelCategoryValueModel categoryValue, TPointDataModel pointDataModel, IPointStyleBuilder pointStyleBuilder = null)
            : base(seriesView, pointDataModel, pointStyleBuilder)
        {
            _categoryValue = categoryValue;
            _dimensionValue = pointDataModel != null ? pointDataModel._getValue() : null;
            // Both the series view and its plot view are null-checked, so a missing owner gives a
            // null definition and a null plugin collection instead of an exception here.
            var plotDefinition = seriesView != null && seriesView._getParallelPlotView() != null ? seriesView._getParallelPlotView()._getDefinition() : null;
            // The default built-in format builders are called with a null first argument and the
            // plot's plugin collection, or null when there is no definition.
            _stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, plotDefinition != null ? plotDefinition._pluginCollection : null);
        }
        public IParallelSeriesView _getParallelSeriesView()
        {
            // The owner is a TOwnerView constrained to IParallelSeriesView, so this cast always
            // succeeds for a non-null owner.
            return (IParallelSeriesView)this._ownerView;
        }

        private GrapeCity.DataVisualization.Options.IDataLabelOption _dataLabelOption;
        public override GrapeCity.DataVisualization.Options.IDataLabelOption text
        {
            get
            {
                // The test is true only when no option is cached yet; the clone is made from the
                // plot view's data-point data-label option through the text definition's clone
                // marker, and later reads return the same cached instance.
                if ((this._dataLabelOption == null ? 0 : 1) == 0)
                {
                    this._dataLabelOption = this._getPlotView()._textDefinition().dataLabelCloneMarker._cloneOf(this._getPlotView()._dataPointDataLabelOption());
                }

                return this._dataLabelOption;
            }
        }

        public override GrapeCity.DataVisualization.Options.IPlotConfigTooltipOption tooltip
        {
            get
            {
                // Same lazy pattern as text: the plot view's data-point tooltip option is cloned
                // once and kept in ___tooltipOption.
                if ((this.___tooltipOption == null ? 0 : 1) == 0)
                {
                    this.___tooltipOption = _PlotConfigTooltipOptionCloneMarker._plotConfigTooltipOptionCloneMarker._cloneOf(this._getPlotView()._dataPointTooltipOption());
                }

                return this.___tooltipOption;
            }
        }

        protected bool _getSwapAxes()
        {
            // Nothing in this chain is null-checked, so the owner, its plot view and its
            // definition must all be present.
            return this._getParallelSeriesView()._getParallelPlotView()._getDefinition()._plotConfigOption.swapAxes;
        }

        /// <summary>
        /// Returns the first symbolSize that has a value, checked in cascade order; for example, a
        /// point style with no symbolSize and an owner view style with symbolSize 8 gives 8, and
        /// the series data model and plot config are never read.
        /// </summary>
        public override double _getStyleSymbolSize()
        {
            GrapeCity.DataVisualization.Options.IDataPointStyleOption style = this._internalStyle();
            if ((style == null ? 0 : 1) != 0)
            {
                // This condition holds only when symbolSize has a value.
                if ((style.symbolSize.HasValue ? 0 : 1) == 0)
                {
                    return (double)style.symbolSize.Value;
                }
            }

            {
                TOwnerView ownerView = this._ownerView;
                style = ownerView._internalStyle();
                if ((style == null ? 0 : 1) != 0)
                {
                    if ((style.symbolSize.HasValue ? 0 : 1) == 0)
                    {
                        return (double)style.symbolSize.Value;
                    }
                }

                ownerView = this._ownerView;
                style = ownerView._getParallelSeriesDataModel()._getSeriesStyle();
                if ((style == null ? 0 : 1) != 0)
                {
                    if ((style.symbolSize.HasValue ? 0 : 1) == 0)
                    {
                        return (double)style.symbolSize.Value;
                    }
                }

                style = this._getDefinition()._plotConfigOption.style;
                if ((style == null ? 0 : 1) != 0)
                {
                    if ((style.symbolSize.HasValue ? 0 : 1) == 0)
                    {
                        return (double)style.symbolSize.Value;
                    }
                }

                // Reached only when none of the four styles sets symbolSize.
                return cy.d(34);
            }
        }

        /// <summary>
        /// Same cascade as _getStyleSymbolSize, but both null and empty shapes count as unset; for
        /// example, a point shape of "", a null owner view style and a series data model shape of
        /// "diamond" give "diamond". Null is returned when no level sets a shape.
        /// </summary>
        public override string _getStyleSymbolShape()
        {
            GrapeCity.DataVisualization.Options.IDataPointStyleOption style = this._internalStyle();
            if ((style == null ? 0 : 1) != 0)
            {
                if ((style.symbolShape != null ? 0 : 1) == 0)
                {
                    if (style.symbolShape != "")
                    {
                        return style.symbolShape;
                    }
                }
            }

            {
                TOwnerView ownerView = this._ownerView;
                style = ownerView._internalStyle();
                if ((style == null ? 0 : 1) != 0)
                {
                    if ((style.symbolShape != null ? 0 : 1) == 0)
                    {
                        if (style.symbolShape != "")
                        {
                            return style.symbolShape;
                        }
                    }
                }

                ownerView = this._ownerView;
                style = ownerView._getParallelSeriesDataModel()._getSeriesStyle();
                if ((style == null ? 0 : 1) != 0)
                {
                    if ((style.symbolShape != null ? 0 : 1) == 0)
                    {
                        if (style.symbolShape != "")
                        {
                            return style.symbolShape;
                        }
                    }
                }

                style = this._getDefinition()._plotConfigOption.style;
                if ((style == null ? 0 : 1) != 0)
                {
                    if ((style.symbolShape != null ? 0 : 1) == 0)
                    {
                        if (style.symbolShape != "")
                        {
                            return style.symbolShape;
                        }
                    }
                }

                return null;
            }
        }

        protected override _DataPointStyleOptionModel _createStyleModel()
        {
            // The base model is built first so that the series style is merged on top of it.
            _DataPointStyleOptionModel styleModel = base._createStyleModel();
            IParallelSeriesDataModel seriesDataModel;
            {
                TOwnerView ownerView = this._ownerView;
                seriesDataModel = ownerView._getParallelSeriesDataModel();
            }

            // The series data model is not null-checked, so the owner view must supply one before
            // a style model is created.
            _DataPointStyleOptionExtension._mergeToInternalDataPointStyleOption(styleModel, seriesDataModel._getSeriesStyle());

            return styleModel;
        }

        public override IPlotView _getPlotView()
        {
            // The plot view comes from the owner; text, tooltip and the dimension-token handler
            // all depend on it.
            TOwnerView ownerView = this._ownerView;
            return ownerView._getParallelPlotView();
        }

        public override IViewModel parent
        {
            get
            {
                return this._getParallelSeriesView();
            }
        }

        public GrapeCity.DataVisualization.Options.DataValueType dimension
        {
            get
            {
                // The category value is dereferenced without a check, so this needs a point
                // created with a non-null category value.
                return this._getCategoryValue()._getValue();
            }
        }

        public System.Nullable<double> value
        {
            get
            {
                // A nullable number taken from the dimension value captured at construction.
                return this._dimensionValue._value();
            }
        }

        public GrapeCity.DataVisualization.Options.DataValueType detail
        {
            get
            {
                {
                    // This reads the detail value from the owner view itself, while
                    // _getDetailTokenValue reads it from the owner's series data model.
                    TOwnerView ownerView = this._ownerView;
                    IDetailValue detailValue = ownerView._getDetailValue();
                    if ((detailValue == null ? 0 : 1) != 0)
                    {
                        return detailValue._key();
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Handles dimension tokens only when the plot's category encoding is a parallel one, and
        /// recognizes two fields: one returns the label of the encoding's data field, the other
        /// returns this point's category value. Any other field, a missing label or category value,
        /// or a non-parallel encoding gives null.
        /// </summary>
        private IValue _getDimensionTokenValue(string field)
        {
            ICategoryEncodingDefinition categoryDefinition = this._getPlotView()._getDefinition()._getEncodingsDefinition()._getCategoryEncodingDefinition();
            if ((categoryDefinition is IParallelCategoryEncodingDefinition ? 0 : 1) == 0)
            {
                IParallelCategoryEncodingDefinition parallelDefinition = categoryDefinition as IParallelCategoryEncodingDefinition;
                if (field == cz.j("", 61402))
                {
                    {
                        string label = parallelDefinition._getDataFieldDefinition()._label;
                        if ((label == null ? 0 : 1) != 0)
                        {
                            return new _DataValueInfo((GrapeCity.DataVisualization.Options.DataValueType)label, this._stringFormatting);
                        }
                    }

                    return null;
                }

                if (field == cz.j("", 63665))
                {
                    IParallelCategoryValueModel categoryValue = this._getCategoryValue();
                    if ((categoryValue == null ? 0 : 1) != 0)
                    {
                        return new _DataValueInfo(categoryValue._getValue(), this._stringFormatting);
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Handles detail tokens from the series data model's detail value, which must have a
        /// definition. One field returns the label of the detail's data field and the other returns
        /// the detail key. Other fields and missing values give null.
        /// </summary>
        private IValue _getDetailTokenValue(string field)
        {
            {
                TOwnerView ownerView = this._ownerView;
                IDetailValue detailValue = ownerView._getParallelSeriesDataModel()._getDetailValue();
                if ((detailValue == null ? 0 : 1) != 0)
                {
                    if ((detailValue._definition() == null ? 0 : 1) != 0)
                    {
                        if (field == cz.j("", 57998))
                        {
                            {
                                string label = detailValue._definition()._dataFieldDefinition._label;
                                if ((label == null ? 0 : 1) != 0)
                                {
                                    return new _DataValueInfo((GrapeCity.DataVisualization.Options.DataValueType)label, this._stringFormatting);
                                }
                            }

                            return null;
                        }

                        if (field == cz.j("", 60725))
                        {
                            {
                                GrapeCity.DataVisualization.Options.DataValueType key = detailValue._key();
                                // The key is compared with null cast to DataValueType, so the
                                // check uses that type's equality.
                                if ((key == (GrapeCity.DataVisualization.Options.DataValueType)null ? 0 : 1) != 0)
                                {
                                    return new _DataValueInfo(key, this._stringFormatting);
                                }
                            }

                            return null;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A null token gives null. Otherwise field is the first segment of path, so a path with
        /// segments "X" and "Y" gives field "X". The value, dimension and detail handlers receive
        /// only field; the color, shape and size utilities receive the full path. An unrecognized
        /// token gives null.
        /// </summary>
        public IValue getTokenValue(string token, string path, System.Nullable<double> index)
        {
            if ((token == null ? 0 : 1) == 0)
            {
                return null;
            }

            string field = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<string>(GrapeCity.DataVisualization.TypeScript.StringExtension.split(path, cz.j("", 62021)), cy.a(0));
            if (token == cz.j("", 59506))
            {
                return this._getValueTokenValue(field);
            }

            if (token == cz.j("", 62372))
            {
                return _PointViewTokenProxyUtility._getColorFieldProperty(this, this._stringFormatting, path);
            }

            if (token == cz.j("", 61779))
            {
                return _PointViewTokenProxyUtility._getShapeFieldProperty(this, this._stringFormatting, path);
            }

            if (token == cz.j("", 60468))
            {
                return _PointViewTokenProxyUtility._getSizeFieldProperty(this, this._stringFormatting, path);
            }

            if (token == cz.j("", 62757))
            {
                return this._getDimensionTokenValue(field);
            }

            if (token == cz.j("", 63571))
            {
                return this._getDetailTokenValue(field);
            }

            return null;
        }

        /// <summary>
        /// This view supplies no default format; null is returned for any expression.
        /// </summary>
        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            return null;
        }

        /// <summary>
        /// No default format type either; always null.
        /// </summary>
        public string _getDefaultFormatType()
        {
            return null;
        }

        public IStringFormatting _getStringFormatting()
        {
            return this._stringFormatting;
        }

        public object getIdentifierValue(string identifier)
        {
            // Identifier lookup is delegated to the shared point-view utility, with this view as
            // the source.
            return _PointViewIdentifierProxyUtility.getIdentifierValue(this, identifier);
        }

        public override IQueryInterface queryInterface(string name)
        {
            // For this one interface name the view returns itself; all other names are resolved by
            // the base class.
            if (name == cz.j("", 61511))
            {
                return this;
            }

            return base.queryInterface(name);
        }

        /// <summary>
        /// Returns null here; being virtual, it can be overridden to return a position.
        /// </summary>
        public virtual IPoint _getLocation()
        {
            return null;
        }

        public IParallelCategoryValueModel _getCategoryValue()
        {
            return this._categoryValue;
        }

        public IDimensionValue _getValue()
        {
            // The same dimension value object captured at construction; null when the point data
            // model was null.
            return this._dimensionValue;
        }
    }
}
