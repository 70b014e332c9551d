/*
 * Maps a rectangle between the JSON design model and the page report model in both directions.
 * Reading from JSON, each optional property falls back to a default or an empty value. Writing to
 * JSON copies the model values across, and the page breaks and the rounding radius go through the
 * shared ReportConverter2 helpers.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Linq;
using ReportItemTypes = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class RectangleConverter
    {
        public static Container Convert(ReportItemTypes.Rectangle rectangle)
        {
            var container = new Container();
            ReportConverter2.ConvertReportItem(container, rectangle);

            // A missing page break is replaced by the default before conversion, so the start and
            // end flags can always be read from the result.
            var pageBreak = ReportConverter2.ConvertPageBreak(rectangle.PageBreak ?? DefaultValues3.PageBreak);
            container.PageBreakAtStart = pageBreak.AtStart;
            container.PageBreakAtEnd = pageBreak.AtEnd;

            // A null child list becomes an empty sequence, so AddRange always has something to
            // enumerate.
            container.ReportItems.AddRange(rectangle.ReportItems ?? Enumerable.Empty<ReportItem>());
            container.RoundingRadius = rectangle.RoundingRadius ?? new RoundingRadius();
            container.KeepTogether = rectangle.KeepTogether ?? false;
            container.ConsumeWhiteSpace = rectangle.ConsumeWhiteSpace ?? DefaultValues3.ConsumeWhiteSpace;
            container.LinkToChild = rectangle.LinkToChild ?? DefaultValues3.LinkToChild;
            container.PageName = rectangle.PageName ?? ExpressionInfo.EmptyString;
            return container;
        }

        public static ReportItemTypes.Rectangle Convert(Container container)
        {
            var rectangle = new ReportItemTypes.Rectangle();
            ReportConverter2.ConvertReportItem(rectangle, container);
            rectangle.ReportItems = container.ReportItems.ToArray();
            // The two separate model flags are folded back into one page-break value.
            rectangle.PageBreak = ReportConverter2.ConvertPageBreak(container.PageBreakAtStart, container.PageBreakAtEnd);
            rectangle.RoundingRadius = ReportConverter2.NormalizeRoundingRadius(container.RoundingRadius);
            rectangle.KeepTogether = container.KeepTogether;
            rectangle.ConsumeWhiteSpace = container.ConsumeWhiteSpace;
            rectangle.LinkToChild = container.LinkToChild;
            rectangle.PageName = container.PageName;
            return rectangle;
        }
    }
}
