/*
 * Read-only view of a barcode report item that a barcode renderer draws from. It gives the item's
 * position and size, quiet zones, bar sizing, and the raw and formatted values for the main
 * symbol, the supplement and a GS1 composite. The rest are options for particular symbologies,
 * grouped by prefix: DataMatrix, PDF417 and MicroPDF417, QR and Micro QR, EAN-128 FNC1, Code 49,
 * RSS Expanded Stacked and MaxiCode. Each member is a getter only, so the renderer cannot change
 * the item through this interface.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Options;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Drawing;
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode
{
    internal interface IBarcodeReportItem
    {
        /// <summary>
        /// Position and outer size of the item, as Length values.
        /// </summary>
        Length Left { get; }
        Length Top { get; }
        Length Width { get; }
        Length Height { get; }
        /// <summary>
        /// Blank margins kept around the symbol on each side.
        /// </summary>
        Length QuietZoneLeft { get; }
        Length QuietZoneRight { get; }
        Length QuietZoneTop { get; }
        Length QuietZoneBottom { get; }
        Length NarrowBarWidth { get; }
        Length BarHeight { get; }
        Length SupplementBarHeight { get; }
        Length SupplementSpacing { get; }
        float NWRatio { get; }
        /// <summary>
        /// Each value comes with a preformatted string, so the renderer can take either the raw
        /// object or its text; InvalidBarcodeText is a separate string.
        /// </summary>
        object Value { get; }
        string FormattedValue { get; }
        object SupplementValue { get; }
        string FormattedSupplementValue { get; }
        string InvalidBarcodeText { get; }
        bool CheckSum { get; }
        bool Code49Grouping { get; }
        bool QRCodeConnection { get; }
        int RssExpandedStackedRowCount { get; }
        DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSize { get; }
        DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingMode { get; }
        DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSize { get; }
        DataMatrixEccMode DataMatrixEccMode { get; }
        byte DataMatrixFileIdentifier { get; }
        int DataMatrixStructureNumber { get; }
        bool DataMatrixStructuredAppend { get; }
        Encoding DataMatrixEncoding { get; }
        int Ean128Fnc1Dpi { get; }
        int Pdf417OptionsColumns { get; }
        int Pdf417OptionsRows { get; }
        int QRCodeConnectionNumber { get; }
        int QRCodeVersion { get; }
        Encoding QRCodeEncoding { get; }
        int Ean128Fnc1ModuleSize { get; }
        int Ean128Fnc1BarAdjust { get; }
        int Code49GroupNumber { get; }
        bool CaptionGrouping { get; }
        BarCodeCaptionPosition CaptionLocation { get; }
        BarCodeStyle Symbology { get; }
        Rotation Rotation { get; }
        BarCodeCaptionPosition SupplementCaptionLocation { get; }
        Pdf417Type Pdf417OptionsType { get; }
        /// <summary>
        /// Uses the ErrorCorrectionLevel enum, so the values range from Level0 to Level8.
        /// </summary>
        ErrorCorrectionLevel Pdf417ErrorCorrectionLevel { get; }
        IStyle StyleEvaluator { get; }
        StringAlignment CaptionAlignment { get; }
        IFontInfo FontDescriptor { get; }
        QRCodeErrorLevel QRCodeErrorLevel { get; }
        /// <summary>
        /// Model accepts Model1 or Model2; Mask accepts Auto, which is -1, or a fixed mask from 0
        /// to 7.
        /// </summary>
        Model QRCodeModel { get; }
        Mask QRCodeMask { get; }
        MicroPDF417SymbolCompactionMode MicroPDF417CompactionMode { get; }
        MicroPDF417SymbolVersion MicroPDF417Version { get; }
        int MicroPDF417SegmentIndex { get; }
        int MicroPDF417SegmentCount { get; }
        int MicroPDF417FileID { get; }
        GS1CompositeType GS1CompositeType { get; }       
        object GS1CompositeValue { get; }
        string FormattedGS1CompositeValue { get; }    
        MicroQRCodeErrorLevel MicroQrErrorLevel { get; }
        MicroQRCodeMask MicroQrMask { get; }
        MicroQRVersion MicroQrVersion { get; }
        int MicroQrEncoding { get; }
        MaxiCodeMode MaxiCodeMode { get; }
    }
}
