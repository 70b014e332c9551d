/*
 * Maps a text alignment to an HTML align value, swapping left and right when the text runs right
 * to left.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Export.Html.Section.Rendering
{
    static class RenderingUtils
    {
        /// <summary>
        /// For example, Right with rightToLeft set returns "left". Any alignment not listed in the
        /// switch returns the empty string.
        /// </summary>
        public static string SetAlignment(TextAlignment textAlignment, bool rightToLeft)
        {
            string align = "";

            switch (textAlignment)
            {
                case TextAlignment.Center:
                    align = "center";
                    break;

                case TextAlignment.Justify:
                    align = "justify";
                    break;

                case TextAlignment.Right:
                    align = rightToLeft ? "left" : "right";
                    break;

                case TextAlignment.Left:
                    align = rightToLeft ? "right" : "left";
                    break;
            }

            return align;
        }
    }
}
