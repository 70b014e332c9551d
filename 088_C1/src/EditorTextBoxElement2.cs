/*
 * Input text box element whose hosted TextBox control is created as a MaskedInputEditor.
 */
using System.Windows.Forms;
using C1.Win.Input.Base.Views;

internal class EditorTextBoxElement2 : InputTextBoxElement
{
    public EditorTextBoxElement2(ITextBoxBaseView textBoxView) : base(textBoxView)
    {
    }

    protected override TextBox CreateTextBoxControl()
    {
        return new MaskedInputEditor();
    }
}
