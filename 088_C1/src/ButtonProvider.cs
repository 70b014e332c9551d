/*
 * Exposes one labeled button inside a host control to UI Automation as an invokable Button
 * element. A click on the button raises the Invoked event, and Invoke from a client calls
 * PerformClick, so both paths lead to the same click. Sibling navigation reads the host UIA
 * element's embedded roots and finds this button among them by name.
 */
using C1.Win.Accessibility;
using C1.Win.Input.Localization;
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

#nullable disable 
internal class ButtonProvider : ElementProviderBase, IInvokeProvider
{
  internal LabeledButtonElement control;
  /// <summary>
  /// Host whose UIA element is the Parent of this button and supplies the sibling list in Navigate.
  /// </summary>
  private IUiaElementHost _host;
  private int _x;
  private int _y;

  internal ButtonProvider(
    LabeledButtonElement uiControl,
    IUiaElementHost host,
    int x = 0,
    int y = 0)
    : base(uiControl, uiControl.Caption)
  {
    if (uiControl == null)
      throw new Exception(Strings.ExceptionMessages.NullParameter);
    this.control = uiControl;
    this._host = host;
    this._x = x;
    this._y = y;
  }

  /// <summary>
  /// The Click hook is added before the base call, because the base sets IsSubscribed and attaches
  /// the focus, visibility and enabled hooks.
  /// </summary>
  internal override void Subscribe()
  {
    if (this.IsSubscribed)
      return;
    this.control.Click += new EventHandler(this.OnUiControlClick);
    base.Subscribe();
  }

  internal override void Unsubscribe()
  {
    if (this.IsUnsubscribed)
      return;
    this.control.Click -= new EventHandler(this.OnUiControlClick);
    base.Unsubscribe();
  }

  private void OnUiControlClick(object sender, EventArgs e) => UiAutomationExt.RaiseUiaEvent((IRawElementProviderSimple) this, InvokePatternIdentifiers.InvokedEvent, (AutomationEventArgs) null);

  public override object GetPatternProvider(int patternId) => patternId == InvokePatternIdentifiers.Pattern.Id ? (object) this : (object) null;

  public override object GetPropertyValue(int propertyId) => !(propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id) ? base.GetPropertyValue(propertyId) : (object) ControlType.Button.Id;

  void IInvokeProvider.Invoke() => this.control.PerformClick();

  public override IRawElementProviderFragment Navigate(NavigateDirection direction)
  {
    IRawElementProviderSimple[] embeddedFragmentRoots = ((IRawElementProviderFragment) ((object) this._host.UiaElement as IRawElementProviderFragmentRoot)).GetEmbeddedFragmentRoots();
    int index = 0;
    // The loop stops at the first root whose Name equals this caption, so duplicate captions
    // resolve to the first. If no root matches, index ends at the array length. NextSibling then
    // returns null and PreviousSibling returns the last root.
    for (; index < embeddedFragmentRoots.Length && !((string) embeddedFragmentRoots[index].GetPropertyValue(AutomationElementIdentifiers.NameProperty.Id) == this.control.Caption); ++index)
    {
    }
    switch (direction)
    {
      case NavigateDirection.Parent:
        return (IRawElementProviderFragment) (object) this._host.UiaElement;
      case NavigateDirection.NextSibling:
        if (index + 1 >= embeddedFragmentRoots.Length)
          return (IRawElementProviderFragment) null;
        return (IRawElementProviderFragment) embeddedFragmentRoots[index + 1];
      case NavigateDirection.PreviousSibling:
        if (index <= 0)
          return (IRawElementProviderFragment) null;
        return (IRawElementProviderFragment) embeddedFragmentRoots[index - 1];
      default:
        return (IRawElementProviderFragment) null;
    }
  }

  /// <summary>
  /// Two providers are equal when they wrap the same button for the same host at the same offset.
  /// Separately built providers for one button therefore compare equal.
  /// </summary>
  public override bool Equals(object obj)
  {
    if (!(obj is ButtonProvider buttonProvider))
      return false;
    return buttonProvider.control == this.control && buttonProvider._host == this._host && buttonProvider._x == this._x && buttonProvider._y == this._y;
  }

  public override int GetHashCode() => base.GetHashCode();
}
