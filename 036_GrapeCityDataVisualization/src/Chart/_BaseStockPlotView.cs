
/*
 * Sets up the view for stock plots drawn on a Cartesian, non-radial plot, adding stock-specific
 * defaults on top of the Cartesian base view. Before data labels are laid out, it sets the overlap
 * mode to adjust when none was chosen and then hands over to the base. Bar width comes from the
 * configured bar option. X padding depends on whether the x axis scale is ordinal. The outline
 * rectangle is widened to cover each visible stock point that touches the plot area.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class
        _BaseStockPlotView<TOwnerView> :
        _BaseCartesianPlotView<TOwnerView, ICartesianGroupView, ICartesianSeriesView, ICartesianPointView>,
        IStockPlotView
        where TOwnerView : IPlotListLayoutView
    {
        public _BaseStockPlotView(TOwnerView layoutView,
                                   ICartesianPlotDefinition definition,
                                   ICartesianPlotDataModel plotData)
            : base(layoutView, definition, plotData)
        {
        }

        protected override void _prepareDataLabelOverlay()
        {
            var dataLabelOption = _dataPointDataLabelOption();
            // When overlappingLabels is still the enum default, adjust is written onto the
            // returned option so that the base method reads it.
            if (dataLabelOption.overlappingLabels == default(GrapeCity.DataVisualization.Options.OverlappingLabels))
            {
                dataLabelOption.overlappingLabels = MapConstructors.overlappingLabels.adjust;
            }
            base._prepareDataLabelOverlay();
        }

        public bool radial
        {
            get
            {
                return false;
            }
        }
        public double _barWidth()
        {
            // An unset or NaN width gives 20. Any other value is clamped to the range 0 to 1, so
            // 1.5 becomes 1 and -0.2 becomes 0.
            var value = _definition._dvConfigOption.bar.width;
            if (value == null || GrapeCity.DataVisualization.TypeScript.Functions.isNaN(value))
            {
                return 20;
            }
            if (value > 1)
            {
                value = 1;
            }
            if (value < 0)
            {
                value = 0;
            }
            return (double)value;
        }

        protected override double
        _xPadding()
        {
            // An ordinal x scale gets a fixed padding of 0.5. Every other scale, or a missing x
            // axis view, takes its padding from _getXPaddingByMinDistance.
            if (_xAxisView() != null && _xAxisView()._scaleModel._scale is IOrdinalAxisScale)
            {
                return 0.5;
            }
            return _getXPaddingByMinDistance();
        }

        protected override IRectangle _getModifiedOutlineRectangle(IRectangle outlineRect)
        {
            var rect = _rectangle();

            // Rectangles are accumulated into this context. If no point qualifies, the result is
            // whatever rectangle the context was built with.
            var traverseContext = new _TraverseContextForRectangle(outlineRect);
            foreach (var groupView in _getGroupViews())
            {
                groupView._traverseCartesianSeriesView<ITraverseContext>((seriesView, _) =>
                {
                    seriesView._getCartesianPointViews()
                    .ForEach((pointView) =>
                    {
                        if (pointView is IStockPointView stockPointView)
                        {
                            // Hidden points, and points whose outline misses the plot rectangle,
                            // leave the union unchanged. Only IStockPointView points are
                            // considered at all.
                            if (!stockPointView._isVisible())
                            {
                                return;
                            }
                            var pointRect = stockPointView._getOutlineRectangle();
                            if (!pointRect.intersectsWith(rect))
                            {
                                return;
                            }
                            (traverseContext._rectangle) =
                                _RectangleUtility._unionOfRectangles(traverseContext._rectangle,
                                                                      pointRect);
                        }
                    });
                }, null);
            }
            return traverseContext._rectangle;
        }
    }
}
