/*
 * Base class for ScrollViewer behaviors that share an IsEnabled dependency property and the models
 * found in the host's data context. Its Attach reads the DataContext as a ViewTypeViewModel and
 * splits it with PickModels into PaneViewModel and ViewerModel. It repeats this on every
 * DataContext change and calls the OnInitilalize hook afterwards. Changes to IsEnabled reach
 * subclasses through the virtual OnIsEnabledChanged.
 */
using System.Windows;
using System.Windows.Controls;

using GrapeCity.QuaveRen.Framework.Behaviors;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    public abstract class ScrollBehavior : Behavior<ScrollViewer>
    {
        /// <summary>
        /// Defaults to true; the change callback casts its owner to ScrollBehavior and forwards the
        /// new value.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
            "IsEnabled", typeof(bool), typeof(ScrollBehavior), new UIPropertyMetadata(true, OnIsEnabledChanged));

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ScrollBehavior)d).OnIsEnabledChanged((bool)e.NewValue);
        }

        protected virtual void OnIsEnabledChanged(bool isEnabled)
        {
        }

        protected ReportPaneModel PaneViewModel;
        protected ViewerModel ViewerModel;
        protected ViewTypeViewModel Model;

        protected ScrollBehavior()
        {
            IsEnabled = true;
        }

        protected override void Attach(ScrollViewer host)
        {
            InitializeModel();
            host.DataContextChanged += OnHostOnDataContextChanged;
        }

        protected override void Detach(ScrollViewer host)
        {
            host.DataContextChanged -= OnHostOnDataContextChanged;
            Model = null;
        }

        private void OnHostOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            InitializeModel();
        }

        private void InitializeModel()
        {
            Model = HostObject.DataContext as ViewTypeViewModel;
            // A data context that is not a ViewTypeViewModel clears both derived models and skips
            // the hook.
            if (Model == null)
            {
                PaneViewModel = null;
                ViewerModel = null;
            }
            else
            {
                Model.PickModels((model, paneModel) =>
                {
                    PaneViewModel = paneModel;
                    ViewerModel = model;
                });
                OnInitilalize(Model);
            }
        }

        protected virtual void OnInitilalize(ViewTypeViewModel viewModel)
        {
        }

        /// <summary>
        /// Looks up an element named "Presenter" in the host's name scope, then "PageBorder" inside
        /// the presenter's content, and returns null when any step is missing. Every path in the
        /// loop returns, so it runs at most once, and a null host gives null.
        /// </summary>
        protected static UIElement FindPageUiElement(ScrollViewer hostObject)
        {
            while (hostObject != null)
            {
                var presenter = hostObject.FindName("Presenter") as ContentPresenter;
                if (presenter == null)
                {
                    return null;
                }
                var customControl = presenter.Content as FrameworkElement;
                if (customControl == null)
                {
                    return null;
                }
                return customControl.FindName("PageBorder") as UIElement;
            }
            return null;
        }
    }
}
