namespace C1.Win.Ribbon
{
	/// <summary>
	/// The text part of a ribbon element (button, menu, split button, gallery, tab group header): a plain
	/// text element whose style the owning element sets from the ribbon's style set.
	/// </summary>
	internal class RibbonTextElement : C1.Framework.TextElement
	{
		internal RibbonTextElement(C1.Framework.Style style) : base(style)
		{
		}
	}
}
