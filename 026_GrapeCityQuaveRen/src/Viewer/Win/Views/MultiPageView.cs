/*
 * Lays out report pages in a grid, paints only the rows in view and maps control points back to a
 * page and page-local coordinates. The constructor subscribes to view-model changes that drive one
 * chain: UpdatePageSize, then RecalcLayout, then CalculateZoom, the scrollbars and the scroll
 * position. It also adds input behaviors whose enable conditions read the mouse mode and
 * annotation state. _pageSize, _columnsCount and _rowsCount are the layout state that every
 * geometry method reads, so RecalcLayout must run after page size, page count or column settings
 * change. Until it does, painting and hit testing use the old grid.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using Size = GrapeCity.Viewer.Common.Size;
using Point = System.Drawing.Point;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal sealed class MultiPageView : BehavioralView
	{
		#region Data members

		/// <summary>
		/// Pairs a control-space point with the hit test taken there before a zoom change.
		/// ScrollToCenterOrCurrentPage compares it with a new hit test at the same point.
		/// </summary>
		private class ZoomCenterInfo
		{
			public ZoomCenterInfo(Point center, BehavioralView.HitTestInfo hitTest)
			{
				Center = center;
				HitTest = hitTest;
			}

			public BehavioralView.HitTestInfo HitTest { get; private set; }
			public Point Center { get; private set; }
		}

		private readonly MultiPageViewModel _model;
		private readonly DisposablesCollection _listeners;
		/// <summary>
		/// Largest page size in whole pixels at the current zoom, without margins. InternalPageSize
		/// adds the margins to give the grid cell size.
		/// </summary>
		private System.Drawing.Size _pageSize;
		/// <summary>
		/// Grid dimensions, written only by RecalcLayout and read by every index-to-position
		/// calculation.
		/// </summary>
		private int _columnsCount;
		private int _rowsCount;
		/// <summary>
		/// Set during painting to the pages in the visible rows. ObservePageChanges watches
		/// annotation layers only for pages inside this range.
		/// </summary>
		private readonly Observable<Range> _visiblePageRange;
		/// <summary>
		/// Non-null only while ZoomAtCenter runs, so only layout triggered by that zoom change
		/// anchors on the point.
		/// </summary>
		private ZoomCenterInfo _zoomCenter;
		#endregion

		public MultiPageView(IApplicationContext context, MultiPageViewModel model)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			SetStyle(ControlStyles.Selectable, true);
			_model = model;
			_visiblePageRange = new Observable<Range>();
			DisposablesCollection listeners = new DisposablesCollection();
			// A new maximum page size changes the pixel cell size, and in grid zoom modes it also
			// changes the zoom that fits the grid.
			listeners.Add(_model.Listen(m => m.MaxPageSize, () =>
			{
				UpdatePageSize();
				//Recalc ZoomFactor when tab MultiPage is inactive.
				CalculateZoom(_model.Columns, _model.Rows);
			}));
			// Bringing the new current page into view also repaints the old and new current page
			// borders.
			listeners.Add(_model.Listen(m => m.CurrentPageIndex, () =>
				{
					ScrollIntoView(_model.CurrentPageIndex);
					Invalidate();
				}));
			listeners.Add(_model.Listen(m => m.Margin, Invalidate));
			listeners.Add(_model.Listen(m => m.PaperColor, Invalidate));
			// The control is hidden in single-page mode and shown for every other view type.
			listeners.Add(_model.Listen(m => m.ViewType, () =>
				{
					Visible = _model.ViewType != ViewType.SinglePage;
					Invalidate();
				}));
			listeners.Add(_model.Listen(m => m.Zoom, UpdatePageSize));
			// Any change to the page collection can change the row count and, in fit-to-width
			// layout, the column count.
			listeners.Add(_model.ListenCollection(m => m.Pages, args => RecalcLayout()));
			listeners.Add(_model.Listen(m => m.Columns, () =>
			{
				CalculateZoom(_model.Columns, _model.Rows);
				RecalcLayout();
			}));
			listeners.Add(_model.Listen(m => m.Rows, () =>
			{
				CalculateZoom(_model.Columns, _model.Rows);
				RecalcLayout();
			}));
			listeners.Add(_model.Listen(m => m.ZoomMode, () => { CalculateZoom(_model.Columns, _model.Rows); }));
			listeners.Add(_model.Listen(m => m.IsActive, Invalidate));
			listeners.Add(_model.Listen(m => m.GrayedAreaColor, Invalidate));
			listeners.Add(_model.Listen(m => m.MouseMode, () => Cursor = GetModeCursor(_model.MouseMode)));
			// Only the page at NewStartingIndex is repainted. InvalidatePage ignores indexes
			// outside the page list, such as -1.
			listeners.Add(_model.ListenCollection(x => x.Highlight,
				args => InvalidatePage(args.NewStartingIndex)));
			listeners.Add(ObservePageChanges(model));
			listeners.Add(_model.Observe(x => x.ScrollArea, null, ScrollTo));
			listeners.Add(_model.Listen(x => x.PagesBackColor, SetBackColor));
			listeners.Add(_model.Listen(m => m.ScrollbarEnabled,
				() => ScrollsVisible = _model.ScrollbarEnabled));
			// Every subscription is held here so Dispose can release them together.
			_listeners = listeners;
			// Applied once here because the listeners above only react to later changes.
			SetBackColor();
			Visible = _model.ViewType != ViewType.SinglePage;

			Behavior.Add(new ShortcutBehavior(() => this.NavigateUpDown(false), () => this.NavigateUpDown(true)));
			Behavior.Add(new ChangeViewTypeBehavior(() =>
			{
				if (_model.AreBehaviorsEnabled)
				{
					this.ChangeViewType();
				}
			}));
			// Behaviors get the model's pick models and the shared Behavior collection, so they
			// can look up one another.
			Behavior.Add(new DocumentBehavior(this, model.ActionHandler, _model.PickModels, Behavior));
			Behavior.Add(new ZoomBehavior(() => BehavioralZoom,
				(zoom, center) =>
				{
					if (_model.AreBehaviorsEnabled && _model.IsActive)
					{
						ZoomAtCenter(zoom, center);
					}
				}));
			Behavior.Add(new NavigationBehavior(
				() => new Rectangle(ScrollPosition, ScrollableArea),
				point => ScrollPosition = point)
			);
			Behavior.Add(new WinAnnotationsActionsBehavior(
				this, _model.PickModels, () => _model.MouseMode == MouseMode.Pan || _model.MouseMode == MouseMode.CopySelect, _model, Behavior));
			// Resizing is offered only in Pan or CopySelect mode, with an annotation book present,
			// no annotation kind being drawn, and a non-empty selection.
			Behavior.Add(new AnnotationsResizeBehavior(() => (_model.MouseMode == MouseMode.Pan || _model.MouseMode == MouseMode.CopySelect)
				&& _model.Annotations != null && _model.Annotations.Book != null && _model.AnnotationKind == AnnotationKind.None
				&& !_model.Annotations.Book.Selection.IsEmpty,
				() => _model.AnnotationLayer, _model.PickModels, this, Behavior));
			Behavior.Add(new AnnotationsMoveBehavior(
				() => (_model.MouseMode == MouseMode.Pan || _model.MouseMode == MouseMode.CopySelect)
					&& _model.Annotations != null && _model.Annotations.Book != null && _model.AnnotationKind == AnnotationKind.None
					&& _model.Annotations.Count > 0,
				() => _model.AnnotationLayer, () => _model.Annotations.Book.Selection.Items, this, _model.PickModels, Behavior, _model));
			// Creation is enabled whenever an annotation kind is chosen in Pan, CopySelect or
			// Snapshot mode. The last delegate is false only in Snapshot mode.
			Behavior.Add(new AnnotationCreationBehavior(
				() => ((_model.MouseMode == MouseMode.Pan || _model.MouseMode == MouseMode.CopySelect || _model.MouseMode == MouseMode.Snapshot)
					&& _model.AnnotationKind != AnnotationKind.None), this, _model.PickModels, Behavior,
				() => _model.MouseMode != MouseMode.Snapshot));
			Behavior.Add(new AnnotationSingleSelectionBehavior(
				() => (_model.MouseMode == MouseMode.Pan || _model.MouseMode == MouseMode.CopySelect) && _model.AnnotationKind == AnnotationKind.None,
				this, _model.PickModels, _model));
			// Clicks choose the current page through IndexFromPoint, which returns -1 outside
			// every page cell.
			Behavior.Add(new CurrentPageSelectionBehavior(_model, IndexFromPoint));
			Behavior.Add(new CopySelectBehavior(() => _model.MouseMode == MouseMode.CopySelect, this, _model.PickModels, Behavior));
			Behavior.Add(new SnapshotModeBehavior(() => _model.MouseMode == MouseMode.Snapshot, this, Behavior));
			Behavior.Add(new PanModeBehavior(() => _model.MouseMode == MouseMode.Pan, this, Behavior) {Cursor = Hand2});
			// The MouseMode used here is the override below, which reads the model's mouse mode.
			Behavior.Add(new InertiaTouchBehavior(() => _model.ScrollbarEnabled && MouseMode == MouseMode.Pan, this, Behavior));
		}

		/// <summary>
		/// Any alpha below 255 falls back to the system workspace color. For example, a color with
		/// alpha 128 gives AppWorkspace, and only fully opaque colors are used as given.
		/// </summary>
		private void SetBackColor()
		{
			bool transparent = _model.PagesBackColor.A < 255;
			BackColor = transparent
							? SystemColors.AppWorkspace
							: _model.PagesBackColor.ToSystem();
			PadBackColor = BackColor;
			Invalidate();
		}

		/// <summary>
		/// For each annotation layer in the visible page range, adorner inner bounds, item paint
		/// bounds and item internal updates repaint that page. The rectangle argument is ignored
		/// and the whole page is invalidated. The latch is true while subscriptions are created, so
		/// notifications raised during setup are dropped. It is released before the combined
		/// subscription is returned.
		/// </summary>
		private IDisposable ObservePageChanges(MultiPageViewModel model)
		{
			bool invalidateLatched = true;
			var latchedInvalidate = new Action<int, Rect>((pageIndex, rect) =>
				{
					if (invalidateLatched)
						return;
					InvalidatePage(pageIndex);
				});

			IDisposable latchedBook = model.Observe(m => m.Annotations, book =>
			{
				if (book == null)
					return null;

				return book.ObserveRange(_visiblePageRange,
						(layer, index) =>
						Many(layer.Observe(l => l.Adorners, adorners => adorners.ObserveList(adorner =>
							adorner.Observe(a => a.InnerBounds, rc => latchedInvalidate(index, rc),
								rc => latchedInvalidate(index, rc)))),
							layer.Observe(l => l.Items, items => items.ObserveList(item => Many(
								item.Observe(a => a.PaintBounds, rc => latchedInvalidate(index, rc),
									rc => latchedInvalidate(index, rc)),
								item.Observe(a => a.InternalsUpdate, null, _ =>
										latchedInvalidate(index, item.PaintBounds)))
							)))
					);
			});

			invalidateLatched = false;
			return latchedBook;

		}

		/// <summary>
		/// Bundles several subscriptions into one disposable, so one Dispose releases all of them.
		/// </summary>
		private static IDisposable Many(params IDisposable[] disposables)
		{
			return DisposablesCollection.From(disposables);
		}

		/// <summary>
		/// GetCenteredImage gives content coordinates. Offsetting by ScrollPosition turns them into
		/// control coordinates, and Ceiling rounds the area outward to whole pixels.
		/// </summary>
		private void InvalidatePage(int pageIndex)
		{
			try
			{
				if (pageIndex < 0 || pageIndex >= _model.Pages.Count)
					return;
				RectangleF imageRect = GetCenteredImage(pageIndex);
				imageRect.Offset(ScrollPosition);
				Invalidate(Rectangle.Ceiling(imageRect));
			}
			catch (Exception)
			{
				// Got crash in InvalidatePage, so add this to suppress
			}
		}

		/// <summary>
		/// Subscriptions are released before base disposal, so model changes no longer reach this
		/// control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			_listeners.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The setter switches to Free first. CalculateZoom returns early in Free mode, so a zoom
		/// chosen by a behavior is not replaced by a fit calculation.
		/// </summary>
		private float BehavioralZoom
		{
			get { return (float)_model.Zoom; }
			set
			{
				_model.ZoomMode = ZoomMode.Free;
				_model.Zoom = value;
			}
		}

		/// <summary>
		/// The hit test is taken before the zoom changes. The Zoom listener's layout then uses it
		/// to keep the same document point under the cursor. An empty point means no anchor, and
		/// layout scrolls to the current page instead.
		/// </summary>
		internal void ZoomAtCenter(float zoom, Point center)
		{
			_zoomCenter = center.IsEmpty ? null : new ZoomCenterInfo(center, HitTest(center.X, center.Y));
			BehavioralZoom = zoom;
			_zoomCenter = null;
		}

		/// <summary>
		/// Only MultiPage switches to SinglePage. Any other view type is left unchanged.
		/// </summary>
		private void ChangeViewType()
		{
			if (_model.ViewType == ViewType.MultiPage)
			{
					_model.ViewType = ViewType.SinglePage;
			}
		}

		/// <summary>
		/// ScrollPosition.Y grows more negative as content scrolls down. So up = true adds a
		/// positive step and moves the view toward the first page.
		/// </summary>
		private void NavigateUpDown(bool up)
		{
			int direction = up ? 1 : -1;
			int dy = direction * ScrollingChange.Height;
			ScrollPosition = new Point(ScrollPosition.X, ScrollPosition.Y + dy);
		}

		/// <summary>
		/// Grid extent in pixels. For example, 200×300 cells in 3 columns and 4 rows give 600×1200.
		/// </summary>
		protected override System.Drawing.Size ScrollableArea {
			get {
				var pageHeight = InternalPageSize.ToSize();
				return new System.Drawing.Size(pageHeight.Width * _columnsCount, pageHeight.Height * _rowsCount);
			}
		}

		/// <summary>
		/// One grid cell: the pixel page size plus the horizontal and vertical margins.
		/// </summary>
		private SizeF InternalPageSize
		{
			get { return new SizeF(_pageSize.Width + _model.Margin.Horizontal, _pageSize.Height + _model.Margin.Vertical); }
		}

		/// <summary>
		/// Reads the current page, so CurrentPageIndex must be a valid page index.
		/// </summary>
		internal override Size PageSizeInInches { get { return _model.Pages[_model.CurrentPageIndex].Size; } }

		protected override bool IsActive
		{
			get { return _model.IsActive; }
		}

		/// <summary>
		/// Continuous view uses one column. MultiPage with Free zoom, and any other view type, fit
		/// as many cells as the display width allows, clamped to between 1 and the page count.
		/// MultiPage with a fixed zoom mode uses the model's Columns. Rows use ceiling division, so
		/// 7 pages in 3 columns give (7+2)/3 = 3 rows.
		/// </summary>
		private void RecalcLayout()
		{
			int columns;
			switch (_model.ViewType)
			{
				case ViewType.Continuous:
					columns = 1;
					break;
				case ViewType.MultiPage:
					if (_model.ZoomMode == ZoomMode.Free)
					{
						columns = (int)Math.Floor(DisplayRectangle.Width / InternalPageSize.Width);
						// the real page count can be less then columns. In this case it would be nice to have some unness space around really added pages
						// after changing pages or tab(s)
						columns = Math.Min(columns, _model.Pages.Count);
						columns = Math.Max(columns, 1);
					}
					else
						columns = _model.Columns;
					break;
				default:
					columns = (int)Math.Floor(DisplayRectangle.Width / InternalPageSize.Width);
					// the real page count can be less then columns. In this case it would be nice to have some unness space around really added pages
					// after changing pages or tab(s)
					columns = Math.Min(columns, _model.Pages.Count);
					columns = Math.Max(columns, 1);
					break;
			}
			int rows = (_model.Pages.Count + columns - 1) / columns;
			// With no pages the row count is 0, so scrolling returns to the origin.
			if (columns * rows == 0)
				ScrollPosition = new Point(0, 0);
			if (_columnsCount != columns || _rowsCount != rows)
			{
				_columnsCount = columns;
				_rowsCount = rows;
				Invalidate();
			}
			// A fit zoom can change the pixel page size. Through the Zoom listener and
			// UpdatePageSize, that re-enters RecalcLayout with the new cell size.
			if (Visible && (_model.ZoomMode == ZoomMode.FitPage || _model.ZoomMode == ZoomMode.FitWidth))
			{
				{
					CalculateZoom(columns, rows);
				}
			}
			RecalcScrollBars();
			// Scrollbars are recalculated first, so the scroll position set next falls within the
			// new scrollable area.
			ScrollToCenterOrCurrentPage();
			Invalidate();
		}

		/// <summary>
		/// Centers the grid horizontally. With a display width of 1000 and 2 cells of 300, the
		/// offset is (1000-600)/2 = 200. A grid wider than the display gets 0.
		/// </summary>
		private int CalculateLeftOffset()
		{
			float padding = (DisplayRectangle.Width - _columnsCount * InternalPageSize.Width) / 2;
			return (int)Math.Max(0, padding);
		}

		/// <summary>
		/// Y is shifted by the scroll position, while X is shifted only by the centering offset.
		/// For example, with 3 columns, 200×300 cells, offset 100 and scroll Y -600, the point
		/// (350,100) gives fy = 700/300 → row 2 and fx = 250/200 → column 1, so the index is 7.
		/// Points above, left or right of the grid, or past the last page, give -1.
		/// </summary>
		private int IndexFromPoint(int x, int y)
		{
			float fy = (y - ScrollPosition.Y) / InternalPageSize.Height;
			float fx = (x - CalculateLeftOffset()) / InternalPageSize.Width;
			int index = -1;
			if (fy >= 0 && fx >= 0 && fx < _columnsCount)
			{
				index = ((int)Math.Floor(fy)) * _columnsCount + (int)Math.Floor(fx);
				if (index >= _model.Pages.Count)
					index = -1;
			}
			return index;
		}

		/// <summary>
		/// Returns the first InertiaTouchBehavior in the behavior list, or null if none was added.
		/// </summary>
		internal InertiaTouchBehavior InertiaTouchBebavior
		{
			get
			{
				InertiaTouchBehavior inertiaTouch = null;
				int n = Behavior.Count;
				for (int i = 0; i < n; i++)
				{
					inertiaTouch = Behavior[i] as InertiaTouchBehavior;
					if (inertiaTouch != null)
					{
						break;
					}
				}
				return inertiaTouch;
			}
		}
		/// <summary>
		/// Any running inertia timer is stopped before the jump, so ongoing inertia scrolling does
		/// not move the view away from the requested page.
		/// </summary>
		private void ScrollIntoView(int itemIndex)
		{
			if (itemIndex < 0 || itemIndex >= _model.Pages.Count)
				return;

			var inertiaTouch = InertiaTouchBebavior;
			if (null != inertiaTouch && inertiaTouch.InertiaTimerEnabled)
			{
				inertiaTouch.StopInertiaTimer();
			}
			if (itemIndex >= 0)
			{
				RectangleF imageRect = GetImageRect(itemIndex);
				ScrollIntoView(imageRect);
			}
		}

		/// <summary>
		/// rect is in content coordinates, and viewRect is the visible area in the same space. A
		/// rect shorter than the view, or whose top lies below the view top, is aligned to the top
		/// less the vertical margin. For example, a top of 900 with margin 20 gives ScrollPosition
		/// (0,-880). Both branches reset horizontal scrolling to 0.
		/// </summary>
		private void ScrollIntoView(RectangleF rect)
		{
			Rectangle viewRect = DisplayRectangle;
			viewRect.Offset(-ScrollPosition.X, -ScrollPosition.Y);
			if (rect.Height < viewRect.Height || rect.Top > viewRect.Top)
			{
				float y = rect.Top - _model.Margin.Vertical;
				ScrollPosition = new Point(0, -(int)(y));
			}
			else if (rect.Bottom < viewRect.Bottom)
			{
				int dy = (int)(rect.Bottom + _model.Margin.Vertical - viewRect.Bottom);
				ScrollPosition = new Point(0, ScrollPosition.Y - dy);
			}
		}

		/// <summary>
		/// rc is relative to the current page in page units. It is scaled by screen resolution and
		/// zoom into pixels. The page rectangle is put into control coordinates before
		/// SinglePageView does the scrolling.
		/// </summary>
		private void ScrollTo(Rect rc)
		{
			int pageIndex = _model.CurrentPageIndex;
			if (pageIndex < 0 || pageIndex >= _model.Pages.Count)
				return;
			var zoom = GraphicsPageView.ScreenResolution;
			Rect pageRect = GetCenteredImage(pageIndex).ToRect().Offset(ScrollPosition.ToPoint());
			Rect itemRect = rc.Scale(zoom.X, zoom.Y).Scale(_model.Zoom);
			SinglePageView.ScrollIntoView(this, pageRect, itemRect);
		}

		/// <summary>
		/// Slot of a page in content coordinates, sized to the maximum page. For example, index 4
		/// with 3 columns is row 1, column 1, so x = left offset + one cell width + left margin.
		/// </summary>
		private RectangleF GetImageRect(int pageIndex)
		{
			if (pageIndex < 0 || pageIndex >= _model.Pages.Count)
				return Rectangle.Empty;
			int y = pageIndex / _columnsCount;
			int x = pageIndex % _columnsCount;
			return new RectangleF(CalculateLeftOffset() + x * InternalPageSize.Width + _model.Margin.Left,
														y * InternalPageSize.Height + _model.Margin.Top, _pageSize.Width, _pageSize.Height);
		}

		/// <summary>
		/// Compares what lies under the same control point before and after the zoom. The
		/// page-local difference is scaled by the zoom into pixels and added to the scroll
		/// position. For example, hit (100,100) before and (80,90) after at zoom 2 gives (-40,-20),
		/// which puts (100,100) back under the point. A change of page adds the grid offset between
		/// the two pages.
		/// </summary>
		private void ScrollToCenterOrCurrentPage()
		{
			if (_zoomCenter == null)
			{
				ScrollIntoView(_model.CurrentPageIndex);
				return;
			}
			Point oldCenter = _zoomCenter.Center;
			HitTestInfo oldHitInfo = _zoomCenter.HitTest;
			HitTestInfo newHitInfo = HitTest(oldCenter.X, oldCenter.Y);

			Point pageOffset = GetPageOffset(oldHitInfo.PageIndex, newHitInfo.PageIndex);
			float zoom = BehavioralZoom;
			int dx = newHitInfo.Point.X - oldHitInfo.Point.X;
			int dy = newHitInfo.Point.Y - oldHitInfo.Point.Y;
			Point centerOffset = new Point((int)(dx * zoom), (int)(dy * zoom));
			Point newPosition = ScrollPosition;
			newPosition.Offset(pageOffset);
			newPosition.Offset(centerOffset);
			ScrollPosition = newPosition;
		}

		/// <summary>
		/// Pixel offset between two grid cells. With 3 columns, page 1 to page 5 is row 0, column 1
		/// to row 1, column 2, giving one cell width and one cell height. Equal or out-of-range
		/// indexes give (0,0).
		/// </summary>
		private Point GetPageOffset(int pageIndex1, int pageIndex2)
		{
			if (pageIndex1 == pageIndex2)
				return Point.Empty;
			if (pageIndex1 < 0 || pageIndex1 >= _model.Pages.Count)
				return Point.Empty;
			if (pageIndex2 < 0 || pageIndex2 >= _model.Pages.Count)
				return Point.Empty;
			int row1 = pageIndex1 / _columnsCount;
			int col1 = pageIndex1 % _columnsCount;
			int row2 = pageIndex2 / _columnsCount;
			int col2 = pageIndex2 % _columnsCount;
			float dy = (row2 - row1) * InternalPageSize.Height;
			return new Point((int)((col2 - col1) * InternalPageSize.Width), (int)dy);
		}

		/// <summary>
		/// A page smaller than the maximum is centered in its slot. For example, a 500-pixel page
		/// in a 600-pixel slot moves right by 50.
		/// </summary>
		internal RectangleF GetCenteredImage(int pageIndex)
		{
			RectangleF rect = GetImageRect(pageIndex);
			var r = GraphicsPageView.ScreenResolution;
			Size pageSize = _model.Pages[pageIndex].Size * _model.Zoom;
			var size = pageSize.Scale(r.X, r.Y).ToSystem();
			var imageRect = new RectangleF(rect.X, rect.Y, size.Width, size.Height);
			if (imageRect.Width < rect.Width)
				imageRect.X += (rect.Width - imageRect.Width) / 2;
			if (imageRect.Height < rect.Height)
				imageRect.Y += (rect.Height - imageRect.Height) / 2;
			
			//apply floor to fight fractions
			imageRect.X = (float)Math.Floor(imageRect.X);
			imageRect.Y = (float)Math.Floor(imageRect.Y);

			return imageRect;
		}



		/// <summary>
		/// The caller's transform already scales by the zoom and moves the origin to the page.
		/// Drawing here therefore uses unzoomed pixels, which are the page size times the screen
		/// resolution.
		/// </summary>
		private void RenderPage(int pageIndex, Graphics graphics)
		{
			if (_model == null)
				return;
			var r = GraphicsPageView.ScreenResolution;
			var page = _model.Pages[pageIndex];
			var pageRect = new RectangleF(PointF.Empty, page.Size.Scale(r.X, r.Y).ToSystem());

			var state = graphics.Save();
			graphics.SetClip(pageRect);
			if (_model.CurrentPageIndex == pageIndex)
			{
				// The border is widened by 2/zoom so it stays 2 screen pixels after scaling. For
				// example, zoom 0.5 gives 4 units. The paper fill painted next covers the inside,
				// leaving only the highlight rim.
				var mul = (float)(2 / _model.Zoom);
				var border = RectangleF.Inflate(pageRect, mul, mul);
				graphics.SetClip(border);
				graphics.FillRectangle(SystemBrushes.Highlight, border);
			}
			using (var brush = new SolidBrush(_model.PaperColor.ToSystem()))
				graphics.FillRectangle(brush, pageRect);

			// A failure in page content is reported, but annotations, search highlights and paper
			// boundaries are still drawn.
			try
			{
				((IGraphicsRenderer) page).Render(graphics);
			}
			catch (Exception e)
			{
				HandleError(e);
			}

			// An annotation layer view is built only when the annotation page is a
			// GraphicsPageView. The last argument marks the current page.
			var annotationPage = _model.AnnotationPages[pageIndex] as GraphicsPageView;
			AnnotationsLayerView annotationsLayerView = null;
			if (annotationPage != null)
			{
				annotationsLayerView = new AnnotationsLayerView(_model.AnnotationLayer, annotationPage,
					_model.CurrentPageIndex == pageIndex);
			}

			if (annotationPage != null)
			{
				annotationsLayerView.Render(graphics);
			}

			var highlightView =
				new HighlightView(_model.Highlight[pageIndex], page.Size, _model.SearchResultForeColor.ToSystem(),
					_model.SearchResultBackColor.ToSystem());

			highlightView.Render(graphics);

			RenderImpl.RenderPaperBoundaries(graphics, r, page, _model.PaperSize);

			// Restores the clip that was narrowed for this page, so the next page is not clipped
			// by it.
			graphics.Restore(state);
		}

		/// <summary>
		/// If building the detailed error message throws, the original exception is reported
		/// instead, unless the model already holds an error.
		/// </summary>
		private void HandleError(Exception ex)
		{
			try
			{
				HandleErrorImpl(ex);
			}
			catch
			{
				if (!_model.HasError)
				{
					_model.HandleError(ex);
				}
			}
		}

		/// <summary>
		/// Only the first error is recorded. A missing data visualizer resource is reported with a
		/// formatted message naming its type, source and resource, and keeps the original as the
		/// inner exception.
		/// </summary>
		private void HandleErrorImpl(Exception ex)
		{
			if (!_model.HasError)
			{
				var resourceException = ex as QuaveRen.Rendering.Image.DataVisualizerResourceException;
				if (resourceException != null)
				{
					_model.HandleError(new Exception(string.Format(Properties.Resources.DataVisualizerResourceNotFound,
					                                               resourceException.Type, resourceException.Source,
					                                               resourceException.Resource), resourceException));
				}
				else
				{
					_model.HandleError(ex);
				}
			}
		}

		/// <summary>
		/// Converts the maximum page size to pixels at the current zoom, rounded. Layout reruns
		/// only when that rounded size changes, which keeps layout from looping on repeated zoom
		/// notifications.
		/// </summary>
		private void UpdatePageSize()
		{
			var r = GraphicsPageView.ScreenResolution;
			var size = (_model.MaxPageSize * _model.Zoom).Scale(r.X, r.Y).ToSystemRound();
			if (_pageSize != size)
			{
				_pageSize = size;
				RecalcLayout();
			}
		}

		/// <summary>
		/// Fits one maximum-size page into the client area, less the margins plus one pixel.
		/// FitWidth also leaves room for a vertical scrollbar. For example, width 900 with margins
		/// 20 and a scrollbar of 17 leaves 862, and a page of 816 gives a zoom of about 1.056.
		/// Pages under 10 pixels in either direction leave the zoom unchanged. The result is
		/// clamped to 0.1 through 8.
		/// </summary>
		private void RecalcZoomSinglePageWise()
		{
			var res = GraphicsPageView.ScreenResolution;
			var size = _model.MaxPageSize.Scale(res.X, res.Y);

			if (Math.Min(size.Width, size.Height) < 10)
				return;

			double z;
			SizeF viewSize = ClientSize - new SizeF(_model.Margin.Horizontal + 1, _model.Margin.Vertical + 1);
			switch (_model.ZoomMode)
			{
				case ZoomMode.FitWidth:
					viewSize.Width -= SystemInformation.VerticalScrollBarWidth;
					z = viewSize.Width / size.Width;
					break;
				case ZoomMode.FitPage:
					z = Math.Min(viewSize.Width / size.Width, viewSize.Height / size.Height);
					break;
				default:
					return;
			}
			z = Math.Min(Math.Max(z, 0.1), 8.0);
			_model.Zoom = z;
		}

		/// <summary>
		/// Returns when either argument is zero, in SinglePage view, or in Free mode. Fit modes
		/// size a single page. Other modes fit the model's whole Columns × Rows grid, plus half a
		/// cell of horizontal room and the bottom margin, into the display less a fixed 15-pixel
		/// scrollbar allowance. The result is clamped to 0.1 through 8.
		/// </summary>
		private void CalculateZoom(int  columns, int rows)
		{
			if (columns == 0 || rows == 0)
				return;
			if (_model.ViewType == ViewType.SinglePage || _model.ZoomMode == ZoomMode.Free)
				return;
			
			if (_model.ZoomMode == ZoomMode.FitPage || _model.ZoomMode == ZoomMode.FitWidth)
			{
				RecalcZoomSinglePageWise();
				return;
			}
			if (_model.MaxPageSize.Equals(GrapeCity.Viewer.Common.Size.Empty))
				return;
			var r = GraphicsPageView.ScreenResolution;
			SizeF vPageSize = _model.MaxPageSize.Scale(r.X, r.Y).ToSystem();
			vPageSize = new SizeF(vPageSize.Width + _model.Margin.Horizontal, vPageSize.Height + _model.Margin.Vertical);
			// Make some free space to the left and right of the pages 
			double pagesWidth = vPageSize.Width * _model.Columns + vPageSize.Width / 2.0f;

			//bottom margin
			double pagesHeight = vPageSize.Height * _model.Rows + _model.Margin.Bottom;

			var scrollSytemBarSize = new System.Drawing.Size(15, 15);
			double zoomX = (DisplayRectangle.Width -_model.Margin.Left-_model.Margin.Right - scrollSytemBarSize.Width)/ pagesWidth;
			double zoomY = (DisplayRectangle.Height - _model.Margin.Top-_model.Margin.Bottom - scrollSytemBarSize.Height)/ pagesHeight;
			double zoom = Math.Min(zoomX, zoomY);
			zoom = Math.Max(zoom, 0.1);
			zoom = Math.Min(zoom, 8);
			_model.Zoom = zoom;
		}

		/// <summary>
		/// Only a MultiPage view with a non-Free zoom refits on resize, since its zoom depends on
		/// the display size.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (_model.ViewType == ViewType.MultiPage && _model.ZoomMode != ZoomMode.Free)
				CalculateZoom(_model.Columns, _model.Rows);
		}

		protected override void ResetMouseCursor()
		{
			Cursor = GetModeCursor(_model.MouseMode);
		}

		internal override MouseMode MouseMode
		{
			get
			{
				return _model.MouseMode;
			}
		}

		#region Overrides

		/// <summary>
		/// Painting errors are passed to the model instead of escaping the paint handler.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				OnPaintImpl(e);
			}
			catch (Exception ex)
			{
				_model.HandleError(ex);
			}
		}

		/// <summary>
		/// Whole visible rows are derived from the scroll offset and control height. For example,
		/// with a cell height of 300, scroll Y -650 and height 700, rows 2 through 4 are visible,
		/// so pages from 2×columns up to the smaller of 5×columns and the page count are painted.
		/// The Invoke call updates the visible range, which makes ObservePageChanges follow the new
		/// pages.
		/// </summary>
		private void OnPaintImpl(PaintEventArgs e)
		{
			if (!Visible || _model.ShowWaitMessage)
				return;
			if (_model.HasError)
				return;
			int firstVisibleRowIndex = (int)(-ScrollPosition.Y / InternalPageSize.Height);
			int lastVisibleRowIndex = (int)((-ScrollPosition.Y + Bounds.Height) / InternalPageSize.Height);
			firstVisibleRowIndex = Math.Max(0, firstVisibleRowIndex);
			lastVisibleRowIndex = Math.Max(0, lastVisibleRowIndex);
			int firstVisiblePageIndex = firstVisibleRowIndex * _columnsCount;
			int lastVisiblePageIndex = Math.Min((lastVisibleRowIndex + 1) * _columnsCount, _model.Pages.Count);
			Invoke((MethodInvoker)(() =>
				{
					int count = lastVisiblePageIndex - firstVisiblePageIndex;
					_visiblePageRange.Value = count <= 0
												? Range.Empty
												: new Range(firstVisiblePageIndex, count);
				}));
			for (int index = firstVisiblePageIndex; index < lastVisiblePageIndex; index++)
			{
				RectangleF imageRect = GetCenteredImage(index);
				imageRect.Offset(ScrollPosition);

				float zoom = (float)_model.Zoom;
				var state = e.Graphics.Save();
				// Scales by the zoom and moves the origin to the page's control position, so
				// RenderPage draws in unzoomed page pixels.
				var matrix = new Matrix(zoom, 0, 0, zoom, imageRect.X, imageRect.Y);
				e.Graphics.Transform = matrix;
				RenderPage(index, e.Graphics);
				e.Graphics.Restore(state);
			}

			// An inactive view is overlaid with the grayed color across the repaint area.
			if (!_model.IsActive)
			{
				using (Brush brush = new SolidBrush(_model.GrayedAreaColor.ToSystem()))
				{
					e.Graphics.FillRectangle(brush, e.ClipRectangle);
				}
			}
			UpdateSnapshotRectangle(e.Graphics);
		}

		/// <summary>
		/// Returns page-local unzoomed pixel coordinates, rounded up. A point in a cell margin
		/// outside the centered image can give coordinates below zero or past the page edge.
		/// </summary>
		public override HitTestInfo HitTest(int x, int y)
		{
			int pageIndex = IndexFromPoint(x, y);
			if (pageIndex < 0)
				return HitTestInfo.Empty;
			RectangleF imageRect = GetCenteredImage(pageIndex);
			imageRect.Offset(ScrollPosition);
			float zoom = (float)_model.Zoom;
			float x1 = (x - imageRect.X) / zoom;
			float y1 = (y - imageRect.Y) / zoom;
			return new HitTestInfo(pageIndex, Point.Ceiling(new PointF(x1, y1)));
		}
		#endregion

		#region Testing
		/// <summary>
		/// Paints straight onto the window's device context with an empty clip rectangle.
		/// </summary>
		internal void TestPaint()
		{
			OnPaint(new PaintEventArgs(Graphics.FromHwnd(Handle), Rectangle.Empty));
		}

		#endregion Testing
	}
}
