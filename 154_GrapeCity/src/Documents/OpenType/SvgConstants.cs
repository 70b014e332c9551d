/*
 * Shared SVG settings: a default font size, angle-unit conversion factors, and XML namespace names
 * and prefixes.
 */
namespace GrapeCity.Documents.OpenType
{
    internal static class SvgConstants
    {
        internal const float DefaultFontSize = 16f;
        /// <summary>
        /// These factors are π/180 and π/200. Both 90 degrees × 0.017453292 and 100 gradians ×
        /// 0.015707964 give about 1.5708 radians.
        /// </summary>
        internal const float DegreesToRadians = 0.017453292f;
        internal const float GradiansToRadians = 0.015707964f;

        internal const string SvgNamespace = "http://www.w3.org/2000/svg";
        internal const string SvgPrefix = "svg";
        internal const string XLinkNamespace = "http://www.w3.org/1999/xlink";
        internal const string XLinkPrefix = "xlink";
        internal const string XmlNamespace = "http://www.w3.org/XML/1998/namespace";
        internal const string XmlPrefix = "xml";
    }
}
