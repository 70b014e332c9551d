/*
 * Sets its ReportPaneViewModel's IsActive to true whenever a mouse button is pressed anywhere
 * inside the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    [TemplatePart(Name = SinglePageViewer, Type = typeof(SinglePageViewer))]
    public class ReportViewer : Control
    {
        private const string SinglePageViewer = "SinglePageViewer";

        public ReportViewer()
        {
            DefaultStyleKey = typeof(ReportViewer);
            // At design time no DataContext handler is attached, so _viewModel stays null and
            // presses change nothing.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Cached on each DataContext change; it is null when the DataContext is not a
        /// ReportPaneViewModel.
        /// </summary>
        private GrapeCity.Viewer.Common.ViewModel.ReportPaneViewModel _viewModel;

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            _viewModel = DataContext as GrapeCity.Viewer.Common.ViewModel.ReportPaneViewModel;
        }

        /// <summary>
        /// The preview phase runs for presses on any child before they handle them, so the pane
        /// becomes active even when a child consumes the click.
        /// </summary>
        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.IsActive = true;
            }
            base.OnPreviewMouseDown(e);
        }
    }
}
