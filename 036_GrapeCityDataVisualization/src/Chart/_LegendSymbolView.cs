/*
 * Draws and measures the marker for one legend item. _bindLegendItem prepares the view: it stores
 * the item and builds the selected and unselected styles from chart-wide and then plot-level
 * options. It also builds the data point and text styles, copies size and shape, and finally calls
 * the _applyOther hook. render passes this view to the style builder, resolves a symbol definition
 * from the plot's providers, fits a centered square into the given rectangle and draws the symbol
 * there. The plot definition is set separately through _setPlotDefinition, and both the data point
 * style and the symbol lookup read it.
 */
using System;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LegendSymbolView : ILegendSymbolView
    {
        /// <summary>
        /// Built during binding from the plot's configured style; it stays an empty option when no
        /// plot definition was set.
        /// </summary>
        private GrapeCity.DataVisualization.Options.IDataPointStyleOption dataPointStyleOption;

        private IPlotDefinition plotDefinition;

        private ILegendItemView _legendItem;
        private GrapeCity.DataVisualization.Options.ISelectionStyleOption _selectedStyle;
        private GrapeCity.DataVisualization.Options.ISelectionStyleOption _unselectedStyle;
        private GrapeCity.DataVisualization.Options.ITextStyleOption _textStyle;

        /// <summary>
        /// Fixed at construction; render asks it for the symbol style with isSymbol set to true.
        /// </summary>
        protected readonly ILegendSymbolStyleBuilder _styleBuilder;

        /// <summary>
        /// Copied from the item data during binding and passed to the symbol lookup as the item's
        /// explicit shape.
        /// </summary>
        protected string _shape;

        protected double? _size;

        public ILegendSymbolColorBuilder _colorBuilder { get; private set; }

        /// <summary>
        /// Null arguments fall back to the shared default builders, so both builders are always
        /// non-null.
        /// </summary>
        public _LegendSymbolView(ILegendSymbolColorBuilder colorBuilder = null, ILegendSymbolStyleBuilder styleBuilder = null)
        {
            _colorBuilder = colorBuilder != null ? colorBuilder : _DefaultLegendSymbolColorBuilder._defaultLegendSymbolColorBuilder();

            _styleBuilder = styleBuilder != null ? styleBuilder : _DefaultLegendSymbolStyleBuilder._defaultLegendSymbolStyleBuilder();
        }

        public virtual bool _showSymbol()
        {
            return true;
        }

        public ILegendItemView _legendItemView()
        {
            return _legendItem;
        }

        public IPlotDefinition _getPlotDefinition()
        {
            return plotDefinition;
        }

        public void _setPlotDefinition(IPlotDefinition value)
        {
            plotDefinition = value;
        }

        /// <summary>
        /// The chart-wide selection options are merged first and the plot-level ones second, for
        /// both the selected and the unselected style.
        /// </summary>
        public void _bindLegendItem(ILegendItemView item)
        {
            this._legendItem = item as ILegendItemView;

            _DataPointSelectionStyleOptionModel selectedStyle = _DataPointSelectionStyleOptionModel._buildEmptySelectionStyleOption();

            _DataPointSelectionStyleOptionModel unselectedStyle = _DataPointSelectionStyleOptionModel._buildEmptySelectionStyleOption();

            _DataPointStyleOptionExtension._mergeToInternalSelectionStyleOption(selectedStyle, item._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.selectedStyle);

            _DataPointStyleOptionExtension._mergeToInternalSelectionStyleOption(selectedStyle, item._getLegendView()._getDefinition()._plotDefinition._plotConfigOption.selectedStyle);

            _DataPointStyleOptionExtension._mergeToInternalSelectionStyleOption(unselectedStyle, item._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.unselectedStyle);

            _DataPointStyleOptionExtension._mergeToInternalSelectionStyleOption(unselectedStyle, item._getLegendView()._getDefinition()._plotDefinition._plotConfigOption.unselectedStyle);

            // This reads _getPlotDefinition, so calling _setPlotDefinition after binding leaves
            // the cached option empty.
            _setDataPointStyleOption(_buildDataPointStyleOption());

            _setSelectedStyle(selectedStyle);

            _setUnselectedStyle(unselectedStyle);

            _textStyle = _buildTextStyle();

            _size = item._data._size;

            _shape = item._data._shape;

            // Called last, so an override of this hook sees every field already set.
            _applyOther();
        }

        /// <summary>
        /// The base symbol size of 16 is replaced by the plot style's symbolSize, and then by the
        /// related style's symbolSize, which is checked last and wins. The result is scaled by
        /// size. For example, size 1 with no overrides gives realSize 16 and a first dimension of
        /// 12; size 0.25 gives 4, and the first dimension is clamped up to 8.
        /// </summary>
        public virtual ISize _measureSymbolSize(IRender render, double size)
        {
            double symbolSize = 16;

            // This rebuilds the style from the plot definition instead of reading the option
            // cached at binding.
            var pdso = _buildDataPointStyleOption();

            do
            {
                if (pdso != null)
                {
                    if (pdso.symbolSize != null)
                    {
                        symbolSize = (double)(pdso.symbolSize);
                    }
                }

                var relatedStyle = _LegendUtility._getRelatedPointViewsStyle(_legendItemView()._data._getSymbol());

                if (relatedStyle != null)
                {
                    if (relatedStyle.symbolSize != null)
                    {
                        symbolSize = (double)(relatedStyle.symbolSize);
                    }
                }

            } while (false);

            var realSize = size * symbolSize;

            return new _Size(GrapeCity.DataVisualization.TypeScript.Math.max(realSize * 0.75, 8), realSize);
        }

        public GrapeCity.DataVisualization.Options.IDataPointStyleOption _getDataPointStyleOption()
        {
            return dataPointStyleOption;
        }

        private void _setDataPointStyleOption(GrapeCity.DataVisualization.Options.IDataPointStyleOption value)
        {
            dataPointStyleOption = value;
        }

        public GrapeCity.DataVisualization.Options.ISelectionStyleOption _getSelectedStyle()
        {
            return _selectedStyle;
        }

        private void _setSelectedStyle(GrapeCity.DataVisualization.Options.ISelectionStyleOption value)
        {
            _selectedStyle = value;
        }

        public GrapeCity.DataVisualization.Options.ISelectionStyleOption _getUnselectedStyle()
        {
            return _unselectedStyle;
        }

        private void _setUnselectedStyle(GrapeCity.DataVisualization.Options.ISelectionStyleOption value)
        {
            _unselectedStyle = value;
        }

        public GrapeCity.DataVisualization.Options.ITextStyleOption _getTextStyle()
        {
            return _textStyle;
        }

        /// <summary>
        /// Extension point for subclasses; it runs at the end of _bindLegendItem and does nothing
        /// here.
        /// </summary>
        protected virtual void _applyOther()
        {

        }

        /// <summary>
        /// Starts from an empty option and merges in the plot's configured style only when a plot
        /// definition is set.
        /// </summary>
        private GrapeCity.DataVisualization.Options.IDataPointStyleOption _buildDataPointStyleOption()
        {
            _DataPointStyleOptionModel style = _DataPointStyleOptionModel._buildEmptyDataPointStyleOption();

            GrapeCity.DataVisualization.Options.IDataPointStyleOption pointOptionStyleOption = null;

            do
            {
                if (_getPlotDefinition() != null)
                {
                    pointOptionStyleOption = _getPlotDefinition()._plotConfigOption.style;

                    _DataPointStyleOptionExtension._mergeDataPointStyleOption(style, pointOptionStyleOption);
                }
            } while (false);

            return style;
        }

        /// <summary>
        /// The text style is built from the plot area's text style, then the plot's text style.
        /// After that it takes the text style of the first data label definition whose scope is
        /// empty.
        /// </summary>
        private GrapeCity.DataVisualization.Options.ITextStyleOption _buildTextStyle()
        {
            GrapeCity.DataVisualization.Options._TextStyleOption textStyle = null;
            IPlotDefinition plotDefinition;

            textStyle = new GrapeCity.DataVisualization.Options._TextStyleOption(null, null);

            _TextStyleOptionExtension._mergeToInternalTextStyleOption(textStyle, _legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.textStyle);

            plotDefinition = _legendItemView()._getLegendView()._getDefinition()._plotDefinition;

            _TextStyleOptionExtension._mergeToInternalTextStyleOption(textStyle, plotDefinition._dvConfigOption.textStyle);

            // The loop breaks after the first data label with an empty scope, so any later ones
            // add nothing.
            foreach (var dataLabelDefinition in plotDefinition._dataLabelDefinitions())
            {
                if (dataLabelDefinition._getDataLabelOption().scope == "")
                {
                    _TextStyleOptionExtension._mergeToInternalTextStyleOption(textStyle, dataLabelDefinition._getDataLabelOption().textStyle);
                    break;
                }
            }

            return textStyle;
        }

        /// <summary>
        /// If no symbol definition resolves, nothing is drawn.
        /// </summary>
        public virtual void render(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var style = _styleBuilder._buildLegendSymbolStyle(this, context, true);

            var symbolDefinition = _getSymbolDefinition();

            do
            {
                if (symbolDefinition != null)
                {
                    var symbolRectangle = _getSymbolRectangle(rectangle);

                    var symbol = symbolDefinition.createSymbol(symbolRectangle, style);

                    symbol.render(render, context);
                }
            } while (false);
        }

        /// <summary>
        /// Returns the symbolShape from the cached data point style, or null when the style or the
        /// shape is absent.
        /// </summary>
        protected string _getStyleSymbolShape()
        {
            do
            {
                if (_getDataPointStyleOption() != null)
                {
                    if (_getDataPointStyleOption().symbolShape != null)
                    {
                        return _getDataPointStyleOption().symbolShape;
                    }
                }
            } while (false);

            return null;
        }

        /// <summary>
        /// Plot views are matched by comparing their definition to the given one. A match whose
        /// first point view is a symbol view supplies the default shape. A match without one does
        /// not stop the scan, and an empty string is returned when no plot view qualifies.
        /// </summary>
        protected string _getDefaultShape(IPlotDefinition plotDefinition)
        {
            foreach (IPlotView plotView in _legendItemView()._getLegendView()._getPlotAreaView()._getPlotViews())
            {
                do
                {
                    if (plotView._getDefinition() == plotDefinition)
                    {
                        var pointViews = plotView._getPointViews();

                        if (pointViews != null)
                        {
                            if (pointViews.Count > 0)
                            {
                                var pointView = pointViews[0] as IPointView;

                                if (pointView is ISymbolView)
                                {
                                    return (pointView as ISymbolView)._getDefaultShape();
                                }
                            }
                        }
                    }
                } while (false);
            }

            return "";
        }

        /// <summary>
        /// Centers a square whose side is the smaller dimension. For example, left 0, top 0, width
        /// 40, height 20 gives left 10, top 0 and a 20 by 20 square.
        /// </summary>
        protected IRectangle _getSymbolRectangle(IRectangle rectangle)
        {
            IRectangle symbolRectangle = rectangle.clone();

            double min = rectangle.width < rectangle.height ? rectangle.width : rectangle.height;

            if (rectangle.width > rectangle.height)
            {
                symbolRectangle.left = rectangle.left + (rectangle.width - rectangle.height) / 2;
            }
            if (rectangle.height > rectangle.width)
            {
                symbolRectangle.top = rectangle.top + (rectangle.height - rectangle.width) / 2;
            }

            symbolRectangle.height = min;
            symbolRectangle.width = min;

            return symbolRectangle;
        }

        /// <summary>
        /// Legends of pie slices by points always use the circle symbol. Other legends pass the
        /// itemized value, the style's shape, the bound shape and the plot's default shape to the
        /// policy, which chooses among them.
        /// </summary>
        protected ISymbolDefinition _getSymbolDefinition()
        {
            do
            {
                if (_LegendUtility._isType(_legendItemView()._data._legend, GrapeCity.DataVisualization.Options.LegendType.PieSlicesByPoints))
                {
                    return SymbolDefinitionGetPolicy.defaultSymbolDefinitionGetPolicy().getSymbolDefinitionWithName(_getPlotDefinition()._getSymbolDefinitionProviderList(), "circle");
                }

                var data = _legendItemView()._data;

                // Only value legend items carry a value; all others pass null.
                GrapeCity.DataVisualization.Options.DataValueType itemizedValue = data is IValueLegendItemDataModel ? (data as IValueLegendItemDataModel).value : null;

                var shapeInStyle = _getStyleSymbolShape();

                var shape = _shape;

                var defaultShape = _getDefaultShape(_getPlotDefinition());

                return SymbolDefinitionGetPolicy.defaultSymbolDefinitionGetPolicy().getSymbolDefinition(_getPlotDefinition()._getSymbolDefinitionProviderList(), itemizedValue, shapeInStyle, shape, defaultShape);
            } while (false);
        }
    }
}
