/*
 * Implements a WPF menu item that is both an entry in a hierarchical menu rooted at a C1Menu and
 * the container of its own child items, shown in a popup. OnApplyTemplate looks up the named
 * template parts, wires mouse enter, leave and click handlers to the header panel and copies the
 * Icon into the icon part; when a required part is missing it throws outside design mode unless
 * the item has no template. Dependency property callbacks drive the behavior: IsSubmenuOpen runs
 * Open or Close and raises the opened or closed event, IsChecked toggles the check icon and group
 * checks, and Command keeps IsEnabled in step with CanExecute. Every event is raised on the item
 * first and then forwarded to the root Menu. Mouse, click and key handling is delegated to a
 * MenuBehavior object, which a parent item assigns when it prepares a child container. The Menu
 * and ParentItem properties throw until the presenter hierarchy is initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace C1.WPF.SpreadSheet
{
    #region TemplatePartAttribute

    // These part names match the string constants below. OnApplyTemplate treats HeaderPanel,
    // SubItemsPopup and SubItemsPresenter as required and ExpandIcon, MenuIcon and CheckIcon as
    // optional, so the optional parts may be null after the template is applied.
    [TemplatePart(Name = "HeaderPanel", Type = typeof(Grid))]
    [TemplatePart(Name = "SubItemsPresenter", Type = typeof(ItemsPresenter))]
    [TemplatePart(Name = "ExpandIcon", Type = typeof(Shape))]
    [TemplatePart(Name = "MenuIcon", Type = typeof(ContentControl))]
    [TemplatePart(Name = "CheckIcon", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "SubItemsPopup", Type = typeof(Popup))]

    #endregion

    #region TemplateVisualStateAttribute

    [TemplateVisualState(Name = "Opened", GroupName = "OpenedStates")]
    [TemplateVisualState(Name = "Closed", GroupName = "OpenedStates")]
    [TemplateVisualState(Name = "NonHighlighted", GroupName = "HighlightedStates")]
    [TemplateVisualState(Name = "Highlighted", GroupName = "HighlightedStates")]

    #endregion

    #region C1MenuItem public class

    /// <summary>
    /// Represents a selectable menu item in a <see cref="C1Menu"/>.
    /// </summary>
    public class C1MenuItem : C1HierarchicalPresenter
    {
        #region private & internal constants
        /// <summary>
        /// These names are passed to GetTemplateChild in OnApplyTemplate. They must match both the
        /// TemplatePart attributes and the x:Name values in the control template, or the lookup
        /// returns null.
        /// </summary>
        internal const string HeaderPanelElementName = "HeaderPanel";
        internal const string ExpandIconElementName = "ExpandIcon";
        internal const string MenuIconElementName = "MenuIcon";
        internal const string CheckIconElementName = "CheckIcon";
        internal const string SubItemsPopupElementName = "SubItemsPopup";
        internal const string SubItemsPresenterElementName = "SubItemsPresenter";


        #region custom default values
        /// <summary>
        /// Called from the constructor. It keeps the item out of keyboard focus and tab order, and
        /// it routes the element's own MouseEnter to OnMouseEnter. InitializeHeaderPanelPart later
        /// attaches the same handler to the header panel as well.
        /// </summary>
        private void SetCustomDefaultValues()
        {
            //the C1MenuItem should not be focusable
            Focusable = false;

            //register MouseEnter
            MouseEnter += OnMouseEnter;

            // TabStop=false by default for this element
            
            IsTabStop = false;
        }
        #endregion

        #endregion private & internal constants

        #region MenuBehavior property

        /// <summary>
        /// Strategy object that receives mouse enter, leave and click, key handling, popup
        /// placement and submenu display. For nested items it is assigned in the parent's
        /// PrepareContainerForItemOverride. OnMouseEnter and OnMouseLeave return early while it is
        /// null, but OnMouseClick, HandleKey, Open and the popup initializer call it without a
        /// check.
        /// </summary>
        internal C1MenuItemBehavior MenuBehavior
        {
            get { return _menuBehavior; }
            set { _menuBehavior = value; }
        }



        #endregion

        #region internal members

        /// <summary>
        /// Set true at the start of OnApplyTemplate and reset to false if a required part is
        /// missing. It gates the highlight, submenu and group-name change handlers, so changes made
        /// before a template loads only update the dependency property.
        /// </summary>
        internal bool _isLoaded;
        /// <summary>
        /// True only after every required part was found. OnAfterApplyTemplate uses it to decide
        /// whether to bring the parts in line with the current property values.
        /// </summary>
        internal bool _templateLoadedProperly = false;
        /// <summary>
        /// Template part references, all null until OnApplyTemplate runs. The optional parts can
        /// stay null afterwards, which is why their users check for null first.
        /// </summary>
        internal Grid _elementHeaderPanel;
        internal Shape _elementExpandIcon;
        internal ContentControl _elementMenuIcon;
        internal FrameworkElement _elementCheckIcon;
        internal Popup _elementSubItemsPopup;
        internal ItemsPresenter _elementSubItemsPresenter;
        /// <summary>
        /// Defaults to false. PrepareContainerForItemOverride sets it to false for every item
        /// generated under another item, and GetFirstLevelMenu climbs ParentItem until it finds an
        /// item where it is true.
        /// </summary>
        private bool _isFirstLevel;
        private C1MenuItemBehavior _menuBehavior; 
        #endregion

        #region internal properties

        internal bool IsFirstLevel
        {
            get { return _isFirstLevel; }
            set { _isFirstLevel = value; }
        }
        #endregion

        #region ParentItem property (parent menuitem of this menuitem)

        /// <summary>
        /// Returns the C1MenuItem that contains the current item. If there is no
        /// C1MenuItem containing the current item, then the return value is null.
        /// If this C1MenuItem was not initialized yet, it throws exception.
        /// </summary>
        public C1MenuItem ParentItem
        {
            get
            {
                // Once ParentPresenter is set, the soft cast returns null when the parent is not a
                // C1MenuItem, for example an item placed directly under the menu. Before that, the
                // getter throws instead of returning null.
                if (ParentPresenter != null)
                {
                    return ParentPresenter as C1MenuItem;
                }
                throw new InvalidOperationException("C1MenuItem must be initialized in order to perform this action");
            }
        }
        #endregion

        #region Parent property
        /// <summary>
        /// Alias for ParentItem. Because it has the same name as the inherited
        /// FrameworkElement.Parent, code typed as C1MenuItem gets this property and not the
        /// logical-tree parent.
        /// </summary>
        [Obsolete("The Parent property overload is obsolete, use the ParentItem property instead.")]
        public C1MenuItem Parent
        {
            get { return ParentItem; }
        }
        #endregion

        #region Menu Test
        /// <summary>
        /// A reference to the root <see cref="C1HierarchicalPresenter"/>, in this case, C1Menu.
        /// If this C1MenuItem was not initialized yet, it throws exception.
        /// </summary>
        public C1Menu Menu
        {
            get
            {
                // There are two separate failure cases: no root presenter yet (not initialized),
                // or a root that is not a C1Menu. The event raisers and Open, Close and Bounds
                // read Menu without guarding, so they throw in the same cases.
                if (RootPresenter != null)
                {
                    if (RootPresenter is C1Menu)
                    {
                        return (C1Menu) RootPresenter;
                    }
                    throw new InvalidOperationException("C1MenuItem must be child of a C1Menu control");
                }
                throw new InvalidOperationException("C1MenuItem must be initialized in order to perform this action");
            }
        }
        #endregion

        #region MenuItems property
        internal IList<C1MenuItem> MenuItems
        {
            // Builds a new list on every call by mapping each entry of Items to its generated
            // container. Entries whose container is not a C1MenuItem, such as separators, are
            // skipped, and callers can change items while iterating the copy.
            get
            {
                IList<C1MenuItem> list = new List<C1MenuItem>();
                C1MenuItem container;
                foreach (object o in Items)
                {
                    container = GetContainer(o) as C1MenuItem;
                    if (container != null)
                    {
                        list.Add(container);
                    }
                }
                return list;
            }
        }
        #endregion

        #region Events

        #region Click

        /// <summary>
        /// Occurs when the user clicks on the menu item.
        /// </summary>
        public event EventHandler<SourcedEventArgs> Click;
        #endregion

        #region SubmenuOpened

        /// <summary>
        /// Occurs when the submenu is actually opened.
        /// </summary>
        public event EventHandler<SourcedEventArgs> SubmenuOpened;
        #endregion

        #region SubmenuClosed

        /// <summary>
        /// Occurs when the submenu has been closed.
        /// </summary>
        public event EventHandler<SourcedEventArgs> SubmenuClosed;
        #endregion

        #region SubmenuOpening

        /// <summary>
        /// Occurs when the submenu is about to open.
        /// </summary>
        public event EventHandler<CancelSourceEventArgs> SubmenuOpening;
        #endregion

        #region SubmenuClosing

        /// <summary>
        /// Occurs when the submenu is about to close.
        /// </summary>
        public event EventHandler<CancelSourceEventArgs> SubmenuClosing;
        #endregion

        #region Checked
        /// <summary>
        /// Occurs when the C1MenuItem becames checked.
        /// </summary>
        public event EventHandler<SourcedEventArgs> Checked;
        #endregion

        #region Unchecked
        /// <summary>
        /// Occurs when the C1MenuItem is unchecked.
        /// </summary>
        public event EventHandler<SourcedEventArgs> Unchecked;
        #endregion
        #endregion

        #region event triggers

        #region SubmenuOpened
        /// <summary>
        /// Raises the <see cref="SubmenuOpened"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnSubmenuOpened(SourcedEventArgs e)
        {
            // Local SubmenuOpened handlers run first and the root Menu is notified second. The
            // same order is used by every raiser below.
            if (SubmenuOpened != null) SubmenuOpened(this, e);
            Menu.OnItemOpened(e);
        }
        #endregion

        #region SubmenuClosed
        /// <summary>
        /// Raises the <see cref="SubmenuClosed"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnSubmenuClosed(SourcedEventArgs e)
        {
            if (SubmenuClosed != null) SubmenuClosed(this, e);
            Menu.OnItemClosed(e);
        }
        #endregion

        #region OnClick
        /// <summary>
        /// Raises the <see cref="Click"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnClick(SourcedEventArgs e)
        {
            // Click handlers and the menu's handler both run before the command. CanExecute is
            // evaluated only afterwards, so a handler that changes CommandParameter affects both
            // the check and the execution. When no command is set, only the events are raised.
            if (Click != null) Click(this, e);
            Menu.OnItemClick(e);
            // fire the event now.
            if (Command != null)
            {
                if (Command.CanExecute(CommandParameter))
                {
                    Command.Execute(CommandParameter);
                }
            }
        }
        #endregion

        #region OnSubmenuClosing
        /// <summary>
        /// Raises the <see cref="SubmenuClosing"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected internal virtual void OnSubmenuClosing(CancelSourceEventArgs e)
        {
            // Does nothing when the submenu is already closed. Otherwise it first asks every child
            // item to close through this same method, so closing runs depth first down the open
            // branch. Any child cancellation makes e.Cancel true, and this overwrites whatever the
            // caller passed. For example, with two children where the second cancels, e.Cancel is
            // true before this item's handlers run; a handler can still set it back to false. Only
            // a final non-cancelled result sets IsSubmenuOpen to false, and that change triggers
            // Close through the property callback.
            if (IsSubmenuOpen)
            {
                bool cancel = false;
                foreach (C1MenuItem item in MenuItems)
                {
                    // Each child gets its own arguments with itself as Source, so one child's
                    // Cancel flag cannot leak into a sibling's check.
                    CancelSourceEventArgs ev = new CancelSourceEventArgs { Source = item, Cancel = false };
                    item.OnSubmenuClosing(ev);
                    cancel = cancel || ev.Cancel;
                }
                e.Cancel = cancel;

                if (SubmenuClosing != null)
                {
                    SubmenuClosing(this, e);
                }
                Menu.OnItemClosing(e);

                if (!e.Cancel)
                {
                    IsSubmenuOpen = false;
                }
            }
        }
        #endregion

        #region OnSubmenuOpening
        /// <summary>
        /// Raises the <see cref="SubmenuOpening"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected internal virtual void OnSubmenuOpening(CancelSourceEventArgs e)
        {
            // Skipped when the submenu is already open, so repeated requests raise no duplicate
            // events. If neither the item handlers nor the menu set Cancel, IsSubmenuOpen becomes
            // true, and the property callback then runs Open and raises SubmenuOpened.
            if (!IsSubmenuOpen)
            {
                if (SubmenuOpening != null)
                {
                    SubmenuOpening(this, e);
                }
                Menu.OnItemOpening(e);

                if (!e.Cancel)
                {
                    IsSubmenuOpen = true;
                }
            }
        }
        #endregion

        #region OnChecked
        /// <summary>
        /// Raises the <see cref="Checked"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnChecked(SourcedEventArgs e)
        {
            // Reached only from OnIsCheckedChanged, and only for checkable items that have a
            // CheckIcon part.
            if (Checked != null) Checked(this, e);
            Menu.OnItemChecked(e);
        }
        #endregion

        #region OnUnchecked
        /// <summary>
        /// Raises the <see cref="Unchecked"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnUnchecked(SourcedEventArgs e)
        {
            if (Unchecked != null) Unchecked(this, e);
            Menu.OnItemUnchecked(e);
        }
        #endregion
        #endregion event triggers

        #region methods

        private void InitializeMenuIconPart()
        {
            // Initial copy of Icon into the freshly found part. OnIconChanged keeps the two in
            // step after later changes to Icon.
            _elementMenuIcon.Content = Icon;
        }

        private void OnIconChanged(object oldValue)
        {
            // Before the template is applied there is no part, and the new value is picked up
            // later by InitializeMenuIconPart.
            if (_elementMenuIcon != null) _elementMenuIcon.Content = Icon;
        }

        private void OnBeforeApplyTemplate()
        {
            // Empties the old icon part before the template is replaced. An element can be the
            // content of only one parent, so an Icon that is itself a UI element has to be
            // detached before the new part receives it.
            if (_elementMenuIcon != null) _elementMenuIcon.Content = null;
        }

        private void OnAfterApplyTemplate()
        {
            // Replays state that was set before the template existed. The expand arrow shows only
            // when there are child items, and the check mark only when the item is both checkable
            // and checked. Calling the submenu and highlight handlers with oldValue false makes an
            // item that was already open or highlighted open its popup and notify the menu now.
            if (_templateLoadedProperly)
            {
                if (_elementExpandIcon != null)
                {
                    _elementExpandIcon.Visibility = HasItems ? Visibility.Visible : Visibility.Collapsed;
                }

                if (_elementCheckIcon != null)
                {
                    _elementCheckIcon.Visibility = IsCheckable && IsChecked ? Visibility.Visible : Visibility.Collapsed;
                }

                if (IsSubmenuOpen) OnIsSubmenuOpenChanged(false);

                if (IsHighlighted) OnIsHighlightedChanged(false);
            }
        }

        #region Mouse Events

        /// <summary>
        /// Represents a mouse enter handler that operates on current C1MenuItem and its children.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        protected internal virtual void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Has no effect until a behavior is assigned. The highlight is taken from IsMouseOver
            // rather than set to true, so it reflects where the pointer actually is after the
            // behavior has run.
            if (MenuBehavior == null) return;

            MenuBehavior.OnMouseEnter(sender, e);

            IsHighlighted = IsMouseOver;
        }

        /// <summary>
        /// Represents a mouse leave handler that operates on current C1MenuItem and its children.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        protected internal virtual void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Mirrors OnMouseEnter: it delegates to the behavior first, then recomputes the
            // highlight from IsMouseOver, which normally clears it once the pointer has left the
            // element.
            if (MenuBehavior == null) return;

            MenuBehavior.OnMouseLeave(sender, e);

            IsHighlighted = IsMouseOver;

        }

        /// <summary>
        /// Called before the <see cref="E:System.Windows.UIElement.MouseRightButtonDown" /> event occurs.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            // Marking the event handled stops it from bubbling to the parent items and the menu.
            e.Handled = true;
        }

        /// <summary>
        /// Represents a mouse down and then mouse up (click) handler that operates on current C1MenuItem and its children.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        protected internal virtual void OnMouseClick(object sender, MouseEventArgs e)
        {
            // The check state is toggled first, which raises Checked or Unchecked through the
            // property callback. Click handlers therefore already see the new IsChecked value.
            // Focus is then moved to the menu before OnClick raises Click and runs the command.
            if (IsCheckable)
            {
                IsChecked = !IsChecked;
            }

            MenuBehavior.OnMouseClick(sender, e);
            Menu.Focus();

            
            // fire the event
            OnClick(new SourcedEventArgs { Source = this });
        }
        #endregion

        #region change on property changed

        private void OnIsHighlightedChanged(bool oldValue)
        {
            // Only false-to-true transitions on a loaded item are recorded as the menu's
            // HighlightedItem. Clearing the highlight does not reset that reference.
            if (_isLoaded)
            {
                if (!oldValue && IsHighlighted)
                {
                    Menu.HighlightedItem = this;
                }
            }
        }

        private void OnIsSubmenuOpenChanged(bool oldValue)
        {
            if (_isLoaded)
            {
                // The opened look and ForceMouseOver are true only when the submenu is open and
                // there are child items. A leaf item with IsSubmenuOpen true therefore stays in
                // the Closed visual state, although Open still runs and SubmenuOpened is still
                // raised.
                IsSubmenuOpenVisual = ForceMouseOver = IsSubmenuOpen && HasItems;

                if (IsSubmenuOpen)
                {
                    // fire SubmenuOpened event
                    Open();
                    OnSubmenuOpened(new SourcedEventArgs { Source = this });
                }
                else
                {
                    // fire SubmenuClosed event
                    Close();
                    OnSubmenuClosed(new SourcedEventArgs { Source = this });
                }
            }
        }

        private void OnIsCheckedChanged(bool oldValue)
        {
            // Without a CheckIcon part, or when the item is not checkable, neither the icon nor
            // the Checked and Unchecked events are updated. The group refresh below runs in every
            // case.
            if (IsCheckable && _elementCheckIcon != null)
            {
                if (IsChecked)
                {
                    _elementCheckIcon.Visibility = Visibility.Visible;

                    // fire the event
                    OnChecked(new SourcedEventArgs { Source = this });
                }
                else
                {
                    _elementCheckIcon.Visibility = Visibility.Collapsed;

                    // fire the event
                    OnUnchecked(new SourcedEventArgs { Source = this });
                }
            }

            // A soft cast is used instead of the Menu property, so checking an item that is not
            // yet attached to a C1Menu skips the group update instead of throwing.
            C1Menu c1Menu = RootPresenter as C1Menu;
            if (c1Menu != null)
            {
                c1Menu.UpdateGroupChecks(this);
            }
        }

        private void OnGroupNameChanged(string oldGroup)
        {
            // Before the template loads, the new name is not registered here. It is picked up when
            // the parent prepares the container or when the item is added to a parent's Items.
            if (_isLoaded)
            {
                UpdateGroupChecks(oldGroup, GroupName);
            }
        }

        internal void UpdateGroupChecks(string oldGroup, string newGroup)
        {
            // The item is first moved from its old group to its new group in the menu's registry,
            // and then the menu reconciles check states against that group. The order matters so
            // the reconcile sees the new membership. Prepare passes String.Empty as the old name
            // and Clear passes it as the new name.
            Menu.MoveToGroupName(oldGroup, newGroup, this);
            Menu.UpdateGroupChecks(this);
        }

        private void OnCommandChanged(ICommand oldValue)
        {
            // Unsubscribing from the previous command stops its CanExecuteChanged from keeping
            // this item's IsEnabled updated after the command is replaced. The refresh at the end
            // brings IsEnabled in line right away, without waiting for an event.
            if (oldValue != null)
            {
                oldValue.CanExecuteChanged -= RefreshCommandCanExecute;
            }
            if (Command != null)
            {
                Command.CanExecuteChanged += RefreshCommandCanExecute;
            }
            RefreshCommandCanExecute(this, EventArgs.Empty);
        }

        private void OnCommandParameterChanged(object oldValue)
        {
            // CanExecute takes the parameter, so a new parameter can change whether the item is
            // enabled.
            RefreshCommandCanExecute(this, EventArgs.Empty);
        }
        #endregion

        #region command handling
        private void RefreshCommandCanExecute(object sender, EventArgs e)
        {
            // With no command the item is enabled. Otherwise IsEnabled follows
            // CanExecute(CommandParameter), and it is rewritten on every command change, parameter
            // change or CanExecuteChanged event.
            IsEnabled = Command == null || Command.CanExecute(CommandParameter);
        }
        #endregion
        internal C1MenuItem HandleKey(Key e)
        {
            // Returns whatever item the behavior selects for the key. There is no null check on
            // the behavior.
            return MenuBehavior.HandleKey(e);
        }

        #region template parts initializers
        private void InitializeHeaderPanelPart()
        {
            // listen to mouse events
            _elementHeaderPanel.MouseEnter += OnMouseEnter;
            // Leave is wired only on the header panel, while enter is also wired on the whole
            // element in SetCustomDefaultValues.
            _elementHeaderPanel.MouseLeave += OnMouseLeave;

            // listen to click event (because only mouse down + mouse up = click)
            C1MouseHelper h = new C1MouseHelper(_elementHeaderPanel);
            // The helper wraps the header panel and raises MouseClick, which leads into
            // OnMouseClick.
            h.MouseClick += OnMouseClick;
        }

        private void InitializeSubItemsPopupPart()
        {
            try
            {
                // Reading Menu throws for an item that is not yet attached to a C1Menu. The empty
                // catch absorbs that, and in that case the LayoutUpdated subscription below is
                // never attached.
                if (Menu.DetectBoundaries) MenuBehavior.MakeRelative(_elementSubItemsPopup);
                
                // While the submenu is open and has children, every layout pass of the popup asks
                // the behavior to show the sub items again, so their display is refreshed after
                // each layout pass.
                _elementSubItemsPopup.LayoutUpdated += (s, e) =>
                {
                    if (IsSubmenuOpen && HasItems) MenuBehavior.ShowSubItems();
                };
                
            }
            catch{}
        }
        #endregion

        internal Rect Bounds
        {
            get
            {
                // The header panel's origin is transformed into the menu's coordinate space, and
                // the rectangle is sized by the panel's actual size. For example, a header at (10,
                // 30) inside the menu with a size of 80×22 gives Rect(10, 30, 80, 22). It needs
                // the template to be loaded and Menu to be resolvable.
                FrameworkElement target = Menu;
                Point position = _elementHeaderPanel.C1TransformToVisual(target).Transform(new Point(0, 0));
                Rect rect = new Rect(position.X, position.Y, _elementHeaderPanel.ActualWidth, _elementHeaderPanel.ActualHeight);

                return rect;

            }
        }

        #region Open & close

        private void Open()
        {
            // Siblings are asked to close before anything else, so at most one branch per level
            // stays open unless a sibling cancels its own closing.
            CollapseSibling();

            if (HasItems)
            {
                // fire SubmenuOpening for the parent
                if (ParentItem != null)
                {
                    // Makes sure the ancestor chain is open. When the parent is already open, its
                    // OnSubmenuOpening returns immediately, so the call only acts on a closed
                    // parent.
                    ParentItem.OnSubmenuOpening(new CancelSourceEventArgs { Source = ParentItem, Cancel = false });
                }

                // request focus so that it is actually possible for
                // _elementSubItemsPopup to get focus.
                Menu.Focus();

                // show auto close areas
                Menu.ShowAutoCloseAreas();

                // show the submenu items
                if (_isLoaded && !_elementSubItemsPopup.IsOpen)
                {
                    // The popup-open check avoids showing the sub items twice when the item is
                    // already displayed.
                    MenuBehavior.ShowSubItems();
                }
            }
        }

        private void Close()
        {
            // mark all children that they are not highlighted
            foreach (C1MenuItem item in MenuItems)
            {
                item.IsHighlighted = false;
            }

            // close popup
            if (HasItems && _isLoaded)
            {
                _elementSubItemsPopup.IsOpen = false;
            }

            // hide auto close areas
            Menu.HideAutoCloseAreas();
        }

        internal void CollapseSibling()
        {
            // GetParentContainers yields the containers under the same parent, this item included,
            // so it is skipped. Each sibling closes through the cancellable path, and a handler
            // can keep it open.
            foreach (C1MenuItem item in GetParentContainers<C1MenuItem>())
            {
                if (item != this) item.OnSubmenuClosing(new CancelSourceEventArgs { Source = item, Cancel = false });
            }
        }
        #endregion
        
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // C1MenuItem or C1Separator instances placed directly in Items are used as their own
            // containers. Any other data item gets a new C1MenuItem from
            // GetContainerForItemOverride.
            return item is C1MenuItem || item is C1Separator;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {

            C1MenuItem c1MenuItem = element as C1MenuItem;
            // This branch runs for C1MenuItem containers outside design mode. It marks the item as
            // nested, applies the menu's NonFirstLevelStyle only when the item has no style of its
            // own, runs base preparation, assigns a behavior and binds appearance to this parent.
            // Base preparation is called only inside this branch.
            if (c1MenuItem != null && !PlatformIndependent.IsInDesignMode(this))
            {
                c1MenuItem.IsFirstLevel = false;
                if (c1MenuItem.Style == null && Menu.NonFirstLevelStyle != null)
                {
                    c1MenuItem.Style = Menu.NonFirstLevelStyle;
                }
                base.PrepareContainerForItemOverride(element, item);
                // The behavior kind is inherited: children of an item with a context-menu behavior
                // get a context-menu behavior, and all others get the nested-level behavior.
                if (MenuBehavior is C1ContextMenuItemBehavior)
                {
                    c1MenuItem.MenuBehavior = new C1ContextMenuItemBehavior(c1MenuItem);
                }
                else
                {
                    c1MenuItem.MenuBehavior = new C1MenuItemNonFirstLevel(c1MenuItem);
                }

                // binding
                c1MenuItem.SetBinding(FontFamilyProperty, this, (m => m.FontFamily));
                // These bindings make each child follow its parent's font, brushes, opacity,
                // highlight and opened brushes, submenu height limit and enabled state. A change
                // on any ancestor therefore cascades down the tree.
                c1MenuItem.SetBinding(FontSizeProperty, this, (m => m.FontSize));
                c1MenuItem.SetBinding(FontStretchProperty, this, (m => m.FontStretch));
                c1MenuItem.SetBinding(FontStyleProperty, this, (m => m.FontStyle));
                c1MenuItem.SetBinding(FontWeightProperty, this, (m => m.FontWeight));
                c1MenuItem.SetBinding(BackgroundProperty, this, (m => m.Background));
                c1MenuItem.SetBinding(ForegroundProperty, this, (m => m.Foreground));
                // The child's header brushes are bound to the parent's Background and Foreground,
                // not to the parent's header brushes.
                c1MenuItem.SetBinding(HeaderBackgroundProperty, this, (m => m.Background));
                c1MenuItem.SetBinding(HeaderForegroundProperty, this, (m => m.Foreground));
                c1MenuItem.SetBinding(BorderBrushProperty, this, (m => m.BorderBrush));
                c1MenuItem.SetBinding(OpacityProperty, this, (m => m.Opacity));
                c1MenuItem.SetBinding(HighlightedBackgroundProperty, this, (m => m.HighlightedBackground));
                c1MenuItem.SetBinding(OpenedBackgroundProperty, this, (m => m.OpenedBackground));
                c1MenuItem.SetBinding(SubMenuMaxHeightProperty, this, (m => m.SubMenuMaxHeight));
                // Disabling a parent item disables its children through this binding.
                c1MenuItem.SetBinding(IsEnabledProperty, this, (m => m.IsEnabled));

                // Registers the prepared item under its own group in the menu.
                // ClearContainerForItemOverride undoes this with the reverse call.
                c1MenuItem.UpdateGroupChecks(String.Empty, c1MenuItem.GroupName);
            }

            // The check uses the data item rather than the container, so it matches only
            // separators placed directly in Items. They are made horizontal, styled from the menu
            // and given the parent's background.
            C1Separator separator = item as C1Separator;
            if (separator != null)
            {
                separator.Orientation = Orientation.Horizontal;
                separator.Style = Menu.SeparatorStyle;

                // binding
                separator.SetBinding(BackgroundProperty, this, (m => m.Background));
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // The new container has no behavior yet. PrepareContainerForItemOverride assigns it
            // right after the item generator creates it.
            return new C1MenuItem();
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            // Once the base has cleared the container, the item is moved out of its group so the
            // menu no longer reconciles checks against it.
            base.ClearContainerForItemOverride(element, item);
            C1MenuItem c1MenuItem = element as C1MenuItem;
            if (c1MenuItem != null && !PlatformIndependent.IsInDesignMode(this))
            {
                c1MenuItem.UpdateGroupChecks(c1MenuItem.GroupName, string.Empty);
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // A Reset walks the whole Items collection. Other actions walk only NewItems, which is
            // null for removals, so the loop is skipped in that case.
            IList list = (e.Action == NotifyCollectionChangedAction.Reset ? Items : e.NewItems);
            if (list != null)
            {
                C1Menu c1Menu = RootPresenter as C1Menu;

                foreach (object item in list)
                {
                    C1HierarchicalPresenter presenter = item as C1HierarchicalPresenter;
                    if (presenter != null)
                    {
                        // Items that are presenters get this item as their parent presenter. This
                        // is what lets ParentItem and Menu resolve for items added directly.
                        presenter.InitializePresenter(null, this);
                    }

                    C1MenuItem c1MenuItem = item as C1MenuItem;
                    // Group registration needs a C1Menu root. When this item is not attached to
                    // one, added items and their descendants stay unregistered until a later Reset
                    // or container preparation.
                    if (c1MenuItem != null && c1Menu != null)
                    {
                        // Passing the same name as old and new registers the item under its
                        // current group. The loop then does the same for every descendant returned
                        // by ToList.
                        c1Menu.MoveToGroupName(c1MenuItem.GroupName, c1MenuItem.GroupName, c1MenuItem);
                        c1Menu.UpdateGroupChecks(c1MenuItem);

                        foreach (C1MenuItem childMenuItem in c1MenuItem.ToList<C1MenuItem>())
                        {
                            c1Menu.MoveToGroupName(childMenuItem.GroupName, childMenuItem.GroupName, childMenuItem);
                            c1Menu.UpdateGroupChecks(childMenuItem);
                        }
                    }
                }
            }
        }

        public int Index
        {
            get
            {
                // The position among the items under the same parent. Following IList.IndexOf, it
                // is -1 when this item is not among them.
                return GetParentContainers<C1MenuItem>().IndexOf(this);
            }
        }

        internal C1MenuItem FirstLevelMenu
        {
            get { return GetFirstLevelMenu(this); }
        }

        private C1MenuItem GetFirstLevelMenu(C1MenuItem currentItem)
        {
            // The search climbs ParentItem until it reaches an item flagged IsFirstLevel. For a
            // chain C → B → A where only A is first-level, starting at C recurses twice and
            // returns A.
            if (currentItem.IsFirstLevel)
                return currentItem;
            else
                return GetFirstLevelMenu(currentItem.ParentItem);
        }

        protected void ChangeVisualStateOpened(bool useTransitions)
        {
            // Maps IsSubmenuOpenVisual onto the OpenedStates group. The constructor's Loaded
            // handler and OnApplyTemplate pass false to switch without animation, and the property
            // callback passes true.
            if (!IsSubmenuOpenVisual)
            {
                VisualStateHelper.GoToState(this, "Closed", useTransitions);
            }
            if (IsSubmenuOpenVisual)
            {
                VisualStateHelper.GoToState(this, "Opened", useTransitions);
            }
        }

        protected void ChangeVisualStateHighlighted(bool useTransitions)
        {
            // Maps IsHighlighted onto the HighlightedStates group, the same way the opened states
            // are mapped.
            if (!IsHighlighted)
            {
                VisualStateHelper.GoToState(this, "NonHighlighted", useTransitions);
            }
            if (IsHighlighted)
            {
                VisualStateHelper.GoToState(this, "Highlighted", useTransitions);
            }
        }
        #endregion

        #region properties

        #region TextAlignment

        /// <summary>
        /// TextAlignment, TextDecorations and TextWrapping are registered without metadata, so they
        /// start at the type's default and have no change callback in this class.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(C1MenuItem), null);
        #endregion

        #region TextDecorations

        public TextDecorationCollection TextDecorations
        {
            get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }

        public static readonly DependencyProperty TextDecorationsProperty =
            DependencyProperty.Register("TextDecorations", typeof(TextDecorationCollection), typeof(C1MenuItem), null);
        #endregion

        #region TextWrapping

        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(C1MenuItem), null);
        #endregion

        #region Icon

        /// <summary>
        /// Any value is accepted. The change callback pushes it into the MenuIcon part when that
        /// part exists.
        /// </summary>
        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon",
            typeof(object),
            typeof(C1MenuItem),
            new PropertyMetadata(new PropertyChangedCallback(OnIconPropertyChanged)));

        private static void OnIconPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1MenuItem item = d as C1MenuItem;
            Debug.Assert(item != null);
            object oldValue = (object)e.OldValue;
            item.OnIconChanged(oldValue);
        }
        #endregion

        #region IsSubmenuOpen

        /// <summary>
        /// Setting this directly opens or closes through the callback and raises SubmenuOpened or
        /// SubmenuClosed. It bypasses the cancellable SubmenuOpening and SubmenuClosing path,
        /// though.
        /// </summary>
        public bool IsSubmenuOpen
        {
            get { return (bool)GetValue(IsSubmenuOpenProperty); }
            set { SetValue(IsSubmenuOpenProperty, value); }
        }

        public static readonly DependencyProperty IsSubmenuOpenProperty =
            DependencyProperty.Register("IsSubmenuOpen",
            typeof(bool),
            typeof(C1MenuItem),
            new PropertyMetadata(new PropertyChangedCallback(OnIsSubmenuOpenPropertyChanged)));

        private static void OnIsSubmenuOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1MenuItem item = d as C1MenuItem;
            Debug.Assert(item != null);
            bool oldValue = (bool)e.OldValue;
            item.OnIsSubmenuOpenChanged(oldValue);
        }
        #endregion

        #region IsSubmenuOpenVisual

        /// <summary>
        /// Derived in OnIsSubmenuOpenChanged and not meant to be set from outside. Its callback
        /// only switches the visual state.
        /// </summary>
        internal bool IsSubmenuOpenVisual
        {
            get { return (bool)GetValue(IsSubmenuOpenVisualProperty); }
            set { SetValue(IsSubmenuOpenVisualProperty, value); }
        }

        internal static readonly DependencyProperty IsSubmenuOpenVisualProperty =
            DependencyProperty.Register("IsSubmenuOpenVisual",
            typeof(bool),
            typeof(C1MenuItem),
            new PropertyMetadata(new PropertyChangedCallback(OnIsSubmenuOpenVisualPropertyChanged)));

        private static void OnIsSubmenuOpenVisualPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1MenuItem item = d as C1MenuItem;
            Debug.Assert(item != null);
            item.ChangeVisualStateOpened(true);
        }
        #endregion

        #region IsCheckable

        /// <summary>
        /// Gets or sets a value indicating whether this item can show/have a checked state.
        /// </summary>
        /// <remarks>
        /// You can use grouping with non-checkable items - this will produce normal items in the group,
        /// without any check indicators.
        /// </remarks>
        public bool IsCheckable
        {
            // This flag gates both the click toggle in OnMouseClick and the check icon and events
            // in OnIsCheckedChanged.
            get { return (bool)GetValue(IsCheckableProperty); }
            set { SetValue(IsCheckableProperty, value); }
        }

        public static readonly DependencyProperty IsCheckableProperty =
            DependencyProperty.Register("IsCheckable", typeof(bool), typeof(C1MenuItem), null);
        #endregion

        #region IsChecked

        public bool IsChecked
        {
            // A change from code takes the same callback path as a click, including Checked or
            // Unchecked and the group refresh on the menu.
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked",
            typeof(bool),
            typeof(C1MenuItem),
            new PropertyMetadata(new PropertyChangedCallback(OnIsCheckedPropertyChanged)));

        private static void OnIsCheckedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1MenuItem item = d as C1MenuItem;
            Debug.Assert(item != null);
            bool oldValue = (bool)e.OldValue;
            item.OnIsCheckedChanged(oldValue);
        }
        #endregion

        #region IsHighlighted

        public bool IsHighlighted
        {
            // The change callback records a newly highlighted item on the menu first and then
            // switches the visual state with transitions.
            get { return (bool)GetValue(IsHighlightedProperty); }
            set { SetValue(IsHighlightedProperty, value); }
        }

        public static readonly DependencyProperty IsHighlightedProperty =
            DependencyProperty.Register("IsHighlighted",
            typeof(bool),
            typeof(C1MenuItem),
            new PropertyMetadata(new PropertyChangedCallback(OnIsHighlightedPropertyChanged)));

        private static void OnIsHighlightedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1MenuItem item = d as C1MenuItem;
            Debug.Assert(item != null);
            bool oldValue = (bool)e.OldValue;
            item.OnIsHighlightedChanged(oldValue);
            //applied changed
            item.ChangeVisualStateHighlighted(true);

        }
        #endregion

        #region GroupName

        public string GroupName
        {
            // A change re-registers the item with the menu's groups through OnGroupNameChanged,
            // but only once the template is loaded.
            get { return (string)GetValue(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        public static readonly DependencyProperty GroupNameProperty =
            DependencyProperty.Register("GroupName",
            typeof(string),
            typeof(C1MenuItem),
            new PropertyMetadata(new PropertyChangedCallback(OnGroupNamePropertyChanged)));

        private static void OnGroupNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1MenuItem item = d as C1MenuItem;
            Debug.Assert(item != null);
            string oldValue = (string)e.OldValue;
            item.OnGroupNameChanged(oldValue);
        }
        #endregion

        #region SubMenuMaxHeight
        public double SubMenuMaxHeight
        {
            // Defaults to positive infinity, so there is no limit unless one is set. Child items
            // receive the parent's value through the binding in PrepareContainerForItemOverride.
            get { return (double)GetValue(SubMenuMaxHeightProperty); }
            set { SetValue(SubMenuMaxHeightProperty, value); }
        }

        /// <summary>
        /// Identifies the SubMenuMaxHeight dependency property.
        /// </summary>
        /// <value>The identifier for the <see cref="SubMenuMaxHeight"/> dependency property.</value>
        public static readonly DependencyProperty SubMenuMaxHeightProperty =
            DependencyProperty.Register("SubMenuMaxHeight", typeof(double), typeof(C1MenuItem),
            new PropertyMetadata(Double.PositiveInfinity));
        #endregion

        #region Command

        public ICommand Command
        {
            // A new value rewires CanExecuteChanged and recomputes IsEnabled. OnClick executes the
            // command after the Click events.
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command",
            typeof(ICommand),
            typeof(C1MenuItem),
            new PropertyMetadata(new PropertyChangedCallback(OnCommandPropertyChanged)));

        private static void OnCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1MenuItem c1MenuItem = d as C1MenuItem;
            Debug.Assert(c1MenuItem != null);
            ICommand oldValue = (ICommand)e.OldValue;
            c1MenuItem.OnCommandChanged(oldValue);
        }
        #endregion

        #region CommandParameter

        public object CommandParameter
        {
            // Passed to both CanExecute and Execute, and a change re-evaluates IsEnabled.
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter",
            typeof(object),
            typeof(C1MenuItem),
            new PropertyMetadata(new PropertyChangedCallback(OnCommandParameterPropertyChanged)));

        private static void OnCommandParameterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1MenuItem c1MenuItem = d as C1MenuItem;
            Debug.Assert(c1MenuItem != null);
            object oldValue = (object)e.OldValue;
            c1MenuItem.OnCommandParameterChanged(oldValue);
        }
        #endregion

        #region FocusCuesVisibility

        /// <summary>
        /// Gets or sets a value indicating whether to show the focus cues when the <c>C1MenuItem</c> has keyboard focus.
        /// </summary>
        /// <value>Controls the default value of the focus rectangle. Change to CollapsedVisibility to remove the focus rectangle.</value>
        public Visibility FocusCuesVisibility
        {
            get { return (Visibility)GetValue(FocusCuesVisibilityProperty); }
            set { SetValue(FocusCuesVisibilityProperty, value); }
        }

        /// <summary>
        /// Identifies the FocusCuesVisibility dependency property.
        /// </summary>
        /// <value>The identifier for the <see cref="FocusCuesVisibility"/> dependency property.</value>
        public static readonly DependencyProperty FocusCuesVisibilityProperty =
            DependencyProperty.Register("FocusCuesVisibility", typeof(Visibility), typeof(C1MenuItem),
            new PropertyMetadata(System.Windows.Visibility.Visible));
        #endregion

        #region DisabledCuesVisibility

        /// <summary>
        /// Gets or sets whether to show the disabled cues on this control.
        /// </summary>
        /// <remarks>
        /// If the <c>C1MenuItem</c> control is disabled, then a low opacity grayscale is applied. 
        /// If the <c>DisabledCuesVisibility</c> is set to Collapsed, then the low opacity grayscale effect is not applied.
        /// </remarks>
        public Visibility DisabledCuesVisibility
        {
            get { return (Visibility)GetValue(DisabledCuesVisibilityProperty); }
            set { SetValue(DisabledCuesVisibilityProperty, value); }
        }

        /// <summary>
        /// Identifies the DisabledCuesVisibility dependency property.
        /// </summary>
        /// <value>The identifier for the <see cref="DisabledCuesVisibility"/> dependency property.</value>
        public static readonly DependencyProperty DisabledCuesVisibilityProperty =
            DependencyProperty.Register("DisabledCuesVisibility", typeof(Visibility), typeof(C1MenuItem),
            new PropertyMetadata(System.Windows.Visibility.Visible));
        #endregion

        #region HighlightedBackground

        public Brush HighlightedBackground
        {
            // No default brush is set here. Nested items copy their parent's value through
            // binding.
            get { return (Brush)GetValue(HighlightedBackgroundProperty); }
            set { SetValue(HighlightedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty HighlightedBackgroundProperty =
            DependencyProperty.Register("HighlightedBackground", typeof(Brush), typeof(C1MenuItem), null);
        #endregion

        #region OpenedBackground

        public Brush OpenedBackground
        {
            // Like HighlightedBackground, nested items receive this brush by binding to their
            // parent.
            get { return (Brush)GetValue(OpenedBackgroundProperty); }
            set { SetValue(OpenedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty OpenedBackgroundProperty =
            DependencyProperty.Register("OpenedBackground", typeof(Brush), typeof(C1MenuItem), null);
        #endregion

        #region HeaderBackground

        public Brush HeaderBackground
        {
            // Nested items get this bound to their parent's Background, not to the parent's
            // HeaderBackground.
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(C1MenuItem), null);
        #endregion

        #region HeaderForeground

        public Brush HeaderForeground
        {
            // Nested items get this bound to their parent's Foreground, not to the parent's
            // HeaderForeground.
            get { return (Brush)GetValue(HeaderForegroundProperty); }
            set { SetValue(HeaderForegroundProperty, value); }
        }

        public static readonly DependencyProperty HeaderForegroundProperty =
            DependencyProperty.Register("HeaderForeground", typeof(Brush), typeof(C1MenuItem), null);
        #endregion
        #endregion properties

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="C1MenuItem"/> class.
        /// </summary>
        public C1MenuItem()
        {
            _templateLoadedProperly = false;
            // defaults
            DefaultStyleKey = typeof(C1MenuItem);
            // When the element is loaded, the visual states are snapped to the current open and
            // highlight values without animation.
            Loaded += (param0, param1) =>
            {
                ChangeVisualStateOpened(false);
                ChangeVisualStateHighlighted(false);

            };

            // Runs last so that focus, tab stop and the MouseEnter hookup apply to every instance
            // before any template exists.
            SetCustomDefaultValues();
        }
        #endregion ctor

        #region overriden methods

        #region ApplyTemplate()
        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or 
        /// internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. 
        /// In simplest terms, this means the method is called just before a UI element displays in an application. 
        /// For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The old icon part is emptied before the base call replaces the visual tree.
            OnBeforeApplyTemplate();
            string errorResult = string.Empty;

            base.OnApplyTemplate();
            
            // Set before the parts are looked up and undone on failure. Property handlers that run
            // during this pass therefore already treat the item as loaded.
            _isLoaded = true;
            _elementHeaderPanel = GetTemplateChild<Grid>(HeaderPanelElementName, true, ref errorResult);
            if (_elementHeaderPanel != null) InitializeHeaderPanelPart();
            
            _elementExpandIcon = GetTemplateChild<Shape>(ExpandIconElementName, false, ref errorResult);
            
            _elementMenuIcon = GetTemplateChild<ContentControl>(MenuIconElementName, false, ref errorResult);
            if (_elementMenuIcon != null) InitializeMenuIconPart();

            _elementCheckIcon = GetTemplateChild<FrameworkElement>(CheckIconElementName, false, ref errorResult);

            _elementSubItemsPopup = GetTemplateChild<Popup>(SubItemsPopupElementName, true, ref errorResult);
            if (_elementSubItemsPopup != null) InitializeSubItemsPopupPart();

            // Each lookup adds its problem, if any, to errorResult, so one pass reports every bad
            // part together.
            _elementSubItemsPresenter = GetTemplateChild<ItemsPresenter>(SubItemsPresenterElementName, true, ref errorResult);

            if (!string.IsNullOrEmpty(errorResult))
            {
                // On failure both flags are reset, so the state handlers stay inactive. An item
                // with no Template at all returns quietly, and in design mode the error is also
                // ignored.
                _templateLoadedProperly = false;
                _isLoaded = false;
                if (Template == null)
                    return;
                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1MenuItem.\nDetails: {0}", errorResult));
                }
            }
            else
            {
                // On success the visual states are snapped without transitions, and
                // OnAfterApplyTemplate then replays the icon, check, open and highlight state.
                _templateLoadedProperly = true;
                ChangeVisualStateOpened(false);
                ChangeVisualStateHighlighted(false);
                OnAfterApplyTemplate();
            }

        }

        #endregion
        
        #region GetTemplateChild<T>
        /// <summary>
        /// Returns the named template child part, if available.
        /// If not available, then returns null and assigns the corresponding
        /// error message to the @errors reference.
        /// </summary>
        /// <typeparam name="T">The type of the part.</typeparam>
        /// <param name="childName">The name of the part.</param>
        /// <param name="required">Whether this part is required.</param>
        /// <param name="errors">A (cumulative) reference to the error string.</param>
        /// <returns>The template part instance.</returns>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            // The part is looked up by name and checked by the helper, which receives the expected
            // type and whether it is required and may add to the error text. The soft cast returns
            // null both for a missing part and for one of the wrong type.
            DependencyObject child = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
            return child as T;
        }
        #endregion
        #region GetTemplateChildResource

        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            // Reads a resource by key from the given root element's resource dictionary, checks it
            // the same way as a template part, and casts it, returning null on a type mismatch.
            object resource = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
            return resource as T;
        }

        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            // A shortcut for the common case of a Storyboard resource.
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
        #endregion
        #endregion
    }
    #endregion
}
