/*
 * Converts report Length values into the integer twips, EMU, whole-point and eighth-of-point forms
 * used in the Word output. Fractions are cut off by integer casts.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Data.Common;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Export.Word.Extensions
{
    internal static class LengthExtension
    {
        public static int ToTwipsInt(this Length length) => (int)length.ToTwips();

        public static string ToDocxTwips(this Length length) => ((int)length.ToTwips()).ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// The twips are truncated before being scaled by the twips-to-EMU factor.
        /// </summary>
        public static int ToDocxEmu(this Length length) => (int)length.ToTwips() * DocxConstants.TwipsEmu;

        public static string ToPointsString(this Length length) => length == null ? null : $"{(int)length.ToPoints()}pt";

        /// <summary>
        /// The points are cast before multiplying, so 10.9pt becomes 10 and then 80.
        /// </summary>
        public static uint ToEighthsOfPoint(this Length length) => (uint)length.ToPoints() * 8;

        /// <summary>
        /// A null length counts as zero or empty, as does an invalid one.
        /// </summary>
        public static bool IsZeroOrEmpty(this Length length) => length == null || !length.IsValid || length.IsZero || length == Length.Empty;
    }
}
