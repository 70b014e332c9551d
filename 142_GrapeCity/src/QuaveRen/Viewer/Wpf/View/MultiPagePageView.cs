using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    using System.ComponentModel;

    /// <summary>
    /// Implements view for multi-page preview
    /// </summary>
    [DesignTimeVisible(false)]
    [TemplatePart(Name = PageViewContent, Type = typeof(ContentControl))]
    [TemplatePart(Name=HighlightPage, Type = typeof(ContentControl))]
    [TemplatePart(Name=PageContainerName, Type = typeof(Grid))]
    public class MultiPagePageView : VirtualViewsControlItem
    {
        private const string PageViewContent = "PageViewContent";
        private const string HighlightPage = "HighlightPage";
        private const string PageContainerName = "PageContainer";
        private ContentControl _content;
        private PageViewerRenderContext _renderContext;
        private Grid _pageContainer;

        /// <summary>
        /// Gets or set the highlight canvas
        /// </summary>
        internal ContentControl HighlightView { get; private set; }

        /// <summary>
        /// Instantiate <see cref="MultiPagePageView"/>
        /// </summary>
        public MultiPagePageView()
        {
	        DefaultStyleKey = typeof(MultiPagePageView);
        }

        /// <summary>
        /// Gets <see cref="PageViewerRenderContext"/> item
        /// </summary>
        public PageViewerRenderContext RenderContext
        {
            get
            {
                if (_renderContext != null)
                {
                    return _renderContext;
                }

                // Created lazily on first access and kept for the control's lifetime.
                _renderContext = new PageViewerRenderContext();

                return _renderContext;
            }
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _content = GetTemplateChild(PageViewContent) as ContentControl;
            HighlightView = GetTemplateChild(HighlightPage) as ContentControl;
            if (HighlightView != null)
            {
                // Each template application gives the highlight layer a new empty canvas, dropping
                // anything drawn on the previous one.
                HighlightView.Content = new Canvas();
            }
            _pageContainer = GetTemplateChild(PageContainerName) as Grid;
            _lastZoom = 1.0d;
            OnZoomChanged(this, new DependencyPropertyChangedEventArgs(ZoomProperty, Zoom, Zoom));
        }

        /// <inheritdoc />
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // Uses the preview (tunnelling) event so the page is selected even when a child
            // element handles the click.
            IsSelected = true;
        }

        /// <summary>
        /// Identifies the <see cref="PaperBrushProperty"/> for the <see cref="MultiPagePageView"/> control
        /// </summary>
        public static readonly DependencyProperty PaperBrushProperty = DependencyProperty.Register(
            "PaperBrush",
            typeof(Brush),
            typeof(MultiPagePageView),
            new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Gets or sets <see cref="Brush"/> value for the page container
        /// </summary>
        public Brush PaperBrush
        {
            get { return (Brush)GetValue(PaperBrushProperty); }
            set { SetValue(PaperBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ZoomProperty"/> for the <see cref="MultiPagePageView"/> control
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(
            "Zoom",
            typeof(double),
            typeof(MultiPagePageView),
            new PropertyMetadata(1.0d, OnZoomChanged));

        private double _lastZoom = 1.0d;

        private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (MultiPagePageView)d;
            // Changes within 0.001 of the last applied zoom are ignored. A zoom set before the
            // template is applied is applied from OnApplyTemplate.
            if (ctrl._content == null || Math.Abs(ctrl._lastZoom - (double)e.NewValue) <= 0.001)
            {
                return;
            }
            ctrl._lastZoom = (double)e.NewValue;
            // Uses a layout transform, not a render transform, so the scaled size affects layout.
            // Requires the PageContainer part whenever PageViewContent exists.
            ctrl._pageContainer.LayoutTransform = new MatrixTransform((double)e.NewValue, 0.0d, 0.0d, (double)e.NewValue, 0.0d, 0.0d);
            // Forces layout right away so the size reflects the new zoom before the next layout
            // pass.
            ctrl._content.UpdateLayout();
        }

        /// <summary>
        /// Gets or sets <see cref="double"/> value representing zoom of the page
        /// </summary>
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }
    }
}
