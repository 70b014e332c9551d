/*
 * Draws a design-time preview of a barcode report item. It wraps the item's definition in an
 * IBarcodeReportItem whose values come from the item's custom properties and constant expressions.
 * Render builds a DesignTimeBarcode around the helper, works out the padded drawing rectangle and
 * hands both to BarcodeGraphicalRenderer. It turns a BarCodeException into a resource error
 * message. Each DesignTimeBarcode property reads its value again on every get through
 * BarcodeUtils, which looks up a named custom property, converts its text and falls back to a
 * default on missing or unparsable input. Non-constant expressions evaluate to null or empty, and
 * an empty Value is replaced by sample data chosen from the symbology, so the preview has data to
 * encode.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using BarCodeStyle = GrapeCity.QuaveRen.SectionReportModel.BarCodeStyle;
using Rotation = GrapeCity.QuaveRen.SectionReportModel.Rotation;
using ErrorCorrectionLevel = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.ErrorCorrectionLevel;
using Mask = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.Mask;
using DataElementStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle;

namespace GrapeCity.QuaveRen.Rendering.Components.Barcode
{
  /// <summary>
  /// This class is used by the design-time logic for the barcode rendering. It imitates the real barcode report item.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  sealed internal class DesignerHelper
  {
    #region Private Members

    /// <summary>
    /// Report item definition that every DesignTimeBarcode reads its custom properties, style,
    /// position and size from. The constructor guarantees it is not null.
    /// </summary>
    private readonly CustomReportItem _barcode;
    /// <summary>
    /// Evaluator for constant expressions. It is also passed to DesignStyle. Unlike the definition,
    /// it is stored without a null check.
    /// </summary>
    private readonly IExpressionEvaluatorService _expressionContext;

    #endregion Private Members

    #region Constructors

    /// <summary>
    /// Only the definition is validated: a null definition throws ArgumentNullException. The
    /// expression context is stored as given.
    /// </summary>
    public DesignerHelper(CustomReportItem reportItemDefinition, IExpressionEvaluatorService expressionContext)
    {
      if (reportItemDefinition == null)
      {
        throw new ArgumentNullException(nameof(reportItemDefinition), "DesignerHelper: reportItemDefinition is not specified");
      }

      _barcode = reportItemDefinition;
      _expressionContext = expressionContext;
    }

    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Paints the barcode into the whole of size on graphics. On success errorMessage is empty. A
    /// BarCodeException becomes a localized message instead of propagating. Any other exception
    /// propagates after the graphics state has been restored.
    /// </summary>
    public void Render(Graphics graphics, SizeF size, out string errorMessage)
    {
      if (graphics == null)
        throw new ArgumentNullException(nameof(graphics), "DesignerHelper: graphics is null");

      // An out parameter must be assigned before any exit, and starting with empty means a normal
      // return reports no error.
      errorMessage = String.Empty;

      // A new wrapper on each call builds its style and text layout service from the definition as
      // it is now, so edits made between renders show up.
      var barcodeItem = new DesignTimeBarcode(this);

      // The state is saved before clearing and drawing, so the Restore in finally undoes whatever
      // the renderer changed on graphics, even when rendering throws.
      GraphicsState gs = graphics.Save();
      try
      {
        // The whole surface is cleared to white first, so leftovers from an earlier paint do not
        // show through the barcode's gaps.
        graphics.Clear(Color.White);
        var style = barcodeItem.StyleEvaluator;
        // The content rectangle is inset by the four paddings converted with ToTwips and
        // subtracted from size directly, so size is taken to be in the same unit. For example,
        // size 1440 by 720 with 144 on every side gives a rectangle at (144,144) that is 1152 by
        // 432. Paddings larger than size give a negative width or height, which is passed on
        // unchanged.
        var rect = new RectangleF(
            style.PaddingLeft.ToTwips(),
            style.PaddingTop.ToTwips(),
            size.Width - (style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips()),
            size.Height - (style.PaddingTop.ToTwips() + style.PaddingBottom.ToTwips()));
            // The renderer receives the padded content rectangle and the full unpadded bounds. It
            // also receives a GDI canvas over graphics in point units, a text metrics provider
            // built on the shared fonts factory, and the ErrBarcodeFit resource text.
            BarcodeGraphicalRenderer.RenderBarcode(barcodeItem, rect,
                new RectangleF(PointF.Empty, size),
                Drawing.Gdi.GraphicsCanvasFactory.Create(graphics, GraphicsUnit.Point),
                new TextMetricsProvider(FontsFactory.Instance, true),
                CommonResources.ErrBarcodeFit);
      }
      catch (BarCodeException e)
      {
        // The resource key is "BarcodeError_" followed by the exception's ErrorCode. If no
        // resource has that key, ResourceManager.GetString returns null, so errorMessage can end
        // up null rather than empty.
        errorMessage = CommonResources.ResourceManager.GetString("BarcodeError_" + e.ErrorCode);
      }
      finally
      {
        // Runs on success and on any exception, so the caller's Graphics comes back in the state
        // it was handed in.
        graphics.Restore(gs);
      }
    }

    /// <summary>
    /// Gives a value only for constant expressions. A null expression info logs a trace warning and
    /// returns null, and a non-constant expression returns null silently. Callers such as Value
    /// treat null as "no value".
    /// </summary>
    internal object Evaluate(ExpressionInfo exInfo)
    {
      if (exInfo == null)
      {
        Trace.TraceWarning("ReportItem.EvaluateAsString: An empty expression information.");
        return null;
      }
      // Can't evaluate non-constant expressions in RI context
      if (!exInfo.IsConstant)
      {
        return null;
      }
      // Only constant expressions reach the evaluator, so the result does not depend on any data
      // row. Its runtime type is whatever the expression produces.
      return _expressionContext.Evaluate(exInfo);
    }

    /// <summary>
    /// Applies the same gates as Evaluate, but returns an empty string where Evaluate returns null.
    /// The value is converted with the current culture, so a constant 1234.5 may read "1234,5"
    /// under a culture that uses a decimal comma. A null evaluation result converts to an empty
    /// string.
    /// </summary>
    internal string EvaluateAsString(ExpressionInfo exInfo)
    {
      if (exInfo == null)
      {
        Trace.TraceWarning("ReportItem.EvaluateAsString: An empty expression information.");
        return String.Empty;
      }
      // Can't evaluate non-constant expressions in RI context
      if (!exInfo.IsConstant)
      {
        return String.Empty;
      }
      // Convert.ToString with an explicit culture keeps number and date text consistent with the
      // designer's current culture.
      return Convert.ToString(_expressionContext.Evaluate(exInfo), CultureInfo.CurrentCulture);
    }
    #endregion Public Methods

    #region Barcode Helper Subclass

    /// <summary>
    /// Represents the barcode report item with all values evaluated for design-time.
    /// </summary>
    sealed class DesignTimeBarcode : IBarcodeReportItem
    {
      /// <summary>
      /// Custom property collection taken from the definition once at construction. Every
      /// BarcodeUtils lookup below reads from it, and a null collection makes every lookup return
      /// its default.
      /// </summary>
      private readonly CustomPropertyDefinitionCollection _customProperties;
      private readonly DesignerHelper _helper;
      /// <summary>
      /// DesignStyle built over the definition's style and evaluator. It is exposed as
      /// StyleEvaluator and supplies padding, font, alignment, language and formatting.
      /// </summary>
      private readonly IStyle _style;
      /// <summary>
      /// Formats values for captions, using the language from _style.
      /// </summary>
      private readonly ITextLayoutService _textLayoutService;


      /// <summary>
      /// The fields are set in dependency order: the text layout service needs _style.Language, so
      /// _style must exist first.
      /// </summary>
      public DesignTimeBarcode(DesignerHelper helper)
      {
        _helper = helper;
        _customProperties = _helper._barcode.CustomProperties;
        _style = new DesignStyle(_helper._barcode.Style, _helper._expressionContext);
        _textLayoutService = new TextLayoutService(_style.Language);
      }

      /// <summary>
      /// Formats Value, which may be sample data, through the style, so the caption shows what the
      /// preview encodes.
      /// </summary>
      public string FormattedValue
      {
        get { return _textLayoutService.Format(Value, StyleEvaluator); }
      }

      public string FormattedSupplementValue
      {
        // SupplementValue gets no sample substitution, so this formats whatever that evaluation
        // yields, including null.
        get { return _textLayoutService.Format(SupplementValue, StyleEvaluator); }
      }

      public StringAlignmentEx CaptionAlignment
      {
        get
        {
          // Maps the style's TextAlign onto a caption alignment. Unknown or empty alignments give
          // Center.
          return BarcodeUtils.GetHorizontalAlignment(StyleEvaluator);
        }
      }

      public FontInfo FontInfo
      {
        // A new FontInfo is built on each get from the current style. The font size is converted
        // to points while family, style, weight and decoration pass through.
        get { return new FontInfo(StyleEvaluator.FontFamily, StyleEvaluator.FontSize.ToPoints(), StyleEvaluator.FontStyle, StyleEvaluator.FontWeight, StyleEvaluator.TextDecoration); }
      }

      public float NWRatio
      {
        // The ratio is parsed with the invariant culture. It is 0 when the property is absent or
        // not a number.
        get { return BarcodeUtils.GetCustomPropertyAsFloat(BarcodeUtils.BarcodeConstants.NWRatioPropertyName, BarcodeUtils.BarcodeConstants.NWRatioDefault, _customProperties); }
      }

      public Encoding QRCodeEncoding
      {
        get
        {
          // The property holds a code page number. When it is absent or not an integer, the code
          // page of BarCodeEncodingDefault is used.
          var encodeValue = BarcodeUtils.GetCustomPropertyAsInteger(BarcodeUtils.BarcodeConstants.QRCodeEncodingPropertyName,
            BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault.CodePage, _customProperties);

          try
          {
            // Encoding.GetEncoding rejects out-of-range or unknown code pages with
            // ArgumentException or ArgumentOutOfRangeException. Both are handled below by logging
            // and returning the default encoding.
            return Encoding.GetEncoding(encodeValue);
          }
          catch (ArgumentException ex)
          {
            Trace.TraceError("The value is not a valid CodePage.");
          }

          return BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault;
        }
      }

      public Length SupplementSpacing
      {
        // Length.Empty is returned when no spacing is set, leaving the spacing choice to the
        // renderer.
        get { return BarcodeUtils.GetCustomPropertyAsLength(BarcodeUtils.BarcodeConstants.SupplementSpacingPropertyName, Length.Empty, _customProperties); }
      }
      /// <summary>
      /// Position and size come straight from the definition rather than from custom properties, so
      /// they need no parsing or fallback.
      /// </summary>
      public Length Left { get { return _helper._barcode.Left; } }
      public Length Top { get { return _helper._barcode.Top; } }
      public Length Width { get { return _helper._barcode.Width; } }
      public Length Height { get { return _helper._barcode.Height; } }
      public Length QuietZoneLeft
      {
        // The left and right quiet zones share the "0.0in" default, while top and bottom have
        // their own defaults.
        get { return BarcodeUtils.GetCustomPropertyAsLength(BarcodeUtils.BarcodeConstants.QuietZoneLeftPropertyName, BarcodeUtils.BarcodeConstants.QuietZoneDefault, _customProperties); }
      }
      public Length QuietZoneRight
      {
        get { return BarcodeUtils.GetCustomPropertyAsLength(BarcodeUtils.BarcodeConstants.QuietZoneRightPropertyName, BarcodeUtils.BarcodeConstants.QuietZoneDefault, _customProperties); }
      }
      public Length QuietZoneTop
      {
        get { return BarcodeUtils.GetCustomPropertyAsLength(BarcodeUtils.BarcodeConstants.QuietZoneTopPropertyName, BarcodeUtils.BarcodeConstants.QuietZoneTopDefault, _customProperties); }
      }
      public Length QuietZoneBottom
      {
        get { return BarcodeUtils.GetCustomPropertyAsLength(BarcodeUtils.BarcodeConstants.QuietZoneBottomPropertyName, BarcodeUtils.BarcodeConstants.QuietZoneBottomDefault, _customProperties); }
      }
      public Length NarrowBarWidth
      {
        // Length.Empty is returned when unset, as it is for BarHeight and SupplementBarHeight.
        get { return BarcodeUtils.GetCustomPropertyAsLength(BarcodeUtils.BarcodeConstants.NarrowBarWidthPropertyName, Length.Empty, _customProperties); }
      }
      public Length BarHeight
      {
        get { return BarcodeUtils.GetCustomPropertyAsLength(BarcodeUtils.BarcodeConstants.BarHeightPropertyName, Length.Empty, _customProperties); }
      }
      public Length SupplementBarHeight
      {
        get { return BarcodeUtils.GetCustomPropertyAsLength(BarcodeUtils.BarcodeConstants.SupplementBarHeightPropertyName, Length.Empty, _customProperties); }
      }
      public object Value
      {
        get
        {
          // A missing property falls back to the EmptyString expression. A non-constant expression
          // evaluates to null through the helper.
          var result = EvaluateCustomPropertyAsObject(BarcodeUtils.BarcodeConstants.ValuePropertyName, ExpressionInfo.EmptyString);
          // Only null or a zero-length string triggers the sample. A value of another type, such
          // as the number 0, or a whitespace-only string is returned as is.
          if ((result == null) || ((result as string) != null) && ((string)result).Length == 0)
          {
            // use sample data for design-time
            return BarcodeUtils.GetSampleBarcodeData(this.Symbology);
          }
          return result;
        }
      }
      public object SupplementValue
      {
        // Unlike Value, an empty or non-constant supplement is returned unchanged, with no sample
        // data.
        get { return EvaluateCustomPropertyAsObject(BarcodeUtils.BarcodeConstants.SupplementValuePropertyName, ExpressionInfo.EmptyString); }
      }
      public string InvalidBarcodeText
      {
        // When the property is absent, the localized BarcodeError_BadValue text is wrapped as an
        // expression and evaluated like any other. A non-constant stored expression yields an
        // empty string.
        get { return EvaluateCustomPropertyAsString(BarcodeUtils.BarcodeConstants.InvalidBarcodeTextPropertyName, ExpressionInfo.FromString(CommonResources.BarcodeError_BadValue)); }
      }

      // There can be any type of Value in the ExpressionInfo
      private object EvaluateCustomPropertyAsObject(string propertyName, ExpressionInfo defaultValue)
      {
        // The stored expression is used whenever the property exists. The default applies only
        // when the collection is null or the property is missing.
        ExpressionInfo exInfo = BarcodeUtils.GetCustomPropertyAsExpression(propertyName, defaultValue, _customProperties);
        return _helper.Evaluate(exInfo);
      }

      // There is only string value in the ExpressionInfo for such properties
      private string EvaluateCustomPropertyAsString(string propertyName, ExpressionInfo defaultValue)
      {
        // Same lookup as the object variant, but the result is converted with the current culture
        // and never null.
        ExpressionInfo exInfo = BarcodeUtils.GetCustomPropertyAsExpression(propertyName, defaultValue, _customProperties);
        return _helper.EvaluateAsString(exInfo);
      }

      public bool CaptionGrouping
      {
        // The text must read "True" or "False", in any case. Text such as "1" or "yes" is traced
        // and gives the default, true.
        get { return BarcodeUtils.GetCustomPropertyAsBoolean(BarcodeUtils.BarcodeConstants.CaptionGroupingPropertyName, BarcodeUtils.BarcodeConstants.CaptionGroupingDefault, _customProperties); }
      }
      public bool CheckSum
      {
        // Defaults to true, so a checksum is computed unless the property explicitly says False.
        get { return BarcodeUtils.GetCustomPropertyAsBoolean(BarcodeUtils.BarcodeConstants.CheckSumPropertyName, BarcodeUtils.BarcodeConstants.CheckSumDefault, _customProperties); }
      }
      public bool Code49Grouping
      {
        get { return BarcodeUtils.GetCustomPropertyAsBoolean(BarcodeUtils.BarcodeConstants.Code49GroupingPropertyName, BarcodeUtils.BarcodeConstants.Code49GroupingDefault, _customProperties); }
      }
      public bool QRCodeConnection
      {
        get { return BarcodeUtils.GetCustomPropertyAsBoolean(BarcodeUtils.BarcodeConstants.QRCodeConnectionPropertyName, BarcodeUtils.BarcodeConstants.QRCodeConnectionDefault, _customProperties); }
      }
      public int RssExpandedStackedRowCount
      {
        // Defaults to 2 rows. Text that cannot be parsed as an integer also falls back to 2.
        get { return BarcodeUtils.GetCustomPropertyAsInteger(BarcodeUtils.BarcodeConstants.RssExpandedStackedRowCountPropertyName, BarcodeUtils.BarcodeConstants.RssExpandedStackedRowCountDefault, _customProperties); }
      }
      /// <summary>
      /// The value is read from the "dd:Resolution" property and defaults to 96.
      /// </summary>
      public int Ean128Fnc1Dpi
      {
        get { return BarcodeUtils.GetCustomPropertyAsInteger(BarcodeUtils.BarcodeConstants.Ean128Fnc1DpiPropertyName, BarcodeUtils.BarcodeConstants.Ean128Fnc1DpiDefault, _customProperties); }
      }
      public int Pdf417OptionsColumns
      {
        // Columns and Rows both default to -1 when absent or unparsable.
        get { return BarcodeUtils.GetCustomPropertyAsInteger(BarcodeUtils.BarcodeConstants.ColumnsPropertyName, BarcodeUtils.BarcodeConstants.ColumnsDefault, _customProperties); }
      }
      public int Pdf417OptionsRows
      {
        get { return BarcodeUtils.GetCustomPropertyAsInteger(BarcodeUtils.BarcodeConstants.RowsPropertyName, BarcodeUtils.BarcodeConstants.RowsDefault, _customProperties); }
      }
      public int QRCodeConnectionNumber
      {
        get { return BarcodeUtils.GetCustomPropertyAsInteger(BarcodeUtils.BarcodeConstants.QRCodeConnectionNumberPropertyName, BarcodeUtils.BarcodeConstants.QRCodeConnectionNumberDefault, _customProperties); }
      }
      public int QRCodeVersion
      {
        // Defaults to -1 when the property is absent or not an integer.
        get { return BarcodeUtils.GetCustomPropertyAsInteger(BarcodeUtils.BarcodeConstants.QRCodeVersionPropertyName, BarcodeUtils.BarcodeConstants.QRCodeVersionDefault, _customProperties); }
      }
      public int Ean128Fnc1ModuleSize
      {
        get { return BarcodeUtils.GetCustomPropertyAsInteger(BarcodeUtils.BarcodeConstants.Ean128Fnc1ModuleSizePropertyName, BarcodeUtils.BarcodeConstants.Ean128Fnc1ModuleSizeDefault, _customProperties); }
      }
      public int Ean128Fnc1BarAdjust
      {
        get { return BarcodeUtils.GetCustomPropertyAsInteger(BarcodeUtils.BarcodeConstants.Ean128Fnc1BarAdjustPropertyName, BarcodeUtils.BarcodeConstants.Ean128Fnc1BarAdjustDefault, _customProperties); }
      }
      public int Code49GroupNumber
      {
        get { return BarcodeUtils.GetCustomPropertyAsInteger(BarcodeUtils.BarcodeConstants.Code49GroupNumberPropertyName, BarcodeUtils.BarcodeConstants.Code49GroupNumberDefault, _customProperties); }
      }
      public BarCodeCaptionPosition CaptionLocation
      {
        // Parsed case-insensitively through GetCustomPropertyAsEnum, so "below" and "Below" give
        // the same position. Failures give None.
        get { return BarcodeUtils.GetCustomPropertyAsEnum(BarcodeUtils.BarcodeConstants.CaptionLocationPropertyName, BarcodeUtils.BarcodeConstants.CaptionLocationDefault, _customProperties); }
      }
      public BarCodeStyle Symbology
      {
        get
        {
          // An absent or empty symbology means Ansi39, without attempting a parse.
          var symbologyValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.SymbologyPropertyName, _customProperties);
          if (!string.IsNullOrEmpty(symbologyValue))
          {
            // The text is first matched case-insensitively against the Symbology names. On a match
            // it is parsed as Symbology, and the numeric value is cast to BarCodeStyle, landing on
            // whichever member shares that number. Otherwise it is parsed as BarCodeStyle
            // directly. A numeric string such as "5" is accepted by Enum.Parse even when no member
            // has that value.
            try
            {
              // EAN_13 is C_EAN_13 in the barcode library. The workaround is to convert EAN_13 to Symbology type(barcode library type).
              return Enum.GetNames(typeof(Symbology)).Any(n => n.Equals(symbologyValue, StringComparison.OrdinalIgnoreCase))
                  ? (BarCodeStyle)(Symbology)Enum.Parse(typeof(Symbology), symbologyValue, true)
                  : (BarCodeStyle)Enum.Parse(typeof(BarCodeStyle), symbologyValue, true);
            }
            catch (ArgumentException)
            {
              // An unrecognised name gives the same Ansi39 fallback as an empty value. The preview
              // then draws Ansi39 sample data rather than failing.
              Trace.TraceError("Unable to convert value to type of Symbology.");
              return BarCodeStyle.Ansi39;
            }
          }

          return BarCodeStyle.Ansi39;
        }
      }
      public Rotation Rotation
      {
        get
        {
          // Rotation names are parsed case-insensitively. Absent, empty or unknown text gives
          // None.
          var rotationValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.RotationPropertyName, _customProperties);
          if (!string.IsNullOrEmpty(rotationValue))
          {
            try
            {
              return (Rotation)Enum.Parse(typeof(Rotation), rotationValue, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of Rotation.");
              return Rotation.None;
            }
          }

          return Rotation.None;
        }
      }
      public BarCodeCaptionPosition SupplementCaptionLocation
      {
        // Unlike the main caption, the supplement caption defaults to Above.
        get { return BarcodeUtils.GetCustomPropertyAsEnum(BarcodeUtils.BarcodeConstants.SupplementOptionsCaptionLocationPropertyName, BarcodeUtils.BarcodeConstants.SupplementCaptionLocationDefault, _customProperties); }
      }
      public Pdf417Type Pdf417OptionsType
      {
        get
        {
          // Absent or unknown text gives Normal, after a trace error for the unknown case.
          var typeValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.Pdf417TypePropertyName, _customProperties);
          if (!string.IsNullOrEmpty(typeValue))
          {
            try
            {
              return (Pdf417Type)Enum.Parse(typeof(Pdf417Type), typeValue, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of Pdf417Type.");
              return Pdf417Type.Normal;
            }
          }

          return Pdf417Type.Normal;
        }
      }
      public ErrorCorrectionLevel Pdf417ErrorCorrectionLevel
      {
        get
        {
          // Absent or unknown text gives Level0.
          var correctionLevelValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.ErrorCorrectionLevelPropertyName, _customProperties);
          if (!string.IsNullOrEmpty(correctionLevelValue))
          {
            try
            {
              return (ErrorCorrectionLevel)Enum.Parse(typeof(ErrorCorrectionLevel), correctionLevelValue, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of ErrorCorrectionLevel.");
              return ErrorCorrectionLevel.Level0;
            }
          }

          return ErrorCorrectionLevel.Level0;
        }
      }
      public QRCodeErrorLevel QRCodeErrorLevel
      {
        get
        {
          // Absent or unknown text gives error level L.
          var errorLevelValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.QRCodeErrorLevelPropertyName, _customProperties);
          if (!string.IsNullOrEmpty(errorLevelValue))
          {
            try
            {
              return (QRCodeErrorLevel)Enum.Parse(typeof(QRCodeErrorLevel), errorLevelValue, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of ErrorLevel.");
              return QRCodeErrorLevel.L;
            }
          }

          return QRCodeErrorLevel.L;
        }
      }
      public Model QRCodeModel
      {
        get
        {
          // Absent or unknown text gives Model2.
          var modelValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.QRCodeModelPropertyName, _customProperties);
          if (!string.IsNullOrEmpty(modelValue))
          {
            try
            {
              return (Model)Enum.Parse(typeof(Model), modelValue, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of Model.");
              return Model.Model2;
            }
          }

          return Model.Model2;
        }
      }
      public Mask QRCodeMask
      {
        get
        {
          // Absent or unknown text gives Auto, leaving mask selection to the barcode library.
          var maskValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.QRCodeMaskPropertyName, _customProperties);
          if (!string.IsNullOrEmpty(maskValue))
          {
            try
            {
              return (Mask)Enum.Parse(typeof(Mask), maskValue, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of Mask.");
              return Mask.Auto;
            }
          }

          return Mask.Auto;
        }
      }
      /// <summary>
      /// Returns the same DesignStyle instance for the whole life of this wrapper.
      /// </summary>
      public IStyle StyleEvaluator => _style;

      public GrapeCity.QuaveRen.BarCodes.DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSize
      {
        get
        {
          // Each DataMatrix enum option uses GetCustomPropertyAsEnum with its own default from
          // BarcodeConstants.
          return BarcodeUtils.GetCustomPropertyAsEnum(
            BarcodeUtils.BarcodeConstants.DataMatrixEcc000_140SymbolSizePropertyName
            , BarcodeUtils.BarcodeConstants.DataMatrixEcc000_140SymbolSizeDefault
            , _customProperties);
        }
      }

      public GrapeCity.QuaveRen.BarCodes.DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingMode
      {
        get
        {
          return BarcodeUtils.GetCustomPropertyAsEnum(
            BarcodeUtils.BarcodeConstants.DataMatrixEcc200EncodingModePropertyName
            , BarcodeUtils.BarcodeConstants.DataMatrixEcc200EncodingModeDefault
            , _customProperties);
        }
      }

      public GrapeCity.QuaveRen.BarCodes.DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSize
      {
        get
        {
          return BarcodeUtils.GetCustomPropertyAsEnum(
            BarcodeUtils.BarcodeConstants.DataMatrixEcc200SymbolSizePropertyName
            , BarcodeUtils.BarcodeConstants.DataMatrixEcc200SymbolSizeDefault
            , _customProperties);
        }
      }

      public GrapeCity.QuaveRen.BarCodes.DataMatrixEccMode DataMatrixEccMode
      {
        get
        {
          return BarcodeUtils.GetCustomPropertyAsEnum(
            BarcodeUtils.BarcodeConstants.DataMatrixEccModePropertyName
            , BarcodeUtils.BarcodeConstants.DataMatrixEccModeDefault
            , _customProperties);
        }
      }

      public byte DataMatrixFileIdentifier
      {
        get
        {
          // Convert.ToByte accepts only 0 to 255. Text outside that range raises
          // OverflowException, which GetCustomPropertyAsByte does not catch.
          return BarcodeUtils.GetCustomPropertyAsByte(
            BarcodeUtils.BarcodeConstants.DataMatrixFileIdentifierPropertyName
            , BarcodeUtils.BarcodeConstants.DataMatrixFileIdentifierDefault
            , _customProperties);
        }
      }

      public int DataMatrixStructureNumber
      {
        get
        {
          // Parsed with the current culture through Convert.ToInt32. The default is 0.
          return BarcodeUtils.GetCustomPropertyAsInteger(
            BarcodeUtils.BarcodeConstants.DataMatrixStructureNumberPropertyName
            , BarcodeUtils.BarcodeConstants.DataMatrixStructureNumberDefault
            , _customProperties);
        }
      }

      public bool DataMatrixStructuredAppend
      {
        get
        {
          // Only "True" or "False" text is accepted; anything else gives false.
          return BarcodeUtils.GetCustomPropertyAsBoolean(
            BarcodeUtils.BarcodeConstants.DataMatrixStructuredAppendPropertyName
            , BarcodeUtils.BarcodeConstants.DataMatrixStructuredAppendDefault
            , _customProperties);
        }
      }

      public Encoding DataMatrixEncoding
      {
        get
        {
          // Follows the same code page lookup and fallback as QRCodeEncoding, but reads its own
          // property.
          var encodeValue = BarcodeUtils.GetCustomPropertyAsInteger(
            BarcodeUtils.BarcodeConstants.DataMatrixEncodingPropertyName,
            BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault.CodePage, _customProperties);

          try
          {
            // An invalid code page is caught below and replaced by BarCodeEncodingDefault.
            return Encoding.GetEncoding(encodeValue);
          }
          catch (ArgumentException)
          {
            Trace.TraceError("The value is not a valid CodePage.");
          }

          return BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault;
        }
      }

      public GrapeCity.QuaveRen.BarCodes.MicroPDF417SymbolCompactionMode MicroPDF417CompactionMode
      {
        get
        {
          // Absent or unknown text gives Auto compaction.
          return BarcodeUtils.GetCustomPropertyAsEnum(
            BarcodeUtils.BarcodeConstants.MicroPDF417CompactionModePropertyName
            , BarcodeUtils.BarcodeConstants.MicroPDF417CompactionModeDefault
            , _customProperties);
        }
      }

      public GrapeCity.QuaveRen.BarCodes.MicroPDF417SymbolVersion MicroPDF417Version
      {
        get
        {
          // Absent or unknown text gives ColumnPriorAuto.
          return BarcodeUtils.GetCustomPropertyAsEnum(
            BarcodeUtils.BarcodeConstants.MicroPDF417VersionPropertyName
            , BarcodeUtils.BarcodeConstants.MicroPDF417VersionDefault
            , _customProperties);
        }
      }

      public int MicroPDF417SegmentIndex
      {
        get
        {
          // The segment index, segment count and file ID all default to 0 when absent or not
          // integers.
          return BarcodeUtils.GetCustomPropertyAsInteger(
            BarcodeUtils.BarcodeConstants.MicroPDF417SegmentIndexPropertyName
            , BarcodeUtils.BarcodeConstants.MicroPDF417SegmentIndexDefault
            , _customProperties);
        }
      }

      public int MicroPDF417SegmentCount
      {
        get
        {
          return BarcodeUtils.GetCustomPropertyAsInteger(
            BarcodeUtils.BarcodeConstants.MicroPDF417SegmentCountPropertyName
            , BarcodeUtils.BarcodeConstants.MicroPDF417SegmentCountDefault
            , _customProperties);
        }
      }

      public int MicroPDF417FileID
      {
        get
        {
          return BarcodeUtils.GetCustomPropertyAsInteger(
            BarcodeUtils.BarcodeConstants.MicroPDF417FileIDPropertyName
            , BarcodeUtils.BarcodeConstants.MicroPDF417FileIDDefault
            , _customProperties);
        }
      }

      public GrapeCity.QuaveRen.BarCodes.GS1CompositeType GS1CompositeType
      {
        get
        {
          return BarcodeUtils.GetCustomPropertyAsEnum(
            BarcodeUtils.BarcodeConstants.GS1CompositeTypePropertyName
            , BarcodeUtils.BarcodeConstants.GS1CompositeTypeDefault
            , _customProperties);
        }
      }

      public object GS1CompositeValue
      {
        // Evaluated like SupplementValue, so it is null for a non-constant expression and gets no
        // sample substitution.
        get { return EvaluateCustomPropertyAsObject(BarcodeUtils.BarcodeConstants.GS1CompositeValuePropertyName, ExpressionInfo.EmptyString); }
      }

      public string FormattedGS1CompositeValue
      {
        // Formats the composite value through the same style and language as the main value.
        get {  return _textLayoutService.Format(GS1CompositeValue, StyleEvaluator); }
      }

      public GrapeCity.QuaveRen.BarCodes.MicroQRCodeErrorLevel MicroQrErrorLevel
      {
        get
        {
          // Absent or unknown text gives L.
          var errorLevelValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.MicroQRCodeErrorLevelPropertyName, _customProperties);
          if (!string.IsNullOrEmpty(errorLevelValue))
          {
            try
            {
              return (GrapeCity.QuaveRen.BarCodes.MicroQRCodeErrorLevel)Enum.Parse(typeof(GrapeCity.QuaveRen.BarCodes.MicroQRCodeErrorLevel), errorLevelValue, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of MicroQRCodeErrorLevel.");
              return GrapeCity.QuaveRen.BarCodes.MicroQRCodeErrorLevel.L;
            }
          }

          return GrapeCity.QuaveRen.BarCodes.MicroQRCodeErrorLevel.L;
        }
      }

      public GrapeCity.QuaveRen.BarCodes.MicroQRCodeMask MicroQrMask
      {
        get
        {
          // Absent or unknown text gives Auto.
          var maskValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.MicroQrMaskPropertyName, _customProperties);
          if (!string.IsNullOrEmpty(maskValue))
          {
            try
            {
              return (GrapeCity.QuaveRen.BarCodes.MicroQRCodeMask)Enum.Parse(typeof(GrapeCity.QuaveRen.BarCodes.MicroQRCodeMask), maskValue, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of MicroQRCodeMask.");
              return GrapeCity.QuaveRen.BarCodes.MicroQRCodeMask.Auto;
            }
          }

          return GrapeCity.QuaveRen.BarCodes.MicroQRCodeMask.Auto;
        }
      }

      public GrapeCity.QuaveRen.BarCodes.MicroQRVersion MicroQrVersion
      {
        get
        {
          // Absent or unknown text gives Auto, so the library picks the version.
          var versionValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.MicroQRCodeVersionPropertyName, _customProperties);
          if (!string.IsNullOrEmpty(versionValue))
          {
            try
            {
              return (GrapeCity.QuaveRen.BarCodes.MicroQRVersion)Enum.Parse(typeof(GrapeCity.QuaveRen.BarCodes.MicroQRVersion), versionValue, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of MicroQRVersion.");
              return GrapeCity.QuaveRen.BarCodes.MicroQRVersion.Auto;
            }
          }

          return GrapeCity.QuaveRen.BarCodes.MicroQRVersion.Auto;
        }
      }

      public int MicroQrEncoding
      {
        get
        {
          // Unlike QRCodeEncoding, this returns the raw code page number with no GetEncoding
          // check. An invalid number reaches the consumer unchanged.
          return BarcodeUtils.GetCustomPropertyAsInteger(
            BarcodeUtils.BarcodeConstants.MicroQRCodeEncodingPropertyName
            , BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault.CodePage
            , _customProperties);
        }
      }

      public GrapeCity.QuaveRen.BarCodes.MaxiCodeMode MaxiCodeMode
      {
        get
        {
          // Absent or unknown text gives Mode4.
          var modeValue = BarcodeUtils.GetCustomPropertyAsString(BarcodeUtils.BarcodeConstants.MaxiCodeModePropertyName, _customProperties);
          if (!string.IsNullOrEmpty(modeValue))
          {
            try
            {
              return (GrapeCity.QuaveRen.BarCodes.MaxiCodeMode)Enum.Parse(typeof(GrapeCity.QuaveRen.BarCodes.MaxiCodeMode), modeValue, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of MaxiCodeMode.");
              return GrapeCity.QuaveRen.BarCodes.MaxiCodeMode.Mode4;
            }
          }

          return GrapeCity.QuaveRen.BarCodes.MaxiCodeMode.Mode4;
        }
      }

      #region Utilities Class
      //just helpers to minimize the methods' complexity of the parent class
      private static class BarcodeUtils
      {
        #region internal members

        /// <summary>
        /// Returns a fixed sample string for each symbology, for use when Value has nothing to
        /// show. Symbologies not listed, including Ansi39, get "1234567".
        /// </summary>
        internal static string GetSampleBarcodeData(BarCodeStyle symbology)
        {
          switch (symbology)
          {
            case BarCodeStyle.Pharmacode:
              return "3";

            case BarCodeStyle.PostNet:
              return "43231";

            // these symbols do not have free barcode font encoding the format SAMPLE (12345ABC) so sample data is SAMPLE.
            case BarCodeStyle.Code39:
            case BarCodeStyle.Code39x:
            case BarCodeStyle.Code_93:
            case BarCodeStyle.Code93x:
            case BarCodeStyle.RM4SCC:
            case BarCodeStyle.QRCode:
            case BarCodeStyle.Code49:
            case BarCodeStyle.Pdf417:
            case BarCodeStyle.MicroPDF417:
            case BarCodeStyle.MicroQRCode:
              return "SAMPLE";

            // Each numeric sample has the digit count its symbology expects. Changing a sample can
            // make the preview fail with a BarCodeException instead of drawing.
            case BarCodeStyle.EAN_13:
              return "012345678901";

            case BarCodeStyle.ISBN:
              return "0123456789";

            case BarCodeStyle.ISSN:
              return "1234567";

            case BarCodeStyle.ISMN:
            case BarCodeStyle.GS1QRCode:
              return "12345678";

            case BarCodeStyle.UPC_A:
              return "12345678901";

            case BarCodeStyle.Code_2_of_5:
            case BarCodeStyle.Code25intlv:
            case BarCodeStyle.Code_128_C:
              return "12345678";

            case BarCodeStyle.PZN:
              return "1234567";

            case BarCodeStyle.UPC_E0:
              return "123456";

            case BarCodeStyle.IntelligentMail:
              return "83670525309322821845";

            case BarCodeStyle.IntelligentMailPackage:
              return "9212391234567812345671";

            case BarCodeStyle.RSSExpanded:
            case BarCodeStyle.RSSExpandedStacked:
              return "01906141410000153202000150";

            case BarCodeStyle.SSCC_18:
              return "01234567890123456";

            case BarCodeStyle.HIBCCode128:
            case BarCodeStyle.HIBCCode39:
              return "A12345/$3C001L";

            case BarCodeStyle.ITF14:
              return "04601234567893";

            case BarCodeStyle.MaxiCode:
              return "123456789840000";
            default:
              // Reached for Ansi39, the fallback symbology, and for any style not listed above.
              return "1234567";
          }
        }

        /// <summary>
        /// Maps TextAlign case-insensitively with the invariant culture: "Right" gives Far and
        /// "Left" gives Near. Any other text, such as "Center" or "Justify", gives Center. A null
        /// style throws ArgumentNullException.
        /// </summary>
        internal static StringAlignmentEx GetHorizontalAlignment(IStyle style)
        {
          if (style == null)
            throw new ArgumentNullException(nameof(style));

          string value = style.TextAlign;

          // If the style isn't specified, then we'll center the caption
          if (string.IsNullOrEmpty(value) || string.Compare(value, "General", true, CultureInfo.InvariantCulture) == 0)
            return StringAlignmentEx.Center;

          // For example, "RIGHT" matches here and gives Far.
          if (string.Compare(value, "Right", true, CultureInfo.InvariantCulture) == 0)
            return StringAlignmentEx.Far;

          if (string.Compare(value, "Left", true, CultureInfo.InvariantCulture) == 0)
            return StringAlignmentEx.Near;

          return StringAlignmentEx.Center;
        }

        /// <summary>
        /// Returns the definition's stored expression as is when the property exists, even if that
        /// expression is null. The default applies only when the collection is null or the indexer
        /// yields null.
        /// </summary>
        internal static ExpressionInfo GetCustomPropertyAsExpression(string propertyName, ExpressionInfo defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
          if (customProperties != null)
          {
            CustomPropertyDefinition def = customProperties[propertyName];
            if (def != null)
            {
              return def.Value;
            }
          }
          return defaultValue;
        }

        /// <summary>
        /// Builds a Length from the property's text, such as "0.25in". Unlike the numeric helpers,
        /// it catches no exception, so a parse failure in Length propagates to the caller.
        /// </summary>
        internal static Length GetCustomPropertyAsLength(string propertyName, Length defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
          if (customProperties != null)
          {
            CustomPropertyDefinition def = customProperties[propertyName];
            if (def != null)
            {
              return new Length(def.Value.ToString());
            }
          }
          return defaultValue;
        }

        /// <summary>
        /// Returns the property's text, or an empty string when it is absent. The enum getters
        /// treat empty as "use the default".
        /// </summary>
        internal static string GetCustomPropertyAsString(string propertyName, CustomPropertyDefinitionCollection customProperties)
        {
          if (customProperties != null)
          {
            CustomPropertyDefinition def = customProperties[propertyName];
            if (def != null)
            {
              return def.Value.ToString();
            }
          }
          return string.Empty;
        }

        /// <summary>
        /// Parses case-insensitively, so "model1" matches Model1. Numeric text like "1" is accepted
        /// even when no member has that value. A failed parse raises ArgumentException, which is
        /// traced before returning defaultValue.
        /// </summary>
        internal static T GetCustomPropertyAsEnum<T>(string propertyName, T defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
          var value = GetCustomPropertyAsString(propertyName, customProperties);
          if (!string.IsNullOrEmpty(value))
          {
            try
            {
              return (T)Enum.Parse(typeof(T), value, true);
            }
            catch (ArgumentException)
            {
              Trace.TraceError("Unable to convert value to type of " + typeof(T).Name + ".");
              return defaultValue;
            }
          }

          return defaultValue;
        }

        /// <summary>
        /// Convert.ToBoolean on a string accepts "True" or "False" in any case. Other text raises
        /// FormatException, which is logged before falling back to defaultValue.
        /// </summary>
        internal static bool GetCustomPropertyAsBoolean(string propertyName, bool defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
          if (customProperties != null)
          {
            CustomPropertyDefinition def = customProperties[propertyName];
            if (def != null)
            {
              try
              {
                return Convert.ToBoolean(def.Value.ToString());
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
          }
          return defaultValue;
        }

        /// <summary>
        /// Parses with the current culture. For example "12" gives 12, while "1.5" raises
        /// FormatException and gives defaultValue. Text beyond the Int32 range raises
        /// OverflowException, which is not caught here.
        /// </summary>
        internal static int GetCustomPropertyAsInteger(string propertyName, int defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
          if (customProperties != null)
          {
            CustomPropertyDefinition def = customProperties[propertyName];
            if (def != null)
            {
              try
              {
                return Convert.ToInt32(def.Value.ToString());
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
          }
          return defaultValue;
        }

        /// <summary>
        /// Same pattern as the integer helper with a 0 to 255 range. OverflowException is not among
        /// the caught exceptions.
        /// </summary>
        internal static byte GetCustomPropertyAsByte(string propertyName, byte defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
          if (customProperties != null)
          {
            CustomPropertyDefinition def = customProperties[propertyName];
            if (def != null)
            {
              try
              {
                return Convert.ToByte(def.Value.ToString());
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
          }
          return defaultValue;
        }

        /// <summary>
        /// Parses with the invariant culture, so "2.5" gives 2.5 whatever the designer's culture
        /// is. A comma is a group separator there, so "2,5" parses as 25.
        /// </summary>
        internal static float GetCustomPropertyAsFloat(string propertyName, float defaultValue, CustomPropertyDefinitionCollection customProperties)
        {
          if (customProperties != null)
          {
            CustomPropertyDefinition def = customProperties[propertyName];
            if (def != null)
            {
              try
              {
                return Convert.ToSingle(def.Value.ToString(), CultureInfo.InvariantCulture);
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
          }
          return defaultValue;
        }

        #endregion

        #region Constants

        //moved all constant to this subclass since Barcode class is a public API, so we clean up all constant fields.
        internal static class BarcodeConstants
        {
          // General 
          internal static readonly Encoding BarCodeEncodingDefault = Encoding.GetEncoding(65001); // utf-8

          // Layout Properties
          internal const string NWRatioPropertyName = "dd:NWRatio";
          /// <summary>
          /// Returned when the NWRatio property is absent or cannot be parsed as a float.
          /// </summary>
          internal static float NWRatioDefault = 0;
          internal const string QuietZoneLeftPropertyName = "dd:QuietZone.Left";
          internal const string QuietZoneRightPropertyName = "dd:QuietZone.Right";
          internal const string QuietZoneTopPropertyName = "dd:QuietZone.Top";
          internal const string QuietZoneBottomPropertyName = "dd:QuietZone.Bottom";
          /// <summary>
          /// Converted from text through Length's explicit conversion. Top and bottom use separate
          /// fields with equal values, so changing one default does not change the others.
          /// </summary>
          internal static Length QuietZoneDefault = (Length)"0.0in";
          internal static Length QuietZoneTopDefault = (Length)"0in";
          internal static Length QuietZoneBottomDefault = (Length)"0in";
          internal const string NarrowBarWidthPropertyName = "dd:NarrowBarWidth";
          internal const string BarHeightPropertyName = "dd:BarHeight";
          internal const string SupplementBarHeightPropertyName = "dd:SupplementOptions.SupplementBarHeight";
          internal const string SupplementSpacingPropertyName = "dd:SupplementOptions.SupplementSpacing";

          // Free Barcodes Common Properties
          internal const string InvalidBarcodeTextPropertyName = "dd:InvalidBarcodeText";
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
          /// <summary>
          /// The Ean128Fnc1Dpi getter reads the general "dd:Resolution" property, so this is not an
          /// Ean128Fnc1Options key.
          /// </summary>
          internal const string Ean128Fnc1DpiPropertyName = "dd:Resolution";
          internal const int Ean128Fnc1DpiDefault = 96;
          internal const string ColumnsPropertyName = "dd:Pdf417Options.Columns";
          /// <summary>
          /// -1 is the fallback for both column and row counts, used whenever the property is
          /// missing or not an integer.
          /// </summary>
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
          /// <summary>
          /// -1 is the fallback QR version for a missing or non-integer property.
          /// </summary>
          internal const int QRCodeVersionDefault = -1;

          internal const string CaptionGroupingPropertyName = "dd:CaptionGrouping";
          internal const bool CaptionGroupingDefault = true;
          internal const string CaptionLocationPropertyName = "dd:CaptionLocation";
          internal const BarCodeCaptionPosition CaptionLocationDefault = BarCodeCaptionPosition.None;
          internal const BarCodeCaptionPosition SupplementCaptionLocationDefault = BarCodeCaptionPosition.Above;
          internal const string SymbologyPropertyName = "dd:Symbology";
          /// <summary>
          /// The Symbology getter returns BarCodeStyle.Ansi39 directly rather than reading this
          /// constant. Changing one leaves the other as it was, and the Rotation and other enum
          /// getters written out in full work the same way.
          /// </summary>
          internal const BarCodeStyle SymbologyDefault = BarCodeStyle.Ansi39;
          internal const string RotationPropertyName = "dd:Rotation";
          internal const Rotation RotationDefault = Rotation.None;
          internal const string SupplementOptionsCaptionLocationPropertyName = "dd:SupplementOptions.SupplementCaptionLocation";

          // Pdf417 Properties
          internal const string Pdf417TypePropertyName = "dd:Pdf417Options.Type";
          internal const Pdf417Type Pdf417TypeDefault = Pdf417Type.Normal;
          internal const string ErrorCorrectionLevelPropertyName = "dd:Pdf417Options.ErrorCorrectionLevel";
          internal const ErrorCorrectionLevel ErrorCorrectionLevelDefault = ErrorCorrectionLevel.Level0;
          internal const string DataElementStylePropertyName = "dd:DataElementStyle";
          internal const DataElementStyle DataElementStyleDefault = DataElementStyle.AttributeNormal;

          // QrCode Properties
          internal const string QRCodeErrorLevelPropertyName = "dd:QRCodeOptions.ErrorLevel";
          internal const QRCodeErrorLevel QRCodeErrorLevelDefault = QRCodeErrorLevel.L;

          internal const string QRCodeMaskPropertyName = "dd:QRCodeOptions.Mask";
          internal const Mask QRCodeMaskDefault = Mask.Auto;

          internal const string QRCodeModelPropertyName = "dd:QRCodeOptions.Model";
          internal const Model QRCodeModelDefault = Model.Model2;

          /// <summary>
          /// No default constant exists for this key; the QRCodeEncoding getter falls back to the
          /// code page of BarCodeEncodingDefault.
          /// </summary>
          internal const string QRCodeEncodingPropertyName = "dd:QRCodeOptions.Encoding";

          // DataMatrix Properties
          internal const string DataMatrixEcc000_140SymbolSizePropertyName = "dd:DataMatrixOptions.Ecc000_140SymbolSize";
          internal const BarCodes.DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSizeDefault
                    = BarCodes.DataMatrixEcc000_140SymbolSize.Auto;

          internal const string DataMatrixEcc200EncodingModePropertyName = "dd:DataMatrixOptions.Ecc200EncodingMode";
          internal const BarCodes.DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingModeDefault
                    = BarCodes.DataMatrixEcc200EncodingMode.Auto;

          internal const string DataMatrixEcc200SymbolSizePropertyName = "dd:DataMatrixOptions.Ecc200SymbolSize";
          internal const BarCodes.DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSizeDefault = BarCodes.DataMatrixEcc200SymbolSize.SquareAuto;

          internal const string DataMatrixEccModePropertyName = "dd:DataMatrixOptions.EccMode";
          /// <summary>
          /// ECC200 is the DataMatrix mode used when the property is absent or unrecognised.
          /// </summary>
          internal const BarCodes.DataMatrixEccMode DataMatrixEccModeDefault = BarCodes.DataMatrixEccMode.ECC200;

          internal const string DataMatrixFileIdentifierPropertyName = "dd:DataMatrixOptions.FileIdentifier";
          internal const byte DataMatrixFileIdentifierDefault = 0;

          internal const string DataMatrixStructureNumberPropertyName = "dd:DataMatrixOptions.StructureNumber";
          internal const int DataMatrixStructureNumberDefault = 0;

          internal const string DataMatrixStructuredAppendPropertyName = "dd:DataMatrixOptions.StructuredAppend";
          internal const bool DataMatrixStructuredAppendDefault = false;

          internal const string DataMatrixEncodingPropertyName = "dd:DataMatrixOptions.Encoding";

          // MicroPDF417 Properties
          internal const string MicroPDF417CompactionModePropertyName = "dd:MicroPDF417Options.CompactionMode";
          internal const BarCodes.MicroPDF417SymbolCompactionMode MicroPDF417CompactionModeDefault = BarCodes.MicroPDF417SymbolCompactionMode.Auto;

          internal const string MicroPDF417VersionPropertyName = "dd:MicroPDF417Options.Version";
          internal const BarCodes.MicroPDF417SymbolVersion MicroPDF417VersionDefault = BarCodes.MicroPDF417SymbolVersion.ColumnPriorAuto;

          internal const string MicroPDF417SegmentIndexPropertyName = "dd:MicroPDF417Options.SegmentIndex";
          internal const int MicroPDF417SegmentIndexDefault = 0;

          internal const string MicroPDF417SegmentCountPropertyName = "dd:MicroPDF417Options.SegmentCount";
          internal const int MicroPDF417SegmentCountDefault = 0;

          internal const string MicroPDF417FileIDPropertyName = "dd:MicroPDF417Options.FileID";
          internal const int MicroPDF417FileIDDefault = 0;

          internal const string MicroPDF417OptionalInformationPropertyName = "dd:MicroPDF417Options.OptionalInformation";

          // GS1 Composite Properties
          internal const string GS1CompositeTypePropertyName = "dd:GS1CompositeOptions.Type";
          internal const BarCodes.GS1CompositeType GS1CompositeTypeDefault = BarCodes.GS1CompositeType.None;

          /// <summary>
          /// This value is read as an expression and evaluated, not parsed as text like the option
          /// keys around it.
          /// </summary>
          internal const string GS1CompositeValuePropertyName = "dd:GS1CompositeOptions.Value";

          // MicroQR Properties
          internal const string MicroQRCodeEncodingPropertyName = "dd:MicroQRCodeOptions.Encoding";
          internal const string MicroQRCodeVersionPropertyName = "dd:MicroQRCodeOptions.Version";
          /// <summary>
          /// The MicroQR getters return Auto, Auto and L directly, mirroring these defaults rather
          /// than reading them.
          /// </summary>
          internal const BarCodes.MicroQRVersion MicroQRCodeVersionDefault = BarCodes.MicroQRVersion.Auto;
          internal const string MicroQrMaskPropertyName = "dd:MicroQRCodeOptions.Mask";
          internal const BarCodes.MicroQRCodeMask MicroQRCodeMaskDefault = BarCodes.MicroQRCodeMask.Auto;
          internal const string MicroQRCodeErrorLevelPropertyName = "dd:MicroQRCodeOptions.ErrorLevel";
          internal const BarCodes.MicroQRCodeErrorLevel MicroQRCodeErrorLevelDefault = BarCodes.MicroQRCodeErrorLevel.L;

          // MaxiCode Properties
          internal const string MaxiCodeModePropertyName = "dd:MaxiCodeOptions.Mode";
          /// <summary>
          /// Mirrors the Mode4 that the MaxiCodeMode getter returns for absent or unknown text.
          /// </summary>
          internal const BarCodes.MaxiCodeMode MaxiCodeModeDefault = BarCodes.MaxiCodeMode.Mode4;
        }

        #endregion

      }
      #endregion
    }
    #endregion Barcode Helper Subclass

  }
}
