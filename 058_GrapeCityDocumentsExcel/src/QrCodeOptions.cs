/*
 * Adds QR-code settings to the base barcode options. The correction level is written as an enum
 * name. MaskPattern goes through AutoValueConverter, so -1 is written as "auto" and any string
 * read back becomes -1.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GrapeCity.Documents.Excel
{
    internal class QrCodeOptions : BarcodeOptions2
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public ErrorCorrectionLevel CorrectionLevel { get; set; }
        public int Columns { get; set; }
        public int Rows { get; set; }
        [JsonConverter(typeof(AutoValueConverter))]
        public int MaskPattern { get; set; }
        public bool Compact { get; set; }
        public int Scale { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
    }
}
