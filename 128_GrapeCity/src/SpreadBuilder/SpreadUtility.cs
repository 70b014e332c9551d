/*
 * Holds workbook-wide constants and the conversions the builder shares. These are unit conversions
 * between stored column widths or row heights, pixels and EMUs; per-format limits chosen by
 * FileFormat; and mappings from the library's style enums to OpenXML values. Column pixel
 * conversions depend on two lazily measured statics, DpiX and PixelsPerChar, which
 * CalcCharactersPerInchX fills together on first read. The anchor helpers at the end turn image
 * pixel positions into a starting offset and an ending cell and offset, reading sizes from the
 * sheet or from SheetLayout.
 */
namespace GrapeCity.SpreadBuilder
{
  using GrapeCity.SpreadBuilder.Cells;
  using GrapeCity.SpreadBuilder.Imaging;
  using GrapeCity.SpreadBuilder.Spread;
  using GrapeCity.SpreadBuilder.Style;

  using System;
  using System.Drawing;

  using DocumentFormat.OpenXml.Drawing;
  using DocumentFormat.OpenXml.Packaging;
  using DocumentFormat.OpenXml.Spreadsheet;

  internal static class SpreadUtility
  {
    internal static readonly ushort[] DEFAULT_BUILTINSTYLES_FORMATINDEXES = new ushort[]
    {
    44, 42, 9, 43, 41,
    };

    internal static readonly ushort[] DEFAULT_BUILTINSTYLES_FORMATINDEXES_JP = new ushort[]
    {
    8, 6, 9, 40, 38
    };

    internal static readonly BiffStyle[] DEFAULT_BUILTINSTYLES = new BiffStyle[6]
    {
    new BiffStyle()
    {  level = 0xFF, indexXF = 32787, builtInStyleNo = 3  },
    new BiffStyle()
    {  level = 0xFF, indexXF = 32788, builtInStyleNo = 6  },
    new BiffStyle()
    {  level = 0xFF, indexXF = 32784, builtInStyleNo = 4  },
    new BiffStyle()
    {  level = 0xFF, indexXF = 32785, builtInStyleNo = 7  },
    new BiffStyle()
    {  level = 0xFF, indexXF = 32768, builtInStyleNo = 0  },
    new BiffStyle()
    {  level = 0xFF, indexXF = 32786, builtInStyleNo = 5  }
    };

    internal static readonly int JAPANESE_LCID = 1041;

    internal static readonly string DEFAULT_AUTHOR = "GrapeCity SpreadBuilder";
    internal static readonly string DEFAULT_PROTECTEDBY = QuaveRen.Export.Excel.AR.Resources.ProtectedBy_Default;

    /// <summary>
    /// 914400 EMUs per inch divided by 72 points per inch gives the 12700 EMUs per point.
    /// </summary>
    public static int EMUS_PER_INCH = 914400;
    public static int EMUS_PER_POINT = 12700;

    /// <summary>
    /// Each Get...Count or Get...Length method below returns the XLSX value only for
    /// FileFormat.Xlsx, and the XLS value for any other format.
    /// </summary>
    public static int XLS_MAX_COLUMN_COUNT = 256;
    public static int XLSX_MAX_COLUMN_COUNT = 16384;

    public static int XLS_MAX_ROW_COUNT = 65536;
    public static int XLSX_MAX_ROW_COUNT = 1048576;

    public static int XLS_MAX_HPB_COUNT = 1026;
    public static int XLSX_MAX_HPB_COUNT = 1022;
    public static int XLS_MAX_VPB_COUNT = 255;
    public static int XLSX_MAX_VPB_COUNT = 1023;
    public static int XLS_MAX_PASSWORD_LENGTH = 15;
    public static int XLSX_MAX_PASSWORD_LENGTH = 255;

    /// <summary>
    /// -1 marks a value not yet measured; CalcCharactersPerInchX sets both fields in one pass.
    /// </summary>
    private static float _dpiX = -1f;
    private static float _pixelsPerChar = -1f;

