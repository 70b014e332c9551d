using System;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Holds a zoomable view and its buttons; _quaveren whether zoom is active.
    /// </summary>
    public interface IZoomContainer : IDisposable
    {
        bool _active();

        void _inactive();

        IZoomableView _zoomView { get; }

        IUIControl _zoomButtons { get; }
    }
}
