/*
 * Builds a text box view whose ButtonsSettings are constructed with all four flags false, and
 * whose editor element is an EditorTextBoxElement2 hosting a MaskedInputEditor. TextBoxElement2
 * instead hosts an InputTextEditor and repaints on each text change.
 */
using System;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Input.Base.Views;

internal class ButtonlessEditorElement : TextBoxView
{
    private EditorTextBoxElement2 _mtbElement;

    public ButtonlessEditorElement()
        : base(new ButtonsSettings(false, false, false, false))
    {

    }

    protected override IInputEditorElement GetEditorElement()
    {
        // Each call creates a new element and overwrites the reference kept in _mtbElement.
        this._mtbElement = new EditorTextBoxElement2(this);
        return this._mtbElement;
    }
}

internal class TextBoxElement2 : InputTextBoxElement
{
    public TextBoxElement2(ITextBoxBaseView textBoxView)
        : base(textBoxView)
    {

    }
    protected override TextBox CreateTextBoxControl()
    {
        return new C1.Win.Input.Base.Editors.InputTextEditor();
    }

    public override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        // Runs after the base handler so the element repaints with the text already updated.
        Invalidate();
    }
}
#pragma warning restore 1591
