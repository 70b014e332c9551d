/*
 * Converts a content element's padding into the text renderer's padding type by passing its Left,
 * Top, Right and Bottom values, in that order, to the constructor.
 */
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;
using GrapeCity.QuaveRen.Document.Section.Content;
using RTextPadding = GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text.RText.PaddingEx;
using ElementPadding = GrapeCity.QuaveRen.Document.Section.Content.PaddingEx;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Document
{
    public static class PaddingExtension
    {
        public static RTextPadding ToGdiPadding(this ElementPadding padding)
        {
            return new RTextPadding(padding.Left, padding.Top, padding.Right, padding.Bottom);
        }
    }
}
