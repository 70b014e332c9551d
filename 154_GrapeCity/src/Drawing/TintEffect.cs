/*
 * Tint settings: an amount and a hue, both integers.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.Drawing{
    [StructLayout(LayoutKind.Auto)]
    struct TintEffect
    {
        public int Amount;
        public int Hue;
    }
}
