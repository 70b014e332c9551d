/*
 * Maps a list's pixel-based scrolling onto scroll bars whose vertical values count displayed
 * items, so the vertical bar moves in steps of VerticalSmallChange per item that is ActualVisible
 * and has a nonzero display height. The pixel-to-item and item-to-pixel conversions run through
 * GetRealIndexByVisibleIndex and GetVisibleIndexFromRealIndex, which skip hidden or zero-height
 * items. They read Y positions from the binding coordinate table or from each item's Bounds.
 * Scroll bar ranges come from how many items fit on the final page. The ScrollBars and
 * ScrollBarMode properties are combined in SyncScrollBarMode into a per-axis mode. Gestures, wheel
 * and mouse-navigator input are filtered or clamped before reaching the base container.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Views
{
    using ScrollBarMode = GrapeCity.Win.Spread.InputMan.CellType.ScrollBarMode;
    internal class ListScrollableContainer : ScrollableContainer
    {
        public ListScrollableContainer()
        {
        }
        /// <summary>
        /// The list view reached through Content's IScrollable; null when Content is null or the
        /// scrollable is not a ListRender.
        /// </summary>
        protected ListRender ListRender
        {
            get
            {
                if (this.Content == null)
                {
                    return null;
                }
                var scrollble = ((IChaos)this.Content).Query<IScrollable>();
                return scrollble as ListRender;
            }
        }

        /// <summary>
        /// Defaults to Automatic; changing it re-derives both bars' modes through
        /// SyncScrollBarMode.
        /// </summary>
        private ScrollBarMode _scrollBarMode = ScrollBarMode.Automatic;
        public ScrollBarMode ScrollBarMode
        {
            get { return _scrollBarMode; }
            set
            {
                // Rejects values outside the enum with InvalidEnumArgumentException before any
                // state changes.
                if (!Enum.IsDefined(typeof(ScrollBarMode), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ScrollBarMode));
                if (_scrollBarMode != value)
                {
                    _scrollBarMode = value;
                    this.SyncScrollBarMode();
                }
            }
        }

        /// <summary>
        /// Which axes may show a bar; Both by default.
        /// </summary>
        private ScrollBars _scrollBars = ScrollBars.Both;
        public ScrollBars ScrollBars
        {
            get { return _scrollBars; }
            set
            {
                if (_scrollBars != value)
                {
                    _scrollBars = value;
                    // Content is dereferenced without a null check, so this setter needs content
                    // in place.
                    var scrollable = ((IChaos)this.Content).Query<IScrollable>();
                    var temp = scrollable.LogicViewPort;
                    // Moves the viewport back to the origin, keeping its size, so a bar that is
                    // being hidden does not leave the view scrolled along that axis.
                    if (temp.Location != Point.Empty)
                    {
                        scrollable.LogicViewPort = new Rectangle(Point.Empty, temp.Size);
                    }
                    this.SyncScrollBarMode();
                }
            }
        }

        /// <summary>
        /// Pushed only to scroll bars that exist at the moment it is set; either bar may be null
        /// and is then skipped.
        /// </summary>
        private FlatStyle _flatStyle = FlatStyle.System;
        public virtual FlatStyle FlatStyle
        {
            get { return _flatStyle; }
            set
            {
                if (_flatStyle != value)
                {
                    _flatStyle = value;
                    if (this.VerticalScrollBar != null)
                    {
                        this.VerticalScrollBar.FlatStyle = value;
                    }
                    if (this.HorizontalScrollBar != null)
                    {
                        this.HorizontalScrollBar.FlatStyle = value;
                    }
                }
            }
        }
        /// <summary>
        /// Converts a pixel Y in the logic viewport to a scroll-bar item position: the item under
        /// that point, then its count among displayed items. A point with no item (PointToItem
        /// giving -1) yields -1 when the list has items.
        /// </summary>
        private int VerticalPositionViewportToScrollBar(int viewportLocation)
        {
            var realIndex = this.ListRender.PointToItem(new Point(0, viewportLocation));
            return GetVisibleIndexFromRealIndex(realIndex);
        }

        /// <summary>
        /// Clamps a requested viewport origin. X stays within the horizontal scrollable range. Y
        /// runs from 0 up to the top of the item the vertical bar's maximum points at, so the last
        /// page can align to an item's top. Without that item, Y is pinned to 0.
        /// </summary>
        protected override Point AdjustLogicViewPortLocation(Point location)
        {
            var sb = ((IChaos)this.Content).Query<IScrollable>();
            var smallChange = sb.VerticalSmallChange;

            var viewableWidthMax = this.HorizontalScrollableMaximum;
            var viewableWidthMin = this.HorizontalScrollableMinimum;
            if (location.X > viewableWidthMax)
            {
                location = new Point(viewableWidthMax, location.Y);
            }
            if (location.X < viewableWidthMin)
            {
                location = new Point(viewableWidthMin, location.Y);
            }

            // The vertical maximum is in item units times VerticalSmallChange; dividing gives a
            // displayed-item count, which is mapped back to a real index. Example: maximum 96 with
            // small change 16 gives visible index 6.
            var index = this.GetRealIndexByVisibleIndex(this.VerticalScrollableMaximum / smallChange);

            var itemData = ListRender.ListData;
            int maxY = 0;
            int minY = 0;
            int count = itemData.Items.Count;
            if (index != -1 && count > 0)
            {
                // GetRealIndexByVisibleIndex can return a position beyond the list when it was
                // empty, so the index is capped at the last item.
                if (index >= count)
                {
                    index = count - 1;
                }


                if (itemData.IsBinding)
                {
                    maxY = itemData.BindingData.ItemYCoordinates[index];
                }
                else
                {
                    maxY = itemData.Items.GetExistedListItem(index).Bounds.Location.Y;
                }
            }
            if (location.Y > maxY)
            {
                location = new Point(location.X, maxY);
            }
            if (location.Y < minY)
            {
                location = new Point(location.X, minY);
            }
            return location;
        }

        /// <summary>
        /// Horizontal scrolling is left to the base. Vertical scroll steps are rewritten into item
        /// units and the base is not called for them. Events with no change in value are dropped.
        /// </summary>
        protected override void OnScrollBarScroll(System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                base.OnScrollBarScroll(e);
                return;
            }
            if (this.ListRender == null)
                return;
            if (e.OldValue == e.NewValue)
                return;

            switch (e.Type)
            {
                // A page step moves by the controller's page offset in items times the small
                // change. Example: offset 5, small change 16, old value 160 gives 80.
                case ScrollEventType.LargeDecrement:
                    var sc = ((IChaos)this.Content).Query<IScrollable>();
                    var controller = ((IChaos)this.Content).Query<Sandbox>().Controller as ListController;

                    int offset = controller.CaculatePageOffset();
                    e.NewValue = e.OldValue - (offset * sc.VerticalSmallChange);
                    return;
                case ScrollEventType.LargeIncrement:
                    sc = ((IChaos)this.Content).Query<IScrollable>();
                    controller = ((IChaos)this.Content).Query<Sandbox>().Controller as ListController;

                    offset = controller.CaculatePageOffset();
                    e.NewValue = e.OldValue + (offset * sc.VerticalSmallChange);
                    return;
                // Line steps move by exactly one item's worth. Other event types, such as thumb
                // tracking, keep the value the bar proposed.
                case ScrollEventType.SmallDecrement:
                    var scroller = ((IChaos)this.Content).Query<IScrollable>();
                    e.NewValue = e.OldValue - scroller.VerticalSmallChange;
                    return;
                case ScrollEventType.SmallIncrement:
                    scroller = ((IChaos)this.Content).Query<IScrollable>();
                    e.NewValue = e.OldValue + scroller.VerticalSmallChange;
                    return;
            }
        }

        /// <summary>
        /// When vertical scrolling ends, the bar value is turned back into a displayed-item index
        /// and the list is scrolled so that item is at the top. Example: value 50 with small change
        /// 16 gives index 3 and remainder 2. A nonzero remainder means the bar sits between items,
        /// so the bar values are synced again from the new list position.
        /// </summary>
        protected override void OnVerticalScrollBarScrollEnd()
        {
            var scroller = ((IChaos)this.Content).Query<IScrollable>();
            var visibleIndex = this.VerticalScrollBar.Value / scroller.VerticalSmallChange;
            this.ListRender.ScrollToTop(this.GetRealIndexByVisibleIndex(visibleIndex));
            if (this.VerticalScrollBar.Value % scroller.VerticalSmallChange != 0)
            {
                this.SyncScrollBarsValue();
            }
        }
        /// <summary>
        /// Maps a position among displayed items to an index in the full item collection. It walks
        /// from the start, skipping items that are not ActualVisible or have zero display length,
        /// and counts down visibleIndex for each displayed one. Example: items A (shown), B
        /// (hidden), C (shown) and visibleIndex 1 pass A, skip B, pass C and return 2. An index
        /// past the last displayed item returns count - 1, and a negative one returns -1.
        /// </summary>
        private int GetRealIndexByVisibleIndex(int visibleIndex)
        {
            ListItemCollection items = this.ListRender.ListData.Items;
            int count = items.Count;
            if (count == 0)
            {
                // With no items there is nothing to map, so the input comes back unchanged.
                return visibleIndex;
            }
            int index = 0;
            ListItem item;
            if (this.ListRender.ListData.IsBinding)
            {
                // Bound data keeps heights in a separate collection indexed like Items, converted
                // with CalculateDisplayLength. Unbound items report their own display height.
                var heightList = this.ListRender.ListData.BindingData.ItemHeightCollection;
                while (visibleIndex >= 0 && index < count)
                {
                    item = items.GetExistedListItem(index);
                    if (!item.ActualVisible)
                    {
                        index++;
                        continue;
                    }
                    int listItemDisplayLength = this.ListRender.ListData.CalculateDisplayLength(heightList[index]);
                    if (listItemDisplayLength > 0)
                    {
                        index++;
                        visibleIndex--;
                    }
                    else
                    {
                        index++;
                        continue;
                    }
                }
                return index - 1;
            }
            while (visibleIndex >= 0 && index < count)
            {
                item = items.GetExistedListItem(index);
                if (!item.ActualVisible)
                {
                    index++;
                    continue;
                }
                int listItemDisplayLength = item.GetDisplayHeight();
                if (listItemDisplayLength > 0)
                {
                    index++;
                    visibleIndex--;
                }
                else
                {
                    index++;
                    continue;
                }
            }
            return index - 1;
        }
        /// <summary>
        /// The inverse of GetRealIndexByVisibleIndex: counts displayed items from 0 through
        /// realIndex, starting at -1. Example: A (shown), B (hidden), C (shown) with realIndex 2
        /// gives 1. A hidden realIndex gives the position of the nearest displayed item before it,
        /// and a negative realIndex gives -1.
        /// </summary>
        private int GetVisibleIndexFromRealIndex(int realIndex)
        {
            ListItemCollection items = this.ListRender.ListData.Items;
            if (items.Count == 0)
            {
                return realIndex;
            }

            int index = 0;
            int visibleIndex = -1;

            ListItem item;
            if (this.ListRender.ListData.IsBinding)
            {
                var heightList = this.ListRender.ListData.BindingData.ItemHeightCollection;
                int displayLength;
                while (index <= realIndex)
                {
                    item = items.GetExistedListItem(index);
                    if (!item.ActualVisible)
                    {
                        index++;
                        continue;
                    }
                    displayLength = this.ListRender.ListData.CalculateDisplayLength(heightList[index]);
                    if (displayLength > 0)
                    {
                        visibleIndex++;
                        index++;
                    }
                    else
                    {
                        index++;
                        continue;
                    }
                }
            }
            else
            {
                while (index <= realIndex)
                {
                    item = items.GetExistedListItem(index);
                    if (!item.ActualVisible)
                    {
                        index++;
                        continue;
                    }
                    int displayLength = item.GetDisplayHeight();
                    if (displayLength > 0)
                    {
                        visibleIndex++;
                        index++;
                    }
                    else
                    {
                        index++;
                        continue;
                    }
                }
            }
            return visibleIndex;
        }
        /// <summary>
        /// Decides whether the bars need new bounds by recomputing what SetScrollBarBounds would
        /// produce and comparing it with the current maxima. It also compares each bar's visibility
        /// with whether content overflows the viewport on that axis.
        /// </summary>
        protected override bool IsScrollBarBoundsChanged()
        {

            var sc = ((IChaos)this.Content).Query<IScrollable>();

            Size logicSize = this.AdjustLogicSize(sc.LogicSize);

            Rectangle viewport = sc.LogicViewPort;
            // Content exists but the viewport has no height while the render has some, so the
            // layout is stale and bounds must be reset.
            if (logicSize.Height > 0 && viewport.Height <= 0)
            {
                if (this.ListRender.Size.Height > 0)
                {
                    return true;
                }
            }

            int lastVisibleItemsCount = this.GetUIVisibleItemCountOnLastScene();
            int totalVisibleItmesCount = ListHelper.GetUIVisibleItemCount(this.ListRender.ListData);

            // The expected vertical range is the number of displayed items above the last full
            // page, times the small change. The horizontal range is the overflow in pixels.
            Size sumLogicSize = new Size(logicSize.Width - viewport.Width, (totalVisibleItmesCount - lastVisibleItemsCount) * sc.VerticalSmallChange);

            var viewableWidthMax = this.HorizontalScrollableMaximum;
            var viewableWidthMin = this.HorizontalScrollableMinimum;
            var viewableHeightMax = this.VerticalScrollableMaximum;
            var viewableHeightMin = this.VerticalScrollableMinimum;
            if (sumLogicSize.Width < viewableWidthMin)
            {
                sumLogicSize.Width = viewableWidthMin;
            }
            if (sumLogicSize.Height < viewableHeightMin)
            {
                sumLogicSize.Height = viewableHeightMin;
            }

            if (sumLogicSize.Width != viewableWidthMax || sumLogicSize.Height != viewableHeightMax)
            {
                return true;
            }
            bool isVerticalScrollBarVisible = VerticalScrollBar.Visible ? true : false;
            bool verticalNeedVisible = logicSize.Height > viewport.Height ? true : false;
            bool isHorizontalScrollBarVisible = HorizontalScrollBar.Visible ? true : false;
            bool horizontalNeedVisible = logicSize.Width > viewport.Width ? true : false;
            // XOR is true when a bar's visibility disagrees with whether that axis overflows.
            if (isVerticalScrollBarVisible ^ verticalNeedVisible)
            {
                return true;
            }
            if (isHorizontalScrollBarVisible ^ horizontalNeedVisible)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sets both bars to start at 0. Vertical maximum: (displayed items - items fitting on the
        /// last page) * small change. Example: 20 items, 8 fitting, small change 16 gives 192.
        /// Horizontal maximum: pixel overflow of the content width. Negative results become 0.
        /// </summary>
        protected override void SetScrollBarBounds()
        {
            var sc = ((IChaos)this.Content).Query<IScrollable>();

            Size logicSize = this.AdjustLogicSize(sc.LogicSize);
            int lastVisibleItemsCount = this.GetUIVisibleItemCountOnLastScene();
            // At least one item is treated as fitting, so a viewport too short for the last item
            // still keeps that item out of the scrollable range.
            if (lastVisibleItemsCount == 0)
            {
                lastVisibleItemsCount += 1;
            }
            int totalVisibleItmesCount = ListHelper.GetUIVisibleItemCount(this.ListRender.ListData);
            this.VerticalScrollBar.Minimum = 0;
            this.VerticalScrollBar.Maximum = (totalVisibleItmesCount - lastVisibleItemsCount) < 0 ? 0 : (totalVisibleItmesCount - lastVisibleItemsCount) * sc.VerticalSmallChange;
            this.HorizontalScrollBar.Minimum = 0;
            this.HorizontalScrollBar.Maximum = (logicSize.Width - sc.LogicViewPort.Width) < 0 ? 0 : (logicSize.Width - sc.LogicViewPort.Width);
        }

        /// <summary>
        /// Counts how many displayed items fit fully in the viewport when scrolled to the end. It
        /// walks backward from the last item and adds display heights until the total exceeds the
        /// viewport height. Example: viewport 100 with trailing heights 30, 30, 30, 30 gives 3,
        /// since the fourth brings the sum to 120. Hidden and zero-height items are skipped without
        /// counting.
        /// </summary>
        private int GetUIVisibleItemCountOnLastScene()
        {
            var sc = ((IChaos)this.Content).Query<IScrollable>();
            int count = 0;
            Rectangle viewport = sc.LogicViewPort;
            bool isBinding = this.ListRender.ListData.IsBinding;
            var itemData = this.ListRender.ListData;
            var list = itemData.Items;
            int accumulationHeight = 0;

            if (isBinding)
            {
                int displayHeight = -1;
                var heightList = itemData.BindingData.ItemHeightCollection;
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    var item = list.GetExistedListItem(i);
                    displayHeight = this.ListRender.ListData.CalculateDisplayLength(heightList[i]);
                    if (!item.ActualVisible || displayHeight == 0)
                        continue;
                    accumulationHeight += displayHeight;
                    if (accumulationHeight > viewport.Height)
                        break;
                    count++;
                }
            }
            else
            {
                int displayHeight = -1;
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    var item = list.GetExistedListItem(i);
                    if (!item.ActualVisible)
                        continue;
                    displayHeight = item.GetDisplayHeight();
                    if (displayHeight == 0)
                    {
                        continue;
                    }
                    accumulationHeight += displayHeight;
                    if (accumulationHeight > viewport.Height)
                        break;
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// Each axis is Hidden when ScrollBars excludes it. Otherwise it is Automatic or Shown
        /// according to ScrollBarMode, so any non-Automatic value forces the bar to show.
        /// </summary>
        internal virtual void SyncScrollBarMode()
        {
            if (this.ScrollBars == ScrollBars.Vertical || this.ScrollBars == ScrollBars.Both)
            {
                if (this.ScrollBarMode == ScrollBarMode.Automatic)
                {
                    this.VerticalScrollBarMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarMode.Automatic;
                }
                else
                {
                    this.VerticalScrollBarMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarMode.Shown;
                }
            }
            else
            {
                this.VerticalScrollBarMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarMode.Hidden;
            }
            if (this.ScrollBars == ScrollBars.Horizontal || this.ScrollBars == ScrollBars.Both)
            {
                if (ScrollBarMode == ScrollBarMode.Automatic)
                {
                    this.HorizontalScrollBarMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarMode.Automatic;
                }
                else
                {
                    this.HorizontalScrollBarMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarMode.Shown;
                }
            }
            else
            {
                this.HorizontalScrollBarMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarMode.Hidden;
            }
        }
        /// <summary>
        /// Has no body and no base call, so nothing happens while the vertical thumb moves; the
        /// list is moved in OnVerticalScrollBarScrollEnd instead.
        /// </summary>
        protected override void OnVerticalScrollBarScrolling(int newValue)
        {
        }

        /// <summary>
        /// Converts the base bar position (item units) to a pixel Y: the top of the displayed item
        /// at position / small change, plus the remainder as a pixel offset. Example: position 50
        /// with small change 16 gives item 3's top + 2.
        /// </summary>
        protected override int GetCurrentVerticalScrollBarPos()
        {
            var sc = ((IChaos)this.Content).Query<IScrollable>();
            int position = base.GetCurrentVerticalScrollBarPos();
            int itemIndex = position / sc.VerticalSmallChange;
            var itemData = this.ListRender.ListData;
            int location = 0;
            if (itemIndex != -1 && itemData.Items.Count > 0)
            {
                if (itemData.IsBinding)
                {
                    location = itemData.BindingData.ItemYCoordinates[this.GetRealIndexByVisibleIndex(itemIndex)];
                }
                else
                {
                    location = itemData.Items.GetExistedListItem(this.GetRealIndexByVisibleIndex(itemIndex)).Bounds.Location.Y;
                }
            }
            return (location + position % sc.VerticalSmallChange);

        }
        /// <summary>
        /// Converts a pixel Y in the viewport to the item under it and stores that item's displayed
        /// index times the small change. Any pixel offset within the item is dropped.
        /// </summary>
        protected override void SetCurrentVerticalScrollBarPos(int positionOnLogicViewport)
        {
            var sc = ((IChaos)this.Content).Query<IScrollable>();
            base.SetCurrentVerticalScrollBarPos((this.VerticalPositionViewportToScrollBar(positionOnLogicViewport) * sc.VerticalSmallChange));
        }

        /// <summary>
        /// Snaps a pixel offset to an item edge. Offsets less than half the item's height below its
        /// top go to the top; otherwise they go to the item's bottom. Example: top 40, height 20:
        /// offset 49 gives 40, offset 50 gives 60. An offset over no item is returned unchanged.
        /// </summary>
        protected override int AdjustIntegralVertically(int verticalOffset)
        {
            var listRender = this.ListRender;
            int index = listRender.PointToItem(new Point(0, verticalOffset));
            var listData = listRender.ListData;
            if (index != -1)
            {
                int displayHeight = 0;
                int displayTop = 0;
                if (listData.IsBinding)
                {
                    displayTop = listData.BindingData.ItemYCoordinates[index];
                    displayHeight = this.ListRender.ListData.CalculateDisplayLength(listData.BindingData.ItemHeightCollection[index]);
                }
                else
                {
                    var item = listData.Items.GetExistedListItem(index);
                    displayTop = item.Bounds.Y;
                    displayHeight = item.GetDisplayHeight();
                }
                // Shifting right by one halves the height with integer rounding, so an odd height
                // of 21 splits at 10.
                var sp = displayHeight >> 1;
                if (verticalOffset - displayTop < sp)
                {
                    verticalOffset = displayTop;
                }
                else
                {
                    verticalOffset = displayTop + displayHeight;
                }
            }
            return verticalOffset;
        }
        /// <summary>
        /// Wheel input applies only when neither Ctrl nor Shift is held. The vertical bar takes it
        /// when visible, even if disabled. Otherwise a visible horizontal bar does. A negative
        /// delta increases the value by MouseWheelChange; a positive one decreases it.
        /// </summary>
        internal void PerformWheelAction(int delta)
        {

            if (((int)this.Container.Keyboard.Modifiers & (int)Keys.Control) == 0 && ((int)this.Container.Keyboard.Modifiers & (int)Keys.Shift) == 0)
            {
                if (this.VerticalScrollBar.Visible)
                {
                    if (this.VerticalScrollBar.Enabled)
                    {
                        this.VerticalScrollBar.Value = this.VerticalScrollBar.Value + (delta < 0 ? this.MouseWheelChange : -this.MouseWheelChange);
                    }
                }
                else if (this.HorizontalScrollBar.Visible)
                {
                    if (this.HorizontalScrollBar.Enabled)
                    {
                        this.HorizontalScrollBar.Value = this.HorizontalScrollBar.Value + (delta < 0 ? this.MouseWheelChange : -this.MouseWheelChange);
                    }
                }
            }
        }
        /// <summary>
        /// Clamps the navigator target to 0 through the pixel overflow on each axis before the base
        /// applies it. Unlike the bar bounds, this range is in pixels.
        /// </summary>
        protected override void OnMouseNavigatorScrolling(Point newValue)
        {
            var sc = ((IChaos)this.Content).Query<IScrollable>();
            Size logicSize = this.AdjustLogicSize(sc.LogicSize);
            Size viewPortsize = sc.LogicViewPort.Size;
            int maxWidth = (logicSize.Width - viewPortsize.Width) < 0 ? 0 : (logicSize.Width - viewPortsize.Width);
            int maxHeight = (logicSize.Height - viewPortsize.Height) < 0 ? 0 : (logicSize.Height - viewPortsize.Height);
            if (newValue.X > maxWidth)
            {
                newValue.X = maxWidth;
            }
            if (newValue.Y > maxHeight)
            {
                newValue.Y = maxHeight;
            }
            if (newValue.X < 0)
            {
                newValue.X = 0;
            }
            if (newValue.Y < 0)
            {
                newValue.Y = 0;
            }
            base.OnMouseNavigatorScrolling(newValue);
        }
        /// <summary>
        /// A gesture is handled only if the base accepts it, a list render with data exists, and
        /// the point falls inside the render's work area. The work area is converted to container
        /// coordinates through the Sandbox. Content that is not a Sandbox rejects the gesture.
        /// </summary>
        protected override bool ShouldProcessGesture(Point position)
        {
            if (base.ShouldProcessGesture(position))
            {
                if (this.ListRender == null)
                {
                    return false;
                }

                ListData listData = this.ListRender.ListData;
                if (listData == null)
                {
                    return false;
                }
                Rectangle visibleWorkArea = this.ListRender.WorkArea;
                Sandbox sandbox = this.Content as Sandbox;
                if (sandbox != null)
                {
                    visibleWorkArea = sandbox.RectangleVisualToContainer(visibleWorkArea);
                    return visibleWorkArea.Contains(this.PointVisualToContainer(position));
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the content's rectangle from the clip so the base paint does not draw over the
        /// area the content occupies. The saved clip is put back afterward so later painting with
        /// the same context is unaffected.
        /// </summary>
        protected override void OnPaint(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            Region originalClip = e.Context.GdiplusGraphics.Clip;
            var visual = ((IChaos)this.Content).Query<IVisual>();
            if (visual != null)
            {
                e.Context.GdiplusGraphics.ExcludeClip(new Rectangle(visual.Location, visual.Size));
            }
            base.OnPaint(e);
            e.Context.GdiplusGraphics.Clip = originalClip;
        }
    }
}
