/*
 * Blur settings: an integer radius and whether bounds may grow.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.Drawing{
    [StructLayout(LayoutKind.Auto)]
    struct BlurEffect
    {
        public int Radius;
        public bool GrowBounds;
    }
}
