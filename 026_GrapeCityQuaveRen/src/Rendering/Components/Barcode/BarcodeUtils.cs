/*
 * Turns a barcode report item into one or more drawn bar engines. CreateBarEngine copies the
 * item's symbology and per-symbology options onto a BarEngine. RenderImpl shrinks the item bounds
 * by quiet zones and bar height, then draws either one engine or, for a GS1 composite, a composite
 * engine and a linear engine that share one module size. RenderBarEngine can draw a supplement
 * before the main symbol with the same engine, switching its style and caption position in
 * between, and calls the error callback if a part does not fit. Bounds pass through ModifyBounds,
 * optionally SplitBarcodesBounds, then Rotate, and lengths are in twips. The GetCustomPropertyAs
 * helpers read named custom properties with fallback defaults, BarcodeConstants holds property
 * names and defaults, and ForceEan13BarcodeChecksumCaption is static state passed to every engine
 * created here.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using DataElementStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle;
using Action = System.Action;
using BarCodeStyle = GrapeCity.QuaveRen.SectionReportModel.BarCodeStyle;
using Rotation = GrapeCity.QuaveRen.SectionReportModel.Rotation;
using ErrorCorrectionLevel = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.ErrorCorrectionLevel;
using Mask = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.Mask;

namespace GrapeCity.QuaveRen.Rendering.Components.Barcode
{
    /// <summary>
    /// Provides helper methods for barcode rendering.
    /// </summary>
    public static class BarcodeUtils
    {
        /// <summary>
        /// These two constants scale the EAN-128 bar adjust and module size in CreateBarEngine.
        /// Each unit becomes 1440 / 96 = 15 twips, so a module size of 3 becomes 45.
        /// </summary>
        private const float DefaultDpi = 96f;
        internal const float TwipsPerInch = 1440f;

        /// <summary>
        /// Gets or sets the value indicating whether the check digit
        /// should be displayed in the EAN-13 caption.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool ForceEan13BarcodeChecksumCaption { get; set; }

        /// <summary>
        /// Only Pdf417 returns true here; every other style returns false.
        /// </summary>
        internal static bool Is2DBarcode(BarCodeStyle symbology)
        {
            return symbology == BarCodeStyle.Pdf417;
        }

        /// <summary>
        /// The UPC and EAN styles listed here are the ones RenderBarEngine pairs with a 2- or
        /// 5-digit supplement. For any other symbology, supplement values are ignored when drawing.
        /// </summary>
        internal static bool AllowsSupplementBarcode(BarCodeStyle symbology)
        {
            switch (symbology)
            {
                case BarCodeStyle.UPC_A:
                case BarCodeStyle.UPC_E0:
                case BarCodeStyle.UPC_E1:
                case BarCodeStyle.EAN_8:
                case BarCodeStyle.EAN_13:
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Builds the engine for the two-dimensional component of a GS1 composite. Style becomes
        /// CCA or CCB from the item's composite type, and any other type leaves the constructor's
        /// default style. The column count comes from the linear symbology through
        /// GetCompositeColumn; for example, RSSLimited gives 3. Auto module size is off so that
        /// RenderImpl can impose the shared module size later. RenderImpl also sets this engine's
        /// caption position and alignment.
        /// </summary>
        internal static BarEngine CreateBarEngineDependent(IBarcodeReportItem barcode)
        {
            var engine = new BarEngine(ForceEan13BarcodeChecksumCaption);
            switch (barcode.GS1CompositeType)
            {
                case GS1CompositeType.CCA:
                    engine.Style = BarEngine.BarStyle.cbsCCA;
                    break;
                case GS1CompositeType.CCB:
                    engine.Style = BarEngine.BarStyle.cbsCCB;
                    break;
            }
            engine.GS1CompositeColumn = GetCompositeColumn(barcode.Symbology);

            engine.IsAutoModuleSize = false;
            engine.FixedModuleSize = 200;
            return engine;
        }
        
        internal static BarEngine CreateBarEngine(IBarcodeReportItem barcode)
        {
            // The Style cast maps BarCodeStyle to BarStyle by numeric value, so the two enums must
            // keep matching values. The EAN-128 bar adjust and module size are multiplied by 1440
            // / 96 and truncated to int; for example, 2.5 becomes 37. Caption alignment goes
            // through ToTextAlign.
            var engine = new BarEngine(ForceEan13BarcodeChecksumCaption)
            {
                CheckSum = barcode.CheckSum,
                Style = (BarEngine.BarStyle)barcode.Symbology,
                NWRatio = barcode.NWRatio,
                BarWidth = barcode.NarrowBarWidth.ToTwips(),

                // PDF417
                PDF417Type = (int)barcode.Pdf417OptionsType,
                PDF417Col = barcode.Pdf417OptionsColumns,
                PDF417Row = barcode.Pdf417OptionsRows,
                PDF417ErrorLevel = (int)barcode.Pdf417ErrorCorrectionLevel,

                // EAN128
                Code128Dpi = (int)barcode.Ean128Fnc1Dpi,
                Code128BarAdjust = (int)(barcode.Ean128Fnc1BarAdjust * TwipsPerInch / DefaultDpi),
                Code128ModuleSize = (int)(barcode.Ean128Fnc1ModuleSize * TwipsPerInch / DefaultDpi),

                // QR
                QRConnection = barcode.QRCodeConnection,
                QRConnectionNo = barcode.QRCodeConnectionNumber,
                QRErrorLevel = (int)barcode.QRCodeErrorLevel,
                QRCodeMask = (int)barcode.QRCodeMask,
                QRCodeModel = (int)barcode.QRCodeModel,
                QRVersion = barcode.QRCodeVersion,
                QRCodeEncoding = barcode.QRCodeEncoding,

                // CODE49
                Code49Grouping = barcode.Code49Grouping,
                Code49Group = barcode.Code49GroupNumber,

                // RSS
                RSSRowCount = barcode.RssExpandedStackedRowCount,

                // DATAMATRIX
                DataMatrixEcc000_140SymbolSize = barcode.DataMatrixEcc000_140SymbolSize,
                DataMatrixEcc200EncodingMode = barcode.DataMatrixEcc200EncodingMode,
                DataMatrixEcc200SymbolSize = barcode.DataMatrixEcc200SymbolSize,
                DataMatrixEccMode = barcode.DataMatrixEccMode,
                DataMatrixFileIdentifier = barcode.DataMatrixFileIdentifier,
                DataMatrixStructureNumber = barcode.DataMatrixStructureNumber,
                DataMatrixStructuredAppend = barcode.DataMatrixStructuredAppend,
                DataMatrixEncoding = barcode.DataMatrixEncoding,

                // Caption
                CaptionGrouping = barcode.CaptionGrouping,
                CaptionPos = barcode.CaptionLocation,
                CaptionAlign = ToTextAlign(barcode.CaptionAlignment),

                // MICROPDF417
                MicroPDF417CompactionMode = barcode.MicroPDF417CompactionMode,
                MicroPDF417FileID = barcode.MicroPDF417FileID,
                MicroPDF417SegmentCount = barcode.MicroPDF417SegmentCount,
                MicroPDF417SegmentIndex = barcode.MicroPDF417SegmentIndex,
                MicroPDF417Version = barcode.MicroPDF417Version,

                // MICROQRCODE
                microQRMask = (int)barcode.MicroQrMask,
                microQREncoding = barcode.MicroQrEncoding,
                microQRErrorLevel = (int)barcode.MicroQrErrorLevel,
                microQRVersion = (int)barcode.MicroQrVersion,

                // MAXICODE
                MaxiCodeMode = barcode.MaxiCodeMode
            };

            // A composite type set on an unsupported symbology, or with an empty composite value,
            // is reset to None on this engine.
            var isCompositeBarcode = BarcodeUtils.IsCompositeBarcode(barcode);

            engine.GS1CompositeType = isCompositeBarcode
                                          ? barcode.GS1CompositeType
                                          : GS1CompositeType.None;

            // For a composite, the module size stays fixed so RenderImpl can overwrite
            // FixedModuleSize with the value computed for both parts. Otherwise the engine sizes
            // its modules automatically.
            engine.IsAutoModuleSize = !isCompositeBarcode;
            engine.FixedModuleSize = 200;
            return engine;
        }

        /// <summary>
        /// Near maps to Left and Far to Right. Center, or any other value, maps to Center.
        /// </summary>
        internal static TextAlignment ToTextAlign(StringAlignmentEx align)
        {
            switch (align)
            {
                case StringAlignmentEx.Near:
                    return TextAlignment.Left;
                case StringAlignmentEx.Far:
                    return TextAlignment.Right;
                default:
                    return TextAlignment.Center;
            }
        }

        /// <summary>
        /// Returns defaultValue when the collection is null or its indexer yields null for the
        /// name. Otherwise the value's text goes to the Length constructor, and any exception it
        /// throws reaches the caller.
        /// </summary>
        internal static Length GetCustomPropertyAsLength(string propertyName, Length defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
            if (customProperties != null)
            {
                CustomPropertyDefinition customProperty = customProperties[propertyName];
                if (customProperty != null)
                {
                    return new Length(customProperty.Value.ToString());
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the stored expression object itself rather than its text, leaving evaluation to
        /// the caller. A null collection or property yields defaultValue.
        /// </summary>
        internal static GrapeCity.Enterprise.Data.Expressions.ExpressionInfo GetCustomPropertyAsExpression(string propertyName, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
            if (customProperties != null)
            {
                CustomPropertyDefinition customProperty = customProperties[propertyName];
                if (customProperty != null)
                {
                    return customProperty.Value;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Convert.ToBoolean accepts "True" or "false" in any casing. Text such as "1" or "yes"
        /// throws FormatException, which is traced and turns into defaultValue. A null collection
        /// or property also yields defaultValue.
        /// </summary>
        internal static bool GetCustomPropertyAsBoolean(string propertyName, bool defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
            if (customProperties == null)
                return defaultValue;

            CustomPropertyDefinition customProperty = customProperties[propertyName];
            if (customProperty != null)
            {
                try
                {
                    return Convert.ToBoolean(customProperty.Value.ToString());
                }
                catch (FormatException)
                {
                    Trace.TraceError("Failed to evaluate boolean expression");
                }
                catch (InvalidCastException)
                {
                    Trace.TraceError("Failed to evaluate boolean expression");
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// The value's text goes through Convert.ToInt32, so "12" gives 12, while "abc" is traced
        /// and gives defaultValue. A number beyond the Int32 range raises OverflowException, which
        /// is not caught and reaches the caller.
        /// </summary>
        internal static int GetCustomPropertyAsInteger(string propertyName, int defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
            if (customProperties == null)
                return defaultValue;

            CustomPropertyDefinition customProperty = customProperties[propertyName];
            if (customProperty != null)
            {
                try
                {
                    return Convert.ToInt32(customProperty.Value.ToString());
                }
                catch (FormatException)
                {
                    Trace.TraceError("Failed to evaluate integer expression");
                }
                catch (InvalidCastException)
                {
                    Trace.TraceError("Failed to evaluate integer expression");
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Same pattern for a byte: "200" gives 200, but "300" raises OverflowException. That
        /// exception is not among those caught and propagates to the caller.
        /// </summary>
        internal static byte GetCustomPropertyAsByte(string propertyName, byte defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
            if (customProperties == null)
                return defaultValue;

            CustomPropertyDefinition customProperty = customProperties[propertyName];
            if (customProperty != null)
            {
                try
                {
                    return Convert.ToByte(customProperty.Value.ToString());
                }
                catch (FormatException)
                {
                    Trace.TraceError("Failed to evaluate byte expression");
                }
                catch (InvalidCastException)
                {
                    Trace.TraceError("Failed to evaluate byte expression");
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Parsing uses the invariant culture, so "1.5" reads as 1.5 whatever the machine's
        /// regional settings. Unparsable text is traced and yields defaultValue.
        /// </summary>
        internal static float GetCustomPropertyAsFloat(string propertyName, float defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
            if (customProperties == null)
                return defaultValue;

            CustomPropertyDefinition customProperty = customProperties[propertyName];
            if (customProperty != null)
            {
                try
                {
                    return Convert.ToSingle(customProperty.Value.ToString(),
                                            System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    Trace.TraceError("Failed to evaluate float expression");
                }
                catch (InvalidCastException)
                {
                    Trace.TraceError("Failed to evaluate float expression");
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// There is no default parameter: a null collection or absent property returns an empty
        /// string. Callers therefore cannot tell an absent property from one whose text is empty.
        /// </summary>
        internal static string GetCustomPropertyAsString(string propertyName, CustomPropertyDefinitionCollection customProperties)
        {
            if (customProperties != null)
            {
                CustomPropertyDefinition customProperty = customProperties[propertyName];
                if (customProperty != null)
                {
                    return customProperty.Value.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the text through GetCustomPropertyAsString, so an absent property and an empty
        /// value both give defaultValue. Enum.Parse ignores case here, so "auto" matches Auto. It
        /// also accepts numeric text such as "2", returning that value even if no member has it.
        /// Unknown names throw ArgumentException, which is traced and yields defaultValue.
        /// </summary>
        internal static T GetCustomPropertyAsEnum<T>(string propertyName, T defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
            string strValue = GetCustomPropertyAsString(propertyName, customProperties);
            if (!string.IsNullOrEmpty(strValue))
            {
                try
                {
                    return (T)Enum.Parse(typeof(T), strValue, true);
                }
                catch (ArgumentException)
                {
                    Trace.TraceError("Unable to convert value to type of " + typeof(T).Name + ".");
                }
            }

            return defaultValue;
        }

        internal static StringAlignmentEx GetHorizontalAlignment(IStyle style)
        {
            // "General" is default, so must be treated as Center
            if (style == null)
                throw new ArgumentNullException("style");
            // Comparisons are case-insensitive with the invariant culture. "Right" gives Far and
            // "Left" gives Near, and an unrecognised value such as "Justify" falls through to
            // Center.
            string textAlign = style.TextAlign;
            if (string.IsNullOrEmpty(textAlign) || string.Compare(textAlign, "General", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return StringAlignmentEx.Center;
            if (string.Compare(textAlign, "Right", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return StringAlignmentEx.Far;
            if (string.Compare(textAlign, "Left", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return StringAlignmentEx.Near;
            return StringAlignmentEx.Center;
        }

        /// <summary>
        /// True only when a composite type is chosen, the formatted composite value is non-empty,
        /// and the linear symbology is RSS14Stacked or RSSLimited. CreateBarEngine and RenderImpl
        /// both branch on this result.
        /// </summary>
        internal static bool IsCompositeBarcode(IBarcodeReportItem barcode)
        {
            switch (barcode.GS1CompositeType)
            {
                case GS1CompositeType.None:
                    return false;
                default:
                    if (string.IsNullOrEmpty(barcode.FormattedGS1CompositeValue))
                        return false;
                    switch (barcode.Symbology)
                    {
                        case BarCodeStyle.RSS14Stacked:
                        case BarCodeStyle.RSSLimited:
                            return true;
                        default:
                            return false;
                    }
            }
        }

        /// <summary>
        /// Column count for the composite component, keyed by the linear symbology. Stacked RSS14
        /// styles give 2, RSSLimited gives 3, the other listed RSS styles give 4, and anything else
        /// gives 0.
        /// </summary>
        private static int GetCompositeColumn(BarCodeStyle symbology)
        {
            switch (symbology)
            {
                case BarCodeStyle.RSS14Stacked:
                case BarCodeStyle.RSS14StackedOmnidirectional:
                    return 2;
                case BarCodeStyle.RSSLimited:
                    return 3;
                case BarCodeStyle.RSS14:
                case BarCodeStyle.RSS14Truncated:
                case BarCodeStyle.RSSExpanded:
                case BarCodeStyle.RSSExpandedStacked:
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Entry point for drawing one barcode item. createDevice makes a drawing device for each
        /// rectangle drawn, and renderError is handed on to RenderBarEngine for parts that do not
        /// fit.
        /// </summary>
        internal static void RenderImpl(Func<RectangleF, IDrawingDevice> createDevice,
            Action renderError, IBarcodeReportItem barcode,
            RectangleF barcodeBounds, string barcodeData, ITextMetricsProvider metricsProvider)
        {
            // Quiet zones and bar height are applied once here, before any split. For example,
            // bounds 0,0,2880,1440 with 144 left and right, 72 top and bottom, and bar height 720
            // end as 144,360,2592,720.
            barcodeBounds = ModifyBounds(barcodeBounds, barcode, (float)barcode.BarHeight.ToTwips());
            if (IsCompositeBarcode(barcode))
            {
                var composite = CreateBarEngineDependent(barcode);
                var linear = CreateBarEngine(barcode);

                // The two arrays are parallel: index 0 holds the composite component and its
                // value, and index 1 the linear symbol and its data. The bounds array is read back
                // in the same order below.
                var engines = new[] { composite, linear };
                var texts = new[] { barcode.FormattedGS1CompositeValue, barcodeData };
                barcodeBounds = Rotate(barcodeBounds, barcode);
                // Line gap is the height of "M" in the item's font, measured without wrapping and
                // rounded up, so 13.2 becomes 14. It is passed to CalculateCompositeBarcodeSize as
                // its line gap.
                float lineGap =
                    (float)Math.Ceiling(metricsProvider.MeasureString(barcode.FontInfo, "M", new StringFormatEx() { WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap }, 0f, 0f).Height);
                RectangleF[] bounds;
                double moduleSize;
                // Fills one rectangle per engine and a single module size for the pair. The item's
                // rotation is converted to a direction by numeric cast.
                BarEngine.CalculateCompositeBarcodeSize(barcodeBounds, barcode.CaptionLocation, lineGap, (GrapeCity.QuaveRen.BarCodes.Direction)barcode.Rotation, engines, texts, false, out bounds, out moduleSize);

                // Both engines take the same module size so the composite and linear modules
                // match. This only takes effect because both engines were created with auto module
                // size off.
                composite.FixedModuleSize = moduleSize;
                linear.FixedModuleSize = moduleSize;
                // With the caption above, the composite engine draws it, using the linear symbol's
                // caption text from GetCaption and the linear alignment. The linear caption is
                // then turned off so the text is not drawn twice. With the caption below, only the
                // linear engine draws it, and any other position leaves both engines as created.
                if (barcode.CaptionLocation == BarCodeCaptionPosition.Above)
                {
                    composite.CaptionPos = BarCodeCaptionPosition.Above;
                    composite.CaptionAlign = linear.CaptionAlign;
                    composite.CompositeCaptionLabel = linear.GetCaption(barcodeData);
                    linear.CaptionPos = BarCodeCaptionPosition.None;
                }
                else if (barcode.CaptionLocation == BarCodeCaptionPosition.Below)
                {
                    composite.CaptionPos = BarCodeCaptionPosition.None;
                    linear.CaptionPos = BarCodeCaptionPosition.Below;
                }

                RectangleF linearBounds = bounds[1];
                RectangleF compBounds = bounds[0];

                // The linear symbol is drawn before the composite component. Each call creates its
                // own devices and can call renderError independently.
                RenderBarEngine(linear, createDevice, renderError, barcode, linearBounds, barcodeData);
                RenderBarEngine(composite, createDevice, renderError, barcode, compBounds, barcode.FormattedGS1CompositeValue);
            }
            else
            {
                // Without a composite, one engine draws the data in the bounds returned by
                // ModifyBounds.
                RenderBarEngine(CreateBarEngine(barcode), createDevice, renderError, barcode, barcodeBounds, barcodeData);
            }
        }

        /// <summary>
        /// Draws one engine, plus a supplement when the symbology allows one and either the
        /// formatted or the raw supplement value is non-empty. The same engine draws both parts.
        /// Its CaptionPos and Style are switched to supplement settings first, then restored to the
        /// item's own before the main symbol. Reversing that order would draw the main symbol with
        /// supplement settings.
        /// </summary>
        internal static void RenderBarEngine(BarEngine barEngine,
            Func<RectangleF, IDrawingDevice> createDevice,
            Action renderError, IBarcodeReportItem barcode, RectangleF bounds, string barcodeData)
        {
            bool isAreaTooSmall = false;
            var supplementBarcodeData = barcode.FormattedSupplementValue;
            var supplementBarcodeDataAvailable =
                !string.IsNullOrEmpty(supplementBarcodeData) || !string.IsNullOrEmpty(barcode.SupplementValue as string);

            if (AllowsSupplementBarcode(barcode.Symbology) && supplementBarcodeDataAvailable)
            {
                RectangleF mainBounds;
                RectangleF supplementBounds;
                // The main and supplement rectangles come from splitting the bounds in proportion
                // to text length. If the spacing leaves no room, both are empty.
                SplitBarcodesBounds(barcode, barcodeData, supplementBarcodeData, bounds, out mainBounds, out supplementBounds);

                // draw supplement
                barEngine.CaptionPos = barcode.SupplementCaptionLocation;

                // Exactly two characters selects the 2-digit style. Anything else selects the
                // 5-digit style, including a null formatted value when only the raw value is set.
                barEngine.Style = (supplementBarcodeData != null && supplementBarcodeData.Length == 2)
                                      ? BarEngine.BarStyle.cbs2Digit
                                      : BarEngine.BarStyle.cbs5Digit;

                // The device is created from the unrotated rectangle, and Rotate is applied to the
                // bounds only afterwards. The using block disposes the device if it implements
                // IDisposable.
                var supplementDevice = createDevice(supplementBounds);
                using (supplementDevice as IDisposable)
                {
                    supplementBounds = Rotate(supplementBounds, barcode);
                    // When the main caption sits below and the supplement caption does not, the
                    // supplement height is reduced. The reduction is the height of the main data
                    // text as measured on the supplement device.
                    if (barcode.CaptionLocation == BarCodeCaptionPosition.Below && barcode.SupplementCaptionLocation != BarCodeCaptionPosition.Below && !string.IsNullOrEmpty(barcodeData))
                    {
                        var captionLengh = supplementDevice.MeasureString(barcodeData);
                        supplementBounds.Height -= captionLengh.Height;
                    }
                    // The size check runs only for styles that BarEngine.IsRegularBarcode accepts.
                    // Once the flag is set, this part is not drawn.
                    isAreaTooSmall = isAreaTooSmall ||
                            (BarEngine.IsRegularBarcode((BarEngine.BarStyle)barcode.Symbology) && IsAreaTooSmall(supplementDevice, barEngine, barcode.FormattedSupplementValue, supplementBounds));
                    if (!isAreaTooSmall)
                        barEngine.DrawEx(supplementDevice, supplementBounds, supplementBarcodeData);
                }

                // draw barcode
                barEngine.CaptionPos = barcode.CaptionLocation;
                barEngine.Style = (BarEngine.BarStyle)barcode.Symbology;
                bounds = mainBounds;
            }

            // As with the supplement, the device is created from the unrotated rectangle and the
            // bounds are rotated inside the using block.
            var mainDevice = createDevice(bounds);
            using (mainDevice as IDisposable)
            {
                bounds = Rotate(bounds, barcode);
                // Because the flag carries over, a supplement that did not fit also suppresses the
                // main symbol.
                isAreaTooSmall = isAreaTooSmall ||
                    (BarEngine.IsRegularBarcode((BarEngine.BarStyle)barcode.Symbology) && IsAreaTooSmall(mainDevice, barEngine, barcodeData, bounds));
                if (!isAreaTooSmall)
                    barEngine.DrawEx(mainDevice, bounds, barcodeData);
            }

            // renderError runs at most once, after both devices are disposed, whichever part was
            // too small.
            if (isAreaTooSmall)
                renderError();
        }

        /// <summary>
        /// Shrinks the bounds by the four quiet zones. If barHeight is positive and smaller than
        /// the remaining cross dimension, a strip of that size is centred in it. A barHeight of
        /// zero or less keeps the full remaining space.
        /// </summary>
        internal static RectangleF ModifyBounds(RectangleF bounds, IBarcodeReportItem barcode, float barHeight)
        {
            Length length = barcode.QuietZoneLeft;
            float left = length.ToTwips();
            length = barcode.QuietZoneRight;
            float right = length.ToTwips();
            length = barcode.QuietZoneTop;
            float top = length.ToTwips();
            length = barcode.QuietZoneBottom;
            float bottom = length.ToTwips();
            // At 90 or 270 degrees the axes swap: top and bottom quiet zones reduce the width, and
            // left and right reduce the height. Bar height then limits the width, centred
            // horizontally. Which zone shifts X and Y depends on the direction.
            if (barcode.Rotation == Rotation.Rotate270Degrees || barcode.Rotation == Rotation.Rotate90Degrees)
            {
                bounds.X += (barcode.Rotation == Rotation.Rotate90Degrees ? bottom : top);
                bounds.Y += (barcode.Rotation == Rotation.Rotate90Degrees ? left : right);
                bounds.Height -= (left + right);
                bounds.Width -= (top + bottom);
                if (barHeight > 0 && bounds.Width - barHeight > 0)
                {
                    float d = bounds.Width - barHeight;
                    bounds.X += d / 2.0F;
                    bounds.Width = barHeight;
                }
            }
            else
            {
                // Unrotated bounds shift by the left and top zones. Any other non-vertical
                // rotation, such as 180 degrees, shifts by the right and bottom zones instead.
                bounds.X += (barcode.Rotation == Rotation.None ? left : right);
                bounds.Y += (barcode.Rotation == Rotation.None ? top : bottom);
                bounds.Width -= (left + right);
                bounds.Height -= (top + bottom);
                // Example: a remaining height of 1296 with bar height 720 leaves 576 spare. Y
                // moves down by 288 and the height becomes 720.
                if (barHeight > 0 && bounds.Height - barHeight > 0)
                {
                    float d = bounds.Height - barHeight;
                    bounds.Y += d / 2.0F;
                    bounds.Height = barHeight;
                }
            }
            return bounds;
        }

        /// <summary>
        /// At 90 and 270 degrees, width and height are swapped about the rectangle's centre; other
        /// rotations return the bounds unchanged. For example, 0,0,2000,1000 gives diff 500 and
        /// 500,-500,1000,2000, whose centre is still 1000,500.
        /// </summary>
        internal static RectangleF Rotate(RectangleF bounds, IBarcodeReportItem barcode)
        {
            switch (barcode.Rotation)
            {
                case Rotation.Rotate90Degrees:
                case Rotation.Rotate270Degrees:
                    var diff = (bounds.Width - bounds.Height) / 2;
                    return new RectangleF(bounds.X + diff, bounds.Y - diff, bounds.Height, bounds.Width);
            }
            return bounds;
        }

        /// <summary>
        /// Reports too small only when the engine's BarWidth, set from the item's narrow bar width,
        /// is positive and the measured symbol width exceeds the rectangle width. With a BarWidth
        /// of zero or less the result is always false, though the width is still measured.
        /// </summary>
        internal static bool IsAreaTooSmall(IDrawingDevice dc, BarEngine barEngine, string text, RectangleF rect)
        {
            var barCodeWidth = barEngine.MeasureBarWidth(dc, rect, text);
            if (barEngine.BarWidth > 0)
            {
                return barCodeWidth > rect.Width;
            }
            return false;
        }

        /// <summary>
        /// Splits the bounds along the symbol's length after removing the supplement spacing, in
        /// proportion to character counts. Both out rectangles start as full copies of the bounds,
        /// so only the lengthwise size and position change, apart from the supplement's capped
        /// cross dimension.
        /// </summary>
        internal static void SplitBarcodesBounds(IBarcodeReportItem barcode, string barcodeData, string supplementBarcodeData, RectangleF barcodeBounds, out RectangleF mainBounds, out RectangleF supplementBounds)
        {
            mainBounds = barcodeBounds;
            supplementBounds = barcodeBounds;
            var verticalRotation = barcode.Rotation == Rotation.Rotate90Degrees || barcode.Rotation == Rotation.Rotate270Degrees;
           
            var fullDim = verticalRotation ? barcodeBounds.Height : barcodeBounds.Width;
            float spacing = barcode.SupplementSpacing.ToTwips();
            fullDim -= spacing;
            // Spacing larger than the available length makes both rectangles empty, and
            // RenderBarEngine then draws into empty bounds.
            if (fullDim < 0)
            {
                mainBounds = RectangleF.Empty;
                supplementBounds = RectangleF.Empty;
                return;
            }

            // A null supplement counts as zero characters, giving the main part the whole length.
            // Example: 2800 twips left after 200 spacing, with 12 main and 5 supplement
            // characters, gives ratio 12/17, a main part of about 1976 and a supplement of about
            // 824.
            var ratio = barcodeData.Length/(float) (barcodeData.Length + (supplementBarcodeData ?? string.Empty).Length);

            var mainDim = fullDim*ratio;

            float supplementBarHeight = barcode.SupplementBarHeight.ToTwips();

            if(verticalRotation)
            {
                mainBounds.Height = mainDim;
                supplementBounds.Height = fullDim - mainDim;
                // A non-zero supplement bar height caps the supplement's cross dimension. Zero
                // keeps the full cross dimension of the bounds.
                if (supplementBarHeight != 0)
                {
                    supplementBounds.Width = Math.Min(supplementBounds.Width, supplementBarHeight);
                }

                // At 90 degrees the supplement follows the main part, starting at its bottom plus
                // spacing. At 270 degrees the main part follows the supplement instead, and the
                // supplement shifts sideways so its right edge matches the main part's right edge.
                if(barcode.Rotation == Rotation.Rotate90Degrees)
                {
                    supplementBounds.Y = mainBounds.Bottom + spacing;
                }
                else
                {
                    mainBounds.Y = supplementBounds.Bottom + spacing;
                    supplementBounds.X += mainBounds.Width - supplementBounds.Width;
                }
            }
            else
            {
                mainBounds.Width = mainDim;
                supplementBounds.Width = fullDim - mainDim;
                if (supplementBarHeight != 0)
                {
                    supplementBounds.Height = Math.Min(supplementBounds.Height,  supplementBarHeight);
                }
                // Unrotated, the supplement sits to the right of the main part after the spacing.
                // It moves down so that its bottom lines up with the main part's bottom when its
                // height was capped. At 180 degrees the main part is placed to the right of the
                // supplement instead.
                if(barcode.Rotation == Rotation.None)
                {
                    supplementBounds.X = mainBounds.Right + spacing;
                    supplementBounds.Y += mainBounds.Height - supplementBounds.Height;
                }
                else
                {
                    mainBounds.X = supplementBounds.Right + spacing;
                }
            }
        }

        /// <summary>
        /// Custom property names for a barcode item, most paired with a default value of the
        /// matching type. They suit the name and defaultValue arguments of the GetCustomPropertyAs
        /// methods above.
        /// </summary>
        internal static class BarcodeConstants
        {
            /// <summary>
            /// The encoding is looked up by code page number once, when the class is first
            /// initialised.
            /// </summary>
            internal static readonly System.Text.Encoding BarCodeEncodingDefault = System.Text.Encoding.GetEncoding(65001);

            internal const string NWRatioPropertyName = "dd:NWRatio";
            internal static float NWRatioDefault = 0.0f;

            internal const string QuietZoneLeftPropertyName = "dd:QuietZone.Left";
            internal const string QuietZoneRightPropertyName = "dd:QuietZone.Right";
            internal const string QuietZoneTopPropertyName = "dd:QuietZone.Top";
            internal const string QuietZoneBottomPropertyName = "dd:QuietZone.Bottom";
            /// <summary>
            /// The three quiet zone defaults are zero lengths written in different text forms; the
            /// Length cast parses each one.
            /// </summary>
            internal static Length QuietZoneDefault = (Length)"0.0in";
            internal static Length QuietZoneTopDefault = (Length)"0in";
            internal static Length QuietZoneBottomDefault = (Length)"0in";

            internal const string NarrowBarWidthPropertyName = "dd:NarrowBarWidth";

            internal const string BarHeightPropertyName = "dd:BarHeight";

            internal const string SupplementBarHeightPropertyName = "dd:SupplementOptions.SupplementBarHeight";

            internal const string SupplementSpacingPropertyName = "dd:SupplementOptions.SupplementSpacing";

            internal const string InvalidBarcodeTextPropertyName = "dd:InvalidBarcodeText";
            internal static string InvalidBarcodeTextDefault = "Invalid barcode data";

            internal const string ValuePropertyName = "dd:Value";
            internal const string SupplementValuePropertyName = "dd:SupplementOptions.SupplementValue";

            internal const string CheckSumPropertyName = "dd:ComputeChecksum";
            internal const bool CheckSumDefault = true;

            internal const string QRCodeConnectionPropertyName = "dd:QRCodeOptions.Connection";
            internal const bool QRCodeConnectionDefault = false;

            internal const string Code49GroupingPropertyName = "dd:Code49Options.Grouping";
            internal const bool Code49GroupingDefault = false;

            internal const string RssExpandedStackedRowCountPropertyName = "dd:RssExpandedStacked.RowCount";
            internal const int RssExpandedStackedRowCountDefault = 2;

            internal const string Ean128Fnc1DpiPropertyName = "dd:Resolution";
            /// <summary>
            /// The default resolution of 96 equals DefaultDpi, the divisor CreateBarEngine uses to
            /// scale EAN-128 sizes to twips.
            /// </summary>
            internal const int Ean128Fnc1DpiDefault = 96;

            internal const string ColumnsPropertyName = "dd:Pdf417Options.Columns";
            internal const int ColumnsDefault = -1;

            internal const string RowsPropertyName = "dd:Pdf417Options.Rows";
            internal const int RowsDefault = -1;

            internal const string Ean128Fnc1ModuleSizePropertyName = "dd:Ean128Fnc1Options.ModuleSize";
            internal const int Ean128Fnc1ModuleSizeDefault = 0;

            internal const string Ean128Fnc1BarAdjustPropertyName = "dd:Ean128Fnc1Options.BarAdjust";
            internal const int Ean128Fnc1BarAdjustDefault = 0;

            internal const string Code49GroupNumberPropertyName = "dd:Code49Options.GroupNumber";
            internal const int Code49GroupNumberDefault = 0;

            internal const string QRCodeConnectionNumberPropertyName = "dd:QRCodeOptions.ConnectionNumber";
            internal const int QRCodeConnectionNumberDefault = 0;

            internal const string QRCodeVersionPropertyName = "dd:QRCodeOptions.Version";
            internal const int QRCodeVersionDefault = -1;

            internal const string CaptionGroupingPropertyName = "dd:CaptionGrouping";
            internal const bool CaptionGroupingDefault = true;

        internal const string CaptionLocationPropertyName = "dd:CaptionLocation";
        internal const BarCodeCaptionPosition CaptionLocationDefault = BarCodeCaptionPosition.None;
            /// <summary>
            /// The supplement caption defaults to Above, while the main caption defaults to None.
            /// </summary>
            internal const BarCodeCaptionPosition SupplementCaptionLocationDefault = BarCodeCaptionPosition.Above;

            internal const string SymbologyPropertyName = "dd:Symbology";
            internal const BarCodeStyle SymbologyDefault = BarCodeStyle.Ansi39;

            internal const string RotationPropertyName = "dd:Rotation";
            internal const Rotation RotationDefault = Rotation.None;

            internal const string SupplementOptionsCaptionLocationPropertyName = "dd:SupplementOptions.SupplementCaptionLocation";
            internal const string Pdf417TypePropertyName = "dd:Pdf417Options.Type";
            internal const Pdf417Type Pdf417TypeDefault = Pdf417Type.Normal;
            
            internal const string ErrorCorrectionLevelPropertyName = "dd:Pdf417Options.ErrorCorrectionLevel";
            internal const ErrorCorrectionLevel ErrorCorrectionLevelDefault = ErrorCorrectionLevel.Level0;

            internal const string DataElementStylePropertyName = "dd:DataElementStyle";
            internal const DataElementStyle DataElementStyleDefault = DataElementStyle.AttributeNormal;
            
            internal const string QRCodeErrorLevelPropertyName = "dd:QRCodeOptions.ErrorLevel";
            internal const QRCodeErrorLevel QRCodeErrorLevelDefault = QRCodeErrorLevel.L;
            
            internal const string QRCodeMaskPropertyName = "dd:QRCodeOptions.Mask";
            internal const Mask QRCodeMaskDefault = Mask.Auto;
            
            internal const string QRCodeModelPropertyName = "dd:QRCodeOptions.Model";
            internal const Model QRCodeModelDefault = Model.Model2;
            
            internal const string QRCodeEncodingPropertyName = "dd:QRCodeOptions.Encoding";
            
            internal const string DataMatrixEcc000_140SymbolSizePropertyName = "dd:DataMatrixOptions.Ecc000_140SymbolSize";
            internal const DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSizeDefault = DataMatrixEcc000_140SymbolSize.Auto;
            
            internal const string DataMatrixEcc200EncodingModePropertyName = "dd:DataMatrixOptions.Ecc200EncodingMode";
            internal const DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingModeDefault = DataMatrixEcc200EncodingMode.Auto;
            
            internal const string DataMatrixEcc200SymbolSizePropertyName = "dd:DataMatrixOptions.Ecc200SymbolSize";
            internal const DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSizeDefault = DataMatrixEcc200SymbolSize.SquareAuto;
            
            internal const string DataMatrixEccModePropertyName = "dd:DataMatrixOptions.EccMode";
            internal const DataMatrixEccMode DataMatrixEccModeDefault = DataMatrixEccMode.ECC200;
            
            internal const string DataMatrixFileIdentifierPropertyName = "dd:DataMatrixOptions.FileIdentifier";
            internal const byte DataMatrixFileIdentifierDefault = 0;
            
            internal const string DataMatrixStructureNumberPropertyName = "dd:DataMatrixOptions.StructureNumber";
            internal const int DataMatrixStructureNumberDefault = 0;
            
            internal const string DataMatrixStructuredAppendPropertyName = "dd:DataMatrixOptions.StructuredAppend";
            internal const bool DataMatrixStructuredAppendDefault = false;
            
            internal const string DataMatrixEncodingPropertyName = "dd:DataMatrixOptions.Encoding";

            internal const string MicroPDF417CompactionModePropertyName = "dd:MicroPDF417Options.CompactionMode";
            internal const MicroPDF417SymbolCompactionMode MicroPDF417CompactionModeDefault = MicroPDF417SymbolCompactionMode.Auto;
            
            internal const string MicroPDF417VersionPropertyName = "dd:MicroPDF417Options.Version";
            internal const MicroPDF417SymbolVersion MicroPDF417VersionDefault = MicroPDF417SymbolVersion.ColumnPriorAuto;
            
            internal const string MicroPDF417SegmentIndexPropertyName = "dd:MicroPDF417Options.SegmentIndex";
            internal const int MicroPDF417SegmentIndexDefault = 0;
            
            internal const string MicroPDF417SegmentCountPropertyName = "dd:MicroPDF417Options.SegmentCount";
            internal const int MicroPDF417SegmentCountDefault = 0;
            
            internal const string MicroPDF417FileIDPropertyName = "dd:MicroPDF417Options.FileID";
            internal const int MicroPDF417FileIDDefault = 0;
            
            internal const string MicroPDF417OptionalInformationPropertyName = "dd:MicroPDF417Options.OptionalInformation";
            
            internal const string GS1CompositeTypePropertyName = "dd:GS1CompositeOptions.Type";
            internal const GS1CompositeType GS1CompositeTypeDefault = GS1CompositeType.None;
            
            internal const string GS1CompositeValuePropertyName = "dd:GS1CompositeOptions.Value";

            internal const string MicroQRCodeEncodingPropertyName = "dd:MicroQRCodeOptions.Encoding";
            internal const string MicroQRCodeVersionPropertyName = "dd:MicroQRCodeOptions.Version";
            internal const MicroQRVersion MicroQRCodeVersionDefault = MicroQRVersion.Auto;
            
            internal const string MicroQrMaskPropertyName = "dd:MicroQRCodeOptions.Mask";
            internal const MicroQRCodeMask MicroQRCodeMaskDefault = MicroQRCodeMask.Auto;
            
            internal const string MicroQRCodeErrorLevelPropertyName = "dd:MicroQRCodeOptions.ErrorLevel";
            internal const MicroQRCodeErrorLevel MicroQRCodeErrorLevelDefault = MicroQRCodeErrorLevel.L;

        internal const string MaxiCodeModePropertyName = "dd:MaxiCodeOptions.Mode";
            internal const MaxiCodeMode MaxiCodeModeDefault = MaxiCodeMode.Mode4;
        }
    }
}
