/*
 * A drop-down toolbar button that picks a Large, Medium or Small visual state from its images and
 * label, and moves its header presenter between two optional template grids. Changes to the label
 * or images invalidate measure, and MeasureOverride then applies either a state pushed through
 * ChangeState or a default state before placing the header. When a ContextMenu is assigned, the
 * inherited drop-down popup is made invisible, and its Opened event opens the menu in its place.
 * Closing the menu sets IsDropDownOpen back to false, so the popup and menu open and close
 * together.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace C1.WPF.SpreadSheet.Toolbar
{
    /// <summary>
    /// Represents a button that opens a menu when clicked.
    /// </summary>
    [TemplatePart(Name = "HorizontalTemplate", Type = typeof(Grid))]
    [LicenseProvider]
    [TemplatePart(Name = "VerticalTemplate", Type = typeof(Grid))]
    public class C1ToolbarDropDown : C1DropDown, IC1ToolbarControl
    {
        /// <summary>
        /// Part names looked up in OnApplyTemplate; they must match the TemplatePart attributes and
        /// the names in the control template.
        /// </summary>
        internal const string VerticalTemplateElementName = "VerticalTemplate";
        internal const string HorizontalTemplateElementName = "HorizontalTemplate";
        /// <summary>
        /// Set by OnAfterApplyTemplate and stays null when the template has no Popup named
        /// DropDownPopup; UpdatePopupVisibility checks it for null.
        /// </summary>
        internal Popup popup;
        /// <summary>
        /// One-shot state set by ChangeState; the next MeasureOverride applies it and clears it, so
        /// later measure passes fall back to the default state.
        /// </summary>
        private string _state;

        /// <summary>
        /// Either grid may be null when the template lacks it; UpdateHeaderPresenter checks both
        /// before use.
        /// </summary>
        internal Grid _elementVerticalTemplate;
        internal Grid _elementHorizontalTemplate;

        #region "Properties"

        /// <summary>
        /// Gets or sets a value that specifies the context menu to be displayed when the button is clicked.
        /// </summary>
        public ContextMenu Menu
        {
            get { return (ContextMenu)GetValue(MenuProperty); }
            set { SetValue(MenuProperty, value); }
        }

        /// <summary>
        /// The old value is passed on so OnMenuChanged can remove its Closed handler from the menu
        /// being replaced.
        /// </summary>
        static void OnMenuPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as C1ToolbarDropDown;
            System.Diagnostics.Debug.Assert(control != null);
            var oldValue = (ContextMenu)e.OldValue;
            control.OnMenuChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the text shown in the label.
        /// </summary>
        public string LabelTitle
        {
            get { return (string)GetValue(LabelTitleProperty); }
            set { SetValue(LabelTitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the small image displayed when the image is in minimal size.
        /// </summary>
        public ImageSource SmallImageSource
        {
            get { return (ImageSource)GetValue(SmallImageSourceProperty); }
            set { SetValue(SmallImageSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the large image displayed when the image has its full size.
        /// </summary>
        public ImageSource LargeImageSource
        {
            get { return (ImageSource)GetValue(LargeImageSourceProperty); }
            set { SetValue(LargeImageSourceProperty, value); }
        }

        /// <summary>
        /// Every label or image change triggers a new measure pass, where MeasureOverride
        /// recomputes the visual state from the new values.
        /// </summary>
        static void OnDropDownChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as C1ToolbarDropDown;
            ctrl.InvalidateMeasure();
        }
        #endregion

        /// <summary>
        /// Puts the header presenter in the horizontal grid when the vertical grid exists and is
        /// collapsed, and otherwise in the vertical grid.
        /// </summary>
        private void UpdateHeaderPresenter()
        {
            if (this._elementHeaderPresenter != null)
            {
                // The presenter is first removed from whatever Grid holds it, because WPF throws
                // when an element that already has a panel parent is added to another panel.
                Grid parent = this._elementHeaderPresenter.Parent as Grid;
                if (parent != null)
                    parent.Children.Remove(this._elementHeaderPresenter);

                if (_elementVerticalTemplate != null && _elementVerticalTemplate.Visibility == Visibility.Collapsed)
                {
                    if (_elementVerticalTemplate != null)
                    {
                        if (_elementVerticalTemplate.Children.Contains(this._elementHeaderPresenter))
                            _elementVerticalTemplate.Children.Remove(_elementHeaderPresenter);
                    }

                    if (_elementHorizontalTemplate != null)
                    {
                        if (!_elementHorizontalTemplate.Children.Contains(this._elementHeaderPresenter))
                            _elementHorizontalTemplate.Children.Add(_elementHeaderPresenter);
                    }
                }
                else
                {
                    if (_elementHorizontalTemplate != null)
                    {
                        if (_elementHorizontalTemplate.Children.Contains(this._elementHeaderPresenter))
                            _elementHorizontalTemplate.Children.Remove(this._elementHeaderPresenter);
                    }

                    if (_elementVerticalTemplate != null)
                    {
                        if (!_elementVerticalTemplate.Children.Contains(this._elementHeaderPresenter))
                            _elementVerticalTemplate.Children.Add(this._elementHeaderPresenter);
                    }
                }
            }
        }

        void SetCustomDefaultValues()
        {
            C1Toolbar.LicenseHelper(typeof(C1ToolbarDropDown), this);
            // Binds the header foreground to this control's own Foreground, so the header follows
            // any later change to it.
            SetBinding(HeaderForegroundProperty, new Binding("Foreground") { Source = this });
        }

        void OnAfterApplyTemplate()
        {
            // The popup is only reachable after the template is applied, so the Opened handler is
            // attached here.
            popup = GetTemplateChild("DropDownPopup") as Popup;
            if(popup != null)
                popup.Opened += popup_Opened;

            // Runs again here because Menu may have been set before the template existed, while
            // popup was still null.
            UpdatePopupVisibility();
        }

        private void InitializeVerticalTemplatePart()
        {
           
        }

        private void InitializeHorizontalTemplatePart()
        {
            
        }

        /// <summary>
        /// Opens the menu in place of the popup, but only when the drop-down has no Content and a
        /// Menu is set.
        /// </summary>
        void popup_Opened(object sender, EventArgs e)
        {
            if (Content == null && Menu != null)
            {
                // With AutoClose true the menu closes when focus leaves it; with AutoClose false
                // it stays open.
                Menu.StaysOpen = !AutoClose;
                // Makes the menu position itself relative to this button rather than to the mouse.
                ContextMenuService.SetPlacementTarget(Menu, this);
                // The direction is the inherited C1DropDownButton one: AboveOrBelow maps to Top and BelowOrAbove
                // to Bottom, as ForceAbove and ForceBelow do.
                switch (DropDownDirection)
                {
                    case DropDownDirection.ForceAbove:
                        ContextMenuService.SetPlacement(Menu, PlacementMode.Top);
                        break;
                    case DropDownDirection.ForceBelow:
                        ContextMenuService.SetPlacement(Menu, PlacementMode.Bottom);
                        break;
                    case DropDownDirection.AboveOrBelow:
                        ContextMenuService.SetPlacement(Menu, PlacementMode.Top);
                        break;
                    case DropDownDirection.BelowOrAbove:
                        ContextMenuService.SetPlacement(Menu, PlacementMode.Bottom);
                        break;
                }
                // Opened after the placement is set, so the menu uses it; any other direction
                // keeps whatever placement the menu already had.
                Menu.IsOpen = true;
            }
        }

        /// <summary>
        /// Explicit interface member with an empty body.
        /// </summary>
        void IC1ToolbarControl.FireClick()
        {

        }

        void IC1ToolbarControl.ChangeState(string state)
        {
            // ButtonHelper derives the state from the requested name and the current images and
            // label; it is only stored here and applied in the measure pass that InvalidateMeasure
            // schedules.
            _state = ButtonHelper.GetState(state, LargeImageSource, SmallImageSource, LabelTitle);
            InvalidateMeasure();
        }

        /// <summary>
        /// The visual state is applied during measure, without transitions, so it is in place
        /// before layout sizes the control.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            if (!string.IsNullOrEmpty(_state))
            {
                VisualStateManager.GoToState(this, _state, false);
                _state = null;
            }
            else
                VisualStateManager.GoToState(this, GetDefaultState(LargeImageSource, SmallImageSource, LabelTitle), false);

            // Runs after the state change, so the header placement reflects the grids' Visibility
            // once the new state is applied.
            UpdateHeaderPresenter();

            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Maps the default state name to a size value, with Medium for any name other than Large
        /// or Small.
        /// </summary>
        internal C1ToolbarControlSize GetDefaultControlSize()
        {
            string DefaultState = GetDefaultState(LargeImageSource, SmallImageSource, LabelTitle);
            switch (DefaultState)
            {
                case "Large":
                    return C1ToolbarControlSize.Large;
                case "Small":
                    return C1ToolbarControlSize.Small;
                default:
                    return C1ToolbarControlSize.Medium;
            }
        }

        /// <summary>
        /// A large image always gives Large. A small image alone gives Small only when the label is
        /// null. For example, with a small image and the default LabelTitle of "", the label is not
        /// null, so the result is Medium. With no images at all, the result is Medium.
        /// </summary>
        private static string GetDefaultState(ImageSource largeImageSource, ImageSource smallImageSource, string labelTitle)
        {
            if (largeImageSource == null)
            {
                if (smallImageSource != null)
                {
                    if (labelTitle == null)
                        return "Small";
                    else
                        return "Medium";
                }
                else
                    return "Medium";
            }
            else
                return "Large";
        }

        #region Menu
        /// <summary>
        /// Moving the Closed handler from the old menu to the new one keeps a replaced menu from
        /// still closing this drop-down.
        /// </summary>
        void OnMenuChanged(object oldValue)
        {
            var oldMenu = oldValue as ContextMenu;
            if (oldMenu != null)
            {
                oldMenu.Closed -= Menu_Closed;
            }
            var menu = Menu;
            if (menu != null)
            {
                menu.Closed += Menu_Closed;
            }

            UpdatePopupVisibility();
        }

        /// <summary>
        /// With a menu set, the popup content is made fully transparent and zero width, so nothing
        /// shows when the popup opens and its Opened event only triggers the menu. Without a menu,
        /// opacity is restored and the local Width is cleared so the popup sizes itself again.
        /// </summary>
        void UpdatePopupVisibility()
        {
            if (Menu != null)
            {
                if (popup != null && popup.Child != null)
                {
                    popup.Child.Opacity = 0;
                    popup.Width = 0;
                }
            }
            else
            {
                if (popup != null && popup.Child != null)
                {
                    popup.Child.Opacity = 1;
                    popup.ClearValue(WidthProperty);
                }
            }
        }

        /// <summary>
        /// Resetting IsDropDownOpen lets the next click open the popup again, and its Opened event
        /// then reopens the menu.
        /// </summary>
        void Menu_Closed(object sender, RoutedEventArgs e)
        {
            IsDropDownOpen = false;
        }

	    #endregion

        #region Implementation

        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="Menu"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MenuProperty =
            DependencyProperty.Register("Menu", typeof(ContextMenu), typeof(C1ToolbarDropDown),
                new PropertyMetadata(new PropertyChangedCallback(OnMenuPropertyChanged)));

        /// <summary>
        /// Identifies the <see cref="LabelTitle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelTitleProperty =
            DependencyProperty.Register("LabelTitle", typeof(string), typeof(C1ToolbarDropDown), new PropertyMetadata("", new PropertyChangedCallback(OnDropDownChanged)));

        /// <summary>
        /// Identifies the <see cref="SmallImageSource"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SmallImageSourceProperty =
            DependencyProperty.Register("SmallImageSource", typeof(ImageSource), typeof(C1ToolbarDropDown), new PropertyMetadata(null, new PropertyChangedCallback(OnDropDownChanged)));

        /// <summary>
        /// Identifies the <see cref="LargeImageSource"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LargeImageSourceProperty =
            DependencyProperty.Register("LargeImageSource", typeof(ImageSource), typeof(C1ToolbarDropDown), new PropertyMetadata(null, new PropertyChangedCallback(OnDropDownChanged)));

        /// <summary>
        /// Identifies the <see cref="ContentBackground"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentBackgroundProperty =
            DependencyProperty.Register("ContentBackground", typeof(Brush), typeof(C1ToolbarDropDown), null);

        /// <summary>
        /// Registered without a default value or change callback, so setting it only affects
        /// elements that bind to it; the same holds for MouseOverBrush and PressedBrush below.
        /// </summary>
        public Brush ContentBackground
        {
            get { return (Brush)GetValue(ContentBackgroundProperty); }
            set { SetValue(ContentBackgroundProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="MouseOverBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1ToolbarDropDown), null);

        public Brush MouseOverBrush
        {
            get { return (Brush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="PressedBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PressedBrushProperty =
            DependencyProperty.Register("PressedBrush", typeof(Brush), typeof(C1ToolbarDropDown), null);

        public Brush PressedBrush
        {
            get { return (Brush)GetValue(PressedBrushProperty); }
            set { SetValue(PressedBrushProperty, value); }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="C1ToolbarDropDown"/> class.
        /// </summary>
        public C1ToolbarDropDown()
        {
            // Looks up the default style keyed by this exact type rather than the base C1DropDown
            // style.
            DefaultStyleKey = typeof(C1ToolbarDropDown);
            SetCustomDefaultValues();
        }

        #endregion

        #region Apply template

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes 
        /// (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.OnApplyTemplate"/>.
        /// In simplest terms, this means the method is called just before a UI element displays in an application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Collects verification messages from each template-part lookup; an empty string after
            // the lookups means every check passed.
            string errors = string.Empty;

            base.OnApplyTemplate();

            // Both grids are looked up with required set to false.
            _elementVerticalTemplate = GetTemplateChild<Grid>(VerticalTemplateElementName, false, ref errors);
            if (_elementVerticalTemplate != null)
                InitializeVerticalTemplatePart();

            _elementHorizontalTemplate = GetTemplateChild<Grid>(HorizontalTemplateElementName, false, ref errors);
            if (_elementHorizontalTemplate != null)
                InitializeHorizontalTemplatePart();

            // With errors, a missing Template returns quietly, and design mode returns without
            // throwing so the designer can still render. At run time an InvalidOperationException
            // lists the details, and OnAfterApplyTemplate is skipped in every error case.
            if (!string.IsNullOrEmpty(errors))
            {
                if (Template == null) return;

                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(
                        string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                      "Template cannot be applied to C1ToolbarDropDown.\nDetails: {0}",
                                      errors));
                }
            }
            else
            {
                OnAfterApplyTemplate();
            }
        }

        /// <summary>
        /// Finds the named template child, lets ApplyTemplateHelper record any problem into errors
        /// according to the required flag, and returns null when the child is missing or is not a
        /// T.
        /// </summary>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors)
            where T : class
        {
            DependencyObject child = GetTemplateChild(childName);

            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);

            return child as T;
        }

        /// <summary>
        /// Works like the template-child lookup, but reads the named entry from the resource
        /// dictionary of the given root element.
        /// </summary>
        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors)
            where T : class
        {
            Object resource = root.Resources[resourceName];

            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);

            return resource as T;
        }

        /// <summary>
        /// Shorthand for the generic resource lookup with T fixed to Storyboard.
        /// </summary>
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
    }

    #endregion
    #endregion
}
