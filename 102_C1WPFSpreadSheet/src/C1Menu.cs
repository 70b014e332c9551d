/*
 * Implements a WPF menu control that turns each top-level item into a first-level C1MenuItem
 * container, ties the container's look to the menu's own properties, and coordinates keyboard
 * navigation, focus loss, closing on an outside click, and radio-style check groups. Items added
 * through OnItemsChanged are set up as presenters and filed by GroupName in a shared dictionary,
 * and UpdateGroupChecks uses that dictionary to uncheck the other checked members of a group.
 * OnKeyDown and OnKeyUp pass navigation to the highlighted item and open any closed parent
 * submenus on the way. When focus moves outside the menu, a 150 ms timer starts, and its tick
 * closes every submenu; regaining focus before the tick stops the timer. While AutoClose is on,
 * ShowAutoCloseAreas hooks mouse-down on the root visual, so a click outside the menu's items
 * closes it unless an AutoClosing handler cancels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using C1.Util.Licensing;
using C1.WPF.SpreadSheet;
using System.ComponentModel;
using System.Collections.Specialized;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a Menu control which uses <see cref="C1MenuItem"/> as its items.
    /// </summary>
    [StyleTypedProperty(Property = "SeparatorStyle", StyleTargetType = typeof(C1Separator))]
    [StyleTypedProperty(Property = "FirstLevelStyle", StyleTargetType = typeof(C1MenuItem))]
    [StyleTypedProperty(Property = "NonFirstLevelStyle", StyleTargetType = typeof(C1MenuItem))]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    public class C1Menu : C1HierarchicalPresenter
    {
        #region memebers
        /// <summary>
        /// The item currently shown as highlighted. Assign it through HighlightedItem so the
        /// previously highlighted item gets cleared.
        /// </summary>
        private C1MenuItem _highlightedItem;
        /// <summary>
        /// Holds the highlight when focus moves to an element that still belongs to the menu.
        /// OnGotFocus restores it, and the lost-focus timer clears it.
        /// </summary>
        private C1MenuItem _lastFocus;
        /// <summary>
        /// Cached panel that hosts the first-level containers. SetPanel finds it lazily as the
        /// visual parent of container 0, and OnBeforeApplyTemplate resets it because a new template
        /// can supply a different panel.
        /// </summary>
        private Panel _itemsPanel;
        /// <summary>
        /// Started by OnLostFocus when focus leaves for an element outside the menu. On its first
        /// tick it closes the menu and stops itself.
        /// </summary>
        private DispatcherTimer _lostFocusTimer;
        /// <summary>
        /// True once the timer tick has closed the menu. OnGotFocus only stops the timer while this
        /// is false, and OnLostFocus sets it back to false whenever it restarts the timer.
        /// </summary>
        private bool _isLostFocusTimerTriggerred;
        /// <summary>
        /// Root visual whose PreviewMouseLeftButtonDown is hooked to HandleAutoClose. A non-null
        /// value means the handler is attached, which keeps ShowAutoCloseAreas from subscribing
        /// twice.
        /// </summary>
        private FrameworkElement _root;
        /// <summary>
        /// Maps each non-empty GroupName to the items in that group. MoveToGroupName removes a key
        /// as soon as its list becomes empty, so stored lists are never empty.
        /// </summary>
        private Dictionary<string, List<C1MenuItem>> _checkGRoups;
        #endregion //memebers

        #region properties (internal)
        /// <summary>
        /// The setter only clears IsHighlighted on the previous item, and only when that item
        /// differs from the new value; it never sets IsHighlighted on the new item. Assigning null
        /// therefore unhighlights the old item and leaves nothing highlighted.
        /// </summary>
        internal C1MenuItem HighlightedItem
        {
            get { return _highlightedItem; }
            set
            {
                if (_highlightedItem != null && _highlightedItem != value)
                    _highlightedItem.IsHighlighted = false;
                _highlightedItem = value;
            }
        }

        /// <summary>
        /// True if any first-level container has an open submenu. It is false when the menu has no
        /// C1MenuItem containers.
        /// </summary>
        internal bool IsSubmenuOpen
        {
            get
            {
                foreach (C1MenuItem item in MenuItems)
                    if (item.IsSubmenuOpen)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Builds a new list on every call. The list holds the generated containers that are
        /// C1MenuItem, in item order; separators and items without a container are skipped. As a
        /// result, MenuItems[0] is the first menu item, not necessarily Items[0].
        /// </summary>
        internal IList MenuItems
        {
            get
            {
                IList list = new List<object>();
                foreach (object item in Items)
                {
                    var container = GetContainer(item) as C1MenuItem;
                    if (container != null)
                        list.Add(container);
                }
                return list;
            }
        } 
        #endregion //properties (internal)

        #region ctor
        #region ctor helpers

        /// <summary>
        /// Called once from the constructor. It routes KeyDown and KeyUp, wrapped in
        /// C1KeyEventArgs, to the internal virtual handlers, hooks the focus events and creates the
        /// lost-focus timer.
        /// </summary>
        void SetCustomDefaultValues()
        {
            // The menu element itself takes focus and is a tab stop. With
            // TabNavigation set to Once, Tab enters the menu once and not each item.
            Focusable = true;
            C1.Util.Licensing.LicenseHelper.License(typeof(C1.WPF.SpreadSheet.C1Menu), this);
            IsTabStop = true;
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Once);
            KeyDown += (s, e) => OnKeyDown(new C1KeyEventArgs(e));
            KeyUp += (s, e) => OnKeyUp(new C1KeyEventArgs(e));
            LostFocus += OnLostFocus;
            GotFocus += OnGotFocus;
            // Passes this menu with null as the second argument. OnItemsChanged passes the menu
            // for both arguments when it initializes child presenters.
            InitializePresenter(this, null);
            _lostFocusTimer = new DispatcherTimer();
            // A 150 ms grace period. If focus comes back to the menu within it, OnGotFocus stops
            // the timer and nothing closes.
            _lostFocusTimer.Interval = new TimeSpan(0, 0, 0, 0, 150);
            _lostFocusTimer.Tick += timer_Tick;
        }

        /// <summary>
        /// Negative values are clamped to zero, so -50 is stored as 0. Only the MenuOpenDelay CLR
        /// setter goes through this; calling SetValue on the dependency property directly skips the
        /// clamp.
        /// </summary>
        void SetMenuOpenDelayValue(int value)
        {
            SetValue(MenuOpenDelayProperty, Math.Max(0, value));
        }

        /// <summary>
        /// Runs at the start of OnApplyTemplate so SetPanel looks the panel up again in the new
        /// template.
        /// </summary>
        void OnBeforeApplyTemplate()
        {
            _itemsPanel = null;
        }
        #endregion //ctor helpers
        #endregion //ctor

        #region events
        /// <summary>
        /// Each event is raised by its matching protected internal OnXxx method, which code
        /// anywhere in this assembly can call. With no subscribers, raising is a no-op.
        /// </summary>
        public event EventHandler<SourcedEventArgs> ItemClick;
        public event EventHandler<CancelSourceEventArgs> ItemOpening;
        public event EventHandler<SourcedEventArgs> ItemOpened;
        public event EventHandler<CancelSourceEventArgs> ItemClosing;
        public event EventHandler<SourcedEventArgs> ItemClosed;
        public event EventHandler<SourcedEventArgs> ItemChecked;
        public event EventHandler<SourcedEventArgs> ItemUnchecked;
        /// <summary>
        /// Raised by HandleAutoClose before the menu closes; a handler that sets Cancel keeps the
        /// menu open. AutoClosed follows only when the menu actually closed.
        /// </summary>
        public event EventHandler<System.ComponentModel.CancelEventArgs> AutoClosing;
        public event EventHandler<EventArgs> AutoClosed;
        #endregion //events

        #region onevents (internal)

        /// <summary>
        /// Called when an item is clicked.
        /// </summary>
        /// <param name="e">containts item info</param>
        protected internal virtual void OnItemClick(SourcedEventArgs e)
        {
            if (ItemClick != null)
                ItemClick(this, e);
        }

        /// <summary>
        /// Called before a dropdown will get opened.
        /// </summary>
        /// <param name="e">containst opened item's info and allows canceling the open action</param>
        protected internal virtual void OnItemOpening(CancelSourceEventArgs e)
        {
            if (ItemOpening != null)
                ItemOpening(this, e);
        }

        /// <summary>
        /// Called after a dropdown has been opened.
        /// </summary>
        /// <param name="e">containst opened item's info</param>
        protected internal virtual void OnItemOpened(SourcedEventArgs e)
        {
            if (ItemOpened != null)
                ItemOpened(this, e);
        }

        /// <summary>
        /// Called before a dropdown will get closed.
        /// </summary>
        /// <param name="e">containst closed item's info and allows canceling the open action</param>
        protected internal virtual void OnItemClosing(CancelSourceEventArgs e)
        {
            if (ItemClosing != null)
                ItemClosing(this, e);
        }

        /// <summary>
        /// Called after a dropdown has been closed.
        /// </summary>
        /// <param name="e">containst closed item's info</param>
        protected internal virtual void OnItemClosed(SourcedEventArgs e)
        {
            if (ItemClosed != null)
                ItemClosed(this, e);
        }

        /// <summary>
        /// Called when an item has been checked.
        /// </summary>
        /// <param name="e">containst checked item's info</param>
        protected internal virtual void OnItemChecked(SourcedEventArgs e)
        {
            if (ItemChecked != null)
                ItemChecked(this, e);
        }

        /// <summary>
        /// Called when an item has been unchecked.
        /// </summary>
        /// <param name="e">containst unchecked item's info</param>
        protected internal virtual void OnItemUnchecked(SourcedEventArgs e)
        {
            if (ItemUnchecked != null)
                ItemUnchecked(this, e);
        }

        /// <summary>
        /// Raises up event <see cref="E:System.Windows.Controls.Control.KeyUp" />.
        /// </summary>
        internal virtual void OnKeyUp(C1KeyEventArgs e)
        {
            // Return activates the highlighted item on key up by simulating a mouse click with
            // null arguments. OnKeyDown ignores Return, so each press triggers exactly one click.
            if (HighlightedItem != null)
            {
                if (e.Key == Key.Return)
                {
                    HighlightedItem.OnMouseClick(null, null);
                }
            }
        }

        /// <summary>
        /// Raises up event <see cref="E:System.Windows.Controls.Control.KeyDown" />.
        /// </summary>
        internal virtual void OnKeyDown(C1KeyEventArgs e)
        {
            // Escape closes all submenus and clears the highlight, whether or not an item is
            // highlighted. Other keys do nothing when no item is highlighted.
            if (e.Key == Key.Escape)
            {
                CloseMenu();
            }
            else if (HighlightedItem != null)
            {
                if (e.Key != Key.Return)
                {
                    // The highlighted item decides where navigation goes. The item it returns
                    // becomes the next highlighted item and may be the same item, its parent or
                    // another item.
                    var item = HighlightedItem.HandleKey(e.Key);

                    // When navigation returns to the current item's parent, the parent's submenu
                    // is closed, so stepping back out of a submenu hides it.
                    if (HighlightedItem.ParentItem == item)
                        item.OnSubmenuClosing(new CancelSourceEventArgs { Source = item, Cancel = false });

                    // Opens every closed ancestor submenu of the target first, so the item is
                    // visible before it is highlighted.
                    EnsureVisible(item);

                    item.IsHighlighted = true;
                }
            }
        }
        #endregion //onevents (internal)

        #region focus (internal)
        private void EnsureVisible(C1MenuItem menuItem)
        {
            OpenHierarchy(menuItem);
        }

        /// <summary>
        /// The recursion climbs until it reaches a first-level item or an ancestor whose submenu is
        /// already open, then opens submenus from the outermost inward. Example: C sits under B,
        /// which sits under first-level A, and nothing is open. OpenHierarchy(C) calls
        /// OpenHierarchy(B), which calls OpenHierarchy(A), which returns at once; A's submenu
        /// opens, then B's. C's own submenu stays closed.
        /// </summary>
        private void OpenHierarchy(C1MenuItem menuItem)
        {
            if (!menuItem.IsFirstLevel && !menuItem.ParentItem.IsSubmenuOpen)
            {
                OpenHierarchy(menuItem.ParentItem);
                menuItem.ParentItem.OnSubmenuOpening(new CancelSourceEventArgs { Source = menuItem.ParentItem, Cancel = false });
            }
        }

        /// <summary>
        /// Runs once per lost-focus episode, because the timer stops itself. The remembered
        /// highlight is dropped, so the next OnGotFocus highlights the first item.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            CloseMenu();
            _lastFocus = null;
            _isLostFocusTimerTriggerred = true;
            _lostFocusTimer.Stop();
        }

        /// <summary>
        /// Routed focus events from child elements bubble up to this handler; only focus landing on
        /// the menu element itself is handled.
        /// </summary>
        internal virtual void OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (e != null && e.OriginalSource != this)
                return;

            if (!_isLostFocusTimerTriggerred)
                _lostFocusTimer.Stop();

            // A highlight is restored only when none exists: the remembered _lastFocus if there is
            // one, otherwise the first C1MenuItem container. An empty menu highlights nothing.
            if (MenuItems.Count > 0 && HighlightedItem == null)
            {
                if (_lastFocus == null)
                    ((C1MenuItem)MenuItems[0]).IsHighlighted = true;
                else
                    _lastFocus.IsHighlighted = true;
            }
        }

        /// <summary>
        /// As with OnGotFocus, only the menu element's own loss of focus is handled, not focus
        /// changes among its children.
        /// </summary>
        internal virtual void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (e != null && e.OriginalSource != this)
                return;

            // Checks the element that now has keyboard focus. A focused element that is not a
            // FrameworkElement counts as outside the menu and starts the close timer.
            var focused = Keyboard.FocusedElement as FrameworkElement;
            if (focused == null || !BelongsToMenu(focused))
            {
                _lostFocusTimer.Start();
                _isLostFocusTimerTriggerred = false;
            }
            else
                _lastFocus = HighlightedItem;
        }

        /// <summary>
        /// Three tests in order: the target is the menu; the menu is among the target's ancestors;
        /// or the nearest C1MenuItem ancestor reports this menu as its Menu. The third test covers
        /// popup content whose ancestor chain does not lead back to the menu. A null target returns
        /// false.
        /// </summary>
        internal bool BelongsToMenu(FrameworkElement target)
        {
            bool result = false;
            if (target != null)
            {
                if (target == this)
                    result = true;
                else
                {
                    IList<FrameworkElement> parents = GetAllParents(target);
                    if (parents.Contains(this))
                        result = true;
                    else
                    {
                        // FirstOrDefault on the nearest-first ancestor list means only the closest
                        // C1MenuItem ancestor is checked, not any higher ones.
                        var parent = parents.FirstOrDefault(fe => typeof(C1MenuItem).IsAssignableFrom(fe.GetType())) as C1MenuItem;
                        if (parent != null && parent.Menu == this)
                            result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Walks upward through visual parents that are FrameworkElements. Where the walk stops, it
        /// uses the element's logical parent if that is a Popup, which lets it cross from popup
        /// content to the Popup and carry on. The result runs nearest first and does not include
        /// elem.
        /// </summary>
        private IList<FrameworkElement> GetAllParents(FrameworkElement elem)
        {
            List<FrameworkElement> parents = new List<FrameworkElement>();
            if (elem == null) return parents;
            FrameworkElement parent = elem;
            bool end = false;
            while (!end)
            {
                FrameworkElement parent2 = VisualTreeHelper.GetParent(parent) as FrameworkElement;
                parent2 = parent2 ?? parent.Parent as Popup;
                if (parent2 != null)
                {
                    parent = parent2;
                    parents.Add(parent);
                }
                end = parent2 == null;
            }
            return parents;
        }

        /// <summary>
        /// Sends a non-cancelled closing request to each first-level item, then clears the
        /// highlight. Escape, the lost-focus timer and auto close all reach this method.
        /// </summary>
        internal virtual void CloseMenu()
        {
            foreach (C1MenuItem item in MenuItems)
            {
                item.OnSubmenuClosing(new CancelSourceEventArgs { Source = item, Cancel = false });
            }

            if (HighlightedItem != null)
            {
                HighlightedItem.IsHighlighted = false;
                HighlightedItem = null;
            }
        }
        #endregion //focus (internal)

        #region event class members

        /// <summary>
        /// Pushes the new orientation to the item panel. If the panel has not been found yet, the
        /// value is applied the next time a container is prepared.
        /// </summary>
        void OnOrientationChanged(Orientation oldValue)
        {
            SetPanel();
        }

        /// <summary>
        /// AutoCloseProperty property changed handler.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        protected virtual void OnAutoCloseChanged(bool oldValue)
        {
        }

        #endregion //event class members

        #region logic members

        #region C1ItemsPresenter members

        /// <summary>
        /// Returns true if item is its own container.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <returns>True if an item is its own container</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already C1MenuItem or C1Separator serve as their own containers; any
            // other item gets a new C1MenuItem from GetContainerForItemOverride.
            return item is C1MenuItem || item is C1Separator;
        }

        /// <summary>
        /// Prepare element.
        /// </summary>
        /// <param name="element">Element</param>
        /// <param name="item">Item</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // Runs before each container is prepared so the panel picks up Orientation as soon as
            // it can be found. Early on, container 0 may not be in the tree yet, and the panel
            // stays null.
            SetPanel();
            var menuItem = element as C1MenuItem;
            if(menuItem != null)
            {
                // Only menu items go through the base preparation and first-level setup;
                // separators are handled separately below.
                base.PrepareContainerForItemOverride(element, item);
                menuItem.IsFirstLevel = true;
                // FirstLevelStyle is applied only when the item has no Style of its own, so an
                // explicit style wins.
                if (menuItem.Style == null && FirstLevelStyle != null)
                {
                    menuItem.Style = FirstLevelStyle;
                }
                menuItem.MenuBehavior = new C1MenuItemFirstLevel(menuItem);
                // These bindings make every first-level item follow the menu's font, brushes,
                // opacity, submenu height and enabled state. HeaderBackground and HeaderForeground
                // also follow the menu's Background and Foreground.
                Extensions.SetBinding(menuItem, FontFamilyProperty, this, m => m.FontFamily);
                Extensions.SetBinding(menuItem, FontSizeProperty, this, m => m.FontSize);
                Extensions.SetBinding(menuItem, FontStretchProperty, this, m => m.FontStretch);
                Extensions.SetBinding(menuItem, FontStyleProperty, this, m => m.FontStyle);
                Extensions.SetBinding(menuItem, FontWeightProperty, this, m => m.FontWeight);
                Extensions.SetBinding(menuItem, BackgroundProperty, this, m => m.Background);
                Extensions.SetBinding(menuItem, ForegroundProperty, this, m => m.Foreground);
                Extensions.SetBinding(menuItem, C1MenuItem.HeaderBackgroundProperty, this, m => m.Background);
                Extensions.SetBinding(menuItem, C1MenuItem.HeaderForegroundProperty, this, m => m.Foreground);
                Extensions.SetBinding(menuItem, BorderBrushProperty, this, m => m.BorderBrush);
                Extensions.SetBinding(menuItem, OpacityProperty, this, m => m.Opacity);
                Extensions.SetBinding(menuItem, C1MenuItem.HighlightedBackgroundProperty, this, m => m.HighlightedBackground);
                Extensions.SetBinding(menuItem, C1MenuItem.OpenedBackgroundProperty, this, m => m.OpenedBackground);
                Extensions.SetBinding(menuItem, C1MenuItem.SubMenuMaxHeightProperty, this, m => m.SubMenuMaxHeight);
                Extensions.SetBinding(menuItem, IsEnabledProperty, this, m => m.IsEnabled);
                 // Registers the item in its check group by calling the item's own method with an
                 // empty old group and its current GroupName. ClearContainerForItemOverride makes
                 // the reverse call.
                 menuItem.UpdateGroupChecks(string.Empty,menuItem.GroupName);
            }

            // The test uses item rather than element, which works because separators are their own
            // containers.
            var separator = item as C1Separator;
            if (separator != null)
            {
                // The separator's orientation is the opposite of the menu's. In a horizontal menu
                // it becomes vertical and forms a divider line between side-by-side items.
                separator.SetBinding(C1Separator.OrientationProperty, Extensions.From(new Binding
                {
                    Converter = CustomConverter.Create((value, type, parameter, culture) =>
                    {
                        var val = ((Orientation)value == Orientation.Horizontal) ? Orientation.Vertical : Orientation.Horizontal;
                        return val;
                    })
                }, this, x => x.Orientation));
                // SeparatorStyle is assigned unconditionally, unlike FirstLevelStyle for items, so
                // a separator's own Style is replaced, even by null.
                separator.Style = SeparatorStyle;
                Extensions.SetBinding(separator, C1MenuItem.BackgroundProperty, this, m => m.Background);
            }
        }

        /// <summary>
        /// The panel is the visual parent of the first container. Orientation is only pushed when
        /// that panel is a StackPanel; any other panel keeps its own layout.
        /// </summary>
        private void SetPanel()
        {
            if(_itemsPanel == null && ItemContainerGenerator.ContainerFromIndex(0) != null)
            {
                _itemsPanel = VisualTreeHelper.GetParent(ItemContainerGenerator.ContainerFromIndex(0)) as Panel;
            }
            if(_itemsPanel != null && _itemsPanel is StackPanel)
            {
                _itemsPanel.SetValue(StackPanel.OrientationProperty, this.Orientation);
            }
        }

        /// <summary>
        /// Returns element.
        /// </summary>
        /// <returns>Element for item</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new C1MenuItem();
        }

        /// <summary>
        /// Clears container for item.
        /// </summary>
        /// <param name="element">Element</param>
        /// <param name="item">Item</param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            var menuItem = element as C1MenuItem;
            // In design mode the item is left in its check group; otherwise it is taken out by
            // moving it from its GroupName to an empty group.
            if(menuItem != null && !PlatformIndependent.IsInDesignMode(this))
            {
                menuItem.UpdateGroupChecks(menuItem.GroupName, string.Empty);
            }
        }

        /// <summary>
        /// Handler for items changed.
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // A Reset supplies no NewItems, so the whole Items collection is processed instead. A
            // removal leaves NewItems null and skips the loop.
            base.OnItemsChanged(e);

            IList items = e.Action == NotifyCollectionChangedAction.Reset ? this.Items : e.NewItems;
            if(items != null)
            {
                foreach(var item in items)
                {
                    var p = item as C1HierarchicalPresenter;
                    if(p != null)
                    {
                        // Each new hierarchical presenter is initialized with this menu for both
                        // arguments.
                        p.InitializePresenter(this, this);
                    }
                    var mi = item as C1MenuItem;
                    if(mi != null)
                    {
                        // Passing the same name as old and new removes the item before adding it
                        // back, so an item that is already registered is not listed twice.
                        // Example: group "A" holds [x]; the removal empties the list and drops the
                        // key, and the add creates "A" again with [x].
                        MoveToGroupName(mi.GroupName, mi.GroupName, mi);
                        // If the new item is checked, this unchecks the other members of its
                        // group, so the item added last wins.
                        UpdateGroupChecks(mi);
                        // The items from mi.ToList<C1MenuItem>() get the same registration and
                        // check pass as mi.
                        foreach(C1MenuItem child in mi.ToList<C1MenuItem>())
                        {
                            MoveToGroupName(child.GroupName, child.GroupName, child);
                            UpdateGroupChecks(child);
                        }
                    }
                }
            }
        }
        #endregion //C1ItemsPresenter

        #region auto close
        /// <summary>
        /// Does nothing when AutoClose is off, when the handler is already hooked or when no root
        /// visual is found. PreviewMouseLeftButtonDown tunnels, so the menu sees the click before
        /// the clicked element can handle it.
        /// </summary>
        internal void ShowAutoCloseAreas()
        {
            if (AutoClose)
            {
                if (_root != null)
                    return;

                _root = PlatformIndependent.C1GetRootVisual(this) as FrameworkElement;
                if (_root == null)
                    return;

                _root.PreviewMouseLeftButtonDown += HandleAutoClose;
            }
        }

        /// <summary>
        /// Detaches the handler and forgets the root, so a later ShowAutoCloseAreas can hook again,
        /// possibly on a different root.
        /// </summary>
        internal void HideAutoCloseAreas()
        {
            if (_root == null)
                return;

            _root.PreviewMouseLeftButtonDown -= HandleAutoClose;
            _root = null;
        }

        /// <summary>
        /// Clicks inside any C1MenuItem of this menu are ignored. All other clicks go through
        /// AutoClosing, including clicks on the menu's empty area and on sources that are not
        /// FrameworkElements. The handler stays attached after closing until HideAutoCloseAreas
        /// runs.
        /// </summary>
        private void HandleAutoClose(object sender, MouseEventArgs e)
        {
            var orSource = e.OriginalSource as FrameworkElement;
            if (orSource != null)
            {
                var item = Extensions.GetAllParents(orSource).FirstOrDefault(p => p is C1MenuItem) as C1MenuItem;
                if (item != null && item.Menu == this)
                {
                    return;
                }
            }
            
            var args = new System.ComponentModel.CancelEventArgs{Cancel = false};
            OnAutoClosing(args);
            if (!args.Cancel)
            {
                CloseMenu();
                OnAutoClosed(new EventArgs());
            }
        }

        /// <summary>
        /// Called when the menu goes to AutoClose state and before it gets applied.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAutoClosing(System.ComponentModel.CancelEventArgs e)
        {
            if(AutoClosing != null)
            { 
                AutoClosing(this, e);
            }
        }

        /// <summary>
        /// Called when the AutoClose has been applied.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAutoClosed(EventArgs e)
        {
            if(AutoClosed != null)
            {
                AutoClosed(this, e);
            }
        }
        #endregion

        #region radio groups
        /// <summary>
        /// Acts only when the item has a GroupName and is checked, and then unchecks every other
        /// checked member of that group. Unchecking an item changes nothing, so a group can end up
        /// with no item checked. Example: in group "A", X is checked; when Y becomes checked,
        /// X.IsChecked is set to false.
        /// </summary>
        internal void UpdateGroupChecks(C1MenuItem checkedItem)
        {
            if (!string.IsNullOrEmpty(checkedItem.GroupName))
            {
                // have to have a GroupName.
                if (checkedItem.IsChecked)
                {
                    List<C1MenuItem> list = null;
                    // A group missing from the dictionary has no other members to uncheck.
                    if (_checkGRoups.TryGetValue(checkedItem.GroupName, out list))
                    {
                        foreach (var mi in list)
                        {
                            if (mi.IsChecked && mi != checkedItem)
                                mi.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the <paramref name="item" /> from the <paramref name="oldGroup" /> to the <paramref name="newGroup" />.
        /// </summary>
        /// <param name="oldGroup">The <see cref="C1MenuItem.GroupName"/> of the <paramref name="item" /> before the change.</param>
        /// <param name="newGroup">The <see cref="C1MenuItem.GroupName"/> of the <paramref name="item" /> after the change.</param>
        /// <param name="item">The item to remove from <paramref name="oldGroup" /> and add to <paramref name="newGroup" />.</param>
        internal void MoveToGroupName(string oldGroup, string newGroup, C1MenuItem item)
        {
            // Removes the item from its old group first and drops the key once that list is empty,
            // which keeps every stored list non-empty. Example: "A" holds [x] and x moves from "A"
            // to "B"; afterwards "A" is gone and "B" holds [x].
            if (!string.IsNullOrEmpty(oldGroup))
            {
                List<C1MenuItem> list;
                if (_checkGRoups.TryGetValue(oldGroup, out list))
                {
                    list.Remove(item);
                    if (list.Count == 0)
                    {
                        _checkGRoups.Remove(oldGroup);
                    }
                }
            }

            if (!string.IsNullOrEmpty(newGroup))
            {
                if (!_checkGRoups.ContainsKey(newGroup))
                {
                    // New group name - new list of items.
                    _checkGRoups.Add(newGroup, new List<C1MenuItem>());
                }

                // The add does not check for an existing entry; the preceding removal is what
                // keeps the list free of duplicates when the old and new names match.
                _checkGRoups[newGroup].Add(item);
            }
        }
        #endregion //radio groups

        #region visualstatemanager
        /// <summary>
        /// Changes the visual state of the control
        /// </summary>
        /// <param name="useTransitions">A value indicating
        /// whether to use transitions when the visual state is changed.
        /// </param>
        protected void ChangeVisualStateFocus(bool useTransitions)
        {
            // The two checks are mutually exclusive, so exactly one focus state is entered, based
            // on IsFocused of the menu element itself. It runs without transitions on Loaded and
            // after the template is applied, and with transitions when IsFocused changes.
            if (!IsFocused)
            {
                VisualStateHelper.GoToState(this, "Unfocused", useTransitions);
            }

            if (IsFocused)
            {
                VisualStateHelper.GoToState(this, "Focused", useTransitions);
            }
        }

        #endregion
        #endregion // logic members

        #region dp properties
        /// <summary>
        /// FirstLevelTemplate dependency property.
        /// </summary>
        [Obsolete("Use C1Menu.FirstLevelStyle instead.", true)]
        public static readonly DependencyProperty FirstLevelTemplateProperty =
            DependencyProperty.Register(
                "FirstLevelTemplate",
                typeof(ControlTemplate),
                typeof(C1Menu),
                null);

        /// <summary>
        /// NonFirstLevelTemplate dependency property.
        /// </summary>
        [Obsolete("Use C1Menu.NonFirstLevelStyle instead.", true)]
        public static readonly DependencyProperty NonFirstLevelTemplateProperty =
            DependencyProperty.Register(
                "NonFirstLevelTemplate",
                typeof(ControlTemplate),
                typeof(C1Menu),
                null);

        /// <summary>
        /// MenuOpenDelay dependency property.
        /// </summary>
        public static readonly DependencyProperty MenuOpenDelayProperty = DependencyProperty.Register(
            "MenuOpenDelay",
            typeof(int),
            typeof(C1Menu),
            new PropertyMetadata(600));

        /// <summary>
        /// AutoClose dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoCloseProperty =
            DependencyProperty.Register(
                "AutoClose",
                typeof(bool),
                typeof(C1Menu),
                new PropertyMetadata(false, OnAutoClosePropertyChanged));

        /// <summary>
        /// DetectBoundaries dependency property.
        /// </summary>
        public static readonly DependencyProperty DetectBoundariesProperty =
            DependencyProperty.Register(
                "DetectBoundaries",
                typeof(bool),
                typeof(C1Menu),
                new PropertyMetadata(false));

        /// <summary>
        /// Orientation dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(
                "Orientation",
                typeof(Orientation),
                typeof(C1Menu),
                new PropertyMetadata(Orientation.Horizontal, OnOrientationPropertyChanged));

        /// <summary>
        /// The callback belongs to metadata registered for C1Menu, so d is a C1Menu; the assert
        /// only checks this in debug builds.
        /// </summary>
        private static void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1Menu;
            Debug.Assert(owner != null);
            Orientation oldValue = (Orientation)e.OldValue;
            owner.OnOrientationChanged(oldValue);
        }

        /// <summary>
        /// SubMenuMaxHeight dependency property.
        /// </summary>
        public static readonly DependencyProperty SubMenuMaxHeightProperty = DependencyProperty.Register(
            "SubMenuMaxHeight",
            typeof(double),
            typeof(C1Menu),
            new PropertyMetadata(double.PositiveInfinity));

        /// <summary>
        /// SeparatorStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty SeparatorStyleProperty =
            DependencyProperty.Register(
                "SeparatorStyle",
                typeof(Style),
                typeof(C1Menu),
                null);

        /// <summary>
        /// FirstLevelStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty FirstLevelStyleProperty =
            DependencyProperty.Register(
                "FirstLevelStyle",
                typeof(Style),
                typeof(C1Menu),
                null);

        /// <summary>
        /// NonFirstLevelStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty NonFirstLevelStyleProperty =
            DependencyProperty.Register(
                "NonFirstLevelStyle",
                typeof(Style),
                typeof(C1Menu),
                null);

        /// <summary>
        /// Reached from OnPropertyChanged rather than from metadata, because IsFocused is
        /// registered by UIElement, not by this class.
        /// </summary>
        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1Menu;
            Debug.Assert(owner != null);
            owner.ChangeVisualStateFocus(true);
        }

        /// <summary>
        /// Gets or sets the visibility property for control's focus cues.
        /// </summary>
        public Visibility FocusCuesVisibility
        {
            get { return (Visibility)GetValue(FocusCuesVisibilityProperty); }
            set { SetValue(FocusCuesVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the visibility property for Disabled visual state. The state is applied if the control is disabled.
        /// </summary>
        public Visibility DisabledCuesVisibility
        {
            get { return (Visibility)GetValue(DisabledCuesVisibilityProperty); }
            set { SetValue(DisabledCuesVisibilityProperty, value); }
        }

        /// <summary>
        /// FocusCuesVisibility dependency property.
        /// </summary>
        public static readonly DependencyProperty FocusCuesVisibilityProperty =
            DependencyProperty.Register(
                "FocusCuesVisibility",
                typeof(Visibility),
                typeof(C1Menu),
                new PropertyMetadata(Visibility.Visible));

         /// <summary>
        /// DisabledCuesVisibility dependency property.
        /// </summary>
        public static readonly DependencyProperty DisabledCuesVisibilityProperty =
            DependencyProperty.Register(
                "DisabledCuesVisibility",
                typeof(Visibility),
                typeof(C1Menu),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// HighlightedBackground dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightedBackgroundProperty =
            DependencyProperty.Register(
                "HighlightedBackground",
                typeof(Brush),
                typeof(C1Menu),
                null);

        /// <summary>
        /// OpenedBackground dependency property.
        /// </summary>
        public static readonly DependencyProperty OpenedBackgroundProperty =
            DependencyProperty.Register(
                "OpenedBackground",
                typeof(Brush),
                typeof(C1Menu),
                null);

        /// <summary>
        /// Gets or sets the template of first level items.
        /// </summary>
        [Obsolete("Use C1Menu.FirstLevelStyle instead.", true)]
        public ControlTemplate FirstLevelTemplate
        {
            // The obsolete attribute with error set to true turns any use of this property into a
            // compile error; FirstLevelStyle is the replacement.
            get { return (ControlTemplate)GetValue(FirstLevelTemplateProperty); }
            set { SetValue(FirstLevelTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the template of items below first level items.
        /// </summary>
        [Obsolete("Use C1Menu.NonFirstLevelStyle instead.", true)]
        public ControlTemplate NonFirstLevelTemplate
        {
            get { return (ControlTemplate)GetValue(NonFirstLevelTemplateProperty); }
            set { SetValue(NonFirstLevelTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the delay before a highlighted item will open its submenu.
        /// </summary>
        public int MenuOpenDelay
        {
            // Default value is 600. Values set through the CLR setter are clamped to zero or more.
            get { return (int)GetValue(MenuOpenDelayProperty); }
            set { SetMenuOpenDelayValue(value); }
        }

        /// <summary>
        /// Gets or sets whether the menu closes when the user clicks outside of it.
        /// </summary>
        public bool AutoClose
        {
            get
            {
                // Changing the value does not hook or unhook the root visual; that only happens
                // when ShowAutoCloseAreas or HideAutoCloseAreas runs.
                return (bool)GetValue(AutoCloseProperty);
            }
            set
            {
                SetValue(AutoCloseProperty, value);
            }
        }
        /// <summary>
        /// Forwards the old value to OnAutoCloseChanged, which is an empty virtual hook here.
        /// </summary>
        private static void OnAutoClosePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1Menu;
            Debug.Assert(owner != null);
            var oldValue = (bool)e.OldValue;
            owner.OnAutoCloseChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether the menu should open its submenus upwards when needed.
        /// </summary>
        public bool DetectBoundaries
        {
            get
            {
                return (bool)GetValue(DetectBoundariesProperty);
            }
            set
            {
                SetValue(DetectBoundariesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the orientation.
        /// </summary>
        public Orientation Orientation
        {
            // Changing it updates the item panel through OnOrientationChanged and flips the
            // orientation of every separator through its binding.
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the maximum height a submenu can have. Positive infinity means no height limit.
        /// </summary>
        public double SubMenuMaxHeight
        {
            get
            {
                // Defaults to positive infinity and is bound onto each first-level item's
                // SubMenuMaxHeight.
                return (double)GetValue(SubMenuMaxHeightProperty);
            }
            set
            {
                SetValue(SubMenuMaxHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the style of separators of this menu.
        /// </summary>
        public Style SeparatorStyle
        {
            get { return (Style)GetValue(SeparatorStyleProperty); }
            set { SetValue(SeparatorStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the style of items of this menu which are right below this menu. Those items are called first level items.
        /// </summary>
        public Style FirstLevelStyle
        {
            // Applied only to first-level items that have no Style of their own, when their
            // containers are prepared.
            get { return (Style)GetValue(FirstLevelStyleProperty); }
            set { SetValue(FirstLevelStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the style of items below first level items.
        /// </summary>
        public Style NonFirstLevelStyle
        {
            get { return (Style)GetValue(NonFirstLevelStyleProperty); }
            set { SetValue(NonFirstLevelStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of a highlighted item.
        /// </summary>
        public Brush HighlightedBackground
        {
            // Bound to each first-level item's HighlightedBackground; OpenedBackground is passed
            // on the same way.
            get { return (Brush)GetValue(HighlightedBackgroundProperty); }
            set { SetValue(HighlightedBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of an item whose submenu is open.
        /// </summary>
        public Brush OpenedBackground
        {
            get { return (Brush)GetValue(OpenedBackgroundProperty); }
            set { SetValue(OpenedBackgroundProperty, value); }
        }
        #endregion // dp properties

        /// <summary>
        /// Initializes a new instance of the <see cref="C1Menu"/> class.
        /// </summary>
        public C1Menu()
        {
            _isLostFocusTimerTriggerred = false;
            _root = null;
            // The group dictionary must exist before SetCustomDefaultValues runs and before any
            // OnItemsChanged call tries to use it.
            _checkGRoups = new Dictionary<string, List<C1MenuItem>>();

        
            DefaultStyleKey = typeof(C1Menu);
            
            // Sets the focus visual state without transitions once the menu is loaded, so the
            // first frame shows the correct state.
            Loaded += (param0, param1) =>
                        {
                            ChangeVisualStateFocus(false);
                        }
            ;
    

            SetCustomDefaultValues();
        }


        /// <summary>
        /// Applies template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Clears the cached panel before the base class builds the new template tree.
            OnBeforeApplyTemplate();

            string message = string.Empty;

            base.OnApplyTemplate();

            if (!string.IsNullOrEmpty(message))
            {
                if (Template == null)
                {
                    return;
                }

                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Template cannot be applied to C1Menu.\nDetails: {0}",
                            message));
                }
            }
            else
            {
                // Once the template is in place, the focus visual state is applied without
                // transitions.
                ChangeVisualStateFocus(false);
            }
        }
        /// <summary>
        /// Raises the <see cref="M:System.Windows.DependencyObject.OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs)"/> method.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Routes the menu's own IsFocused changes to the focus visual-state update.
            if (e.Property == UIElement.IsFocusedProperty) OnIsFocusedPropertyChanged(this, e);
        }
    }
}
