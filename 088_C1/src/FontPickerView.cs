/*
 * Drop-down editor view built with ButtonsSettings(false, true, false, false), whose editor
 * element is an EditorTextBoxElement wrapping this view.
 */
using C1.Win.Input;
using C1.Win.Input.Base.Views;

internal class FontPickerView : DropDownEditorViewBase, ITextBoxBaseView
{
    public FontPickerView() : base(new ButtonsSettings(false, true, false, false))
    {
    }

    protected override IInputEditorElement GetEditorElement()
    {
        return new EditorTextBoxElement(this);
    }
}
