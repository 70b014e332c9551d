using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace GrapeCity.Documents.Barcode
{
  /// <summary>
  /// The barcode engine behind <see cref="IxmeZo"/>: encodes a value in its symbology and draws the
  /// bars (or the modules of a 2D symbol) and the caption on a drawing device. The encoding is
  /// ZXing.Net's (QR codes: the part's own engine): Code 39 (with the optional mod-43 check character), Code 93, Code 128 and
  /// GS1-128, Interleaved 2 of 5 and ITF-14, Codabar, MSI, Plessey, EAN-8/13, UPC-A/E, QR code,
  /// Data Matrix and PDF417. Other symbologies are refused with <see cref="BarCodeException"/>.
  /// </summary>
  internal class BarEngine
  {
    private const string Code39Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

    public BarStyle CodeType { get; set; } = BarStyle.cbsCode39;
    public bool UsedFromReports { get; set; }
    /// <summary>The narrow bar (module) width of linear symbols.</summary>
    public float BarWidth { get; set; }
    public float NWRatio { get; set; }
    public float BarHeight { get; set; }
    public bool IsAutoModuleSize { get; set; }
    /// <summary>The module size of 2D symbols.</summary>
    public float FixedModuleSize { get; set; }
    public Text.TextAlignment TextAlign { get; set; }
    public BarCodeCaptionPosition CaptionPos { get; set; }
    public bool CaptionGrouping { get; set; }
    public bool CheckSumEnabled { get; set; }
    public GS1CompositeType GS1CompositeType { get; set; }
    public int GS1CompositeColumn { get; set; }

    public int Code128Dpi { get; set; }
    public int Code128ModuleSize { get; set; }
    public int Code128BarAdjust { get; set; }
    public bool Code25IntlvBearBar { get; set; }
    public Color Code25IntlvLineStroke { get; set; }
    public int Code25IntlvLineStrokeThickness { get; set; }
    public int Code49Group { get; set; }
    public bool Code49Grouping { get; set; }
    public int PDF417Col { get; set; }
    public int PDF417Row { get; set; }
    public int PDF417ErrorLevel { get; set; }
    public int PDF417Type { get; set; }
    public MicroPDF417SymbolCompactionMode MicroPDF417CompactionMode { get; set; }
    public Encoding MicroPDF417Encoding { get; set; }
    public int MicroPDF417FileID { get; set; }
    public int MicroPDF417SegmentCount { get; set; }
    public int MicroPDF417SegmentIndex { get; set; }
    public MicroPDF417SymbolVersion MicroPDF417Version { get; set; }
    public int QRCodeModel { get; set; }
    public int QRCodeMask { get; set; }
    public int QRVersion { get; set; }
    public bool QRConnection { get; set; }
    public int QRConnectionNo { get; set; }
    public int QRErrorLevel { get; set; }
    public Encoding QRCodeEncoding { get; set; }
    public int RSSRowCount { get; set; }
    public DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSize { get; set; }
    public DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingMode { get; set; }
    public DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSize { get; set; }
    public DataMatrixEccMode DataMatrixEccMode { get; set; }
    public byte DataMatrixFileIdentifier { get; set; }
    public int DataMatrixStructureNumber { get; set; }
    public bool DataMatrixStructuredAppend { get; set; }
    public Encoding DataMatrixEncoding { get; set; }

    #region Kinds of symbology

    /// <summary>Whether the style is a linear (one-row) symbology.</summary>
    public static bool IsBarBarcode(BarStyle style)
    {
      return style != BarStyle.cbsNone && !Is2D(style);
    }

    /// <summary>Square-module matrix symbols.</summary>
    public static bool IsMatrixBarcode(CodeType code)
    {
      return code == Barcode.CodeType.QRCode || code == Barcode.CodeType.MicroQRCode
        || code == Barcode.CodeType.DataMatrix || code == Barcode.CodeType.MaxiCode;
    }

    public static bool IsRssStackedBarcode(CodeType code)
    {
      return code == Barcode.CodeType.RSS14Stacked || code == Barcode.CodeType.RSS14StackedOmnidirectional
        || code == Barcode.CodeType.RSSExpandedStacked;
    }

    /// <summary>A linear RSS symbol with a composite component set.</summary>
    public static bool IsCompositeBarcode(CodeType code, GS1CompositeOptions options)
    {
      return options != null && options.Type != GS1CompositeType.None && GS1CompositeOptions.GetCompositeColumn(code) > 0;
    }

    /// <summary>An EAN or UPC symbol followed by a 2- or 5-digit supplement.</summary>
    public static bool ContainsSupplementBarcode(CodeType code, string supplement)
    {
      if (string.IsNullOrEmpty(supplement))
        return false;
      switch (code)
      {
        case Barcode.CodeType.EAN_8:
        case Barcode.CodeType.EAN_13:
        case Barcode.CodeType.UPC_A:
        case Barcode.CodeType.UPC_E0:
        case Barcode.CodeType.UPC_E1:
          return true;
        default:
          return false;
      }
    }

    private static bool Is2D(BarStyle style)
    {
      switch (style)
      {
        case BarStyle.cbsQRCode:
        case BarStyle.cbsMicroQRCode:
        case BarStyle.cbsPdf417:
        case BarStyle.cbsMicroPDF417:
        case BarStyle.cbsDataMatrix:
        case BarStyle.cbsMaxiCode:
        case BarStyle.cbsCode49:
        case BarStyle.cbsRSS14Stacked:
        case BarStyle.cbsRSS14StackedOmnidirectional:
        case BarStyle.cbsRSSExpandedStacked:
        case BarStyle.cbsCCA:
        case BarStyle.cbsCCB:
          return true;
        default:
          return false;
      }
    }

    #endregion

    #region Encoding

    /// <summary>The encoded symbol: a row of modules (1D) or a matrix (2D).</summary>
    private BitMatrix Encode(string data)
    {
      if (string.IsNullOrEmpty(data))
        throw new BarCodeException(BarCodeException.EnumErrorCode.NotHaveValue);
      try
      {
        bool[] row = EncodeLinear(data);
        if (row == null)
          return EncodeMatrix(data);
        var matrix = new BitMatrix(row.Length, 1);
        for (int i = 0; i < row.Length; i++)
          if (row[i])
            matrix[i, 0] = true;
        return matrix;
      }
      catch (ArgumentException)
      {
        throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
      }
      catch (WriterException)
      {
        throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
      }
    }

    private bool[] EncodeLinear(string data)
    {
      switch (CodeType)
      {
        case BarStyle.cbsAnsi39:
        case BarStyle.cbsCode39:
          if (data.Any(c => Code39Alphabet.IndexOf(c) < 0))
            throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
          return new Code39Writer().encode(WithCode39Check(data));
        case BarStyle.cbsAnsi39x:
        case BarStyle.cbsCode39x:
          return new Code39Writer().encode(data);
        case BarStyle.cbsCode93:
        case BarStyle.cbsCode93x:
          return new Code93Writer().encode(data);
        case BarStyle.cbsCode128A:
        case BarStyle.cbsCode128B:
        case BarStyle.cbsCode128C:
        case BarStyle.cbsCode128Auto:
          return new Code128Writer().encode(data);
        case BarStyle.cbsUccEan128:
        case BarStyle.cbsEAN128FNC1:
        case BarStyle.cbsSSCC18:
          return new Code128Writer().encode("\u00f1" + data);
        case BarStyle.cbsCode25Intlv:
        case BarStyle.cbsITF14:
          return new ITFWriter().encode(data);
        case BarStyle.cbsCodabar:
          return new CodaBarWriter().encode(data);
        case BarStyle.cbsMsi:
          return new MSIWriter().encode(data);
        case BarStyle.cbsPlessey:
          return new PlesseyWriter().encode(data);
        case BarStyle.cbsEan8:
          return new EAN8Writer().encode(data);
        case BarStyle.cbsEan13:
          return new EAN13Writer().encode(data);
        case BarStyle.cbsUpcA:
          return new EAN13Writer().encode("0" + data);
        case BarStyle.cbsUpcE0:
        case BarStyle.cbsUpcE1:
          return new UPCEWriter().encode(data);
        default:
          if (Is2D(CodeType))
            return null;
          throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError);
      }
    }

    private BitMatrix EncodeMatrix(string data)
    {
      var hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 0 } };
      switch (CodeType)
      {
        case BarStyle.cbsQRCode:
          return EncodeQRCode(data);
        case BarStyle.cbsDataMatrix:
          // The symbol size option picks square (the default, SquareAuto) or rectangular symbols.
          hints[EncodeHintType.DATA_MATRIX_SHAPE] = DataMatrixEcc200SymbolSize.ToString().StartsWith("Rectangular")
            ? ZXing.Datamatrix.Encoder.SymbolShapeHint.FORCE_RECTANGLE : ZXing.Datamatrix.Encoder.SymbolShapeHint.FORCE_SQUARE;
          return new MultiFormatWriter().encode(data, BarcodeFormat.DATA_MATRIX, 0, 0, hints);
        case BarStyle.cbsPdf417:
          hints[EncodeHintType.ERROR_CORRECTION] = Math.Max(0, Math.Min(8, PDF417ErrorLevel));
          hints[EncodeHintType.PDF417_COMPACT] = PDF417Type != 0;
          return new MultiFormatWriter().encode(data, BarcodeFormat.PDF_417, 0, 0, hints);
        default:
          throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError);
      }
    }

    /// <summary>QR codes are encoded by the part's own engine, model 1 or model 2.</summary>
    private BitMatrix EncodeQRCode(string data)
    {
      DataMatrix.QRCodeEngineBase engine;
      if (QRCodeModel == (int)Barcode.QRCodeModel.Model1)
        engine = new DataMatrix.MicroQrEncoder();
      else
        engine = new DataMatrix.StandardQrEncoder();
      engine.ErrorCorrectionLevel = (QRCodeErrorLevel)QRErrorLevel;
      engine.ShortCodeSize = QRVersion;
      engine.Mask = (QRCodeMask)QRCodeMask;
      engine.ConnectionFlag = QRConnection;
      engine.ConnectionNumber = QRConnectionNo;
      engine.Encoding = QRCodeEncoding ?? Encoding.UTF8;
      engine.Text = data;
      engine.Build();
      int size = engine.Matrix.GetLength(0);
      var matrix = new BitMatrix(size, size);
      for (int x = 0; x < size; x++)
        for (int y = 0; y < size; y++)
          if (engine.Matrix[x, y] == 1)
            matrix[x, y] = true;
      return matrix;
    }

    /// <summary>Adds the mod-43 check character when the check sum is on.</summary>
    private string WithCode39Check(string data)
    {
      if (!CheckSumEnabled)
        return data;
      int sum = data.Sum(c => Code39Alphabet.IndexOf(c));
      return data + Code39Alphabet[sum % 43];
    }

    #endregion

    /// <summary>The human-readable text drawn with the symbol.</summary>
    public string GetCaption(string data)
    {
      return data ?? string.Empty;
    }

    private float CaptionHeight(IDrawingDevice device, string data)
    {
      return CaptionPos == BarCodeCaptionPosition.None ? 0 : device.MeasureString(GetCaption(data)).Height;
    }

    /// <summary>
    /// The size the symbol and its caption take: linear symbols are BarWidth a module and BarHeight
    /// high, 2D symbols FixedModuleSize a module.
    /// </summary>
    public SizeF CalculateSize2(IDrawingDevice device, string data)
    {
      var symbol = Encode(data);
      float caption = CaptionHeight(device, data);
      if (symbol.Height == 1)
        return new SizeF(symbol.Width * BarWidth, BarHeight + caption);
      return new SizeF(symbol.Width * FixedModuleSize, symbol.Height * FixedModuleSize + caption);
    }

    /// <summary>Draws the symbol and its caption in the bounds.</summary>
    public void DrawEx(IDrawingDevice device, RectangleF bounds, string data)
    {
      var symbol = Encode(data);
      float captionHeight = CaptionHeight(device, data);
      var bars = new RectangleF(bounds.Left, bounds.Top, bounds.Width, Math.Max(0, bounds.Height - captionHeight));
      if (CaptionPos == BarCodeCaptionPosition.Above)
        bars.Y += captionHeight;

      if (symbol.Height == 1)
      {
        DrawRuns(device, symbol, 0, bars.Left, bars.Top, bars.Width / symbol.Width, bars.Height);
      }
      else
      {
        float module = Math.Min(bars.Width / symbol.Width, bars.Height / symbol.Height);
        for (int y = 0; y < symbol.Height; y++)
          DrawRuns(device, symbol, y, bars.Left, bars.Top + y * module, module, module);
      }

      if (captionHeight > 0)
      {
        string caption = GetCaption(data);
        float width = device.MeasureString(caption).Width;
        float left = bounds.Left;
        if (TextAlign == Text.TextAlignment.Center)
          left += Math.Max(0, bounds.Width - width) / 2;
        else if (TextAlign == Text.TextAlignment.Trailing)
          left += Math.Max(0, bounds.Width - width);
        device.DrawString(caption, new PointF(left, CaptionPos == BarCodeCaptionPosition.Above ? bounds.Top : bars.Bottom));
      }
    }

    /// <summary>Fills each run of dark modules of a row as one rectangle.</summary>
    private static void DrawRuns(IDrawingDevice device, BitMatrix symbol, int y, float left, float top, float module, float height)
    {
      int x = 0;
      while (x < symbol.Width)
      {
        if (!symbol[x, y])
        {
          x++;
          continue;
        }
        int start = x;
        while (x < symbol.Width && symbol[x, y])
          x++;
        device.FillRectangle(new RectangleF(left + start * module, top, (x - start) * module, height));
      }
    }
  }
}
