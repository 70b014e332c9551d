/*
 * Replaces each colon with an underscore, so "a:b" becomes "a_b"; null and empty pass through.
 */
namespace GrapeCity.QuaveRen.Export.Xml.Page
{
  internal sealed class Utils
  {
    public static string XmlEncode(string str)
    {
      if (string.IsNullOrEmpty(str))
        return str;

      return str.Replace(':', '_');
    }
  }
}
