/*
 * Base view contract: a transform, a visibility flag, a z level and z index, an owner view,
 * rendering, and hit testing. Hit testing takes a point, the current z level and a prediction.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IView : IQueryInterface
    {
        IMatrix _transform { get; set; }

        bool _visible { get; set; }

        int _zLevel { get; set; }

        int _zIndex { get; set; }

        IView _getOwnerView();

        bool _isVisible();

        void _render(IRender render, IRenderContext context);

        HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction);
    }
}
