using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

#if !DESIGN

namespace GrapeCity.QuaveRen.Framework.Implementation
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Behavior that allows you to handle mouse double-click event.
    /// </summary>
    public sealed class ChangeViewTypeBehavior : ScrollBehavior
    {
        private ViewTypeViewModel _model;

        /// <summary>
        /// Called after the behavior is attached.
        /// </summary>
        protected override void Attach(ScrollViewer host)
        {
            host.PreviewMouseDoubleClick += HostOnMouseDoubleClick;
            host.DataContextChanged += HostOnDataContextChanged;
            _model = HostObject.DataContext as ViewTypeViewModel;
        }

        /// <summary>
        /// Called when the behavior is being detached.
        /// </summary>
        protected override void Detach(ScrollViewer host)
        {
            host.PreviewMouseDoubleClick -= HostOnMouseDoubleClick;
            host.DataContextChanged -= HostOnDataContextChanged;
            _model = null;
        }

        private void HostOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _model = HostObject.DataContext as ViewTypeViewModel;
        }

        private void HostOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (!IsEnabled)
            {
                return;
            }

            var p = e.GetPosition(HostObject);
            if (p.X > HostObject.ViewportWidth)
            {
                return;
            }
        }
    }
}

#endif
