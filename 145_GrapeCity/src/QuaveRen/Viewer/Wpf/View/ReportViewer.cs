/*
 * Marks its ReportPaneViewModel as active whenever a mouse button goes down anywhere inside it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [TemplatePart(Name = SinglePageViewer, Type = typeof(SinglePageViewer))]
    [DesignTimeVisible(false)]
    public class ReportViewer : Control
    {
        private const string SinglePageViewer = nameof(SinglePageViewer);
        private ReportPaneViewModel _viewModel;

        public ReportViewer()
        {
            DefaultStyleKey = typeof(ReportViewer);
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            _viewModel = DataContext as ReportPaneViewModel;
        }

        /// <summary>
        /// The preview event runs before child elements handle the press, so clicks on inner
        /// controls still activate the pane. With a DataContext of another type, or in design mode
        /// where DataContextChanged is never hooked, _viewModel is null and nothing happens.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.IsActive = true;
            }
            base.OnPreviewMouseDown(e);
        }
    }
}
