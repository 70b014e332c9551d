/*
 * Converts rectangles between the JSON design model and the page report Container, in both
 * directions. Each direction first passes the shared report item properties to
 * CustomReportItemConverter.ConvertReportItem and then copies the rectangle-specific ones. Going
 * from JSON to the model, absent values are filled from ReportDefaults or from fixed fallbacks.
 * Going the other way, values are copied as they are, except that page breaks and rounding radius
 * are converted first.
 */
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Container = GrapeCity.QuaveRen.PageReportModel.Container;
using MapContainer = GrapeCity.QuaveRen.Rdl.Json.Design.Rectangle; // to avoid confusion

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class RectangleMapper
    {
        public static Container Convert(MapContainer rectangle)
        {
            var container = new Container();
            CustomReportItemConverter.ConvertReportItem(container, rectangle);

            // The single JSON PageBreak value is split into the model's separate start and end
            // flags, and a null value takes ReportDefaults.PageBreak.
            var pb = CustomReportItemConverter.ConvertPageBreak(rectangle.PageBreak ?? ReportDefaults.PageBreak);
            container.PageBreakAtStart = pb.AtStart;
            container.PageBreakAtEnd = pb.AtEnd;
            container.ReportItems.AddRange(rectangle.ReportItems ?? Enumerable.Empty<ReportItem>());
            container.RoundingRadius = rectangle.RoundingRadius ?? new RoundingRadius();
            container.KeepTogether = rectangle.KeepTogether ?? false;
            container.ConsumeWhiteSpace = rectangle.ConsumeWhiteSpace ?? ReportDefaults.ConsumeWhiteSpace;
            container.LinkToChild = rectangle.LinkToChild ?? ReportDefaults.LinkToChild;
            container.PageName = rectangle.PageName ?? ExpressionInfo.EmptyString;

            return container;
        }

        public static MapContainer Convert(Container container)
        {
            var rect = new MapContainer();
            CustomReportItemConverter.ConvertReportItem(rect, container);

            rect.ReportItems = container.ReportItems.ToArray();
            // Recombines the two flags into one PageBreak value, which reverses the split done in
            // the other Convert.
            rect.PageBreak = CustomReportItemConverter.ConvertPageBreak(container.PageBreakAtStart, container.PageBreakAtEnd);
            rect.RoundingRadius = CustomReportItemConverter.NormalizeRoundingRadius(container.RoundingRadius);
            rect.KeepTogether = container.KeepTogether;
            rect.ConsumeWhiteSpace = container.ConsumeWhiteSpace;
            rect.LinkToChild = container.LinkToChild;
            rect.PageName = container.PageName;

            return rect;
        }
    }
}
