/*
 * Exposes the color picker control to accessibility tools as a pane named "Color picker". Its
 * child elements come from the control's drop-down view, captured once in the constructor.
 */
using System.Windows.Forms;

using C1.Framework.Accessibility;

internal class ColorPickerAccessibleObject : C1ControlAccessibleObject
{
  private readonly IAccessibleElementsHolder elementsHolder;

  public ColorPickerAccessibleObject(ColorPickerControl control)
    : base(control)
  {
    this.elementsHolder = control.DropDownView;
  }

  protected override string DefaultName => "Color picker";

  public override AccessibleRole Role => AccessibleRole.Pane;

  public override IAccessibleElementsHolder ElementsHolder => this.elementsHolder;
}