    public static float DefaultRowHeight = 12.75f;

    /// <summary>
    /// Either getter triggers the measurement, so reading DpiX also fills PixelsPerChar and the
    /// other way round.
    /// </summary>
    public static float DpiX
    {
      get
      {
        // ReCalc DPI.
        if (_dpiX == -1)
        {
          CalcCharactersPerInchX();
        }

        return _dpiX;
      }
    }
    public static float PixelsPerChar
    {
      get
      {
        // ReCalc Pixels per char.
        if (_pixelsPerChar == -1)
        {
          CalcCharactersPerInchX();
        }

        return _pixelsPerChar;
      }
    }

    public static string FileFormatString(FileFormat version)
    {
      // Any format other than Xlsx is reported as "XLS".
      return version == FileFormat.Xlsx ? "XLSX" : "XLS";
    }

    public static int GetMaxPasswordLength(FileFormat version)
    {
      return version == FileFormat.Xlsx ? XLSX_MAX_PASSWORD_LENGTH : XLS_MAX_PASSWORD_LENGTH;
    }

    public static int GetMaxColumnCount(FileFormat version)
    {
      return version == FileFormat.Xlsx ? XLSX_MAX_COLUMN_COUNT : XLS_MAX_COLUMN_COUNT;
    }

    public static int GetMaxRowCount(FileFormat version)
    {
      return version == FileFormat.Xlsx ? XLSX_MAX_ROW_COUNT : XLS_MAX_ROW_COUNT;
    }

    public static int GetMaxHorizontalPageBreaksCount(FileFormat version)
    {
      return version == FileFormat.Xlsx ? XLSX_MAX_HPB_COUNT : XLS_MAX_HPB_COUNT;
    }

    public static int GetMaxVerticalPageBreaksCount(FileFormat version)
    {
      return version == FileFormat.Xlsx ? XLSX_MAX_VPB_COUNT : XLS_MAX_VPB_COUNT;
    }

    /// <summary>
    /// Width is in 1/256 of a character; e.g. 2560 with PixelsPerChar 7 gives 2560*7/256 = 70,
    /// rounded to the nearest pixel.
    /// </summary>
    internal static int ColumnWidthToPixel(int width)
    {
      return (int)Math.Round(width * PixelsPerChar / 256, 0);
    }

    /// <summary>
    /// Height is in twentieths of a point and is converted at a fixed 96 pixels per inch,
    /// regardless of DpiX. For example, 255 is 12.75 pt, and 12.75/72*96 = 17 pixels.
    /// </summary>
    internal static float RowHeightToPixel(int height)
    {
      return height / 20F / 72F * 96F;
    }

    internal static float ColumnWidthToEMUs(int width)
    {
      // Rounds to whole pixels first, then converts using the measured DpiX.
      return PixelToEMUs(ColumnWidthToPixel(width));
    }

    internal static float RowHeightToEMUs(int height)
    {
      return PixelToEMUs(RowHeightToPixel(height));
    }

    internal static float PixelToEMUs(int value)
    {
      return PixelToEMUs((float)value);
    }

    /// <summary>
    /// EMUs = pixels / DpiX * 914400, so at 96 DPI, 96 pixels give 914400, one inch.
    /// </summary>
    internal static float PixelToEMUs(float value)
    {
      return value / DpiX * EMUS_PER_INCH;
    }

    /// <summary>
    /// Null yields an empty string; otherwise each byte is written in decimal, e.g. {1, 255} with
    /// "," gives "1,255".
    /// </summary>
    internal static string BytesToString(byte[] bytes, string seperator)
    {
      if (bytes == null)
        return string.Empty;

      var strbytes = new string[bytes.Length];
      for (var i = 0; i < bytes.Length; ++i)
        strbytes[i] = bytes[i].ToString();

      return string.Join(seperator, strbytes);
    }

