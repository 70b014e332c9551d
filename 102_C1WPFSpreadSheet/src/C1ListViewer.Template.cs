/*
 * Sets up C1ListViewer's template and panel. The constructor picks the default style and builds
 * the move animation. OnApplyTemplate looks up the required ScrollViewer part and binds its
 * offsets into internal properties. Their callbacks remeasure the panel and raise the offset
 * events. The items panel is resolved lazily on first non-null access, then wired once to click,
 * scroll and zoom helpers. Missing template parts are collected into an error string and turned
 * into an exception, except when there is no template or in design mode.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet
{
    public partial class C1ListViewer : C1ItemsControl
    {
        #region DefaultStyleKey

        /// <summary>
        /// Initializes a new instance of the C1ListViewer class.
        /// </summary>
        public C1ListViewer()
        {
            // SetCustomDefaultValues builds the move storyboard and targets it at the internal
            // MoveAnimation property.
            this.DefaultStyleKey = typeof(C1ListViewer);
            SetCustomDefaultValues();
        }

        #endregion

        #region Template

        /// <summary>
        /// Bound one way to the ScrollViewer's HorizontalOffset. Its callback calls
        /// OnHorizontalOffsetChanged, which remeasures only in horizontal orientation and raises
        /// HorizontalOffsetChanged.
        /// </summary>
        internal static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.Register("HorizontalOffset", typeof(double),
                typeof(C1ListViewer),
                new PropertyMetadata(default(double), (d, a) => (d as C1ListViewer).OnHorizontalOffsetChanged()));

        internal static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.Register("VerticalOffset", typeof(double),
                typeof(C1ListViewer),
                new PropertyMetadata(default(double), (d, a) => (d as C1ListViewer).OnVerticalOffsetChanged()));

        public override void OnApplyTemplate()
        {
            // VerifyTemplateChild adds to this string when a required part is missing or has the
            // wrong type; empty means success.
            string errorsOnApplyTemplate = string.Empty;
            base.OnApplyTemplate();
            // Set before the lookup and cleared again below when errors were collected.
            _isLoaded = true;

            // ScrollViewer _elementScrollViewer
            _elementScrollViewer = this.GetTemplateChild<System.Windows.Controls.ScrollViewer>(ScrollViewerElementName, true, ref errorsOnApplyTemplate);
            if (_elementScrollViewer != null) InitializeScrollViewerPart();

            if (!string.IsNullOrEmpty(errorsOnApplyTemplate))
            {
                _isLoaded = false;
                // Without a template there are no parts to find, so the method returns quietly.
                if (this.Template == null)
                    return; //no template case - no error
                // In design mode the error is dropped so the designer can still render the
                // control.
                if (!PlatformIndependent.IsInDesignMode(this))
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1ListViewer.\nDetails: {0}", errorsOnApplyTemplate));
            }
        }

        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            DependencyObject childObject = base.GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, childObject, required, ref errors);
            return childObject as T;
        }

        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            object childObject = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, childObject, required, ref errors);
            return childObject as T;
        }

        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
        #endregion

        internal bool _isLoaded;
        #region ScrollViewer

        internal ScrollViewer _elementScrollViewer;

        protected virtual void InitializeScrollViewerPart()
        {
            // Offsets only flow from the ScrollViewer into the control; scrolling itself goes
            // through ScrollToHorizontalOffset and ScrollToVerticalOffset.
            SetBinding(HorizontalOffsetProperty, new Binding()
            {
                Path = new PropertyPath("HorizontalOffset"),
                Source = _elementScrollViewer
            });
            SetBinding(VerticalOffsetProperty, new Binding()
            {
                Path = new PropertyPath("VerticalOffset"),
                Source = _elementScrollViewer
            });
            // A resize invalidates the panel's one-item and fill zoom before remeasuring.
            _elementScrollViewer.SizeChanged += OnScrollViewerSizeChanged;

            UpdateScrollViewer();
        }

        #endregion

        #region Panel

        // Refers to items panel
        private C1ListViewerPanel _panel = null;

        /// <summary>
        /// Gets actual panel for items presenting.
        /// </summary>
        protected internal C1ListViewerPanel Panel
        {
            get
            {
                // The panel is cached only once the items host is a C1ListViewerPanel. Until then
                // this returns null and tries again on the next access.
                if (_panel == null)
                {
                    _panel = this.GetItemsHost() as C1ListViewerPanel;

                    if (_panel != null)
                    {
                        // Runs once per cached panel. Its own reads of Panel return _panel
                        // directly, so there is no recursion.
                        InitializePanel();
                    }
                }
                return _panel;
            }
        }

        protected virtual void InitializePanel()
        {
            UpdateViewport();

            Panel.MouseLeftButtonDown += OnMouseLeftButtonDown;
            // Initial sync only; later changes reach the panel through OnZoomChanged.
            Panel.Zoom = Zoom;

            Extensions.SetBinding<C1ListViewer>(Panel, System.Windows.Controls.Panel.BackgroundProperty, this, x => x.Background);

            C1ScrollHelper scrollHelper = new C1ScrollHelper(this.Panel, true, true, true);
            // OnScrollDelta subtracts each delta from the offset along the current Orientation.
            scrollHelper.ScrollDelta += OnScrollDelta;

            // In design mode, zoom gestures and the orientation update are skipped.
            if (PlatformIndependent.IsInDesignMode(this)) return;

            C1ZoomHelper zoomHelper = new C1ZoomHelper(this.Panel, true, true, true);
            zoomHelper.ZoomStarted += OnZoomStarted;
            zoomHelper.ZoomDelta += OnZoomDelta;
            zoomHelper.ZoomCompleted += OnZoomCompleted;

            UpdatePanelOrientation();
        }
        #endregion
    }
}
