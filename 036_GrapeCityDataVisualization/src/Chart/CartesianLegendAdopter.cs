/*
 * Applies a legend's encodings to the Cartesian plot views it relates to. _apply checks the
 * legend's runtime type. Itemized point legends push color, shape, size or background color onto
 * the point views mapped by each item's data-point key. Linear bubble, size and lightness legends
 * walk every group, series and point of each related Cartesian plot view and set values per point.
 * Afterwards, any legend that exposes IColorLegend with a color iterator passes its related plot
 * views to _CartesianSeriesColorApplier, which gives each uncolored series one color and reuses it
 * for series with the same identity content.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianLegendAdopter : ILegendAdopter
    {
        /// <summary>
        /// The else-if chain runs at most one branch, so a legend matching several of these
        /// interfaces is handled only by the first one tested; the size and lightness checks come
        /// before the general linear one.
        /// </summary>
        public void _apply(IPlotAreaView plotAreaView, ILegendDataModel legend)
        {
            // 如果legend 是属于点图例或刻度图例，那么就是离散图例，否则是连续的类型。
            if (legend is IDataPointItemizedLegendDataModel)
            {
                var itemLegend = legend as IDataPointItemizedLegendDataModel;
                _setPlotViewLegend(itemLegend);
            }
            else if (legend is ILinearSizeLegendDataModel)
            {
                var linearLegend = legend as ILinearSizeLegendDataModel;
                // Related views that do not implement ICartesianPlotView are skipped in each
                // branch.
                var relatedPlotViews = linearLegend._findRelatedPlotViews(plotAreaView);
                foreach (var plotView in relatedPlotViews)
                {
                    if (plotView is ICartesianPlotView)
                    {
                        _applyCartesianSizeLegend(plotAreaView._getDefinition(), plotView as ICartesianPlotView, linearLegend);
                    }
                }
            }
            else if (legend is ILinearLightnessLegendDataModel)
            {
                var linearLegend = legend as ILinearLightnessLegendDataModel;
                var relatedPlotViews = legend._findRelatedPlotViews(plotAreaView);
                foreach (var plotView in relatedPlotViews)
                {
                    if (plotView is ICartesianPlotView)
                    {
                        _applyCartesianLightnessLegend(plotAreaView._getDefinition(), plotView as ICartesianPlotView, linearLegend);
                    }
                }
            }
            else if (legend is ILinearLegendDataModel)
            {
                var linearLegend = legend as ILinearLegendDataModel;
                var relatedPlotViews = legend._findRelatedPlotViews(plotAreaView);
                foreach (var plotView in relatedPlotViews)
                {
                    if (plotView is ICartesianPlotView)
                    {
                        _applyCartesianLinearLegend(plotAreaView._getDefinition(), plotView as ICartesianPlotView, linearLegend);
                    }
                }
            }

            // This color step runs after whichever branch above was taken, so a legend that also
            // answers to IColorLegend gets both treatments.
            var colorLegend = legend.queryInterface("IColorLegend") as IColorLegend;
            if (colorLegend != null)
            {
                var colorIterator = colorLegend._getColorIterator(plotAreaView);
                // With no iterator, no series colors are assigned.
                if (colorIterator != null)
                {
                    _CartesianSeriesColorApplier q = new _CartesianSeriesColorApplier(colorIterator);
                    // A new applier is created on each call, so its color cache is not shared
                    // between legends or calls.
                    q._apply(legend._findRelatedPlotViews(plotAreaView));
                }
            }
        }


        /// <summary>
        /// 设置点和刻度图例时，主要是为了设置 pointView中的 legendColor 属性,用以渲染。
        /// </summary>
        private void _setPlotViewLegend(IDataPointItemizedLegendDataModel legend)
        {
            // Point color is written only for Bubble legends; each flag is tested separately for
            // every point view, so every flag that holds writes its own property.
            var isItemLegend = _LegendUtility._isType(legend, LegendType.Bubble);

            var isShapeLegend = _LegendUtility._isType(legend, LegendType.Shape);
            var isSizeLegend = _LegendUtility._isType(legend, LegendType.Size);
            var isBackgroundLegend = _LegendUtility._isType(legend, LegendType.BackgroundColor);

            var items = legend._items();
            foreach (var legendItem in items)
            {
                // Items of any other item type are ignored.
                if (legendItem is _ItemizedPointLegendItemDataModel)
                {
                    var pointKey = (legendItem as _ItemizedPointLegendItemDataModel)._dataPointKey();
                    var relatedPointViews = legend._dataPointKeysMap._get(pointKey);

                    // A data-point key with no mapped point views is skipped.
                    if (relatedPointViews != null)
                    {
                        foreach (var pointView in relatedPointViews)
                        {
                            if (isItemLegend)
                            {
                                pointView._setLegendColor((legendItem as _ItemizedPointLegendItemDataModel)._color());
                            }

                            if (isShapeLegend)
                            {
                                pointView._setLegendShape((legendItem as _ItemizedPointLegendItemDataModel)._shape);
                            }

                            if (isSizeLegend)
                            {
                                pointView._setLegendSize((legendItem as _ItemizedPointLegendItemDataModel)._size);
                            }

                            if (isBackgroundLegend)
                            {
                                // The background color reuses the same item color that Bubble
                                // legends write as the legend color.
                                pointView._setLegendBackgroundColor((legendItem as _ItemizedPointLegendItemDataModel)._color());
                            }
                        }
                    }
                }
            }
        }

        private void _applyCartesianLinearLegend(IPlotAreaDefinition plotAreaDefinition, ICartesianPlotView plotView, ILinearLegendDataModel linearLegend)
        {
            // Only Bubble-type linear legends change anything here; for any other type this method
            // does nothing.
            if (_LegendUtility._isType(linearLegend, LegendType.Bubble))
            {
                plotView._traverseCartesianGroupView<ITraverseContext>(
                    (cartesianGroupView, _) =>
                    {
                        cartesianGroupView._traverseCartesianSeriesView<ITraverseContext>((cartesianSeriesView, context) =>
                        {
                            // Setting a gradient scale on the series model also makes
                            // _CartesianSeriesColorApplier skip this series later, because its
                            // check treats a non-null gradient scale as already colored.
                            cartesianSeriesView._getCartesianSeriesDataModel()._setGradientColorScale(linearLegend._linearScale());

                            foreach (var pointView in cartesianSeriesView._getCartesianPointViews())
                            {
                                // Only numeric encoding definitions produce a point color; for any
                                // other definition the point's legend color is left unchanged.
                                var definition = linearLegend._getDefinition();

                                if (definition is _NumbericLegendEncodingDefinition)
                                {
                                    var def = definition as _NumbericLegendEncodingDefinition;
                                    // The value is the point's aggregate of the encoded data
                                    // field, computed with the definition's aggregate, and is what
                                    // the color provider maps to a color.
                                    var data = pointView._getAggregateValue(def._fieldDefinition()._dataField, def._aggregate());

                                    IColor color = linearLegend._getColorProvider()._colorWithValue(data);
                                    // If the provider has no color for the value, the legend's
                                    // per-point lookup is used instead, and its result is written
                                    // even if it is also null.
                                    if (color == null)
                                    {
                                        color = linearLegend._getColorByPoint(pointView);
                                    }
                                    pointView._setLegendColor(color);
                                }
                            }

                        }, null);
                    }, null);
            }
        }

        private void _applyCartesianSizeLegend(IPlotAreaDefinition plotAreaDefinition, ICartesianPlotView plotView, ILinearSizeLegendDataModel linearLegend)
        {
            if (_LegendUtility._isType(linearLegend, LegendType.Size))
            {
                plotView._traverseCartesianGroupView<ITraverseContext>(
                    (cartesianGroupView, _) =>
                    {
                        cartesianGroupView._traverseCartesianSeriesView<ITraverseContext>((cartesianSeriesView, context) =>
                        {
                            foreach (var pointView in cartesianSeriesView._getCartesianPointViews())
                            {
                                var size = linearLegend._getSizeByPoint(pointView);

                                // Points for which the legend yields no size keep their existing
                                // legend size.
                                if (size.HasValue)
                                {
                                    pointView._setLegendSize(size);
                                }
                            }
                        }, null);
                    }, null);
            }
        }

        private void _applyCartesianLightnessLegend(IPlotAreaDefinition plotAreaDefinition, ICartesianPlotView plotView, ILinearLightnessLegendDataModel linearLegend)
        {
            if (_LegendUtility._isType(linearLegend, LegendType.Lightness))
            {
                plotView._traverseCartesianGroupView<ITraverseContext>(
                    (cartesianGroupView, _) =>
                    {
                        cartesianGroupView._traverseCartesianSeriesView<ITraverseContext>((cartesianSeriesView, context) =>
                        {
                            foreach (var pointView in cartesianSeriesView._getCartesianPointViews())
                            {
                                var value = linearLegend._getLightnessByPoint(pointView);

                                if (value.HasValue)
                                {
                                    // As with size, only points with a lightness value are
                                    // updated; the others keep their current lightness.
                                    pointView._setLegendLightness(value);
                                }
                            }
                        }, null);
                    }, null);
            }
        }

    }

    public class _CartesianSeriesColorApplier
    {
        /// <summary>
        /// The cache maps series identity content to an assigned color, so series with the same
        /// identity share a color across every plot view in one _apply call, and the iterator
        /// advances only once per distinct key.
        /// </summary>
        private readonly _Map<string, IColor> _colorCache;
        private readonly IColorIterator _iterator;

        public _CartesianSeriesColorApplier(IColorIterator colorIterator)
        {
            _colorCache = new _Map<string, IColor>();
            _iterator = colorIterator;
        }

        /// <summary>
        /// Each Cartesian plot view is walked group by group and series by series through the two
        /// traversal callbacks below; non-Cartesian views are skipped.
        /// </summary>
        public void _apply(List<IPlotView> relatedPlotViews)
        {
            foreach (var plotView in relatedPlotViews)
            {
                if (plotView is ICartesianPlotView)
                {
                    (plotView as ICartesianPlotView)._traverseCartesianGroupView<ITraverseContext>(_traverseCartesianGroupView, null);
                }
            }
        }

        private IColor _getDefaultColor()
        {
            return _iterator._next(true);
        }

        private void _traverseCartesianGroupView(ICartesianGroupView cartesianGroupView, ITraverseContext _)
        {
            cartesianGroupView._traverseCartesianSeriesView<ITraverseContext>(_traverseCartesianSeriesView, null);
        }

        private void _traverseCartesianSeriesView(ICartesianSeriesView seriesView, ITraverseContext _)
        {
            //将有颜色的series/point过滤
            if (seriesView._getCartesianSeriesDataModel()._points().Count == 0)
            {
                return;
            }
            // Empty series were returned from just above; a series with its own color or a
            // gradient scale keeps its coloring and takes no color from the iterator.
            if (seriesView.color != null || seriesView._getCartesianSeriesDataModel()._getGradientColorScale() != null)
            {
                return;
            }
            //这些无颜色的point继续以序列为单位标签化
            var key = seriesView._getIdentityContent();
            // For series with identity keys A, B, A in that order, A gets the first iterator
            // color, B gets the second, and the third series reuses A's cached color, so _next is
            // called twice.
            var color = _colorCache._get(key);
            if (color == null)
            {
                color = _getDefaultColor();
                _colorCache._set(key, color);
            }
            // Once assigned, the non-null color makes any later traversal of this series return
            // early at the check above.
            seriesView.color = color;
        }
    }
}
