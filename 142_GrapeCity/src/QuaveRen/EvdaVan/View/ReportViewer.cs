using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.EvdaVan.View
{
	/// <summary>
	/// The Report viewer control.
	/// </summary>
    [DesignTimeVisible(false)]
	[TemplatePart(Name = SinglePageViewer, Type = typeof(SinglePageViewer))]
	public class ReportViewer: Control
	{
		private const string SinglePageViewer = "SinglePageViewer";
		private ReportPaneViewModel _viewModel;

        /// <summary>
        /// Initializes a new instance of the <b>ReportViewer</b> class.
        /// </summary>
        public ReportViewer()
        {
            DefaultStyleKey = typeof(ReportViewer);
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

			DataContextChanged += OnDataContextChanged;
        }

		/// <summary>
		/// Returns null before the template is applied or when the template has no part of that
		/// name.
		/// </summary>
		internal SinglePageViewer GetSinglePageViewer()
		{
			return GetTemplateChild(SinglePageViewer) as SinglePageViewer;
		}

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            _viewModel = DataContext as ReportPaneViewModel;
        }

        /// <inheritdoc />
        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Any mouse press anywhere in the pane, including on child controls, marks this report
            // as active before the event goes on, when a view model of the expected type is set.
            if (_viewModel != null)
                _viewModel.IsActive = true;
            base.OnPreviewMouseDown(e);
        }
	}
}
