/*
 * QR code mask choice: Auto is -1, and each MaskNNN name gives its value in binary, so Mask101 is
 * 5.
 */
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode
{
    [DoNotObfuscateType]
    public enum Mask
    {
        Auto = -1,
        Mask000 = 0x000,
        Mask001 = 0x001,
        Mask010 = 0x002,
        Mask011 = 0x003,
        Mask100 = 0x004,
        Mask101 = 0x005,
        Mask110 = 0x006,
        Mask111 = 0x007
    }
}
