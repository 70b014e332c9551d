/*
 * Abstract text-box element whose control supports a placeholder colour. It keeps that control as
 * an IPlaceholderEditor and copies the element's placeholder colour to it on each style
 * application, before the base styling runs. Explicit interface members expose the base text box
 * and style.
 */
using System.Windows.Forms;
using C1.Win.Input.Base.Views;

internal abstract class PlaceholderTextBoxElement : InputTextBoxElementBase<ITextBoxBaseView>, IInputTextBoxElement, IInputEditorElement
{
	private IPlaceholderEditor placeholderEditor;

	internal PlaceholderTextBoxElement(ITextBoxBaseView behavior)
		: base(behavior)
	{
		// The hosted control must implement IPlaceholderEditor; the direct cast throws otherwise.
		this.placeholderEditor = (IPlaceholderEditor)Control;
	}

	public override void ApplyStyle()
	{
		// The colour is pushed only once the element has an owner; the base ApplyStyle runs in
		// either case.
		if (base.Owner != null && this.placeholderEditor != null)
		{
			this.placeholderEditor.PlaceHolderColor = base.PlaceHolderColor;
		}
		base.ApplyStyle();
	}

	TextBox IInputTextBoxElement.TextBox
	{
		get
		{
			return base.TextBox;
		}
	}

	C1.Framework.Style IInputEditorElement.Style
	{
		get
		{
			return base.Style;
		}
		set
		{
			base.Style = value;
		}
	}
}
