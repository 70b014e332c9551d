/*
 * PDF417 variant: Normal is zero, Simple is one.
 */
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode
{
    [DoNotObfuscateType]
    internal enum Pdf417Type
    {
        Normal = 0,
        Simple,
    }
}
