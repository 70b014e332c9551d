/*
 * Central table of barcode property keys for the report designer. Each option is named by a
 * "dd:"-prefixed string, grouped under per-symbology prefixes such as "dd:QRCodeOptions." or
 * "dd:Pdf417Options.", and most keys sit next to a compile-time default of the matching type. Four
 * defaults cannot be constants, so static properties at the end of the class resolve them lazily.
 * The three quiet-zone lengths come from a DesignerCultureService obtained through GlobalServices,
 * and the code page is parsed from a resource string. Each is cached in a static field once a
 * usable value is found, so later reads skip the service or resource lookup.
 */
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.BarCodes.QRCode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode
{
    /// <summary>
    /// Static, so it holds no per-instance state. The only mutable state is the four cache fields,
    /// which the getters below treat as unresolved while a Length reports IsUndefined or the
    /// encoding holds zero or less.
    /// </summary>
    internal static class BarcodeConstants
    {
        // dd:NWRatio - float
        internal const string NWRatioPropertyName = "dd:NWRatio";
        /// <summary>
        /// The ratio default is a float zero, stored under a flat top-level key rather than a
        /// nested options prefix.
        /// </summary>
        internal const float NWRatioDefault = 0f;

        // dd:QuietZone - Len
        internal const string QuietZoneLeftPropertyName = "dd:QuietZone.Left";
        internal const string QuietZoneRightPropertyName = "dd:QuietZone.Right";
        internal const string QuietZoneTopPropertyName = "dd:QuietZone.Top";
        internal const string QuietZoneBottomPropertyName = "dd:QuietZone.Bottom";
        /// <summary>
        /// Backing caches for QuietZoneDefault, QuietZoneTopDefault and QuietZoneBottomDefault.
        /// Each stays at its default value until its getter first runs, and once it holds a defined
        /// Length the culture service is not queried again.
        /// </summary>
        private static Length _quietZoneDefault;
        private static Length _quietZoneTopDefault;
        private static Length _quietZoneBottomDefault;

        // dd:NarrowBarWidth - int
        internal const string NarrowBarWidthPropertyName = "dd:NarrowBarWidth";

        // dd:BarHeight - int
        internal const string BarHeightPropertyName = "dd:BarHeight";
        /// <summary>
        /// Supplement keys share the nested "dd:SupplementOptions." prefix. Of them, only the
        /// caption location key further down has a default constant in this class.
        /// </summary>
        internal const string SupplementSpacingPropertyName = "dd:SupplementOptions.SupplementSpacing";

        // dd:DataMatrixOptions.Ecc000_140SymbolSize - enum
        internal const string DataMatrixEcc000_140SymbolSizePropertyName = "dd:DataMatrixOptions.Ecc000_140SymbolSize";
        /// <summary>
        /// Both DataMatrix symbol sizes and the ECC200 encoding mode default to Auto, while EccMode
        /// below defaults to Ecc200.
        /// </summary>
        internal const DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSizeDefault = DataMatrixEcc000_140SymbolSize.Auto;

        // dd:DataMatrixOptions.Ecc200EncodingMode - enum
        internal const string DataMatrixEcc200EncodingModePropertyName = "dd:DataMatrixOptions.Ecc200EncodingMode";
        internal const DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingModeDefault = DataMatrixEcc200EncodingMode.Auto;

        // dd:DataMatrixOptions.Ecc200SymbolSize - enum
        internal const string DataMatrixEcc200SymbolSizePropertyName = "dd:DataMatrixOptions.Ecc200SymbolSize";
        internal const DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSizeDefault = DataMatrixEcc200SymbolSize.Auto;

        // dd:DataMatrixOptions.EccMode - enum
        internal const string DataMatrixEccModePropertyName = "dd:DataMatrixOptions.EccMode";
        internal const DataMatrixEccMode DataMatrixEccModeDefault = DataMatrixEccMode.Ecc200;

        // dd:DataMatrixOptions.FileIdentifier - byte
        internal const string DataMatrixFileIdentifierPropertyName = "dd:DataMatrixOptions.FileIdentifier";
        /// <summary>
        /// Typed as byte, so this default and any value compared with it lie in the range 0 to 255.
        /// </summary>
        internal const byte DataMatrixFileIdentifierDefault = 0;

        // dd:DataMatrixOptions.StructureNumber - int
        internal const string DataMatrixStructureNumberPropertyName = "dd:DataMatrixOptions.StructureNumber";
        internal const int DataMatrixStructureNumberDefault = 0;

        // dd:DataMatrixOptions.StructuredAppend - bool
        internal const string DataMatrixStructuredAppendPropertyName = "dd:DataMatrixOptions.StructuredAppend";
        internal const bool DataMatrixStructuredAppendDefault = false;

        // dd:DataMatrixOptions.Encoding - int
        internal const string DataMatrixEncodingPropertyName = "dd:DataMatrixOptions.Encoding";
        /// <summary>
        /// This key and the Value and SupplementValue keys below are declared without a matching
        /// default constant, like the DataMatrix encoding key above.
        /// </summary>
        internal const string SupplementBarHeightPropertyName = "dd:SupplementOptions.SupplementBarHeight";
        internal const string InvalidBarcodeTextPropertyName = "dd:InvalidBarcodeText";
        internal const string InvalidBarcodeTextDefault = "";
        internal const string ValuePropertyName = "dd:Value";
        internal const string SupplementValuePropertyName = "dd:SupplementOptions.SupplementValue";

        // dd:ComputeChecksum - bool
        internal const string CheckSumPropertyName = "dd:ComputeChecksum";
        /// <summary>
        /// Checksum computation and CaptionGrouping are the only boolean defaults here set to true;
        /// every other boolean default is false.
        /// </summary>
        internal const bool CheckSumDefault = true;

        // dd:QRCodeOptions.Connection - bool
        internal const string QRCodeConnectionPropertyName = "dd:QRCodeOptions.Connection";
        internal const bool QRCodeConnectionDefault = false;

        // dd:Code49Options.Grouping - bool
        internal const string Code49GroupingPropertyName = "dd:Code49Options.Grouping";
        internal const bool Code49GroupingDefault = false;

        // dd:RssExpandedStacked.RowCount - int
        internal const string RssExpandedStackedRowCountPropertyName = "dd:RssExpandedStacked.RowCount";
        /// <summary>
        /// The stacked row count defaults to 2, whereas most integer defaults in this class are 0.
        /// </summary>
        internal const int RssExpandedStackedRowCountDefault = 2;

        // dd:Resolution - int
        internal const string Ean128Fnc1DpiPropertyName = "dd:Resolution";
        internal const int Ean128Fnc1DpiDefault = 96;

        // dd: Columns - int
        internal const string ColumnsPropertyName = "dd:Pdf417Options.Columns";
        /// <summary>
        /// Columns, Rows, Type and ErrorCorrectionLevel all live under the "dd:Pdf417Options."
        /// prefix. Columns and Rows share the default -1, as does the QRCode version, unlike the
        /// zero used by most integer defaults.
        /// </summary>
        internal const int ColumnsDefault = -1;

        // dd: Rows - int
        internal const string RowsPropertyName = "dd:Pdf417Options.Rows";
        internal const int RowsDefault = -1;
        internal const string Pdf417TypePropertyName = "dd:Pdf417Options.Type";
        internal const Pdf417Type Pdf417TypeDefault = Pdf417Type.Normal;

        // dd:Ean128Fnc1Options.ModuleSize - int
        internal const string Ean128Fnc1ModuleSizePropertyName = "dd:Ean128Fnc1Options.ModuleSize";
        internal const int Ean128Fnc1ModuleSizeDefault = 0;

        // dd:Ean128Fnc1Options.BarAdjust - int
        internal const string Ean128Fnc1BarAdjustPropertyName = "dd:Ean128Fnc1Options.BarAdjust";
        internal const int Ean128Fnc1BarAdjustDefault = 0;

        // dd:Code49Options.GroupNumber - int
        internal const string Code49GroupNumberPropertyName = "dd:Code49Options.GroupNumber";
        internal const int Code49GroupNumberDefault = 0;

        // dd:QRCodeOptions.ConnectionNumber - int
        internal const string QRCodeConnectionNumberPropertyName = "dd:QRCodeOptions.ConnectionNumber";
        internal const int QRCodeConnectionNumberDefault = 0;

        // dd:QRCodeOptions.Version - int
        internal const string QRCodeVersionPropertyName = "dd:QRCodeOptions.Version";
        /// <summary>
        /// The QRCode encoding key that follows has no default constant next to it.
        /// </summary>
        internal const int QRCodeVersionDefault = -1;

        // dd:QRCodeOptions.Encoding - int
        internal const string QRCodeEncodingPropertyName = "dd:QRCodeOptions.Encoding";

        // Falls back to CP932 (Japanese Shift-JIS),
        // initial value is a placeholder because it will be taken from resources on first use.
        //
        internal static int _barCodeEncodingDefault = 0;

        // dd:CaptionGrouping - bool
        internal const string CaptionGroupingPropertyName = "dd:CaptionGrouping";
        internal const bool CaptionGroupingDefault = true;

        // dd:CaptionLocation - enum
        internal const string CaptionLocationPropertyName = "dd:CaptionLocation";
        internal const BarCodeCaptionPosition CaptionLocationDefault = BarCodeCaptionPosition.Top;

        // dd:Symbology - enum
        internal const string SymbologyPropertyName = "dd:Symbology";
        internal const BarCodeStyle SymbologyDefault = BarCodeStyle.Auto;

        // dd:Rotation - enum
        internal const string RotationPropertyName = "dd:Rotation";
        internal const Rotation RotationDefault = Rotation.Rotate0;

        //dd:SupplementOptions.SupplementCaptionLocation
        internal const string SupplementOptionsCaptionLocationPropertyName = "dd:SupplementOptions.SupplementCaptionLocation";
        /// <summary>
        /// Supplement captions default to Bottom, while the main caption location above defaults to
        /// Top.
        /// </summary>
        internal const BarCodeCaptionPosition SupplementCaptionLocationDefault = BarCodeCaptionPosition.Bottom;

        /// <summary>
        /// PDF417 error correction level, nested under the same prefix as Columns and Rows, with
        /// Level0 as its default.
        /// </summary>
        internal const string ErrorCorrectionLevelPropertyName = "dd:Pdf417Options.ErrorCorrectionLevel";
        internal const ErrorCorrectionLevel ErrorCorrectionLevelDefault = ErrorCorrectionLevel.Level0;

        /// <summary>
        /// Flat top-level key whose default is Auto.
        /// </summary>
        internal const string DataElementStylePropertyName = "dd:DataElementStyle";
        internal const DataElementStyle DataElementStyleDefault = DataElementStyle.Auto;

        // dd:QRCodeOptions.ErrorLevel - enum
        internal const string QRCodeErrorLevelPropertyName = "dd:QRCodeOptions.ErrorLevel";
        /// <summary>
        /// QRCode defaults are error level L, mask Auto and Model2.
        /// </summary>
        internal const ErrorLevel QRCodeErrorLevelDefault = ErrorLevel.L;

        // dd:QRCodeOptions.Mask - enum
        internal const string QRCodeMaskPropertyName = "dd:QRCodeOptions.Mask";
        internal const Mask QRCodeMaskDefault = Mask.Auto;

        // dd:QRCodeOptions.Model - enum
        internal const string QRCodeModelPropertyName = "dd:QRCodeOptions.Model";
        internal const Model QRCodeModelDefault = Model.Model2;

        // dd:MicroQRCodeOptions.ErrorLevel - enum
        internal const string MicroQRCodeErrorLevelPropertyName = "dd:MicroQRCodeOptions.ErrorLevel";
        internal const MicroQRErrorLevel MicroQRCodeErrorLevelDefault = MicroQRErrorLevel.L;

        //dd:MicroQRCodeOption.Mask - enum
        internal const string MicroQRCodeMaskPropertyName = "dd:MicroQRCodeOptions.Mask";
        /// <summary>
        /// The MicroQR mask and version keys use the same "dd:MicroQRCodeOptions." prefix as the
        /// error level key above, and both default to Auto.
        /// </summary>
        internal const MicroQRMask MicroQRCodeMaskDefault = MicroQRMask.Auto;

        //dd:MicroQRCodeOption.Version - enum
        internal const string MicroQRCodeVersionPropertyName = "dd:MicroQRCodeOptions.Version";
        internal const MicroQRVersion MicroQRCodeVersionDefault = MicroQRVersion.Auto;

        //dd:MicroQRCodeOption.Encoding - int
        internal const string MicroQRCodeEncodingPropertyName = "dd:MicroQRCodeOptions.Encoding";

        // dd:MicroPDF417Options.CompactionMode - enum
        internal const string MicroPDF417CompactionModePropertyName = "dd:MicroPDF417Options.CompactionMode";
        internal const SymbolCompactionMode MicroPDF417CompactionModeDefault = SymbolCompactionMode.Auto;

        // dd:MicroPDF417Options.Version - enum
        internal const string MicroPDF417VersionPropertyName = "dd:MicroPDF417Options.Version";
        /// <summary>
        /// MicroPDF417 defaults to ColumnPriorAuto for its version, and its segment index, segment
        /// count and file ID below all default to 0.
        /// </summary>
        internal const SymbolVersion MicroPDF417VersionDefault = SymbolVersion.ColumnPriorAuto;

        // dd:MicroPDF417Options.SegmentIndex - int
        internal const string MicroPDF417SegmentIndexPropertyName = "dd:MicroPDF417Options.SegmentIndex";
        internal const int MicroPDF417SegmentIndexDefault = 0;

        // dd:MicroPDF417Options.SegmentCount - int
        internal const string MicroPDF417SegmentCountPropertyName = "dd:MicroPDF417Options.SegmentCount";
        internal const int MicroPDF417SegmentCountDefault = 0;

        // dd:MicroPDF417Options.FileID - int
        internal const string MicroPDF417FileIDPropertyName = "dd:MicroPDF417Options.FileID";
        internal const int MicroPDF417FileIDDefault = 0;

        // dd:GS1CompositeOptions.Type - enum
        internal const string GS1CompositeTypePropertyName = "dd:GS1CompositeOptions.Type";
        internal const CompositeType GS1CompositeTypeDefault = CompositeType.None;

        // dd:GS1CompositeOptions.Value - string
        internal const string GS1CompositeValuePropertyName = "dd:GS1CompositeOptions.Value";
        internal const string GS1CompositeValueDefault = "";

        // dd:MaxiCodeOptions.Mode - enum
        internal const string MaxiCodeModePropertyName = "dd:MaxiCodeOptions.Mode";
        internal const MaxiCodeMode MaxiCodeModeDefault = MaxiCodeMode.Mode4;

        // dd:AztecOptions.ErrorCorrection - int
        internal const string AztecErrorCorrectionPropertyName = "dd:AztecOptions.ErrorCorrection";
        /// <summary>
        /// The Layers and Encoding keys share the "dd:AztecOptions." prefix with ErrorCorrection.
        /// The defaults follow all three keys, and only ErrorCorrection (33) and Layers (0) have
        /// one.
        /// </summary>
        internal const string AztecLayersPropertyName = "dd:AztecOptions.Layers";
        internal const string AztecEncodingPropertyName = "dd:AztecOptions.Encoding";
        internal const int AztecErrorCorrectionDefault = 33;
        internal const int AztecLayersDefault = 0;

        internal static Length QuietZoneDefault
        {
            get
            {
                // The test uses IsUndefined rather than null, so the field's initial value must
                // report IsUndefined for the first read to reach the service. If the service
                // itself returns an undefined Length, nothing sticks and every read asks the
                // service again.
                if (_quietZoneDefault.IsUndefined)
                {
                    // DesignerCultureService must be registered in GlobalServices before the first
                    // read. If GetService returns nothing or another type, the as-cast yields null
                    // and the property access throws NullReferenceException.
                    _quietZoneDefault = (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService).BarcodeQuietZoneDefault;
                }
                return _quietZoneDefault;
            }
        }

        internal static Length QuietZoneTopDefault
        {
            get
            {
                if (_quietZoneTopDefault.IsUndefined)
                {
                    // Same lazy lookup and same registration precondition as QuietZoneDefault,
                    // reading the service's top quiet-zone value.
                    _quietZoneTopDefault = (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService).BarcodeQuietZoneTopDefault;
                }
                return _quietZoneTopDefault;
            }
        }

        internal static Length QuietZoneBottomDefault
        {
            get
            {
                if (_quietZoneBottomDefault.IsUndefined)
                {
                    // Same lazy lookup as above, reading the service's bottom quiet-zone value.
                    _quietZoneBottomDefault = (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService).BarcodeQuietZoneBottomDefault;
                }
                return _quietZoneBottomDefault;
            }
        }

        internal static int BarCodeEncodingDefault
        {
            get
            {
                // Any value of zero or less counts as unresolved. A parsed value of zero or less
                // is still stored and returned, but because it fails this test again, the resource
                // is re-parsed on every read.
                if (_barCodeEncodingDefault <= 0)
                {
                    int enc;
                    try
                    {
                        // int.Parse throws on a null, empty, non-numeric or out-of-range resource
                        // string. For example, "1252" yields 1252, which is cached, while "abc"
                        // raises FormatException and leads to 932.
                        enc = int.Parse(CommonResources.DefaultBarcodeCodePage);
                    }
                    catch
                    {
                        // The bare catch takes every exception from the lookup or parse, so any
                        // unusable resource value ends up at this fallback.
                        enc = 932;
                    }
                    // Caching here means later reads return the stored code page without touching
                    // the resource again, as long as it is positive.
                    _barCodeEncodingDefault = enc;
                }

                return _barCodeEncodingDefault;
            }
        }
    }
}
