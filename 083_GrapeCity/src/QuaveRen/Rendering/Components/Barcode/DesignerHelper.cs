/*
 * Draws a design-time preview of a barcode report item onto a GDI+ Graphics and reports barcode
 * errors as text instead of throwing. DesignerHelper holds the item definition and an expression
 * evaluator. Render wraps the helper in the private DesignTimeBarcode adapter, which turns the
 * item's "dd:" custom properties, style and bounds into the typed settings that
 * BarcodeImageRenderer reads, and then draws with no layout area. Only constant expressions are
 * evaluated; other expressions yield null or an empty string, and an empty main value is replaced
 * by sample data for the chosen symbology. Enum and code-page settings that cannot be parsed are
 * traced and replaced by fixed defaults.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Options;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Helper;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Barcode
{
    /// <summary>
    /// DesignerHelper
    /// </summary>
    public sealed class DesignerHelper
    {
        /// <summary>
        /// Definition whose CustomProperties, Style, Left, Top, Width and Height supply the
        /// settings DesignTimeBarcode exposes; the constructor guarantees it is not null.
        /// </summary>
        private readonly CustomReportItem _barcode;
        /// <summary>
        /// Evaluator shared by Evaluate, EvaluateAsString and the DesignStyle built for the
        /// adapter; the constructor stores it as given.
        /// </summary>
        private readonly IExpressionEvaluatorService _expressionContext;

        /// <summary>
        /// DesignerHelper
        /// </summary>
        public DesignerHelper(CustomReportItem reportItemDefinition, IExpressionEvaluatorService expressionContext)
        {
            // Checked up front because nearly every adapter property dereferences the definition,
            // so a null would otherwise surface later as a less clear failure during rendering.
            if (reportItemDefinition == null)
                throw new ArgumentNullException(nameof(reportItemDefinition), "DesignerHelper: reportItemDefinition is not specified");
            _barcode = reportItemDefinition;
            _expressionContext = expressionContext;
        }

        /// <summary>
        /// Render
        /// </summary>
        public void Render(System.Drawing.Graphics graphics, System.Drawing.SizeF barcodeImageSize, out string errorMessage)
        {
            // Unlike a barcode error, a null graphics is a caller error and is thrown rather than
            // reported through errorMessage.
            if (graphics == null)
                throw new ArgumentNullException(nameof(graphics), "DesignerHelper: graphics is null");

            // An empty message means the preview drew without a BarCodeException; it is set before
            // rendering so a successful call leaves no stale text.
            errorMessage = string.Empty;

            // The requested image size is handed to the renderer unchanged; this method does no
            // scaling of its own beyond the page settings below.
            var renderer = new BarcodeImageRenderer(barcodeImageSize);

            // The adapter has no cache apart from its style and text layout service, so most of
            // its properties re-read the custom property collection on each access during this
            // render.
            var barcodeItem = new DesignTimeBarcode(this);

            // Saving first lets the finally block hand the caller back its original page unit,
            // scale and transform, even when rendering throws.
            var state = graphics.Save();
            try
            {
                // Together with the Point unit this makes one page unit equal 0.05 pt, i.e. 1/20
                // of a point; at 72 points per inch that is 1440 units per inch, so a coordinate
                // of 1440 lands one inch from the origin.
                graphics.PageScale = .05f;
                graphics.PageUnit = GraphicsUnit.Point;
                // Graphics.Clear fills the whole clip region, so whatever the caller had drawn
                // there before is replaced by a white background for the preview.
                graphics.Clear(Color.White);

                // in Designtime we do not have layout manager; the element rendering takes place outside from layout area
                renderer.Render((ILayoutArea)null, graphics, barcodeItem, true);
            }
            catch (BarCodeException e)
            {
                // Only BarCodeException is turned into a message; any other exception still
                // propagates, after the finally block has restored the graphics state.
                errorMessage = e.Message;
            }
            finally
            {
                graphics.Restore(state);
            }
        }

        /// <summary>
        /// Returns the evaluator's result only for a constant expression; a null expression is
        /// traced and gives null, and a non-constant one also gives null without touching the
        /// evaluator. Value relies on that null to fall back to sample data.
        /// </summary>
        internal object Evaluate(ExpressionInfo exInfo)
        {
            if (exInfo == null)
            {
                DiagContext.Data.TraceVerbose("ReportItem.EvaluateAsString: An empty expression information.");
                return null;
            }
            return exInfo.IsConstant
                ? _expressionContext.Evaluate(exInfo)
                : null;
        }

        /// <summary>
        /// Same rules as Evaluate, but the fallbacks are an empty string and the result is
        /// converted with the current culture, so a constant 1234.5 under a German culture becomes
        /// "1234,5".
        /// </summary>
        internal string EvaluateAsString(ExpressionInfo exInfo)
        {
            if (exInfo == null)
            {
                DiagContext.Data.TraceVerbose("ReportItem.EvaluateAsString: An empty expression information.");
                return string.Empty;
            }
            return exInfo.IsConstant //if value is an expression, then it can not be calculate in designtime
                ? Convert.ToString(_expressionContext.Evaluate(exInfo), CultureInfo.CurrentCulture)
                : string.Empty;
        }

        /// <summary>
        /// Adapter that satisfies IBarcodeReportItem for design time by mapping each barcode
        /// setting to a "dd:" custom property with a fallback default when the property is absent
        /// or unusable.
        /// </summary>
        private sealed class DesignTimeBarcode : IBarcodeReportItem
        {
            private readonly DesignerHelper _helper;
            /// <summary>
            /// Captured once in the constructor; property getters read settings from this
            /// collection rather than from the definition each time.
            /// </summary>
            private readonly CustomPropertyDefinitionCollection _customProperties;
            /// <summary>
            /// Wraps the definition's style with the evaluator; StyleEvaluator returns this same
            /// instance on each access.
            /// </summary>
            private readonly IStyle _style;
            /// <summary>
            /// Used as an IFormattingService to turn Value, SupplementValue and GS1CompositeValue
            /// into the text shown in captions.
            /// </summary>
            private readonly ITextLayoutService _textLayoutService;

            /// <summary>
            /// _style has to be assigned before the text layout service is created, because the
            /// service is built from _style.Language.
            /// </summary>
            public DesignTimeBarcode(DesignerHelper helper)
            {
                _helper = helper;
                _customProperties = _helper._barcode.CustomProperties;
                _style = new DesignStyle(_helper._barcode.Style, _helper._expressionContext);
                _textLayoutService = new TextLayoutService(_style.Language);
            }

            /// <summary>
            /// Formats Value rather than the raw property, so when dd:Value is empty the caption
            /// shows the formatted sample data.
            /// </summary>
            public string FormattedValue => ((IFormattingService)_textLayoutService).Format(Value, StyleEvaluator);

            public string FormattedSupplementValue => ((IFormattingService)_textLayoutService).Format(SupplementValue, StyleEvaluator);

            /// <summary>
            /// Caption alignment is derived from the item's style, not from a custom property.
            /// </summary>
            public StringAlignment CaptionAlignment => BarcodeUtils.GetHorizontalAlignment(StyleEvaluator);

            /// <summary>
            /// A new descriptor is built on each access from the style's family, size converted to
            /// points, style, weight and decoration.
            /// </summary>
            public IFontInfo FontDescriptor => new FontDescriptor(null, StyleEvaluator.FontFamily,
                StyleEvaluator.FontSize.ToPoints(), StyleEvaluator.FontStyle, StyleEvaluator.FontWeight,
                StyleEvaluator.TextDecoration);

            public float NWRatio => BarcodeUtils.GetCustomPropertyAsFloat("dd:NWRatio",
                BarcodeUtils.BarcodeConstants.NWRatioDefault, _customProperties);

            /// <summary>
            /// Reads a numeric code page, defaulting to the default encoding's own code page.
            /// Encoding.GetEncoding rejects an out-of-range or unknown code page with
            /// ArgumentException or a subclass of it; that is traced and the default encoding is
            /// returned instead.
            /// </summary>
            public Encoding QRCodeEncoding
            {
                get
                {
                    var cp = BarcodeUtils.GetCustomPropertyAsInteger("dd:QRCodeOptions.Encoding",
                        BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault.CodePage, _customProperties);
                    try
                    {
                        return Encoding.GetEncoding(cp);
                    }
                    catch (ArgumentException)
                    {
                        DiagContext.Data.TraceError("The value is not a valid CodePage.");
                    }

                    return BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault;
                }
            }

            /// <summary>
            /// When the property is absent this returns Length.Empty rather than a measured length.
            /// </summary>
            public Length SupplementSpacing => BarcodeUtils.GetCustomPropertyAsLength(
                "dd:SupplementOptions.SupplementSpacing", Length.Empty, _customProperties);

            /// <summary>
            /// Position and size come straight from the definition, not from custom properties.
            /// </summary>
            public Length Left => _helper._barcode.Left;

            public Length Top => _helper._barcode.Top;

            public Length Width => _helper._barcode.Width;

            public Length Height => _helper._barcode.Height;

            /// <summary>
            /// Left and right quiet zones share one default, while top and bottom each have their
            /// own.
            /// </summary>
            public Length QuietZoneLeft => BarcodeUtils.GetCustomPropertyAsLength("dd:QuietZone.Left",
                BarcodeUtils.BarcodeConstants.QuietZoneDefault, _customProperties);

            public Length QuietZoneRight => BarcodeUtils.GetCustomPropertyAsLength("dd:QuietZone.Right",
                BarcodeUtils.BarcodeConstants.QuietZoneDefault, _customProperties);

            public Length QuietZoneTop => BarcodeUtils.GetCustomPropertyAsLength("dd:QuietZone.Top",
                BarcodeUtils.BarcodeConstants.QuietZoneTopDefault, _customProperties);

            public Length QuietZoneBottom => BarcodeUtils.GetCustomPropertyAsLength("dd:QuietZone.Bottom",
                BarcodeUtils.BarcodeConstants.QuietZoneBottomDefault, _customProperties);

            /// <summary>
            /// Bar width and heights default to Length.Empty when the property is absent.
            /// </summary>
            public Length NarrowBarWidth => BarcodeUtils.GetCustomPropertyAsLength("dd:NarrowBarWidth",
                Length.Empty, _customProperties);

            public Length BarHeight => BarcodeUtils.GetCustomPropertyAsLength("dd:BarHeight",
                Length.Empty, _customProperties);

            public Length SupplementBarHeight => BarcodeUtils.GetCustomPropertyAsLength(
                "dd:SupplementOptions.SupplementBarHeight", Length.Empty, _customProperties);

            /// <summary>
            /// A null or zero-length result is replaced by sample data for the current Symbology.
            /// Because Evaluate returns null for non-constant expressions, a bound value such as a
            /// field reference also previews as sample data, while a string of spaces is kept as
            /// given.
            /// </summary>
            public object Value
            {
                get
                {
                    var val = EvaluateCustomPropertyAsObject("dd:Value", ExpressionInfo.EmptyString);
                    if (val == null || val is string && ((string)val).Length == 0)
                        return BarcodeUtils.GetSampleBarcodeData(Symbology);
                    return val;
                }
            }

            /// <summary>
            /// Unlike Value, no sample data is substituted, so a missing or non-constant supplement
            /// stays empty or null.
            /// </summary>
            public object SupplementValue => EvaluateCustomPropertyAsObject("dd:SupplementOptions.SupplementValue",
                ExpressionInfo.EmptyString);

            /// <summary>
            /// The default text applies only when the property is absent; a non-constant expression
            /// evaluates to an empty string instead of the default.
            /// </summary>
            public string InvalidBarcodeText => EvaluateCustomPropertyAsString("dd:InvalidBarcodeText",
                ExpressionInfo.FromString(BarcodeUtils.BarcodeConstants.InvalidBarcodeTextDefault));

            /// <summary>
            /// Looks up the property as an expression, falling back to defaultValue, then evaluates
            /// it with the helper's constant-only rule.
            /// </summary>
            private object EvaluateCustomPropertyAsObject(string propertyName, ExpressionInfo defaultValue)
            {
                var customPropertyValue = BarcodeUtils.GetCustomPropertyAsExpression(propertyName, defaultValue, _customProperties);
                return _helper.Evaluate(customPropertyValue);
            }

            /// <summary>
            /// String counterpart of EvaluateCustomPropertyAsObject, producing an empty string
            /// instead of null for unevaluable input.
            /// </summary>
            private string EvaluateCustomPropertyAsString(string propertyName, ExpressionInfo defaultValue)
            {
                var customPropertyValue = BarcodeUtils.GetCustomPropertyAsExpression(propertyName, defaultValue, _customProperties);
                return _helper.EvaluateAsString(customPropertyValue);
            }

            /// <summary>
            /// Caption grouping and checksum computation are on unless the properties say
            /// otherwise.
            /// </summary>
            public bool CaptionGrouping => BarcodeUtils.GetCustomPropertyAsBoolean("dd:CaptionGrouping", true, _customProperties);

            public bool CheckSum => BarcodeUtils.GetCustomPropertyAsBoolean("dd:ComputeChecksum", true, _customProperties);

            public bool Code49Grouping => BarcodeUtils.GetCustomPropertyAsBoolean("dd:Code49Options.Grouping",
                false, _customProperties);

            public bool QRCodeConnection => BarcodeUtils.GetCustomPropertyAsBoolean("dd:QRCodeOptions.Connection",
                false, _customProperties);

            /// <summary>
            /// Stacked expanded rows default to 2 when no row count is stored.
            /// </summary>
            public int RssExpandedStackedRowCount => BarcodeUtils.GetCustomPropertyAsInteger("dd:RssExpandedStacked.RowCount",
                2, _customProperties);

            /// <summary>
            /// The resolution for this setting is read from the general "dd:Resolution" key,
            /// defaulting to 96.
            /// </summary>
            public int Ean128Fnc1Dpi => BarcodeUtils.GetCustomPropertyAsInteger("dd:Resolution",
                96, _customProperties);

            /// <summary>
            /// PDF417 columns and rows, like QRCodeVersion, default to -1 when unset.
            /// </summary>
            public int Pdf417OptionsColumns => BarcodeUtils.GetCustomPropertyAsInteger("dd:Pdf417Options.Columns",
                -1, _customProperties);

            public int Pdf417OptionsRows => BarcodeUtils.GetCustomPropertyAsInteger("dd:Pdf417Options.Rows",
                -1, _customProperties);

            public int QRCodeConnectionNumber => BarcodeUtils.GetCustomPropertyAsInteger("dd:QRCodeOptions.ConnectionNumber",
                0, _customProperties);

            public int QRCodeVersion => BarcodeUtils.GetCustomPropertyAsInteger("dd:QRCodeOptions.Version",
                -1, _customProperties);

            public int Ean128Fnc1ModuleSize => BarcodeUtils.GetCustomPropertyAsInteger("dd:Ean128Fnc1Options.ModuleSize",
                0, _customProperties);

            public int Ean128Fnc1BarAdjust => BarcodeUtils.GetCustomPropertyAsInteger("dd:Ean128Fnc1Options.BarAdjust",
                0, _customProperties);

            public int Code49GroupNumber => BarcodeUtils.GetCustomPropertyAsInteger("dd:Code49Options.GroupNumber",
                0, _customProperties);

            /// <summary>
            /// Caption location defaults to None, while the supplement caption below defaults to
            /// Above.
            /// </summary>
            public BarCodeCaptionPosition CaptionLocation => BarcodeUtils.GetCustomPropertyAsEnum<BarCodeCaptionPosition>
            ("dd:CaptionLocation",
                BarCodeCaptionPosition.None, _customProperties);

            /// <summary>
            /// A name that matches a Symbology member, ignoring case, is parsed as Symbology and
            /// cast to BarCodeStyle by its numeric value; any other string is parsed directly as
            /// BarCodeStyle. Enum.Parse also accepts numeric strings, so "3" becomes the
            /// BarCodeStyle whose value is 3.
            /// </summary>
            public BarCodeStyle Symbology
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:Symbology", _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return Enum.GetNames(typeof(Symbology)).Any(n => n.Equals(value, StringComparison.OrdinalIgnoreCase))
                                ? (BarCodeStyle)(Symbology)Enum.Parse(typeof(Symbology), value, true)
                                : (BarCodeStyle)Enum.Parse(typeof(BarCodeStyle), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of Symbology.");
                        }
                    }
                    // A missing, empty or unparseable symbology falls back to Ansi39, which also
                    // decides the sample data Value uses.
                    return BarCodeStyle.Ansi39;
                }
            }

            /// <summary>
            /// Same parse-or-default pattern as Symbology, with case-insensitive names and
            /// Rotation.None when the string is missing, empty or invalid.
            /// </summary>
            public Rotation Rotation
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:Rotation", _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (Rotation)Enum.Parse(typeof(Rotation), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of Rotation.");
                        }
                    }
                    return Rotation.None;
                }
            }

            public BarCodeCaptionPosition SupplementCaptionLocation => BarcodeUtils.GetCustomPropertyAsEnum<BarCodeCaptionPosition>
            ("dd:SupplementOptions.SupplementCaptionLocation",
                BarCodeCaptionPosition.Above, _customProperties);

            /// <summary>
            /// An unrecognised PDF417 type string is traced and Normal is returned.
            /// </summary>
            public Pdf417Type Pdf417OptionsType
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:Pdf417Options.Type", _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (Pdf417Type)Enum.Parse(typeof(Pdf417Type), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of Pdf417Type.");
                        }
                    }
                    return Pdf417Type.Normal;
                }
            }

            /// <summary>
            /// Error correction level falls back to Level0 for a missing or invalid value.
            /// </summary>
            public ErrorCorrectionLevel Pdf417ErrorCorrectionLevel
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:Pdf417Options.ErrorCorrectionLevel", _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (ErrorCorrectionLevel)Enum.Parse(typeof(ErrorCorrectionLevel), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of ErrorCorrectionLevel.");
                        }
                    }
                    return ErrorCorrectionLevel.Level0;
                }
            }

            /// <summary>
            /// QR error level falls back to L when the stored name cannot be parsed.
            /// </summary>
            public QRCodeErrorLevel QRCodeErrorLevel
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:QRCodeOptions.ErrorLevel",
                        _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (QRCodeErrorLevel)Enum.Parse(typeof(QRCodeErrorLevel), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of ErrorLevel.");
                        }
                    }
                    return QRCodeErrorLevel.L;
                }
            }

            /// <summary>
            /// QR model falls back to Model2 when absent or invalid.
            /// </summary>
            public Model QRCodeModel
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:QRCodeOptions.Model",
                        _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (Model)Enum.Parse(typeof(Model), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of Model.");
                        }
                    }
                    return Model.Model2;
                }
            }

            /// <summary>
            /// QR mask falls back to Auto when absent or invalid.
            /// </summary>
            public Mask QRCodeMask
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:QRCodeOptions.Mask",
                        _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (Mask)Enum.Parse(typeof(Mask), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of Mask.");
                        }
                    }
                    return Mask.Auto;
                }
            }

            public IStyle StyleEvaluator => _style;

            /// <summary>
            /// Data Matrix settings default to Auto sizing and encoding, the SquareAuto ECC200 size
            /// and the ECC200 mode.
            /// </summary>
            public DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSize => BarcodeUtils.GetCustomPropertyAsEnum<DataMatrixEcc000_140SymbolSize>
            ("dd:DataMatrixOptions.Ecc000_140SymbolSize",
                DataMatrixEcc000_140SymbolSize.Auto, _customProperties);

            public DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingMode => BarcodeUtils.GetCustomPropertyAsEnum<DataMatrixEcc200EncodingMode>
            ("dd:DataMatrixOptions.Ecc200EncodingMode",
                DataMatrixEcc200EncodingMode.Auto, _customProperties);

            public DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSize => BarcodeUtils.GetCustomPropertyAsEnum<DataMatrixEcc200SymbolSize>
            ("dd:DataMatrixOptions.Ecc200SymbolSize",
                DataMatrixEcc200SymbolSize.SquareAuto, _customProperties);

            public DataMatrixEccMode DataMatrixEccMode => BarcodeUtils.GetCustomPropertyAsEnum<DataMatrixEccMode>("dd:DataMatrixOptions.EccMode",
                DataMatrixEccMode.ECC200, _customProperties);

            /// <summary>
            /// File identifier defaults to 0 and is read as a byte.
            /// </summary>
            public byte DataMatrixFileIdentifier => BarcodeUtils.GetCustomPropertyAsByte("dd:DataMatrixOptions.FileIdentifier",
                0, _customProperties);

            public int DataMatrixStructureNumber => BarcodeUtils.GetCustomPropertyAsInteger("dd:DataMatrixOptions.StructureNumber",
                0, _customProperties);

            public bool DataMatrixStructuredAppend => BarcodeUtils.GetCustomPropertyAsBoolean("dd:DataMatrixOptions.StructuredAppend",
                false, _customProperties);

            /// <summary>
            /// The outer key "dd:DataMatrixOptions.Encoding" wins; when it is absent,
            /// "dd:DataMatrixCodeOptions.Encoding" supplies the default, and when both are absent
            /// the default encoding's code page is used. The inner lookup runs on every access
            /// because it is an argument.
            /// </summary>
            public Encoding DataMatrixEncoding
            {
                get
                {
                    var cp = BarcodeUtils.GetCustomPropertyAsInteger("dd:DataMatrixOptions.Encoding",
                        BarcodeUtils.GetCustomPropertyAsInteger("dd:DataMatrixCodeOptions.Encoding",
                            BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault.CodePage, _customProperties), _customProperties);
                    try
                    {
                        return Encoding.GetEncoding(cp);
                    }
                    catch (ArgumentException)
                    {
                        // An invalid code page is traced and the default encoding is returned, as
                        // in QRCodeEncoding.
                        DiagContext.Data.TraceError("The value is not a valid CodePage.");
                    }

                    return BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault;
                }
            }

            /// <summary>
            /// MicroPDF417 compaction defaults to Auto and version to ColumnPriorAuto; segment
            /// settings and file ID default to 0.
            /// </summary>
            public MicroPDF417SymbolCompactionMode MicroPDF417CompactionMode => BarcodeUtils.GetCustomPropertyAsEnum<MicroPDF417SymbolCompactionMode>
            ("dd:MicroPDF417Options.CompactionMode",
                MicroPDF417SymbolCompactionMode.Auto, _customProperties);

            public MicroPDF417SymbolVersion MicroPDF417Version => BarcodeUtils.GetCustomPropertyAsEnum<MicroPDF417SymbolVersion>
            ("dd:MicroPDF417Options.Version",
                MicroPDF417SymbolVersion.ColumnPriorAuto, _customProperties);

            public int MicroPDF417SegmentIndex => BarcodeUtils.GetCustomPropertyAsInteger("dd:MicroPDF417Options.SegmentIndex",
                0, _customProperties);

            public int MicroPDF417SegmentCount => BarcodeUtils.GetCustomPropertyAsInteger("dd:MicroPDF417Options.SegmentCount",
                0, _customProperties);

            public int MicroPDF417FileID => BarcodeUtils.GetCustomPropertyAsInteger("dd:MicroPDF417Options.FileID",
                0, _customProperties);

            /// <summary>
            /// No composite component is added unless the type property names one.
            /// </summary>
            public GS1CompositeType GS1CompositeType => BarcodeUtils.GetCustomPropertyAsEnum<GS1CompositeType>
            ("dd:GS1CompositeOptions.Type",
                GS1CompositeType.None, _customProperties);

            /// <summary>
            /// Evaluated like SupplementValue, with no sample data substitution for an empty or
            /// non-constant value.
            /// </summary>
            public object GS1CompositeValue =>
                EvaluateCustomPropertyAsObject("dd:GS1CompositeOptions.Value", ExpressionInfo.EmptyString);

            public string FormattedGS1CompositeValue => ((IFormattingService)_textLayoutService).Format(GS1CompositeValue, StyleEvaluator);

            /// <summary>
            /// Micro QR error level falls back to L for a missing or invalid value.
            /// </summary>
            public MicroQRCodeErrorLevel MicroQrErrorLevel
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:MicroQRCodeOptions.ErrorLevel",
                        _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (MicroQRCodeErrorLevel)Enum.Parse(typeof(MicroQRCodeErrorLevel), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of MicroQRCodeErrorLevel.");
                        }
                    }
                    return MicroQRCodeErrorLevel.L;
                }
            }
            /// <summary>
            /// Micro QR mask falls back to Auto for a missing or invalid value.
            /// </summary>
            public MicroQRCodeMask MicroQrMask
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:MicroQRCodeOptions.Mask",
                        _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (MicroQRCodeMask)Enum.Parse(typeof(MicroQRCodeMask), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of MicroQRCodeMask.");
                        }
                    }
                    return MicroQRCodeMask.Auto;
                }
            }

            /// <summary>
            /// Micro QR version falls back to Auto for a missing or invalid value.
            /// </summary>
            public MicroQRVersion MicroQrVersion
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:MicroQRCodeOptions.Version",
                        _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (MicroQRVersion)Enum.Parse(typeof(MicroQRVersion), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of MicroQRVersion.");
                        }
                    }
                    return MicroQRVersion.Auto;
                }
            }

            /// <summary>
            /// Returns the stored integer code page as is; unlike QRCodeEncoding and
            /// DataMatrixEncoding, no Encoding lookup happens here.
            /// </summary>
            public int MicroQrEncoding => BarcodeUtils.GetCustomPropertyAsInteger("dd:MicroQRCodeOptions.Encoding",
                BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault.CodePage, _customProperties);

            /// <summary>
            /// MaxiCode mode falls back to Mode4 when the stored name is missing, empty or cannot
            /// be parsed.
            /// </summary>
            public MaxiCodeMode MaxiCodeMode
            {
                get
                {
                    var value = BarcodeUtils.GetCustomPropertyAsString("dd:MaxiCodeOptions.Mode",
                        _customProperties);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (MaxiCodeMode)Enum.Parse(typeof(MaxiCodeMode), value, true);
                        }
                        catch (ArgumentException)
                        {
                            DiagContext.Data.TraceError("Unable to convert value to type of MaxiCodeMode.");
                        }
                    }
                    return MaxiCodeMode.Mode4;
                }
            }
        }
    }
}
