/*
 * Supplies a single FontCollection with no arguments, for implementers to provide.
 */
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Drawing.Core
{
    public interface IGlobalFontsProvider
    {
        FontCollection GetFonts();
    }
}
