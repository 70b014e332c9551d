namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	/// <summary>
	/// A CSS value: its type and its text (ICssValue), as the style declarations create it.
	/// </summary>
	internal class CssValue : ICssValue
	{
		public CssValue(CssValueType type, string cssText)
		{
			CssValueType = type;
			CssText = cssText;
		}

		public string CssText { get; }

		public CssValueType CssValueType { get; }
	}
}
