/*
 * Exposes the font picker control to accessibility tools as a drop list named "Font picker". Its
 * child elements come from the control's drop-down view, captured once in the constructor.
 */
using System.Windows.Forms;

using C1.Framework.Accessibility;

internal class FontPickerAccessibleObject : C1ControlAccessibleObject
{
  private readonly IAccessibleElementsHolder elementsHolder;

  public FontPickerAccessibleObject(FontPickerControl control)
    : base(control)
  {
    this.elementsHolder = control.DropDownView;
  }

  protected override string DefaultName => "Font picker";

  public override AccessibleRole Role => AccessibleRole.DropList;

  public override IAccessibleElementsHolder ElementsHolder => this.elementsHolder;
}
