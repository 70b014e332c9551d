using System.Text;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>The file name helpers of file specifications.</summary>
    internal static class FileNameExtensions
    {
        /// <summary>
        /// Whether the text can be written as a PDFDocEncoding string: the library writes other
        /// text as UTF-16, so this is plain ASCII text.
        /// </summary>
        internal static bool IsPdfDocEncoding(this string s) => s == null || !DocumentUtilities.ContainsNonAscii(s);

        /// <summary>The file name with each character that PDFDocEncoding can't hold replaced by the given one (for the /F entry beside /UF).</summary>
        internal static string GetFileName(this string s, char replacement)
        {
            if (s == null || s.IsPdfDocEncoding())
                return s;
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
                sb.Append(c < 0x80 ? c : replacement);
            return sb.ToString();
        }
    }
}
