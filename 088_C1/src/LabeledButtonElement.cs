/*
 * Button element that stores a caption string in its Caption property.
 */
using C1.Framework;

internal class LabeledButtonElement : ButtonElement
{
	private string _enabledValue;

	internal LabeledButtonElement()
	{
	}

	public string Caption
	{
		get { return _enabledValue; }
		set { _enabledValue = value; }
	}
}
