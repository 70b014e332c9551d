/*
 * Provides the shared behaviour of ribbon elements: hover tracking that opens drop-downs after a
 * delay, placement checks based on the owning item chain, layout refresh requests, key-tip
 * anchoring, focus handoff and default accessibility. The delayed opening is shared by all
 * instances. UpdateHotState calls RegisterHot when an element in a drop-down item list becomes
 * hot, which records the calling thread, its SynchronizationContext, the element and a timestamp
 * in a static list. A thread-pool timer checks that list every 100 ms and posts
 * OpenHoveredDropDown back to the registering thread once an entry is older than 0.4 s.
 * UnregisterHot and UnregisterView remove entries, and TouchHot restarts the countdown. Every
 * access to the list happens under RibbonHelpers.SyncRoot.
 */
#region Using directives.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using C1.Framework;
using C1.Util.Win;
#endregion

namespace C1.Win.Ribbon
{
    #region XRibbonElement

    /// <summary>
    /// Serves as a base class for all ribbon elements.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class XRibbonElement : StackPanel, IRibbonElement, IToolTipElement, IAccessibleElement2
    {
        #region Fields

        /// <summary>
        /// Created on first read of AccObject and reused afterwards.
        /// </summary>
        private ElementAccessibleObject2 _accObj;
        /// <summary>
        /// Backing store for SupportedSizing; a change re-applies the group sizing through
        /// TryApplySizing.
        /// </summary>
        private SupportedGroupSizing _supportedGroupSizing;
        /// <summary>
        /// Set by BeginMouseDown and cleared by HandleIsHotToFalse or HandleMouseUp. HandleMouseUp
        /// acts only while it is still set, so a release counts only when the press started on this
        /// element and stayed on it.
        /// </summary>
        private bool _leftMouseDown;
        /// <summary>
        /// Last hot state seen by UpdateHotState; comparing against it makes HotStateChanged and
        /// the enter/leave notifications fire once per transition rather than on every call.
        /// </summary>
        private bool _hot;
        /// <summary>
        /// Read through IsSuppressed and IsDropDownVisible; changed only by SetSuppressed.
        /// </summary>
        private bool _suppressed;
        /// <summary>
        /// Starts as an empty string so AccName has a string to scan before any tooltip is
        /// assigned.
        /// </summary>
        private string _toolTip = string.Empty;

        /// <summary>
        /// Holds at most one entry per thread, because RegisterHot reuses the calling thread's
        /// entry instead of adding another. It is shared by all elements and is read or changed
        /// only inside lock (RibbonHelpers.SyncRoot).
        /// </summary>
        private static List<RegistrationEntry> _registrations;
        /// <summary>
        /// Created once in the static constructor; its callback OnHoverTimer runs on thread-pool
        /// threads, not on the UI thread.
        /// </summary>
        private static System.Threading.Timer _hoverTimer;
        /// <summary>
        /// While false, UpdateHotState takes IsHot as given instead of probing the mouse, and skips
        /// hover registration and the item's mouse enter/leave notifications. Only SetHotSilently
        /// clears it, and only for the duration of one assignment.
        /// </summary>
        private static bool _trackHot;
        #endregion

        #region State flags

        /// <summary>
        /// Set by CollapseVisibility and cleared by RestoreFromCollapse or IsDisplayed = false;
        /// while set, the element is hidden but IsDisplayed still reports it as shown.
        /// </summary>
        internal bool HiddenByCollapse { get; set; }
        internal bool IsLayoutSuspended { get; set; }
        internal bool IsKeyboardFocusable { get; set; }
        internal bool IsPaintPending { get; set; }
        internal bool IsSizeLocked { get; set; }
        internal bool IsTextWrapped { get; set; }
        internal bool IsImageHidden { get; set; }
        internal bool IsLabelHidden { get; set; }
        internal bool IsCompactLayout { get; set; }
        /// <summary>
        /// Used together with IsContextMenuHost and IsSuppressed in IsDropDownVisible.
        /// </summary>
        internal bool IsDropTarget { get; set; }
        internal bool IsPressedState { get; set; }
        internal bool IsDragging { get; set; }
        internal bool IsHoverLocked { get; set; }
        /// <summary>
        /// True only while TryFocusTextBox is inside its Focus call.
        /// </summary>
        internal bool IsFocusSyncing { get; set; }
        internal bool IsBorderDrawn { get; set; }
        /// <summary>
        /// Set to true by Initialize alongside the base HitTestable flag.
        /// </summary>
        internal bool IsHitTestEnabled { get; set; }
        internal bool IsDropDownAllowed { get; set; }

        #endregion

        #region Hover drop-down tracking

        /// <summary>
        /// Runs on a thread-pool thread every 100 ms. DateTime ticks are 100 ns, so the 4,000,000
        /// tick threshold is 0.4 s. Each armed entry (Ticks not zero) that is older than that is
        /// disarmed and its element is posted to the entry's own SynchronizationContext, so
        /// OpenHoveredDropDown runs on the thread that registered the hover.
        /// </summary>
        private static void OnHoverTimer(object state)
        {
            long now = DateTime.UtcNow.Ticks;
            RibbonHelpers.ResetIndent(9);
            lock (RibbonHelpers.SyncRoot)
            {
                RibbonHelpers.ResetPadding(9);
                for (int i = 0; i < _registrations.Count; i++)
                {
                    RegistrationEntry entry = _registrations[i];
                    // Worked example: an entry stamped at T is checked at T + 0.5 s, giving a
                    // difference of 5,000,000 ticks, which exceeds 4,000,000 and fires. Math.Abs
                    // makes a clock that moved backwards by more than 0.4 s fire as well.
                    if (entry.Ticks != 0L && Math.Abs(now - entry.Ticks) > 4000000L)
                    {
                        // Zeroing before posting means the next timer tick, which can come before
                        // the posted call runs, does not post the same hover again. Only
                        // RegisterHot or TouchHot re-arms the entry.
                        entry.Ticks = 0L;
                        entry.Context.Post(OpenHoveredDropDown, entry.Element);
                    }
                }
            }
            RibbonHelpers.ResetMargin(9);
        }

        /// <summary>
        /// Runs on the UI thread through SynchronizationContext.Post. The host and visibility are
        /// checked again because the element may have been hidden, or its host hidden or disposed,
        /// during the 0.4 s delay.
        /// </summary>
        private static void OpenHoveredDropDown(object state)
        {
            XRibbonElement element = (XRibbonElement)state;
            Control host = element.HostControl;
            if (host != null && !host.IsDisposed && host.Visible && element.IsVisible)
            {
                // A split button opens only when it is closed, other drop-downs could be closed,
                // and its button part is not hot; so it opens while the pointer rests on a part
                // other than the main button.
                if (element is XRibbonSplitButton splitButton)
                {
                    if (!splitButton.IsDroppedDown && CloseForeignDropDowns(element) && !splitButton.ButtonElement.IsHot)
                        splitButton.ToggleDropDown();
                }
                else if (element is XRibbonMenu || element is XRibbonGallery)
                {
                    // Menus and galleries open only when not already open and when every drop-down
                    // above this element's own form closed.
                    XRibbonDropDownBase dropDown = (XRibbonDropDownBase)element;
                    if (!dropDown.IsDroppedDown && CloseForeignDropDowns(element))
                        dropDown.ToggleDropDown();
                }
                else
                {
                    // Plain items open nothing, but hovering them still closes drop-downs opened
                    // from sibling items, such as a submenu of a neighbouring menu item.
                    CloseForeignDropDowns(element);
                }
            }
        }

        /// <summary>
        /// Returns true when every drop-down stacked above the form that hosts this element has
        /// been closed, and false when a layout or popup drop-down is on top or a form would not
        /// close. Callers open a drop-down only on true.
        /// </summary>
        private static bool CloseForeignDropDowns(XRibbonElement element)
        {
            // Null for elements shown directly in the ribbon; then every current drop-down is a
            // candidate for closing.
            RibbonDropDownForm own = element.ActiveElement;
            while (true)
            {
                RibbonDropDownForm current = RibbonDropDownForm.Current;
                if (current == null || current == own)
                    return true;
                // Layout and popup drop-downs are never closed by hovering; their presence blocks
                // the automatic open.
                if (current is RibbonDropDownLayout || current is RibbonPopupLayout)
                    return false;
                // The loop relies on TryClose changing RibbonDropDownForm.Current. If a form
                // refuses to close, the caller does not open over it.
                current.TryClose();
                if (RibbonDropDownForm.Current == current)
                    return false;
            }
        }

        /// <summary>
        /// Removes the calling thread's entry when its element belongs to this view or has no host.
        /// An entry whose element lives on another host is left alone. Only the first entry for the
        /// thread is examined, which matches the one-entry-per-thread rule that RegisterHot keeps.
        /// </summary>
        internal static void UnregisterView(XView view)
        {
            int threadId = Thread.CurrentThread.ManagedThreadId;
            RibbonHelpers.ResetIndent(10);
            lock (RibbonHelpers.SyncRoot)
            {
                RibbonHelpers.ResetPadding(10);
                int found = -1;
                for (int i = 0; i < _registrations.Count; i++)
                {
                    RegistrationEntry entry = _registrations[i];
                    if (entry.ThreadId == threadId)
                    {
                        Control host = entry.Element.HostControl;
                        if (host != null && host != view)
                            break;
                        found = i;
                        break;
                    }
                }
                if (found >= 0)
                    _registrations.RemoveAt(found);
            }
            RibbonHelpers.ResetMargin(10);
        }

        /// <summary>
        /// Removes the calling thread's entry only if it still points at this element. If another
        /// element has since taken over the entry, it stays, so a late un-hover of the old element
        /// cannot cancel the new pending open.
        /// </summary>
        private static void UnregisterHot(XRibbonElement element)
        {
            int threadId = Thread.CurrentThread.ManagedThreadId;
            RibbonHelpers.ResetIndent(11);
            lock (RibbonHelpers.SyncRoot)
            {
                RibbonHelpers.ResetPadding(11);
                int found = -1;
                for (int i = 0; i < _registrations.Count; i++)
                {
                    RegistrationEntry entry = _registrations[i];
                    if (entry.ThreadId == threadId)
                    {
                        if (entry.Element != element)
                            break;
                        found = i;
                        break;
                    }
                }
                if (found >= 0)
                    _registrations.RemoveAt(found);
            }
            RibbonHelpers.ResetMargin(11);
        }

        /// <summary>
        /// Arms the delayed open for this element on the calling thread. The first call on a thread
        /// creates the entry and captures SynchronizationContext.Current, which the timer later
        /// posts to.
        /// </summary>
        private static void RegisterHot(XRibbonElement element)
        {
            int threadId = Thread.CurrentThread.ManagedThreadId;
            RibbonHelpers.ResetIndent(12);
            lock (RibbonHelpers.SyncRoot)
            {
                RibbonHelpers.ResetPadding(12);
                RegistrationEntry found = null;
                for (int i = 0; i < _registrations.Count; i++)
                {
                    RegistrationEntry entry = _registrations[i];
                    if (entry.ThreadId == threadId)
                    {
                        found = entry;
                        break;
                    }
                }
                if (found == null)
                {
                    SynchronizationContext context = SynchronizationContext.Current;
                    // A thread without a synchronization context gets no entry, so hover opening
                    // never happens there.
                    if (context == null)
                        return;
                    found = new RegistrationEntry();
                    found.ThreadId = threadId;
                    found.Context = context;
                    _registrations.Add(found);
                }
                // Restarts the 0.4 s countdown and retargets the thread's single entry, so only
                // the most recently hovered element on a thread can auto-open.
                found.Ticks = DateTime.UtcNow.Ticks;
                found.Element = element;
            }
            RibbonHelpers.ResetMargin(12);
        }

        /// <summary>
        /// Restarts the countdown only if this element is still the one registered for the calling
        /// thread; unlike RegisterHot, it never creates or retargets an entry.
        /// </summary>
        private static void TouchHot(XRibbonElement element)
        {
            int threadId = Thread.CurrentThread.ManagedThreadId;
            RibbonHelpers.ResetIndent(13);
            lock (RibbonHelpers.SyncRoot)
            {
                RibbonHelpers.ResetPadding(13);
                for (int i = 0; i < _registrations.Count; i++)
                {
                    RegistrationEntry entry = _registrations[i];
                    if (entry.ThreadId == threadId && entry.Element == element)
                    {
                        entry.Ticks = DateTime.UtcNow.Ticks;
                        break;
                    }
                }
            }
            RibbonHelpers.ResetMargin(13);
        }

        /// <summary>
        /// The list is created before the timer starts, because the first callback can arrive 100
        /// ms later on another thread and reads the list.
        /// </summary>
        static XRibbonElement()
        {
            _registrations = new List<RegistrationEntry>();
            _trackHot = true;
            _hoverTimer = new System.Threading.Timer(OnHoverTimer, null, 100, 100);
        }

        /// <summary>
        /// The assignment runs with _trackHot false, so any UpdateHotState reached during it takes
        /// IsHot as given and skips registration and enter/leave notifications. _trackHot is
        /// static, so this applies to all elements for that moment. The previous value is restored
        /// afterwards, so a nested call keeps the outer setting.
        /// </summary>
        internal static void SetHotSilently(Element element, bool hot)
        {
            bool trackHot = _trackHot;
            _trackHot = false;
            element.IsHot = hot;
            _trackHot = trackHot;
        }

        #endregion

        #region Capabilities

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool CanBeAddedToQat => false;
        /// <summary>
        /// Combined with IsDropDownAllowed and IsSuppressed in IsDropDownVisible; false here keeps
        /// that property false.
        /// </summary>
        internal virtual bool IsContextMenuHost => false;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsDraggable => true;
        internal virtual bool HasSubItems() => false;
        public virtual bool SupportsImageProperty() => false;
        internal virtual bool IsPopupOpen() => false;
        internal virtual bool IsMeasureOnly() => false;

        internal event EventHandler Clicked;
        internal event EventHandler HotStateChanged;

        #endregion

        #region Construction.

        /// <summary>
        /// RibbonItem is stored before Initialize runs. Initialize is virtual and is called from
        /// this constructor before any derived constructor body runs, so overrides can read
        /// RibbonItem but not state that a derived constructor sets up.
        /// </summary>
        internal XRibbonElement(IRibbonItem ribbonItem)
        {
            RibbonItem = ribbonItem;
            Initialize();
        }

        #endregion

        #region Initialization.

        /// <summary>
        /// Base defaults: children are stacked horizontally, the element takes no keyboard focus
        /// and draws no focus rectangle, and it responds to hit testing.
        /// </summary>
        protected virtual void Initialize()
        {
            Orientation = System.Windows.Forms.Orientation.Horizontal;
            Focusable = false;
            ShowFocusRectangle = false;
            HitTestable = true;
            IsHitTestEnabled = true;
        }

        /// <summary>
        /// Empty hook for derived elements that hold resources.
        /// </summary>
        internal virtual void Dispose()
        {
        }

        #endregion

        #region IToolTipElement

        /// <summary>
        /// Goes through the virtual ToolTip property, so derived elements that override it change
        /// the tooltip shown.
        /// </summary>
        string IToolTipElement.ToolTipText => ToolTip;

        #endregion

        #region IAccessibleElement2

        Element IAccessibleElement2.Element => this;
        AccessibleObject IAccessibleElement2.AccessibilityObject => AccObject;
        AccessibleRole IAccessibleElement2.AccessibilityRole => AccRole;
        /// <summary>
        /// RibbonControl2 items always use AccName; other items use their Name, and fall back to
        /// AccName when Name is null or empty.
        /// </summary>
        string IAccessibleElement2.Name
        {
            get
            {
                string name = (RibbonItem is RibbonControl2) ? null : RibbonItem.Name;
                if (string.IsNullOrEmpty(name)) name = AccName;
                return name;
            }
        }
        string IAccessibleElement2.Value
        {
            get => AccValue;
            set => AccValue = value;
        }
        AccessibleStates IAccessibleElement2.AccessibilityStates => AccState;
        System.Collections.ArrayList IAccessibleElement2.AccessibleChildren => AccChildren;
        /// <summary>
        /// Accessibility clients asking for the keyboard shortcut receive AccDefaultAction.
        /// </summary>
        string IAccessibleElement2.KeyboardShortcut => AccDefaultAction;
        void IAccessibleElement2.DoDefaultAction() => DoAccDefaultAction();
        /// <summary>
        /// Focus requests from accessibility clients are ignored.
        /// </summary>
        void IAccessibleElement2.SetFocusToElement() { }

        //-----------------------------
        // Default accessibility implementation (ribbon item based)

        protected virtual AccessibleObject AccObject => _accObj ??= new ElementAccessibleObject2(this);
        protected virtual AccessibleRole AccRole => AccessibleRole.Default;
        /// <summary>
        /// Uses the tooltip as the accessible name only when it has at least one letter or digit
        /// and no symbol, control or punctuation character; spaces are allowed. Examples: "Bold
        /// Text" is kept, "Save As..." gives empty because '.' is punctuation, and "Undo +" gives
        /// empty because '+' is a symbol.
        /// </summary>
        protected virtual string AccName
        {
            get
            {
                string text = _toolTip;
                bool hadAlph = false;
                for (int i = 0; i < text.Length; i++)
                {
                    char ch = text[i];
                    if (char.IsLetterOrDigit(ch)) hadAlph = true;
                    else if (char.IsSymbol(ch) || char.IsControl(ch) || char.IsPunctuation(ch))
                    {
                        hadAlph = false;
                        break;
                    }
                }
                if (!hadAlph) text = string.Empty;
                return text;
            }
        }
        protected virtual string AccValue { get => string.Empty; set { } }
        /// <summary>
        /// Disabled elements report Unavailable; IsEnabled also accounts for QAT copies whose
        /// source item is disabled.
        /// </summary>
        protected virtual AccessibleStates AccState
        {
            get
            {
                AccessibleStates state = AccessibleStates.None;
                if (!IsEnabled) state |= AccessibleStates.Unavailable;
                return state;
            }
        }
        protected virtual System.Collections.ArrayList AccChildren => null;
        protected virtual string AccDefaultAction => string.Empty;
        protected virtual void DoAccDefaultAction() { }

        #endregion

        #region Public properties.

        /// <summary>
        /// Gets the owner 
        /// </summary>
        public IRibbonItem RibbonItem { get; }
        /// <summary>
        /// Null when the item has no ribbon control.
        /// </summary>
        internal RibbonThemeStyle ControlStyle => RibbonItem.RibbonControl?.RibbonStyle;
        /// <summary>
        /// The drop-down form hosting this element, or null when the element sits in the ribbon
        /// itself. RequestUpdate does nothing while it is set, and ParentGroup and
        /// CloseForeignDropDowns rely on it.
        /// </summary>
        internal RibbonDropDownForm ActiveElement { get; set; }
        /// <summary>
        /// An item without a ribbon control counts as left-to-right, because a null Rtl does not
        /// equal true.
        /// </summary>
        internal bool IsRightToLeft => RibbonItem.RibbonControl?.Rtl == true;
        #endregion

        #region Internals.

        /// <summary>
        /// Prefers the ribbon control's DesignMode, then the item's own Site when the item is a
        /// sited Component, and otherwise reports false.
        /// </summary>
        internal bool IsInDesignMode()
        {
            var ribbonControl = RibbonItem.RibbonControl;
            if (ribbonControl != null)
                return ribbonControl.DesignMode;
            if (RibbonItem is System.ComponentModel.Component component && component.Site != null)
                return component.Site.DesignMode;
            return false;
        }
        /// <summary>
        /// Null unless the ribbon control is a RibbonControl2, which makes ShowsCompactMenu false.
        /// </summary>
        internal ILicenseStatus StyleSettings => (RibbonItem.RibbonControl as RibbonControl2)?.RootElement;
        internal XRibbonTab ParentTab => ParentGroup?.OwnerTab;
        /// <summary>
        /// Uses the nearest XRibbonGroup ancestor; an element inside a drop-down has none, so it
        /// takes the group of the drop-down that hosts it.
        /// </summary>
        internal XRibbonGroup ParentGroup
        {
            get
            {
                var parentgroup = (XRibbonGroup)GetParentOfType(typeof(XRibbonGroup));
                if (parentgroup != null) return parentgroup;
                if (ActiveElement != null) return ActiveElement.RibbonDropDown.ParentGroup;
                return null;
            }
        }
        internal string IsFocusable2 { get; set; } = string.Empty;
        internal virtual Element SelfElement => this;
        internal virtual Element BaseElement => SelfElement;
        internal virtual string ToolTip
        {
            get => _toolTip;
            set => _toolTip = value;
        }
        internal object UserData { get; set; }
        /// <summary>
        /// An element hidden by CollapseVisibility still counts as displayed. Setting true does not
        /// show a collapsed element; it stays hidden until RestoreFromCollapse. Setting false on a
        /// collapsed element only clears the flag, so a later RestoreFromCollapse no longer shows
        /// it. RequestUpdate runs only when Visible actually changed.
        /// </summary>
        internal bool IsDisplayed
        {
            get => Visible || HiddenByCollapse;
            set
            {
                bool changed = false;
                if (value)
                {
                    if (!Visible && !HiddenByCollapse)
                    {
                        Visible = true;
                        changed = true;
                    }
                }
                else
                {
                    if (HiddenByCollapse) HiddenByCollapse = false;
                    else if (Visible)
                    {
                        Visible = false;
                        changed = true;
                    }
                }
                if (changed) RequestUpdate();
            }
        }
        internal bool IsSuppressed => _suppressed;
        /// <summary>
        /// Nothing happens when the value is unchanged. An update is requested only when asked for
        /// and the element is really visible, not merely collapsed.
        /// </summary>
        internal void SetSuppressed(bool value, bool update = false)
        {
            if (_suppressed != value)
            {
                _suppressed = value;
                if (IsDisplayed && Visible && update) RequestUpdate();
            }
        }
        /// <summary>
        /// Marks only elements that were visible. An element already hidden is left unmarked, so
        /// RestoreFromCollapse will not show it later. Returns whether anything changed.
        /// </summary>
        internal bool CollapseVisibility()
        {
            bool changed = false;
            if (Visible)
            {
                HiddenByCollapse = true;
                Visible = false;
                changed = true;
            }
            return changed;
        }
        /// <summary>
        /// Shows only elements that CollapseVisibility hid, and returns whether it did so.
        /// </summary>
        internal virtual bool RestoreFromCollapse()
        {
            bool changed = false;
            if (HiddenByCollapse)
            {
                HiddenByCollapse = false;
                Visible = true;
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Null unless the item is a RibbonItem2 that has a shared item.
        /// </summary>
        internal IconSet GetIconSet()
        {
            SharedItem sharedItem = null;
            if (RibbonItem is RibbonItem2)
                sharedItem = ((RibbonItem2)RibbonItem).SharedItem;
            return sharedItem?.Icons;
        }
        internal virtual TextImageRelation TextImageRelation
        {
            get => TextImageRelation.Automatic;
            set { }
        }
        internal virtual bool IsTextOnly
        {
            get => false;
            set { }
        }
        /// <summary>
        /// Elements outside any group always report Full sizing.
        /// </summary>
        internal GroupSizing GroupSizingMode
        {
            get
            {
                var group = (XRibbonGroup)GetParentOfType(typeof(XRibbonGroup));
                if (group == null) return GroupSizing.Full;
                return group.Sizing;
            }
        }
        /// <summary>
        /// A change re-applies sizing only for elements placed in a group panel, and refreshes only
        /// when TryApplySizing returns true.
        /// </summary>
        internal SupportedGroupSizing SupportedSizing
        {
            get => _supportedGroupSizing;
            set
            {
                if (_supportedGroupSizing != value)
                {
                    _supportedGroupSizing = value;
                    if (IsInPanel && TryApplySizing(GroupSizingMode)) RefreshIfVisible();
                }
            }
        }

        internal virtual void ResetLayout() { }
        /// <summary>
        /// The base implementation returns false, so SupportedSizing never refreshes elements that
        /// do not override it.
        /// </summary>
        internal virtual bool ApplySizing(GroupSizing curGroupSizing, XStyleSet styleSet) => false;
        internal virtual bool ShowsLabel() => true;
        internal virtual bool ShowsImage() => true;
        internal virtual bool ShowsText() => true;
        internal virtual System.Drawing.Image GetImage2() => null;
        /// <summary>
        /// Compares the ribbon's selected tab with the adapter of this element's tab. For an
        /// element outside a tab the right side is null, so it matches only when no tab is
        /// selected.
        /// </summary>
        internal bool IsSelectedTab
        {
            get
            {
                var ribbonControl = RibbonItem.RibbonControl as RibbonControl2;
                if (ribbonControl != null)
                    return ribbonControl.SelectedTab == ParentTab?.TabAdapter;
                return false;
            }
        }

        internal bool IsOwnedByRibbon =>
            RibbonItem.Owner is RibbonControl2 && !(RibbonItem is ApplicationMenuHandle);
        /// <summary>
        /// True only in simplified view, outside the status bar, and either outside a group panel
        /// or in a group that is not in the QAT drop-down.
        /// </summary>
        internal bool ShowsCompactMenu =>
            StyleSettings != null && StyleSettings.IsSimplifiedView && !IsInStatusBar && (!IsInPanel || !ParentGroup.IsInQatDropDown);
        /// <summary>
        /// Decided by a VerticalScrollDropDownPane ancestor, not by the item owner.
        /// </summary>
        internal bool IsInStatusBar => GetParentOfType(typeof(VerticalScrollDropDownPane)) != null;

        /// <summary>
        /// The following Is... checks classify the element by its item owner and, where needed, by
        /// which of the owner's item lists holds it.
        /// </summary>
        internal bool IsInItemList =>
            RibbonItem.Owner is ApplicationMenuHandle && RibbonItem.Owner.GetItems(ItemListType.Items).GetInnerList().Contains(RibbonItem);
        internal bool IsInContainerList
        {
            get
            {
                var owner = RibbonItem.Owner;
                return owner is BackstageViewHost &&
                    (owner.GetItems(ItemListType.Items).GetInnerList().Contains(RibbonItem) ||
                    owner.GetItems(ItemListType.ExtraItems).GetInnerList().Contains(RibbonItem));
            }
        }
        internal bool IsInExtraItems =>
            RibbonItem.Owner is ApplicationMenuHandle && RibbonItem.Owner.GetItems(ItemListType.ExtraItems).GetInnerList().Contains(RibbonItem);
        internal bool IsInGroupOwner =>
            RibbonItem.Owner is GroupOwner;
        /// <summary>
        /// Looks through a toggle-group wrapper to the real owner. The element counts as large when
        /// that owner asks for large items or a large drop-down width, for example
        /// LargeItemDropDownWidth 120, or when the owner itself sits in the application menu's main
        /// items.
        /// </summary>
        internal bool IsLargeInDropDown
        {
            get
            {
                var owner = RibbonItem.Owner;
                if (owner is ToggleGroupItem) owner = owner.Owner;

                if (owner is IRibbonItemLayout ownerSplitButton)
                {
                    if (ownerSplitButton.LargeItemDropDownWidth >= 100 || ownerSplitButton.PreferredItemSize == ItemSize.Large)
                        return true;

                    if (owner.Owner is ApplicationMenuHandle)
                        return owner.Owner.GetItems(ItemListType.Items).GetInnerList().Contains(owner);
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the first element of the root is the Status Bar.
        /// </summary>
        internal bool IsFirstInStatusBar
        {
            // Looks at the root element's first child; an empty root gives false.
            get
            {
                ElementList children = Root.Children;
                return children != null && children.Count > 0 && children[0] is XStatusBar;
            }
        }

        /// <summary>
        /// True for items owned by a group, directly or through a toggle group; status bar
        /// placement overrides both.
        /// </summary>
        internal bool IsInPanel
        {
            get
            {
                var measurable = false;
                IRibbonItem owner = RibbonItem.Owner;
                if (owner is RibbonGroup2) measurable = true;
                if (owner is ToggleGroupItem)
                    measurable = owner.Owner is RibbonGroup2;
                if (IsInStatusBar) measurable = false;
                return measurable;
            }
        }

        internal bool IsInGroupState => ActiveElement is ScrollableDropDownLayout;

        internal bool IsInSpecialOwner =>
            RibbonItem.Owner is RibbonQat2 || RibbonItem.Owner is ConfigToolBarControl || RibbonItem.Owner is TopToolBarItem || RibbonItem.Owner is BottomToolBarControl;
        /// <summary>
        /// True inside a drop-down panel, under a menu item or split button, or in the extra items
        /// of a combo box or gallery. When the owner is a toggle group, the toggle group itself is
        /// the item checked for list membership.
        /// </summary>
        internal bool IsInExtraOwner
        {
            get
            {
                if (ActiveElement is DropDownPanel)
                    return true;

                IRibbonItem item = RibbonItem;
                var owner = item.Owner;
                if (owner is ToggleGroupItem)
                {
                    item = owner;
                    owner = owner.Owner;
                }

                if (owner is RibbonMenuItem || owner is SplitButton2)
                    return true;

                return (owner is ComboBoxCore || owner is RibbonGallery2) &&
                    owner.GetItems(ItemListType.ExtraItems).GetInnerList().Contains(item);
            }
        }
        internal bool IsInTabItems =>
            RibbonItem.Owner is ComboBoxCore comboBox && comboBox.GetItems(ItemListType.Items).GetInnerList().Contains(RibbonItem);
        internal bool IsInQatMenu =>
            RibbonItem.Owner is RibbonQat2 qat && qat.CustomMenuButtons.GetInnerList().Contains(RibbonItem);

        internal bool IsInPanelWrapper
        {
            get
            {
                var owner = RibbonItem.Owner;
                if (owner is ToggleGroupItem) owner = owner.Owner;
                return owner is ConfigToolBarControl;
            }
        }
        internal bool IsInMenuOwner =>
            RibbonItem.Owner is TopToolBarItem || RibbonItem.Owner is BottomToolBarControl;
        /// <summary>
        /// True for TopToolBarItem owners or for a QAT whose BelowRibbon is false. Any other owner
        /// gives a null comparison, which is not false, so the result is false.
        /// </summary>
        internal bool IsBelowRibbonQat =>
            RibbonItem.Owner is TopToolBarItem || (RibbonItem.Owner as RibbonQat2)?.BelowRibbon == false;
        internal bool IsInDropDownOwner
        {
            get
            {
                var owner = RibbonItem.Owner;
                if (owner is ToggleGroupItem) owner = owner.Owner;
                return owner is ToolBarItem || owner is ConfigToolBarControl;
            }
        }
        internal bool IsInTopLevelOwner =>
            RibbonItem.Owner is ToolBarItem || (RibbonItem.Owner is ToggleGroupItem && RibbonItem.Owner.Owner is ToolBarItem);

        /// <summary>
        /// True for QAT items and scrollable drop-down layouts, and for toolbar-style owners,
        /// looking through a toggle group.
        /// </summary>
        internal bool ShowsInlineLayout
        {
            get
            {
                var owner = RibbonItem.Owner;
                if (owner is RibbonQat2 || ActiveElement is ScrollableDropDownLayout)
                    return true;
                if (owner is ToggleGroupItem) owner = owner.Owner;
                return owner is ConfigToolBarControl || owner is TopToolBarItem || owner is BottomToolBarControl;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Element is hosted in QAT.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsHostedInQAT
        {
            // Null-safe, so an element without an item reports false.
            get => RibbonItem?.Owner is RibbonQat2;
        }
        /// <summary>
        /// True only inside a drop-down panel whose drop-down is the application menu toolbar or
        /// the QAT context menu.
        /// </summary>
        internal bool IsInGalleryDropDown
        {
            get
            {
                if (ActiveElement is DropDownPanel)
                {
                    XRibbonDropDownBase dropDown = ActiveElement.RibbonDropDown;
                    return dropDown is AppMenuToolBar || dropDown is QatContextMenu;
                }
                return false;
            }
        }

        private bool IsInWindowButtons
        {
            get
            {
                Element parent = Parent;
                return parent is WindowButtonsElement || parent is WindowButtonsPanel;
            }
        }
        /// <summary>
        /// All three flags must be set.
        /// </summary>
        internal bool IsDropDownVisible => IsContextMenuHost && IsDropDownAllowed && IsSuppressed;
        /// <summary>
        /// Defaults to true; only a ribbon hosted on a RibbonForm follows that form's ShowsKeyTips
        /// setting.
        /// </summary>
        internal bool IsDesignerEnabled
        {
            get
            {
                var ribbonControl = RibbonItem.RibbonControl as RibbonControl2;
                if (ribbonControl != null)
                {
                    if (ribbonControl.WindowHost is RibbonForm form)
                        return form.ShowsKeyTips;
                }
                return true;
            }
        }
        /// <summary>
        /// Cancels a pending press once the pointer leaves the element's bounds, or once the
        /// element is no longer hot. A disabled element with a hot parent keeps the press while not
        /// hot. HostControl must be an XView for the bounds check.
        /// </summary>
        void HandleIsHotToFalse(MouseEventArgs e)
        {
            if (_leftMouseDown)
            {
                if ((!IsHot && (IsEnabled || !RibbonHelpers.HasHotParent(this))) || !((XView)HostControl).GetBounds(this).Contains(e.Location))
                    _leftMouseDown = false;
            }
        }
        /// <summary>
        /// The press is recorded and then checked at once, so a press that starts outside the
        /// bounds is dropped immediately.
        /// </summary>
        internal void BeginMouseDown(MouseEventArgs e)
        {
            _leftMouseDown = true;
            HandleIsHotToFalse(e);
        }
        /// <summary>
        /// Handles a release only for a press that began here and was not cancelled. Elements in
        /// group owners, gallery drop-downs, window buttons and toolbar menus get no menu. When the
        /// ribbon allows context menus, the application button, group buttons and QAT-capable items
        /// get the QAT menu, each with different flags. All other elements fall through to
        /// OnShowContextMenu.
        /// </summary>
        internal void HandleMouseUp(MouseEventArgs e)
        {
            HandleIsHotToFalse(e);
            if (_leftMouseDown)
            {
                _leftMouseDown = false;
                var ribbonControl = RibbonItem.RibbonControl as RibbonControl2;
                if ((ribbonControl != null) && !IsInGroupOwner && !IsInGalleryDropDown && !IsInWindowButtons && !IsInMenuOwner)
                {
                    if (ribbonControl.AllowContextMenu)
                    {
                        if (this is AppMenuButton)
                        {
                            // The application button passes its own item and sets the third flag;
                            // it is the only caller that does.
                            ribbonControl.RootElement.FloatingPanel.ShowQatContextMenu(
                                RibbonItem, false, true, HostControl.PointToScreen(e.Location), HostControl);
                            return;
                        }
                        if (this is XRibbonGroupButton)
                        {
                            // A group button shows the menu for its whole group rather than for
                            // the button item.
                            XRibbonGroup parentGroup = ((XRibbonGroupButton)this).Group;
                            ribbonControl.RootElement.FloatingPanel.ShowQatContextMenu(
                                parentGroup.RibbonItem, false, false, HostControl.PointToScreen(e.Location), HostControl);
                            return;
                        }
                        if (CanBeAddedToQat || RibbonItem is GroupQatItem)
                        {
                            // Passes IsHostedInQAT so the menu knows whether the item is already
                            // in the QAT; no host control is passed here.
                            ribbonControl.RootElement.FloatingPanel.ShowQatContextMenu(
                                RibbonItem, IsHostedInQAT, false, HostControl.PointToScreen(e.Location), null);
                            return;
                        }
                    }
                    // Overrides of OnShowContextMenu receive screen coordinates, so the client
                    // point is converted and new event args are built.
                    var pt = HostControl.PointToScreen(e.Location);
                    OnShowContextMenu(new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta));
                }
            }
        }
        internal virtual void OnShowContextMenu(MouseEventArgs e) { }
        internal virtual void OnDpiChanged() { }
        internal virtual string GetToolTipTextInternal() => string.Empty;
        internal virtual string GetAccessibleTextInternal() => string.Empty;
        #endregion

        #region Methods - Inputs - Overrides

        /// <summary>
        /// Recurses only through XRibbonElement children; other child elements and everything below
        /// them are skipped.
        /// </summary>
        internal virtual void ApplyStyleRecursive(XStyleSet style)
        {
            foreach (var child in Children)
            {
                if (child is XRibbonElement xItem) xItem.ApplyStyleRecursive(style);
            }
        }

        internal virtual void SetPressed(bool selected)
        {
        }

        internal virtual void ResetDragState() { }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool CanAcceptDrop(XRibbonElement xElement) => false;
        internal virtual void OnDragLeave() { }

        /// <summary>
        /// Default click handling only raises Clicked; overrides that skip the base call suppress
        /// the event.
        /// </summary>
        internal virtual void OnClickInternal() => RaiseClicked();
        internal virtual void RaiseClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void OnLayoutReset() { }

        #endregion

        #region IsHot

        internal virtual void RaiseHotStateChanged()
        {
            HotStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Detects hot transitions. While tracking, the mouse probe decides and IsHot must agree;
        /// otherwise IsHot is used as is. Becoming hot raises HotStateChanged and, when tracking,
        /// registers drop-down list items for delayed opening and raises the item's MouseEnter.
        /// Losing hot unregisters, raises HotStateChanged and raises MouseLeave. Example:
        /// SetHotSilently(e, true) sets _hot and raises HotStateChanged only, with no registration
        /// and no MouseEnter.
        /// </summary>
        internal virtual void UpdateHotState()
        {
            bool isHot = _trackHot ? RibbonHelpers.IsMouseOver(this) : IsHot;
            if (IsHot)
            {
                if (isHot)
                {
                    if (!_hot)
                    {
                        _hot = true;
                        if (_trackHot)
                        {
                            // Only items in drop-down extra items, combo box items or application
                            // menu lists arm the 0.4 s hover open.
                            if (IsInExtraOwner || IsInTabItems || IsInItemList || IsInExtraItems)
                            {
                                RegisterHot(this);
                            }
                        }

                        RaiseHotStateChanged();

                        if (_trackHot)
                        {
                            // Raises the item's MouseEnter, and returns so nothing else runs after
                            // the notifications.
                            NotifyPressed();
                            return;
                        }
                    }
                }
                else
                {
                    // IsHot is set but the mouse is not over the element. The cached state is
                    // cleared and the hover ends as if the mouse had left.
                    if (_hot)
                    {
                        // This branch can only be reached while tracking, because without tracking
                        // the probe equals IsHot.
                        _hot = false;
                        UnregisterHot(this);
                        RaiseHotStateChanged();
                        NotifyReleased();
                    }
                    return;
                }
            }
            else if (!isHot)
            {
                // IsHot is false and the pointer is not over the element; a cached hot state ends
                // here.
                if (_hot)
                {
                    _hot = false;
                    if (_trackHot)
                    {
                        UnregisterHot(this);
                    }

                    RaiseHotStateChanged();

                    if (_trackHot)
                    {
                        NotifyReleased();
                        return;
                    }
                }
            }
            else
            {
                // Pointer over the element while IsHot is false: the state is only cached, with no
                // event, registration or notification.
                _hot = true;
            }
        }

        #endregion

        #region Measurement

        /// <summary>
        /// Base elements have no separate label or text area, so both rectangles are empty.
        /// </summary>
        public virtual Rectangle GetLabelRect(XView xView) => Rectangle.Empty;
        public virtual Rectangle GetTextRect(XView xView) => Rectangle.Empty;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual Font GetLabelFont() => RibbonHelpers.GetFont(RibbonItem);
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual Font GetTextFont() => RibbonHelpers.GetFont(RibbonItem);

        #endregion

        #region Overrides methods

        /// <summary>
        /// A QAT copy of a shared item is enabled only if some copy that has an owner and is
        /// outside the QAT is enabled, and its tab is enabled too. The loop stops at the first such
        /// copy. Example: the only other copy sits on a disabled tab, so the QAT copy reports
        /// false. Without other copies, the base value stands.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                bool enabled = base.IsEnabled;
                if (enabled && IsHostedInQAT)
                {
                    SharedItem sharedItem = null;
                    if (RibbonItem is RibbonItem2 item)
                        sharedItem = item.SharedItem;
                    if (sharedItem != null)
                    {
                        foreach (XRibbonElement element in sharedItem.SyncElements)
                        {
                            if (element.RibbonItem.Owner != null && !element.IsHostedInQAT)
                            {
                                enabled = element.IsEnabled;
                                if (enabled)
                                {
                                    XRibbonTab tab = element.ParentTab;
                                    if (tab != null)
                                        enabled = ((RibbonTabItem)tab.RibbonItem).Enabled;
                                }
                                if (enabled) break;
                            }
                        }
                    }
                }
                return enabled;
            }
        }

        /// <summary>
        /// Outside design mode the base hit test decides. In design mode, children of elements with
        /// sub-items are tested in local coordinates from last to first, so on overlap the later
        /// child wins; the element itself matches only when hit-testable and inside its bounds
        /// reduced by the RTL-aware margins.
        /// </summary>
        public override C1.Framework.Element HitTest(System.Drawing.Point pt)
        {
            if (!IsInDesignMode())
            {
                return base.HitTest(pt);
            }

            if (Visible == false || Bounds.Contains(pt) == false) return null;

            if (HasChildren && HasSubItems())
            {
                // pt is a struct copy. It is moved into local coordinates for the children and
                // moved back because the margin check below uses the element's own bounds.
                pt.Offset(-Bounds.X, -Bounds.Y);
                for (int i = Children.Count - 1; i >= 0; --i)
                {
                    Element child = Children[i];
                    if (child is XRibbonElement)
                    {
                        Element e = child.HitTest(pt);
                        if (e != null) return e;
                    }
                }
                pt.Offset(Bounds.X, Bounds.Y);
            }
            if (!HitTestable) return null;

            Rectangle ofpaddedBound = RenderStyle.MarginsRtl.Deflate(Bounds);
            if (ofpaddedBound.Contains(pt) == false) return null;

            return this;
        }

        #endregion

        #region Internals - Shortcuts

        #region Properties

        /// <summary>
        /// Screen readers using UI Automation get the item name directly, without the AccName
        /// fallback.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string UiaName => RibbonItem.Name;

        /// <summary>
        /// Elements inside a tab other than the selected one are offscreen; elements outside any
        /// tab never are.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool IsOffscreen
        {
            get
            {
                var myTab = this.GetParent<XRibbonTab>();
                return myTab != null && ((RibbonControl2)RibbonItem.RibbonControl)
                    .SelectedTab.XRibbonTab != myTab;
            }
        }
        #endregion
        /// <summary>
        /// Raises the item's MouseEnter; items that are not RibbonItem2 get no notification.
        /// NotifyReleased mirrors this with MouseLeave.
        /// </summary>
        internal void NotifyPressed()
        {
            if (RibbonItem is RibbonItem2 commonParams)
                commonParams.RaiseMouseEnter();
        }
        internal void NotifyReleased()
        {
            if (RibbonItem is RibbonItem2 commonParams)
                commonParams.RaiseMouseLeave();
        }
        /// <summary>
        /// Produces the key-tip text. Hidden elements get an empty string. QAT items use the item's
        /// key tip; others use GetToolTipTextInternal and, when that is empty, the access keys
        /// derived from GetAccessibleTextInternal.
        /// </summary>
        internal virtual string GetDisplayText()
        {
            string shortcut = string.Empty;
            if (IsVisible)
            {
                if (RibbonItem.Owner is RibbonQat2)
                {
                    shortcut = RibbonHelpers.GetItemKeyTip(RibbonItem);
                }
                else
                {
                    shortcut = GetToolTipTextInternal();
                    if (shortcut.Length == 0)
                    {
                        shortcut = RibbonHelpers.GetAccessKeys(GetAccessibleTextInternal());
                    }
                }
            }

            return shortcut;
        }
        /// <summary>
        /// Places the key tip relative to the given bounds, which shadow the Bounds property.
        /// Example for a text-only panel item with bounds (100, 20, 60, 90) and a 16x14 tip: x =
        /// (60 - 16) / 2 + 100 = 122, y = 110 - 7 - 1 = 102. In right-to-left layouts the
        /// horizontal offsets are measured from the right edge.
        /// </summary>
        internal virtual Point ComputeAnchorPoint(Size shortcutSize, System.Drawing.Rectangle Bounds)
        {
            int x, y;
            bool rtl = this.IsRightToLeft;
            if (IsInPanel || IsInTopLevelOwner)
            {
                if (IsTextOnly)
                {
                    x = (Bounds.Width - shortcutSize.Width) / 2 + Bounds.X;
                    y = Bounds.Bottom - shortcutSize.Height / 2 - 1;
                }
                else
                {
                    x = rtl ? Bounds.Right - shortcutSize.Width - 10 : Bounds.X + 10;
                    y = (Bounds.Height * 2) / 3 + Bounds.Y;
                }
            }
            else if (IsInItemList || IsLargeInDropDown)
            {
                x = rtl ? Bounds.Right - shortcutSize.Width - 12 : Bounds.X + 12;
                y = Bounds.Y + Bounds.Height / 3;
            }
            else if (IsInExtraOwner)
            {
                x = rtl ? Bounds.Right - shortcutSize.Width - 9 : Bounds.X + 9;
                y = Bounds.Y + Bounds.Height / 3;
            }
            else if (IsInGroupOwner)
            {
                // Group owners place the tip 9 pixels outside the leading edge and a third of the
                // height above the top.
                x = rtl ? Bounds.Right - shortcutSize.Width + 9 : Bounds.X - 9;
                y = Bounds.Y - Bounds.Height / 3;
            }
            else
            {
                x = (Bounds.Width - shortcutSize.Width) / 2 + Bounds.X;
                y = (Bounds.Height * 2) / 3 + Bounds.Y;
            }
            return new Point(x, y);
        }
        /// <summary>
        /// Takes focus away from the element's text box when no drop-down hosting it is showing. It
        /// tries restoring the previous focus, then the ribbon if it is selectable, then the next
        /// or previous control in the form, or the parent when there is no form. Controls that are
        /// ribbons, or direct children of one, are skipped; the ribbon itself is the last resort.
        /// </summary>
        internal void FocusParentControl(TextBox uxTextBox)
        {
            IRibbonControl control = RibbonItem.RibbonControl;
            if (uxTextBox.Focused && control != null)
            {
                if (ActiveElement == null || ActiveElement.Visible == false)
                {
                    if (DisplayHelpers.RestoreFocus(control)) return;

                    Control focusee = (Control)control;
                    if (control.Selectable)
                    {
                        focusee.Focus();
                        return;
                    }

                    // Move focus to next control, it there is any, that can be selected
                    Control parent = focusee.FindForm();
                    if (parent == null) parent = focusee.Parent;

                    if (parent != null)
                    {
                        focusee = parent.GetNextControl(focusee, true);
                        while (focusee != null && (focusee is IRibbonControl || focusee.Parent is IRibbonControl))
                            focusee = parent.GetNextControl(focusee, true);

                        // If not found, go backward
                        if (focusee == null)
                        {
                            focusee = parent.GetNextControl(((Control)control), false);
                            while (focusee != null && (focusee is IRibbonControl || focusee.Parent is IRibbonControl))
                                focusee = parent.GetNextControl(focusee, false);
                        }

                        if (focusee == null) focusee = (Control)control;
                        focusee.Focus();
                    }
                }
            }
        }
        /// <summary>
        /// When no drop-down is current or key-tip mode is off, and this element is not in a
        /// visible drop-down, focus is moved away from a focused TextBox whose Tag is an element
        /// outside this element's subtree. Previous focus is restored when possible, otherwise the
        /// ribbon is focused.
        /// </summary>
        internal void GetForegroundWindow()
        {
            IRibbonControl control = RibbonItem.RibbonControl;
            if (control != null)
            {
                if (RibbonDropDownForm.Current == null || !RibbonDropDownForm.KeyTipModeActive)
                {
                    if (ActiveElement == null || ActiveElement.Visible == false)
                    {
                        IntPtr focusedHandle = Win32.GetFocus();
                        if (focusedHandle != IntPtr.Zero)
                        {
                            var xItem = Control.FromHandle(focusedHandle) as TextBox;
                            if (xItem != null)
                            {
                                C1.Framework.Element element = xItem.Tag as C1.Framework.Element;
                                if (element != null)
                                {
                                    // Walks up the parent chain; it ends at this element for text
                                    // boxes inside the subtree, which then keep focus, and at null
                                    // for all others.
                                    for (; element != null && element != this; element = element.Parent) ;
                                    if (element == null && !DisplayHelpers.RestoreFocus(control))
                                    {
                                        ((Control)control).Focus();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A text box that already has focus counts as success, and one that cannot take focus
        /// gives false. IsFocusSyncing is true only while Focus runs, so handlers reached during
        /// that call can tell the change came from here.
        /// </summary>
        internal bool TryFocusTextBox(TextBox uxTextBox)
        {
            bool success = false;
            if (uxTextBox.Focused) success = true;
            else if (uxTextBox.CanFocus)
            {
                IsFocusSyncing = true;
                success = uxTextBox.Focus();
                IsFocusSyncing = false;
            }
            return success;
        }

        /// <summary>
        /// Sizing is skipped while the item is initializing or before the ribbon root exists,
        /// giving false. Otherwise ApplySizing runs under the shared lock and its result is
        /// returned.
        /// </summary>
        internal bool TryApplySizing(GroupSizing gs)
        {
            var supported = false;
            if (!RibbonItem.Initializing)
            {
                IRibbonControl ctrl = RibbonItem.RibbonControl;
                if (ctrl is RibbonControl2 rc && rc.IsRootCreated())
                {
                    RibbonHelpers.ResetIndent(7);
                    lock (RibbonHelpers.SyncRoot)
                    {
                        RibbonHelpers.ResetPadding(7);
                        supported = ApplySizing(gs, ctrl.XStyleSet);
                    }
                    RibbonHelpers.ResetMargin(7);
                }
            }

            return supported;
        }
        /// <summary>
        /// While the left button is held, this restarts the hover countdown if this element is the
        /// registered one, so a drop-down does not open in the middle of a press.
        /// </summary>
        internal void GetDaysLeft()
        {
            if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
                TouchHot(this);
        }
        /// <summary>
        /// With updating suppressed the whole control is updated and the restyle here is skipped;
        /// otherwise the subtree is restyled under the shared lock and redrawn if visible.
        /// </summary>
        internal void RefreshStyle()
        {
            IRibbonControl control = RibbonItem.RibbonControl;
            if (control != null)
            {
                if (control.UpdatingSuppressed)
                {
                    control.Update(true, true);
                    return;
                }

                RibbonHelpers.ResetIndent(8);
                lock (RibbonHelpers.SyncRoot)
                {
                    RibbonHelpers.ResetPadding(8);
                    ApplyStyleRecursive(control.XStyleSet);
                }
                RibbonHelpers.ResetMargin(8);

                RefreshIfVisible();
            }
        }
        internal void RefreshIfVisible()
        {
            if (IsVisible)
                RequestUpdate();
        }
        /// <summary>
        /// Skipped for items without an owner, elements shown in a drop-down, and the status bar.
        /// Suppressed updating or a leading status bar forces a control update. Otherwise only
        /// group and toolbar owners trigger one, after looking through toggle groups and toolbar
        /// items; a visible group first clears its size cache so it is measured again. Other owners
        /// trigger no update.
        /// </summary>
        internal void RequestUpdate()
        {
            IRibbonItem itemParent = RibbonItem.Owner;
            if (itemParent != null && ActiveElement == null && !IsInStatusBar)
            {
                IRibbonControl rcParent = itemParent.RibbonControl;
                if (rcParent != null)
                {
                    if (rcParent.UpdatingSuppressed || IsFirstInStatusBar)
                    {
                        rcParent.Update(false, true);
                        return;
                    }

                    if (rcParent is RibbonControl2)
                    {
                        if (itemParent is ToggleGroupItem) itemParent = itemParent.Owner;
                        if (itemParent is ToolBarItem) itemParent = itemParent.Owner;
                        if (itemParent is RibbonGroup2 pg)
                        {
                            if (pg.Visible)
                                pg.XRibbonGroup?.ClearSizeCache();
                            rcParent.Update(false, true);
                        }
                        if (itemParent is ConfigToolBarControl || itemParent is TopToolBarItem || itemParent is BottomToolBarControl)
                            rcParent.Update(false, true);
                    }
                }
            }
        }
        #endregion

        #region Internals - Sibling helpers

        /// <summary>
        /// Looks at the nearest visible sibling on each side and returns true if either is a
        /// ColorPickerElement. Hidden siblings are skipped; only the first visible neighbour on
        /// each side is examined.
        /// </summary>
        internal bool HasAdjacentSeparator
        {
            get
            {
                var parent = Parent;
                if (parent != null)
                {
                    var children = parent.Children;
                    var index = children.IndexOf(this);
                    for (int p = index - 1; p >= 0; --p)
                    {
                        if (children[p].Visible)
                        {
                            if ((children[p]) is ColorPickerElement) return true;
                            break;
                        }
                    }
                    for (int n = index + 1; n < children.Count; ++n)
                    {
                        if (children[n].Visible)
                        {
                            if ((children[n]) is ColorPickerElement) return true;
                            break;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Reports whether a visible neighbour exists on each side. Inside a toggle group, any
        /// visible sibling counts. The owner's list is checked only for sides still false, and
        /// there a separator does not count. Example: owner items [A, visible separator, B]; for B,
        /// hasPrev stays false. An item missing from the owner's list keeps whatever the toggle
        /// group step found.
        /// </summary>
        internal void GetAdjacentVisibility(out bool hasPrev, out bool hasNext)
        {
            IRibbonItem item = RibbonItem;
            IRibbonItem owner = RibbonItem.Owner;

            hasPrev = false; hasNext = false;
            if (owner is ToggleGroupItem)
            {
                var children = owner.GetItems(ItemListType.Items).GetInnerList();
                int oi = children.IndexOf(item);
                var i = oi - 1;
                for (; i >= 0; --i)
                {
                    if (((RibbonItem2)children[i]).Visible) break;
                }
                if (i >= 0) hasPrev = true;
                i = oi + 1;
                for (; i < children.Count; ++i)
                {
                    if (((RibbonItem2)children[i]).Visible) break;
                }
                if (i < children.Count) hasNext = true;
                item = owner;
                owner = owner.Owner;
            }
            var children2 = owner.GetItems(ItemListType.Items).GetInnerList();
            int index = children2.IndexOf(item);
            if (index < 0) return;

            if (!hasPrev)
            {
                var i = index - 1;
                for (; i >= 0; --i)
                {
                    if (((RibbonItem2)children2[i]).Visible) break;
                }
                if (i >= 0 && !(children2[i] is Separator2))
                    hasPrev = true;
            }
            if (!hasNext)
            {
                var i = index + 1;
                for (; i < children2.Count; ++i)
                {
                    if (((RibbonItem2)children2[i]).Visible) break;
                }
                if (i < children2.Count && !(children2[i] is Separator2))
                    hasNext = true;
            }
        }

        #endregion

        #region RegistrationEntry

        /// <summary>
        /// The hover state of one UI thread: the context OnHoverTimer posts to, the element that
        /// would open, and the arming time in UTC ticks, where zero means nothing is pending.
        /// </summary>
        private class RegistrationEntry
        {
            internal int ThreadId;
            internal SynchronizationContext Context;
            internal XRibbonElement Element;
            internal long Ticks;
        }

        #endregion
    }

    #endregion XRibbonElement
}
