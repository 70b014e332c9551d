/*
 * Declares the read-only contract a barcode renderer reads from a report item: position and size,
 * quiet zones, bar dimensions, raw and formatted values, and the options for each symbology
 * family. It also holds the small enums that contract uses. The aliases below bind BarCodeStyle
 * and Rotation to the section report model, and ErrorCorrectionLevel and Mask to the core
 * rendering types, so those names mean these types wherever they appear below.
 */
using System.ComponentModel;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.PageReportModel;
using BarCodeStyle = GrapeCity.QuaveRen.SectionReportModel.BarCodeStyle;
using Rotation = GrapeCity.QuaveRen.SectionReportModel.Rotation;
using ErrorCorrectionLevel = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.ErrorCorrectionLevel;
using Mask = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.Mask;

namespace GrapeCity.QuaveRen.Rendering.Components.Barcode
{
  public interface IBarcodeReportItem
  {
    Length Left { get; }

    Length Top { get; }

    Length Width { get; }

    Length Height { get; }

    Length QuietZoneLeft { get; }

    Length QuietZoneRight { get; }

    Length QuietZoneTop { get; }

    Length QuietZoneBottom { get; }

    Length NarrowBarWidth { get; }

    Length BarHeight { get; }

    Length SupplementBarHeight { get; }

    Length SupplementSpacing { get; }

    /// <summary>
    /// A unitless float ratio, the only geometric setting here not given as a Length.
    /// </summary>
    float NWRatio { get; }

    /// <summary>
    /// The raw value is paired with its formatted text below; the supplement and GS1 composite
    /// values follow the same pairing.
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

    BarCodes.DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSize { get; }

    BarCodes.DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingMode { get; }

    BarCodes.DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSize { get; }

    BarCodes.DataMatrixEccMode DataMatrixEccMode { get; }

    byte DataMatrixFileIdentifier { get; }

    int DataMatrixStructureNumber { get; }

    bool DataMatrixStructuredAppend { get; }

    /// <summary>
    /// Both Encoding properties take System.Text encodings, and DataMatrix and QR each carry their
    /// own.
    /// </summary>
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

    /// <summary>
    /// Typed as the aliased section-model BarCodeStyle, not the Symbology enum declared below.
    /// </summary>
    BarCodeStyle Symbology { get; }

    Rotation Rotation { get; }

    BarCodeCaptionPosition SupplementCaptionLocation { get; }

    Pdf417Type Pdf417OptionsType { get; }

    ErrorCorrectionLevel Pdf417ErrorCorrectionLevel { get; }

    IStyle StyleEvaluator { get; }

    StringAlignmentEx CaptionAlignment { get; }

    FontInfo FontInfo { get; }

    BarCodes.QRCodeErrorLevel QRCodeErrorLevel { get; }

    /// <summary>
    /// Uses the Model enum below, whose members are 1 and 2, so a default(Model) of 0 names no
    /// member.
    /// </summary>
    Model QRCodeModel { get; }

    Mask QRCodeMask { get; }

    BarCodes.MicroPDF417SymbolCompactionMode MicroPDF417CompactionMode { get; }

    BarCodes.MicroPDF417SymbolVersion MicroPDF417Version { get; }

    int MicroPDF417SegmentIndex { get; }

    int MicroPDF417SegmentCount { get; }

    int MicroPDF417FileID { get; }

    BarCodes.GS1CompositeType GS1CompositeType { get; }

    object GS1CompositeValue { get; }

    string FormattedGS1CompositeValue { get; }

    BarCodes.MicroQRCodeErrorLevel MicroQrErrorLevel { get; }

    BarCodes.MicroQRCodeMask MicroQrMask { get; }

    BarCodes.MicroQRVersion MicroQrVersion { get; }

    /// <summary>
    /// A plain int, unlike the enum-typed Micro QR options around it.
    /// </summary>
    int MicroQrEncoding { get; }

    BarCodes.MaxiCodeMode MaxiCodeMode { get; }
  }

  public enum Model
  {
    Model1 = 1,
    Model2 = 2
  }

  public enum Pdf417Type
  {
    Normal,
    Simple
  }

  /// <summary>
  /// Hidden from editor member lists but still public. Values start at 1 and jump from 39 to 64, so
  /// code must convert by these explicit numbers and never by member position. The values 0 and 40
  /// to 63 name no member.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum Symbology
  {
    Ansi39 = 1,
    Ansi39x = 2,
    Code2of5 = 3,
    Code2of5Interleaved = 4,
    Matrix2of5 = 5,
    Code39 = 6,
    Code39Extended = 7,
    Code128A = 8,
    Code128B = 9,
    Code128C = 10,
    Code128Auto = 11,
    Code93 = 12,
    Code93Extended = 13,
    MsiPlessey = 14,
    Postnet = 15,
    Codabar = 16,
    Ean8 = 17,
    Ean13 = 18,
    UpcA = 19,
    UpcE = 20,
    UPC_E1 = 21,
    RoyalMail4Scc = 22,
    UccEan128 = 23,
    QRCode = 24,
    Code49 = 25,
    JapanesePostal = 26,
    PDF417 = 27,
    Ean128Fnc1 = 28,
    RSS14 = 29,
    RSS14Truncated = 30,
    RSS14Stacked = 31,
    RSS14StackedOmnidirectional = 32,
    RSSExpanded = 33,
    RSSExpandedStacked = 34,
    RSSLimited = 35,
    DataMatrix = 36,
    MicroPDF417 = 37,
    MicroQRCode = 38,
    MaxiCode = 39,
    IntelligentMail = 64,
    ITF14 = 65,
    Code11 = 66,
    SSCC18 = 67,
    Telepen = 68,
    Pharmacode = 69,
    PZN = 70,
    HIBCCode128 = 71,
    HIBCCode39 = 72,
    ISBN = 73,
    ISSN = 74,
    ISMN = 75,
    IATA2of5 = 76,
    BC412 = 77,
    Plessey = 78,
    IntelligentMailPackage = 79
  }
}
