using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	/// <summary>
	/// The page break of a band, group, list content or member as one location, from the start and
	/// end flags the rendered items give (written from its callers).
	/// </summary>
	internal static class PageBreakExtensions
	{
		private static PageBreakLocation Location(bool atStart, bool atEnd) =>
			atStart && atEnd ? PageBreakLocation.StartAndEnd : atStart ? PageBreakLocation.Start : atEnd ? PageBreakLocation.End : PageBreakLocation.None;

		public static PageBreakLocation PageBreak(this IBand band) => Location(band.PageBreakAtStart, band.PageBreakAtEnd);
		public static PageBreakLocation PageBreak(this IBandedListGroup group) => Location(group.PageBreakAtStart, group.PageBreakAtEnd);
		public static PageBreakLocation PageBreak(this IListContent content) => Location(content.PageBreakAtStart, content.PageBreakAtEnd);
		public static PageBreakLocation PageBreak(this IMatrixMember member) => Location(member.PageBreakAtStart, member.PageBreakAtEnd);
		public static PageBreakLocation PageBreak(this ITableGroup group) => Location(group.PageBreakAtStart, group.PageBreakAtEnd);
		public static PageBreakLocation PageBreak(this ITableDetail detail) => Location(detail.PageBreakAtStart, detail.PageBreakAtEnd);
	}
}
