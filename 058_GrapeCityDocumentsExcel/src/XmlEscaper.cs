/*
 * Escapes text and URIs with chained string replacements.
 */
namespace GrapeCity.Documents.Excel
{
  internal static class XmlEscaper
  {
    internal static string EscapeXmlText(string text)
    {
      // The ampersand is replaced first so that entities added by later replacements are not
      // escaped again.
      return text.Replace("&", "&amp;").Replace("'", "&apos;").Replace("\"", "&quot;").Replace(">", "&gt;").Replace("<", "&lt;");
    }

    internal static string EscapeUri(string text)
    {
      return text.Replace("%", "%25").Replace(" ", "%20");
    }

    internal static string UnescapeXmlText(string text)
    {
      return text.Replace("&apos;", "'").Replace("&quot;", "\"\"").Replace("&", "&amp;").Replace(">", "&gt;").Replace("<", "&lt;");
    }
  }
}
