/*
 * Shows a document's pages in a templated ScrollViewer and keeps the control in step with a
 * MultiPageViewModel taken from DataContext. OnApplyTemplate collects the scroll part and the
 * behavior parts by name. OnDataContextChanged subscribes to view-model properties. Those
 * subscriptions reset the scroll position, set scrollbar visibility, enable or disable the
 * behaviors and redraw search highlights on each page's canvas. The template and the view model
 * can arrive in either order, so every handler checks that what it needs is present.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GrapeCity.QuaveRen.Framework.Implementation;
using GrapeCity.QuaveRen.EvdaVan.Internal;
using GrapeCity.QuaveRen.EvdaVan.View.MultiPage;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using VirtualViewsControl = GrapeCity.QuaveRen.EvdaVan.View.MultiPage.VirtualViewsControl;

namespace GrapeCity.QuaveRen.EvdaVan.View
{
	/// <summary>
	/// The Multipage Viewer control.
	/// </summary>
	[DesignTimeVisible(false)]
	[TemplatePart(Name = Scroll, Type = typeof(ScrollViewer))]
	[TemplatePart(Name = CopySelectBehaviorName, Type = typeof(CopySelectBehavior))]
	[TemplatePart(Name = DocumentBehaviorName, Type = typeof(DocumentBehavior))]
	[TemplatePart(Name = MouseWheelZoomBehaviorName, Type = typeof(MouseWheelZoomBehavior))]
    [TemplatePart(Name = ChangeViewTypeBehaviorName, Type = typeof(ChangeViewTypeBehavior))]
	[TemplatePart(Name = NavigationBehaviorName, Type = typeof(NavigationBehavior))]
	[TemplatePart(Name = PanModeBehaviorName, Type = typeof(PanModeBehavior))]
	public class MultiPageViewer : Control, IDisposable
	{
		/// <summary>
		/// These names are used both by the TemplatePart attributes and by the GetTemplateChild
		/// lookups, so renaming one changes which template element is found.
		/// </summary>
		private const string Scroll = "Scroll";
		private const string CopySelectBehaviorName = "CopySelectBehavior";
        private const string DocumentBehaviorName = "DocumentBehavior";
        private const string MouseWheelZoomBehaviorName = "MouseWheelZoomBehavior";
        private const string ChangeViewTypeBehaviorName = "ChangeViewTypeBehavior";
        private const string NavigationBehaviorName = "NavigationBehavior";
        private const string PanModeBehaviorName = "PanModeBehavior";
        /// <summary>
        /// Outline width of each search highlight rectangle drawn by UpdateHighlightPages.
        /// </summary>
        private const double StrokeThickness = 1;
        
		/// <summary>
		/// Each part is null when the template has no element of that name and type, and every use
		/// checks for that.
		/// </summary>
		private ScrollViewer _scroll;
		private CopySelectBehavior _copySelectBehavior;
        private DocumentBehavior _documentBehavior;
        private MouseWheelZoomBehavior _mouseWheelZoomBehavior;
        private ChangeViewTypeBehavior _changeViewTypeBehavior;
        private NavigationBehavior _navigationBehavior;
        private PanModeBehavior _panModeBehavior;
        
        /// <summary>
        /// Holds the view-model subscriptions; OnDataContextChanged disposes it and replaces it
        /// with a new collection, and Dispose releases it.
        /// </summary>
        private DisposablesCollection _disposables = new DisposablesCollection();
        /// <summary>
        /// Null until DataContext holds a MultiPageViewModel, and null again if DataContext changes
        /// to any other type.
        /// </summary>
        private MultiPageViewModel _viewModel;

        /// <summary>
        /// Identifies the <see cref="IsUIEnabled"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsUIEnabledProperty = DependencyProperty.Register(
            "IsUIEnabled",
            typeof(bool),
            typeof(MultiPageViewer),
            new PropertyMetadata(false));
            
		/// <summary>
		/// Initializes a new instance of the <b>MultiPageViewer</b> class.
		/// </summary>
        public MultiPageViewer()
        {
            DefaultStyleKey = typeof (MultiPageViewer);
            // In the designer no handler is attached, so _viewModel stays null and every update
            // method does nothing.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

			DataContextChanged += OnDataContextChanged;
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _scroll = GetTemplateChild(Scroll) as ScrollViewer;
		    _copySelectBehavior = GetTemplateChild(CopySelectBehaviorName) as CopySelectBehavior;
            _documentBehavior = GetTemplateChild(DocumentBehaviorName) as DocumentBehavior;
            _mouseWheelZoomBehavior = GetTemplateChild(MouseWheelZoomBehaviorName) as MouseWheelZoomBehavior;
            _changeViewTypeBehavior = GetTemplateChild(ChangeViewTypeBehaviorName) as ChangeViewTypeBehavior;
            _navigationBehavior = GetTemplateChild(NavigationBehaviorName) as NavigationBehavior;
            _panModeBehavior = GetTemplateChild(PanModeBehaviorName) as PanModeBehavior;
		    
            // This covers a view model that was set before the template was applied;
            // OnDataContextChanged covers the opposite order.
            UpdateBehaviors();
        }

        private void UpdateScrollbarEnabled()
        {
            // Called on data-context change and on ScrollbarEnabled changes, but not from
            // OnApplyTemplate.
            if(_scroll == null || _viewModel == null)
                return;
            
            // Auto shows the bars only when the content overflows; Hidden never shows them,
            // whatever the content size.
            var scrollbarsVisibility =  _viewModel.ScrollbarEnabled  
                ? ScrollBarVisibility.Auto 
                : ScrollBarVisibility.Hidden;

            _scroll.HorizontalScrollBarVisibility = scrollbarsVisibility;
            _scroll.VerticalScrollBarVisibility = scrollbarsVisibility;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // A data context of any other type releases the old subscriptions and sets the
            // view model to null, so later updates become no-ops.
            _viewModel = DataContext as MultiPageViewModel;
            // Disposing first drops the listeners on the previous view model, so its later changes
            // no longer reach this control.
            _disposables.Dispose();
            _disposables = new DisposablesCollection();
            if (_viewModel != null)
            {
                // Each Listen call ties one view-model property to a handler, and the returned
                // subscription is kept so it can be released as a group.
                _disposables.Add(
                    _viewModel.Listen(m => m.ScrollbarEnabled, UpdateScrollbarEnabled),
                    _viewModel.Listen(m => m.IsUIEnabled, UpdateBehaviors),
                    _viewModel.Listen(m => m.Document, () =>
                    {
                        if(_scroll == null)
                          return;
                        // A newly loaded document starts at the top-left corner instead of keeping
                        // the previous scroll offsets.
                        _scroll.ScrollToHorizontalOffset(0);
                        _scroll.ScrollToVerticalOffset(0);
                    }),
                    _viewModel.Listen(m => m.GalleyMode, () =>
                    {
                        // In multi-page view nothing is redrawn on a galley mode change; other
                        // view types repaint the scroll area. A missing scroll part is skipped.
                        if (_scroll == null || _viewModel.ViewType == ViewType.MultiPage)
                            return;
                        _scroll.InvalidateVisual();
                    }),
                    _viewModel.Listen(m => m.MouseMode, UpdateBehaviors),
                    _viewModel.ListenCollection(m=>m.Highlight, (NotifyCollectionChangedEventArgs args) => UpdateHighlightPages()));
                // Applies the current scrollbar setting at once, without waiting for the first
                // change notification.
                UpdateScrollbarEnabled();
            }
            // With no view model this returns at once, leaving IsUIEnabled and the behaviors as
            // they were.
            UpdateBehaviors();
        }

        /// <summary>
        /// Redraws the search highlights on the pages that are currently children of the scroll
        /// content. Each page is matched to its entry in Highlight through the page's Index.
        /// </summary>
        private void UpdateHighlightPages()
        {
            if (_scroll == null)
                return;
            var pagesContainer = _scroll.Content as VirtualViewsControl;
            if (pagesContainer == null)
                return;
            foreach (MultiPagePageView page in pagesContainer.Children)
            {
                if (page == null || page.HighlightView == null) continue;
                var canvas = page.HighlightView.Content as Canvas;
                if (canvas == null) continue;
                // When this page's entry is null, the page is skipped before its canvas is
                // cleared, so any rectangles drawn earlier remain.
                var highlights = _viewModel.Highlight[page.Index];
                if (highlights == null)
                    continue;
                // Clearing first keeps repeated calls from stacking rectangles on the same page.
                canvas.Children.Clear();
                var strokeColor = _viewModel.SearchResultForeColor.ToWpfSystem();
                var fillColor = _viewModel.SearchResultBackColor.ToWpfSystem();
                Brush strokeBrush = new SolidColorBrush(strokeColor);
                Brush fillBrush = new SolidColorBrush(fillColor);
                foreach (var area in highlights.Areas)
                {
                    // The area's bounds go through two conversions, and the result gives both the
                    // rectangle's size and its left and top position on the canvas.
                    var bounds = area.Bounds.ToWpfSystem().ToWpfRenderSystem();
                    var rect = new Rectangle
                    {
                        Height = bounds.Height,
                        Width = bounds.Width,
                        StrokeThickness = StrokeThickness,
                        Stroke = strokeBrush,
                        Fill = fillBrush,
                    };
                    Canvas.SetLeft(rect, bounds.Left);
                    Canvas.SetTop(rect, bounds.Top);
                    canvas.Children.Add(rect);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether user interaction with the viewer is enabled.
        /// </summary>
        public bool IsUIEnabled
        {
            // The value is copied from the view model by UpdateBehaviors; its default is false.
            get { return (bool)GetValue(IsUIEnabledProperty); }
            set { SetValue(IsUIEnabledProperty, value); }
        }

        /// <summary>
        /// Disposes the viewer.
        /// </summary>
        public void Dispose()
        {
            // Releases only the view-model subscriptions.
            _disposables.Dispose();
        }

        /// <summary>
        /// Copies IsUIEnabled from the view model and enables five of the behaviors to match it.
        /// For example, with IsUIEnabled true and MouseMode other than Pan, those five are enabled
        /// and pan is disabled.
        /// </summary>
        private void UpdateBehaviors()
        {
            if (_viewModel == null) return;
            IsUIEnabled = _viewModel.IsUIEnabled;
            if(_copySelectBehavior!=null)
                _copySelectBehavior.IsEnabled = IsUIEnabled;
            if(_documentBehavior!=null)
                _documentBehavior.IsEnabled = IsUIEnabled;
            if(_mouseWheelZoomBehavior!=null)
                _mouseWheelZoomBehavior.IsEnabled = IsUIEnabled;
            if(_changeViewTypeBehavior!=null)
                _changeViewTypeBehavior.IsEnabled = IsUIEnabled;
            if(_navigationBehavior!=null)
                _navigationBehavior.IsEnabled = IsUIEnabled;
            if(_panModeBehavior!=null)
                _panModeBehavior.IsEnabled = _viewModel.IsUIEnabled && _viewModel.MouseMode == MouseMode.Pan;
        }
    }
}