    /// <summary>
    /// Goes from inches to pixels via DpiX, then to 1/256-character units, and truncates. For
    /// example, 1 inch at 96 DPI with PixelsPerChar 7 gives 96/7*256 ≈ 3510.86, so 3510.
    /// </summary>
    internal static int InchesToExcelWidth(float inches)
    {
      return (int)Math.Truncate(inches * DpiX / PixelsPerChar * 256);
    }

    /// <summary>
    /// Measures an eight-digit string in the workbook's default font on a 1x1 bitmap's Graphics. It
    /// records that Graphics' horizontal DPI and a per-character width derived from the
    /// measurement.
    /// </summary>
    internal static void CalcCharactersPerInchX()
    {
      SizeF size;
      using (var font = new System.Drawing.Font(Workbook.DefaultFontName, Workbook.DefaultFontSizeInPoints, GraphicsUnit.Point))
      using (var bmp = new Bitmap(1, 1))
      using (var graphics = Graphics.FromImage(bmp))
      {
        _dpiX = graphics.DpiX;
        graphics.PageUnit = GraphicsUnit.Pixel;
        size = graphics.MeasureString("01234567", font);
      }
      // PixelsPerChar = Total width of all characters / character count
      // Discard digits after decimal point
      _pixelsPerChar = (int)(Math.Ceiling(size.Width / 8) * 8) / 8f;

      // Subtract the margin effect from the result
      _pixelsPerChar -= 2;
    }

    /// <summary>
    /// Rounds up; e.g. 1 inch gives 72*21 = 1512.
    /// </summary>
    internal static int InchesToExcelHeight(float inches)
    {
      return (int)Math.Ceiling(inches * 72F * 21F);
    }

    /// <summary>
    /// Values up to 7 pass through unchanged; any larger style value becomes 3.
    /// </summary>
    internal static ushort BorderStyleToBiff7BorderStyle(BorderLineStyle biff8BorderStyle)
    {
      if ((ushort)biff8BorderStyle <= 7)
        return (ushort)biff8BorderStyle;

      return 3;
    }


    internal static UnderlineValues ToUnderlineValues(FontUnderlineStyles style)
    {
      switch (style)
      {
        case FontUnderlineStyles.Double:
          return UnderlineValues.Double;
        case FontUnderlineStyles.Single:
          return UnderlineValues.Single;
        case FontUnderlineStyles.SingleAcc:
          return UnderlineValues.SingleAccounting;
        case FontUnderlineStyles.DoubleAcc:
          return UnderlineValues.DoubleAccounting;
        case FontUnderlineStyles.None:
        default:
          return UnderlineValues.None;
      }
    }
    /// <summary>
    /// EMF, PNG, JPEG and WMF are mapped by name; every other blip type is written as a BMP part.
    /// </summary>
    internal static ImagePartType MSOBLIPTYPEToImagePartType(MSOBLIPTYPE type)
    {
      switch (type)
      {
        case MSOBLIPTYPE.msoblipEMF: return ImagePartType.Emf;
        case MSOBLIPTYPE.msoblipPNG: return ImagePartType.Png;
        case MSOBLIPTYPE.msoblipJPEG: return ImagePartType.Jpeg;
        case MSOBLIPTYPE.msoblipWMF: return ImagePartType.Wmf;
        default: return ImagePartType.Bmp;
      }
    }

    /// <summary>
    /// Only the seven listed codes have text; any other value falls through the switch and throws
    /// ArgumentException.
    /// </summary>
    internal static string ErrorValueToString(BiffCellBoolErrValues value)
    {
      switch (value)
      {
        case BiffCellBoolErrValues.Null:
          return "#NULL!";
        case BiffCellBoolErrValues.DivideByZero:
          return "#DIV/0!";
        case BiffCellBoolErrValues.Value:
          return "#VALUE!";
        case BiffCellBoolErrValues.Ref:
          return "#REF!";
        case BiffCellBoolErrValues.Name:
          return "#NAME?";
        case BiffCellBoolErrValues.Num:
          return "#NUM!";
        case BiffCellBoolErrValues.NA:
          return "#N/A";
      }
      throw new ArgumentException("Should be an error value.");
    }

