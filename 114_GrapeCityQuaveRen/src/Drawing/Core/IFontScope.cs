/*
 * Exposes a font fallback scope and a WithEudc flag for implementers to supply.
 */
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Drawing.Core
{
    internal interface IFontScope
    {
        FontFallbackScope FontFallbackScope { get; }
        bool WithEudc { get; }
    }
}
