using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet
{
  /// <summary>
  /// Represents a selectable item in a <see cref="C1ComboBox"/>, which is a drop-down control. 
  /// </summary>
  [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
  [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
  [TemplatePart(Name = C1ComboBoxItem.ContentPresenterElementName, Type = typeof(ContentPresenter))]
  [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
  [TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
  [TemplateVisualState(Name = "Unselected", GroupName = "SelectionStates")]
  [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
  [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
  public class C1ComboBoxItem : ContentControl {
    /// <summary>
    /// Identifies the <see cref="IsSelected"/> dependency property.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Implementation dependencies.")]
    public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(C1ComboBoxItem), new PropertyMetadata(new PropertyChangedCallback(OnIsSelectedPropertyChanged)));

    internal static readonly DependencyProperty ForceMouseOverProperty = DependencyProperty.Register("ForceMouseOver", typeof(bool), typeof(C1ComboBoxItem), new PropertyMetadata(new PropertyChangedCallback(OnForceMouseOverPropertyChanged)));

    /// <summary>
    /// Identifies the <see cref="SelectedBackground" /> dependency property. 
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Implementation dependencies.")]
    public static readonly DependencyProperty SelectedBackgroundProperty = DependencyProperty.Register("SelectedBackground", typeof(Brush), typeof(C1ComboBoxItem), null);

    /// <summary>
    /// Identifies the <see cref="MouseOverBrush" /> dependency property. 
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Implementation dependencies.")]
    public static readonly DependencyProperty MouseOverBrushProperty = DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1ComboBoxItem), null);

    internal const string ContentPresenterElementName = "ContentPresenter";

    internal object Item;
    private bool _swappedOut;
    internal bool _isLoaded;
    internal ContentPresenter _elementContentPresenter;
    private bool _throwIsMouseOverChanged;

    /// <summary>
    /// Setting this at any time takes effect straight away on the current presenter; when no
    /// template has been applied yet, the value waits until InitializeContentPresenterPart runs.
    /// </summary>
    internal bool SwappedOut {
      set {
        _swappedOut = value;
        UpdateContentPresenter();
      }
    }

    /// <summary>
    /// Occurs when the <see cref="UIElement.IsMouseOverProperty"/> property has changed.
    /// </summary>
    [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Should not raise exception.")]
    [SuppressMessage("Microsoft.MSInternal", "CA904:DeclarePermissionsOnPublicMembers", Justification = "Should not raise exception.")]
    public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="C1ComboBoxItem"/> class.
    /// </summary>
    public C1ComboBoxItem() {
      _throwIsMouseOverChanged = true;

      DefaultStyleKey = typeof(C1ComboBoxItem);

      // On Loaded all three state groups snap to their current values with no animation, because
      // templates can be applied before the item is loaded and its first states would be stale.
      Loaded += (param0, param1) => {
        ChangeVisualStateCommon(false);
        ChangeVisualStateFocus(false);
        ChangeVisualStateSelection(false);
      };
      // Only the common states hang on IsEnabled, so the focus and selection groups are left as
      // they are.
      IsEnabledChanged += (s, a) => {
        ChangeVisualStateCommon(true);
      };

      SetCustomDefaultValues();
    }

    private void SetCustomDefaultValues() {
      // Setting this fires OnIsSelectedPropertyChanged during construction; Parent is still null
      // then, so only the visual state update runs.
      IsSelected = false;
      // Items are kept out of the tab order, so keyboard moves go to the list and not to each
      // item.
      IsTabStop = false;
    }

    /// <summary>
    /// These state names are not listed in the TemplateVisualState attributes on the class, so a
    /// template without them leaves the item looking as it did.
    /// </summary>
    internal void ChangeVisualStateCondition(bool isSelect, bool useTransitions) {
      if (isSelect) {
        VisualStateHelper.GoToState(this, "SelectFirstOne", useTransitions);
      } else {
        VisualStateHelper.GoToState(this, "UnselectPrevious", useTransitions);
      }
    }

    /// <summary>
    /// Gets or sets whether the <see cref="C1ComboBoxItem"/> is selected.
    /// </summary>
    public bool IsSelected {
      get {
        return (bool)GetValue(IsSelectedProperty);
      }
      set {
        SetValue(IsSelectedProperty, value);
      }
    }

    #region Event Handlers 
    private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      var item = d as C1ComboBoxItem;
      Debug.Assert(item != null);

      bool oldValue = (bool)e.OldValue;

      item.OnIsSelectedChanged(oldValue);

      item.ChangeVisualStateSelection(true);
    }

    private void OnIsSelectedChanged(bool oldValue) {
      // Only an item whose logical parent is a C1ComboBox tells the list; items with any other
      // parent, or none, only change their own visual state.
      var comboBox = Parent as C1ComboBox;
      if (comboBox != null) {
        if (IsSelected) {
          // Assigning SelectedItem may set IsSelected on this or other items again; no re-entry
          // guard exists here, so that loop ends only because the value stops changing.
          comboBox.SelectedItem = this;
        } else if (ReferenceEquals(comboBox.SelectedItem, this)) {
          comboBox.SelectedIndex = -1;
        }
      }
    }
    #endregion Event Handlers

    #region IsMouseOver property

    private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      var item = d as C1ComboBoxItem;
      Debug.Assert(item != null);

      // The event is raised only while _throwIsMouseOverChanged is set; the constructor turns it
      // on, and the visual state below is updated either way.
      if (item.IsMouseOverChanged != null && item._throwIsMouseOverChanged) {
        item.IsMouseOverChanged(item, new PropertyChangedEventArgs<bool> {
          OldValue = (bool)e.OldValue,
          NewValue = (bool)e.NewValue
        });
      }
      item.ChangeVisualStateCommon(true);
    }
    #endregion IsMouseOver property

    #region ForceMouseOver property
    internal bool ForceMouseOver {
      get {
        return (bool)GetValue(ForceMouseOverProperty);
      }
      set {
        SetValue(ForceMouseOverProperty, value);
      }
    }

    private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      var item = d as C1ComboBoxItem;
      Debug.Assert(item != null);

      item.ChangeVisualStateCommon(true);
    }
    #endregion ForceMouseOver property

    #region IsFocused property
    private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      var item = d as C1ComboBoxItem;
      Debug.Assert(item != null);

      item.ChangeVisualStateFocus(true);
    }
    #endregion IsFocused property
    #region SelectedBackground

    /// <summary>
    /// Gets or sets the background brush applied to the <see cref="C1ComboBoxItem"/> when it is selected.
    /// </summary>
    public Brush SelectedBackground {
      get {
        return (Brush)GetValue(SelectedBackgroundProperty);
      }
      set {
        SetValue(SelectedBackgroundProperty, value);
      }
    }
    #endregion SelectedBackground

    #region MouseOverBrush
    /// <summary>
    /// Gets or sets the brush applied to the <see cref="C1ComboBoxItem"/> when the mouse is over it.
    /// </summary>
    public Brush MouseOverBrush {
      get {
        return (Brush)GetValue(MouseOverBrushProperty);
      }
      set {
        SetValue(MouseOverBrushProperty, value);
      }
    }
    #endregion MouseOverBrush

    private void UpdateContentPresenter() {
      if (_elementContentPresenter != null) {
        // The item's content is handed to the template presenter by hand instead of through a
        // template binding, so a swapped-out item shows nothing while keeping its own Content
        // value; swapping back in restores it.
        _elementContentPresenter.Content = _swappedOut ? null : Content;
      }
    }

    private void OnBeforeApplyTemplate() {
      if (_elementContentPresenter != null) {
        _elementContentPresenter.Content = null;
      }
    }

    private void InitializeContentPresenterPart() {
      UpdateContentPresenter();
      // The presenter's Content is set by hand, so the template selector has to be bound to it
      // separately; without this binding the item's ContentTemplateSelector would never reach the
      // presenter.
      _elementContentPresenter.SetBinding(ContentPresenter.ContentTemplateSelectorProperty, new Binding().From(this, x => x.ContentTemplateSelector));
    }

    /// <summary>
    /// Responsible for the Content's updating.
    /// This method needed for using ContentTemplateSelector.
    /// </summary>
    /// <param name="oldContent">Previous value.</param>
    /// <param name="newContent">New value.</param>
    protected override void OnContentChanged(object oldContent, object newContent) {
      base.OnContentChanged(oldContent, newContent);

      // Every content change goes through UpdateContentPresenter so the swapped-out rule still
      // holds after a new Content is assigned.
      UpdateContentPresenter();
    }

    #region Visual state

    #region Common states

    /// <summary>
    /// Handles changes to the CommonState <see cref="VisualState">VisualState</see>.
    /// </summary>
    /// <param name="useTransitions">
    /// True to use animated transitions when updating the visual state, or
    /// false to snap directly to the new visual state.
    /// </param>
    protected void ChangeVisualStateCommon(bool useTransitions) {

      // Check states
      if (!IsEnabled) {
        VisualStateHelper.GoToState(this, "Disabled", useTransitions);
      }
      // ForceMouseOver lets the hover look be shown without a real pointer. The three checks cover
      // every case with no overlap, and the disabled state always wins over hover.
      if (IsEnabled && (IsMouseOver || ForceMouseOver)) {
        VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
      }
      if (IsEnabled && !IsMouseOver && !ForceMouseOver) {
        VisualStateHelper.GoToState(this, "Normal", useTransitions);
      }

    }

    #endregion Common states

    #region Focus states

    /// <summary>
    /// Handles changes to the FocusStates <see cref="VisualState">VisualState</see>.
    /// </summary>
    /// <param name="useTransitions">
    /// True to use animated transitions when updating the visual state, or
    /// false to snap directly to the new visual state.
    /// </param>
    protected void ChangeVisualStateFocus(bool useTransitions) {

      // Check whether the control has focus or not
      if (!IsFocused) {
        VisualStateHelper.GoToState(this, "Unfocused", useTransitions);
      }
      if (IsFocused) {
        VisualStateHelper.GoToState(this, "Focused", useTransitions);
      }
    }

    #endregion Focus states

    #region Selection states

    /// <summary>
    /// Handles changes to the SelectionStates <see cref="VisualState">VisualState</see>.
    /// </summary>
    /// <param name="useTransitions">
    /// True to use animated transitions when updating the visual state, or
    /// false to snap directly to the new visual state.
    /// </param>
    protected void ChangeVisualStateSelection(bool useTransitions) {
      // Check selection states
      if (!IsSelected) {
        VisualStateHelper.GoToState(this, "Unselected", useTransitions);
      }
      if (IsSelected) {
        VisualStateHelper.GoToState(this, "Selected", useTransitions);
      }
    }
    #endregion Selection states

    #endregion Visual state

    #region Template handling

    /// <summary>
    /// Builds the visual tree for the <see cref="C1ComboBoxItem"/> when a new template is applied.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "errors")]
    public override void OnApplyTemplate() {
      // The presenter from the old template is cleared before the new template replaces it, so the
      // same content is never held by two presenters at once.
      OnBeforeApplyTemplate();

      string errors = string.Empty;

      // The base call must come before looking up template children, and _isLoaded is set here so
      // that a template missing its parts can clear it again further down.
      base.OnApplyTemplate();
      _isLoaded = true;

      // The content presenter is asked for as optional, so a template without it adds no error and
      // the item just skips the manual content handoff.
      _elementContentPresenter = GetTemplateChild<ContentPresenter>(ContentPresenterElementName, false, ref errors);
      if (_elementContentPresenter != null) InitializeContentPresenterPart();

      // Throw an exception if the template is missing a required part
      if (!String.IsNullOrEmpty(errors)) {
        _isLoaded = false;
        // A null template means the control is not templated yet, so it leaves without throwing.
        if (Template == null) return;
        if (!PlatformIndependent.IsInDesignMode(this)) throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Template cannot be applied to C1ComboBoxItem.\nDetails: {0}", errors));
      } else {
        // Trigger visual states
        ChangeVisualStateCommon(false);
        ChangeVisualStateFocus(false);
        ChangeVisualStateSelection(false);
      }
    }

    /// <summary>
    /// Gets the instance of a required part of the control template; if the part
    /// is not present, a list of errors is appended.
    /// </summary>
    /// <typeparam name="T">Type that is expected for the part.</typeparam>
    /// <param name="childName">Name of the part.</param>
    /// <param name="required">True if the part is required.</param>
    /// <param name="errors">List of errors for template validation. This
    /// string will be updated with new errors discovered in this method.
    /// </param>
    /// <returns>The template part, if present in the control template.
    /// </returns>
    private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class {
      var part = base.GetTemplateChild(childName);
      ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, part, required, ref errors);
      return part as T;
    }

    /// <summary>
    /// Gets the instance of a required template resource; if the resource 
    /// is not present, a list of errors is appended.
    /// </summary>
    /// <typeparam name="T">Type that is expected for the resource.</typeparam>
    /// <param name="root">Element to find the resource from.</param>
    /// <param name="resourceName">Name of the resource.</param>
    /// <param name="required">True if the resource is required.</param>
    /// <param name="errors">List of errors for template validation. This
    /// string will be updated with new errors discovered in this method.</param>
    /// <returns>The template resource, if present in the control template.</returns>
    private static T GetTemplateChildResource<T>(FrameworkElement root,
        string resourceName, bool required, ref string errors) where T : class {
      object resource = root.Resources[resourceName];
      ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
      return resource as T;
    }

    private static Storyboard GetTemplateChildResource(FrameworkElement root,
        string resourceName, bool required, ref string errors) {
      return GetTemplateChildResource<System.Windows.Media.Animation.Storyboard>(root, resourceName, required, ref errors);
    }

    #endregion  Template handling

    #region Overrides

    /// <summary>
    /// Handles property change notifications.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
      base.OnPropertyChanged(e);

      // IsMouseOver and IsFocused belong to UIElement and are not registered with callbacks here,
      // so their changes are picked up here and sent to the matching static handlers.
      if (e.Property == UIElement.IsMouseOverProperty) OnIsMouseOverPropertyChanged(this, e);
      else if (e.Property == UIElement.IsFocusedProperty) OnIsFocusedPropertyChanged(this, e);
    }
    #endregion Overrides
  }
}
