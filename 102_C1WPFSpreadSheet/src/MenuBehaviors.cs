/*
 * Per-item strategies decide how a C1MenuItem reacts to the mouse, which item the arrow, Home and
 * End keys move focus to, and where and how its submenu popup opens. The abstract base holds the
 * item, maps keys to navigation methods in HandleKey and offers wrap-around searches for enabled
 * items. C1MenuItemFirstLevel serves items sitting directly in the menu, C1MenuItemNonFirstLevel
 * serves submenu items with a hover delay, and C1ContextMenuItemBehavior, set by C1MenuList on its
 * items, keeps navigation inside that list. Navigation methods return the item to focus, the
 * current one when nothing moves, and may open or close submenus on the way.
 */
namespace C1.WPF.SpreadSheet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;
    using System.Windows.Controls;
    using System.Windows.Media;

    internal abstract class C1MenuItemBehavior
    {
        /// <summary>
        /// False until the first ShowSubItems has run its handed-off open; from then on IsOpen is
        /// set directly.
        /// </summary>
        private bool _popupLoaded;
        private C1MenuItem _menuItem;

        public C1MenuItem MenuItem
        {
            get { return _menuItem; }
            set { _menuItem = value; }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null item, so MenuItem is dereferenced without checks
        /// throughout.
        /// </summary>
        public C1MenuItemBehavior(C1MenuItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            MenuItem = item;
        }

        #region Handle Eventual UI Notifications

        public abstract void OnMouseEnter(object sender, MouseEventArgs e);

        public abstract void OnMouseLeave(object sender, MouseEventArgs e);

        public abstract void OnMouseClick(object sender, MouseEventArgs e);

        #endregion

        #region Item Behavior

        public abstract C1MenuItem GetNextItem(Orientation orientation);

        public abstract C1MenuItem GetPrevItem(Orientation orientation);

        public abstract C1MenuItem GetFirstItem();

        public abstract C1MenuItem GetLastItem();

        /// <summary>
        /// Up and Down call the vertical navigation, Left and Right the horizontal one, and Home
        /// and End jump to the ends; any other key returns MenuItem unchanged.
        /// </summary>
        public virtual C1MenuItem HandleKey(Key key)
        {
            C1MenuItem next_item = MenuItem;
            switch (key)
            {
                case Key.Down:
                    next_item = GetNextItem(Orientation.Vertical);
                    break;

                case Key.Up:
                    next_item = GetPrevItem(Orientation.Vertical);
                    break;

                case Key.Right:
                    next_item = GetNextItem(Orientation.Horizontal);
                    break;

                case Key.Left:
                    next_item = GetPrevItem(Orientation.Horizontal);
                    break;

                case Key.Home:
                    next_item = GetFirstItem();
                    break;

                case Key.End:
                    next_item = GetLastItem();
                    break;
            }
            return next_item;
        }

        /// <summary>
        /// Clears the open-submenu highlight on every sibling of menuItem other than this
        /// behavior's item, and recurses into the subitems of siblings whose submenus are still
        /// open so nested highlights clear too; the behavior's own item gets the highlight only if
        /// its submenu is open.
        /// </summary>
        public void ResetIsSubmenuOpenVisuals(C1MenuItem menuItem)
        {
            foreach (C1MenuItem sibling in menuItem.GetParentContainers<C1MenuItem>())
            {
                if (sibling != MenuItem)
                {
                    sibling.IsSubmenuOpenVisual = false;
                    if (sibling.IsSubmenuOpen)
                    {
                        foreach (C1MenuItem subItem in sibling.MenuItems)
                            ResetIsSubmenuOpenVisuals(subItem);
                    }
                }
                else if (MenuItem.IsSubmenuOpen)
                {
                    menuItem.IsSubmenuOpenVisual = true;
                }
            }
        }

        /// <summary>
        /// Searches forward from start to the end, then wraps to the items before start, returning
        /// the first enabled one, or null when none is enabled or the list is empty; a negative
        /// start counts as 0. With A (disabled), B (enabled), C (disabled) and start 2, C fails,
        /// then the wrap checks A and returns B.
        /// </summary>
        public C1MenuItem GetNextEnabledItem(IList<C1MenuItem> items, int start)
        {
            int index = Math.Max(start, 0);
            for (; index < items.Count; index++)
            {
                if (items[index].IsEnabled)
                    return items[index];
            }
            for (index = 0; index < start; index++)
            {
                if (items[index].IsEnabled)
                    return items[index];
            }
            return null;
        }

        /// <summary>
        /// Mirror of GetNextEnabledItem: searches down from start, clamped to the last index, then
        /// wraps from the end down to just above start. With four items, start 0 and only the last
        /// one enabled, index 0 fails and the wrap returns index 3.
        /// </summary>
        public C1MenuItem GetPrevEnabledItem(IList<C1MenuItem> items, int start)
        {
            int index = Math.Min(start, items.Count - 1);
            for (; index >= 0; index--)
            {
                if (items[index].IsEnabled)
                    return items[index];
            }
            for (index = items.Count - 1; index > start; index--)
            {
                if (items[index].IsEnabled)
                    return items[index];
            }
            return null;
        }

        #endregion

        #region Popup Behavior

        /// <summary>
        /// Passes GetPreferedLocations as a delegate to Extensions.MakeRelative, so overrides of
        /// that method change the placement.
        /// </summary>
        public virtual void MakeRelative(Popup popup)
        {
            Extensions.MakeRelative(popup, MenuItem, GetPreferedLocations, false);
        }

        /// <summary>
        /// Anchor pairs for the submenu: first the popup's top-left on the item's top-right, so it
        /// opens to the right; then mirrored to the left; then the same two with bottom edges
        /// aligned. The last entry repeats the first.
        /// </summary>
        public virtual List<AnchorMatching> GetPreferedLocations()
        {
            return new List<AnchorMatching>
                {
                    new AnchorMatching { FixedElementAnchor = Anchor.TopRight, MoveableElementAnchor = Anchor.TopLeft },
                    new AnchorMatching { FixedElementAnchor = Anchor.TopLeft, MoveableElementAnchor = Anchor.TopRight },
                    new AnchorMatching { FixedElementAnchor = Anchor.BottomRight, MoveableElementAnchor = Anchor.BottomLeft },
                    new AnchorMatching { FixedElementAnchor = Anchor.BottomLeft, MoveableElementAnchor = Anchor.BottomRight },
                    new AnchorMatching { FixedElementAnchor = Anchor.TopRight, MoveableElementAnchor = Anchor.TopLeft }
                };
        }

        /// <summary>
        /// The first call hands the opening to PlatformIndependent.C1BeginInvoke and sets
        /// _popupLoaded inside that action, so a repeat call made before the action runs hands off
        /// another open; afterwards IsOpen is set directly.
        /// </summary>
        public virtual void ShowSubItems()
        {
            if (_popupLoaded)
            {
                MenuItem._elementSubItemsPopup.IsOpen = true;
            }
            else
            {
                Popup popup = MenuItem._elementSubItemsPopup;
                PlatformIndependent.C1BeginInvoke(popup, new Action(() =>
                {
                    _popupLoaded = true;
                    MenuItem._elementSubItemsPopup.IsOpen = true;
                }));
            }
        }

        #endregion
    }

    internal class C1MenuItemNonFirstLevel : C1MenuItemBehavior
    {
        /// <summary>
        /// One-shot hover timer: each tick stops it, and IsMouseEnterAction records whether the
        /// last event was an enter, the only case in which the tick acts.
        /// </summary>
        private DispatcherTimer _delayTimer;
        private bool _isMouseEnterAction;

        private DispatcherTimer DelayTimer
        {
            get { return _delayTimer; }
            set { _delayTimer = value; }
        }

        private bool IsMouseEnterAction
        {
            get { return _isMouseEnterAction; }
            set { _isMouseEnterAction = value; }
        }

        /// <summary>
        /// The delay is read from Menu.MenuOpenDelay in milliseconds once, here, so later changes
        /// to that property do not reach this item; Menu must be non-null when the behavior is
        /// created.
        /// </summary>
        public C1MenuItemNonFirstLevel(C1MenuItem item)
            : base(item)
        {
            DelayTimer = new DispatcherTimer();
            DelayTimer.Interval = new TimeSpan(0, 0, 0, 0, MenuItem.Menu.MenuOpenDelay);
            DelayTimer.Tick += new EventHandler(MouseActionComplete);
        }

        /// <summary>
        /// Runs after the hover delay. If the pointer entered last, it collapses sibling submenus
        /// and opens this item's submenu when it has items; after a leave it only stops the timer.
        /// </summary>
        private void MouseActionComplete(object sender, EventArgs e)
        {
            DelayTimer.Stop();

            if (IsMouseEnterAction)
            {
                MenuItem.CollapseSibling();

                if (MenuItem.HasItems)
                    MenuItem.OnSubmenuOpening(new CancelSourceEventArgs()
                    {
                        Source = MenuItem,
                        Cancel = false
                    });
            }
        }

        /// <summary>
        /// Restarting the timer on every enter means an item opens only after the pointer has
        /// stayed for the full delay; passing quickly across several items opens none of them,
        /// because each leave turns the pending tick into a no-op.
        /// </summary>
        public override void OnMouseEnter(object sender, MouseEventArgs e)
        {
            ResetIsSubmenuOpenVisuals(MenuItem);
            DelayTimer.Stop();
            IsMouseEnterAction = true;
            DelayTimer.Start();
        }

        /// <summary>
        /// Restarts the timer with the flag cleared, so a pending open from a recent enter ends as
        /// a tick that does nothing.
        /// </summary>
        public override void OnMouseLeave(object sender, MouseEventArgs e)
        {
            DelayTimer.Stop();
            IsMouseEnterAction = false;
            DelayTimer.Start();
        }

        /// <summary>
        /// A click skips the delay: an item with subitems opens its submenu at once, and a leaf
        /// closes the whole menu.
        /// </summary>
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            DelayTimer.Stop();
            if (MenuItem.HasItems)
                MenuItem.OnSubmenuOpening(new CancelSourceEventArgs()
                {
                    Source = MenuItem,
                    Cancel = false
                });
            else
                MenuItem.Menu.CloseMenu();
        }

        /// <summary>
        /// Horizontal: an item with subitems moves into its first enabled one; if none is enabled
        /// and the submenu is closed, it opens it and keeps focus here. Otherwise the first-level
        /// item's behavior steps to the next top-level menu, and focus stays here if the result
        /// still belongs to the same first-level menu. Vertical: an open submenu is entered at its
        /// first enabled item; otherwise the next enabled sibling is chosen, so the last of three
        /// siblings (Index 2) starts the search at 0.
        /// </summary>
        public override C1MenuItem GetNextItem(Orientation orientation)
        {
            C1MenuItem next_item;
            switch (orientation)
            {
                case Orientation.Horizontal:
                    // for non-first-level items it should always open a submenu for horizontal orientation
                    // if it is visible when it has subitems
                    if (MenuItem.HasItems)
                    {
                        next_item = GetNextEnabledItem(MenuItem.MenuItems, 0);
                        if (next_item != null)
                            return next_item;
                        if (MenuItem.IsSubmenuOpen == false)
                        {
                            MenuItem.OnSubmenuOpening(new CancelSourceEventArgs()
                            {
                                Source = MenuItem,
                                Cancel = false
                            });
                            return MenuItem; // submenu item layouting should be updated
                        }
                    }

                    next_item = MenuItem.FirstLevelMenu.MenuBehavior.GetNextItem(Orientation.Horizontal);
                    return next_item.FirstLevelMenu == MenuItem.FirstLevelMenu ? MenuItem : next_item;

                case Orientation.Vertical:
                    if (MenuItem.IsSubmenuOpen == true && MenuItem.HasItems)
                    {
                        next_item = GetNextEnabledItem(MenuItem.MenuItems, 0);
                        return next_item ?? MenuItem;
                    }

                    IList<C1MenuItem> item_list = MenuItem.GetParentContainers<C1MenuItem>();
                    next_item = GetNextEnabledItem(item_list, (MenuItem.Index + 1) % item_list.Count);
                    return next_item ?? MenuItem;
            }
            // should not get here
            return MenuItem;
        }

        /// <summary>
        /// Horizontal: an open submenu is closed and focus stays. Otherwise focus moves up to the
        /// parent item, or, when the parent is first-level, to the previous top-level menu through
        /// its behavior, staying here if that lands in the same first-level menu. Vertical: an open
        /// submenu is entered at its last enabled item; otherwise the previous enabled sibling is
        /// chosen, with Index 0 wrapping to Count - 1.
        /// </summary>
        public override C1MenuItem GetPrevItem(Orientation orientation)
        {
            C1MenuItem prev_item;
            switch (orientation)
            {
                case Orientation.Horizontal:
                    if (MenuItem.IsSubmenuOpen == true)
                    {
                        MenuItem.OnSubmenuClosing(new CancelSourceEventArgs()
                        {
                            Source = MenuItem,
                            Cancel = false
                        });
                        return MenuItem; // submenu item layouting should be updated
                    }

                    if (MenuItem.ParentItem.IsFirstLevel == true)
                    {
                        prev_item = MenuItem.FirstLevelMenu.MenuBehavior.GetPrevItem(Orientation.Horizontal);
                        return prev_item.FirstLevelMenu == MenuItem.FirstLevelMenu ? MenuItem : prev_item;
                    }
                    else
                        return MenuItem.ParentItem;

                case Orientation.Vertical:
                    if (MenuItem.IsSubmenuOpen == true && MenuItem.HasItems)
                    {
                        prev_item = GetPrevEnabledItem(MenuItem.MenuItems, MenuItem.MenuItems.Count - 1);
                        return prev_item ?? MenuItem;
                    }

                    IList<C1MenuItem> item_list = MenuItem.GetParentContainers<C1MenuItem>();
                    prev_item = GetPrevEnabledItem(item_list, MenuItem.Index == 0 ? item_list.Count - 1 : MenuItem.Index - 1);
                    return prev_item ?? MenuItem;
            }
            // should not get here
            return MenuItem;
        }

        /// <summary>
        /// End picks the last enabled item among the siblings, not the subitems, or null when none
        /// is enabled.
        /// </summary>
        public override C1MenuItem GetLastItem()
        {
            return GetPrevEnabledItem(MenuItem.GetParentContainers<C1MenuItem>(), MenuItem.GetParentContainers<C1MenuItem>().Count - 1);
        }

        /// <summary>
        /// Home picks the first enabled sibling, or null when none is enabled.
        /// </summary>
        public override C1MenuItem GetFirstItem()
        {
            return GetNextEnabledItem(MenuItem.GetParentContainers<C1MenuItem>(), 0);
        }

        /// <summary>
        /// Without boundary detection the submenu always opens to the right, so any other placement
        /// left on the popup is replaced before the base opens it.
        /// </summary>
        public override void ShowSubItems()
        {
            // if we don't detect boundaries we need to adjust placement to default Right always
            if (MenuItem.Menu.DetectBoundaries == false && MenuItem._elementSubItemsPopup.Placement != PlacementMode.Right)
            {
                MenuItem._elementSubItemsPopup.Placement = PlacementMode.Right;
            }
            base.ShowSubItems();
        }
    }

    /// <summary>
    /// Behavior for items placed directly in the menu: they open on click, and on hover once some
    /// submenu is open; horizontal keys move between these items and vertical keys enter their
    /// submenus.
    /// </summary>
    internal class C1MenuItemFirstLevel : C1MenuItemBehavior
    {
        public C1MenuItemFirstLevel(C1MenuItem item)
            : base(item)
        {
        }

        #region Handle Eventual UI Notifications

        /// <summary>
        /// While no submenu is open, hovering does nothing, so the first open needs a click.
        /// </summary>
        public override void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // If the user mouses over a menu item while the menu is open - the menu becomes a "regular" 
            // mousemove driven menu and it opens the item that the user is hovering over
            if (MenuItem.Menu.IsSubmenuOpen)
            {
                ResetIsSubmenuOpenVisuals(MenuItem);
                MenuItem.OnSubmenuOpening(new CancelSourceEventArgs()
                {
                    Source = MenuItem,
                    Cancel = false
                });
            }
        }

        public override void OnMouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// A click toggles this item's submenu.
        /// </summary>
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (MenuItem.IsSubmenuOpen)
            {
                MenuItem.OnSubmenuClosing(new CancelSourceEventArgs()
                {
                    Source = MenuItem,
                    Cancel = false
                });
            }
            else
            {
                MenuItem.OnSubmenuOpening(new CancelSourceEventArgs()
                {
                    Source = MenuItem,
                    Cancel = false
                });
            }
        }

        #endregion

        #region Item Behavior

        /// <summary>
        /// Horizontal: moves to the next enabled sibling, wrapping through the modulo, and returns
        /// that sibling's first enabled subitem; if it has none enabled, its submenu is opened and
        /// the sibling itself is returned. With no enabled sibling, focus stays here.
        /// </summary>
        public override C1MenuItem GetNextItem(Orientation orientation)
        {
            C1MenuItem next_item;
            switch (orientation)
            {
                case Orientation.Horizontal:
                    IList<C1MenuItem> item_list = MenuItem.GetParentContainers<C1MenuItem>();
                    next_item = GetNextEnabledItem(item_list, (MenuItem.Index + 1) % item_list.Count);
                    if (next_item != null)
                    {
                        var subItem = GetNextEnabledItem(next_item.MenuItems, 0);
                        if (subItem == null)
                        {
                            next_item.OnSubmenuOpening(new CancelSourceEventArgs()
                            {
                                Source = next_item,
                                Cancel = false
                            });
                            return next_item;
                        }

                        return subItem;
                    }
                    else
                        return MenuItem;

                case Orientation.Vertical:
                    // For first level items we should always select the first subitem if any
                    next_item = GetNextEnabledItem(MenuItem.MenuItems, 0);
                    return next_item ?? MenuItem;
            }

            // should not get here
            return MenuItem;
        }

        /// <summary>
        /// Horizontal: picks the previous enabled sibling, with Index 0 wrapping to the last, and,
        /// like GetNextItem, lands on that sibling's first enabled subitem, opening its submenu
        /// when it has none.
        /// </summary>
        public override C1MenuItem GetPrevItem(Orientation orientation)
        {
            C1MenuItem prev_item;
            switch (orientation)
            {
                case Orientation.Horizontal:
                    IList<C1MenuItem> item_list = MenuItem.GetParentContainers<C1MenuItem>();
                    prev_item = GetPrevEnabledItem(item_list, MenuItem.Index == 0 ? item_list.Count - 1 : MenuItem.Index - 1);
                    if (prev_item != null)
                    {
                        var subItem = GetNextEnabledItem(prev_item.MenuItems, 0);
                        if (subItem == null)
                        {
                            prev_item.OnSubmenuOpening(new CancelSourceEventArgs()
                            {
                                Source = prev_item,
                                Cancel = false
                            });
                            return prev_item;
                        }

                        return subItem;
                    }
                    else
                        return MenuItem;

                case Orientation.Vertical:
                    // for first level items it should always select the last subitem if any
                    prev_item = GetPrevEnabledItem(MenuItem.MenuItems, MenuItem.MenuItems.Count - 1);
                    return prev_item ?? MenuItem;
            }
            return MenuItem;
        }

        /// <summary>
        /// Unlike submenu items, End and Home here choose among this item's own subitems, the last
        /// or first enabled one, or null when none is.
        /// </summary>
        public override C1MenuItem GetLastItem()
        {
            return GetPrevEnabledItem(MenuItem.MenuItems, MenuItem.MenuItems.Count - 1);
        }

        public override C1MenuItem GetFirstItem()
        {
            return GetNextEnabledItem(MenuItem.MenuItems, 0);
        }
        #endregion

        #region Popup Behavior

        /// <summary>
        /// In a horizontal menu the submenu drops below: the popup's top-left sits under the item's
        /// bottom-left, then the right edges are aligned, then come the two variants above the
        /// item, and the last entry repeats the first. A vertical menu uses the base list, which
        /// opens to the side.
        /// </summary>
        public override List<AnchorMatching> GetPreferedLocations()
        {
            if (MenuItem.Menu.Orientation == Orientation.Horizontal)
            {
                return new List<AnchorMatching>
                    {
                        new AnchorMatching { FixedElementAnchor = Anchor.BottomLeft, MoveableElementAnchor = Anchor.TopLeft },
                        new AnchorMatching { FixedElementAnchor = Anchor.BottomRight, MoveableElementAnchor = Anchor.TopRight },
                        new AnchorMatching { FixedElementAnchor = Anchor.TopLeft, MoveableElementAnchor = Anchor.BottomLeft },
                        new AnchorMatching { FixedElementAnchor = Anchor.TopRight, MoveableElementAnchor = Anchor.BottomRight },
                        new AnchorMatching { FixedElementAnchor = Anchor.BottomLeft, MoveableElementAnchor = Anchor.TopLeft }
                    };
            }
            else
            {
                return base.GetPreferedLocations();
            }
        }

        /// <summary>
        /// Opens the popup directly, without the base class's handed-off first open. With boundary
        /// detection off in a vertical menu, a transform shifts the popup right by the item's width
        /// and up by its height.
        /// </summary>
        public override void ShowSubItems()
        {
            Popup popup = MenuItem._elementSubItemsPopup;

            if (MenuItem.Menu.DetectBoundaries == false)
            {
                // other orientation is allowed too, there's no need for subitems to fit inside MenuItem's Width for example
                if (MenuItem.Menu.Orientation == Orientation.Vertical)
                {
                    popup.RenderTransform = new TranslateTransform()
                    {
                        X = MenuItem.ActualWidth,
                        Y = -MenuItem.ActualHeight
                    };
                }
            }
            popup.IsOpen = true;
        }
        #endregion
    }

    // all items in context menu have the same behavior
    internal class C1ContextMenuItemBehavior : C1MenuItemNonFirstLevel
    {
        /// <summary>
        /// C1MenuList gives this behavior to each of its items, so keyboard moves stay inside the
        /// list instead of passing to neighbouring top-level menus as C1MenuItemNonFirstLevel does.
        /// </summary>
        public C1ContextMenuItemBehavior(C1MenuItem item)
            : base(item)
        {
        }

        /// <summary>
        /// Horizontal: moves into the first enabled subitem; if there is none, it opens a closed
        /// submenu, and in every such case focus stays here instead of passing to another menu.
        /// Vertical matches C1MenuItemNonFirstLevel.
        /// </summary>
        public override C1MenuItem GetNextItem(Orientation orientation)
        {
            C1MenuItem next_item = null;
            switch (orientation)
            {
                case Orientation.Horizontal:
                    // for non-first-level items it should always open a submenu for horizontal orientation
                    // if it is visible when it has subitems
                    if (MenuItem.HasItems)
                    {
                        next_item = GetNextEnabledItem(MenuItem.MenuItems, 0);
                        if (next_item == null && MenuItem.IsSubmenuOpen == false)
                        {
                            MenuItem.OnSubmenuOpening(new CancelSourceEventArgs()
                            {
                                Source = MenuItem,
                                Cancel = false
                            });
                        }
                    }
                    return next_item ?? MenuItem;

                case Orientation.Vertical:
                    if (MenuItem.IsSubmenuOpen == true && MenuItem.HasItems)
                    {
                        next_item = GetNextEnabledItem(MenuItem.MenuItems, 0);
                        return next_item ?? MenuItem;
                    }

                    IList<C1MenuItem> item_list = MenuItem.GetParentContainers<C1MenuItem>();
                    next_item = GetNextEnabledItem(item_list, (MenuItem.Index + 1) % item_list.Count);
                    return next_item ?? MenuItem;
            }
            // should not get here
            return MenuItem;
        }

        /// <summary>
        /// Horizontal: closes an open submenu and keeps focus; otherwise it moves up to the parent
        /// item unless this item is first-level, in which case focus stays here. Vertical enters an
        /// open submenu at its last enabled item or moves to the previous enabled sibling, wrapping
        /// from the first to the last.
        /// </summary>
        public override C1MenuItem GetPrevItem(Orientation orientation)
        {
            C1MenuItem prev_item;
            switch (orientation)
            {
                case Orientation.Horizontal:
                    prev_item = MenuItem;
                    if (MenuItem.IsSubmenuOpen == true)
                    {
                        MenuItem.OnSubmenuClosing(new CancelSourceEventArgs()
                        {
                            Source = MenuItem,
                            Cancel = false
                        });
                    }
                    // never select itself as the item to focus next time
                    else if (MenuItem.IsFirstLevel == false)
                    {
                        prev_item = MenuItem.ParentItem;
                    }
                    return prev_item;

                case Orientation.Vertical:
                    if (MenuItem.IsSubmenuOpen == true && MenuItem.HasItems)
                    {
                        prev_item = GetPrevEnabledItem(MenuItem.MenuItems, MenuItem.MenuItems.Count - 1);
                        return prev_item ?? MenuItem;
                    }

                    IList<C1MenuItem> item_list = MenuItem.GetParentContainers<C1MenuItem>();
                    prev_item = GetPrevEnabledItem(item_list, MenuItem.Index == 0 ? item_list.Count - 1 : MenuItem.Index - 1);
                    return prev_item ?? MenuItem;
            }
            // should not get here
            return MenuItem;
        }

        /// <summary>
        /// End and Home choose among the siblings, as in C1MenuItemNonFirstLevel.
        /// </summary>
        public override C1MenuItem GetLastItem()
        {
            return GetPrevEnabledItem(MenuItem.GetParentContainers<C1MenuItem>(), MenuItem.GetParentContainers<C1MenuItem>().Count - 1);
        }

        public override C1MenuItem GetFirstItem()
        {
            return GetNextEnabledItem(MenuItem.GetParentContainers<C1MenuItem>(), 0);
        }

        /// <summary>
        /// Positions the popup through the MakeRelative overload with two extra arguments, both
        /// passed as null here.
        /// </summary>
        public override void MakeRelative(Popup popup)
        {
            Extensions.MakeRelative(popup, MenuItem, GetPreferedLocations, null, null, false);
        }
    }
}
