/*
 * Drop-down editor view that uses a ComboTextBoxElement as its editor element and passes any
 * button settings to the base.
 */
using C1.Win.Input;
using C1.Win.Input.Base.Views;

internal class ComboEditorView : DropDownEditorViewBase
{
    public ComboEditorView(ButtonsSettings buttonsSettings = null) : base(buttonsSettings) { }

    protected override IInputEditorElement GetEditorElement()
    {
        return new ComboTextBoxElement(this);
    }
}
