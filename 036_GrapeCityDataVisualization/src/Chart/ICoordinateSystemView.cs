using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICoordinateSystemView : IView, IIdentityView, IDisposable, IModel
    {
        void _addPlotView(IPlotView plotView);
        ICoordinateSystemDefinition _getDefinition();
        ILayoutView _getLayoutView();
        IPlotListView _getPlotListView();
        IPlotView[] _getPlotViews();
        double _horizontalViewSize { get; set; }
        void _layout(IRender render, IRectangle rectangle, IRenderContext context);
        void _layoutData();
        void _resetData();
        double _verticalViewSize { get; set; }
    }
}
