/*
 * Builds the drawing style for a cartesian area chart's legend symbol. A lazily created shared
 * instance serves every call. `_buildLegendSymbolStyle` starts from the symbol's color and the
 * chart-wide style. It then layers the data point, selection and filtered-out styles on top. For
 * the area variant it also applies the plot's alternate style. `_getAltStyle` supplies that
 * alternate style only when every related range point has its previous value above its current
 * value.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianAreaLegendSymbolStyleBuilder : ILegendSymbolStyleBuilder
    {
        /// <summary>
        /// Shared instance; it is created by the first call to the accessor below and returned by
        /// every later call.
        /// </summary>
        private static _CartesianAreaLegendSymbolStyleBuilder _instance;

        /// <summary>
        /// Synchronized locks on the type for static methods, so concurrent first calls cannot
        /// create two instances.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _CartesianAreaLegendSymbolStyleBuilder _cartesianAreaLegendSymbolStyleBuilder()
        {
            return _instance ?? (_instance = new _CartesianAreaLegendSymbolStyleBuilder());
        }

        /// <summary>
        /// Returns the plot's altStyle only for itemized point legend items whose related range
        /// points all run downward; in every other case it returns null, so the caller applies no
        /// alternate style.
        /// </summary>
        private IDataPointStyleOption _getAltStyle(ILegendSymbolView legendSymbolView)
        {
            var altStyle = legendSymbolView._legendItemView()._getLegendView()._getDefinition()._plotDefinition._plotConfigOption.altStyle;
            if (altStyle == null)
            {
                return null;
            }

            var flag = legendSymbolView._legendItemView()._data is _ItemizedPointLegendItemDataModel;
            if (flag)
            {
                var relatedPointViews = (legendSymbolView._legendItemView()._data as _ItemizedPointLegendItemDataModel)._getRelatedPointViews();
                if (relatedPointViews.Count == 0)
                {
                    // An item with no related points never gets the alternate style.
                    return null;
                }
                var enumerator = relatedPointViews.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    var flag2 = current as ICartesianPointView != null;

                    // Views that are not cartesian range views are skipped, so a non-empty list
                    // with no range views still yields altStyle.
                    if (flag2)
                    {
                        var cartesianPointView = current as ICartesianPointView;
                        if (!cartesianPointView._isRangePointView())
                        {
                            continue;
                        }
                        var displayValue = cartesianPointView._getDisplayValue();
                        double previousValue;
                        // A missing previous or current value counts as 0, so previous null with
                        // value -1 compares 0 > -1 and keeps the alternate style.
                        if (displayValue.previous != null)
                        {
                            var num = displayValue.previous.Value;
                            previousValue = num;
                        }
                        else
                        {
                            previousValue = 0.0;
                        }
                        double num2 = previousValue;
                        double currentValue;
                        if (displayValue.value != null)
                        {
                            var num3 = displayValue.value.Value;
                            currentValue = num3;
                        }
                        else
                        {
                            currentValue = 0.0;
                        }
                        double num4 = currentValue;
                        // One range point with previous <= value cancels the alternate style for
                        // the whole symbol, for example 2 and 7 or 4 and 4; with previous 5 and
                        // value 3 the loop moves on.
                        var flag3 = num2 <= num4;
                        if (flag3)
                        {
                            return null;
                        }
                    }
                }
                return altStyle;
            }
            return null;
        }

        /// <summary>
        /// isSymbol picks between the symbol-specific and the general data point style appliers,
        /// and only the general (area) path gets the alternate style at the end.
        /// </summary>
        public IStyle _buildLegendSymbolStyle(ILegendSymbolView legendSymbolView, IRenderContext context, bool isSymbol)
        {
            var style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
            var fillColor = legendSymbolView._colorBuilder._buildLegendSymbolColor(legendSymbolView);
            // The one legend color feeds both fill and stroke so the outline matches the body; if
            // no color comes back, the base style keeps its empty entries.
            if (fillColor != null)
            {
                style.fill = fillColor;
                style.stroke = fillColor;
            }

            // The chart-wide style goes first so that each option applied after it can override
            // it.
            _OptionUtility._applyStyleOption(style, legendSymbolView._legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.style);
            var dataPointStyleOption = legendSymbolView._getDataPointStyleOption();
            var selectedStyle = legendSymbolView._getSelectedStyle();
            var unselectedStyle = legendSymbolView._getUnselectedStyle();
            var relatedPointViewsStyle = _LegendUtility._getRelatedPointViewsStyle(legendSymbolView);
            var relatedPointViewsSelectedStyle = _LegendUtility._getRelatedPointViewsSelectedStyle(legendSymbolView);
            var relatedPointViewsUnselectedStyle = _LegendUtility._getRelatedPointViewsUnselectedStyle(legendSymbolView);
            // The related point views' styles are merged into the symbol's own, selected and
            // unselected options before any of them are applied.
            _DataPointStyleOptionExtension._mergeDataPointStyleOption(dataPointStyleOption, relatedPointViewsStyle);
            _DataPointStyleOptionExtension._mergeSelectionStyleOption(selectedStyle, relatedPointViewsSelectedStyle);
            _DataPointStyleOptionExtension._mergeSelectionStyleOption(unselectedStyle, relatedPointViewsUnselectedStyle);
            // For legends that _isType matches against Itemized | DiscreteColor, only background
            // colors are applied, and the method returns before the filtered-out and alternate
            // styles.
            var flag = _LegendUtility._isType(legendSymbolView._legendItemView()._data._legend, LegendType.Itemized | LegendType.DiscreteColor);
            if (flag)
            {
                _OptionUtility._applyBackgroundColorOption(style, dataPointStyleOption);
                var hasSelection = context.hasSelectionInPlotArea;
                if (hasSelection)
                {
                    var flag2 = legendSymbolView._legendItemView()._isSelected();
                    if (flag2)
                    {
                        _OptionUtility._applyBackgroundColorOption(style, selectedStyle);
                    }
                    else
                    {
                        // The unselected look is used only when the item has related models, so an
                        // item with none keeps its normal look while something else is selected.
                        var num = legendSymbolView._legendItemView().relatedModels().Count;
                        if (num > 0)
                        {
                            _OptionUtility._applyBackgroundColorOption(style, unselectedStyle);
                        }
                    }
                }

                return style;
            }
            var flag3 = isSymbol;
            if (flag3)
            {
                _OptionUtility._applyDataPointSymbolStyleOption(style, dataPointStyleOption);
            }
            else
            {
                _OptionUtility._applyDataPointStyleOption(style, dataPointStyleOption);
            }

            var hasSelectionInPlotArea = context.hasSelectionInPlotArea;
            if (hasSelectionInPlotArea)
            {
                var flag4 = legendSymbolView._legendItemView()._isSelected();
                if (flag4)
                {
                    var flag5 = isSymbol;
                    if (flag5)
                    {
                        _OptionUtility._applyDataPointSymbolStyleOption(style, selectedStyle);
                    }
                    else
                    {
                        _OptionUtility._applyDataPointStyleOption(style, selectedStyle);
                    }
                }
                else
                {
                    var num2 = legendSymbolView._legendItemView().relatedModels().Count;
                    if (num2 > 0)
                    {
                        var flag6 = isSymbol;
                        if (flag6)
                        {
                            _OptionUtility._applyDataPointSymbolStyleOption(style, unselectedStyle);
                        }
                        else
                        {
                            _OptionUtility._applyDataPointStyleOption(style, unselectedStyle);
                        }
                    }
                }
            }

            var legendItemView = legendSymbolView._legendItemView();
            // A filtered-out item gets its dimmed symbol style on top of the selection styling.
            var flag7 = legendItemView._data._filtered;
            if (flag7)
            {
                _StyleUtility._applyStyle(style, legendItemView._filteredOutSymbolStyle);
            }

            // The alternate style is applied last, so on the area path it overrides the selection
            // and filtered-out settings it touches.
            var flag8 = isSymbol;
            if (!flag8)
            {
                _OptionUtility._applyDataPointStyleOption(style, this._getAltStyle(legendSymbolView));
            }

            return style;
        }
    }
}
