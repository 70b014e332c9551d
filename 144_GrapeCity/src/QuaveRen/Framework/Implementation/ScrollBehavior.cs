/*
 * Base for behaviors attached to a ScrollViewer that act on the viewer models. On attach, and on
 * each change of the host's DataContext, it reads the DataContext as a ViewTypeViewModel. When one
 * is present, it fills the pane and viewer references through PickModels and then calls
 * OnInitilalize. When none is present, all three references are cleared. It also offers an
 * IsEnabled property with a change hook and a lookup of the rendered page element.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.QuaveRen.Framework.Behaviors;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using Size = System.Windows.Size;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    public abstract class ScrollBehavior : Behavior<ScrollViewer>
    {
        /// <summary>
        /// A reference to the pane model in the chain <see cref="Model"/> - <see cref="ReportPaneModel"/> - <see cref="ViewerModel"/>
        /// </summary>
        protected ReportPaneModel PaneViewModel;

        /// <summary>
        /// A reference to the viewer model in the chain <see cref="Model"/> - <see cref="ReportPaneModel"/> - <see cref="ViewerModel"/>
        /// </summary>
        protected ViewerModel ViewerModel;

        /// <summary>
        /// The current model, specifies view type and the parent pane. Can be null.
        /// </summary>
        protected GrapeCity.Viewer.Common.ViewModel.ViewTypeViewModel Model;

        /// <summary>
        /// Registered as attached with a default of true. Changes are forwarded to the virtual
        /// OnIsEnabledChanged of the behavior instance.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(ScrollBehavior), new UIPropertyMetadata(true, OnIsEnabledChanged));

        protected ScrollBehavior()
        {
            IsEnabled = true;
        }

        protected override void Attach(ScrollViewer host)
        {
            // Models are read at attach time and again on every DataContext change, so the
            // behavior follows view model swaps.
            InitializeModel();
            host.DataContextChanged += OnHostOnDataContextChanged;
        }

        protected override void Detach(ScrollViewer host)
        {
            host.DataContextChanged -= OnHostOnDataContextChanged;
            // Only Model is cleared here; the pane and viewer references keep their last values
            // until the next initialization.
            Model = null;
        }

        private void OnHostOnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            InitializeModel();
        }

        private void InitializeModel()
        {
            Model = HostObject.DataContext as ViewTypeViewModel;
            if (Model == null)
            {
                PaneViewModel = null;
                ViewerModel = null;
                return;
            }

            Model.PickModels((model, paneModel) =>
            {
                PaneViewModel = paneModel;
                ViewerModel = model;
            });

            // OnInitilalize is reached only with a non-null model, after PickModels returns.
            OnInitilalize(Model);
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (ScrollBehavior)d;
            behavior.OnIsEnabledChanged((bool)e.NewValue);
        }

        protected virtual void OnIsEnabledChanged(bool isEnabled)
        {
        }

        protected virtual void OnInitilalize(ViewTypeViewModel viewModel)
        {

        }

        /// <summary>
        /// Finds the element named PageBorder inside the content of the host's element named
        /// Presenter. It returns null if the host, the presenter or its framework-element content
        /// is missing.
        /// </summary>
        protected UIElement FindPageUiElement()
        {
            if (HostObject is null)
            {
                return null;
            }
            var presenter = HostObject.FindName("Presenter") as ContentPresenter;
            if (presenter is null)
            {
                return null;
            }
            var content = presenter.Content as FrameworkElement;
            if (content == null)
            {
                return null;
            }
            return content.FindName("PageBorder") as UIElement;
        }
    }
}
