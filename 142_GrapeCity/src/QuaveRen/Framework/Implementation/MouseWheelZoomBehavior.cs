/*
 * Gives a scroll host Ctrl+mouse-wheel zoom: it switches the tracked view model to percent zoom
 * and steps Zoom by 0.1 per event, kept between 0.1 and 8. The model is re-read whenever the
 * host's DataContext changes, so zoom always goes to the currently bound model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
  public sealed class MouseWheelZoomBehavior : ScrollBehavior
  {
    private const float Step = 0.1f;
    private ViewTypeViewModel _model;

    protected override void Attach(ScrollViewer host)
    {
      host.PreviewMouseWheel += HostOnMouseWheel;
      host.DataContextChanged += HostOnDataContextChanged;
      _model = HostObject.DataContext as ViewTypeViewModel;
    }

    protected override void Detach(ScrollViewer host)
    {
      host.PreviewMouseWheel -= HostOnMouseWheel;
      host.DataContextChanged -= HostOnDataContextChanged;
      _model = null;
    }

    private void HostOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      _model = HostObject.DataContext as ViewTypeViewModel;
    }

    private void HostOnMouseWheel(object sender, MouseWheelEventArgs e)
    {
      if (e.Handled) return;
      if (!IsEnabled) return;

      var modifiers = Keyboard.Modifiers;

      // Exact comparison, so Ctrl together with another modifier, such as Ctrl+Shift, does
      // nothing.
      if (modifiers != ModifierKeys.Control || _model == null)
        return;

      _model.ZoomMode = ZoomMode.Percent;

      // One step per event whatever the Delta size; a delta of 240 still adds only 0.1.
      if (e.Delta > 0)
      {
        if (_model.Zoom < 8)
        {
          // Clamped at 8, so 7.95 becomes 8 rather than 8.05.
          _model.Zoom = Math.Min(8, _model.Zoom + Step);
        }
      }
      else if (e.Delta < 0)
      {
        if (_model.Zoom > 0.1)
        {
          _model.Zoom = Math.Max(0.1, _model.Zoom - Step);
        }
      }

      // Marked handled even at a limit or with a zero Delta, so the wheel event is consumed here.
      e.Handled = true;
    }
  }
}
