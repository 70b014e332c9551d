using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Size = System.Windows.Size;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage
{
    [DesignTimeVisible(false)]
    public class VirtualViewsControl : Panel, IScrollInfo, IDisposable
    {
        /// <summary>
        /// The pool never grows past this many item views; ExpandPool throws instead of exceeding
        /// it, so a layout needing more visible pages than this fails rather than degrading.
        /// </summary>
        private const int MaxPoolSize = 200;
        private const double Epsilon = 0.000001;
        private const int MaxRowCount = 10;
        private const int MaxColumnCount = 10;

        #region Dependency Properties
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register(
                nameof(ItemTemplate), 
                typeof(ControlTemplate), 
                typeof(VirtualViewsControl), 
                new PropertyMetadata(ItemTemplateChanged));

        public static readonly DependencyProperty ColumnCountProperty =
            DependencyProperty.Register(
                nameof(ColumnCount), 
                typeof(int), 
                typeof(VirtualViewsControl), 
                new PropertyMetadata(3, ColumnCountChangedCallback));

        public static readonly DependencyProperty RowCountProperty =
            DependencyProperty.Register(nameof(RowCount), 
                typeof(int), 
                typeof(VirtualViewsControl), 
                new PropertyMetadata(2, RowCountChangedCallback));

        public static readonly DependencyProperty ItemSizeProperty =
            DependencyProperty.Register(
                nameof(ItemSize),
                typeof(Size),
                typeof(VirtualViewsControl),
                new PropertyMetadata(Size.Empty, ItemSizeChangedCallback));
        
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register(
                nameof(Zoom),
                typeof(double),
                typeof(VirtualViewsControl),
                new PropertyMetadata(1d, ZoomChangedCallback));

        public static readonly DependencyProperty VerticalPaddingProperty =
            DependencyProperty.Register(
                nameof(VerticalPadding),
                typeof(double),
                typeof(VirtualViewsControl),
                new PropertyMetadata(0.0, VerticalPaddingCallback));

        public static readonly DependencyProperty HorizontalPaddingProperty =
            DependencyProperty.Register(
                nameof(HorizontalPadding),
                typeof(double),
                typeof(VirtualViewsControl), 
                new PropertyMetadata(0.0, HorizontalPaddingCallback));

        public static readonly DependencyProperty CalculatedZoomProperty = 
            DependencyProperty.Register(
                nameof(CalculatedZoom),
                typeof(double), 
                typeof(VirtualViewsControl), 
                new PropertyMetadata(1.0));

        public static readonly DependencyProperty ContinuousModeProperty =
            DependencyProperty.Register(
                nameof(ContinuousMode),
                typeof(bool), 
                typeof(VirtualViewsControl), 
                new PropertyMetadata(false, ContinuousModeChangedCallback));

        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register(
                nameof(SelectedIndex),
                typeof(int), 
                typeof(VirtualViewsControl), 
                new PropertyMetadata(-1, SelectedIndexChangedCallback));

        public static readonly DependencyProperty PagesProperty =
            DependencyProperty.Register(
                nameof(Pages),
                typeof(ObservableCollection<IPageModel>), 
                typeof(VirtualViewsControl), 
                new PropertyMetadata(null, PagesChangedCallback));
        
        public static readonly DependencyProperty ViewModeProperty =
            DependencyProperty.Register(
                nameof(ViewMode), 
                typeof(ViewMode), 
                typeof(VirtualViewsControl), 
                new PropertyMetadata(ViewMode.ScaleToFit, ViewModeChangedCallback));
        

        private static void ItemTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = (VirtualViewsControl) d;
            // Existing views were built from the old template, so they are disposed and the pool
            // refills from the new one on the next measure.
            self.ClearPool();
            self._itemTemplate = (ControlTemplate)e.NewValue;
            self.UpdateControlView();
        }

        /// <summary>
        /// Gets or sets the template for the individual items.
        /// </summary>
        public ControlTemplate ItemTemplate
        {
            get { return (ControlTemplate) GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the count of columns in which available items should be arranged.
        /// </summary>
        public int ColumnCount
        {
            get { return (int) GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty, value); }
        }

        /// <summary>
        /// Gets or sets the count of rows in which available items should be arranged.
        /// </summary>
        public int RowCount
        {
            get { return (int)GetValue(RowCountProperty); }
            set { SetValue(RowCountProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Width and Height dimentions of the view.
        /// </summary>
        public Size ItemSize
        {
            get { return (Size)GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }
        
        /// <summary>
        /// Gets or sets a value indicating the scaling factor of the current view.
        /// </summary>
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        /// <summary>
        /// Gets or sets the vertical space in pixels that separates items.
        /// </summary>
        public double VerticalPadding
        {
            get { return (double)GetValue(VerticalPaddingProperty); }
            set { SetValue(VerticalPaddingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the horizontal space in pixels that separates items.
        /// </summary>
        public double HorizontalPadding
        {
            get { return (double)GetValue(HorizontalPaddingProperty); }
            set { SetValue(HorizontalPaddingProperty, value); }
        }
        
        /// <summary>
        /// Gets a value indicating the scaling factor actually applied to the view taking into account the requested zoom level, 
        /// actual space that was available for layout and ViewMode.
        /// </summary>
        public double CalculatedZoom
        {
            get { return (double)GetValue(CalculatedZoomProperty); }
            private set { SetValue(CalculatedZoomProperty, value); }
        }

        /// <summary>
        /// Sets or gets the value that defines if items should be arranged in a stationary columns layout
        /// or continuous column.
        /// </summary>
        public bool ContinuousMode
        {
            get { return (bool) GetValue(ContinuousModeProperty); }
            set { SetValue(ContinuousModeProperty, value); }
        }

        private static void ContinuousModeChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var mpview = (VirtualViewsControl)dependencyObject;
            mpview.UpdateControlView();
            // The selected page is scrolled back into view only after layout has settled with the
            // new sizes.
            mpview.InvokeOnLayoutUpdated(() => mpview.ScrollToIndex(mpview.SelectedIndex));
        }

        private static void VerticalPaddingCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var self = (VirtualViewsControl) dependencyObject;
            self.UpdateControlView();
        }

        private static void HorizontalPaddingCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var self = (VirtualViewsControl)dependencyObject;
            self.UpdateControlView();
        }

        private static void ColumnCountChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var self = (VirtualViewsControl)dependencyObject;
            var newValue = (int)args.NewValue;
            if (newValue < 0 || newValue > MaxColumnCount)
                throw new ArgumentOutOfRangeException(args.Property.Name, newValue, "Expected value between 0 and 10");
            self.UpdateControlView();
        }

        private static void RowCountChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var self = (VirtualViewsControl)dependencyObject;
            var newValue = (int)args.NewValue;
            if (newValue < 0 || newValue > MaxRowCount)
                throw new ArgumentOutOfRangeException(args.Property.Name, newValue, "Expected value between 0 and 10");
            self.UpdateControlView();
        }

        private static void ItemSizeChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var self = (VirtualViewsControl)dependencyObject;
            self.UpdateControlView();
        }

        private static void ZoomChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var mpview = (VirtualViewsControl)dependencyObject;
            mpview.UpdateControlView();
            mpview.InvokeOnLayoutUpdated(()=>mpview.ScrollToIndex(mpview.SelectedIndex));
        }

        private static void ViewModeChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var self = (VirtualViewsControl) dependencyObject;
            if (!Enum.IsDefined(typeof(ViewMode), args.NewValue))
                throw new InvalidEnumArgumentException(args.Property.Name, (int)args.NewValue, typeof(ViewMode));
            self.UpdateControlView();
        }

        /// <summary>
        /// Gets or sets the index of the currently selected item.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return (int) GetValue(SelectedIndexProperty);
            }
            set
            {
                SetValue(SelectedIndexProperty, value);
            }
        }

        private static void SelectedIndexChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var self = (VirtualViewsControl) dependencyObject;
            var value = (int) args.NewValue;
            self.ScrollToIndex(value);
            // The forced layout rebuilds _layout and the pool bindings for the new offset, so
            // SelectIndex can then find the view showing that page.
            self.UpdateLayout(); // otherwise self._layout will not be updated.
            self.SelectIndex(value);
        }

        /// <summary>
        /// Only a view currently bound to the page can be marked; a page with no view is marked
        /// later by LayoutItem when it scrolls in.
        /// </summary>
        private void SelectIndex(int index)
        {
            if (index < 0 || index >= KnownPageCount)
                return;
            if (_selectedItem != null && _selectedItem.Index == index)
                return;

            if (_selectedItem != null && _selectedItem.Index != index)
            {
                // InternalSelection keeps this unselect from raising OnItemUnselected, which would
                // reset SelectedIndex to -1.
                _selectedItem.InternalSelection = true;
                _selectedItem.IsSelected = false;
                _selectedItem.InternalSelection = false;
            }

            foreach (var itemView in _uiItemsPool)
            {
                if (itemView.Index != index)
                    continue;
                
                itemView.IsSelected = true;
                break;
            }
        }

        private void OnItemSelected(object sender, EventArgs eventArgs)
        {
            var item = (VirtualViewsControlItem) sender;

            // Selecting a view clears the previous one silently so exactly one view stays
            // selected.
            if (_selectedItem != null && _selectedItem.Index != item.Index)
            {
                _selectedItem.InternalSelection = true;
                _selectedItem.IsSelected = false;
                _selectedItem.InternalSelection = false;
            }

            _selectedItem = item;
            if (SelectedIndex != item.Index)
            {
                SelectedIndex = item.Index;
            }
        }

        private void OnItemUnselected(object sender, EventArgs eventArgs)
        {
            _selectedItem = null;
            SelectedIndex = -1;
        }

        /// <summary>
        /// Scrolls only as far as needed to bring the page's cell into view; it does nothing for an
        /// out-of-range index, before a layout has set the cell size, or without a ScrollOwner.
        /// </summary>
        private void ScrollToIndex(int index)
        {
            if (index < 0 || index >= KnownPageCount)
                return;

            if (_colCount == 0 || (_actualItemSize.Width < Epsilon) || (_actualItemSize.Height < Epsilon))
                return;

            int rowIndex = index / _colCount;
            int columnIndex = index % _colCount;

            var location = new Point(columnIndex * _actualItemSize.Width, rowIndex * _actualItemSize.Height);

            if (ScrollOwner == null) return;

            ScrollHorizontally(location);
            ScrollVertically(location);
        }

        private void ScrollHorizontally(Point location)
        {
            //item is visible horizontally -> return
            if (location.X < HorizontalOffset - Epsilon &&
                 location.X + _actualItemSize.Width > HorizontalOffset + _viewportSize.Width + Epsilon)
                return;

            if (location.X > HorizontalOffset - Epsilon && location.X + _actualItemSize.Width > HorizontalOffset + _viewportSize.Width + Epsilon)
            {
                ScrollOwner.ScrollToHorizontalOffset(Math.Min(location.X, location.X - _viewportSize.Width + _actualItemSize.Width));
            }
            else if (location.X < HorizontalOffset - Epsilon && location.X + _actualItemSize.Width < HorizontalOffset + _viewportSize.Width + Epsilon)
            {
                ScrollOwner.ScrollToHorizontalOffset(Math.Max(location.X, location.X - _viewportSize.Width + _actualItemSize.Width));
            }
            else if (location.X < HorizontalOffset - Epsilon)
            {
                ScrollOwner.ScrollToHorizontalOffset(location.X);
            }
            else if (location.X + _actualItemSize.Width > HorizontalOffset + _viewportSize.Width + Epsilon)
            {
                ScrollOwner.ScrollToHorizontalOffset(location.X - _viewportSize.Width + +_actualItemSize.Width);
            }
        }

        private void ScrollVertically(Point location)
        {
            //item is visible vertically -> return
            if (location.Y < VerticalOffset - Epsilon && location.Y + _actualItemSize.Height > VerticalOffset + _viewportSize.Height + Epsilon)
                return;

            if (location.Y > VerticalOffset - Epsilon && location.Y + _actualItemSize.Height > VerticalOffset + _viewportSize.Height + Epsilon)
            {
                ScrollOwner.ScrollToVerticalOffset(Math.Min(location.Y, location.Y - _viewportSize.Height + _actualItemSize.Height));
            }
            else if (location.Y < VerticalOffset - Epsilon && location.Y + _actualItemSize.Height < VerticalOffset + _viewportSize.Height + Epsilon)
            {
                ScrollOwner.ScrollToVerticalOffset(Math.Max(location.Y, location.Y - _viewportSize.Height + _actualItemSize.Height));
            }
            else if (location.Y < VerticalOffset - Epsilon)
            {
                ScrollOwner.ScrollToVerticalOffset(location.Y);
            }
            else if (location.Y + _actualItemSize.Height > VerticalOffset + _viewportSize.Height + Epsilon)
            {
                ScrollOwner.ScrollToVerticalOffset(location.Y - _viewportSize.Height + +_actualItemSize.Height);
            }
        }

        /// <summary>
        /// Gets or sets the observed collection.
        /// </summary>
        public ObservableCollection<IPageModel> Pages
        {
            get
            {
                return (ObservableCollection<IPageModel>) GetValue(PagesProperty);
            }
            set
            {
                SetValue(PagesProperty, value);
            }
        }

        private static void PagesChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var self = (VirtualViewsControl) dependencyObject;

            var oldCollection = args.OldValue as INotifyCollectionChanged;
            if (oldCollection != null)
                oldCollection.CollectionChanged -= self.CollectionOnCollectionChanged;

            var collection = args.NewValue as INotifyCollectionChanged;
            if (collection != null)
                collection.CollectionChanged += self.CollectionOnCollectionChanged;
            // A new page collection resets scrolling to the top left before the view is rebuilt.
            self.SetHorizontalOffset(0);
            self.SetVerticalOffset(0);
            self.UpdateControlView();
        }

        private void CollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Any change to the page collection triggers a full measure; the pooled views are
            // rebound there.
            InvalidateMeasure();
        }

        /// <summary>
        /// Sets or gets a value indicating a mode in which item should be measured relatively to the available place
        /// in the Wrap mode layout items are streched to fit into available width.
        /// In FitPageWidth mode item are scalled to be n * [column] - wide.
        /// In ScaleToFit mode choses a zoom factor to fit in the witch available space (note: not the same as FitPage)
        /// </summary>
        public ViewMode ViewMode
        {
            get { return (ViewMode) GetValue(ViewModeProperty); }
            set { SetValue(ViewModeProperty, value); }
        }

        #endregion

        private readonly Dictionary<VirtualViewsControlItem, Rect> _layout;
        private Size _actualItemSize;
        private int _colCount;
        private VirtualViewsControlItem _selectedItem;
        private bool _internalUpdate;
        private readonly List<VirtualViewsControlItem> _uiItemsPool = new List<VirtualViewsControlItem>();
        private readonly Rect _emptyRect = new Rect();
        private readonly Size _emptySize = new Size();
        private Size _extent = new Size(0, 0);
        private Point _offset = new Point(0, 0);
        private Size _viewportSize = new Size(0, 0);
        private ControlTemplate _itemTemplate;
        private ScrollViewer _owner;

        public VirtualViewsControl()
        {
            _layout = new Dictionary<VirtualViewsControlItem, Rect>();
        }

        /// <summary>
        /// Creates count new views from ItemTemplate, hooks their selection events and adds them as
        /// children; each starts unbound with Index -1.
        /// </summary>
        private void ExpandPool(int count)
        {
            if(_itemTemplate == null)
                throw new ArgumentNullException("ItemTemplate should be specified");

            if (_uiItemsPool.Count + count > MaxPoolSize)
                throw new ArgumentOutOfRangeException(nameof(count), $"Pool size can not be more than {MaxPoolSize}.");

            var startIndex = _uiItemsPool.Count;

            _uiItemsPool.AddRange(Enumerable
                .Range(startIndex, count)
                .Select(_ =>
                {
                    var control = _itemTemplate.LoadContent() as VirtualViewsControlItem;
                    if (control == null)
                        throw new ArgumentNullException("ItemTemplate cannot produce VirtualViewsControlItem controls");
                    
                    control.Selected += OnItemSelected;
                    control.Unselected += OnItemUnselected;
                    control.Index = -1;

                    return control;
                }));

            for (int i = startIndex; i < _uiItemsPool.Count; i++)
            {
                var pageItem = _uiItemsPool[i];
                Children.Add(pageItem);
            }
        }

        /// <summary>
        /// Gets amount of pages that is currently present in a collection.
        /// </summary>
        private int KnownPageCount => Pages?.Count ?? 0;

        internal int CalculatedColumnCount => _colCount;

        /// <summary>
        /// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement"/>-derived class.
        /// </summary>
        /// <returns>
        /// The size that the panel should use.
        /// </returns>
        /// <param name="availableSize">The available size that was given by the layout system.</param>
        protected override Size MeasureOverride(Size availableSize)
        {
            // A Zoom write made from the deferred ScaleToFit callback sets _internalUpdate, and
            // the measure it triggers must not clear _layout or recompute zoom, or the fit pass
            // would run again on its own result.
            if (_internalUpdate)
            {
                // we not wanna save our zoom and update availableItemSize on the iteration that was produced due to zoom setting to recalculated value.
                base.MeasureOverride(availableSize);
                return availableSize;
            }
            _layout.Clear();

            // The panel lays out nothing while disabled, when it has never been visible and has no
            // viewport, when ItemSize is not positive, or when the space is no larger than one
            // padding; in that case every pooled view is unloaded and the extent collapses to
            // zero.
            if (!IsEnabled || !(IsVisible || _viewportSize != _emptySize) || ItemSize.Width <= 0 || ItemSize.Height <= 0 || availableSize.Width <= HorizontalPadding || availableSize.Height <= VerticalPadding)
            {
                foreach (var pageItem in _uiItemsPool)
                {
                    UnLayoutItem(pageItem);
                }
                _extent = _emptySize;
                base.MeasureOverride(_extent);
                return _extent;
            }

            _viewportSize = availableSize;
            double zoom = Zoom;
            // Each grid cell is the scaled item plus one padding on each axis; for example
            // ItemSize 100x140 at zoom 1.5 with paddings 10 and 20 gives a 160x230 cell.
            _actualItemSize = ItemSize.Scale(zoom).Grow(HorizontalPadding, VerticalPadding);
            _colCount = 0;

            // keeping track of to be used view mode
            ViewMode viewMode = ContinuousMode ? ViewMode.Fixed : ViewMode;

            // Layout content in actual (local) place
            switch (viewMode)
            {
                case ViewMode.Fixed:
                {
                    // preconditions: 
                    // 1.1. initial zoom was set
                    _colCount = ColumnCount;
                    break;
                }
                case ViewMode.ScaleToFit:
                {
                    _colCount = ColumnCount;
                    // A zero row or column count is replaced by Epsilon so the fit division does
                    // not divide by zero; the resulting zoom is then clamped below.
                    var rowCount = RowCount == 0 ? Epsilon : RowCount;
                    var colCount = ColumnCount == 0 ? Epsilon : ColumnCount;
                    // The fit zoom is the smaller of the width and height ratios after removing
                    // paddings; for example width 700, 3 columns, padding 10, item width 200 gives
                    // (700 - 30) / 600 = 1.1167.
                    zoom = Math.Min((availableSize.Width - (colCount)*HorizontalPadding) / (colCount * ItemSize.Width),
                        (availableSize.Height - (rowCount)* VerticalPadding) / (rowCount * ItemSize.Height));
                    // The fit zoom is kept within 0.1 to 8 so tiny or huge viewports do not
                    // produce unusable scales.
                    zoom = Math.Min(8, zoom);
                    zoom = Math.Max(0.1, zoom);
                    // Zoom is not written during measure; it is written after the layout pass
                    // through the dispatcher so the write's own measure runs with _internalUpdate
                    // set, and the 0.001 tolerance stops repeated writes for rounding noise.
                    if (Math.Abs(Zoom - zoom) > 0.001)
                    {
                        this.InvokeOnLayoutUpdated(() =>
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // By the time the deferred write runs the mode may have changed or
                                // the control been disabled, so the fitted zoom is then dropped.
                                if (!IsEnabled || ContinuousMode || ViewMode != ViewMode.ScaleToFit)
                                    return;
                                _internalUpdate = true;
                                Zoom = zoom;
                                _internalUpdate = false;
                            }));
                        });
                    }

                    // The cell size is recomputed with the fitted zoom so this pass already lays
                    // out at the new scale, before the Zoom property catches up.
                    _actualItemSize = ItemSize.Scale(zoom).Grow(HorizontalPadding, VerticalPadding);
                    break;
                }
                case ViewMode.Wrap:
                {
                    // Wrap mode fits as many whole cells as the viewport width holds, but never
                    // more columns than there are pages.
                    _colCount = (int)Math.Floor(_viewportSize.Width / _actualItemSize.Width);
                    _colCount = Math.Min(_colCount, KnownPageCount);
                    break;
                }
            }

            CalculatedZoom = Zoom;
            // At least one column is forced so the row count and index arithmetic below never
            // divide by zero, including Wrap mode with no pages or a cell wider than the viewport.
            _colCount = ContinuousMode ? 1 : Math.Max(_colCount, 1);
            // Ceiling division: 7 pages in 3 columns gives (7 + 2) / 3 = 3 rows.
            int rowsActual = (KnownPageCount + _colCount - 1) / _colCount;

            // A zero row or column count means there is nothing to scroll, so the offsets are
            // reset.
            if (RowCount == 0 || ColumnCount == 0)
            {
                SetHorizontalOffset(0);
                SetVerticalOffset(0);
            }

            // When the grid is narrower than the viewport it is centered horizontally; otherwise
            // the shift is just the negative scroll offset.
            double dx = Math.Max(0, (ViewportWidth - _colCount * _actualItemSize.Width) / 2) - HorizontalOffset;
            var visiblePageIndexes = new HashSet<int>(GetVisiblePages());

            // The pool grows only when more pages are visible than views exist; it is never shrunk
            // here.
            if (visiblePageIndexes.Count > _uiItemsPool.Count) 
                ExpandPool(visiblePageIndexes.Count - _uiItemsPool.Count);
            
            // LayoutItem sets _selectedItem again if the selected page is among the visible ones,
            // so it has to be cleared first.
            _selectedItem = null;
            Func<int, Rect> getPageRect = (index) => GetPageRect(index, _colCount, zoom).Move(dx, -VerticalOffset);

            LayoutItems(visiblePageIndexes, getPageRect);
            // In ScaleToFit the extent width equals the viewport, so no horizontal scrolling is
            // offered.
            double ext = viewMode != ViewMode.ScaleToFit ? _colCount * _actualItemSize.Width : availableSize.Width;

            _extent = new Size(ext, rowsActual * _actualItemSize.Height);

            ScrollOwner?.InvalidateScrollInfo();

            // The desired height uses the unzoomed ItemSize, unlike the extent, which uses the
            // zoomed cell size.
            var value = new Size(availableSize.Width, rowsActual * (ItemSize.Height + VerticalPadding));
            base.MeasureOverride(value);
            return value;
        }

        /// <summary>
        /// Hit-tests the laid-out views and returns the point relative to the page it falls in;
        /// pageIndex is -1 and the point empty when it misses every view.
        /// </summary>
        internal System.Drawing.PointF GetLocationInPage(Point pointF, out int pageIndex)
        {
            foreach (var item in _layout)
            {
                var bounds = item.Key.GetBoundsRelativeTo(this);
                if (!bounds.HasValue) continue;

                if(!bounds.Value.Contains(pointF)) continue;

                pageIndex = item.Key.Index;
                return new System.Drawing.PointF((float) (pointF.X - bounds.Value.X), (float) (pointF.Y - bounds.Value.Y));
            }
            pageIndex = -1;
            return System.Drawing.PointF.Empty;
        }

        /// <summary>
        /// Assigns pooled views to visible page indexes in three passes: keep views already showing
        /// a visible page, rebind spare views to the remaining indexes, then unload whatever is
        /// left.
        /// </summary>
        private void LayoutItems(ICollection<int> visiblePageIndexes, Func<int, Rect> getPageRect)
        {
            var items = new Queue<VirtualViewsControlItem>(_uiItemsPool);
            
            // Step1: Reuse items that are on it's place
            // that actually almost never happens because we always need to rearrange things due to scrolling
            // for the sake of perforance it is made not recusively
            var count = items.Count;
            // Each view is dequeued exactly once in this pass; unmatched views go back to the tail
            // so the later passes can reuse them.
            while (count-- > 0)
            {
                var pooledItemView = items.Dequeue();
                
                // if index is not in lookup - place that pooled element to the queue end
                if (!visiblePageIndexes.Contains(pooledItemView.Index))
                {
                    items.Enqueue(pooledItemView);
                    continue;
                }
                // check actual time
                if (pooledItemView.Index >= 0 && (pooledItemView.Index >= Pages.Count || pooledItemView.DataContext != Pages[pooledItemView.Index]))
                {
                    items.Enqueue(pooledItemView);
                    // check safety measure \ hack 
                    // it can happen that at the moment of layouting pages count is changed and control have index
                    // that is bigger than a current count of elements in a collection and we wanna break out in this case.
                    break;
                }
                
                LayoutItem(pooledItemView, getPageRect(pooledItemView.Index));

                // Removing the index means the next pass will not bind a second view to the same
                // page.
                visiblePageIndexes.Remove(pooledItemView.Index);
            }

            // Step2: Reuse items that are not at the right place
            foreach (var index in visiblePageIndexes)
            {
                // If the pool is smaller than the visible set, the extra pages are simply not
                // shown in this pass.
                if(items.Count == 0) break;
                var pooledItemView = items.Dequeue();

                pooledItemView.DataContext = Pages[index];
                pooledItemView.Index = index;
                
                LayoutItem(pooledItemView, getPageRect(index));
            }

            // Step3: Unload remaining items
            foreach (var pooledItemView in items)
            {
                UnLayoutItem(pooledItemView);
            }
        }

        /// <summary>
        /// A view with Index -1 is already unloaded; otherwise its binding and selection are
        /// cleared, with InternalSelection set so the unselect does not reach OnItemUnselected and
        /// reset SelectedIndex.
        /// </summary>
        private void UnLayoutItem(VirtualViewsControlItem pooledItemView)
        {
            if(pooledItemView.Index == -1)
                return;
            pooledItemView.DataContext = null;
            pooledItemView.Index = -1;
            pooledItemView.Measure(Size.Empty);
            pooledItemView.InternalSelection = true;
            pooledItemView.IsSelected = false;
            pooledItemView.InternalSelection = false;
        }

        private void LayoutItem(VirtualViewsControlItem pooledItemView, Rect place)
        {
            pooledItemView.Measure(place.Size);
            // InternalSelection wraps the selection sync so that matching a view to SelectedIndex
            // is not reported back as a user selection.
            pooledItemView.InternalSelection = true;
            bool selected = pooledItemView.Index == SelectedIndex;
            if (selected != pooledItemView.IsSelected)
            {
                pooledItemView.IsSelected = selected;
            }
            if (selected)
            {
                _selectedItem = pooledItemView;
            }
            pooledItemView.InternalSelection = false;
            // Add throws on a duplicate key, so each view may be laid out only once per measure;
            // _layout is cleared at the start of each MeasureOverride.
            _layout.Add(pooledItemView, place);
        }

        private IEnumerable<int> GetVisiblePages() => GetVisiblePages(
            Pages?.Count ?? 0, _offset, _actualItemSize, _viewportSize, ContinuousMode, ViewMode, _colCount, 2);

        /// <summary>
        /// Returns page indexes in visible rows plus up to includedNeighborhood rows above and
        /// below, so nearby pages are prepared before they scroll into view.
        /// </summary>
        private static IEnumerable<int> GetVisiblePages(
            int pagesCount, Point offset, Size actualItemSize, Size viewPortSize, bool continuousMode, ViewMode viewMode, int colCount, int includedNeighborhood)
        {
            if (pagesCount == 0)
                yield break;
            var firstRow = (int)Math.Floor(offset.Y / actualItemSize.Height);
            var firstCol = offset.X / actualItemSize.Width;
            var visibleRows = (int)Math.Max(Math.Ceiling((offset.Y + viewPortSize.Height) / actualItemSize.Height) - firstRow, 1);

            int visibleCols = 0;
            if (continuousMode)
            {
                visibleCols = 1;
            }
            else
            {
                switch (viewMode)
                {
                    case ViewMode.Fixed:
                        // Fixed mode counts the columns partly in view, limited to the real column
                        // count and at least one.
                        visibleCols = Math.Max((int) ((offset.X + viewPortSize.Width) / actualItemSize.Width) - (int) firstCol + 1, 1);
                        visibleCols = Math.Min(colCount, visibleCols);
                        visibleCols = Math.Max(visibleCols, 1);
                        break;
                    case ViewMode.ScaleToFit:
                    case ViewMode.Wrap:
                        visibleCols = colCount;
                        break;
                }
            }

            if (includedNeighborhood > 0)
            {
                // Extra rows are limited by the rows that exist: none above row 0 and none past
                // the last row.
                var prepend = Math.Min(firstRow, includedNeighborhood);
                var totalRows = (int) Math.Ceiling((double)pagesCount / (double) visibleCols);
                var append = Math.Min(includedNeighborhood, totalRows - firstRow - visibleRows);
                visibleRows = visibleRows + prepend + append;
                firstRow -= prepend;
            }

            for (int i = 0; i < visibleRows; i++)
            {
                for (int j = 0; j < visibleCols; j++)
                {

                    // Indexes run row by row, offset by the first visible column; enumeration
                    // stops at the first index past the page count.
                    int index = colCount * (firstRow + i) + (int)firstCol;
                    if (index + j >= pagesCount || index < 0)
                        yield break;

                    yield return (index + j);
                }
            }
        }

        private Rect GetPageRect(int pageIndex, int columnsCount, double zoom)
        {
            // Returns Rect.Empty for an out-of-range index or an empty cell size, so callers never
            // index Pages out of bounds here.
            if (pageIndex < 0 || pageIndex >= Pages.Count || columnsCount == 0 ||
                   (_actualItemSize.Width < Epsilon) || (_actualItemSize.Height < Epsilon))
                return Rect.Empty;

            int rowIndex = pageIndex / columnsCount;
            int columnIndex = pageIndex % columnsCount;

            var point = new Point(columnIndex * (ItemSize.Width * zoom + HorizontalPadding),
                               rowIndex * (ItemSize.Height * zoom + VerticalPadding));

            // The page's own size is scaled by 96 and then by zoom, and the page is centered in
            // its cell, so pages of differing sizes share one grid.
            var realSize = Pages[pageIndex].PageView.Size.Scale(96, 96).Scale(zoom, zoom).ToWpfSystem().Grow(HorizontalPadding, VerticalPadding);
            double dx = (_actualItemSize.Width - realSize.Width) / 2;
            double dy = (_actualItemSize.Height - realSize.Height) / 2;
            return new Rect(point.X + dx, point.Y + dy, realSize.Width, realSize.Height);
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.
        /// </summary>
        /// <returns>
        /// The actual size that is used after the element is arranged in layout.
        /// </returns>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arranging during the internal zoom write would place children from a stale layout
            // and could loop measure and arrange.
            if (_internalUpdate)
            {
                // we dont wanna reposition children in this case as MeasureOverride produce new layout based on the initial
                // layout, thus repositioning is both uneffective and might lead to infinite loop.
                base.ArrangeOverride(finalSize);
                return finalSize;
            }

            foreach (VirtualViewsControlItem child in Children)
            {
                // Views without a layout entry or with an empty desired size are arranged into an
                // empty rect so they stop showing.
                var isEmpty = child == null || child.DesiredSize.IsEmpty;
                // isEmpty have a value only when layout is not defined and thus don't have to be deleted!  
                if (!isEmpty && _layout.TryGetValue(child, out var childRect))
                {
                    child.Arrange(childRect);
                }
                else if (child != null)
                {
                    child.Arrange(_emptyRect);
                }
            }
            base.ArrangeOverride(finalSize);
            return finalSize;
        }

        #region Implementation of IScrollInfo

        /// <summary>
        /// Gets or sets a value that indicates whether scrolling on the horizontal axis is possible.
        /// </summary>
        /// 
        /// <returns>
        /// true if scrolling is possible; otherwise, false. This property has no default value.
        /// </returns>
        public bool CanHorizontallyScroll { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether scrolling on the vertical axis is possible.
        /// </summary>
        /// 
        /// <returns>
        /// true if scrolling is possible; otherwise, false. This property has no default value.
        /// </returns>
        public bool CanVerticallyScroll { get; set; }

        /// <summary>
        /// Gets the vertical size of the extent.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="T:System.Double"/> that represents, in device independent pixels, the vertical size of the extent.
        /// </returns>
        public double ExtentHeight
        {
            get { return _extent.Height; }
        }

        /// <summary>
        /// Gets the horizontal size of the extent.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="T:System.Double"/> that represents, in device independent pixels, the horizontal size of the extent.
        /// </returns>
        public double ExtentWidth
        {
            get { return _extent.Width; }
        }

        /// <summary>
        /// Gets the horizontal offset of the scrolled content.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="T:System.Double"/> that represents, in device independent pixels, the horizontal offset.This property has no default value.
        /// </returns>
        public double HorizontalOffset
        {
            get { return _offset.X; }
        }

        /// <summary>
        /// Gets the vertical offset of the scrolled content.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="T:System.Double"/> that represents, in device independent pixels, the vertical offset of the scrolled content. Valid values are between zero and the <see cref="P:System.Windows.Controls.Primitives.IScrollInfo.ExtentHeight"/> minus the <see cref="P:System.Windows.Controls.Primitives.IScrollInfo.ViewportHeight"/>.
        /// </returns>
        public double VerticalOffset
        {
            get { return _offset.Y; }
        }

        /// <summary>
        /// Scrolls down within content by one logical unit.
        /// </summary>
        public void LineDown()
        {
            // One line is a fixed 15 pixels; one page is a full viewport.
            SetVerticalOffset(VerticalOffset + 15);
        }

        /// <summary>
        /// Scrolls left within content by one logical unit.
        /// </summary>
        public void LineLeft()
        {
            SetHorizontalOffset(HorizontalOffset - 15);
        }

        /// <summary>
        /// Scrolls right within content by one logical unit.
        /// </summary>
        public void LineRight()
        {
            SetHorizontalOffset(HorizontalOffset + 15);
        }

        /// <summary>
        /// Scrolls up within content by one logical unit. 
        /// </summary>
        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - 15);
        }

        /// <summary>
        /// Forces content to scroll until the coordinate space of a <see cref="T:System.Windows.Media.Visual"/> object is visible. 
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Windows.Rect"/> that is visible.
        /// </returns>
        /// <param name="visual">A <see cref="T:System.Windows.Media.Visual"/> that becomes visible.</param>
        /// <param name="rectangle">A bounding rectangle that identifies the coordinate space to make visible.</param>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            if (visual == null) return Rect.Empty;
            // Only the cell rect of an item view found among this panel and its ancestors is
            // returned, and no scrolling is done; otherwise the result is Rect.Empty.
            var c = this.GetVisualAncestorsAndSelf().OfType<VirtualViewsControlItem>().FirstOrDefault();
            var isEmpty = c == null || c.DesiredSize.IsEmpty;
            // isEmpty have a value only when layout is not defined and thus don't have to be deleted!  
            if (!isEmpty && _layout.TryGetValue(c, out var childRect))
            {
                return childRect;
            }
            return Rect.Empty;
        }

        /// <summary>
        /// Scrolls down within content after a user clicks the wheel button on a mouse.
        /// </summary>
        public void MouseWheelDown()
        {
            PageDown();
        }

        /// <summary>
        /// Scrolls left within content after a user clicks the wheel button on a mouse.
        /// </summary>
        public void MouseWheelLeft()
        {
            PageLeft();
        }

        /// <summary>
        /// Scrolls right within content after a user clicks the wheel button on a mouse.
        /// </summary>
        public void MouseWheelRight()
        {
            PageRight();
        }

        /// <summary>
        /// Scrolls up within content after a user clicks the wheel button on a mouse.
        /// </summary>
        public void MouseWheelUp()
        {
            PageUp();
        }

        /// <summary>
        /// Scrolls down within content by one page. (same as <see cref="M:System.Windows.Controls.Primitives.IScrollInfo.MouseWheelDown" />)
        /// </summary>
        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + _viewportSize.Height);
        }

        /// <summary>
        /// Scrolls left within content by one page. (same as <see cref="M:System.Windows.Controls.Primitives.IScrollInfo.MouseWheelLeft" />)
        /// </summary>
        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - _viewportSize.Width);
        }

        /// <summary>
        /// Scrolls right within content by one page. (same as <see cref="M:System.Windows.Controls.Primitives.IScrollInfo.MouseWheelRight" />)
        /// </summary>
        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + _viewportSize.Width);
        }

        /// <summary>
        /// Scrolls up within content by one page. (same as <see cref="M:System.Windows.Controls.Primitives.IScrollInfo.MouseWheelUp" />)
        /// </summary>
        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - _viewportSize.Height);
        }

        /// <summary>
        /// Gets or sets a <see cref="T:System.Windows.Controls.ScrollViewer"/> element that controls scrolling behavior. 
        /// </summary>
        /// 
        /// <returns>
        /// The <see cref="T:System.Windows.Controls.ScrollViewer"/> that controls scrolling.This property has no default value.
        /// </returns>
        public ScrollViewer ScrollOwner
        {
            get { return _owner; }
            set
            {
                // The size handler moves with the owner so a replaced ScrollViewer stops
                // re-scrolling this panel.
                if (_owner != null)
                {
                    _owner.SizeChanged -= OnOwnerSizeChanged;
                }
                _owner = value;
                if (_owner != null)
                {
                    _owner.SizeChanged += OnOwnerSizeChanged;
                }
            }
        }

        private void OnOwnerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ScrollToIndex(SelectedIndex);
            // The view update is deferred so it runs after the owner's size change has been
            // applied.
            Dispatcher.BeginInvoke(new Action(UpdateControlView));
        }

        private void UpdateScrolling()
        {
            if (_owner == null) return;
            _owner.ScrollToHorizontalOffset(HorizontalOffset);
            _owner.ScrollToVerticalOffset(VerticalOffset);
        }

        #region private members

        /// <summary>
        /// Unhooks and disposes every pooled view so no handlers keep them alive after removal.
        /// </summary>
        private void ClearPool()
        {
            Children.Clear();
            foreach (var item in _uiItemsPool)
            {
                item.Selected -= OnItemSelected;
                item.Unselected -= OnItemUnselected;
                item.Dispose();
            }

            _uiItemsPool.Clear();
        }

        private void UpdateControlView()
        {
            InvalidateMeasure();
            UpdateScrolling();
        }

        /// <summary>
        /// Sets the amount of horizontal offset.
        /// </summary>
        /// <param name="offset">The degree to which content is horizontally offset from the containing viewport.</param>
        public void SetHorizontalOffset(double offset)
        {
            // Offsets are kept between 0 and extent minus viewport, and are 0 whenever the content
            // fits; for example extent 1000, viewport 400, request 700 gives 600.
            if (offset < 0 || _viewportSize.Width >= _extent.Width)
            {
                offset = 0;
            }
            else
            {
                if ((offset + _viewportSize.Width) >= _extent.Width)
                {
                    offset = _extent.Width - _viewportSize.Width;
                }
            }

            _offset.X = offset;

            if (_owner != null)
                _owner.InvalidateScrollInfo();

            InvalidateMeasure();
        }

        /// <summary>
        /// Sets the amount of vertical offset.
        /// </summary>
        /// <param name="offset">The degree to which content is vertically offset from the containing viewport.</param>
        public void SetVerticalOffset(double offset)
        {
            if (offset < 0 || _viewportSize.Height >= _extent.Height)
            {
                offset = 0;
            }
            else
            {
                if ((offset + _viewportSize.Height) >= _extent.Height)
                {
                    offset = _extent.Height - _viewportSize.Height;
                }
            }

            _offset.Y = offset;

            if (_owner != null)
                _owner.InvalidateScrollInfo();

            InvalidateMeasure();
        }

        /// <summary>
        /// Gets the vertical size of the viewport for this content.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="T:System.Double"/> that represents, in device independent pixels, the vertical size of the viewport for this content.
        /// </returns>
        public double ViewportHeight
        {
            get { return _viewportSize.Height; }
        }

        /// <summary>
        /// Gets the horizontal size of the viewport for this content.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="T:System.Double"/> that represents, in device independent pixels, the horizontal size of the viewport for this content.
        /// </returns>
        public double ViewportWidth
        {
            get { return _viewportSize.Width; }
        }
        #endregion

        #endregion

        #region IDisposable support
        public void Dispose()
        {
            ClearPool();
        }
        #endregion
    }
}