    /// <summary>
    /// Several styles share a target, e.g. RoundDot and SquareDot both give SystemDot, and
    /// LooselySpacedSquareDot gives Dot. Any style not listed throws ArgumentException.
    /// </summary>
    internal static DocumentFormat.OpenXml.Drawing.PresetLineDashValues ToPresetLineDashValues(LineStyles style)
    {
      switch (style)
      {
        case LineStyles.Dash:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Dash;
        case LineStyles.DashDot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.DashDot;
        case LineStyles.LooselySpacedSquareDot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Dot;
        case LineStyles.LongDash:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDash;
        case LineStyles.LongDashDot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDashDot;
        case LineStyles.LongDashDotDot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDashDotDot;
        case LineStyles.RoundDot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDot;
        case LineStyles.Solid:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid;
        case LineStyles.SmallDash:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDash;
        case LineStyles.SmallDashSquareDot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDot;
        case LineStyles.SmallDashSquareDotSquareDot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDotDot;
        case LineStyles.SquareDot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDot;
        default:
          throw new ArgumentException("Wrong LineStyles.");
      }
    }

    /// <summary>
    /// Each listed arrow style maps to one line-end shape; any style not listed gives no line end.
    /// </summary>
    internal static DocumentFormat.OpenXml.Drawing.LineEndValues ToLineEndValues(LineArrowHeadStyles style)
    {
      switch (style)
      {
        case LineArrowHeadStyles.DoubleEndedFilled:
          return LineEndValues.Oval;
        case LineArrowHeadStyles.DoubleEndedOpen:
          return LineEndValues.Diamond;
        case LineArrowHeadStyles.Filled:
          return LineEndValues.Stealth;
        case LineArrowHeadStyles.Open:
          return LineEndValues.Triangle;
        default:
          return LineEndValues.None;
      }
    }

    /// <summary>
    /// Dash, DashDot, DashDotDot and Dot map to the system dash presets; every other value draws
    /// Solid.
    /// </summary>
    internal static DocumentFormat.OpenXml.Drawing.PresetLineDashValues ToPresetLineDashValues(ImageLineStyle style)
    {
      switch (style)
      {
        case ImageLineStyle.Dash:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDash;
        case ImageLineStyle.DashDot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDot;
        case ImageLineStyle.DashDotDot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDotDot;
        case ImageLineStyle.Dot:
          return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDot;
        default: return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid;
      }
    }

    /// <summary>
    /// Packs a float as 16.16 fixed point, in BitConverter's byte order. The integer part comes
    /// from Floor and is cast to short, filling the high two bytes; the fraction times 65536 fills
    /// the low two. For example, 1.5 gives 1 and 0x8000, which is bytes 00 80 01 00 on a
    /// little-endian machine, and -1.25 floors to -2 with fraction 0xC000.
    /// </summary>
    internal static byte[] CreateFixedPoint(float f)
    {
      var bigPart = (short)Math.Floor(f);
      var smallPart = (ushort)((f - bigPart) * 0x10000);
      var fixpointBytes = BitConverter.GetBytes(bigPart);
      var smallPartBytes = BitConverter.GetBytes(smallPart);

      var result = new byte[4];

      smallPartBytes.CopyTo(result, 0);
      fixpointBytes.CopyTo(result, 2);

      return result;
    }

