/*
 * Maps a Design rectangle to a page report model Container and back. Going to Container, each null
 * property takes a default. Going back copies the container's values as they are, combines the two
 * page-break flags into one value and normalizes the rounding radius.
 */
using System.Linq;
using G = GrapeCity.QuaveRen;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
	internal static class RectangleMapper
	{
		public static G.PageReportModel.Container Convert(Design.Rectangle rectangle)
		{
			var container = new G.PageReportModel.Container();

			MapHelper.ConvertReportItem(container, rectangle);

			// A missing page break falls back to Defaults.PageBreak before it is split into the
			// start and end flags.
			var pageBreak = MapHelper.ConvertPageBreak(rectangle.PageBreak ?? Defaults.PageBreak);
			container.PageBreakAtStart = pageBreak.AtStart;
			container.PageBreakAtEnd = pageBreak.AtEnd;

			container.NewPage = rectangle.NewPage ?? default;
			// A null child list adds nothing, so AddRange never gets a null sequence.
			container.ReportItems.AddRange(rectangle.ReportItems ?? Enumerable.Empty<G.PageReportModel.ReportItem>());
			container.RoundingRadius = rectangle.RoundingRadius ?? new PageReportModel.RoundingRadius();
			container.KeepTogether = rectangle.KeepTogether ?? false;
			container.ConsumeWhiteSpace = rectangle.ConsumeWhiteSpace ?? Defaults.ConsumeWhiteSpace;
			container.LinkToChild = rectangle.LinkToChild ?? Defaults.LinkToChild;
			container.PageName = rectangle.PageName ?? ExpressionInfo.EmptyString;
			// An unset CanGrow allows growth, and an unset Overflow becomes Auto.
			container.CanGrow = rectangle.CanGrow ?? true;
			container.Overflow = rectangle.Overflow ?? G.PageReportModel.Overflow.Auto;

			return container;
		}

		public static Design.Rectangle Convert(G.PageReportModel.Container container)
		{
			var rectangle = new Design.Rectangle();

			MapHelper.ConvertReportItem(rectangle, container);

			// ToArray copies the children into a new array, so later changes to the container's
			// list do not reach the rectangle.
			rectangle.ReportItems = container.ReportItems.ToArray();
			rectangle.PageBreak = MapHelper.ConvertPageBreak(container.PageBreakAtStart, container.PageBreakAtEnd);
			rectangle.NewPage = container.NewPage;
			rectangle.RoundingRadius = MapHelper.NormalizeRoundingRadius(container.RoundingRadius);
			rectangle.KeepTogether = container.KeepTogether;
			rectangle.ConsumeWhiteSpace = container.ConsumeWhiteSpace;
			rectangle.LinkToChild = container.LinkToChild;
			rectangle.PageName = container.PageName;
			rectangle.CanGrow = container.CanGrow;
			rectangle.Overflow = container.Overflow;
			return rectangle;
		}
	}
}
