/*
 * Text box element for combo editors that creates a TranslatedNumericBox as its underlying TextBox
 * control.
 */
using C1.Win.Input.Base.Views;
using System.Windows.Forms;

internal class ComboTextBoxElement : C1.Win.Input.Base.Views.InputTextBoxElement
{
  internal ComboTextBoxElement(IDropDownEditorViewBase ownerView) : base(ownerView)
  {
  }

  protected override TextBox CreateTextBoxControl()
  {
    return new TranslatedNumericBox();
  }
}
