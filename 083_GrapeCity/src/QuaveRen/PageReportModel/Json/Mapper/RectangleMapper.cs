/*
 * Converts between the designer Rectangle and the definition Container, copying common item fields
 * through MapHelper and then the container-specific ones. The designer side may leave values null,
 * so the forward direction fills each gap with a default. The reverse direction copies values as
 * they are, except that the two page break flags are recombined into one PageBreak and the
 * rounding radius is normalized.
 */
namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper
{
	using System.Linq;

	/// <summary>
	/// Maps the Rectangle report item of the Design namespace
	/// to the Container report item of the report definition
	/// and vice versa.
	/// </summary>
	internal static class RectangleMapper
	{
		public static Container Convert(Design.Rectangle rectangle)
		{
			var container = new Container();
			MapHelper.ConvertReportItem(container, rectangle);
			// A missing page break falls back to Defaults.PageBreak and is then split into the
			// start and end flags the Container stores.
			var pageBreak = MapHelper.ConvertPageBreak(rectangle.PageBreak ?? Defaults.PageBreak);
			container.PageBreakAtStart = pageBreak.AtStart;
			container.PageBreakAtEnd = pageBreak.AtEnd;
			container.ReportItems.AddRange(rectangle.ReportItems ?? Enumerable.Empty<ReportItem>());
			// A null rounding radius becomes a new RoundingRadius and a null KeepTogether becomes
			// false; the next two flags fall back to their Defaults values.
			container.RoundingRadius = rectangle.RoundingRadius ?? new RoundingRadius();
			container.KeepTogether = rectangle.KeepTogether ?? false;
			container.ConsumeWhiteSpace = rectangle.ConsumeWhiteSpace ?? Defaults.ConsumeWhiteSpace;
			container.LinkToChild = rectangle.LinkToChild ?? Defaults.LinkToChild;
			return container;
		}

		public static Design.Rectangle Convert(Container container)
		{
			var rectangle = new Design.Rectangle();
			MapHelper.ConvertReportItem(rectangle, container);
			rectangle.ReportItems = container.ReportItems.ToArray();
			rectangle.PageBreak = MapHelper.ConvertPageBreak(container.PageBreakAtStart, container.PageBreakAtEnd);
			rectangle.RoundingRadius = MapHelper.NormalizeRoundingRadius(container.RoundingRadius);
			rectangle.KeepTogether = container.KeepTogether;
			rectangle.ConsumeWhiteSpace = container.ConsumeWhiteSpace;
			rectangle.LinkToChild = container.LinkToChild;
			return rectangle;
		}
	}
}
