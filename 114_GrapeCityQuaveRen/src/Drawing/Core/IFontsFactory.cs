/*
 * Maps a FontInfo to a FontCollection; implementers decide how fonts are resolved.
 */
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Drawing.Core
{
    public interface IFontsFactory
    {
        FontCollection GetFonts(FontInfo fontInfo);
    }
}
