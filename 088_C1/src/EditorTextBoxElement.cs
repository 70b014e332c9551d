/*
 * Placeholder text box element whose hosted Windows Forms text box is an AutoCompleteTextBox, so
 * it always appends completions.
 */
using C1.Win.Input.Base.Views;
internal class EditorTextBoxElement : PlaceholderTextBoxElement
{
    public EditorTextBoxElement(ITextBoxBaseView editorView) : base(editorView)
    {
    }

    protected override System.Windows.Forms.TextBox CreateTextBoxControl()
    {
        return new AutoCompleteTextBox();
    }
}
