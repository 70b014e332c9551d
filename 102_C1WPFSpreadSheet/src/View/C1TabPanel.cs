using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using C1.WPF;
using System.Windows.Input;
using System.Diagnostics;

#if MVVM
namespace C1.WPF.SpreadSheet.View
#else
namespace C1.WPF.SpreadSheet
#endif
{
    // C1TabPanelOverlapDirection is built from Enums.cs, which its callers' values fit.

    /// <summary>
    /// Represents a panel that has TabItems.
    /// </summary>
    public class C1TabPanel : Panel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1TabPanel"/> class.
        /// </summary>
        public C1TabPanel()
        {
            SetCustomDefaultValues();
        }

        private void SetCustomDefaultValues()
        {
            // default alignment will be left-top
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Top;
        }
        #region events
        private EventHandler _visibleItemsChanged;

        /// <summary>
        /// Occurs when the set of currently visible items in this entity changes.
        /// </summary>
        internal event EventHandler VisibleItemsChanged
        {
            add
            {
                _visibleItemsChanged += value;
            }
            remove
            {
                _visibleItemsChanged -= value;
            }
        }
        #endregion
        /// <summary>
        /// Specifies the direction of the panel items.
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="C1TabPanel.Orientation"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(C1TabPanel),
            // Set Initial Value to Horizotal
            new PropertyMetadata(Orientation.Horizontal, OnOrientationPropertyChanged));

        private static void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabPanel panel = d as C1TabPanel;
            Debug.Assert(panel != null);
            Orientation oldValue = (Orientation)e.OldValue;
            Orientation newValue = (Orientation)e.NewValue;
            if (newValue != oldValue)
            {
                panel.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Overlap the width of one TabItem over another
        /// </summary>
        internal int Overlap
        {
            get { return (int)GetValue(OverlapProperty); }
            set { SetValue(OverlapProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="C1TabPanel.Overlap"/> dependency property.
        /// </summary>
        internal static readonly DependencyProperty OverlapProperty =
            DependencyProperty.Register("Overlap", typeof(int), typeof(C1TabPanel), new PropertyMetadata(OnOverlapPropertyChanged));

        private static void OnOverlapPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabPanel panel = d as C1TabPanel;
            Debug.Assert(panel != null);
            int oldValue = (int)e.OldValue;
            int newValue = (int)e.NewValue;
            if (newValue != oldValue)
            {
                panel.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Gets or sets the direction in which tab items overlap each other.
        /// </summary>
        internal C1TabPanelOverlapDirection OverlapDirection
        {
            get { return (C1TabPanelOverlapDirection)GetValue(OverlapDirectionProperty); }
            set { SetValue(OverlapDirectionProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="C1TabPanel.OverlapDirection"/> dependency property.
        /// </summary>
        internal static readonly DependencyProperty OverlapDirectionProperty =
            DependencyProperty.Register("OverlapDirection", typeof(C1TabPanelOverlapDirection), typeof(C1TabPanel),
            // Set Initial Value 
            new PropertyMetadata(C1TabPanelOverlapDirection.Left, OnOverlapDirectionPropertyChanged));

        private static void OnOverlapDirectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabPanel panel = d as C1TabPanel;
            Debug.Assert(panel != null);
            C1TabPanelOverlapDirection oldValue = (C1TabPanelOverlapDirection)e.OldValue;
            C1TabPanelOverlapDirection newValue = (C1TabPanelOverlapDirection)e.NewValue;
            if (newValue != oldValue)
            {
                panel.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Gets or sets the quantity of the tab tabs seen at a time.
        /// </summary>
        internal int VisibleItemsCount { get; set; }

        /// <summary>
        /// All items that can be seen now.
        /// </summary>
        internal List<object> VisibleItems { get; set; }

        /// <summary>
        /// The tab control that owns this panel.
        /// </summary>
        internal C1TabControl TabControl;
        #region maintain StartRank

        private int _measureStartRank;

        /// <summary>
        /// In rank of header visible for user at beginning and which can be scrolled
        /// </summary>
        private int _startRank;

        /// <summary>
        /// Restores the first header rank from the temporary rank.
        /// </summary>
        private void DefaultMeasureStartRank()
        {
            _startRank = _measureStartRank;
        }

        /// <summary>
        /// Copies first header rank to temporary rank.
        /// </summary>
        internal void SyncMeasureStartRank()
        {
            _measureStartRank = _startRank;
        }

        /// <summary>
        /// Gets or sets the rank of tab item which headers will be shown first.
        /// </summary>
        internal int StartRank
        {
            get
            {
                return _startRank;
            }

            set
            {
                if (_startRank != value && value >= 0 && value < this.Children.Count)
                {
                    _startRank = value;
                    _measureStartRank = value;
                    InvalidateArrange();
                }
            }
        }
        #endregion
        #region Measure

        void MeasureItems(Size finalSize, double safeOverlap)
        {
            Point nextLocation = new Point();

            for (int rank = 0; rank < TabControl.PinnedItemsCount; rank++)
            {
                int index = TabControl.Ranking.IndexFromRank(rank);
                if (index == -1)
                    continue;

                var tabItem = Children[index] as C1TabItem;

                if ((Orientation == Orientation.Horizontal &&
                    nextLocation.X >= finalSize.Width) ||
                    (Orientation == Orientation.Vertical &&
                    nextLocation.Y >= finalSize.Height))
                {
                    tabItem.RootIsVisible = false;
                    continue;
                }
                tabItem.RootIsVisible = true;
                tabItem.Measure(finalSize);

                if (tabItem.Visibility == Visibility.Visible)
                {
                    if (Orientation == Orientation.Horizontal)
                    {
                        nextLocation.X += tabItem.DesiredSize.Width - safeOverlap;
                    }
                    else
                    {
                        nextLocation.Y += tabItem.DesiredSize.Height - safeOverlap;
                    }
                }
            }

            for (
                int rank =
                    StartRank + TabControl.PinnedItemsCount;
                rank < TabControl.Ranking.RankedCount;
                rank++)
            {
                int index = TabControl.Ranking.IndexFromRank(rank);
                if (index == -1)
                    continue;

                var tabItem = Children[index] as C1TabItem;

                if ((Orientation == Orientation.Horizontal &&
                    nextLocation.X >= finalSize.Width) ||
                    (Orientation == Orientation.Vertical &&
                    nextLocation.Y >= finalSize.Height))
                {
                    tabItem.RootIsVisible = false;
                    continue;
                }
                tabItem.RootIsVisible = true;
                tabItem.Measure(finalSize);

                if (tabItem.Visibility == Visibility.Visible)
                {
                    if (Orientation == Orientation.Horizontal)
                    {
                        nextLocation.X += tabItem.DesiredSize.Width - safeOverlap;
                    }
                    else
                    {
                        nextLocation.Y += tabItem.DesiredSize.Height - safeOverlap;
                    }
                }
            }
            if (TabControl.SelectedIndex != -1 &&
                Children[TabControl.SelectedIndex] as C1TabItem != null)
            {
                (Children[TabControl.SelectedIndex] as C1TabItem).Measure(finalSize);
            }
        }


        /// <summary>
		/// Measures the size required for elements contained within a <see cref="System.Windows.Controls.Panel"/>.
		/// </summary>
		/// <param name="availableSize">The available size that this element can give to child elements. Infinity can be specified as a value to indicate that the element will size to whatever content is available.
		/// </param>
		/// <returns>The size that this element determines it needs during layout, based on its calculations of child element sizes.
		/// </returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            double baseSize = 0;
            double maxSize = 0;
            double overlapSize = 0;
            int inViewItems = 0;
            MeasureItems(availableSize, Overlap);

            for (int i = 0; i < this.Children.Count; i++)
            {
                UIElement child = this.Children[i];
                if ((child as C1TabItem).RootIsVisible &&
                    child.Visibility == Visibility.Visible)
                {
                    if (Orientation == Orientation.Horizontal)
                    {
                        baseSize += child.DesiredSize.Width;
                        maxSize = Math.Max(maxSize, child.DesiredSize.Height);
                    }
                    else
                    {
                        baseSize = Math.Max(baseSize, child.DesiredSize.Width);
                        maxSize += child.DesiredSize.Height;
                    }
                    inViewItems++;
                }
            }

            overlapSize = (inViewItems > 1) ? CalcSafeOverlap() * (inViewItems - 1) : 0;

            if (Orientation == Orientation.Horizontal)
            {
                return new Size(
                    Math.Min(availableSize.Width, Math.Max(0, baseSize - overlapSize)),
                    Math.Min(availableSize.Height, maxSize));
            }
            else
            {
                return new Size(
                    Math.Min(availableSize.Width, baseSize),
                    Math.Min(availableSize.Height, Math.Max(0, maxSize - overlapSize)));
            }
        }

        private double CalcSafeOverlap()
        {
            double safeOverlap = Math.Max(0, Overlap);

            foreach (UIElement child in this.Children)
            {
                C1TabItem tab = child as C1TabItem;

                // detected if it is measured yet
                if (tab != null && !tab.RootIsVisible)
                    continue;

                if (child.Visibility == Visibility.Visible)
                {
                    if (Orientation == Orientation.Horizontal)
                    {
                        safeOverlap = Math.Min(safeOverlap, child.DesiredSize.Width / 2);
                    }
                    else
                    {
                        safeOverlap = Math.Min(safeOverlap, child.DesiredSize.Height / 2);
                    }
                }
            }
            return safeOverlap;
        }
        #endregion

        #region Arrange
        /// <summary>
		/// Positions child elements and determines a <see cref="System.Windows.Controls.Panel"/> derived class's size.
		/// </summary>
		/// <param name="finalSize">The size reserved for this element by an element's parent during layout.
		/// </param>
		/// <returns>A Size that represents the size that is required to arrange child content.
		/// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            DefaultMeasureStartRank();

            ArrangementInfo info = new ArrangementInfo(this.Children.Count);
            var safeOverlap = CalcSafeOverlap();

            // when panel has been resized, StarRank may need to be changed
            // because of this arranging algaritm is two-pass process
            if (finalSize.Width > 0 && finalSize.Height > 0)
            {
                var recalcNeeded = true;
                while (recalcNeeded)
                {
                    recalcNeeded = false;

                    info = CalculatePlaces(finalSize, safeOverlap);

                    // if there is not enough of space to paint all the headers 
                    // and there are invisible ones and we decreasing StartRank by 1 
                    // it really can be visible all of them
                    if (info.ArrangedItems < TabControl.Ranking.RankedCount && StartRank > 0)
                    {
                        int lastrank = TabControl.Ranking.IndexFromRank(StartRank + TabControl.PinnedItemsCount - 1);
                        Size sd = new Size();
                        if (lastrank != -1)
                            sd = this.Children[lastrank].DesiredSize;

                        if (_startRank + info.ArrangedItems == TabControl.Ranking.RankedCount &&
                            (
                            (Orientation == Orientation.Horizontal &&
                            finalSize.Width >= info.UsedWidth + sd.Width - safeOverlap) ||
                            (Orientation == Orientation.Vertical &&
                            finalSize.Height >= info.UsedHeight + sd.Height - safeOverlap)
                            ))
                        {
                            _startRank--;
                            if (_startRank != -1)
                            {
                                int index = TabControl.Ranking.IndexFromRank(_startRank);
                                (Children[index] as C1TabItem).RootIsVisible = true;
                            }
                            recalcNeeded = true;
                        }
                    }
                }
            }

            // filling the dictionary to sort tabitems after arrange because they are in diff postitions now
            var refTiItems = new Dictionary<double, object>();

            for (int i = 0; i < this.Children.Count; i++)
            {
                int rank = TabControl.Ranking.RankFromIndex(i);
                var tabItem = Children[i] as C1TabItem;

                if (!tabItem.RootIsVisible)
                    continue;

                if (rank == -1)
                {
                    tabItem.Arrange(new Rect());
                    continue;
                }
                tabItem.Arrange(info.Places[rank]);

                if (info.Places[rank].Width > 0 && info.Places[rank].Height > 0)
                {
                    if (Orientation == Orientation.Horizontal)
                    {
                        if (!refTiItems.ContainsKey(info.Places[rank].Left))
                            refTiItems.Add(info.Places[rank].Left, TabControl.Items[i]);
                    }
                    else
                    {
                        if (!refTiItems.ContainsKey(info.Places[rank].Top))
                            refTiItems.Add(info.Places[rank].Top, TabControl.Items[i]);
                    }
                }
            }

            SetZIndex();

            if (VisibleItemsCount != info.ArrangedItems)
            {
                VisibleItemsCount = info.ArrangedItems;
                OnVisibleItemsChanged();
            }

            // updating tabitems source collection after arrange for tabitems became in the new order
            TabControl.ChangeVisibleItems(refTiItems.OrderBy(x => x.Key).Select(x => x.Value).ToList());

            return new Size(Math.Max(0, info.UsedWidth), Math.Max(0, info.UsedHeight));
        }

        internal void OnVisibleItemsChanged()
        {
            if (_visibleItemsChanged != null)
            {
                _visibleItemsChanged(this, EventArgs.Empty);
            }
        }

        private ArrangementInfo CalculatePlaces(Size finalSize, double safeOverlap)
        {
            ArrangementInfo info = new ArrangementInfo(this.Children.Count);
            Point nextLocation = new Point();
            bool wasNotArranged = false;

            for
                (
                int rank = 0;
                rank < TabControl.PinnedItemsCount;
                rank++
                )
            {
                int index = TabControl.Ranking.IndexFromRank(rank);
                if (index == -1)
                {
                    info.ArrangedItems++;
                    continue;
                }
                var tabItem = Children[index] as C1TabItem;

                var next = GetRect(nextLocation, tabItem);

                if (tabItem.Visibility == Visibility.Visible)
                {
                    if (Orientation == Orientation.Horizontal)
                    {
                        nextLocation.X += tabItem.DesiredSize.Width - safeOverlap;
                    }
                    else
                    {
                        nextLocation.Y += tabItem.DesiredSize.Height - safeOverlap;
                    }
                }
                if (
                     (tabItem.RootIsVisible &&
                     (
                     (Orientation == Orientation.Horizontal && nextLocation.X + safeOverlap <= finalSize.Width) ||
                     (Orientation == Orientation.Vertical && nextLocation.Y + safeOverlap <= finalSize.Height)
                     )))
                {
                    info.Places[rank] = next;
                    info.ArrangedItems++;
                    if (tabItem.Visibility == Visibility.Visible)
                    {
                        if (Orientation == Orientation.Horizontal)
                        {
                            info.UsedWidth = nextLocation.X + safeOverlap;
                            info.UsedHeight = Math.Max(info.UsedHeight, tabItem.DesiredSize.Height);
                        }
                        else
                        {
                            info.UsedWidth = Math.Max(info.UsedWidth, tabItem.DesiredSize.Width);
                            info.UsedHeight = nextLocation.Y + safeOverlap;
                        }
                    }
                }
                else
                {
                    wasNotArranged = true;
                    break;
                }
            }

            for (
                int rank =
                    StartRank + TabControl.PinnedItemsCount;
                rank < TabControl.Ranking.RankedCount;
                rank++)
            {
                if (wasNotArranged)
                {
                    wasNotArranged = false;
                    break;
                }
                int index = TabControl.Ranking.IndexFromRank(rank);
                if (index == -1)
                {
                    info.ArrangedItems++;
                    continue;
                }
                var tabItem = Children[index] as C1TabItem;
                var next = GetRect(nextLocation, tabItem);
                if (tabItem.Visibility == Visibility.Visible)
                {
                    if (Orientation == Orientation.Horizontal)
                    {
                        nextLocation.X += tabItem.DesiredSize.Width - safeOverlap;
                    }
                    else
                    {
                        nextLocation.Y += tabItem.DesiredSize.Height - safeOverlap;
                    }
                }
                if (
                     tabItem.RootIsVisible &&
                     ((Orientation == Orientation.Horizontal && nextLocation.X + safeOverlap <= finalSize.Width) ||
                     (Orientation == Orientation.Vertical && nextLocation.Y + safeOverlap <= finalSize.Height))
                    )
                {
                    info.Places[rank] = next;
                    info.ArrangedItems++;
                    if (tabItem.Visibility == Visibility.Visible)
                    {
                        if (Orientation == Orientation.Horizontal)
                        {
                            info.UsedWidth = nextLocation.X + safeOverlap;
                            info.UsedHeight = Math.Max(info.UsedHeight, tabItem.DesiredSize.Height);
                        }
                        else
                        {
                            info.UsedWidth = Math.Max(info.UsedWidth, tabItem.DesiredSize.Width);
                            info.UsedHeight = nextLocation.Y + safeOverlap;
                        }
                    }
                }
                else
                {
                    break;
                }
            }

            if (info.UsedWidth < 0 || info.UsedHeight < 0)
            {
                info.UsedWidth = Math.Max(0, info.UsedWidth);
                info.UsedHeight = Math.Max(0, info.UsedHeight);
            }
            return info;
        }


        private void SetZIndex()
        {
            if (Children.Count == 0)
                return;

            int selectedTabIndex = TabControl.SelectedIndex;
            if (selectedTabIndex == -1)
                selectedTabIndex = 0;

            int selectedTabRank = TabControl.Ranking.RankFromIndex(selectedTabIndex);

            switch (OverlapDirection)
            {
                case C1TabPanelOverlapDirection.Right:
                    for (int rank = 0; rank < TabControl.Ranking.RankedCount; rank++)
                    {
                        int index = TabControl.Ranking.IndexFromRank(rank);
                        Panel.SetZIndex(Children[index], Children.Count - rank);
                    }
                    break;
                case C1TabPanelOverlapDirection.Left:
                    for (int rank = 0; rank < TabControl.Ranking.RankedCount; rank++)
                    {
                        int index = TabControl.Ranking.IndexFromRank(rank);
                        Panel.SetZIndex(Children[index], rank);
                    }
                    break;
                case C1TabPanelOverlapDirection.RightLeftFromSelected:
                    for (int rank = 0; rank < selectedTabRank; rank++)
                    {
                        int index = TabControl.Ranking.IndexFromRank(rank);
                        Panel.SetZIndex(Children[index], Children.Count - selectedTabRank + rank);
                    }
                    for (int rank = selectedTabRank; rank < TabControl.Ranking.RankedCount; rank++)
                    {
                        int index = TabControl.Ranking.IndexFromRank(rank);
                        Panel.SetZIndex(Children[index], Children.Count - rank + selectedTabRank);
                    }
                    break;
            }
            Panel.SetZIndex(Children[selectedTabIndex], Children.Count);
        }
        private Rect GetRect(Point nextLocation, UIElement item)
        {
            var fe = item as FrameworkElement;
            // Default to desired size of element
            double height = item.DesiredSize.Height;
            double top = nextLocation.Y;
            double width = item.DesiredSize.Width;
            double left = nextLocation.X;
            if (fe != null)
            {
                if (Orientation == Orientation.Horizontal)
                {
                    switch (fe.VerticalAlignment)
                    {
                        case VerticalAlignment.Bottom:
                            top += this.DesiredSize.Height - item.DesiredSize.Height;
                            break;
                        case VerticalAlignment.Center:
                            top += (this.DesiredSize.Height - item.DesiredSize.Height) / 2;
                            break;
                        case VerticalAlignment.Stretch:
                            height = this.DesiredSize.Height;
                            break;
                        // Top does not require any adjustment, this is the default locatio
                        case VerticalAlignment.Top:
                        default:
                            break;
                    }
                }
                if (Orientation == Orientation.Vertical)
                {
                    switch (fe.HorizontalAlignment)
                    {
                        case HorizontalAlignment.Center:
                            left += (this.DesiredSize.Width - item.DesiredSize.Width) / 2;
                            break;
                        case HorizontalAlignment.Right:
                            left += this.DesiredSize.Width - item.DesiredSize.Width;
                            break;
                        case HorizontalAlignment.Stretch:
                            width = this.DesiredSize.Width;
                            break;
                        // Left does not require any adjustment, this is the default locatio
                        case HorizontalAlignment.Left:
                        default:
                            break;
                    }
                }
                // ceiling because unless the layout rounds, there still will be some pixels
                // not covered becuase of the fact that we are allowing doubles
            }
            return new Rect(
                Math.Ceiling(left),
                Math.Ceiling(top),
                width,
                height);
        }
        #endregion
        #region ArrangementInfo subclass
        private class ArrangementInfo
        {
            public ArrangementInfo(int qty)
            {
                Places = new Rect[qty];
            }

            public Rect[] Places { get; private set; }
            public int ArrangedItems { get; set; }
            public double UsedWidth { get; set; }
            public double UsedHeight { get; set; }
        }
        #endregion
    }
}
