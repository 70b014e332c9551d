/*
 * Base for UI Automation providers that stand for a LabeledButtonElement inside a larger control.
 * Subscribe maps focus, visibility and enabled changes to the matching UIA events.
 * GetPropertyValue answers the common properties from the element's current state. Subclasses add
 * patterns, control type, navigation and further events. The IsSubscribed and IsUnsubscribed flags
 * make repeated Subscribe or Unsubscribe calls return early.
 */
using C1.Win.Accessibility;
using C1.Win.Input.Localization;
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

#nullable disable
internal abstract class ElementProviderBase : 
  IRawElementProviderFragment,
  IRawElementProviderSimple
{
  private LabeledButtonElement _control;
  private string _name;

  internal bool IsSubscribed { get; private set; }

  internal bool IsUnsubscribed { get; private set; }

  /// <summary>
  /// The name is fixed at construction and returned for NameProperty, so later caption changes do
  /// not reach it.
  /// </summary>
  internal ElementProviderBase(LabeledButtonElement control, string name)
  {
    if (control == null)
      throw new Exception(Strings.ExceptionMessages.NullParameter);
    this._control = control;
    this._name = name;
  }

  internal virtual void Subscribe()
  {
    if (this.IsSubscribed)
      return;
    // This flag is set before the hooks are attached, while Unsubscribe sets its flag only after
    // detaching.
    this.IsSubscribed = true;
    this._control.LostFocus += new EventHandler(this.OnControlLostFocus);
    this._control.GotFocus += new EventHandler(this.OnControlGotFocus);
    this._control.VisibleChanged += new EventHandler(this.OnVisibleChanged);
    this._control.EnabledChanged += new EventHandler(this.OnEnabledChanged);
  }

  internal virtual void Unsubscribe()
  {
    if (this.IsUnsubscribed)
      return;
    this._control.LostFocus -= new EventHandler(this.OnControlLostFocus);
    this._control.GotFocus -= new EventHandler(this.OnControlGotFocus);
    this._control.VisibleChanged -= new EventHandler(this.OnVisibleChanged);
    this._control.EnabledChanged -= new EventHandler(this.OnEnabledChanged);
    this.IsUnsubscribed = true;
  }

  private void OnEnabledChanged(object sender, EventArgs e)
  {
    // The handler runs after the change, so the old value is the inverse of the new one.
    bool enabled = (sender as Control).Enabled;
    UiAutomationExt.RaiseUiaEvent((IRawElementProviderSimple) this, new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.IsEnabledProperty, (object) !enabled, (object) enabled));
  }

  private void OnVisibleChanged(object sender, EventArgs e)
  {
    bool visible = (sender as Control).Visible;
    // IsOffscreen is the inverse of Visible, so the old and new offscreen values are visible and
    // !visible.
    UiAutomationExt.RaiseUiaEvent((IRawElementProviderSimple) this, new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.IsOffscreenProperty, (object) visible, (object) !visible));
  }

  /// <summary>
  /// Gaining and losing focus both raise the same focus-changed event.
  /// </summary>
  private void OnControlGotFocus(object sender, EventArgs e) => UiAutomationExt.RaiseUiaEvent((IRawElementProviderSimple) this, AutomationElementIdentifiers.AutomationFocusChangedEvent, (AutomationEventArgs) null);

  private void OnControlLostFocus(object sender, EventArgs e) => UiAutomationExt.RaiseUiaEvent((IRawElementProviderSimple) this, AutomationElementIdentifiers.AutomationFocusChangedEvent, (AutomationEventArgs) null);

  public virtual object GetPropertyValue(int propertyId)
  {
    if (propertyId == AutomationElementIdentifiers.BoundingRectangleProperty.Id)
      return (object) this.BoundingRectangle;
    if (propertyId == AutomationElementIdentifiers.ClassNameProperty.Id)
      return (object) ((object) this._control).GetType().ToString();
    if (propertyId == AutomationElementIdentifiers.IsContentElementProperty.Id || propertyId == AutomationElementIdentifiers.IsControlElementProperty.Id)
      return (object) true;
    if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
      return (object) this._control.Enabled;
    if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
      return (object) this._control.Focusable;
    if (propertyId == AutomationElementIdentifiers.IsOffscreenProperty.Id)
      return (object) !this._control.Visible;
    // Any other property returns null, which UIA treats as not supported by this provider.
    return propertyId == AutomationElementIdentifiers.NameProperty.Id ? (object) this._name : (object) null;
  }

  public virtual void SetFocus() => this._control.Focus();

  public abstract object GetPatternProvider(int patternId);

  /// <summary>
  /// Defaults for a leaf element: no embedded roots, runtime id, navigation, host or fragment root.
  /// Subclasses override these as needed.
  /// </summary>
  public virtual IRawElementProviderSimple[] GetEmbeddedFragmentRoots() => (IRawElementProviderSimple[]) null;

  public virtual int[] GetRuntimeId() => (int[]) null;

  public virtual IRawElementProviderFragment Navigate(NavigateDirection direction) => (IRawElementProviderFragment) null;

  public virtual Rect BoundingRectangle
  {
    get
    {
      // A missing parent gives an empty rectangle at 0,0.
      if (this._control == null || this._control.Parent == null)
        return new Rect(0.0, 0.0, 0.0, 0.0);
      // The element's top-left corner is converted from parent client to screen coordinates.
      // Negative widths become 0, while height is used as is. For example, Bounds (10, 5, -3, 20)
      // under a parent whose client origin is at screen (100, 200) gives Rect(110, 205, 0, 20).
      System.Drawing.Point screen = this._control.Parent.PointToScreen(new System.Drawing.Point(this._control.Bounds.X, this._control.Bounds.Y));
      return new Rect((double) screen.X, (double) screen.Y, this._control.Bounds.Width < 0 ? 0.0 : (double) this._control.Bounds.Width, (double) this._control.Bounds.Height);
    }
  }

  public virtual IRawElementProviderSimple HostRawElementProvider => (IRawElementProviderSimple) null;

  public virtual IRawElementProviderFragmentRoot FragmentRoot => (IRawElementProviderFragmentRoot) null;

  /// <summary>
  /// Marks the provider as server side, with UIA calls made under COM threading rules.
  /// </summary>
  public virtual ProviderOptions ProviderOptions => ProviderOptions.ServerSideProvider | ProviderOptions.UseComThreading;
}
