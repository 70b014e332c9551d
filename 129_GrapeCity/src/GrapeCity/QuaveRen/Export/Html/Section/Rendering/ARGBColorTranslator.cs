/*
 * Adds a color to the next HTML element, either as a CSS style property formatted by ToHtml or as
 * a plain attribute formatted by ToRgbString.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Html.Section.Rendering
{
    internal static class ARGBColorTranslator
    {
        static public void WriteColor(
                    HtmlTextWriter writer,
                    HtmlTextWriterStyle style,
                    Color color)
        {
            writer.AddStyleAttribute(style, color.ToHtml());
        }

        static public void WriteColor(
                    HtmlTextWriter writer,
                    HtmlTextWriterAttribute attribute,
                    Color color)
        {
            writer.AddAttribute(attribute, color.ToRgbString(), true);
        }
    }
}
