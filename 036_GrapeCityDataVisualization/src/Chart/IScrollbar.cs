/*
 * A disposable scrollbar with an orientation, a settable value, a visible amount, a minimum and a
 * maximum. It also has an active flag, bounds, a scroll callback and a _refresh call.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
  public interface IScrollbar : IDisposable
  {
    Orientation _orientation { get; }

    double _value { get; set; }

    double _visibleAmount { get; }

    double _minimum { get; }

    double _maximum { get; }

    bool _isActive { get; set; }

    IRectangle _bounds { get; set; }

    ScrollCallback _scrollCallback { get; set; }

    void _refresh();
  }
}
