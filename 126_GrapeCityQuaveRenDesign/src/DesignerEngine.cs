/*
 * Chooses between two designer engines; EditorBrowsable(Never) hides it from IntelliSense.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal enum DesignerEngine
    {
        Ar,
        Ddr
    }
}
