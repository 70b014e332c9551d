/*
 * QR code model: Model1 is 1 and Model2 is 2.
 */
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode
{
    [DoNotObfuscateType]
    internal enum Model
    {
        Model1 = 0x001,
        Model2 = 0x002,

    }
}
