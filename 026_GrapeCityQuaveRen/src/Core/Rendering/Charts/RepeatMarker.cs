namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// The header, body and footer rows of a table group laid out with RepeatToFill, kept on the group's
	/// column (GridElement.Item) so that the filler rows can go between the body and the footer
	/// (written from TableLayoutBuilder, its only caller). A part the group lacks stays null.
	/// </summary>
	internal class RepeatMarker
	{
		public readonly GridElement<PageRemainder<LayoutItem>> Header;
		public readonly GridElement<PageRemainder<LayoutItem>> Body;
		public readonly GridElement<PageRemainder<LayoutItem>> Footer;

		public RepeatMarker(LayoutResult2<GridElement<PageRemainder<LayoutItem>>> header, LayoutResult2<GridElement<PageRemainder<LayoutItem>>> body, LayoutResult2<GridElement<PageRemainder<LayoutItem>>> footer)
		{
			Header = header?.Body;
			Body = body?.Body;
			Footer = footer?.Body;
		}
	}

	/// <summary>
	/// The same three parts for a tablix member group laid out with RepeatToFill (TablixLayoutBuilder
	/// reads it back the same way; written from its callers).
	/// </summary>
	internal sealed class RepeatToFillGroup : RepeatMarker
	{
		public RepeatToFillGroup(LayoutResult2<GridElement<PageRemainder<LayoutItem>>> header, LayoutResult2<GridElement<PageRemainder<LayoutItem>>> body, LayoutResult2<GridElement<PageRemainder<LayoutItem>>> footer)
			: base(header, body, footer)
		{
		}
	}
}
