/*
 * Single-line text element that is vertically centered, with font padding and a caller-chosen
 * horizontal alignment.
 */
using C1.Framework;

internal class CenteredTextElement : TextElement
{
	// Methods
	public CenteredTextElement(string text, Alignment alignment = Alignment.Near)
		: base(text)
	{
		base.Style = new Style
		{
			WordWrap = false,
			FontPadding = true,
			HorizontalAlignment = alignment,
			VerticalAlignment = Alignment.Center
		};
	}
}
