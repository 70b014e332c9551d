/*
 * Brightness and contrast adjustments kept together as two integer amounts.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.Drawing{
    [StructLayout(LayoutKind.Auto)]
    struct LuminanceEffect
    {
        public int Brightness;
        public int Contrast;
    }
}
