/*
 * Converts overflow placeholders and rectangles between the Design types and the PageReportModel
 * types, in both directions. Each Convert builds the target object, passes it with the source to
 * ReportConverter.ConvertReportItem, and then sets the members that belong to that item type.
 * Going from Rectangle to Container, unset nullable values are replaced with ReportDefaults2
 * values or fixed fallbacks. Going back, values are copied as they are, except that the page break
 * is rebuilt from two flags and the rounding radius is normalized.
 */
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{

    internal static class OverflowPlaceHolderConverter
    {
        public static OverflowPlaceHolder Convert(PageReportModel.OverflowPlaceHolder oph)
        {
            var ret = new OverflowPlaceHolder { OverflowName = oph.OverflowName };
            ReportConverter.ConvertReportItem(ret, oph);
            return ret;
        }

        public static PageReportModel.OverflowPlaceHolder Convert(OverflowPlaceHolder oph)
        {
            var ret = new PageReportModel.OverflowPlaceHolder { OverflowName = oph.OverflowName };
            ReportConverter.ConvertReportItem(ret, oph);
            return ret;
        }
    }


    internal static class RectangleConverter
    {
        public static PageReportModel.Container Convert(Rectangle rectangle)
        {
            var container = new PageReportModel.Container();
            ReportConverter.ConvertReportItem(container, rectangle);
            // A missing PageBreak falls back to ReportDefaults2.PageBreak before it is split into
            // the AtStart and AtEnd flags.
            var pageBreak = ReportConverter.ConvertPageBreak(rectangle.PageBreak ?? ReportDefaults2.PageBreak);
            container.PageBreakAtStart = pageBreak.AtStart;
            container.PageBreakAtEnd = pageBreak.AtEnd;
            // GetValueOrDefault turns an unset NewPage into its type's default value.
            container.NewPage = rectangle.NewPage.GetValueOrDefault();
            // A null ReportItems adds nothing, so the AddRange call does not receive null.
            container.ReportItems.AddRange(rectangle.ReportItems ?? Enumerable.Empty<PageReportModel.ReportItem>());
            // A missing radius becomes a newly constructed RoundingRadius rather than null.
            container.RoundingRadius = rectangle.RoundingRadius ?? new PageReportModel.RoundingRadius();
            container.KeepTogether = rectangle.KeepTogether.GetValueOrDefault();
            container.ConsumeWhiteSpace = rectangle.ConsumeWhiteSpace ?? ReportDefaults2.ConsumeWhiteSpace;
            container.LinkToChild = rectangle.LinkToChild ?? ReportDefaults2.LinkToChild;
            container.PageName = rectangle.PageName ?? ExpressionInfo.EmptyString;
            // CanGrow defaults to true when unset, whereas KeepTogether defaults through
            // GetValueOrDefault.
            container.CanGrow = rectangle.CanGrow ?? true;
            container.Overflow = rectangle.Overflow ?? PageReportModel.Overflow.Visible;
            return container;
        }

        public static Rectangle Convert(PageReportModel.Container container)
        {
            var newRectangle = new Rectangle();
            ReportConverter.ConvertReportItem(newRectangle, container);
            // ToArray copies the children into a new array, so later changes to the container's
            // list do not reach the rectangle.
            newRectangle.ReportItems = container.ReportItems.ToArray();
            // Joins the start and end flags back into one page-break value, the reverse of the
            // split done when converting to a Container.
            newRectangle.PageBreak = ReportConverter.ConvertPageBreak(container.PageBreakAtStart, container.PageBreakAtEnd);
            newRectangle.NewPage = container.NewPage;
            newRectangle.RoundingRadius = ReportConverter.NormalizeRoundingRadius(container.RoundingRadius);
            newRectangle.KeepTogether = container.KeepTogether;
            newRectangle.ConsumeWhiteSpace = container.ConsumeWhiteSpace;
            newRectangle.LinkToChild = container.LinkToChild;
            newRectangle.PageName = container.PageName;
            newRectangle.CanGrow = container.CanGrow;
            newRectangle.Overflow = container.Overflow;

            return newRectangle;
        }
    }
}
