/*
 * Text box element for drop-down editor views whose only change is to create a DropDownTextEditor
 * as its hosted TextBox control.
 */
using System.Windows.Forms;
using C1.Win.Input.Base.Views;

internal class DropDownTextBoxElement : InputTextBoxElement
{
    internal DropDownTextBoxElement(IDropDownEditorViewBase owner)
        : base(owner)
    {
    }

    protected override TextBox CreateTextBoxControl()
    {
        return new DropDownTextEditor();
    }
}
