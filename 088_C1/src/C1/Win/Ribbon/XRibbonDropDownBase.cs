/*
 * Drives a ribbon element that opens a drop-down: a nested check button toggles it, a subclass
 * supplies the pane and the popup form, and the IsDroppedDown setter does the opening and closing.
 * Opening needs a visible XView host. It creates the form on first use and runs BeginOpen, which
 * checks the button and raises the item's drop-down event. It then gives up if the pane has no
 * visible item; otherwise it copies the host's tooltip settings, wires child clicks so they close
 * the form, and shows the popup. Closing goes through the form's TryClose. EndClose then undoes
 * the wiring, restores the host tooltip and stamps the close time that ToggleDropDown checks
 * before it reopens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.SuperTooltip;
using System.ComponentModel;

#nullable disable
namespace C1.Win.Ribbon
{
    /// <summary>
    /// Base for ribbon menus, galleries, split buttons and similar items; hidden from editors, and
    /// built only through the internal constructor.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class XRibbonDropDownBase : XRibbonElement, IMnemonicElement, IPopupLocator, IPopupContainer
    {
        /// <summary>
        /// Arrow/check part of the element; its Checked state is set on open and cleared on close,
        /// so it shows whether the drop-down is up.
        /// </summary>
        private DropDownButton2 _dropDownCheck;
        private string _elementText = string.Empty;
        /// <summary>
        /// UTC ticks at the last EndClose; ToggleDropDown refuses to reopen within 1,000,000 ticks
        /// (100 ms) of this value.
        /// </summary>
        private long _lastClosedTicks;
        /// <summary>
        /// Whether the host's tooltip was active before SuspendTooltip turned it off; EndClose
        /// restores it and then clears the flag.
        /// </summary>
        private bool _ttvisible;
        private bool _isHeld;
        /// <summary>
        /// Read by the check button's BuildCornerPath to pick straight-cut corners instead of
        /// rounded ones.
        /// </summary>
        private bool _useCornerPath;
        private DropDownAlignment _alignment;

        /// <summary>
        /// Called once from Initialize; the returned pane is kept for the element's lifetime and
        /// read by every open, close and emptiness check.
        /// </summary>
        internal abstract XRibbonDropDownPane CreatePane();

        /// <summary>
        /// Called lazily by the IsDroppedDown setter on the first open; returning null cancels that
        /// open with no further effect.
        /// </summary>
        internal abstract RibbonDropDownForm CreateForm();

        internal XRibbonDropDownBase(IRibbonItem owner) :
            base(owner)
        {
        }

        /// <summary>
        /// The base is initialized first, then the check button and the pane, so DropDownPane is
        /// set before anything can try to open the drop-down.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            _dropDownCheck = new DropDownButton2(this);
            DropDownPane = CreatePane();
        }

        internal override void Dispose()
        {
            // Closes and disposes any live form before the element itself is torn down.
            CloseForm();
            base.Dispose();
        }

        internal virtual bool IsSplit
        {
            get { return false; }
        }

        /// <summary>
        /// When false, SuspendTooltip does nothing and EndClose leaves the host tooltip's Active
        /// state alone.
        /// </summary>
        internal virtual bool Form
        {
            get { return true; }
        }

        #region Icon

        /// <summary>
        /// Created lazily by IconElement.
        /// </summary>
        private IconElementWithStates _iconElement;

        /// <summary>
        /// The item's icon (date box, combo box): created on first use; each item places it in its layout.
        /// </summary>
        internal IconElementWithStates IconElement
        {
            get
            {
                if (_iconElement == null)
                    _iconElement = new IconElementWithStates(RibbonItem);
                return _iconElement;
            }
        }

        /// <summary>
        /// Shown when the item has its own image, or sits in tab items or an item list; inside an extra owner only its own
        /// image shows it.
        /// </summary>
        private void UpdateIconVisibility()
        {
            // Example: a default image in an item list that is not in an extra owner is shown; the
            // same item inside an extra owner is hidden; a customized image is shown everywhere.
            bool customized = !IconElement.IsDefaultImage;
            IconElement.Visible = (customized || IsInTabItems || IsInItemList) && (customized || !IsInExtraOwner);
        }

        internal virtual void ApplySmallIconSize()
        {
            // 16 logical units are converted to device pixels for the current DPI before the
            // square size is applied, and visibility is then recomputed.
            int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
            IconElement.UpdateSize(new Size(size, size));
            UpdateIconVisibility();
        }

        internal virtual void ApplyMediumIconSize()
        {
            // Same as ApplySmallIconSize but with a 20-unit logical square.
            int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(20);
            IconElement.UpdateSize(new Size(size, size));
            UpdateIconVisibility();
        }

        /// <summary>
        /// QAT icons are always monochrome; elsewhere the palette's recolour applies unless it is fully transparent.
        /// </summary>
        internal virtual void UpdateImages(RibbonThemeStyle style, StyleImagePalette paletteType = StyleImagePalette.RibbonItem)
        {
            if (IsHostedInQAT)
            {
                IconElement.ShowAsMonochrome = ShowAsMonochrome.Always;
            }
            else
            {
                // The recolour is reset to transparent first, so a colour from an earlier style
                // does not linger when the style is null or its palette colour is fully
                // transparent.
                Color col = Color.Transparent;
                IconElement.Style.ForeColor = col;
                if (style != null)
                {
                    col = style.GetImageRecolor(paletteType);
                }
                if (col.A != 0)
                {
                    IconElement.Style.ForeColor = col;
                }
                IconElement.ShowAsMonochrome = ShowAsMonochrome.Auto;
            }

            // With no icon set the current images and visibility are kept.
            IconSet iconSet = GetIconSet();
            if (iconSet != null)
            {
                IconElement.SetIconSet(IconVisualState.Normal, iconSet);
                UpdateIconVisibility();
            }
            // Image scaling follows hit testing, so it is switched off when the element does not
            // take hit tests.
            IconElement.AllowImageScaling = IsHitTestEnabled;
        }

        #endregion

        #region Mnemonics
        /// <summary>
        /// Any mnemonic press toggles the drop-down and always reports true.
        /// </summary>
        bool IMnemonicElement.HandleMnemonic()
        {
            ToggleDropDown();
            return true;
        }

        string IPopupLocator.GetCaption()
        {
            return GetDisplayText();
        }

        Point IPopupLocator.GetLocation(Size szPopup, Rectangle bounds)
        {
            // The popup's position comes from ComputeAnchorPoint, using the popup size and the
            // given bounds.
            return ComputeAnchorPoint(szPopup, bounds);
        }

        IPopupContainer IPopupLocator.GetOwnerHost()
        {
            // Focuses or opens this element before handing itself back as the container.
            return FocusHost();
        }
        #endregion

        #region dg
        void IPopupContainer.AddPopups(List<IPopupLocator> items)
        {
            // Delegates to AddItems, which subclasses override to list their own popup entries.
            AddItems(items);
        }

        void IPopupContainer.ClearPopups()
        {
            // Clearing popups just closes this drop-down through the IsDroppedDown setter.
            IsDroppedDown = false;
        }
        #endregion

        internal string ElementText
        {
            get
            {
                return _elementText;
            }
            set
            {
                _elementText = value;
            }
        }

        /// <summary>
        /// The tooltip text is the plain ElementText.
        /// </summary>
        internal override string GetToolTipTextInternal() { return ElementText; }

        /// <summary>
        /// With a focus control it is focused; without one the drop-down is toggled instead.
        /// Application.DoEvents then processes pending messages so the focus change or the opening
        /// is handled before the caller goes on.
        /// </summary>
        internal virtual IPopupContainer FocusHost()
        {
            Control parent = GetFocusControl();
            if (parent != null)
                parent.Focus();
            else
                ToggleDropDown();

            Application.DoEvents();
            return this;
        }

        /// <summary>
        /// By default there are no popup entries to add.
        /// </summary>
        internal virtual void AddItems(List<IPopupLocator> items)
        {
        }

        protected override AccessibleRole AccRole
        {
            get
            {
                return AccessibleRole.ButtonDropDown;
            }
        }

        protected override AccessibleStates AccState
        {
            get
            {
                return base.AccState | AccessibleStates.HasPopup;
            }
        }

        /// <summary>
        /// While open, accessibility clients see the pane's children instead of the element's own.
        /// </summary>
        protected override ArrayList AccChildren
        {
            get
            {
                if (IsDroppedDown)
                    return DropDownPane.GetChildren();

                return base.AccChildren;
            }
        }

        protected override string AccDefaultAction
        {
            get
            {
                return "Open";
            }
        }

        protected override void DoAccDefaultAction()
        {
            // Disabled or hidden elements ignore the default accessible action.
            if (!IsEnabled || !IsVisible)
                return;

            ToggleDropDown();
        }

        internal bool IsHeld
        {
            get { return _isHeld; }
            set { _isHeld = value; }
        }

        internal bool UseCornerPath
        {
            get { return _useCornerPath; }
            set { _useCornerPath = value; }
        }

        internal CheckButtonElement CheckButton
        {
            get
            {
                return _dropDownCheck;
            }
        }

        /// <summary>
        /// UTC ticks recorded by BeginOpen at the start of each open.
        /// </summary>
        protected long DropDownTick { get; private set; }

        internal XRibbonDropDownPane DropDownPane { get; private set; }

        internal RibbonDropDownForm DropDownForm { get; set; }

        /// <summary>
        /// True only while the IsDroppedDown setter is running its open path.
        /// </summary>
        internal bool IsOpening { get; private set; }

        internal bool IsAutoClosing { get; set; }

        public virtual C1.Framework.Element GetDropDownSpot()
        {
            return null;
        }

        internal DropDownAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        /// <summary>
        /// False as soon as any of the three pane lists (Items, ExtraItems, RightPaneItems) has a
        /// visible element; lists that are null are skipped, so a pane with none of them counts as
        /// empty.
        /// </summary>
        public virtual bool DropDownIsEmpty
        {
            get
            {
                ElementList items = DropDownPane.GetItems(ItemListType.Items);
                if (items != null && HasVisibleElement(items))
                    return false;

                items = DropDownPane.GetItems(ItemListType.ExtraItems);
                if (items != null && HasVisibleElement(items))
                    return false;

                items = DropDownPane.GetItems(ItemListType.RightPaneItems);
                if (items != null && HasVisibleElement(items))
                    return false;

                return true;
            }
        }

        public bool IsDroppedDown
        {
            // Open means the form exists and is visible; a form that was created but is hidden
            // reads as closed.
            get { return DropDownForm != null && DropDownForm.Visible; }
            set
            {
                // Setting the current value again does nothing, so repeated opens or closes do not
                // re-run the steps.
                if (value == IsDroppedDown)
                    return;

                if (value)
                {
                    // Opening needs the host to be a visible XView; otherwise the request is
                    // dropped silently.
                    var s = HostControl as XView;
                    if (s == null || !s.Visible)
                        return;

                    // A tooltip on the host is hidden first so it is not left showing on top of
                    // the popup.
                    if (s.ShowToolTips)
                        s.HideToolTip();

                    if (DropDownForm == null)
                    {
                        DropDownForm = CreateForm();
                        if (DropDownForm == null)
                            return;
                    }
                    else
                    {
                        // A disposed form is never reused here, so the request is dropped.
                        if (DropDownForm.IsDisposed)
                            return;
                    }

                    IsOpening = true;

                    // Whether an active element exists is captured before BeginOpen; if anything
                    // run during BeginOpen changes that, the open is abandoned below.
                    bool hadActive = ActiveElement != null;
                    BeginOpen();

                    // make sure what we are not showing empty drop down
                    if (DropDownIsEmpty || hadActive != (ActiveElement != null))
                    {
                        // The abandon path undoes BeginOpen's checked state and raises the closed
                        // notification, so every opened notification is matched by a closed one.
                        CheckButton.Checked = false;

                        if (this is XRibbonSplitButton)
                            ((XRibbonSplitButton)this).NotifyPressedChanged();

                        NotifyClosed();
                    }
                    else
                    {
                        // Tooltips and child click handlers are wired before the popup is shown,
                        // so the form is ready for input as soon as it appears.
                        SetupTooltip();
                        HookupDropDown();

                        DropDownForm.ApplyStyle();
                        DropDownForm.ShowPopup();
                    }

                    // If the form reference was cleared while opening, for example by CloseForm,
                    // EndClose runs to unhook children and reset state.
                    IsOpening = false;

                    if (DropDownForm == null)
                    {
                        EndClose();
                        return;
                    }
                }
                else
                {
                    if (DropDownForm != null)
                    {
                        // TryClose is skipped when the form is already closing, except for
                        // embedded forms, whose closing flag is reset first so the close still
                        // goes through.
                        if (!DropDownForm.IsClosing || DropDownForm.IsEmbedded)
                        {
                            if (DropDownForm.IsEmbedded)
                                DropDownForm.IsClosing = false;

                            DropDownForm.TryClose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The property is cleared before Close and Dispose, so code reacting to the close already
        /// sees no form, and the next open creates a new one.
        /// </summary>
        internal void CloseForm()
        {
            var dropDown = DropDownForm;
            if (dropDown != null)
            {
                DropDownForm = null;
                dropDown.Close();
                dropDown.Dispose();
            }
        }

        internal virtual void ToggleDropDown()
        {
            // While open, a menu, gallery or split button inside an extra owner or an item list
            // ignores the toggle and stays open; every other open element is closed.
            if (IsDroppedDown)
            {
                if (this is XRibbonMenu || this is XRibbonGallery || this is XRibbonSplitButton)
                {
                    if (IsInExtraOwner || IsInItemList)
                        return;
                }
                IsDroppedDown = false;
                return;
            }

            // Reopens only when more than 1,000,000 ticks (100 ms) have passed since the last
            // close. Example: closed at T, toggled at T+50 ms gives 500,000 ticks and is ignored.
            // Math.Abs keeps a backward clock change from blocking it.
            if (Math.Abs(DateTime.UtcNow.Ticks - _lastClosedTicks) > 1000000L)
            {
                GetForegroundWindow();
                IsDroppedDown = true;
            }
        }

        /// <summary>
        /// Marks the button checked, stamps DropDownTick and raises the drop-down event; the
        /// IsDroppedDown setter calls it before the emptiness check.
        /// </summary>
        internal virtual void BeginOpen()
        {
            CheckButton.Checked = true;
            DropDownTick = DateTime.UtcNow.Ticks;
            NotifyOpened();
        }

        internal virtual void SuspendTooltip()
        {
            // Only elements with Form set to true and a host XView that shows tooltips are
            // affected.
            if (!Form)
                return;

            var host = HostControl as XView;
            if (host == null || !host.ShowToolTips)
                return;

            var tt = host.EffectiveTooltip;
            // OR-ing keeps a true value across repeated suspends, so a second call made while the
            // tooltip is already off does not lose the state to restore.
            _ttvisible = tt.Active || _ttvisible;
            tt.Active = false;
        }

        internal virtual void OnItemAdded(Element host)
        {
        }

        internal virtual void OnItemRemoved()
        {
        }

        /// <summary>
        /// Undoes an open in this order: unhook children, restore the tooltip, uncheck the button,
        /// stamp the close time and raise the closed event.
        /// </summary>
        internal virtual void EndClose()
        {
            UnhookDropDown();

            if (Form && (HostControl is XView) && ((XView)HostControl).ShowToolTips)
                ((XView)HostControl).EffectiveTooltip.Active = _ttvisible;
            _ttvisible = false;
            // update checked state
            CheckButton.Checked = false;
            _lastClosedTicks = DateTime.UtcNow.Ticks;

            this.NotifyClosed();
        }

        /// <summary>
        /// Returning null makes FocusHost toggle the drop-down instead of moving focus.
        /// </summary>
        internal virtual Control GetFocusControl()
        {
            return null;
        }

        /// <summary>
        /// Wires the Items, RightPaneItems and ExtraItems lists in that order; lists that are null
        /// are skipped.
        /// </summary>
        protected virtual void HookupDropDown()
        {
            ElementList items = DropDownPane.GetItems(ItemListType.Items);
            if (items != null)
                HookupPaneElements(items);

            items = DropDownPane.GetItems(ItemListType.RightPaneItems);
            if (items != null)
                HookupPaneElements(items);

            items = DropDownPane.GetItems(ItemListType.ExtraItems);
            if (items != null)
                HookupPaneElements(items);
        }

        /// <summary>
        /// Mirror of HookupDropDown over the same three lists, run by EndClose.
        /// </summary>
        protected virtual void UnhookDropDown()
        {
            ElementList items = DropDownPane.GetItems(ItemListType.Items);
            if (items != null)
                UnhookPaneElements(items);

            items = DropDownPane.GetItems(ItemListType.RightPaneItems);
            if (items != null)
                UnhookPaneElements(items);

            items = DropDownPane.GetItems(ItemListType.ExtraItems);
            if (items != null)
                UnhookPaneElements(items);
        }

        internal void NotifyPressedChanged()
        {
            ProcessPressedChanged();
        }

        internal override void UpdateHotState()
        {
            ProcessHotChanged();
            base.UpdateHotState();
        }

        /// <summary>
        /// Called from UpdateHotState before the base update.
        /// </summary>
        protected virtual void ProcessHotChanged()
        { }

        /// <summary>
        /// Called through NotifyPressedChanged when the check button's pressed state flips.
        /// </summary>
        protected virtual void ProcessPressedChanged()
        { }

        internal void NotifyOpened()
        {
            // Events are raised only when the owning ribbon item is a DropDownBase; other owners
            // get no notification.
            var owner = RibbonItem as DropDownBase;
            if (owner != null)
                owner.RaiseDropDown();
        }

        internal void NotifyClosed()
        {
            var owner = RibbonItem as DropDownBase;
            if (owner != null)
                owner.RaiseDropDownClosed();
        }

        private void HandleChildAppearanceChange(object sender, EventArgs e)
        {
            // A click on any hooked child closes the visible form and passes the clicked element
            // to CloseWith.
            if (DropDownForm != null && DropDownForm.Visible)
                DropDownForm.CloseWith((Element)sender);
        }

        /// <summary>
        /// Linear scan that stops at the first visible item; an empty list returns false.
        /// </summary>
        private static bool HasVisibleElement(ElementList items)
        {
            for (int i = 0; i != items.Count; ++i)
            {
                if (items[i].Visible)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// With host tooltips on, the popup view's tooltip copies the host's timing, look and
        /// images and is set to show always; with host tooltips off, the popup's tooltips are off
        /// too.
        /// </summary>
        private void SetupTooltip()
        {
            XView view = HostControl as XView;
            XView tt = DropDownForm.View;
            if (view != null && view.ShowToolTips)
            {
                tt.ShowToolTips = true;
                C1SuperTooltipBase source = view.EffectiveTooltip;
                C1SuperTooltipBase destination = tt.EffectiveTooltip;
                destination.ShowAlways = true;
                destination.Active = source.Active;
                destination.AutomaticDelay = source.AutomaticDelay;
                destination.AutoPopDelay = source.AutoPopDelay;
                destination.InitialDelay = source.InitialDelay;
                destination.ReshowDelay = source.ReshowDelay;
                destination.BackColor = source.BackColor;
                destination.BackgroundGradient = source.BackgroundGradient;
                destination.BackgroundImage = source.BackgroundImage;
                destination.BackgroundImageLayout = source.BackgroundImageLayout;
                destination.Border = source.Border;
                destination.BorderColor = source.BorderColor;
                destination.Font = source.Font;
                destination.ForeColor = source.ForeColor;
                destination.IsBalloon = source.IsBalloon;
                destination.MaximumWidth = source.MaximumWidth;
                destination.RoundedCorners = source.RoundedCorners;
                destination.Shadow = source.Shadow;
                destination.StripAmpersands = source.StripAmpersands;
                destination.UseFading = source.UseFading;
                destination.Opacity = source.Opacity;
                destination.HitTestVisible = source.HitTestVisible;
                // The image list is cleared before copying, so reopening does not add the host's
                // images again.
                destination.Images.Clear();

                for (int i = 0; i < source.Images.Count; i++)
                    destination.Images.Add(source.Images[i]);
            }
            else
            {
                tt.ShowToolTips = false;
            }
        }

        /// <summary>
        /// Recursive walk. Every ribbon element gets the form as its ActiveElement, but only
        /// non-isolated ones get the click handler and have their children walked. Groups have
        /// their items panel walked and their launcher button hooked.
        /// </summary>
        private void HookupPaneElements(ElementList items)
        {
            foreach (Element item in items)
            {
                XRibbonElement ri = item as XRibbonElement;
                if (ri != null)
                {
                    ri.ActiveElement = DropDownForm;
                    if (!item.GetFlags(Element.ElementFlags.Isolated))
                    {
                        ri.Clicked += HandleChildAppearanceChange;
                        if (ri.Children != null)
                            HookupPaneElements(ri.Children);
                    }
                }
                else
                {
                    XRibbonGroup grp = item as XRibbonGroup;
                    if (grp != null && grp.ItemsPanel.Children != null)
                    {
                        HookupPaneElements(grp.ItemsPanel.Children);
                        grp.LauncherButton.Clicked += HandleChildAppearanceChange;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses HookupPaneElements: ActiveElement is cleared and the click handlers are
        /// removed. A non-ribbon container with children is walked recursively; otherwise a group's
        /// items panel is walked and its launcher button unhooked.
        /// </summary>
        private void UnhookPaneElements(ElementList items)
        {
            foreach (Element item in items)
            {
                XRibbonElement ri = item as XRibbonElement;
                if (ri != null)
                {
                    ri.ActiveElement = null;
                    if (!item.GetFlags(Element.ElementFlags.Isolated))
                    {
                        ri.Clicked -= HandleChildAppearanceChange;
                        if (ri.Children != null)
                            UnhookPaneElements(ri.Children);
                    }
                }
                else
                {
                    ElementContainer el = item as ElementContainer;
                    if (el != null && el.Children != null)
                        UnhookPaneElements(el.Children);
                    else
                    {
                        XRibbonGroup grp = item as XRibbonGroup;
                        if (grp != null && grp.ItemsPanel.Children != null)
                        {
                            UnhookPaneElements(grp.ItemsPanel.Children);
                            grp.LauncherButton.Clicked -= HandleChildAppearanceChange;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The clickable arrow part. It forwards clicks, pressed and hot state, and accessibility
        /// requests to the owning drop-down element.
        /// </summary>
        private class DropDownButton2 : CheckButtonElement, IAccessibleElement2, IToolTipHost, IToolTipElement
        {
            private XRibbonDropDownBase _owner;
            private ElementAccessibleObject2 _accessibleObject;
            private bool _clickedOnDown;
            /// <summary>
            /// Handlers here can replace the text returned by ToolTipText each time it is read.
            /// </summary>
            private EventHandler<ElementToolTipEventArgs> ToolTipShowing;

            internal DropDownButton2(XRibbonDropDownBase owner)
            {
                _owner = owner;
            }

            Element IAccessibleElement2.Element
            {
                get { return this; }
            }

            AccessibleObject IAccessibleElement2.AccessibilityObject
            {
                get
                {
                    if (_accessibleObject == null)
                        _accessibleObject = new ElementAccessibleObject2(this);

                    return _accessibleObject;
                }
            }

            /// <summary>
            /// Galleries report a drop-down grid; every other owner reports a plain drop-down
            /// button.
            /// </summary>
            AccessibleRole IAccessibleElement2.AccessibilityRole
            {
                get
                {
                    if (_owner is XRibbonGallery)
                        return AccessibleRole.ButtonDropDownGrid;
                    else
                        return AccessibleRole.ButtonDropDown;
                }
            }

            string IAccessibleElement2.Name => "Open";

            string IAccessibleElement2.Value { get { return string.Empty; } set { } }

            AccessibleStates IAccessibleElement2.AccessibilityStates
            {
                get
                {
                    // HasPopup is always reported, with Unavailable added while the button is
                    // disabled.
                    AccessibleStates state = AccessibleStates.HasPopup;
                    if (!IsEnabled)
                        state |= AccessibleStates.Unavailable;

                    return state;
                }
            }

            ArrayList IAccessibleElement2.AccessibleChildren
            {
                get
                {
                    // Children are exposed only while the drop-down is open; when closed the list
                    // is null.
                    if (_owner.IsDroppedDown)
                        return _owner.DropDownPane.GetChildren();

                    return null;
                }
            }

            string IAccessibleElement2.KeyboardShortcut { get { return "Open"; } }

            void IAccessibleElement2.DoDefaultAction()
            {
                if (!IsEnabled || !IsVisible)
                    return;

                _owner.ToggleDropDown();
            }

            void IAccessibleElement2.SetFocusToElement()
            {
            }

            /// <summary>
            /// Builds an outline path: the outer shape, then the shape shrunk by the margins when
            /// it still has a positive size. Both outlines sit in one path, so a fill covers only
            /// the band between them.
            /// </summary>
            protected override GraphicsPath GetBorderPath(Style style,
              Rectangle bounds, Thickness margins)
            {
                GraphicsPath path = new GraphicsPath();
                if (style.Corners.IsEmpty)
                {
                    path.AddRectangle(bounds);
                    bounds = margins.Deflate(bounds);
                    if (bounds.Width > 0 && bounds.Height > 0)
                        path.AddRectangle(bounds);
                }
                else
                {
                    BuildCornerPath(style, path, bounds, Thickness.Empty);
                    bounds = margins.Deflate(bounds);
                    if (bounds.Width > 0 && bounds.Height > 0)
                    {
                        // The outer corner figure is closed before the inner one starts, so the
                        // two shapes are not joined by a line.
                        path.CloseFigure();
                        BuildCornerPath(style, path, bounds, margins);
                    }
                }
                return path;
            }

            /// <summary>
            /// Without UseCornerPath this falls back to the rounded rectangle. Otherwise each
            /// corner box is sized from its radius less the adjoining margins and moved to its
            /// corner, and four lines join the midpoints of the box edges. GDI+ links consecutive
            /// lines in a figure, so each corner becomes a diagonal cut.
            /// </summary>
            private void BuildCornerPath(Style style, GraphicsPath path, Rectangle bounds, Thickness margins)
            {
                if (!_owner.UseCornerPath)
                {
                    BuildRoundRectPath(style, path, bounds, margins);
                    return;
                }

                Corners corners = style.Corners;
                // In right-to-left layouts the left and right corner values are swapped so the
                // shape mirrors.
                if (style.RightToLeft)
                    corners = corners.SwapLeftRight();

                Rectangle lefTop = BuildCornerRectangle(bounds, corners.LeftTop - margins.Left, corners.LeftTop - margins.Top);
                Rectangle rightTop = BuildCornerRectangle(bounds, corners.RightTop - margins.Right, corners.RightTop - margins.Top);
                Rectangle leftBottom = BuildCornerRectangle(bounds, corners.LeftBottom - margins.Left, corners.LeftBottom - margins.Bottom);
                Rectangle rightBottom = BuildCornerRectangle(bounds, corners.RightBottom - margins.Right, corners.RightBottom - margins.Bottom);

                rightTop.X = bounds.Right - rightTop.Width;
                rightBottom.X = bounds.Right - rightBottom.Width;
                leftBottom.Y = bounds.Bottom - leftBottom.Height;
                rightBottom.Y = bounds.Bottom - rightBottom.Height;

                path.AddLine(lefTop.X + lefTop.Width / 2, lefTop.Y, rightTop.X + rightTop.Width / 2, rightTop.Y);
                path.AddLine(rightTop.Right, rightTop.Y + rightTop.Height / 2, rightBottom.Right, rightBottom.Bottom - rightBottom.Height / 2);
                path.AddLine(rightBottom.Right - rightBottom.Width / 2, rightBottom.Bottom, leftBottom.X + leftBottom.Width / 2, leftBottom.Bottom);
                path.AddLine(leftBottom.X, leftBottom.Bottom - leftBottom.Height / 2, lefTop.X, lefTop.Y + lefTop.Height / 2);
            }

            public override string ToolTipText
            {
                get
                {
                    // Starts from the base text and lets each ToolTipShowing handler change it
                    // before it is returned.
                    ElementToolTipEventArgs arg = new ElementToolTipEventArgs(base.ToolTipText);
                    if (ToolTipShowing != null)
                        ToolTipShowing(this, arg);

                    return arg.Text;
                }
                set
                {
                    base.ToolTipText = value;
                }
            }

            /// <summary>
            /// Adds and removes handlers without a lock: the combined delegate is stored only if
            /// the field still holds the value that was read, and otherwise the loop retries.
            /// </summary>
            public event EventHandler<ElementToolTipEventArgs> ToolTipShowing2
            {
                add
                {
                    while (true)
                    {
                        var tmp1 = ToolTipShowing;
                        var tmp2 = (EventHandler<ElementToolTipEventArgs>)Delegate.Combine(tmp1, value);
                        if ((object)System.Threading.Interlocked.CompareExchange(ref ToolTipShowing, tmp2, tmp1) == tmp1)
                            break;
                    }
                }
                remove
                {
                    while (true)
                    {
                        var tmp1 = ToolTipShowing;
                        var tmp2 = (EventHandler<ElementToolTipEventArgs>)Delegate.Remove(tmp1, value);
                        if ((object)System.Threading.Interlocked.CompareExchange(ref ToolTipShowing, tmp2, tmp1) == tmp1)
                            break;
                    }
                }
            }

            /// <summary>
            /// Any click toggles the owner's drop-down.
            /// </summary>
            protected override void OnClick()
            {
                _owner.ToggleDropDown();
            }

            public override void OnDoubleClick(EventArgs e)
            {
                // The layout is reset only when the preceding mouse-down was the left-button press
                // that toggled the drop-down.
                if (_clickedOnDown)
                    _owner.OnLayoutReset();
            }

            public override void OnMouseDown(MouseEventArgs e)
            {
                // A right-button press is passed to the owner before the enabled check, so it
                // reaches the owner even while disabled.
                if (e.Button == MouseButtons.Right)
                    _owner.BeginMouseDown(e);

                _clickedOnDown = false;
                if (!IsEnabled)
                    return;

                // Left-button presses toggle on mouse-down, not on release, but only when the
                // button is hot; an AppMenuButton owner skips the hot check.
                if (IsHot || _owner is AppMenuButton)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        _clickedOnDown = true;
                        OnClick();
                    }
                }
            }

            public override void OnMouseUp(MouseEventArgs e)
            {
                // A disabled button makes its nearest enabled parent hot instead; an enabled one
                // makes itself hot if it is not already.
                if (!IsEnabled)
                {
                    var iparent = RibbonHelpers.GetEnabledParent(this);
                    if (iparent != null)
                        iparent.IsHot = true;
                }
                else if (!IsHot)
                    IsHot = true;

                if (e.Button == MouseButtons.Right)
                {
                    _owner.HandleMouseUp(e);
                }
            }

            /// <summary>
            /// For a split button with DoNotAutoHeight set, AutoHeight is turned off during the
            /// base layout and set to true again afterwards; all other owners use the plain base
            /// layout.
            /// </summary>
            protected override void LayoutChildren(Graphics g)
            {
                var sbtn = _owner as XRibbonSplitButton;
                if (sbtn == null || !sbtn.DoNotAutoHeight)
                {
                    base.LayoutChildren(g);
                    return;
                }
                SetFlags(Element.ElementFlags.AutoHeight, false);
                base.LayoutChildren(g);
                SetFlags(Element.ElementFlags.AutoHeight, true);
            }

            protected override void OnStateChanged(Element.ElementFlags oldState)
            {
                base.OnStateChanged(oldState);

                // XOR with the old flag detects a real change of pressed state; only then is it
                // copied to the owner and the owner notified.
                if (IsPressed ^ ((oldState & Element.ElementFlags.Pressed) == Element.ElementFlags.Pressed))
                {
                    _owner.IsPressed = IsPressed;
                    _owner.NotifyPressedChanged();
                }

                if (IsHot ^ ((oldState & Element.ElementFlags.Hot) == Element.ElementFlags.Hot))
                {
                    if (IsHot)
                    {
                        _owner.IsHot = true;
                    }
                    else if (_owner.IsHot)
                    {
                        var sbtn = _owner as XRibbonSplitButton;
                        if (sbtn == null || !RibbonHelpers.IsMouseOver(sbtn.ButtonElement))
                            _owner.IsHot = false;
                    }

                    _owner.UpdateHotState();

                    // Once hot, sibling buttons, other drop-downs' arrows (and their split main
                    // buttons) and toggle buttons in collapsible groups are made not hot, so only
                    // this element shows hover.
                    if (IsHot)
                    {
                        foreach (Element child in _owner.Parent.Children)
                        {
                            if (child is XRibbonButton)
                                ((XRibbonButton)child).Button.IsHot = false;
                            else if (child is XRibbonDropDownBase)
                            {
                                if (child != _owner)
                                {
                                    ((XRibbonDropDownBase)child).CheckButton.IsHot = false;
                                    if (child is XRibbonSplitButton)
                                    {
                                        ((XRibbonSplitButton)child).ButtonElement.IsHot = false;
                                    }
                                }
                            }
                            else if (child is CollapsibleGroupElement)
                            {
                                foreach (object tbtn in ((CollapsibleGroupElement)child).Children)
                                {
                                    ((XRibbonToggleButton)tbtn).Button.IsHot = false;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Fixed name reported to UI Automation, hidden from the property grid, editors and
            /// designer serialization.
            /// </summary>
            [Browsable(false)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public override string UiaName
            {
                get
                {
                    return "DrowDown button";
                }
            }
        }
    }
}
