/*
 * Mirrors the Windows RGBQUAD palette entry as four bytes in blue, green, red, reserved order.
 * Sequential layout with Pack = 1 keeps the fields adjacent, matching native memory.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet.Imaging.NativeStructs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RGBQUAD
    {
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;
    }
}
