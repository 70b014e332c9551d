/*
 * Reads a barcode report item's settings from the custom properties of its definition and renders
 * the barcode, reporting any failure as error text. The constructor resolves the localization
 * service, and Initialize must run next to capture the custom property collection that every
 * settings getter reads. Each getter reads that collection again on every access, converting the
 * stored value to a length, number, boolean, enum or encoding with a default for that property.
 * Value-like settings are evaluated as expressions. Render scales the bounds, passes this object
 * and the formatted value to RenderImpl, and sends both the fit-failure callback and any thrown
 * exception to the caller's renderError delegate.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;
using BarCodeStyle = GrapeCity.QuaveRen.SectionReportModel.BarCodeStyle;
using Rotation = GrapeCity.QuaveRen.SectionReportModel.Rotation;
using ErrorCorrectionLevel = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.ErrorCorrectionLevel;
using Mask = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.Mask;
using CustomData = GrapeCity.QuaveRen.Extensibility.Rendering.CustomData;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using ILocalizedTextService = GrapeCity.QuaveRen.Extensibility.Rendering.ILocalizedTextService;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Expressions;
using static GrapeCity.QuaveRen.Rendering.Components.Barcode.BarcodeUtils;

namespace GrapeCity.QuaveRen.Rendering.Components.Barcode
{
    /// <summary>
    /// Acts as both the item renderer, through its base class, and the settings object for drawing:
    /// Render passes this instance itself to RenderImpl alongside the formatted value.
    /// </summary>
    internal sealed class Barcode : GrapeCity.QuaveRen.Core.Rendering.Charts.ReportItemRendererBase, IBarcodeReportItem, ICustomReportItem
    {
        /// <summary>
        /// Stays null until IReportItem.Initialize runs, so no getter below that reads custom
        /// properties can be used before initialization.
        /// </summary>
        private CustomPropertyDefinitionCollection _customProperties;
        /// <summary>
        /// Backing field for the lazily resolved TextLayoutService property.
        /// </summary>
        private ITextLayoutService _textLayoutService;
        /// <summary>
        /// May be null; InvalidBarcodeText guards its use with a null-conditional call.
        /// </summary>
        private ILocalizedTextService _localizationSvc;

        public Barcode(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
            // A direct cast, so a null service result is stored as null, while a service of
            // another type would throw here.
            _localizationSvc = (ILocalizedTextService)program.RenderingContext.GetService(typeof(ILocalizedTextService));
        }

        internal string ErrorText { get; set; }

        /// <summary>
        /// Base initialization runs first so ReportItemDefinition is available before the custom
        /// properties are read from it.
        /// </summary>
        void IReportItem.Initialize(IDataScope dataContext, IPropertyBag properties)
        {
            Initialize(dataContext, properties);
            // The definition is expected to be a CustomReportItem, since its CustomProperties
            // collection is the source of every barcode setting.
            var item = ReportItemDefinition as CustomReportItem;
            _customProperties = item.CustomProperties;
        }

        #region IBarcodeReportItem implementation

        /// <summary>
        /// Exposes the base class's Style under the interface's name, so formatting, caption
        /// alignment and fonts all read the same style.
        /// </summary>
        public IStyle StyleEvaluator => Style;

        private ITextLayoutService TextLayoutService
        {
            get
            {
                // Because only a null field triggers a lookup, a missing or mistyped service is
                // looked up again on every access instead of being cached as absent.
                if (_textLayoutService == null)
                    _textLayoutService = RenderingContext.GetService(typeof(ITextLayoutService)) as ITextLayoutService;
                return _textLayoutService;
            }
        }

        /// <summary>
        /// Gets a <see cref="string"/> value representing the formatted value of the barcode.
        /// </summary>
        public string FormattedValue
        {
            // Formats through the text layout service when it also implements IFormattingService,
            // else falls back to ToString. A null Format result also falls back, and that fallback
            // evaluates Value a second time because Value is not cached. With no service and a
            // null Value, the result is null.
            get { return (TextLayoutService as IFormattingService)?.Format(Value, StyleEvaluator) ?? Value?.ToString(); }
        }

        /// <summary>
        /// Gets a <see cref="String"/> value representing the formatted value of the supplement.
        /// </summary>
        public string FormattedSupplementValue
        {
            // Same format-or-ToString chain as FormattedValue, applied to the supplement
            // expression, which is likewise evaluated again in the fallback.
            get { return (TextLayoutService as IFormattingService)?.Format(SupplementValue, StyleEvaluator) ?? SupplementValue?.ToString(); }
        }

        public StringAlignmentEx CaptionAlignment
        {
            // Derived from the style's horizontal alignment on every read rather than from a
            // custom property.
            get { return BarcodeUtils.GetHorizontalAlignment(StyleEvaluator); }
        }

        public FontInfo FontInfo
        {
            // Builds a new FontInfo on each access, converting the style's font size to points and
            // taking family, style, weight and decoration directly from the style.
            get { return new FontInfo(StyleEvaluator.FontFamily, StyleEvaluator.FontSize.ToPoints(), StyleEvaluator.FontStyle, StyleEvaluator.FontWeight, StyleEvaluator.TextDecoration); }
        }

        /// <summary>
        /// Gets the NWRatio.
        /// </summary>
        public float NWRatio
        {
            // Read as a float with a shared constant as its default.
            get { return GetCustomPropertyAsFloat("dd:NWRatio", BarcodeUtils.BarcodeConstants.NWRatioDefault, _customProperties); }
        }

        /// <summary>
        /// Gets the SupplementSpacing.
        /// </summary>
        public Length SupplementSpacing
        {
            // Length.Empty is the default here, as for NarrowBarWidth, BarHeight and
            // SupplementBarHeight, whereas each quiet-zone side gets a constant default.
            get { return BarcodeUtils.GetCustomPropertyAsLength("dd:SupplementOptions.SupplementSpacing", Length.Empty, _customProperties); }
        }

        /// <summary>
        /// Gets the QuietZoneLeft.
        /// </summary>
        public Length QuietZoneLeft
        {
            // Left and right quiet zones share one default constant, while top and bottom each use
            // their own.
            get { return BarcodeUtils.GetCustomPropertyAsLength("dd:QuietZone.Left", BarcodeUtils.BarcodeConstants.QuietZoneDefault, _customProperties); }
        }

        /// <summary>
        /// Gets the QuietZoneRight.
        /// </summary>
        public Length QuietZoneRight
        {
            get { return BarcodeUtils.GetCustomPropertyAsLength("dd:QuietZone.Right", BarcodeUtils.BarcodeConstants.QuietZoneDefault, _customProperties); }
        }

        /// <summary>
        /// Gets the QuietZoneTop.
        /// </summary>
        public Length QuietZoneTop
        {
            get { return BarcodeUtils.GetCustomPropertyAsLength("dd:QuietZone.Top", BarcodeUtils.BarcodeConstants.QuietZoneTopDefault, _customProperties); }
        }

        /// <summary>
        /// Gets the QuietZoneBottom.
        /// </summary>
        public Length QuietZoneBottom
        {
            get { return BarcodeUtils.GetCustomPropertyAsLength("dd:QuietZone.Bottom", BarcodeUtils.BarcodeConstants.QuietZoneBottomDefault, _customProperties); }
        }

        /// <summary>
        /// Gets the NarrowBarWidth.
        /// </summary>
        public Length NarrowBarWidth
        {
            get { return BarcodeUtils.GetCustomPropertyAsLength("dd:NarrowBarWidth", Length.Empty, _customProperties); }
        }

        /// <summary>
        /// Gets the BarHeight
        /// </summary>
        public Length BarHeight
        {
            get { return BarcodeUtils.GetCustomPropertyAsLength("dd:BarHeight", Length.Empty, _customProperties); }
        }

        public Length SupplementBarHeight
        {
            get { return BarcodeUtils.GetCustomPropertyAsLength("dd:SupplementOptions.SupplementBarHeight", Length.Empty, _customProperties); }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public object Value
        {
            // The stored value is an expression, evaluated by ExpressionEvaluator on every read,
            // with an empty-string expression as the default.
            get { return EvaluateCustomPropertyAsObject("dd:Value", ExpressionInfo.EmptyString); }
        }

        /// <summary>
        /// Gets the SupplementValue
        /// </summary>
        public object SupplementValue
        {
            get { return EvaluateCustomPropertyAsObject("dd:SupplementOptions.SupplementValue", ExpressionInfo.EmptyString); }
        }

        /// <summary>
        /// Gets the InvalidBarcodeText
        /// </summary>
        public string InvalidBarcodeText
        {
            // The default text comes from the localized resource key when the localization service
            // exists and returns non-null text, otherwise from the constant. The result is still
            // an expression, so an item-level override can be data-driven.
            get { return EvaluateCustomPropertyAsString("dd:InvalidBarcodeText", ExpressionInfo.FromString(_localizationSvc?.GetLocalizedText("BarCodeErrorInvalidData") ?? BarcodeUtils.BarcodeConstants.InvalidBarcodeTextDefault)); }
        }

        private object EvaluateCustomPropertyAsObject(string propertyName, ExpressionInfo defaultValue)
        {
            // Looks up the named property as an expression, with the supplied expression as the
            // default, and hands it to the evaluator without any type conversion.
            var expression = BarcodeUtils.GetCustomPropertyAsExpression(propertyName, defaultValue, _customProperties);

            return ExpressionEvaluator.Evaluate(expression);
        }

        private string EvaluateCustomPropertyAsString(string propertyName, ExpressionInfo defaultValue)
        {
            var expression = BarcodeUtils.GetCustomPropertyAsExpression(propertyName, defaultValue, _customProperties);

            // Evaluated as a string with string.Empty as the fallback argument, unlike
            // EvaluateCustomPropertyAsObject, which returns the raw result.
            return ExpressionEvaluator.Evaluate<string>(expression, string.Empty);
        }

        /// <summary>
        /// Gets the CaptionGrouping
        /// </summary>
        public bool CaptionGrouping
        {
            // CaptionGrouping and CheckSum are the only boolean settings here whose default is
            // true; the checksum one reads the "dd:ComputeChecksum" key.
            get { return BarcodeUtils.GetCustomPropertyAsBoolean("dd:CaptionGrouping", true, _customProperties); }
        }

        /// <summary>
        /// Gets the CheckSum
        /// </summary>
        public bool CheckSum
        {
            get { return BarcodeUtils.GetCustomPropertyAsBoolean("dd:ComputeChecksum", true, _customProperties); }
        }

        /// <summary>
        /// Gets the Code49Grouping value
        /// </summary>
        public bool Code49Grouping
        {
            // Defaults to false, as do QRCodeConnection and DataMatrixStructuredAppend.
            get { return BarcodeUtils.GetCustomPropertyAsBoolean("dd:Code49Options.Grouping", false, _customProperties); }
        }

        /// <summary>
        /// Gets the QRCodeConnection value
        /// </summary>
        public bool QRCodeConnection
        {
            get { return BarcodeUtils.GetCustomPropertyAsBoolean("dd:QRCodeOptions.Connection", false, _customProperties); }
        }

        /// <summary>
        /// Gets the RssExpandedStackedRowCount value
        /// </summary>
        public int RssExpandedStackedRowCount
        {
            get
            {
                // The row count for stacked expanded symbols defaults to 2 when read.
                return BarcodeUtils.GetCustomPropertyAsInteger("dd:RssExpandedStacked.RowCount",
                    2, _customProperties);
            }
        }

        /// <summary>
        /// Gets the Ean128Fnc1Dpi value
        /// </summary>
        public int Ean128Fnc1Dpi
        {
            get
            {
                // Reads the general "dd:Resolution" key, not a key under the Ean128Fnc1 options,
                // with 96 as the default.
                return BarcodeUtils.GetCustomPropertyAsInteger("dd:Resolution",
                    96, _customProperties);
            }
        }

        /// <summary>
        /// Gets the Pdf417OptionsColumns value
        /// </summary>
        public int Pdf417OptionsColumns
        {
            get
            {
                // Rows, columns and QR version pass -1 as the default, while the other integer
                // options below pass 0.
                return BarcodeUtils.GetCustomPropertyAsInteger("dd:Pdf417Options.Columns", -1, _customProperties);
            }
        }

        /// <summary>
        /// Gets the Pdf417OptionsRows value
        /// </summary>
        public int Pdf417OptionsRows
        {
            get
            {
                return BarcodeUtils.GetCustomPropertyAsInteger("dd:Pdf417Options.Rows", -1, _customProperties);
            }
        }

        /// <summary>
        /// Gets the QRCodeConnectionNumber value
        /// </summary>
        public int QRCodeConnectionNumber
        {
            get
            {
                return BarcodeUtils.GetCustomPropertyAsInteger("dd:QRCodeOptions.ConnectionNumber",
                    0, _customProperties);
            }
        }

        /// <summary>
        /// Gets the QRCodeVersion value
        /// </summary>
        public int QRCodeVersion
        {
            get
            {
                return BarcodeUtils.GetCustomPropertyAsInteger("dd:QRCodeOptions.Version",
                    -1, _customProperties);
            }
        }

        /// <summary>
        /// Gets the Ean128Fnc1ModuleSize value
        /// </summary>
        public int Ean128Fnc1ModuleSize
        {
            get
            {
                return BarcodeUtils.GetCustomPropertyAsInteger("dd:Ean128Fnc1Options.ModuleSize",
                    0, _customProperties);
            }
        }

        /// <summary>
        /// Gets the Ean128Fnc1BarAdjust value
        /// </summary>
        public int Ean128Fnc1BarAdjust
        {
            get
            {
                return BarcodeUtils.GetCustomPropertyAsInteger("dd:Ean128Fnc1Options.BarAdjust",
                    0, _customProperties);
            }
        }

        /// <summary>
        /// Gets the Code49GroupNumber value
        /// </summary>
        public int Code49GroupNumber
        {
            get
            {
                return BarcodeUtils.GetCustomPropertyAsInteger("dd:Code49Options.GroupNumber",
                    0, _customProperties);
            }
        }

        /// <summary>
        /// Gets the CaptionLocation value
        /// </summary>
        public BarCodeCaptionPosition CaptionLocation
        {
            // The caption position defaults to None, while the supplement caption defaults to
            // Above.
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:CaptionLocation", BarCodeCaptionPosition.None, _customProperties); }

        }

        /// <summary>
        /// Gets the Symbology value
        /// </summary>
        public BarCodeStyle Symbology
        {
            get
            {
                // Empty or missing text skips parsing entirely and falls through to Ansi39.
                string symbologyString = GetCustomPropertyAsString("dd:Symbology", _customProperties);

                if (!string.IsNullOrEmpty(symbologyString))
                {
                    try
                    {
                        // A case-insensitive name match against the Symbology enum is checked
                        // first. Such a name is parsed as Symbology and then cast numerically to
                        // BarCodeStyle, so the result is whatever BarCodeStyle has at that
                        // underlying value, not a lookup by name.
                        if (Enum.GetNames(typeof(Symbology)).Any(n => n.Equals(symbologyString, StringComparison.OrdinalIgnoreCase)))
                            return (BarCodeStyle)(Symbology)Enum.Parse(typeof(Symbology), symbologyString, true);

                        // Names not found in Symbology are parsed directly as BarCodeStyle.
                        // Enum.Parse also accepts a numeric string, so a string of digits reaches
                        // this line and yields that underlying value.
                        return (BarCodeStyle)Enum.Parse(typeof(BarCodeStyle), symbologyString, true);
                    }
                    catch (ArgumentException)
                    {
                        // An unknown name makes Enum.Parse throw ArgumentException, which is
                        // traced; control then reaches the Ansi39 default.
                        Trace.TraceError("Unable to convert value to type of Symbology.");
                    }
                }

                return BarCodeStyle.Ansi39;
            }
        }

        /// <summary>
        /// Gets the Rotation value
        /// </summary>
        public Rotation Rotation
        {
            get
            {
                // Parse-or-default pattern: empty text or an unknown name yields Rotation.None,
                // and the failure is written to the trace.
                var rotationString = GetCustomPropertyAsString("dd:Rotation", _customProperties);

                if (!string.IsNullOrEmpty(rotationString))
                {
                    try
                    {
                        // The parse is case-insensitive, so any casing of a member name is
                        // accepted.
                        return (Rotation)Enum.Parse(typeof(Rotation), rotationString, true);
                    }
                    catch (ArgumentException)
                    {
                        Trace.TraceError("Unable to convert value to type of Rotation.");
                    }
                }

                return Rotation.None;
            }
        }

        /// <summary>
        /// Gets the SupplementCaptionLocation value
        /// </summary>
        public BarCodeCaptionPosition SupplementCaptionLocation
        {
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:SupplementOptions.SupplementCaptionLocation", BarCodeCaptionPosition.Above, _customProperties); }

        }

        /// <summary>
        /// Gets the Pdf417OptionsType value
        /// </summary>
        public Pdf417Type Pdf417OptionsType
        {
            get
            {
                // Same parse-or-default pattern as Rotation, falling back to Pdf417Type.Normal.
                var pdf417OptionsTypeString = GetCustomPropertyAsString("dd:Pdf417Options.Type", _customProperties);
                if (!string.IsNullOrEmpty(pdf417OptionsTypeString))
                {
                    try
                    {
                        return (Pdf417Type)Enum.Parse(typeof(Pdf417Type), pdf417OptionsTypeString, true);
                    }
                    catch (ArgumentException)
                    {
                        Trace.TraceError("Unable to convert value to type of Pdf417Type.");
                    }
                }
                return Pdf417Type.Normal;
            }
        }

        /// <summary>
        /// Gets the Pdf417ErrorCorrectionLevel value
        /// </summary>
        public ErrorCorrectionLevel Pdf417ErrorCorrectionLevel
        {
            get
            {
                // Falls back to Level0 when the text is empty or not a member name of
                // ErrorCorrectionLevel.
                var pdf417ErrorCorrectionLevelString = GetCustomPropertyAsString("dd:Pdf417Options.ErrorCorrectionLevel", _customProperties);
                if (!string.IsNullOrEmpty(pdf417ErrorCorrectionLevelString))
                {
                    try
                    {
                        return (ErrorCorrectionLevel)Enum.Parse(typeof(ErrorCorrectionLevel), pdf417ErrorCorrectionLevelString, true);
                    }
                    catch (ArgumentException)
                    {
                        Trace.TraceError("Unable to convert value to type of ErrorCorrectionLevel.");
                    }
                }
                return ErrorCorrectionLevel.Level0;
            }
        }

        /// <summary>
        /// Gets the QRCodeErrorLevel value
        /// </summary>
        public QRCodeErrorLevel QRCodeErrorLevel
        {
            get
            {
                // Falls back to error level L when the text is missing or cannot be parsed.
                var QRCodeErrorLevelString = GetCustomPropertyAsString("dd:QRCodeOptions.ErrorLevel", _customProperties);
                if (!string.IsNullOrEmpty(QRCodeErrorLevelString))
                {
                    try
                    {
                        return (QRCodeErrorLevel)Enum.Parse(typeof(QRCodeErrorLevel), QRCodeErrorLevelString, true);
                    }
                    catch (ArgumentException)
                    {
                        Trace.TraceError("Unable to convert value to type of ErrorLevel.");
                    }
                }
                return QRCodeErrorLevel.L;
            }
        }

        /// <summary>
        /// Gets the QRCodeModel value
        /// </summary>
        public Model QRCodeModel
        {
            get
            {
                // Falls back to Model2 when the text is missing or cannot be parsed.
                var QRCodeModelString = GetCustomPropertyAsString("dd:QRCodeOptions.Model", _customProperties);
                if (!string.IsNullOrEmpty(QRCodeModelString))
                {
                    try
                    {
                        return (Model)Enum.Parse(typeof(Model), QRCodeModelString, true);
                    }
                    catch (ArgumentException)
                    {
                        Trace.TraceError("Unable to convert value to type of Model.");
                    }
                }
                return Model.Model2;
            }
        }

        /// <summary>
        /// Gets the QRCodeMask value
        /// </summary>
        public Mask QRCodeMask
        {
            get
            {
                // Falls back to Mask.Auto; the Mask type is the one aliased from the core barcode
                // namespace at the top of the file.
                var QRCodeMaskString = GetCustomPropertyAsString("dd:QRCodeOptions.Mask", _customProperties);
                if (!string.IsNullOrEmpty(QRCodeMaskString))
                {
                    try
                    {
                        return (Mask)Enum.Parse(typeof(Mask), QRCodeMaskString, true);
                    }
                    catch (ArgumentException)
                    {
                        Trace.TraceError("Unable to convert value to type of Mask.");
                    }
                }
                return Mask.Auto;
            }
        }

        /// <summary>
        /// Gets the Direction value
        /// </summary>
        public int Direction
        {
            // Exposes the numeric underlying value of Rotation, so it follows the same
            // parse-or-None rule, and None maps to its own underlying value.
            get { return (int)Rotation; }
        }

        /// <summary>
        /// Gets the QRCodeEncoding value
        /// </summary>
        public Encoding QRCodeEncoding
        {
            get
            {
                // Passing the default encoding's CodePage as the integer default means an absent
                // property yields that same encoding through GetEncoding.
                int encodingInt = GetCustomPropertyAsInteger("dd:QRCodeOptions.Encoding", BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault.CodePage, _customProperties);
                try
                {
                    // A negative number, for example -1, makes GetEncoding throw
                    // ArgumentOutOfRangeException, a subclass of ArgumentException, which the
                    // catch turns into the default encoding.
                    return Encoding.GetEncoding(encodingInt);
                }
                catch (ArgumentException)
                {
                    Trace.TraceError("The value is not a valid CodePage.");
                }
                return BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault;
            }
        }

        /// <summary>
        /// Gets the DataMatrixEncoding value
        /// </summary>
        public Encoding DataMatrixEncoding
        {
            get
            {
                // Same code-page-to-Encoding conversion as QRCodeEncoding, reading the
                // "dd:DataMatrixCodeOptions.Encoding" key.
                int encodingInt = GetCustomPropertyAsInteger("dd:DataMatrixCodeOptions.Encoding", BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault.CodePage, _customProperties);
                try
                {
                    return Encoding.GetEncoding(encodingInt);
                }
                catch (ArgumentException)
                {
                    Trace.TraceError("The value is not a valid CodePage.");
                }
                return BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault;
            }
        }

        /// <summary>
        /// Gets the DataMatrixEcc000_140SymbolSize value
        /// </summary>
        public DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSize
        {
            // The DataMatrix enum settings pass Auto, SquareAuto or ECC200 as their defaults to
            // the enum helper.
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:DataMatrixOptions.Ecc000_140SymbolSize", DataMatrixEcc000_140SymbolSize.Auto, _customProperties); }
        }

        /// <summary>
        /// Gets the DataMatrixEcc200EncodingMode value
        /// </summary>
        public DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingMode
        {
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:DataMatrixOptions.Ecc200EncodingMode", DataMatrixEcc200EncodingMode.Auto, _customProperties); }
        }

        /// <summary>
        /// Gets the DataMatrixEcc200SymbolSize value
        /// </summary>
        public DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSize
        {
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:DataMatrixOptions.Ecc200SymbolSize", DataMatrixEcc200SymbolSize.SquareAuto, _customProperties); }
        }

        /// <summary>
        /// Gets the DataMatrixEccMode value
        /// </summary>
        public DataMatrixEccMode DataMatrixEccMode
        {
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:DataMatrixOptions.EccMode", DataMatrixEccMode.ECC200, _customProperties); }
        }

        /// <summary>
        /// Gets the DataMatrixStructureNumber value
        /// </summary>
        public int DataMatrixStructureNumber
        {
            // DataMatrix structured-append number and file identifier both default to 0, the
            // identifier read as a byte.
            get { return BarcodeUtils.GetCustomPropertyAsInteger("dd:DataMatrixOptions.StructureNumber", 0, _customProperties); }
        }

        /// <summary>
        /// Gets the DataMatrixFileIdentifier value
        /// </summary>
        public byte DataMatrixFileIdentifier
        {
            get { return BarcodeUtils.GetCustomPropertyAsByte("dd:DataMatrixOptions.FileIdentifier", 0, _customProperties); }
        }

        /// <summary>
        /// Gets the DataMatrixStructuredAppend value
        /// </summary>
        public bool DataMatrixStructuredAppend
        {
            get { return BarcodeUtils.GetCustomPropertyAsBoolean("dd:DataMatrixOptions.StructuredAppend", false, _customProperties); }
        }

        /// <summary>
        /// The barcode supplies no data-region custom data to the custom item contract.
        /// </summary>
        CustomData ICustomReportItem.CustomData => null;

        /// <summary>
        /// Convert.ToString turns a null Value into an empty string, so the data element value is
        /// never null; Value is evaluated anew here as well.
        /// </summary>
        string ICustomReportItem.DataElementValue => Convert.ToString(Value);

        /// <summary>
        /// Gets the MicroPDF417CompactionMode value
        /// </summary>
        public MicroPDF417SymbolCompactionMode MicroPDF417CompactionMode
        {
            // MicroPDF417 compaction and version default to Auto and ColumnPriorAuto, and its
            // segment index, count and file ID default to 0.
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:MicroPDF417Options.CompactionMode", MicroPDF417SymbolCompactionMode.Auto, _customProperties); }
        }

        /// <summary>
        /// Gets the MicroPDF417Version value
        /// </summary>
        public MicroPDF417SymbolVersion MicroPDF417Version
        {
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:MicroPDF417Options.Version", MicroPDF417SymbolVersion.ColumnPriorAuto, _customProperties); }
        }

        /// <summary>
        /// Gets the MicroPDF417SegmentIndex value
        /// </summary>
        public int MicroPDF417SegmentIndex
        {
            get { return BarcodeUtils.GetCustomPropertyAsInteger("dd:MicroPDF417Options.SegmentIndex", 0, _customProperties); }
        }

        /// <summary>
        /// Gets the MicroPDF417SegmentCount value
        /// </summary>
        public int MicroPDF417SegmentCount
        {
            get { return BarcodeUtils.GetCustomPropertyAsInteger("dd:MicroPDF417Options.SegmentCount", 0, _customProperties); }
        }

        /// <summary>
        /// Gets the MicroPDF417FileID value
        /// </summary>
        public int MicroPDF417FileID
        {
            get { return BarcodeUtils.GetCustomPropertyAsInteger("dd:MicroPDF417Options.FileID", 0, _customProperties); }
        }

        /// <summary>
        /// Gets the GS1CompositeType value
        /// </summary>
        public GS1CompositeType GS1CompositeType
        {
            // The composite type defaults to None, and its value is evaluated through the same
            // expression path as Value.
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:GS1CompositeOptions.Type", GS1CompositeType.None, _customProperties); }
        }

        /// <summary>
        /// Gets the GS1CompositeValue
        /// </summary>
        public object GS1CompositeValue
        {
            get { return EvaluateCustomPropertyAsObject("dd:GS1CompositeOptions.Value", ExpressionInfo.EmptyString); }
        }

        /// <summary>
        /// Gets a <see cref="String"/> value representing the formatted value of the GS1 composite.
        /// </summary>
        public string FormattedGS1CompositeValue
        {
            // Same format-or-ToString chain as FormattedValue, so GS1CompositeValue may be
            // evaluated twice when formatting returns null.
            get { return (TextLayoutService as IFormattingService)?.Format(GS1CompositeValue, StyleEvaluator) ?? GS1CompositeValue?.ToString(); }
        }

        /// <summary>
        /// Gets the MicroQrErrorLevel value
        /// </summary>
        public MicroQRCodeErrorLevel MicroQrErrorLevel
        {
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:MicroQRCodeOptions.ErrorLevel", MicroQRCodeErrorLevel.L, _customProperties); }
        }

        /// <summary>
        /// Gets the MicroQrMask value
        /// </summary>
        public MicroQRCodeMask MicroQrMask
        {
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:MicroQRCodeOptions.Mask", MicroQRCodeMask.Auto, _customProperties); }
        }

        /// <summary>
        /// Gets the MicroQrVersion value
        /// </summary>
        public MicroQRVersion MicroQrVersion
        {
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:MicroQRCodeOptions.Version", MicroQRVersion.Auto, _customProperties); }
        }

        /// <summary>
        /// Gets the MicroQrEncoding value
        /// </summary>
        public int MicroQrEncoding
        {
            // Unlike the QR and DataMatrix encoding properties, this returns the raw code page
            // number without converting it or checking that it is valid.
            get { return BarcodeUtils.GetCustomPropertyAsInteger("dd:MicroQRCodeOptions.Encoding", BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault.CodePage, _customProperties); }
        }

        /// <summary>
        /// Gets the MaxiCodeMode value
        /// </summary>
        public MaxiCodeMode MaxiCodeMode
        {
            // The mode is read through the enum helper with Mode4 as the default.
            get { return BarcodeUtils.GetCustomPropertyAsEnum("dd:MaxiCodeOptions.Mode", MaxiCodeMode.Mode4, _customProperties); }
        }

        #endregion

        public void Render(Func<RectangleF, IDrawingDevice> createDevice, RectangleF bounds, Action<string, Color, Color, Extensibility.Rendering.Components.IStyle> renderError)
        {
            // Multiplies every coordinate of the incoming bounds by 1440 before drawing; bounds of
            // (0.5, 1, 2, 0.75) become (720, 1440, 2880, 1080).
            var rectf = new RectangleF(bounds.X * 1440, bounds.Y * 1440, bounds.Width * 1440, bounds.Height * 1440);

            try
            {
                // The lambda reports the resource fit-error message through renderError with white
                // and black colors and the current style. RenderImpl receives this object as the
                // settings source together with the formatted value.
                RenderImpl(createDevice, () => renderError(GrapeCity.QuaveRen.Rendering.Properties.Resources.ErrBarcodeFit, Color.White, Color.Black, Style), this, rectf, FormattedValue, null);
            }
            catch (Exception ex)
            {
                // Every exception is caught, so a bad value, expression or setting ends rendering
                // here instead of propagating to the caller.
                Trace.TraceError("Unable to render barcode.  " + ex?.ToString());
                // After logging, the evaluated invalid-barcode text is drawn through the same
                // error delegate and colors as the fit failure.
                renderError(InvalidBarcodeText, Color.White, Color.Black, Style);
            }
        }

    }
}
