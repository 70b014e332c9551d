using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianSeriesView : ISeriesView, IViewModel
    {
        bool _hasSelectedPointView();
        List<ICartesianPointView> _filterPointViews();
        ICartesianGroupView _getCartesianGroupView();
        List<ICartesianPointView> _getCartesianPointViews();
        ICartesianSeriesDataModel _getCartesianSeriesDataModel();
        string _getIdentityContent();
        GrapeCity.DataVisualization.Options.IDataPointStyleOption? _internalStyle();
        void _renderBackground(IRender render, IRenderContext context);
        void _traverseCartesianPointView<TContext>(ITraverseViewCallBack<ICartesianPointView, TContext> callback, TContext context) where TContext : ITraverseContext;
        string valueDefinition { get; }
        bool _getConnectedStatus(ICartesianPointView pointView, ICartesianPointView nextPointView);
        int _index();
        List<ICartesianPointView> _viewportPointViews();
    }
}
