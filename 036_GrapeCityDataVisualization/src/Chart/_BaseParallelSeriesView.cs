/*
 * Base for the series views of parallel plots. It builds a series identity string, a style model
 * whose changes are pushed onto point views that already exist, and one point view per category or
 * per existing point, depending on the showNulls setting. Styling is layered in a fixed order:
 * subclass defaults, then chart, series, plot and internal styles, then selection and hover state
 * styles, and finally subclass color. Layout stores the series rectangle before laying out each
 * point view in turn.
 */
using System.Collections.Generic;

using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseParallelSeriesView<TOwnerView, TPointView, TSeriesDataModel> : _BaseSeriesView<TOwnerView, TPointView, TSeriesDataModel>, IParallelSeriesView
        where TOwnerView : IParallelPlotView
        where TPointView : IParallelPointView
        where TSeriesDataModel : IParallelSeriesDataModel
    {
        public _BaseParallelSeriesView(TOwnerView plotView, TSeriesDataModel data) : base(plotView, data)
        {
        }

        protected override string _createIdentityContent()
        {
            // The identity begins with this view's position among the owner's parallel series
            // views, converted to a string. For example, index 2 with detail key "East" and value
            // identifier "Sales" gives "2", then "2East", then "2EastSales", plus the aggregate's
            // text when one is set.
            var ownerView = this._ownerView;
            string id = Extensions.toString(ArrayExtension.indexOf<IParallelSeriesView>(ownerView._getParallelSeriesViews(), this));

            var detail = this._dataModel._getDetailValue();
            if (detail != null)
            {
                // The string is converted to DataValueType so it can be combined with the detail
                // key, and the result is stored back as a string.
                id = (GrapeCity.DataVisualization.Options.DataValueType)id + detail._key();
            }

            // 2. check value encoding

            var dataModel = this._dataModel;
            IValueEncodingDefinition valueEncoding = dataModel._getValueDefinition();

            id += valueEncoding._getIdentifier();

            var aggregateEncoding = valueEncoding as IAggregateValueEncodingDefinition;
            if (aggregateEncoding != null)
            {
                GrapeCity.DataVisualization.Options.Aggregate? aggregate = aggregateEncoding._getAggregate();
                // The aggregate text is appended only when the encoding is an aggregate encoding
                // and an aggregate value is actually set.
                if (aggregate.HasValue)
                {
                    id += _ViewUtility._aggregateToString(aggregate.Value);
                }
            }

            // Falls back to "" if the concatenation left id null.
            return id ?? "";
        }

        protected override _DataPointStyleOptionModel _createStyleModel()
        {
            var styleModel = new _DataPointStyleOptionModel(this._dataModel._getSeriesStyle());

            // On a change with a non-null property name, the new value is read from the style
            // model and written to the style of each current point view whose style is non-null.
            // Point views created later are not reached by this handler.
            styleModel.propertyChanged = (sender, propertyName) =>
            {
                if (propertyName != null)
                {
                    // apply on renderred data points.

                    foreach (var p in this._getPointViews())
                    {
                        var pointStyle = p.style;
                        if (pointStyle != null)
                        {
                            _NativeExtension.setPropertyValue(pointStyle, propertyName, _NativeExtension.getPropertyValue(styleModel, propertyName));
                        }
                    }
                }
            };
            return styleModel;
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The series rectangle is updated before the point views are laid out.
            this._updateRectangle(rectangle.clone());

            this._layoutPointViews(render, context);
        }

        protected void _layoutPointViews(IRender render, IRenderContext context)
        {
            foreach (var pointView in this._getPointViews())
            {
                pointView._layout(render, context);
            }
        }

        /// <summary>
        /// Both showNulls and showNaNs are read from the owner definition's plot config; subclasses
        /// may override either one.
        /// </summary>
        protected virtual GrapeCity.DataVisualization.Options.ShowNulls _getShowNulls()
        {
            return this._ownerView._getDefinition()._plotConfigOption.showNulls;
        }

        protected virtual GrapeCity.DataVisualization.Options.ShowNulls _getShowNaNs()
        {
            return this._ownerView._getDefinition()._plotConfigOption.showNaNs;
        }

        protected abstract TPointView _createPointView(IParallelCategoryValueModel categoryValue, IParallelPointDataModel pointDataModel);

        protected override void _appendPointViews(List<TPointView> pointViews, TSeriesDataModel dataModel)
        {
            List<IParallelPointDataModel> parallelPoints = dataModel._getParallelPoints();

            // In auto mode the owner plot's category list drives the output, so every series gets
            // one slot per category even where it has no data.
            if (this._getShowNulls() == GrapeCity.DataVisualization.Options.ShowNulls._auto)
            {
                // show all point views with empty data
                var ownerView = this._ownerView;
                IParallelCategoryValueModel[] categoryValues = ownerView._getParallelPlotDataModel()._getCategoryValues();

                for (int i = 0; i < categoryValues.Length; i++)
                {
                    var categoryValue = categoryValues[i];
                    IParallelPointDataModel parallelPoint = null;

                    // Points are matched by reference equality, and the first match wins. With
                    // categories A, B and C and points only for A and C, three views are created,
                    // and B's view gets null data.
                    foreach (var p in parallelPoints)
                    {
                        if (p._getCategoryValue() == categoryValue)
                        {
                            parallelPoint = p;
                            break;
                        }
                    }

                    var pointView = this._createPointView(categoryValue, parallelPoint);
                    // _createPointView may return null, and such results are simply skipped, so
                    // fewer views than categories can result.
                    if (pointView != null)
                    {
                        ArrayExtension.push(pointViews, pointView);
                    }
                }
            }
            else
            {
                // Outside auto mode only the series' own points are used, in the order
                // _getParallelPoints returns them.
                foreach (var p in parallelPoints)
                {
                    var pointView = this._createPointView(p._getCategoryValue(), p);
                    if (pointView != null)
                    {
                        ArrayExtension.push(pointViews, pointView);
                    }
                }
            }
        }

        protected void _applyStyle(IStyle style, IRenderContext context)
        {
            // The order matters: defaults first, then option layers, then state layers, with the
            // subclass color step applied last.
            this._applyDefaultStyle(style);

            this._applyDataPointStyle(style);
            this._applyDataPointStyleContext(style, context);

            this._applyColor(style);
        }

        /// <summary>
        /// Empty hook for subclasses; _applyColor below is likewise empty by default.
        /// </summary>
        protected virtual void _applyDefaultStyle(IStyle style)
        {
        }

        protected virtual void _applyColor(IStyle style)
        {
        }

        protected void _applyDataPointStyle(IStyle style)
        {
            // apply chart style on all series
            _OptionUtility._applyStyleOption(style, this._getDefinition()._dvConfigOption.style);

            // apply series style on all points in the series
            var dataModel = this._dataModel;
            _OptionUtility._applyDataPointStyleOption(style, dataModel._getSeriesStyle());

            // apply plot style on all series
            _OptionUtility._applyDataPointStyleOption(style, this._getDefinition()._plotConfigOption.style);

            // apply internal style for single series plot.
            _OptionUtility._applyDataPointStyleOption(style, this._internalStyle());
        }

        protected void _applyDataPointStyleContext(IStyle style, IRenderContext context)
        {
            // apply selected state: style
            if (context.hasSelectionInPlotArea)
            {
                if (this._isSelected())
                {
                    // apply selected style
                    _OptionUtility._applyDataPointStyleOption(style, this._getParallelPlotView()._getDefinition()._plotConfigOption.selectedStyle);
                    _OptionUtility._applyDataPointStyleOption(style, this._getParallelPlotView()._getDefinition()._dvConfigOption.selectedStyle);

                    if (context.apiSelectedStyle != null)
                    {
                        _OptionUtility._applyDataPointStyleOption(style, context.apiSelectedStyle);
                    }
                }
                else
                {
                    // apply unselected style
                    _OptionUtility._applyDataPointStyleOption(style, this._getParallelPlotView()._getDefinition()._dvConfigOption.unselectedStyle);
                    _OptionUtility._applyDataPointStyleOption(style, this._getParallelPlotView()._getDefinition()._plotConfigOption.unselectedStyle);
                }
            }

            // Hover styling is applied independently of selection and after it.
            if (this._isHover())
            {
                _OptionUtility._applyDataPointStyleOption(style, this._getParallelPlotView()._getDefinition()._plotConfigOption.hoverStyle);
            }
        }

        public override GrapeCity.DataVisualization.Options.ISeriesStyleOption _getSeriesStyle()
        {
            return this._dataModel._getSeriesStyle();
        }

        public override IDetailValue _getDetailValue()
        {
            return this._dataModel._getDetailValue();
        }

        public IParallelSeriesDataModel _getParallelSeriesDataModel()
        {
            return (IParallelSeriesDataModel)this._dataModel;
        }

        public override IPlotView _getPlotView()
        {
            return (IPlotView)this._ownerView;
        }

        public IParallelPlotView _getParallelPlotView()
        {
            return (IParallelPlotView)this._ownerView;
        }

        public IParallelPointView[] _getParallelPointViews()
        {
            return ArrayExtension.toArray<IParallelPointView>(ArrayExtension.asArray<IParallelPointView>(this._getPointViews()));
        }

        /// <summary>
        /// Returns true at the first selected point view; no point views, or none selected, gives
        /// false.
        /// </summary>
        public bool _hasSelectedPointView()
        {
            foreach (var pointView in this._getPointViews())
            {
                if (pointView._isSelected())
                {
                    return true;
                }
            }

            return false;
        }

        public GrapeCity.DataVisualization.Options.DataValueType detail
        {
            get
            {
                // The detail key, or null when the series has no detail value.
                var detail = this._dataModel._getDetailValue();
                if (detail != null)
                {
                    return detail._key();
                }

                return null;
            }
        }

        public override IQueryInterface queryInterface(string name)
        {
            // This view answers for IParallelSeriesView by its full name and leaves every other
            // name to the base class.
            if (name == typeof(IParallelSeriesView).FullName) return this;
            return base.queryInterface(name);
        }
    }
}
