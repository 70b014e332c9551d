/*
 * Holds the shared static values used by the Word layout code: OOXML unit conversion factors,
 * header and footer relationship ids, alignment and direction keywords, and a table-of-contents
 * border length.
 */
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
    internal static class ContentAlignment
    {
        #region OOXML specific Constants

        public static string TransparentColor = "Transparent";

        public static string HeaderId = "rIdHeader";

        public static string FooterId = "rIdFooter";

        /// <summary>
        /// 914400 EMU per inch divided by 1440 twips per inch gives 635, so one inch (1440 twips)
        /// is 914400 EMU.
        /// </summary>
        public static int TwipsEmu = 635;

        public static int TwipsInch = 1440;

        #endregion OOXML specific Constants

        public static string Top = "Top";
        public static string Middle = "Middle";
        public static string Bottom = "Bottom";
        public static string Left = "Left";
        public static string Center = "Center";
        public static string Right = "Right";

        public static string EmptyStyleValue = "=\"\"";

        public static Length TocBorder = new Length("5mm");

        public static string RTL = "RTL";

        public static int TwipsPerPoint = 20;
    }
}
