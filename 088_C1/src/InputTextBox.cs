/*
 * Text box view that builds an InputTextBoxElement as its editor element and keeps it in a field.
 * It maps the ITextEditorView and ITextBoxBaseView members onto base view members, and its
 * ResetText only repaints.
 */
using System.Windows.Forms;
using C1.Win.Input.Base.Views;

internal class InputTextBox : TextBoxView, ITextEditorView, ITextBoxBaseView
{
    #region fields

    InputTextBoxElement _textBoxElement;

    #endregion
    #region ctor

    public InputTextBox()
        : base(null)
    {
    }

    #endregion
    #region Overridden

    /// <summary>
    /// Each call creates a new element and replaces the stored reference.
    /// </summary>
    protected override IInputEditorElement GetEditorElement()
    {
        _textBoxElement = new InputTextBoxElement(this);
        return _textBoxElement;
    }

    #endregion
    #region interfaces 

    bool ITextEditorView.IsMultiline
    {
        get { return this.IsHot; }
        set { this.IsHot = value; }
    }

    void ITextEditorView.ResetText()
    {
        this.Invalidate();
    }
    bool ITextBoxBaseView.Focused
    {
        get { return this.Focused; }
    }

    #endregion
}
