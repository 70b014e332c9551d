/*
 * Draws one bar of a pictorial bar chart as symbols instead of a plain rectangle. _render checks
 * the point view, finds the named symbol among the plot's symbol providers and opens a drawing
 * group over the bar's rectangle. Inside that group, render tiles copies of the symbol along the
 * bar when symbolRepeat is set, and renderSymbols draws a single symbol otherwise. Both methods
 * share the size, rotation and default-dimension helpers, with swapAxes passed in as the
 * horizontal flag. All settings are read once in the constructor and never change afterwards.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PictorialBarCartesianPointViewRender : IViewRender
    {
        private readonly string symbolShape;
        /// <summary>
        /// The first entry sets the symbol width and the second, when present, sets the height.
        /// With only one entry, that entry sets both.
        /// </summary>
        private readonly List<IValueOption> symbolSize;
        private readonly bool symbolRepeat;
        /// <summary>
        /// Gap added between repeated symbols, with null counting as 0. It only shifts positions
        /// and does not change how many symbols are drawn.
        /// </summary>
        private readonly double? symbolMargin;
        private readonly double? symbolRotate;
        /// <summary>
        /// A null option leaves every setting empty and symbolRepeat false, so drawing then depends
        /// on the symbol lookup accepting a null shape name.
        /// </summary>
        public _PictorialBarCartesianPointViewRender(IPictorialBarPluginArgumentsOption option)
        {
            if(option != null)
            {
                symbolShape = option.symbolShape;
                symbolSize = option.symbolSize;
                symbolRepeat = option.symbolRepeat;
                symbolMargin = option.symbolMargin;
                symbolRotate = option.symbolRotate;
            }
            else
            {
                symbolShape = null;                
                symbolSize = null;
                symbolRepeat = false;
                symbolMargin = null;
                symbolRotate = null;
            }
        }

        public void _render(IView view, IRender render, IRenderContext context)
        {
            if(!(view is IPointView))
            {
                return;
            }

            // Only bar XY Cartesian point views are drawn, and any other view returns without
            // output.
            if(!(view is IBarXyCartesianPointView pointView))
            {
                return;
            }

            ICartesianPlotDefinition cartesianPlot = (pointView._getPlotView() as IBarCartesianPlotView)._getCartesianPlotDefinition();

            var symbolDefinitionProviderList = cartesianPlot._getSymbolDefinitionProviderList();

            var rect = pointView._getRectangle();

            // If no provider yields a symbol for symbolShape, the bar is left undrawn.
            var symbol = SymbolDefinitionGetPolicy.defaultSymbolDefinitionGetPolicy().getSymbolDefinitionWithName(symbolDefinitionProviderList, symbolShape);
            if (symbol == null)
            {
                return;
            }

            var swapAxes = cartesianPlot._plotConfigOption.swapAxes;
            var reversed = pointView._reversed();

            var positionRegion = RegionBuilder.defaultRegionBuilder.buildRectangleRegion
                (rect.left, rect.top, rect.width, rect.height);

            var isPositive = pointView._isPositive();

            // The callback uses the values captured above when the group content is drawn, and
            // symbolRepeat decides between tiling and a single symbol.
            render.drawGroup(null, positionRegion, null, new CallbackGroupContentDraw((groupRender) =>
                {
                    if (symbolRepeat == true)
                    {
                        this.render(groupRender, context, symbol, rect, swapAxes, reversed, isPositive);
                    }
                    else
                    {
                        this.renderSymbols(groupRender, context, symbol, rect, swapAxes, reversed, isPositive);
                    }
                }));

        }

        public IQueryInterface queryInterface(string name)
        {
            // Answers only for the name held in _fx_string_empty and gives null for any other
            // name.
            if (name == _FrameworkUtility._fx_string_empty)
            {
                return this;
            }
            return null;
        }


        /// <summary>
        /// Tiles the symbol along the bar's long axis.
        /// </summary>
        private void render(IRender render, IRenderContext context, ISymbolDefinition symbol, IRectangle rect,
            bool horizontal,
            bool reversed, bool positive)
        {
            var symbolRotate = _doGetSymbolRotate(this.symbolRotate, horizontal, reversed);

            double width;
            double height;
            width = _doGetWidth(this.symbolSize, rect, horizontal, symbolRepeat);
            height = _doGetHeight(this.symbolSize, rect, horizontal, symbolRepeat);

            var margin = symbolMargin.HasValue == false ? 0 : symbolMargin.Value;

            // A zero or negative size draws nothing, which also keeps the step count below from
            // dividing by zero.
            if (width <= 0 || height <= 0)
            {
                return;
            }
            
            double x;
            double y;

            if(horizontal == true)
            {

                // For example, a 100-wide bar with 30-wide symbols gives ceil(3.33) = 4 steps, so
                // the last symbol runs 20 past the bar's end. Margins move symbols further along
                // without reducing the count.
                var stepCount = TypeScript.Math.ceil(rect.width / width);

                for (int i = 0; i < stepCount; ++i)
                {
                    y = rect.center.y - height / 2;

                    // When reversed differs from positive, tiles start at the left edge and go
                    // right. Otherwise the first tile sits flush with the right edge (x = right -
                    // width) and the rest go left.
                    if(reversed != positive)
                    {
                        x = rect.left + i * width + i * margin;
                    }
                    else
                    {
                        x = rect.right - (i + 1) * width - i * margin;
                    }

                    var symbolRect = new _Rectangle(x, y, width, height);

                    var s = symbol.createSymbol(symbolRect, render, symbolRotate, SymbolLayout.middleCenter);
                    if (s != null)
                    {
                        s.render(render, context);
                    }
                }
            }
            else
            {
                var stepCount = TypeScript.Math.ceil(rect.height / height);

                for (int i = 0; i < stepCount; ++i)
                {
                    x = rect.center.x - width / 2;

                    // The vertical case uses the opposite test: equal flags start at the top and
                    // go down, and unequal flags start at the bottom and go up.
                    if(reversed == positive)
                    {
                        y = rect.top + i * height + i * margin;
                    }
                    else
                    {
                        y = rect.bottom - (i + 1) * height - i * margin;
                    }

                    var symbolRect = new _Rectangle(x, y, width, height);

                    var s = symbol.createSymbol(symbolRect, render, symbolRotate, SymbolLayout.middleCenter);
                    if (s != null)
                    {
                        s.render(render, context);
                    }
                }
            }

            
        }


        /// <summary>
        /// Draws one symbol without tiling, and its position ignores reversed and positive. On a
        /// horizontal bar it sits at the left edge, centred vertically; on a vertical bar it is
        /// centred across and aligned to the bottom.
        /// </summary>
        private void renderSymbols(IRender render, IRenderContext context, ISymbolDefinition symbol, IRectangle rect,
            bool horizontal,
            bool reversed, bool positive)
        {
            var symbolRotate = _doGetSymbolRotate(this.symbolRotate, horizontal, reversed);

            double width;
            double height;
            width = _doGetWidth(this.symbolSize, rect, horizontal, symbolRepeat);
            height = _doGetHeight(this.symbolSize, rect, horizontal, symbolRepeat);

            double x;
            double y;
            if(horizontal == true)
            {
                x = rect.left;
                y = rect.center.y - height / 2;
            }
            else
            {
                x = rect.center.x - width / 2;
                y = rect.bottom - height;
            }

            var symbolRect = new _Rectangle(x, y, width, height);

            var symbolObject = symbol.createSymbol(symbolRect, render, symbolRotate, SymbolLayout.middleCenter);
            if (symbolObject == null)
            {
                return;
            }
            symbolObject.render(render, context);
        }

        /// <summary>
        /// Null rotation counts as 0, and 90 degrees are added only for a reversed vertical bar, so
        /// 30 becomes 120. The result is never null.
        /// </summary>
        private double? _doGetSymbolRotate(double? rotate, bool horizontal, bool reversed)
        {
            double? value = rotate.HasValue == false ? 0 : rotate.Value;
            if(reversed == true)
            {
                if(horizontal == false)
                {
                    value += 90;
                }
            }

            return value;
        }

        /// <summary>
        /// Starts from the default dimension and applies the first size entry. Number sets the
        /// width outright, and Percentage scales the default, so a value of 0.5 on a default of 40
        /// gives 20. Any other type, or a null entry, keeps the default, and negative results are
        /// clamped to 0.
        /// </summary>
        private double _doGetWidth(List<IValueOption> values, IRectangle rect, bool horizontal, bool renderSymbols)
        {
            var defaultValue = _doGetRectDimension(rect, horizontal, renderSymbols);
            var width = defaultValue;

            if (values != null && values.Count > 0)
            {


                var option = values.@get(0);
                if (option != null)
                {
                    var type = option.type;
                    switch (type)
                    {
                        case ValueOptionType.Number:
                            width = option.value;
                            break;
                        case ValueOptionType.Percentage:
                            {
                                width = defaultValue * option.value;
                                break;
                            }
                    }


                    // 小于0 设置为0
                    if (width < 0)
                    {
                        width = 0;
                    }
                }
            }

            {
                return width;
            }

        }

        /// <summary>
        /// Follows the same rules as the width but reads the second entry when there are two or
        /// more, and the only entry when there is one.
        /// </summary>
        private double _doGetHeight(List<IValueOption> values, IRectangle rect, bool horizontal, bool renderSymbols)
        {
            var defaultValue = _doGetHeightRectDimension(rect, horizontal, renderSymbols);
            var height = defaultValue;
            if (values != null && values.Count > 0)
            {
                IValueOption option = null;
                if (values.Count == 1)
                {
                    option = values.@get(0);
                }
                else
                {
                    option = values.@get(1);
                }

                if (option != null)
                {
                    var type = option.type;
                    switch (type)
                    {
                        case ValueOptionType.Number:
                            height = option.value;
                            break;
                        case ValueOptionType.Percentage:
                            {
                                height = defaultValue * option.value;
                                break;
                            }
                    }


                    // 小于0 设置为0
                    if (height < 0)
                    {
                        height = 0;
                    }
                }
            }

            {
                return height;
            }
        }

        /// <summary>
        /// Receives symbolRepeat as renderSymbols. Tiled horizontal bars default the symbol width
        /// to the bar's height, and every other case uses the bar's width.
        /// </summary>
        private double _doGetRectDimension(IRectangle rect, bool horizontal, bool renderSymbols)
        {
            if (horizontal == false)
            {
                return rect.width;
            }

            if (renderSymbols == false)
            {
                return rect.width;
            }
            else
            {
                return rect.height;
            }
        }

        /// <summary>
        /// Tiled vertical bars default the symbol height to the bar's width, and every other case
        /// uses the bar's height. With no size set, tiles are square: a 20-wide, 100-tall tiled
        /// vertical bar gets five 20 by 20 symbols, while a single symbol fills the whole bar.
        /// </summary>
        private double _doGetHeightRectDimension(IRectangle rect, bool horizontal, bool renderSymbols)
        {
            if (renderSymbols == false)
            {
                return rect.height;
            }

            if (horizontal == false)
            {
                return rect.width;
            }
            else
            {
                return rect.height;
            }
        }
    }

}
