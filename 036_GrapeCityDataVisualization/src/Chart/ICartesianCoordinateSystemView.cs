using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianCoordinateSystemView : ICoordinateSystemView
    {
        _BarExtension _barExtension { get; set; }
        IAxisView _attachAxisView(GrapeCity.DataVisualization.Options.IAxisOption axisOption, IPlotDefinition plotDefinition, bool? isForwardDirection = null);
        bool _canScroll();
        List<IAxisView> _getHorizontalAxisViews();
        IPlotListView _getPlotListView();
        List<IAxisView> _getVerticalAxisViews();
        double _horizontalViewSize { get; set; }
        void _renderCartesianSystem(IRender render, IRenderContext context);
        double _verticalViewSize { get; set; }
    }
}
