/*
 * Converts overflow placeholders between the page report model and the Design type in both
 * directions. Each direction copies the overflow name, then passes the shared report item fields
 * to MapHelper.ConvertReportItem.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class OverflowPlaceHolderMapper
    {
        public static Design.OverflowPlaceHolder Convert(OverflowPlaceHolder oph)
        {
            var op = new Design.OverflowPlaceHolder
            {
                OverflowName = oph.OverflowName,
            };

            // The name is set in the initializer, and the rest of the common report item data goes
            // through the shared helper.
            MapHelper.ConvertReportItem(op, oph);

            return op;
        }

        public static OverflowPlaceHolder Convert(Design.OverflowPlaceHolder oph)
        {
            var op = new OverflowPlaceHolder
            {
                OverflowName = oph.OverflowName,
            };

            MapHelper.ConvertReportItem(op, oph);

            return op;
        }
    }
}
