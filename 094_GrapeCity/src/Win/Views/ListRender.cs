/*
 * Draws a list held in a ListData through a skin chosen by FlatStyle and the current visual-style
 * state, and converts points between three spaces: the view, the view port (the work area below
 * the header) and the scrolled logic content. The private _viewPort rectangle is the shared scroll
 * state: its location is the scroll offset in logic coordinates and its size is the control size
 * minus the visible header height; every change to it recomputes the last top item, raises
 * LogicViewPortChanged and repaints. Assigning ListData subscribes to the list's logic-size
 * changes and its header pane changes, which adjust the view port height and invalidate the cached
 * logic size. Through IScrollable it reports a logic height stretched or trimmed so the last items
 * can be scrolled to the top. Scroll requests made while ListData.AllowLayout is false are stored
 * and replayed later by ScrollToCachedItem.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.MVC;
using static GrapeCity.Win.Views.MVC.Sandbox;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
using View = GrapeCity.Win.Views.MVC.View;

namespace GrapeCity.Win.Views
{
	internal partial class ListRender : View, IScrollable
	{
		/// <summary>
		/// Changing this rebuilds _listSkin, so a skin assigned through the ListSkin setter is
		/// replaced.
		/// </summary>
		private FlatStyle _flatStyle = FlatStyle.Standard;
		/// <summary>
		/// When set, the ListSkin getter returns this skin instead of the default one.
		/// </summary>
		private ListSkin _customListSkin;
        private ListSkin _listSkin;
        private List<int> _displayItemList = new List<int>();
		private bool _enabled = true;
		private bool _showLastItemEntirely = true;
		/// <summary>
		/// Smallest item index from which all remaining items fit in the view port height;
		/// recomputed on every view port change, -1 when even the last item is taller.
		/// </summary>
		private int _lastVisibleTopItemIndex = -1;
		/// <summary>
		/// Pending scroll requests saved while ListData.AllowLayout is false; -1 means none is
		/// pending.
		/// </summary>
		private int _scrollToItemCachedIndex = -1;
		private int _scrollToTopCachedIndex = -1;
		/// <summary>
		/// Location is the scroll offset in logic coordinates; size is the visible area below the
		/// header.
		/// </summary>
		private Rectangle _viewPort;
		/// <summary>
		/// A width of -1 marks the cached logic size as stale; it is reset when the list changes,
		/// when the view port size changes, or when the list reports a new logic size.
		/// </summary>
		private Size _logicSize = new Size(-1, -1);
		private bool _useWaitCursor;
		internal ListData InnerListData;

		public ListSkin CustomListSkin
		{
			get
			{
				return _customListSkin;
			}
			set
			{
				if (CustomListSkin != value)
				{
					_customListSkin = value;

					if (_customListSkin != null)
					{
						// Gives the skin a back-reference so it can reach this render while
						// painting.
						_customListSkin.ListRender = this;
					}
				}
			}
		}

		public ListSkin ListSkin
		{
			get
			{
				if (CustomListSkin != null)
					return CustomListSkin;

				// The default skin is built lazily on first read, after a Context may exist, since
				// GetListSkin checks the sandbox context for Standard style.
				if (_listSkin == null)
				{
					_listSkin = GetListSkin();
				}

				return _listSkin;
			}
			set
			{
				if (_listSkin != value)
				{
					_listSkin = value;

					if (_listSkin != null)
					{
						_listSkin.ListRender = this;
					}
				}
			}
		}

		public FlatStyle FlatStyle
		{
			get
			{
				return _flatStyle;
			}
			set
			{
				if (FlatStyle != value)
				{
					_flatStyle = value;
					_listSkin = GetListSkin();
				}
			}
		}

		public override INotifyObject Module
		{
			get
			{
				return base.Module;
			}
			set
			{
				// Only ListData modules are accepted; assigning any other module type leaves
				// base.Module unchanged.
				if (!ReferenceEquals(value, base.Module) && value is ListData)
				{
					ListData = value as ListData;
				}
			}
		}

		public ListData ListData
		{
			get { return InnerListData; }
			set
			{
				if (!ReferenceEquals(base.Module, value))
				{
					_logicSize = new Size(-1, -1);

					// ListData still returns the old list here, so handlers are removed from it
					// before the swap and the old list no longer drives this view.
					if (ListData != null)
					{
						ListData.LogicSizeChanged -= Module_LogicSizeChanged;
						((INotifyObject)ListData.ListHeaderPane).ObjectChanged -= ListHeaderPane_ModuleChanged;
					}

					base.Module = value;
					InnerListData = value;

					if (ListData != null)
					{
						ListData.LogicSizeChanged += Module_LogicSizeChanged;
						((INotifyObject)ListData.ListHeaderPane).ObjectChanged += ListHeaderPane_ModuleChanged;
					}
				}
			}
		}

		public override Size Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				if (base.Size != value)
				{
					base.Size = value;
					// ListData must be set before Size is assigned, because its header pane is
					// read without a null check.
					var header = ListData.ListHeaderPane;
					if (header.Visible)
					{
						// The view port excludes the header; for example a height of 200 with a
						// 24-pixel header gives 176, clamped at 0.
						value.Height -= header.GetDisplayHeight();

						if (value.Height < 0)
						{
							value.Height = 0;
						}
					}
					// The current scroll location is kept; only the visible size changes.
					ViewPort = new Rectangle(_viewPort.Location, value);
				}
			}
		}

		public Rectangle ViewPort
		{
			get
			{
				return _viewPort;
			}
			set
			{
				if (!_viewPort.Equals(value))
				{
					// Only a size change invalidates the logic size, because AdjustLogicHeight
					// depends on the view port height; pure scrolling keeps the cache.
					if (_viewPort.Height != value.Height || _viewPort.Width != value.Width)
					{
						_logicSize = new Size(-1, -1);
					}

					_viewPort = value;
					_lastVisibleTopItemIndex = GetLastVisibleTopItemIndex();

					if (LogicViewPortChanged != null)
						LogicViewPortChanged(this, EventArgs.Empty);

					// Context is used directly here, unlike Refresh, so a Context must exist when
					// the view port changes.
					Context.Refresh();
				}
			}
		}


		public virtual Rectangle WorkArea
		{
			get
			{
				//workarea is the rectangle whitch remove the columnheaderpane from viewpane
				if (ListData != null && ListData.ListHeaderPane.Visible)
				{
					// The work area starts below the header and takes the view port size; with a
					// 30-pixel header and Location (0,0), it starts at (0,30).
					var location = Location;
					location.Offset(0, ListData.ListHeaderPane.GetDisplayHeight());
					return new Rectangle(location, _viewPort.Size);
				}

				return new Rectangle(Location, Size);
			}
		}

		public bool Capture
		{
			get
			{
				if (Context != null)
				{
					return Context.Capture;
				}

				// Reading Capture needs a Context, while setting it without one is silently
				// ignored.
				throw new Exception("This listView no Context!");
			}
			set
			{
				if (Context != null)
				{
					Context.Capture = value;
				}
			}
		}

		public List<int> DisplayItemList
		{
			get
			{
				return _displayItemList;
			}
		}

		public int LeftColumnIndex
		{
			get
			{
				// The view port X is the logic coordinate of the left edge, so this finds the
				// column under it; -1 when none is there.
				return PointToColumnHeader(new Point(ViewPort.X, 0));
			}
		}

		public int TopIndex
		{
			get
			{
				if (Module == null)
				{
					return -1;
				}

				// The view port origin converted to logic coordinates is the view port location
				// itself, so this hit-tests the item at the top edge; -1 when a gap is there.
				return PointToItem(ViewPortToLogicView(new Point(0, 0)));
			}
		}

		public int LastVisibleTopItemIndex
		{
			get { return _lastVisibleTopItemIndex; }
		}

		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					Refresh();
				}
			}
		}

		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if (base.Visible != value)
				{
					base.Visible = value;
					Refresh();
				}
			}
		}

		public bool UseWaitCursor
		{
			get
			{
				return _useWaitCursor;
			}
			set
			{
				if (_useWaitCursor != value)
				{
					_useWaitCursor = value;
				}
			}
		}

		public bool ShowLastItemEntirely
		{
			get { return _showLastItemEntirely; }
			set { _showLastItemEntirely = value; }
		}

		#region event
		public event EventHandler LogicSizeChanged;
		public event EventHandler LogicViewPortChanged;

		private void ListHeaderPane_ModuleChanged(object sender, ObjectChangedEventArgs e)
		{
			var header = sender as ListHeaderPane;
			var dirtyParts = e.DirtyParts as string;

			if (header != null && !string.IsNullOrEmpty(dirtyParts))
			{
				// StartsWith is used, so any dirty-part name beginning with one of these words
				// triggers the height update.
				if (dirtyParts.StartsWith("Font") || dirtyParts.StartsWith("Height") ||
					dirtyParts.StartsWith("AutoHeight") || dirtyParts.StartsWith("Visible"))
				{
					var viewPort = _viewPort;

					if (header.Visible)
					{
						viewPort.Height = Size.Height - header.GetDisplayHeight();
					}
					else
					{
						viewPort.Height = Size.Height;
					}

					if (viewPort.Height < 0)
					{
						viewPort.Height = 0;
					}
					// Assigning through ViewPort invalidates the logic size when the height
					// changed, raises LogicViewPortChanged and repaints.
					ViewPort = viewPort;
				}
			}
		}

		private void Module_LogicSizeChanged(object sender, EventArgs e)
		{
			// The cache is cleared before the event is forwarded, so listeners reading LogicSize
			// get a freshly computed value.
			_logicSize = new Size(-1, -1);

			if (LogicSizeChanged != null)
			{
				LogicSizeChanged(sender, e);
			}

			Refresh();
		}
		#endregion

		#region reader

		public void Refresh()
		{
			if (Context != null)
				Context.Refresh();
		}

		protected override void OnPaint(List<INotifyObject> modules, PaintEventArgs e)
		{
			// Painting is skipped when there is no list or the list reports nothing to update;
			// otherwise the base view paints first and the skin draws on top with GDI+.
			if (ListData == null || (ListData != null && !ListData.IsNeedUpdate))
			{
				return;
			}
			base.OnPaint(modules, e);

			ListSkin.OnPaint(modules, e.Context.GdiplusGraphics);
		}
		#endregion

		#region action


		/// <summary>
		/// Flat and Popup have their own skins; Standard asks the sandbox theme and uses
		/// ClassicListSkin unless that theme is a SystemTheme; without a sandbox context, System
		/// and any other style use the base ListSkin.
		/// </summary>
		public ListSkin GetListSkin()
		{
			switch (FlatStyle)
			{
				case FlatStyle.Flat:
					return new FlatListSkin(this);
				case FlatStyle.Standard:
					var context = Context as SandboxContext;
					if (context != null && context.SandBox != null)
					{
						var theme = GetUITheme().CreateTheme(context.SandBox);
						if (theme is SystemTheme)
							return new ListSkin(this);
						else
							return new ClassicListSkin(this);
					}
					return new ListSkin(this);
				case FlatStyle.Popup:
					return new PopupListSkin(this);
				case FlatStyle.System:
					return new ListSkin(this);
				default:
					return new ListSkin(this);
			}
		}

		private UITheme GetUITheme()
		{
			switch (FlatStyle)
			{
				case FlatStyle.Flat:
					return new FlatUITheme();
				case FlatStyle.Popup:
					return new PopupUITheme();
				case FlatStyle.Standard:
					// Standard style maps to the system theme only while visual styles render and
					// at least the client area is enabled; otherwise the classic standard theme is
					// used.
					if (Application.RenderWithVisualStyles && (Application.VisualStyleState == System.Windows.Forms.VisualStyles.VisualStyleState.ClientAndNonClientAreasEnabled || Application.VisualStyleState == System.Windows.Forms.VisualStyles.VisualStyleState.ClientAreaEnabled))
					{
						return new SystemUITheme();
					}
					return new StandardUITheme();
				case FlatStyle.System:
					return new SystemUITheme();
				default:
					return new SystemUITheme();
			}
		}
		#endregion

		#region convert
		/// <summary>
		/// Subtracts the scroll offset; with the view port at (0,120), the logic point (10,150)
		/// becomes (10,30).
		/// </summary>
		public Point LogicViewToViewPort(Point pLogic)
		{
			Point pView = ViewPort.Location;

			pLogic.Offset(-pView.X, -pView.Y);

			return pLogic;
		}

		public Point ViewPortToLogicView(Point pViewPort)
		{
			Point pView = ViewPort.Location;

			pViewPort.Offset(pView);

			return pViewPort;
		}

		/// <summary>
		/// WorkArea.Location includes the header height, so view port point (0,0) maps to the first
		/// pixel below the header.
		/// </summary>
		public Point ViewToViewPort(Point pView)
		{
			Point nPos = WorkArea.Location;
			pView.Offset(-nPos.X, -nPos.Y);
			return pView;
		}

		public Point ViewPortToView(Point pViewPort)
		{
			Point nPos = WorkArea.Location;
			pViewPort.Offset(nPos.X, nPos.Y);
			return pViewPort;
		}

		public Point LogicViewToView(Point pLogic)
		{
			Point pView = pLogic;
			pView.Offset(-ViewPort.Location.X, -ViewPort.Location.Y);
			pView.Offset(-Location.X, -Location.Y);
			return pView;
		}

		public Point ViewToLogicView(Point pView)
		{
			Point pLogic = pView;
			pLogic.Offset(ViewPort.Location);
			pLogic.Offset(Location);
			return pLogic;
		}

		/// <summary>
		/// Screen conversions are delegated to the Context and need one to exist.
		/// </summary>
		public Point ScreenToView(Point pScreen)
		{
			return Context.ScreenToView(pScreen);
		}

		public Point ViewToScreen(Point pView)
		{
			return Context.ViewtoScreen(pView);
		}
		#endregion

		#region point
		/// <summary>
		/// Takes a point in logic coordinates and returns the first visible item whose half-open
		/// span [top, bottom) contains its Y, or -1; ListData must be set, since Items and
		/// IsBinding are read before the null check.
		/// </summary>
		public int PointToItem(Point p)
		{
			var pView = p;
			var list = ListData;
			var items = list.Items;
			var isBinding = list.IsBinding;

			if (list != null)
			{
				int itemCount = items.Count;
				#region binding mode
				if (isBinding)
				{
					int nItemX;
					int nItemHeight = -1;
					int nItemY = -1;
					int nUseHeight;

					// In binding mode positions come from the cached Y coordinates and heights;
					// nItemX holds the bottom, so an item at Y 40 with display height 20 covers 40
					// to 59.
					var heightCollection = list.BindingData.ItemHeightCollection;
					var yCollection = list.BindingData.ItemYCoordinates;

					for (int iRow = 0; iRow < itemCount; iRow++)
					{
						ListItem item = items.GetExistedListItem(iRow);
						nItemY = yCollection[iRow];

						nItemHeight = heightCollection[iRow];

						nUseHeight = list.CalculateDisplayLength(nItemHeight);
						nItemX = nItemY + nUseHeight;

						if (item.ActualVisible && pView.Y >= nItemY && pView.Y < nItemX)
						{
							return iRow;
						}
					}
				}
				#endregion
				else
				{
					for (var iRow = 0; iRow < itemCount; iRow++)
					{
						ListItem item = items.GetExistedListItem(iRow);
						if (item.ActualVisible)
						{
							// Outside binding mode each item's own Bounds are used.
							Rectangle rect = item.Bounds;
							if (pView.Y >= rect.Y && pView.Y < rect.Bottom)
								return iRow;
						}
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Takes a logic X and returns the first visible column whose header spans it, or -1.
		/// </summary>
		public int PointToColumnHeader(Point p)
		{
			var pView = p;

			if (ListData != null)
			{
				var columns = ListData.Columns;
				int itemCount = columns.Count;

				for (int iCols = 0; iCols < itemCount; iCols++)
				{
					ListColumn column = columns[iCols];
					if (column.Visible && pView.X >= column.Header.Bounds.X
						&& pView.X < column.Header.Bounds.Right)
					{
						return iCols;
					}
				}
			}
			return -1;
		}
		#endregion

		#region viewport
		/// <summary>
		/// A cached item request is replayed before a cached top request, and the top request stays
		/// pending until a later call; call this once layout is allowed, since the cache is cleared
		/// even if the replay stored it again.
		/// </summary>
		public void ScrollToCachedItem()
		{
			if (_scrollToItemCachedIndex >= 0)
			{
				ScrollToItem(_scrollToItemCachedIndex);
				_scrollToItemCachedIndex = -1;

				return;
			}

			if (_scrollToTopCachedIndex >= 0)
			{
				ScrollToTop(_scrollToTopCachedIndex);
				_scrollToTopCachedIndex = -1;
			}
		}

		public void ClearScrollToCache()
		{
			_scrollToTopCachedIndex = -1;
			_scrollToItemCachedIndex = -1;
		}

		/// <summary>
		/// Scrolls vertically by the least amount that brings the item into view; ListData must be
		/// set because AllowLayout is read first, and an empty view port or out-of-range index does
		/// nothing.
		/// </summary>
		public void ScrollToItem(int index)
		{
			if (!ListData.AllowLayout)
			{
				_scrollToItemCachedIndex = index;
				return;
			}

			var viewPort = _viewPort;
			if (viewPort.Width <= 0 || viewPort.Height <= 0)
			{
				return;
			}

			if (ListData == null)
			{
				return;
			}

			if (index < 0 || index >= ListData.Items.Count)
			{
				return;
			}

			Rectangle destRect = viewPort;
			Rectangle itemRect = ListData.Items[index].Bounds;

			int destWidth = (itemRect.Width > destRect.Width)
				? destRect.Width : itemRect.Width;
			int destHeight = (itemRect.Height > destRect.Height)
				? destRect.Height : itemRect.Height;

			// The item rectangle is clipped to the view port size and placed at the view port X,
			// so only vertical position decides visibility.
			Rectangle activeItemRect = new Rectangle(
				destRect.X, itemRect.Y, destWidth, destHeight);

			if (destRect.Contains(activeItemRect))
			{
				return;
			}

			if (activeItemRect.Height > destRect.Height)
			{
				ScrollToTop(index);

				return;
			}

			int topScrollIndex = TopIndex;

			if (TopIndex < 0)
			{
				topScrollIndex = 0;
			}

			// A positive difference means the item lies below the view port; otherwise it lies
			// above and is aligned to the top.
			int diffHeight = activeItemRect.Bottom - destRect.Bottom;

			if (diffHeight > 0)
			{
				int diff = 0;
				var items = ListData.Items;
				int itemCount = items.Count;

				// Steps the view port top to each following visible item's top until the target
				// fits; with 30-pixel items, a 100-pixel view port at 0 and target Y 120, it stops
				// at item 2 and scrolls to 60.
				for (int i = topScrollIndex; i < itemCount; i++)
				{
					ListItem item = items[i];
					if (!item.ActualVisible)
					{
						continue;
					}

					if (i == itemCount - 1)
					{
						diff = item.Bounds.Top - destRect.Top;
					}
					else
					{
						diff = item.Bounds.Top - destRect.Top;
					}

					destRect.Offset(0, diff);

					if (destRect.Contains(activeItemRect))
					{
						break;
					}
				}
			}
			else
			{
				ScrollToTop(index);

				return;
			}

			// Only the vertical position changes; X and size are kept.
			ViewPort = new Rectangle(
				viewPort.X,
				destRect.Y,
				ViewPort.Width,
				ViewPort.Height);
		}

		/// <summary>
		/// Puts the item's top at the view port top; ListData must be set, and out-of-range indexes
		/// are ignored.
		/// </summary>
		public void ScrollToTop(int index)
		{
			if (!ListData.AllowLayout)
			{
				_scrollToTopCachedIndex = index;
				return;
			}

			if (index >= 0 && index < ListData.Items.Count)
			{
				int nPosition = -1;

				if (ListData.IsBinding)
				{
					// Binding mode reads the cached Y coordinate instead of the item's bounds.
					nPosition = ListData.BindingData.ItemYCoordinates[index];
				}
				else
				{
					nPosition = ListData.Items.GetExistedListItem(index).Bounds.Location.Y;
				}
				ViewPort = new Rectangle(new Point(ViewPort.X, nPosition), ViewPort.Size);
			}
		}
		#endregion

		/// <summary>
		/// Returns the view-coordinate region to repaint for a changed module, clipped to the work
		/// area; Rectangle.Empty for unknown module types or when there is no list.
		/// </summary>
		public override Rectangle GetBorderOfModule(INotifyObject module)
		{
			var rect = Rectangle.Empty;

			if (ListData != null)
			{
				if (module is ListItem)
				{
					rect = ((ListItem)module).Bounds;
					// Clips the part scrolled off to the left, then widens the rectangle to the
					// view port so a row narrower than the view repaints fully.
					if (rect.X < ViewPort.X)
					{
						int width = ViewPort.X - rect.X;
						rect.Offset(width, 0);
						rect.Width -= width;
					}

					if (rect.Width < _viewPort.Width)
					{
						//the rect will exceed viewport width if the logic width
						//is smaller than viewport's
						rect.Width = _viewPort.Width;
					}

					//canvas coordinates
					Point nCanvasPoint = LogicViewToViewPort(rect.Location);
					nCanvasPoint = ViewPortToView(nCanvasPoint);

					rect.Location = nCanvasPoint;

					// Clips parts that are under the header or past the right edge of the work
					// area.
					if (rect.Y < WorkArea.Y)
					{
						int height = WorkArea.Y - rect.Y;
						rect.Offset(0, height);
						rect.Height -= height;
					}

					if (rect.Right > WorkArea.Right)
					{
						rect.Width = rect.Width - (rect.Right - WorkArea.Right);
					}
				}
				else if (module is ListHeader)
				{
					var header = (module as ListHeader);

					//except cornerheader the headers below the listview
					if (header.Attached && header.Column == null)
					{
						// The corner header repaints the whole header strip; its height is
						// WorkArea.Top, the header's bottom edge in view coordinates.
						rect = new Rectangle(Location, new Size(WorkArea.Width, WorkArea.Top));
					}
					else
					{
						rect = ((ListHeader)module).Bounds;

						// Column headers move only with horizontal scrolling.
						rect.Offset(-ViewPort.X, 0);

						if (rect.Right > WorkArea.Right)
						{
							rect.Width = rect.Width - (rect.Right - WorkArea.Right);
						}
					}

				}
				else if (module is ListData)
				{
					//return the whole listview
					return new Rectangle(Location, Size);
				}
				else if (module is ListColumnCollection)
				{
					return new Rectangle(Location, Size);
				}
				else if (module is ListHeaderPane)
				{
					return new Rectangle(Location, new Size(WorkArea.Width, WorkArea.Top));
				}
				else if (module is DefaultListColumn || module is DefaultSubItem)
				{
					return new Rectangle(Location, Size);
				}
				else if (module is SubItem)
				{
					var subItem = module as SubItem;

					rect = subItem.Bounds;

					//canvas coordinates
					Point nCanvasPoint = LogicViewToViewPort(rect.Location);
					nCanvasPoint = ViewPortToView(nCanvasPoint);
					// Sub-item rectangles end up relative to Location rather than in plain view
					// coordinates.
					nCanvasPoint.Offset(-Location.X, -Location.Y);

					rect.Location = nCanvasPoint;
				}
				else if (module is ItemStyle)
				{
					return new Rectangle(Location, Size);
				}
				else if (module is ItemTemplate)
				{
					return new Rectangle(Location, Size);
				}
				else if (module is ListItemCollection)
				{
					return new Rectangle(Location, Size);
				}
			}
			return rect;
		}

		Size IScrollable.LogicSize
		{
			get
			{
				Size size;

				// A width of -1 means the cache is stale. The first call after invalidation fills
				// the cache and returns the computed size. Without a list it returns Size.Empty.
				if (_logicSize.Width < 0)
				{
					if (ListData != null)
					{
						//get the logic size of list which exceed the viewport's height
						_logicSize = GetActualLogicSize();
						return _logicSize;
					}

					return Size.Empty;
				}
				else
				{
					size = _logicSize;
				}
				return size;
			}
		}

		Rectangle IScrollable.LogicViewPort
		{
			get
			{
				return _viewPort;
			}
			set
			{
				ViewPort = value;
			}
		}

		int IScrollable.VerticalLargeChange
		{
			get
			{
				// One page is the view port height, falling back to the whole control height and
				// then to 0 when both are empty.
				int height = _viewPort.Height;

				if (height > 0)
				{
					return _viewPort.Height;
				}
				else if (Size.Height > 0)
				{
					return Size.Height;
				}
				return 0;
			}
		}

		/// <summary>One line of the list's font: the step of the arrow keys, the wheel and drag rolling.</summary>
		int IScrollable.VerticalSmallChange
		{
			get
			{
				return new MeasuredFontHeightCache(ListData.Font).FontHeightInPixel;
			}
		}

		/// <summary>
		/// One horizontal page is the view port width; one small step is the average character
		/// width of the list font.
		/// </summary>
		int IScrollable.HorizonalLargeChange
		{
			get
			{
				return _viewPort.Width;
			}
		}

		int IScrollable.HorizonalSmallChange
		{
			get
			{
				var dic = new Views.Drawing.FontAveCharWidthCache(ListData.Font);

				return dic.FontAveCharWidth;
			}
		}

		int IScrollable.MouseWheelChange
		{
			get
			{
				// For example, 3 wheel lines with a 15-pixel font height give 45 pixels.
				return SystemInformation.MouseWheelScrollLines * ((IScrollable)this).VerticalSmallChange;
			}
		}

		private Size GetActualLogicSize()
		{
			var list = ListData;

			if (ListData == null)
			{
				return Size.Empty;
			}
			var lSize = list.LogicSize;
			int viewPortHeight = _viewPort.Height;
			int listHeight = lSize.Height;

			// When everything fits in the view port, the raw size is used without adjustment.
			if (listHeight <= viewPortHeight)
			{
				return lSize;
			}

			return new Size(lSize.Width, AdjustLogicHeight(viewPortHeight, listHeight));
		}

		/// <summary>
		/// Walks items from the last one upward, summing display heights until the view port is
		/// filled. An exact fit keeps the height. If the last item alone is taller, the height
		/// shrinks by the overflow: a 130-pixel last item, a 100-pixel view port and a height of
		/// 500 give 470. Otherwise the height grows so the last item that fits can reach the top:
		/// ten 30-pixel items in a 100-pixel view port give 300 + (100 - 90) = 310.
		/// </summary>
		private int AdjustLogicHeight(int viewPortHeight, int actualHeight)
		{
			var list = ListData;
			var items = list.Items;
			var iCoordinates = list.BindingData.ItemHeightCollection;
			bool isLastVisibleVisue = true;
			int lastVisibleTopIndex = -1;

			int totalHeight = 0;
			int height = 0;

			ListItem item = null;

			for (int i = items.Count - 1; i >= 0; i--)
			{
				item = items.GetExistedListItem(i);

				#region get item height
				// In binding mode hidden items are not skipped, and when i is out of range the
				// previous height is reused.
				if (list.IsBinding)
				{
					if (i > -1 && i < iCoordinates.Count)
					{
						height = list.CalculateDisplayLength(iCoordinates[i]);
					}
				}
				else
				{
					if (!item.ActualVisible)
					{
						continue;
					}

					int displayHeight = item.GetDisplayHeight();

					if (displayHeight <= 0)
					{
						continue;
					}
					height = displayHeight;
				}
				#endregion
				
				//tag the bottom item wheather it has been the last topitem
				if (lastVisibleTopIndex == -1)
				{
					isLastVisibleVisue = true;
				}
				else
				{
					isLastVisibleVisue = false;
				}


				totalHeight += height;

				if (totalHeight == viewPortHeight)
				{
					return actualHeight;
				}
				else if (totalHeight > viewPortHeight)
				{
					if (isLastVisibleVisue)
					{
						//if item.Y + height > viewPortHeight then adjust the actual ListHeight
						actualHeight -= (totalHeight - viewPortHeight);
						return actualHeight;
					}
					else
					{
						return (actualHeight + (viewPortHeight - (totalHeight - height)));
					}
				}

				lastVisibleTopIndex = i;
			}

			return actualHeight;
		}

		/// <summary>
		/// Uses the same backward walk as AdjustLogicHeight; ten 30-pixel items in a 100-pixel view
		/// port give 7, and -1 when the last item alone is taller. ListData must be set, as this
		/// runs on every view port change.
		/// </summary>
		private int GetLastVisibleTopItemIndex()
		{
			var list = ListData;
			var items = list.Items;
			var iCoordinates = list.BindingData.ItemHeightCollection;
			int totalHeight = 0;
			int lastItemIndex = -1;
			var destRect = _viewPort;

			int height = 0;

			ListItem item = null;

			for (int i = items.Count - 1; i >= 0; i--)
			{
				item = items.GetExistedListItem(i);
				#region item.GetHeight

				if (list.IsBinding)
				{
					if (i > -1 && i < iCoordinates.Count)
					{
						height = list.CalculateDisplayLength(iCoordinates[i]);
					}
				}
				else
				{
					if (!item.ActualVisible)
					{
						continue;
					}

					int displayHeight = item.GetDisplayHeight();

					if (displayHeight <= 0)
					{
						continue;
					}
					height = displayHeight;
				}
				#endregion

				totalHeight += height;

				if (totalHeight > destRect.Height)
				{
					return lastItemIndex;
				}

				lastItemIndex = i;
			}

			return lastItemIndex;
		}

		protected override void Module_ModuleChanged(object sender, ObjectChangedEventArgs e)
		{
			base.Module_ModuleChanged(sender, e);

			var dirty = e.DirtyParts as string;

			if ((sender is ListData) && string.Equals("Font", dirty))
			{
				var header = ListData.ListHeaderPane;

				// Only a visible, auto-height header with no font of its own follows the list
				// font, so only then does the view port height need recomputing.
				if (!header.Visible || header.ShouldSerializeFont() || !header.AutoHeight)
					return;

				var viewPort = _viewPort;
				viewPort.Height = Size.Height - header.GetDisplayHeight();

				if (viewPort.Height < 0)
				{
					viewPort.Height = 0;
				}
				ViewPort = viewPort;

				return;
			}

			// A header pane reported as the changed part recomputes the view port height from its
			// visibility and display height, clamped at 0.
			if ((sender is ListData) &&
				e.DirtyParts is ListHeaderPane)
			{
				var viewPort = _viewPort;

				var pane = e.DirtyParts as ListHeaderPane;

				if (pane.Visible)
				{
					viewPort.Height = Size.Height - (e.DirtyParts as ListHeaderPane).GetDisplayHeight();
				}
				else
				{
					viewPort.Height = Size.Height;
				}

				if (viewPort.Height < 0)
				{
					viewPort.Height = 0;
				}

				ViewPort = viewPort;
			}
		}
	}
}
