/*
 * Lays out a parallel plot whose category axes are drawn as lines and keeps one line axis view per
 * category value, in category order. Attaching the coordinate system rebuilds that list, renumbers
 * the category values so their indices stay ordered between attached axes, and applies each
 * category's dimension. After attaching, values on percent-scaled axes are rewritten as fractions
 * of their absolute sum. Clipping is derived from the span between the first and last axis lines,
 * widened for symbols that cross its edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    // ReSharper disable once InconsistentNaming
    public abstract class _XyParallelPlotView<TOwnerView, TSeriesView, TPlotDefinition, TPlotDataModel> : _BaseParallelPlotView<TOwnerView, TSeriesView, TPlotDefinition,
        TPlotDataModel>, IXyParallelPlotView
        where TOwnerView : IPlotListLayoutView
        where TSeriesView : IParallelSeriesView
        where TPlotDefinition : IParallelPlotDefinition
        where TPlotDataModel : IParallelPlotDataModel
    {
        /// <summary>
        /// One entry per category value, filled by _attachCoordinateSystem; the clipping and lookup
        /// methods read it, and it is empty until that method runs.
        /// </summary>
        protected List<ILineParallelAxisView> _axisViews;
        public _XyParallelPlotView(TOwnerView layoutView, TPlotDefinition definition, TPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
            this._axisViews = new List<ILineParallelAxisView>();
        }
        /// <summary>
        /// Returns null when there are fewer than two axes or every located point lies inside the
        /// axis span. Otherwise it returns the span, or, when symbols are shown, the span grown to
        /// cover partly outside symbols.
        /// </summary>
        protected override IRegion _getClipping()
        {
            IRectangle r = null;
            var symbolMax = 0.0;
            var symbolMay = 0.0;
            var symbolMix = 0.0;
            var symbolMiy = 0.0;
            IParallelPointView[] points = null;
            var axisViews = this._axisViews;
            // Both ends need a line rectangle, so a plot with fewer than two axes yields no
            // rectangle and no clipping.
            var firstAxis = axisViews.Count > 0 ? axisViews[0]._getAxisLineRectangle() : null;
            var lasetAxis = axisViews.Count > 1 ? axisViews[axisViews.Count - 1]._getAxisLineRectangle() : null;
            if (firstAxis != null && lasetAxis != null)
            {
                // With swapped axes the span runs downward. Example: first axis at left 10, top
                // 20, width 100, height 2, and last axis bottom 320, give rectangle (10, 20, 100,
                // 300).
                if (this._definition._plotConfigOption.swapAxes)
                {
                    r = new _Rectangle(firstAxis.left, firstAxis.top, firstAxis.width, lasetAxis.bottom - firstAxis.top);
                }
                else
                {
                    r = new _Rectangle(firstAxis.left, firstAxis.top, lasetAxis.right - firstAxis.left, firstAxis.height);
                }
            }
            if (r != null)
            {
                // In plot mode the plain span is returned without inspecting any points.
                if (this._definition._plotConfigOption.clippingMode == ClippingMode.plot)
                {
                    return RegionBuilder.defaultRegionBuilder.buildRectangleRegion(r.left, r.top, r.width, r.height);
                }
                var allPointsInside = true;
                var showSymbols =_NativeExtension._toNonNullBoolean(this._definition._plotConfigOption.symbols, false);
                var refineRegion = r;
                symbolMix = r.left;
                symbolMiy = r.top;
                symbolMax = r.right;
                symbolMay = r.bottom;

                foreach (var series in this._seriesViews)
                {
                    points = series._getParallelPointViews();
                    for (int i = 0; i < points.Length; i++)
                    {
                        var p = points[i];
                        // Once one point falls outside, later locations are not tested. Points
                        // without a location are ignored.
                        if (allPointsInside == true)
                        {
                            var location = p._getLocation();
                            if (location != null)
                            {
                                if (!(symbolMix <= location.x && location.x <= symbolMax && symbolMiy <= location.y && location.y <= symbolMay))
                                {
                                    allPointsInside = false;
                                }
                            }
                        }
                        if (showSymbols)
                        {
                            if (p is ISymbolView symbol)
                            {
                                var symbolRect = symbol._getRectangle();
                                // Symbols wholly inside the span need no widening, and symbols
                                // wholly outside it are skipped by the intersection test. Only
                                // those crossing an edge are merged into the region.
                                if (this._isInRectangle(r, symbolRect) == false)
                                {
                                    if (symbolRect.intersectsWith(r))
                                    {
                                        refineRegion = _RectangleUtility._unionOfRectangles(new IRectangle[] { refineRegion, symbolRect });
                                    }
                                }
                            }
                        }
                    }
                    // Without symbols, nothing more can change the result once a point is known to
                    // be outside, so the remaining series are skipped.
                    if (showSymbols== false && allPointsInside == false)
                    {
                        break;
                    }
                }
                // Even with widened symbol bounds, no clip is applied when all point locations fit
                // inside the span.
                if (allPointsInside == true)
                {
                    return null;
                }
                return RegionBuilder.defaultRegionBuilder.buildRectangleRegion(refineRegion.left, refineRegion.top, refineRegion.width, refineRegion.height);
            }
            return null;
        }
        /// <summary>
        /// True when b lies entirely within a, with shared edges counting as inside.
        /// </summary>
        private bool _isInRectangle(IRectangle a, IRectangle b)
        {
            var bLeft = b.left;
            if (bLeft < a.left)
            {
                return false;
            }
            var bTop = b.top;
            if (bTop < a.top)
            {
                return false;
            }
            var bRight = b.right;
            if (bRight > a.right)
            {
                return false;
            }
            var bBottom = b.bottom;
            if (bBottom > a.bottom)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Matches by category index rather than by reference and returns the first match, or null
        /// when no axis has that index.
        /// </summary>
        public ILineParallelAxisView _getAxisView(IParallelCategoryValueModel categoryValue)
        {
            foreach (var axisView in this._axisViews)
            {
                var axis = axisView._getCategoryValue();
                if (categoryValue._getIndex() == axis._getIndex())
                {
                    return axisView;
                }
            }
            return null;
        }
        /// <summary>
        /// Rebuilds the axis list and pairs the i-th category value with the i-th category axis
        /// option that has plots, or with null once options run out.
        /// </summary>
        protected override void _attachCoordinateSystem(List<IAxisOption> axisOptions)
        {
            this._axisViews = new List<ILineParallelAxisView>();
            axisOptions = axisOptions.filter(a => a.type == AxisType.category && a.plots.Count > 0);
            var coordinateSystem = this._coordinateSystemView();
            // If the coordinate system is not parallel, the axis list is left empty and no
            // dimensions are applied.
            if (!(coordinateSystem is IParallelCoordinateSystemView))
            {
                return;
            }
            var parallelCoordinate = coordinateSystem as IParallelCoordinateSystemView;

            var parallelCategories = this._dataModel._getCategoryValues();
            var parallelLength = parallelCategories.Length;

            for (var i = 0; i < parallelLength; i += 1)
            {
                var categoryValue = parallelCategories[i];
                var option = i < axisOptions.Count ? axisOptions[i] : null;
                var axisView = parallelCoordinate._attachAxisView(option, this._definition, categoryValue);
                // Every attached view must be a line axis; any other type aborts with an error.
                if (!(axisView is ILineParallelAxisView))
                {
                    throw new RuntimeError(ErrorCode._View_InvalidParallelAxisType);
                }
                this._axisViews.push((ILineParallelAxisView)axisView);

                var nextCategoryValue = axisView._getCategoryValue();
                var nextIndex = i + 1;
                if (nextIndex >= parallelLength)
                {
                    continue;
                }
                // The following category value gets a new index placed just after this axis,
                // capped below the index of the next later axis found for an option.
                var sibilingAxisInView = parallelCategories.get(nextIndex);
                IParallelAxisView sibilingAxis = null;
                // Searches from two positions ahead for an axis view built from a later option.
                // Candidates with no matching view are skipped.
                for (var j = nextIndex + 1; j < parallelLength; j += 1)
                {
                    var nextOption = j < axisOptions.Count ? axisOptions[j] : null;
                    if (nextOption != null && nextOption.plots.Count > 0)
                    {
                        var categories = new List<IParallelAxisView>();
                        parallelCoordinate._traverseAxisView<ITraverseContext>(
                            (a, o) =>
                            {
                                if (a._getDefinition()._option == nextOption)
                                {
                                    categories.push(a);
                                }
                            },
                            null
                        );
                        if (categories.Count <= 0)
                        {
                            continue;
                        }
                        sibilingAxis = categories.get(0);
                        break;
                    }
                }
                if (sibilingAxis != null)
                {
                    // Example: this axis has index 3 and the later axis has index 7, so the next
                    // category becomes min(4, 6) = 4.
                    sibilingAxisInView._updateIndex(System.Math.Min(nextCategoryValue._getIndex() + 1, sibilingAxis._getCategoryValue()._getIndex() - 1));
                }
                else
                {
                    sibilingAxisInView._updateIndex(nextCategoryValue._getIndex() + 1);
                }
            }

            // Relies on the first loop having pushed exactly one view per category, so list
            // position i matches category i.
            for (var i = 0; i < parallelLength; i += 1)
            {
                var axisView = this._axisViews.get(i);
                var dimension = this._getCategoryDimension(parallelCategories.get(i));
                if (dimension != null)
                {
                    axisView._applyDimension(dimension);
                }
            }
        }
        protected override void _afterAttachCoordinateSystem()
        {
            // Percent values are normalized before the base step runs, so it sees the rewritten
            // values.
            this._layoutPercentage();
            base._afterAttachCoordinateSystem();
        }
        protected void _layoutPercentage()
        {
            foreach(var axisView in this._axisViews)
            {
                // Only axes whose scale type is percent are normalized. An option without a scale
                // is left unchanged.
                var axisOption = axisView._getDefinition()._option;
                if( axisOption.scale?.type==ValueScaleType.percent)
                {
                    var categoryValue = axisView._getCategoryValue();
                    var points = this._getPoints(
                        this._dataModel,
                        categoryValue);
                    this._pecentagePointValues(points);
                }
            }
        }
        /// <summary>
        /// Divides each non-null value by the sum of absolute values, keeping signs. Example: 2, -3
        /// and 5 give a sum of 10, so they become 0.2, -0.3 and 0.5.
        /// </summary>
        protected void _pecentagePointValues(List<IParallelPointDataModel> points)
        {
            var sum = 0.0;

            foreach (var point in points)
            {
                var value = point._getValue()._value();
                if (value != null)
                {
                    sum += TypeScript.Math.abs(value);
                }
            }
            // When the sum is zero, including when every value is null, the values are left as
            // they are, which avoids dividing by zero.
            if (sum != 0)
            {
                foreach (var point in points)
                {
                    var dimensionValue = point._getValue();
                    if (dimensionValue._value() != null)
                    {
                        dimensionValue._updatevalue(dimensionValue._value().Value / sum);
                    }
                }
            }
        }
        /// <summary>
        /// Collects, across all series in order, the points whose category index equals b's index.
        /// </summary>
        List<IParallelPointDataModel> _getPoints(IParallelPlotDataModel a, IParallelCategoryValueModel b)
        {
            var seriesList = a._getSeriesList();
            var result = new List<IParallelPointDataModel>();
            for (var i = 0; i < seriesList.Length; i += 1)
            {
                foreach (var parallelPoint in seriesList[i]._getParallelPoints())
                {
                    if (parallelPoint._getCategoryValue()._getIndex() == b._getIndex())
                    {
                        result.push(parallelPoint);
                    }
                }
            }
            return result;
        }
    }
}
