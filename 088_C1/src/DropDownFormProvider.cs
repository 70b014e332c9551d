/*
 * Exposes the drop-down form to UI Automation as a Pane with no patterns and no children, placed
 * under its owner's UIA element. Navigation finds the form among the owner's embedded roots by
 * reference. Hit testing and focus queries answer only for the form itself.
 */
using C1.Win.Input;
using C1.Win.Input.UIAutomation;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable
internal class DropDownFormProvider : UiaControl, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple
{
  private DropDownForm _dropDown;
  private IUiaElementHost _ownerProvider;

  internal DropDownFormProvider(DropDownForm dropDown, IUiaElementHost ownerProvider)
    : base((Control) dropDown)
  {
    this._dropDown = dropDown;
    this._ownerProvider = ownerProvider;
  }

  public override object GetPatternProvider(int patternId) => (object) null;

  public override object GetPropertyValue(int propertyId) => !(propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id) ? base.GetPropertyValue(propertyId) : (object) ControlType.Pane.Id;

  /// <summary>
  /// Null means the form reports no children.
  /// </summary>
  public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots() => (IRawElementProviderSimple[]) null;

  public override IRawElementProviderFragment Navigate(NavigateDirection direction)
  {
    IRawElementProviderSimple[] fragmentRoots = ((IRawElementProviderFragment) this.FragmentRoot).GetEmbeddedFragmentRoots();
    int index = 0;
    // If the form is not among the owner's roots, index ends at the array length. NextSibling then
    // gives null and PreviousSibling gives the last root.
    for (; index < fragmentRoots.Length && fragmentRoots[index] != (IRawElementProviderSimple) this; ++index)
    {
    }
    switch (direction)
    {
      case NavigateDirection.Parent:
        return (IRawElementProviderFragment) this.FragmentRoot;
      case NavigateDirection.NextSibling:
        if (fragmentRoots.Length <= index + 1)
          return (IRawElementProviderFragment) null;
        return (IRawElementProviderFragment) fragmentRoots[index + 1];
      case NavigateDirection.PreviousSibling:
        if (index <= 0)
          return (IRawElementProviderFragment) null;
        return (IRawElementProviderFragment) fragmentRoots[index - 1];
      default:
        return (IRawElementProviderFragment) null;
    }
  }

  public IRawElementProviderFragment ElementProviderFromPoint(double x, double y) => this.BoundingRectangle.Contains(x, y) ? (IRawElementProviderFragment) this : (IRawElementProviderFragment) null;

  /// <summary>
  /// Returns null unless the form itself holds focus.
  /// </summary>
  public IRawElementProviderFragment GetFocus() => ((Control) this._dropDown).Focused ? (IRawElementProviderFragment) this : (IRawElementProviderFragment) null;

  public override void SetFocus() => ((Control) this._dropDown).Focus();

  /// <summary>
  /// The owner's UIA element serves as both the fragment root and the Parent.
  /// </summary>
  public override IRawElementProviderFragmentRoot FragmentRoot => (IRawElementProviderFragmentRoot) (object) this._ownerProvider.UiaElement;

  public override Rect BoundingRectangle
  {
    get
    {
      // The form's Bounds are used directly, with no PointToScreen step, unlike in
      // ElementProviderBase.
      Rectangle bounds = ((Control) this._dropDown).Bounds;
      return new Rect((double) bounds.X, (double) bounds.Y, (double) bounds.Width, (double) bounds.Height);
    }
  }
}
