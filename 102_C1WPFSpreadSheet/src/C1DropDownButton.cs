/*
 * A drop-down button whose template must provide an arrow toggle button and a popup, with
 * IsDropDownOpen as the single state that both follow. The constructor calls
 * SetCustomDefaultValues, and OnApplyTemplate sets up the two parts, then calls
 * OnAfterApplyTemplate to sync them with the property. Each change of IsDropDownOpen runs
 * UpdateIsDropDownOpen, which opens or closes the popup, sets the toggle, and adds or removes the
 * root-level mouse and focus handlers used for auto-close. User clicks on the toggle and the
 * popup's own Closed event write back into IsDropDownOpen. The _isToggling flag keeps these two
 * directions from feeding each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

using C1.WPF;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a content drop down.
    /// </summary>
    [TemplateVisualState(GroupName = "CommonStates", Name = "Normal")]
    [TemplateVisualState(GroupName = "CommonStates", Name = "MouseOver")]
    [TemplateVisualState(GroupName = "CommonStates", Name = "Disabled")]
    [TemplateVisualState(GroupName = "FocusStates", Name = "Focused")]
    [TemplateVisualState(GroupName = "FocusStates", Name = "Unfocused")]
    [TemplateVisualState(GroupName = "ValidationStatesStates", Name = "Valid")]
    [TemplateVisualState(GroupName = "ValidationStatesStates", Name = "InvalidFocused")]
    [TemplateVisualState(GroupName = "ValidationStatesStates", Name = "InvalidUnfocused")]
    [TemplateVisualState(GroupName = "DropDownOpenStates", Name = "Opened")]
    [TemplateVisualState(GroupName = "DropDownOpenStates", Name = "Closed")]
    [TemplatePart(Name = ArrowToggleElementName, Type = typeof(ToggleButton))]
    [TemplatePart(Name = DropDownPopupElementName, Type = typeof(Popup))]
    [StyleTypedProperty(Property = "ValidationDecoratorStyle", StyleTargetType = typeof(C1ValidationDecorator))]
    [LicenseProvider]
    public partial class C1DropDownButton : C1HeaderedContentControl
    {
        // Keep these in sync with TemplatePartAttributes
        internal const string ArrowToggleElementName = "ArrowToggle";
        internal const string DropDownPopupElementName = "DropDownPopup";

        /// <summary>
        /// Wraps whatever the template put inside the popup; it is attached as the popup's child on
        /// Loaded and detached on Unloaded.
        /// </summary>
        private C1RelativePopupPresenter _relativePopupPresenter;
        /// <summary>
        /// Places the popup next to this control using GetPreferedLocations; it stays null until
        /// the popup part is initialized.
        /// </summary>
        internal C1RelativePopup _relPopup;
        /// <summary>
        /// Copied into the relative popup only when the popup part is initialized, so the popup
        /// gets the value this field had when the template was applied.
        /// </summary>
        internal bool _dontConstrainPopup;

        /// <summary>
        /// True while UpdateIsDropDownOpen changes the toggle or popup, so that the Checked,
        /// Unchecked and Closed handlers do not write IsDropDownOpen back while it is being
        /// applied.
        /// </summary>
        bool _isToggling;
        /// <summary>
        /// Root visual that has the auto-close handlers attached; null means no handlers are
        /// attached, and Show and Hide use this to attach and detach at most once.
        /// </summary>
        FrameworkElement _root;

        private void SetCustomDefaultValues()
        {
            IsEnabled = true;
            IsTabStop = false;
            // Runs on every change of IsEnabled, so enabling the control also leaves the drop-down
            // closed.
            IsEnabledChanged += (s, a) => { IsDropDownOpen = false; };
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Set by OnApplyTemplate and cleared again if a required part is missing; until it is
        /// true, UpdateIsDropDownOpen leaves the parts alone.
        /// </summary>
        internal bool _isLoaded = false;

        // Attach the popup content when loaded
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The popup is null when Loaded fires before a template is applied or when the part is
            // missing.
            if (_elementDropDownPopup != null)
            {
                // Restores the presenter removed in OnUnloaded, so the popup content survives
                // unload and reload.
                _elementDropDownPopup.Child = _relativePopupPresenter;
            }
        }

        // Detach the popup content when unloaded
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_elementDropDownPopup != null)
            {
                _elementDropDownPopup.Child = null;
            }
        }

        private void OnAfterApplyTemplate()
        {
            // Runs later through the platform helper rather than now, so a value of IsDropDownOpen
            // set before the template existed still reaches the new parts.
            PlatformIndependent.C1BeginInvoke(this, () => { UpdateIsDropDownOpen(); });
        }

        private void InitializeArrowTogglePart()
        {
            // Two states only, so Checked means open and Unchecked means closed.
            _elementArrowToggle.IsThreeState = false;
            _elementArrowToggle.IsChecked = false;
            _elementArrowToggle.Checked += arrow_Checked;
            _elementArrowToggle.Unchecked += arrow_Unchecked;
        }

        private void InitializeDropDownPopupPart()
        {
            UIElement content = _elementDropDownPopup.Child;
            // The template content is detached first because a WPF element can have only one
            // logical parent, and it is then moved into the presenter.
            _elementDropDownPopup.Child = null;
            _relativePopupPresenter = new C1RelativePopupPresenter{Content = content};
            // Keeps the presenter's AutoSizeMode bound to this control's AutoSizeMode.
            _relativePopupPresenter.SetBinding<C1DropDownButton>(C1RelativePopupPresenter.AutoSizeModeProperty, this, x => x.AutoSizeMode);
            _elementDropDownPopup.Child = _relativePopupPresenter;

            // Whenever the popup closes by itself, this clears IsDropDownOpen so that the property
            // and the popup agree.
            _elementDropDownPopup.Closed += _popup_Closed;
            InitializeAutoClosePopup();

            // GetPreferedLocations is passed as a delegate, so DropDownDirection is read each time
            // the location is updated; this is why OnDropDownDirectionChanged can stay empty.
            _relPopup = new C1RelativePopup(this, GetPreferedLocations, _elementDropDownPopup);
            _relPopup._dontConstrain = _dontConstrainPopup;
            _relPopup.UpdateLocation(false);
        }

        private void OnIsDropDownOpenChanged(bool oldValue)
        {
            if (IsDropDownOpen)
            {
                // Each time the drop-down opens, the presenter's auto-size is invalidated so the
                // content is measured again.
                if (_relativePopupPresenter != null)
                {
                    _relativePopupPresenter.InvalidateAutoSize();
                }
            }
            UpdateIsDropDownOpen();
        }

        private void UpdateIsDropDownOpen()
        {
            // A disabled control is forced closed. This assignment re-enters UpdateIsDropDownOpen
            // through the property callback before this call goes on with the closed value.
            if (!IsEnabled)
            {
                IsDropDownOpen = false;
            }
            _isToggling = true;
            // Before the template is applied nothing is touched; the deferred call from
            // OnAfterApplyTemplate catches up later.
            if (_isLoaded)
            {
                // The drop-down never opens in design mode.
                if (IsDropDownOpen && !PlatformIndependent.IsInDesignMode(this))
                {
                    // Handlers are attached and the location is updated before the popup is shown.
                    ShowAutoClosePopup();
                    if (_relPopup != null) _relPopup.UpdateLocation(true);
                    _elementDropDownPopup.IsOpen = true;
                    _elementArrowToggle.IsChecked = true;
                }
                else
                {
                    HideAutoClosePopup();
                    if (_elementDropDownPopup != null)
                    {
                        _elementDropDownPopup.IsOpen = false;
                    }
                    _elementArrowToggle.IsChecked = false;
                }
            }
            _isToggling = false;
        }

        private void OnDropDownDirectionChanged(DropDownDirection oldValue)
        {
        }
        private void arrow_Unchecked(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked are routed events, so toggle buttons nested inside the arrow
            // could raise them too; only the arrow's own events count.
            if (e.OriginalSource == this._elementArrowToggle)
            {
                arrow_Toggle(false);
            }
        }

        private void arrow_Checked(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == this._elementArrowToggle)
            {
                arrow_Toggle(true);
            }
        }

        private void arrow_Toggle(bool open)
        {
            // The toggle was changed by UpdateIsDropDownOpen itself, so nothing has to be written
            // back.
            if (_isToggling) return;
            IsDropDownOpen = open;
        }
        private void _popup_Closed(object sender, EventArgs e)
        {
            if (!_isToggling)
            {
                IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Each entry pairs an anchor on the fixed element with an anchor on the moveable one. The
        /// list goes from first to last choice as the direction name says: BelowOrAbove tries
        /// BottomLeft to TopLeft, then BottomRight to TopRight, and only then the two
        /// above-placements.
        /// </summary>
        protected virtual List<AnchorMatching> GetPreferedLocations()
        {
            var locations = new List<AnchorMatching>();
            // move popup depending on the direction
            switch (DropDownDirection)
            {
                case DropDownDirection.AboveOrBelow:
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.TopLeft, MoveableElementAnchor = Anchor.BottomLeft });
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.TopRight, MoveableElementAnchor = Anchor.BottomRight });
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.BottomLeft, MoveableElementAnchor = Anchor.TopLeft });
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.BottomRight, MoveableElementAnchor = Anchor.TopRight });
                    break;
                case DropDownDirection.ForceAbove:
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.TopLeft, MoveableElementAnchor = Anchor.BottomLeft });
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.TopRight, MoveableElementAnchor = Anchor.BottomRight });
                    break;
                case DropDownDirection.BelowOrAbove:
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.BottomLeft, MoveableElementAnchor = Anchor.TopLeft });
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.BottomRight, MoveableElementAnchor = Anchor.TopRight });
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.TopLeft, MoveableElementAnchor = Anchor.BottomLeft });
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.TopRight, MoveableElementAnchor = Anchor.BottomRight });
                    break;
                case DropDownDirection.ForceBelow:
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.BottomLeft, MoveableElementAnchor = Anchor.TopLeft });
                    locations.Add(new AnchorMatching { FixedElementAnchor = Anchor.BottomRight, MoveableElementAnchor = Anchor.TopRight });
                    break;
            }
            // The first choice is added once more at the end. For example, BelowOrAbove gives five
            // entries and ForceBelow three, while a direction not handled above gives an empty
            // list with nothing added.
            if (locations.Count > 0) locations.Add(locations[0]);

            return locations;
        }

        private void HideAutoClosePopup()
        {
            // Nothing is attached, so there is nothing to remove.
            if (_root == null) return;

            _root.PreviewMouseLeftButtonDown -= root_MouseLeftButtonDown;
            _root.LostKeyboardFocus -= root_LostKeyboardFocus;
            _root = null;
        }

        private void ShowAutoClosePopup()
        {
            // Already attached for this opening; attaching again would add the handlers twice.
            if (_root != null) return;
            _root = PlatformIndependent.C1GetRootVisual(this) as FrameworkElement;
            // A root visual that is not a FrameworkElement leaves the drop-down without
            // click-outside handling.
            if (_root == null) return;

            _root.PreviewMouseLeftButtonDown += root_MouseLeftButtonDown;
            _root.LostKeyboardFocus += root_LostKeyboardFocus;
        }

        private void root_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Closes when keyboard focus goes nowhere, whatever AutoClose is set to.
            if (Keyboard.FocusedElement == null) IsDropDownOpen = false;
        }

        private void InitializeAutoClosePopup()
        {
        }

        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (AutoClose)
            {
                _elementArrowToggle.IsChecked = false;
            }
        }

        private void root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Click-outside closing only happens when AutoClose is on.
            if (!AutoClose || _elementDropDownPopup == null) return;

            UIElement popup = _elementDropDownPopup.Child;
            UIElement source = e.OriginalSource as UIElement;

            // Each Rect starts at 0,0 with the element's render size and GetPosition is taken
            // relative to that element. For example, a click at (5,5) on a 20x20 arrow is inside,
            // so the toggle's own click handling is left to do the closing.
            bool skip = (_elementArrowToggle != null && new Rect(_elementArrowToggle.RenderSize).Contains(e.GetPosition(_elementArrowToggle))) ||
                        (popup != null && ((source != null && popup.IsAncestorOfPopupAware(source)) || new Rect(popup.RenderSize).Contains(e.GetPosition(popup))));
            if (!skip)
            {
                // Handling the preview event stops the normal MouseLeftButtonDown handlers from
                // running, so the click that closes the drop-down does not also act on the element
                // under it.
                e.Handled = true;
                IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Change the visual state of the control.
        /// </summary>
        /// <param name="useTransitions">True to use transitions when updating the visual state, false to snap directly to the new visual state.</param>
        protected void ChangeVisualStateDropDownOpen(bool useTransitions)
        {
            if (!IsDropDownOpen)
            {
                VisualStateHelper.GoToState(this, "Closed", useTransitions);
            }
            if (IsDropDownOpen)
            {
                VisualStateHelper.GoToState(this, "Opened", useTransitions);
            }
        }

        /// <summary>
        /// Change the visual state of the control.
        /// </summary>
        /// <param name="useTransitions">True to use transitions when updating the visual state, false to snap directly to the new visual state.</param>
        protected void ChangeVisualStateCommon(bool useTransitions)
        {
            if (!IsEnabled)
            {
                VisualStateHelper.GoToState(this, "Disabled", useTransitions);
            }
            // When the control is enabled it first goes to MouseOver, and the next check moves it
            // to Normal unless the mouse is over it or ForceMouseOver is set. For example, with
            // IsMouseOver false and ForceMouseOver true it stays in MouseOver.
            if (IsEnabled)
            {
                VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
            }
            if (IsEnabled && !IsMouseOver && !ForceMouseOver)
            {
                VisualStateHelper.GoToState(this, "Normal", useTransitions);
            }
        }

        /// <summary>
        /// Change the visual state of the control.
        /// </summary>
        /// <param name="useTransitions">True to use transitions when updating the visual state, false to snap directly to the new visual state.</param>
        protected void ChangeVisualStateFocus(bool useTransitions)
        {
            if (!IsFocused)
            {
                VisualStateHelper.GoToState(this, "Unfocused", useTransitions);
            }
            if (IsFocused)
            {
                VisualStateHelper.GoToState(this, "Focused", useTransitions);
            }
        }

        // Helper method to
        // - find the template part
        // - validate that it derives off of the right class
        // - record an error if not
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            // Returns null when the part is missing or is not a T; the helper is handed the errors
            // string, and OnApplyTemplate checks it after both parts are looked up.
            DependencyObject child = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
            return child as T;
        }

        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            // The resource is looked up by key in the root element's own resource dictionary, and
            // it is checked against T just like a template part.
            object resource = root.Resources[resourceName];

            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);

            return resource as T;
        }
        /// <summary>
        /// A Storyboard-typed shortcut for the generic resource lookup.
        /// </summary>
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
    }
}
