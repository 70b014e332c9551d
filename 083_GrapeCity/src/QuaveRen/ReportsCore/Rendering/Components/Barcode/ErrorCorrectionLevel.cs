/*
 * PDF417 error correction levels Level0 through Level8, valued 0 to 8; IBarcodeReportItem returns
 * one as Pdf417ErrorCorrectionLevel.
 */
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode
{
    [DoNotObfuscateType]
    public enum ErrorCorrectionLevel
    {
        Level0 = 0,
        Level1,
        Level2,
        Level3,
        Level4,
        Level5,
        Level6,
        Level7,
        Level8,
    }
}
