/*
 * Plot view for scatter charts on a list layout. It creates a scatter group view for each group
 * data model it is given and renders data labels with the symbol data labels renderer. It adds x
 * padding on ordinal category axes and extends hit testing, so a point inside a point's background
 * shape is reported as that point's symbol. Symbols are drawn unless the plot configuration turns
 * them off.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ScatterCartesianPlotView<TOwnerView> : _BaseCartesianPlotView<TOwnerView, ICartesianGroupView, ICartesianSeriesView, ICartesianPointView>, IScatterCartesianPlotView where TOwnerView : IPlotListLayoutView
    {
        public _ScatterCartesianPlotView(TOwnerView layoutView, ICartesianPlotDefinition definition, ICartesianPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
        }

        protected override ICartesianGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index)
        {
            return new _ScatterCartesianGroupView(this, data);
        }

        public override IDataLabelsRender _getDataLabelsRender()
        {
            return new _CartesianSymbolDataLabelsRender((IScatterCartesianPlotView)this);
        }

        /// <summary>
        /// Returns 0.5 when the data is category data, an x axis view exists with an ordinal scale,
        /// and the axis mode is cartesian or the axes are not swapped; otherwise the base padding
        /// applies. The null check on the axis view must come before its scale model is read, which
        /// the short-circuit order ensures.
        /// </summary>
        protected override double _xPadding()
        {
            if (_dataModel is ICartesianCategoryPlotDataModel && _xAxisView() != null &&
                _xAxisView()._scaleModel._scale is IOrdinalAxisScale && (_getAxisMode() == Options.AxisMode.cartesian || !_isSwapedAxes()))
                return 0.5;

            return base._xPadding();
        }

        /// <summary>
        /// Hit tests only at this plot's own z level. The base test runs first and its result wins;
        /// only when it finds nothing are each group's series traversed and every point view's
        /// background shape checked against the point.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (_zLevel != currentZLevel)
                return null;

            var result = base._hitTest(point, currentZLevel, prediction);
            if (result != null)
                return result;

            foreach (var groupView in _getGroupViews())
            {
                var context = new _HitTestTraverseContext();
                groupView._traverseCartesianSeriesView(new ITraverseViewCallBack<ICartesianSeriesView, IHitTestTraverseContext>((seriesView, seriesContext) =>
                {
                    foreach (var pointView in seriesView._getCartesianPointViews())
                    {
                        var shape = pointView._backgroundShape();
                        if (shape != null && _ShapeUtil._shapeContainsPoint(shape, point))
                        {
                            // Points without a legend background color are skipped. A match stores
                            // the result, or null when the prediction rejects it, and sets the
                            // cancel flag; the loop over that series' points still runs on, so a
                            // later match in the same series replaces an earlier one.
                            if (pointView._getLegendBackgroundColor() != null)
                            {
                                var tempHitTestResult = new HitTestResult(point, pointView, pointView, Options.ElementType.symbol, null);
                                seriesContext._hitTestResult = prediction != null && !prediction.predicate(tempHitTestResult) ? null : tempHitTestResult;
                                seriesContext._cancel = true;
                            }
                        }
                    }
                }), context);
                // Each group gets a fresh context, so the first group holding a result returns it,
                // and if no group matches the method returns null.
                if (context._hitTestResult != null)
                    return context._hitTestResult;
            }

            return null;
        }

        /// <summary>
        /// A null symbols setting counts as true, so symbols are shown by default.
        /// </summary>
        public override bool showSymbol()
        {
            return _NativeExtension._toNonNullBoolean(_definition._plotConfigOption.symbols, true);
        }
    }
}
