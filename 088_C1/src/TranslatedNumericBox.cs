/*
 * A drop-down numeric editor that, when its host sets TranslateValue, shows the host's display
 * value instead of editing. While translating, edit mode and StartEditing are suppressed, and when
 * nulls are also allowed, parsing reads the current Value instead of the shown text. Key events
 * reach the host's ValueTranslator before the base handling, and pasted text is passed on to it.
 */
using System.Windows.Forms;

using C1.Win.Input;
using C1.Win.Input.Validation;

internal class TranslatedNumericBox : DropDownTextEditor, IValueSetter
{
	private ITranslatable translatable;
	protected override bool ShouldHandleEscape()
	{
		return true;
	}
	internal override void AttachHost(IEditorHost host)
	{
		base.AttachHost (host);
		// This is null when the host is not an ITranslatable. Most members below dereference it,
		// so AttachHost must run first.
		this.translatable = host as ITranslatable;
	}
	protected override bool EditMode
	{
		get
		{
			return base.EditMode && !this.translatable.TranslateValue;
		}
	}

	private bool IsTranslatedText {
		get {
			return this.translatable.TranslateValue && this.translatable.AllowsNull;
		}
	}
	public override void UpdateText()
	{
		bool isTranslated = this.IsTranslatedText;
		if (!this.Initialization && isTranslated)
			SetBaseText(this.translatable.GetDisplayValue(), isTranslated);
		else
			base.UpdateText();
	}
	protected override void StartEditing(bool refreshText, bool selectAll)
	{
		if (!translatable.TranslateValue) {
			base.StartEditing(refreshText, selectAll);
		}
	}
	protected override ErrorReason ParseContent(string textToBeParsed, out object parsedValue, ErrorInfo error, bool refresh)
	{
		if (IsTranslatedText) {
			textToBeParsed = this.Value?.ToString();
		}
		return base.ParseContent(textToBeParsed, out parsedValue, error, refresh);
	}
	protected override void OnKeyDown(KeyEventArgs e)
	{
		this.translatable.ValueTranslator.HandleKeyDown(e);
		base.OnKeyDown(e);
	}
	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		this.translatable.ValueTranslator.HandleKeyPress(e);
		base.OnKeyPress(e);
	}
	protected override void SetClipboardText(string str)
	{
		base.SetClipboardText(str);
		this.translatable.ValueTranslator.SuggestText(this.Text);
	}
	#region Update methods
	public void Assign(object dataValue)
	{
		if (this.EditMode) {
			SetProposedValue(dataValue);
		} else
			this.Value = dataValue;
	}
	public bool Accepts(object dataValue)
	{
		// A null or DBNull value, or an empty string when EmptyAsNull is set, is compared as is.
		// Anything else is converted with ChangeType first, and the result is true when it equals
		// the inner value.
		bool isNull = ValueHelper.IsNullOrDBNull(dataValue) || (this.EmptyAsNull && dataValue.ToString().Length == 0);
		object tempValue = dataValue;
		if (!isNull)
			tempValue = ChangeType(dataValue);
		return (!ValueHelper.AreValuesDifferent(GetInnerValue(), tempValue));
	}
	void IValueSetter.SetKey(string newText)
	{
		SetBaseText(newText, true);
	}
	#endregion
}
