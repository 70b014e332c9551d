using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

#if !DESIGN

namespace GrapeCity.QuaveRen.Framework.Implementation
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Behavior that allows you to handle MouseWheel event.
    /// </summary>
    public sealed class MouseWheelZoomBehavior : ScrollBehavior
    {
        private const float Step = 0.1f;

        private ViewTypeViewModel _model;

        /// <summary>
        /// Called after the behavior is attached.
        /// </summary>
        protected override void Attach(ScrollViewer host)
        {
            host.PreviewMouseWheel += HostOnMouseWheel;
            host.DataContextChanged += HostOnDataContextChanged;
            _model = HostObject.DataContext as ViewTypeViewModel;
        }

        /// <summary>
        /// Called when the behavior is being detached.
        /// </summary>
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
            if (e.Handled)
            {
                return;
            }

            if (!IsEnabled)
            {
                return;
            }

            if (Keyboard.Modifiers == ModifierKeys.Control && _model != null)
            {
                // when zooming is used, manual zoom must be entered
                _model.ZoomMode = ZoomMode.Free;

                if (e.Delta > 0 && _model.Zoom < 8.0)
                {
                    _model.Zoom = Math.Min(8.0, _model.Zoom + Step);
                }
                else if (e.Delta < 0 && _model.Zoom > 0.1)
                {
                    _model.Zoom = Math.Max(0.1, _model.Zoom - Step);
                }

                e.Handled = true;
            }
        }
    }
}

#endif
