/*
 * Provides the fixed string "#######" that is returned as error-formatted text.
 */
namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    internal static class FormatResultUtils
    {
        /// <returns>"#######"</returns>
        public static string GetErrorFormattedText()
        {
            return "#######";
        }
    }
}
