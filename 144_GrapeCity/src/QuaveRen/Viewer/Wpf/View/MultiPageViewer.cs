/*
 * Hosts the pages in a templated ScrollViewer and keeps that view and a PanModeBehavior in step
 * with the MultiPageViewModel found in its DataContext. The template parts and the view model can
 * arrive in either order, so both OnApplyTemplate and the DataContext handler call
 * UpdateBehaviors, and each helper returns early while its inputs are missing. Subscriptions to
 * the view model live in _disposables, which is released when the DataContext changes and in
 * Dispose. In response to the view model, the control switches the scrollbars on or off, enables
 * panning, scrolls back to the top-left for a new document and redraws the search highlights of
 * each realized page.
 */
using GrapeCity.QuaveRen.Viewer.Win;
using Brush = System.Windows.Media.Brush;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GrapeCity.QuaveRen.Framework.Implementation;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Binding = System.Windows.Data.Binding;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	[TemplatePart (Name = Scroll, Type = typeof (ScrollViewer))]
	[TemplatePart (Name = "PanModeBehavior", Type = typeof (PanModeBehavior))]
	[DesignTimeVisible (false)]
	internal class MultiPageViewer : Control, IDisposable
	{
		private const string Scroll = "Scroll";
		private const string PanModeBehaviorName = "PanModeBehavior";
		public static readonly DependencyProperty IsUIEnabledProperty =
			DependencyProperty.Register ("IsUIEnabled", typeof (bool), typeof (MultiPageViewer), new PropertyMetadata (false));

		private ScrollViewer _scroll;
		private PanModeBehavior _panModeBehavior;

		private MultiPageViewModel _viewModel;

		/// <summary>
		/// Holds the view model subscriptions returned by Listen and ListenCollection.
		/// </summary>
		private DisposablesCollection _disposables = new DisposablesCollection();
		private const double StrokeThickness = 1d;

		public MultiPageViewer()
		{
			DefaultStyleKey = typeof(MultiPageViewer);
			// In the designer no DataContext handler is attached, so no view model is ever
			// followed.
			if (DesignerProperties.GetIsInDesignMode(this))
				return;
			DataContextChanged += OnDataContextChanged;
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_scroll = GetTemplateChild(Scroll) as ScrollViewer;
			_panModeBehavior = GetTemplateChild(PanModeBehaviorName) as PanModeBehavior;
			UpdateBehaviors();
		}

		private void UpdateScrollbarEnabled()
		{
			if (_scroll != null && _viewModel != null)
			{
				// Auto shows a bar only when content overflows; Hidden hides the bars while
				// content can still be scrolled.
				var visibility = _viewModel.ScrollbarEnabled
					? ScrollBarVisibility.Auto
					: ScrollBarVisibility.Hidden;
				_scroll.HorizontalScrollBarVisibility = visibility;
				_scroll.VerticalScrollBarVisibility = visibility;
			}
		}

		/// <summary>
		/// Each new view model replaces the previous subscriptions. If the DataContext is not a
		/// MultiPageViewModel, the old subscriptions are released.
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			_viewModel = DataContext as MultiPageViewModel;
			// Old subscriptions are released before the new view model is read, so handlers from a
			// previous model do not keep firing.
			_disposables.Dispose();
			_disposables = new DisposablesCollection();
			if (_viewModel != null)
			{
				_disposables = new DisposablesCollection {
					_viewModel.Listen (m => m.ScrollbarEnabled, () => UpdateScrollbarEnabled()),
					_viewModel.Listen (m => m.IsUIEnabled, UpdateBehaviors),
					_viewModel.Listen (m => m.Document, () =>
					{
						if (_scroll == null)
							return;
						// A new document starts from the top-left corner.
						_scroll.ScrollToHorizontalOffset (0);
						_scroll.ScrollToVerticalOffset (0);
					}),
					_viewModel.Listen (m => m.MouseMode, UpdateBehaviors),
					_viewModel.ListenCollection (m => m.Highlight, args => UpdateHighlightPages()),
				};
				UpdateScrollbarEnabled();
				UpdateBehaviors();
			}
		}

		private void UpdateHighlightPages()
		{
			if (_scroll == null) return;

			// The children of the VirtualViewsControl are the page views; only these are redrawn.
			var panel = _scroll.Content as MultiPage.VirtualViewsControl;
			if (panel == null) return;

			Canvas canvasToInsert;
			HighlightPage highlightPage;
			foreach (MultiPagePageView view in panel.Children)
			{
				if (view == null ||
					view.HighlightView == null ||
					(canvasToInsert = view.HighlightView.Content as Canvas) == null)
					continue;
				// The page's Index selects its highlight entry. When that entry is null the page
				// is skipped and its canvas keeps its old rectangles; otherwise the canvas is
				// cleared and redrawn.
				highlightPage = _viewModel.Highlight[view.Index];
				if (highlightPage == null) continue;
				canvasToInsert.Children.Clear();
				var borderToInsert = new SolidColorBrush(_viewModel.SearchResultForeColor.ToWpfSystem());
				var pageBg = new SolidColorBrush(_viewModel.SearchResultBackColor.ToWpfSystem());
				foreach (var area in highlightPage.Areas)
				{
					// Each area's bounds are converted to WPF render coordinates and then placed
					// on the canvas through Canvas.SetLeft and SetTop.
					var r = area.Bounds.ToWpfSystem().ToWpfRenderSystem();
					var rectToInsert = new Rectangle
					{
						Height = r.Height,
						Width = r.Width,
						StrokeThickness = StrokeThickness,
						Stroke = borderToInsert,
						Fill = pageBg,
					};
					Canvas.SetLeft(rectToInsert, r.Left);
					Canvas.SetTop(rectToInsert, r.Top);
					canvasToInsert.Children.Add(rectToInsert);
				}
			}
		}

		/// <include file='Doc/MultiPageViewer.xml' path='doc/Property[@name="IsUIEnabled"]/*' />
		public bool IsUIEnabled
		{
			get { return (bool) GetValue (IsUIEnabledProperty); }
			set { SetValue (IsUIEnabledProperty, value); }
		}

		public void Dispose()
		{
			_disposables.Dispose();
		}

		/// <summary>
		/// Needs both the view model and the template's behavior. Panning is enabled only when the
		/// UI is enabled and MouseMode is Pan; for example, an enabled UI in any other mode turns
		/// it off.
		/// </summary>
		private void UpdateBehaviors()
		{
			if (_viewModel == null || _panModeBehavior == null)
				return;
			IsUIEnabled = _viewModel.IsUIEnabled;
			_panModeBehavior.IsEnabled = _viewModel.IsUIEnabled && _viewModel.MouseMode == MouseMode.Pan;
		}
	}
}
