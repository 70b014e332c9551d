/*
 * A disposable scrolling wrapper around an owner view, with horizontal and vertical scrollbars, a
 * bool-returning _active and an _inactive call.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IScrollableContainer : IDisposable
    {
        IScrollableContainerOwner _owner { get; }

        IScrollbar _hScrollbar { get; }

        IScrollbar _vScrollbar { get; }

        bool _active();

        void _inactive();
    }
}