    /// <summary>
    /// Converts a 1-based column number to at most three letters, e.g. 28 gives "AB" and 703 gives
    /// "AAA". Numbers below 1 throw.
    /// </summary>
    internal static string ColumnNumToLetter(int colNum)
    {
      if (colNum < 1)
        throw new Exception("colNum should not less than 1.");

      // Switching to 0-based makes remainder 0 map to 'A'. Trace for 28: 27 gives remainder 1
      // ('B') and offset 1, then offset 0 gives 'A'.
      colNum = colNum - 1;

      // this array is going to hold the alphabet
      char[] alphabet = new char[] { ' ', ' ', ' ' };

      // the array is only 3 long
      for (int i = 2; i > -1; --i)
      {
        // divide by 26, get whole number rounded down
        int offset = colNum / 26;

        // get the remainder of the column number divide by 26 and add the 65 to get the ASCII letter
        int remainder = colNum % 26;

        //  get the ASCII letter
        alphabet[i] = (char)(remainder + 65);

        // anything left to store in the array will be handled on the next pass through
        if (offset == 0)
          break;

        // subtract 1 because we had 0
        offset = offset - 1;

        // check if the offset will handle another column
        // if not just store it in the second item in the array
        // basically there is no third column so increment the second item
        if (offset < 26)
        {
          alphabet[i - 1] = (char)(offset + 65);

          break;
        }

        // repeat
        colNum = offset;
      }

      // Slots that were never filled are still spaces and are trimmed here, so 1 gives "A".
      return new string(alphabet).TrimStart();
    }

    /// <summary>
    /// Converts a pixel offset inside a row or column into a fraction of its size, scaled to 1024
    /// for rows or 256 for columns. For example, 10 pixels into a 20-pixel row gives 512. A zero
    /// offset returns 0 without reading any size.
    /// </summary>
    internal static int GetStartOffset(DDSheet sheet, int startIndex, int startPixel, bool isRow)
    {
      if (startPixel == 0)
        return 0;

      var sizeMax = isRow ? 1024 : 256;
      int sizeInPixel;
      if (isRow)
        sizeInPixel = (int)SpreadUtility.RowHeightToPixel(sheet.GetRowHeight(startIndex));
      else
        sizeInPixel = SpreadUtility.ColumnWidthToPixel(sheet.ColInfos.GetColumnWidth((short)startIndex));
      return (int)(startPixel / (float)sizeInPixel * sizeMax);
    }

    /// <summary>
    /// Walks forward from startIndex, summing row heights or column widths from SheetLayout until
    /// they cover imageSize pixels. The first cell counts only the part after startOffset. The
    /// outputs are the last cell reached and how far into it the image ends, scaled like
    /// startOffset.
    /// </summary>
    internal static void CalculateEndIndexAndOffset(SheetLayout sheetLayout, int startIndex, int startOffset, int imageSize, bool isRow,
      out int endIndex, out int endOffset)
    {
      var sizeMax = isRow ? 1024 : 256;
      var sizeInPixel = 0;

      var sizeInPixelCore = 0;
      // The loop has no upper bound; it ends only when the running sum reaches imageSize. Trace
      // with 64-pixel columns, startOffset 128 and imageSize 100: the first column adds 64-32 =
      // 32, then 96, then 160 ≥ 100 at startIndex+2.
      for (endIndex = startIndex; ; endIndex++)
      {
        int currentSize = isRow ? sheetLayout.GetRowHeightInPixel(endIndex) : sheetLayout.GetColumnWidthInPixel(endIndex);
        if (endIndex == startIndex)
        {
          var left_offset = (int)(currentSize * (startOffset / (float)sizeMax));
          sizeInPixel += currentSize - left_offset;//distance from start point.
          sizeInPixelCore = currentSize;
        }
        else
        {
          sizeInPixel += currentSize;
          sizeInPixelCore = currentSize;
        }
        if (sizeInPixel >= imageSize)
          break;
      }
      // Removing the overshoot from the last cell's size leaves the image's extent inside it.
      // Continuing the trace, 64-(160-100) = 4 pixels, scaled to 4/64*256 = 16.
      endOffset = sizeInPixelCore - (sizeInPixel - imageSize);
      endOffset = (int)((float)endOffset / sizeInPixelCore * sizeMax);
    }

  }
}
