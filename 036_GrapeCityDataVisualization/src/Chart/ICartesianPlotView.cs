using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianPlotView : IPlotView
    {
        double _cx();
        double _cy();
        double _getBaseLineValue();
        ICartesianPlotDataModel _getCartesianPlotDataModel();
        ICartesianPlotDefinition _getCartesianPlotDefinition();
        List<ICartesianPointView> _getCartesianPointViews();
        IPoint _getCenter();
        List<_RectangleShape> _getLayoutShapes();
        IRectangle _getOutlineRectangle();
        IAxisView _horizontalAxisView();
        void _initAxis();
        void _initAxisScale(IRender render);
        bool _isStack();
        bool _isSwapedAxes();
        double? _minDistanceInDimensionValues();
        IQueryInterface _pointViewLayouter { get; }
        bool _reversed();
        void _setCenter(IPoint value);
        ShowNulls _showNulls();
        IStringFormatting _stringFormatting();
        void _traverseCartesianGroupView<TContext>(ITraverseViewCallBack<ICartesianGroupView, TContext> callback, TContext context) where TContext : ITraverseContext;
        IAxisView _verticalAxisView();
        double _xAxisDirection(double value);
        IAxisView _xAxisView();
        IAxisView _yAxisView();
        bool _yPositive(double? value = null);
        bool showSymbol();
        IRegion _getClippingRegion();
        ShowNulls _showNaNs();  // ALT 2
        List<IView> _visualViews { get; }
        double _yAxisDirection(double? value = null);
        bool _isPercentage();
        double? _getXOffset();
        double? _getYOffset();
        double _xMinPadding();
        double _xMaxPadding();
        double _innerRadius();
        double _sweep();
        double _startAngle();
    }
}
