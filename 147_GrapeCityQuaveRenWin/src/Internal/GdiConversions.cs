/*
 * Converts fonts and dash styles between the document model's drawing types and System.Drawing,
 * copying the six font properties one-to-one in each direction.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.ExceptionServices;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal static class GdiConversions
    {
        public static Font ToGdi(this Document.Drawing.Font font) => new Font(
            font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);

        public static Document.Drawing.Font  ToSection(this Font font) => new Document.Drawing.Font(
            font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);

        /// <summary>
        /// The cast works by numeric value, so each member must match the
        /// System.Drawing.Drawing2D.DashStyle member with the same number.
        /// </summary>
        public static DashStyle ToGdi(this Document.Drawing.Drawing2D.DashStyle dashStyle)
        {
            return (DashStyle)dashStyle;
        }
    }
}
