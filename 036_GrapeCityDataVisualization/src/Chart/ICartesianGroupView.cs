using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianGroupView : IView
    {
        double _cx();
        double _cy();
        ICartesianGroupDataModel _getCartesianGroupDataModel();
        ICartesianPlotView _getCartesianPlotView();
        List<ICartesianSeriesView> _getCartesianSeriesViews();
        IPoint _getDataPointAxisValue(double? dataPointXValue, double? dataPointYValue);
        double? _getXOffset();
        double? _getXScaleValue(ICartesianPointView pointView);
        double? _getYOffset();
        _YValueRange _getYScaleValue(ICartesianPointView pointView);
        IAxisView _horizontalAxisView();
        bool _isPercentage();
        bool _isStack();
        void _traverseCartesianSeriesView<TContext>(ITraverseViewCallBack<ICartesianSeriesView, TContext> callback, TContext context = default) where TContext : ITraverseContext;
        IAxisView _verticalAxisView();
        IAxisView _xAxisView();
        IAxisView _yAxisView();
        int _getCartesianSeriesViewCount();
        bool _hasSelectedPointView();
        void _attachCoordinateSystem(List<IAxisOption> axisOptions);
        void _layout(IRender render, IRectangle rectangle, IRenderContext context);
        void _initAxis();
    }
}
