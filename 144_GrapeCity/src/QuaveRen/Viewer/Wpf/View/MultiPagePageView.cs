/*
 * Displays one page of the multi-page viewer. The page is zoomed by a uniform LayoutTransform on
 * the PageContainer grid, and the item is selected when the mouse is pressed inside it.
 * OnApplyTemplate fetches the content, highlight and container parts, puts an empty Canvas into
 * the highlight part and applies the current Zoom. OnZoomChanged reapplies the scale only after
 * the template has been applied and only for a real change. The highlight Canvas is later filled
 * with rectangles by MultiPageViewer.UpdateHighlightPages.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using Binding = System.Windows.Data.Binding;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	[TemplatePart (Name = "PageViewContent", Type = typeof (ContentControl))]
	[TemplatePart (Name = "HighlightPage", Type = typeof(ContentControl))]
	[TemplatePart(Name = "PageContainer", Type = typeof(Grid))]
	[DesignTimeVisible (false)]
	internal class MultiPagePageView : VirtualViewsControlItem
	{
		private const string PageViewContent = "PageViewContent";
		private const string HighlightPage = "HighlightPage";
		private ContentControl _content;
		private const string PageContainerName = "PageContainer";
		private Grid _pageContainer;

		/// <include file='Doc/MultiPagePageView.xml' path='doc/Property[@name="PaperBrush"]/*' />
		public static readonly DependencyProperty PaperBrushProperty =
			DependencyProperty.Register ("PaperBrush", typeof (Brush), typeof (MultiPagePageView),
				new PropertyMetadata (Brushes.Transparent));

		/// <summary>
		/// Its Content is the Canvas that receives search-highlight rectangles; it stays null when
		/// the template lacks the HighlightPage part.
		/// </summary>
		internal ContentControl HighlightView { get; private set; }

		/// <include file='Doc/MultiPagePageView.xml' path='doc/Property[@name="Zoom"]/*' />
		public static readonly DependencyProperty ZoomProperty =
			DependencyProperty.Register ("Zoom", typeof (double), typeof (MultiPagePageView),
				new PropertyMetadata (1.0, OnZoomChanged));

		/// <include file='Doc/MultiPagePageView.xml' path='doc/Property[@name="CurrentPageIndex"]/*' />
		[Obsolete("Not used anymore")]
		public static readonly DependencyProperty CurrentPageIndexProperty =
			DependencyProperty.Register ("CurrentPageIndex", typeof (int), typeof (MultiPagePageView),
				new PropertyMetadata (0));
		[Obsolete("Not used anymore")]
		public static readonly DependencyProperty PageViewProperty =
			DependencyProperty.Register ("PageView", typeof (object), typeof (MultiPagePageView), new PropertyMetadata (null));
		[Obsolete("Not used anymore")]
		public static readonly DependencyProperty PanModeBehaviorProperty =
			DependencyProperty.Register ("PanModeBehavior", typeof (object), typeof (MultiPagePageView),
				new PropertyMetadata (null));
		[Obsolete("Not used anymore")]
		public static readonly DependencyProperty NavigationBehaviorProperty =
			DependencyProperty.Register ("NavigationBehavior", typeof (object), typeof (MultiPagePageView),
				new PropertyMetadata (null));

		public MultiPagePageView ()
		{
			DefaultStyleKey = typeof (MultiPagePageView);
		}

		/// <summary>
		/// The scale most recently applied to the container; OnZoomChanged compares new values
		/// against it.
		/// </summary>
		private double _lastZoom = 1;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_content = GetTemplateChild(PageViewContent) as ContentControl;
			HighlightView = GetTemplateChild(HighlightPage) as ContentControl;
			if (HighlightView != null)
			{
				HighlightView.Content = new Canvas();
			}
			_pageContainer = GetTemplateChild(PageContainerName) as Grid;
			// The scale is applied only when both the content and container parts exist.
			if (_content != null && _pageContainer != null)
			{
				_lastZoom = Zoom;
				// A uniform scale matrix: Zoom 1.5 gives (1.5, 0, 0, 1.5, 0, 0). As a
				// LayoutTransform it also scales the size the page takes in layout, not just its
				// drawing.
				_pageContainer.LayoutTransform = new MatrixTransform(_lastZoom, 0, 0, _lastZoom, 0, 0);
			}
		}

		protected override void OnPreviewMouseDown (MouseButtonEventArgs e)
		{
			base.OnPreviewMouseDown (e);
			// Preview events tunnel from the root down, so this runs even when a child element
			// later handles the click. Setting IsSelected raises Selected through the base
			// callback unless InternalSelection is set.
			IsSelected = true;
		}

		/// <include file='Doc/MultiPagePageView.xml' path='doc/Property[@name="PaperBrush"]/*' />
		public Brush PaperBrush
		{
			get { return (Brush) GetValue (PaperBrushProperty); }
			set { SetValue (PaperBrushProperty, value); }
		}

		private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (MultiPagePageView)d;
			// A zoom set before the template is applied is not stored in _lastZoom here. It takes
			// effect in OnApplyTemplate.
			if (control._content != null)
			{
				var zoom = (double)e.NewValue;
				// Changes of 0.001 or less are ignored: going from 1.0 to 1.0005 keeps the old
				// transform, while 1.01 replaces it.
				if (Math.Abs(control._lastZoom - zoom) <= 0.001) return;
				control._lastZoom = zoom;
				control._pageContainer.LayoutTransform = new MatrixTransform(zoom, 0, 0, zoom, 0, 0);
				// Forces a layout pass right away, so sizes already reflect the new zoom when this
				// call returns.
				control._content.UpdateLayout();
			}
		}


		/// <include file='Doc/MultiPagePageView.xml' path='doc/Property[@name="Zoom"]/*' />
		public double Zoom
		{
			get { return (double) GetValue (ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}

		/// <include file='Doc/MultiPagePageView.xml' path='doc/Property[@name="CurrentPageIndex"]/*' />
		[Obsolete("Not used anymore")]
		public int CurrentPageIndex { get; set; }
		[Obsolete("Not used anymore")]
		public object PageView { get; set; }
		[Obsolete("Not used anymore")]
		public object PanModeBehavior { get; set; }
		[Obsolete("Not used anymore")]
		public object NavigationBehavior { get; set; }
	}
}
