/*
 * Returns the last dot-separated section, so "A.B.Widget" gives "Widget"; a name without dots
 * comes back whole.
 */
namespace Valtatia.PcsServicePlugins.OpenText.Extensions
{
    public static class StringExtensions
    {
        public static string GetClassName(this string fullName)
        {
            var nameSections = fullName.Split('.');
            return nameSections[nameSections.Length - 1];
        }
    }
}
