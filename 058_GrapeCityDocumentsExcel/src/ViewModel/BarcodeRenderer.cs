/*
 * Turns barcode option objects into a BarcodeShape placed in a drawing container, either for a
 * cell during page layout or, through the static CreateElement, for a freestanding frame of a
 * given width and height. Both paths build the shape the same way. They set the frame and
 * foreground color, then dispatch on the symbology type to one Apply method, which sets margins,
 * symbology settings and a caption text format. Last they assign the encoded data. Each Apply
 * method casts the options to a different derived type and reads its settings from generically
 * named properties, so what a property means depends on the branch. Margins come from the explicit
 * Sizing margins when any is set, otherwise from fixed ratios of the frame.
 */
using System;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel.ViewModel
{
  internal class BarcodeRenderer : CellRenderer
  {
    /// <summary>
    /// Fraction of the frame width used as the left and right margin of a linear barcode when no
    /// margin is set; a 200-wide frame gets 20 on each side.
    /// </summary>
    static readonly double linearMarginRatio = 0.1;
    /// <summary>
    /// Fraction of the shorter frame side used for all four margins of a square symbology when no
    /// margin is set; a 100 by 60 frame gets (int)(60 * 0.15) = 9.
    /// </summary>
    static readonly double squareMarginRatio = 0.15;
    public BarcodeRenderer(PrintSheetPage a, PageSettings b) : base(a, b)
    {
    }
    /// <summary>
    /// Replaces Content with a freshly built element on each layout pass.
    /// </summary>
    protected override void OnUpdateLayout()
    {
      this.Content = this.CreateElement();
    }
    /// <summary>
    /// Starts from Bounds2 and, only when Padding is set, reserves border space into the same
    /// container and shrinks to content bounds before placing the barcode.
    /// </summary>
    internal DrawingElement CreateElement()
    {
      DrawingContainer result = new DrawingContainer();
      DoubleRect bounds = this.Bounds2;
      if (this.Padding != null)
      {
        bounds = this.ReserveBorderSpace(result, bounds, this);
        bounds = this.GetContentBounds(bounds);
      }
      // Visible2 must hold barcode options here: any other type makes the cast throw, while null
      // passes through and AddBarcode then adds nothing.
      BarcodeOptions2 options = (BarcodeOptions2)((CellRenderBase)this).Visible2;
      this.AddBarcode(result, bounds, options);
      return result;
    }
    /// <summary>
    /// Adds one barcode shape framed at rectangle b to container a, or returns without adding
    /// anything when the options are null.
    /// </summary>
    private void AddBarcode(DrawingContainer a, DoubleRect b, BarcodeOptions2 c)
    {
      if (c == null)
      {
        return;
      }
      BarcodeShape shape = new BarcodeShape();
      GrapeCity.Documents.Barcode.BarcodeOptions barcodeOptions = new GrapeCity.Documents.Barcode.BarcodeOptions();
      shape.Options = barcodeOptions;
      shape.Frame = b;
      // The Caption string is parsed as an Excel color and resolved through the workbook to give
      // the bar color.
      shape.Foreground = (System.Drawing.Color)Workbook.Book.GetFontInfo(ExcelColor.FromString(c.Caption));
      // Exactly one Apply method runs for each listed type; an unlisted type leaves symbology,
      // margins and text style untouched.
      switch (c.Type)
      {
        case BarcodeType.QRCode:
          BarcodeRenderer.ApplyQrCode(shape, c, Workbook.Book);
          break;
        case BarcodeType.DataMatrix:
          BarcodeRenderer.ApplyDataMatrix(shape, c, Workbook.Book);
          break;
        case BarcodeType.PDF417:
          BarcodeRenderer.ApplyPdf417(shape, c, Workbook.Book);
          break;
        case BarcodeType.Code39:
          BarcodeRenderer.ApplyCode39(shape, c, Workbook.Book);
          break;
        case BarcodeType.Code93:
          BarcodeRenderer.ApplyCode93(shape, c, Workbook.Book);
          break;
        case BarcodeType.Code49:
          BarcodeRenderer.ApplyCode49(shape, c, Workbook.Book);
          break;
        case BarcodeType.Code128:
          BarcodeRenderer.ApplyCode128(shape, c, Workbook.Book);
          break;
        case BarcodeType.Codabar:
          BarcodeRenderer.ApplyCodabar(shape, c, Workbook.Book);
          break;
        case BarcodeType.GS1_128:
          BarcodeRenderer.ApplyGs1128(shape, c, Workbook.Book);
          break;
        case BarcodeType.EAN8:
          BarcodeRenderer.ApplyEan8(shape, c, Workbook.Book);
          break;
        case BarcodeType.EAN13:
          BarcodeRenderer.ApplyEan13(shape, c, Workbook.Book);
          break;
      }
      // For EAN-8 an eight-character value loses its last character before encoding; every other
      // type uses Checksum directly as the data.
      if (BarcodeType.EAN8.Equals(c.Type))
      {
        shape.Data = BarcodeRenderer.TrimEan8Checksum(c.Checksum);
      }
      else
      {
        shape.Data = c.Checksum;
      }
      ((CellRenderBase)this).Visible2 = "#VALUE!";
      // Visible2 is a string while CreateStringCell builds the caption renderer and
      // CalcError.Value while alignment is resolved below, so from here on it no longer holds the
      // options.
      shape.Renderer = (TextElement)this.CreateStringCell(this);
      CellFormat3 format = this.GetFormat(this);
      ((CellRenderBase)this).Visible2 = CalcError.Value;
      HorizontalAlignment horizontal = this.ResolveHorizontalAlignment(this, format.FormatCode, ((CellRenderBase)this).Visible2);
      VerticalAlignment vertical = this.ResolveVerticalAlignment(this);
      // With Fill horizontal alignment, distributed or justified vertical alignment falls back to
      // Bottom, the same rule TextCellRenderer applies.
      if (horizontal == HorizontalAlignment.Fill)
      {
        if (vertical == VerticalAlignment.Distributed || vertical == VerticalAlignment.Justify)
        {
          vertical = VerticalAlignment.Bottom;
        }
      }
      shape.Renderer.HorizontalAlign = horizontal;
      shape.Renderer.VerticalAlign = vertical;
      a.Elements.Add(shape);
    }
    /// <summary>
    /// Cell-free variant: the frame runs from the origin with width c and height d, colors resolve
    /// through worksheet b's workbook, and null options give an empty container. Unlike the
    /// instance path, it sets no caption renderer or alignment, and it marks the text style's font
    /// size as graphic units.
    /// </summary>
    internal static DrawingElement CreateElement(BarcodeOptions2 a, Worksheet2 b, double c, double d)
    {
      DrawingContainer result = new DrawingContainer();
      if (a == null)
      {
        return result;
      }
      BarcodeShape shape = new BarcodeShape();
      GrapeCity.Documents.Barcode.BarcodeOptions barcodeOptions = new GrapeCity.Documents.Barcode.BarcodeOptions();
      shape.Frame = new DoubleRect(0, 0, c, d);
      shape.Options = barcodeOptions;
      shape.Foreground = (System.Drawing.Color)b.Book.GetFontInfo(ExcelColor.FromString(a.Caption));
      switch (a.Type)
      {
        case BarcodeType.QRCode:
          BarcodeRenderer.ApplyQrCode(shape, a, b.Book);
          break;
        case BarcodeType.DataMatrix:
          BarcodeRenderer.ApplyDataMatrix(shape, a, b.Book);
          break;
        case BarcodeType.PDF417:
          BarcodeRenderer.ApplyPdf417(shape, a, b.Book);
          break;
        case BarcodeType.Code39:
          BarcodeRenderer.ApplyCode39(shape, a, b.Book);
          break;
        case BarcodeType.Code93:
          BarcodeRenderer.ApplyCode93(shape, a, b.Book);
          break;
        case BarcodeType.Code49:
          BarcodeRenderer.ApplyCode49(shape, a, b.Book);
          break;
        case BarcodeType.Code128:
          BarcodeRenderer.ApplyCode128(shape, a, b.Book);
          break;
        case BarcodeType.Codabar:
          BarcodeRenderer.ApplyCodabar(shape, a, b.Book);
          break;
        case BarcodeType.GS1_128:
          BarcodeRenderer.ApplyGs1128(shape, a, b.Book);
          break;
        case BarcodeType.EAN8:
          BarcodeRenderer.ApplyEan8(shape, a, b.Book);
          break;
        case BarcodeType.EAN13:
          BarcodeRenderer.ApplyEan13(shape, a, b.Book);
          break;
      }
      if (BarcodeType.EAN8.Equals(a.Type))
      {
        shape.Data = BarcodeRenderer.TrimEan8Checksum(a.Checksum);
      }
      else
      {
        shape.Data = a.Checksum;
      }
      // Every Apply method assigns TextStyle, so this check only matters for types outside the
      // switch.
      if (shape.TextStyle != null)
      {
        shape.TextStyle.FontSizeInGraphicUnits = true;
      }
      result.Elements.Add(shape);
      return result;
    }
    /// <summary>
    /// Flag b decides whether a caption is shown; when it is, only the exact string "top" places it
    /// above the bars, and any other value, null included, places it below.
    /// </summary>
    private static void SetCaptionPosition(BarcodeShape a, bool b, string c)
    {
      if (b)
      {
        if ("top".Equals(c))
        {
          a.Options.CaptionPosition = GrapeCity.Documents.Barcode.BarCodeCaptionPosition.Above;
        }
        else
        {
          a.Options.CaptionPosition = GrapeCity.Documents.Barcode.BarCodeCaptionPosition.Below;
        }
      }
      else
      {
        a.Options.CaptionPosition = GrapeCity.Documents.Barcode.BarCodeCaptionPosition.None;
      }
    }
    /// <summary>
    /// Only "center" and "general" center the caption, "right" selects Leading, and any other
    /// value, including null, selects Trailing.
    /// </summary>
    private static void SetTextAlign(BarcodeShape a, string b)
    {
      if ("center".Equals(b) || "general".Equals(b))
      {
        a.Options.TextAlign = GrapeCity.Documents.Text.TextAlignment.Center;
      }
      else if ("right".Equals(b))
      {
        a.Options.TextAlign = GrapeCity.Documents.Text.TextAlignment.Leading;
      }
      else
      {
        a.Options.TextAlign = GrapeCity.Documents.Text.TextAlignment.Trailing;
      }
    }
    /// <summary>
    /// a is the font family, b the style (only "italic" counts), c the weight (only "bold" counts),
    /// d the size, e the decoration (only "underline" counts) and f a color string resolved through
    /// workbook g.
    /// </summary>
    private static GrapeCity.Documents.Text.TextFormat CreateTextFormat(string a, string b, string c, int d, string e, string f, Workbook g)
    {
      var result = new GrapeCity.Documents.Text.TextFormat();
      if ("italic".Equals(b))
      {
        result.FontStyle = GrapeCity.Documents.Text.FontStyle.Italic;
      }
      else
      {
        result.FontStyle = GrapeCity.Documents.Text.FontStyle.Regular;
      }
      if ("bold".Equals(c))
      {
        result.FontBold = true;
      }
      else
      {
        result.FontBold = false;
      }
      // Size is scaled to 65 percent and applied only when positive, so 0 keeps the TextFormat
      // default; 20 becomes 13.
      if (d > 0)
      {
        result.FontSize = (float)(d * 0.65);
      }
      result.FontName = a;
      // Underline is only ever switched on here, never explicitly off.
      if ("underline".Equals(e))
      {
        result.Underline = true;
      }
      result.ForeColor = (System.Drawing.Color)g.GetFontInfo(ExcelColor.FromString(f));
      return result;
    }

    /// <summary>
    /// Applies square margins first, then reads QR settings from generic members: Columns as model,
    /// Rows as version, MaskPattern as mask, Compact and Scale as connection flag and number,
    /// Suffix as encoding name and Data as caption color.
    /// </summary>
    private static void ApplyQrCode(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      BarcodeRenderer.ApplySquareQuietZone(a, b);
      QrCodeOptions options = (QrCodeOptions)b;
      a.Symbology = GrapeCity.Documents.Barcode.CodeType.QRCode;
      // A correction level other than L, M, Q or H leaves ErrorLevel untouched.
      if (options.CorrectionLevel == ErrorCorrectionLevel.L)
      {
        a.Options.QRCode.ErrorLevel = GrapeCity.Documents.Barcode.QRCodeErrorLevel.Low;
      }
      else
      {
        if (options.CorrectionLevel == ErrorCorrectionLevel.M)
        {
          a.Options.QRCode.ErrorLevel = GrapeCity.Documents.Barcode.QRCodeErrorLevel.Medium;
        }
        else if (options.CorrectionLevel == ErrorCorrectionLevel.Q)
        {
          a.Options.QRCode.ErrorLevel = GrapeCity.Documents.Barcode.QRCodeErrorLevel.Quality;
        }
        else if (options.CorrectionLevel == ErrorCorrectionLevel.H)
        {
          a.Options.QRCode.ErrorLevel = GrapeCity.Documents.Barcode.QRCodeErrorLevel.High;
        }
      }
      a.Options.QRCode.Model = (GrapeCity.Documents.Barcode.QRCodeModel)options.Columns;
      a.Options.QRCode.Version = options.Rows;
      a.Options.QRCode.Mask = (GrapeCity.Documents.Barcode.QRCodeMask)options.MaskPattern;
      a.Options.QRCode.Connection = options.Compact;
      a.Options.QRCode.ConnectionNumber = options.Scale;
      // If looking up the encoding by Suffix throws, the code-pages provider is asked instead; an
      // exception from that second call is not caught here.
      var encoding = System.Text.Encoding.UTF8;
      try
      {
        encoding = System.Text.Encoding.GetEncoding(options.Suffix);
      }
      catch (Exception)
      {
        encoding = System.Text.CodePagesEncodingProvider.Instance.GetEncoding(options.Suffix);
      }
      a.Options.QRCode.Encoding = encoding;
      a.TextStyle = BarcodeRenderer.CreateTextFormat(null, null, null, 0, null, options.Data, c);
    }

    /// <summary>
    /// Checksum and Data name the ECC 000-140 and ECC 200 symbol sizes and Caption names the ECC
    /// 200 encoding mode; a name that does not parse leaves that setting as it was.
    /// </summary>
    private static void ApplyDataMatrix(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      BarcodeRenderer.ApplySquareQuietZone(a, b);
      EccBarcodeOptions options = (EccBarcodeOptions)b;
      a.Symbology = GrapeCity.Documents.Barcode.CodeType.DataMatrix;
      GrapeCity.Documents.Barcode.DataMatrixEcc000_140SymbolSize ecc000Size;
      // The first letter is upper-cased before parsing, so "abc" is tried as "Abc"; Substring(0,
      // 1) throws on an empty or null string instead of skipping it.
      if (Enum.TryParse<GrapeCity.Documents.Barcode.DataMatrixEcc000_140SymbolSize>($"{options.Checksum.Substring(0, 1).ToUpperInvariant()}{options.Checksum.Substring(1)}", out ecc000Size))
      {
        a.Options.DataMatrix.Ecc000_140SymbolSize = ecc000Size;
      }
      GrapeCity.Documents.Barcode.DataMatrixEcc200EncodingMode c200EncodingMode;
      if (Enum.TryParse<GrapeCity.Documents.Barcode.DataMatrixEcc200EncodingMode>(options.Caption, out c200EncodingMode))
      {
        a.Options.DataMatrix.Ecc200EncodingMode = c200EncodingMode;
      }
      GrapeCity.Documents.Barcode.DataMatrixEcc200SymbolSize c200SymbolSize;
      if (Enum.TryParse<GrapeCity.Documents.Barcode.DataMatrixEcc200SymbolSize>($"{options.Data.Substring(0, 1).ToUpperInvariant()}{options.Data.Substring(1)}", out c200SymbolSize))
      {
        a.Options.DataMatrix.Ecc200SymbolSize = c200SymbolSize;
      }

      // Type is cast directly to the ECC mode, Rotation becomes the structure number, and Sizing
      // becomes the structured-append flag.
      a.Options.DataMatrix.EccMode = (GrapeCity.Documents.Barcode.DataMatrixEccMode)options.Type;
      a.Options.DataMatrix.StructureNumber = options.Rotation;
      // Label must parse as an integer or int.Parse throws; the byte cast keeps the low eight
      // bits, so 300 becomes 44.
      a.Options.DataMatrix.FileIdentifier = (byte)int.Parse(options.Label);
      a.Options.DataMatrix.StructuredAppend = options.Sizing;
      a.TextStyle = BarcodeRenderer.CreateTextFormat(null, null, null, 0, null, b.Data, c);
    }

    /// <summary>
    /// PDF417 and Code49 use a fixed margin of 4 on every side when no margin is set, instead of a
    /// ratio of the frame.
    /// </summary>
    private static void ApplyPdf417(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      if (BarcodeRenderer.HasNoQuietZone(b))
      {
        a.Left = 4;
        a.Right = 4;
        a.Top = 4;
        a.Bottom = 4;
      }
      else
      {
        BarcodeRenderer.ApplyQuietZone(a, b);
      }
      a.Symbology = GrapeCity.Documents.Barcode.CodeType.Pdf417;
      // Data, Caption and Checksum supply the error level, row count and column count.
      BarcodeSizeOptions options = (BarcodeSizeOptions)b;
      a.Options.PDF417.ErrorLevel = options.Data;
      a.Options.PDF417.Row = options.Caption;
      a.Options.PDF417.Column = options.Checksum;
      a.TextStyle = BarcodeRenderer.CreateTextFormat(null, null, null, 0, null, b.Data, c);
    }

    /// <summary>
    /// Right is the extended flag, where an unparsable value means plain Code 39. Sizing is an
    /// integer narrow-to-wide ratio, Checksum is the check-digit flag, and Font gives the caption
    /// style.
    /// </summary>
    private static void ApplyCode39(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      BarcodeRenderer.ApplyLinearQuietZone(a, b);
      BarcodeLayoutOptions options = (BarcodeLayoutOptions)b;
      bool isExtended;
      bool.TryParse(options.Right, out isExtended);
      if (isExtended)
      {
        a.Symbology = GrapeCity.Documents.Barcode.CodeType.Code39x;
      }
      else
      {
        a.Symbology = GrapeCity.Documents.Barcode.CodeType.Code39;
      }
      int ratio = 0;
      // Only whole numbers parse, so a ratio such as "2.5" is ignored and the default stays.
      if (int.TryParse(options.Sizing, out ratio))
      {
        a.Options.SizeOptions.NarrowWideRatio = (float)ratio;
      }
      bool checksumEnabled;
      if (bool.TryParse(options.Checksum, out checksumEnabled))
      {
        a.Options.CheckSumEnabled = checksumEnabled;
      }
      a.TextStyle = BarcodeRenderer.CreateTextFormat(options.Font.FontFamily, options.Font.FontStyle, options.Font.FontWeight, options.Font.FontSize, options.Font.TextDecoration, b.Data, c);
      BarcodeRenderer.SetTextAlign(a, options.Font.TextAlign);
      BarcodeRenderer.SetCaptionPosition(a, options.Type, options.Data);
    }

    /// <summary>
    /// Caption is the grouping flag and becomes true when it does not parse; Checksum gives the
    /// group number, and Sizing gives the caption font.
    /// </summary>
    private static void ApplyCode49(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      if (BarcodeRenderer.HasNoQuietZone(b))
      {
        a.Left = 4;
        a.Right = 4;
        a.Top = 4;
        a.Bottom = 4;
      }
      else
      {
        BarcodeRenderer.ApplyQuietZone(a, b);
      }
      a.Symbology = GrapeCity.Documents.Barcode.CodeType.Code49;
      BarcodeBorderOptions options = (BarcodeBorderOptions)b;
      bool grouping;
      if (bool.TryParse(options.Caption, out grouping))
      {
        a.Options.Code49.Grouping = grouping;
      }
      else
      {
        a.Options.Code49.Grouping = true;
      }
      int group;
      if (int.TryParse(options.Checksum, out group))
      {
        a.Options.Code49.Group = group;
      }
      a.TextStyle = BarcodeRenderer.CreateTextFormat(options.Sizing.FontFamily, options.Sizing.FontStyle, options.Sizing.FontWeight, options.Sizing.FontSize, options.Sizing.TextDecoration, b.Data, c);
      BarcodeRenderer.SetTextAlign(a, options.Sizing.TextAlign);
      BarcodeRenderer.SetCaptionPosition(a, options.Type, options.Data);
    }

    /// <summary>
    /// Only a Checksum that parses as true selects extended Code 93; anything else selects plain
    /// Code 93.
    /// </summary>
    private static void ApplyCode93(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      BarcodeRenderer.ApplyLinearQuietZone(a, b);
      BarcodeQuietZoneOptions options = (BarcodeQuietZoneOptions)b;
      bool isExtended;
      bool.TryParse(options.Checksum, out isExtended);
      if (isExtended)
      {
        a.Symbology = GrapeCity.Documents.Barcode.CodeType.Code93x;
      }
      else
      {
        a.Symbology = GrapeCity.Documents.Barcode.CodeType.Code_93;
      }
      a.TextStyle = BarcodeRenderer.CreateTextFormat(options.Sizing.FontFamily, options.Sizing.FontStyle, options.Sizing.FontWeight, options.Sizing.FontSize, options.Sizing.TextDecoration, b.Data, c);
      BarcodeRenderer.SetTextAlign(a, options.Sizing.TextAlign);
      BarcodeRenderer.SetCaptionPosition(a, options.Type, options.Data);
    }

    /// <summary>
    /// Caption picks the Code 128 subset by exact, case-sensitive match: "auto", "A", "B" and "C"
    /// map to their own types, and any other value, null included, falls back to subset C.
    /// </summary>
    private static void ApplyCode128(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      BarcodeRenderer.ApplyLinearQuietZone(a, b);
      BarcodeImageOptions options = (BarcodeImageOptions)b;
      if ("auto".Equals(options.Caption))
      {
        a.Symbology = GrapeCity.Documents.Barcode.CodeType.Code_128auto;
      }
      else if ("A".Equals(options.Caption))
      {
        a.Symbology = GrapeCity.Documents.Barcode.CodeType.Code_128_A;
      }
      else if ("B".Equals(options.Caption))
      {
        a.Symbology = GrapeCity.Documents.Barcode.CodeType.Code_128_B;
      }
      else if ("C".Equals(options.Caption))
      {
        a.Symbology = GrapeCity.Documents.Barcode.CodeType.Code_128_C;
      }
      else
      {
        a.Symbology = GrapeCity.Documents.Barcode.CodeType.Code_128_C;
      }
      a.TextStyle = BarcodeRenderer.CreateTextFormat(options.Checksum.FontFamily, options.Checksum.FontStyle, options.Checksum.FontWeight, options.Checksum.FontSize, options.Checksum.TextDecoration, b.Data, c);
      BarcodeRenderer.SetTextAlign(a, options.Checksum.TextAlign);
      BarcodeRenderer.SetCaptionPosition(a, options.Type, options.Data);
    }

    /// <summary>
    /// Without any explicit margin, the left and right margins are 10 percent of the frame width
    /// truncated to int (width 155 gives 15), and top and bottom are left untouched.
    /// </summary>
    private static void ApplyLinearQuietZone(BarcodeShape a, BarcodeOptions2 b)
    {
      if (BarcodeRenderer.HasNoQuietZone(b))
      {
        a.Left = (int)(a.Frame.Width * linearMarginRatio);
        a.Right = (int)(a.Frame.Width * linearMarginRatio);
        return;
      }
      BarcodeRenderer.ApplyQuietZone(a, b);
    }

    /// <summary>
    /// Without any explicit margin, all four margins equal 0.15 times the shorter frame side, so
    /// the frame must be assigned first, as both callers do before dispatching.
    /// </summary>
    private static void ApplySquareQuietZone(BarcodeShape a, BarcodeOptions2 b)
    {
      if (BarcodeRenderer.HasNoQuietZone(b))
      {
        int margin;
        if (a.Frame.Width > a.Frame.Height)
        {
          margin = (int)(a.Frame.Height * squareMarginRatio);
        }
        else
        {
          margin = (int)(a.Frame.Width * squareMarginRatio);
        }
        a.Left = margin;
        a.Top = margin;
        a.Bottom = margin;
        a.Right = margin;
        return;
      }
      BarcodeRenderer.ApplyQuietZone(a, b);
    }

    /// <summary>
    /// True only when all four Sizing margins are null; one set margin is enough to switch to
    /// explicit margins, and the unset ones then count as 0 in ApplyQuietZone.
    /// </summary>
    private static bool HasNoQuietZone(BarcodeOptions2 a)
    {
      if (!a.Sizing.MarginLeft.HasValue && !a.Sizing.MarginRight.HasValue && !a.Sizing.MarginTop.HasValue)
      {
        return !a.Sizing.MarginBottom.HasValue;
      }
      return false;
    }

    private static void ApplyQuietZone(BarcodeShape a, BarcodeOptions2 b)
    {
      a.Left = b.Sizing.MarginLeft.GetValueOrDefault();
      a.Right = b.Sizing.MarginRight.GetValueOrDefault();
      a.Top = b.Sizing.MarginTop.GetValueOrDefault();
      a.Bottom = b.Sizing.MarginBottom.GetValueOrDefault();
    }

    /// <summary>
    /// Checksum is an integer narrow-to-wide ratio and Caption is the check-digit flag, which
    /// becomes false when it does not parse.
    /// </summary>
    private static void ApplyCodabar(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      BarcodeRenderer.ApplyLinearQuietZone(a, b);
      a.Symbology = GrapeCity.Documents.Barcode.CodeType.Codabar;
      BarcodeCaptionOptions options = (BarcodeCaptionOptions)b;
      a.TextStyle = BarcodeRenderer.CreateTextFormat(options.Sizing.FontFamily, options.Sizing.FontStyle, options.Sizing.FontWeight, options.Sizing.FontSize, options.Sizing.TextDecoration, b.Data, c);
      int ratio;
      if (int.TryParse(options.Checksum, out ratio))
      {
        a.Options.SizeOptions.NarrowWideRatio = (float)ratio;
      }
      bool checksumEnabled;
      bool.TryParse(options.Caption, out checksumEnabled);
      a.Options.CheckSumEnabled = checksumEnabled;
      BarcodeRenderer.SetTextAlign(a, options.Sizing.TextAlign);
      BarcodeRenderer.SetCaptionPosition(a, options.Type, options.Data);
    }

    /// <summary>
    /// GS1-128 maps to the UCC/EAN-128 symbology and takes its caption font from Caption.
    /// </summary>
    private static void ApplyGs1128(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      BarcodeRenderer.ApplyLinearQuietZone(a, b);
      a.Symbology = GrapeCity.Documents.Barcode.CodeType.UCCEAN128;
      BarcodeFontOptions options = (BarcodeFontOptions)b;
      a.TextStyle = BarcodeRenderer.CreateTextFormat(options.Caption.FontFamily, options.Caption.FontStyle, options.Caption.FontWeight, options.Caption.FontSize, options.Caption.TextDecoration, b.Data, c);
      BarcodeRenderer.SetTextAlign(a, options.Caption.TextAlign);
      BarcodeRenderer.SetCaptionPosition(a, options.Type, options.Data);
    }

    /// <summary>
    /// Only symbology and caption are set here; both callers trim the EAN-8 data after dispatching.
    /// </summary>
    private static void ApplyEan8(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      BarcodeRenderer.ApplyLinearQuietZone(a, b);
      a.Symbology = GrapeCity.Documents.Barcode.CodeType.EAN_8;
      BarcodeFooterOptions options = (BarcodeFooterOptions)b;
      a.TextStyle = BarcodeRenderer.CreateTextFormat(options.Caption.FontFamily, options.Caption.FontStyle, options.Caption.FontWeight, options.Caption.FontSize, options.Caption.TextDecoration, b.Data, c);
      BarcodeRenderer.SetTextAlign(a, options.Caption.TextAlign);
      BarcodeRenderer.SetCaptionPosition(a, options.Type, options.Data);
    }

    /// <summary>
    /// Besides the caption style and position, EAN-13 copies Caption into the shape's own Caption.
    /// </summary>
    private static void ApplyEan13(BarcodeShape a, BarcodeOptions2 b, Workbook c)
    {
      BarcodeRenderer.ApplyLinearQuietZone(a, b);
      a.Symbology = GrapeCity.Documents.Barcode.CodeType.EAN_13;
      BarcodeLabelOptions options = (BarcodeLabelOptions)b;
      a.TextStyle = BarcodeRenderer.CreateTextFormat(options.Sizing.FontFamily, options.Sizing.FontStyle, options.Sizing.FontWeight, options.Sizing.FontSize, options.Sizing.TextDecoration, b.Data, c);
      BarcodeRenderer.SetTextAlign(a, options.Sizing.TextAlign);
      BarcodeRenderer.SetCaptionPosition(a, options.Type, options.Data);
      a.Caption = options.Caption;
    }

    /// <summary>
    /// An eight-character value loses its eighth character, so "12345670" becomes "1234567"; any
    /// other length passes through unchanged, and null throws on Length.
    /// </summary>
    private static string TrimEan8Checksum(string a)
    {
      if (a.Length == 8)
      {
        return a.Substring(0, 7);
      }
      return a;
    }
  }
}
