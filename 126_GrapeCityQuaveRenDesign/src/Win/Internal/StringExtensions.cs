/*
 * Appends a fixed CRLF line break to a string.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal static class StringExtensions
    {
        /// <summary>
        /// A null receiver returns just the line break, because string concatenation treats null as
        /// empty.
        /// </summary>
        public static string NewLine(this string s) => s + "\r\n";
    }
}
