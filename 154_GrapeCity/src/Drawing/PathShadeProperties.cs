/*
 * Path shading: the fill-to rectangle and the kind of path shade.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.Drawing{
    [StructLayout(LayoutKind.Auto)]
    struct PathShadeProperties
    {
        internal Rectangle _fillToRect;
        internal PathShadeType _path;
    }
}
