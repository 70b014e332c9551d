/*
 * Placeholder text box element whose hosted text box control is a PlainTextBox.
 */
using C1.Win.Input.Base.Views;
using C1.Win;
using System.Windows.Forms;

internal class PlainTextBoxHost : PlaceholderTextBoxElement
{
	// Constructors
	public PlainTextBoxHost(ITextBoxBaseView behavior)
		: base(behavior)
	{
	}

	protected override TextBox CreateTextBoxControl()
	{
		return new PlainTextBox();
	}
}
