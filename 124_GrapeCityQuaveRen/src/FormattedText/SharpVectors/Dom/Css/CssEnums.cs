namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	/// <summary>
	/// Unit of a primitive CSS value (codes of the DOM Level 2 Style CSSPrimitiveValue), the members the
	/// formatted-text layout reads.
	/// </summary>
	public enum CssPrimitiveType
	{
		Number = 1,
		Percentage = 2,
		Ems = 3,
		Px = 5,
		Pt = 9,
		String = 19,
		Ident = 21,
		RgbColor = 25
	}

	/// <summary>
	/// Kind of a CSS value (DOM Level 2 Style CSSValue codes).
	/// </summary>
	public enum CssValueType
	{
		Inherit = 0,
		PrimitiveValue = 1,
		Custom = 3
	}

	/// <summary>
	/// Origin of a style sheet; the built-in defaults of the layout are the user agent's.
	/// </summary>
	public enum CssStyleSheetType
	{
		UserAgent,
		Author
	}

	/// <summary>
	/// Priority of a declared CSS property.
	/// </summary>
	public enum PropertyPriority
	{
		Normal,
		Important
	}

	/// <summary>
	/// Kind of a CSS rule.
	/// </summary>
	public enum CssRuleType
	{
	}

	/// <summary>
	/// The pseudo-element or pseudo-class a style is computed for.
	/// </summary>
	[System.Flags]
	public enum PseudoSelectors
	{
		None = 0,
		FirstLetter = 1,
		FirstLine = 2,
		Before = 4,
		After = 8,
		Link = 16,
		Visited = 32,
		Hover = 64,
		Focus = 128,
		Active = 256
	}
}
