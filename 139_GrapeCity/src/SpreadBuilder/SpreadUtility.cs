/*
 * Static helpers that the spreadsheet writers share for both output formats. Each per-format limit
 * is chosen by testing for Xlsx, so every other FileFormat value gets the XLS limit. Size
 * conversions form a chain: column widths (1/256 of a character, scaled by the book's pixels per
 * character) and row heights (twentieths of a point) become pixels at 96 DPI, and pixels become
 * EMUs; the inch helpers go the other way. The remaining methods map library enums to OpenXml
 * values or error text, build column letters and pack 16.16 fixed-point bytes, and none of them
 * keeps mutable state.
 */
using DocumentFormat.OpenXml.Packaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;

namespace GrapeCity.SpreadBuilder
{
    using Spreadsheet = DocumentFormat.OpenXml.Spreadsheet;
    static class SpreadUtility
    {
        /// <summary>
        /// One inch is 914400 EMUs, so one point (1/72 inch) is 914400 / 72 = 12700 EMUs and one
        /// 96-DPI pixel is 914400 / 96 = 9525 EMUs.
        /// </summary>
        public const int EMUS_PER_INCH = 914400;
        public const int EMUS_PER_POINT = 12700;

        internal static readonly UInt16[] DEFAULT_BUILTINSTYLES_FORMATINDEXES = { 0x2C, 0x2A, 0x09, 0x2B, 0x29, };
        internal static readonly UInt16[] DEFAULT_BUILTINSTYLES_FORMATINDEXES_JP = { 0x08, 0x06, 0x09, 0x28, 0x26 };


        internal static readonly BiffStyle[] DEFAULT_BUILTINSTYLES = {
            new BiffStyle(){level=0xff,indexXF=0x8013,builtInStyleNo=3},
            new BiffStyle(){level=0xff,indexXF=0x8014,builtInStyleNo=6},
            new BiffStyle(){level=0xff,indexXF=0x8010,builtInStyleNo=4},
            new BiffStyle(){level=0xff,indexXF=0x8011,builtInStyleNo=7},
            new BiffStyle(){level=0xff,indexXF=0x8000,builtInStyleNo=0},
            new BiffStyle(){level=0xff,indexXF=0x8012,builtInStyleNo=5},
        };


        /// <summary>
        /// Only Xlsx yields "XLSX"; every other FileFormat value yields "XLS".
        /// </summary>
        public static string FileFormatString(FileFormat version)
        {
            switch (version)
            {
                case FileFormat.Xlsx:
                    return "XLSX";
                default:
                    return "XLS";


            }
        }

        /// <summary>
        /// Like the other GetMax methods, this tests only for Xlsx, so any other format gets the
        /// XLS limit: 15 characters instead of 255.
        /// </summary>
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



        public const int XLS_MAX_COLUMN_COUNT = 256;

        public const int XLSX_MAX_COLUMN_COUNT = 16384;

        public const int XLS_MAX_ROW_COUNT = 65536;

        public const int XLSX_MAX_ROW_COUNT = 1048576;

        /// <summary>
        /// The page-break limits differ by direction and by format, and for horizontal breaks XLS
        /// allows more than XLSX (1026 against 1022).
        /// </summary>
        public const int XLS_MAX_HPB_COUNT = 1026;

        public const int XLSX_MAX_HPB_COUNT = 1022;

        public const int XLS_MAX_VPB_COUNT = 255;

        public const int XLSX_MAX_VPB_COUNT = 1023;

        public const int XLS_MAX_PASSWORD_LENGTH = 15;

        public const int XLSX_MAX_PASSWORD_LENGTH = 255;

        /// <summary>
        /// Taken as a point value, 12.75 equals 255 twentieths of a point, which RowHeightToPixel
        /// turns into 17 pixels.
        /// </summary>
        public const float DefaultRowHeight = 12.75f;

        /// <summary>
        /// The pixel conversions below write 96 directly instead of reading this constant, so
        /// changing DpiX alone does not change their results.
        /// </summary>
        public const int DpiX = 96;

        internal static readonly int JAPANESE_LCID = 1041;

        internal static readonly string DEFAULT_AUTHOR = "GrapeCity SpreadBuilder";
        /// <summary>
        /// Unlike DEFAULT_AUTHOR, this text comes from the resources and is fixed once the class is
        /// first initialized.
        /// </summary>
        internal static readonly string DEFAULT_PROTECTEDBY = Resources.ProtectedBy_Default;

        /// <summary>
        /// The width is in 1/256 of a character, so multiplying by pixels per character and
        /// dividing by 256 gives pixels, rounded with Math.Round's default round-half-to-even mode.
        /// Example: width 2560 at 7 pixels per character gives 2560 × 7 / 256 = 70.
        /// </summary>
        internal static int ColumnWidthToPixel(int width, float pixelsPerChar)
        {
            return (int)(Math.Round(width * pixelsPerChar / 256f, 0));
        }

        /// <summary>
        /// The height is in twentieths of a point: dividing by 20 gives points, dividing by 72
        /// gives inches, and multiplying by 96 gives pixels. The result stays fractional; for
        /// example, 300 gives 15 pt, which is 20 px.
        /// </summary>
        internal static float RowHeightToPixel(int height)
        {
            return height / 20f / 72f * 96f;
        }

        /// <summary>
        /// The width is rounded to whole pixels before the EMU step. Example: width 2560 at 7
        /// pixels per character gives 70 px, which is about 666750 EMUs.
        /// </summary>
        internal static float ColumnWidthToEMUs(int width, float pixelsPerChar)
        {
            return PixelToEMUs(ColumnWidthToPixel(width, pixelsPerChar));
        }

        /// <summary>
        /// Unlike the column path, the pixel value is not rounded. So 255 gives 17 px, about 161925
        /// EMUs, while 250 gives 16.67 px, about 158750 EMUs.
        /// </summary>
        internal static float RowHeightToEMUs(int height)
        {
            return PixelToEMUs(RowHeightToPixel(height));
        }

        /// <summary>
        /// Widens the whole pixel count to float and forwards it to the float overload.
        /// </summary>
        internal static float PixelToEMUs(int value)
        {
            return PixelToEMUs((float)value);
        }

        /// <summary>
        /// Pixels divided by 96 give inches, and inches times 914400 give EMUs; 1 px is 9525 EMUs
        /// and 96 px is 914400.
        /// </summary>
        internal static float PixelToEMUs(float value)
        {
            return value / 96f * EMUS_PER_INCH;
        }

        /// <summary>
        /// Writes each byte as an unsigned decimal number and joins them with the separator. {1,
        /// 255} with "," gives "1,255", and both an empty array and null give an empty string.
        /// </summary>
        internal static string BytesToString(byte[] bytes, string seperator)
        {
            string result = string.Empty;

            if (bytes != null)
            {
                int length = bytes.Length;
                string[] str = new string[length];
                for (int i = 0; i < length; i++)
                {
                    str[i] = bytes[i].ToString();
                }
                result = string.Join(seperator, str);
            }
            return result;
        }

        /// <summary>
        /// Reverses ColumnWidthToPixel through inches: times 96 gives pixels, divided by pixels per
        /// character gives characters, and times 256 gives width units, truncated toward zero.
        /// Example: 1 inch at 7 pixels per character gives 3510.86, which becomes 3510.
        /// </summary>
        internal static int InchesToExcelWidth(float inches, float pixelsPerChar)
        {
            return (int)Math.Truncate((inches * 96) / pixelsPerChar * 256);
        }

        /// <summary>
        /// Converts inches to points (× 72), multiplies by 21 and rounds up; 0.5 inch gives 36 × 21
        /// = 756.
        /// </summary>
        internal static int InchesToExcelHeight(float inches)
        {
            return (int)Math.Ceiling((inches * 72) * 21);
        }

        /// <summary>
        /// Style values up to 7 pass through unchanged; every larger style becomes 3.
        /// </summary>
        internal static UInt16 BorderStyleToBiff7BorderStyle(Style.BorderLineStyle biff8BorderStyle)
        {
            if ((int)biff8BorderStyle <= 0x7)
                return (ushort)biff8BorderStyle;
            else
                return 0x03;

        }

        /// <summary>
        /// Any underline style without a case, including the default, becomes None.
        /// </summary>
        internal static Spreadsheet.UnderlineValues ToUnderlineValues(Style.FontUnderlineStyles style)
        {
            switch (style)
            {
                case Style.FontUnderlineStyles.Double:
                    return Spreadsheet.UnderlineValues.Double;
                case Style.FontUnderlineStyles.DoubleAcc:
                    return Spreadsheet.UnderlineValues.DoubleAccounting;
                case Style.FontUnderlineStyles.Single:
                    return Spreadsheet.UnderlineValues.Single;
                case Style.FontUnderlineStyles.SingleAcc:
                    return Spreadsheet.UnderlineValues.SingleAccounting;
                default:
                    return Spreadsheet.UnderlineValues.None;
            }
        }

        /// <summary>
        /// Only EMF, PNG, JPEG and WMF are mapped explicitly; every other blip type, including
        /// unknown values, becomes a BMP part type.
        /// </summary>
        internal static PartTypeInfo MSOBLIPTYPEToImagePartType(Imaging.MSOBLIPTYPE type)
        {
            switch (type)
            {
                case Imaging.MSOBLIPTYPE.msoblipEMF:
                    return ImagePartType.Emf;
                case Imaging.MSOBLIPTYPE.msoblipPNG:
                    return ImagePartType.Png;
                case Imaging.MSOBLIPTYPE.msoblipJPEG:
                    return ImagePartType.Jpeg;
                case Imaging.MSOBLIPTYPE.msoblipWMF:
                    return ImagePartType.Wmf;
                default:
                    return ImagePartType.Bmp;
            }
        }

        /// <summary>
        /// Only the seven error codes are accepted. A boolean or any other value throws
        /// ArgumentException, so callers must make sure the cell holds an error first.
        /// </summary>
        internal static string ErrorValueToString(BiffCellBoolErrValues value)
        {
            switch (value)
            {
                case BiffCellBoolErrValues.Div0:
                    return @"#DIV/0!";
                case BiffCellBoolErrValues.NA:
                    return @"#N/A";
                case BiffCellBoolErrValues.Name:
                    return @"#NAME?";
                case BiffCellBoolErrValues.Null:
                    return @"#NULL!";
                case BiffCellBoolErrValues.Num:
                    return @"#NUM!";
                case BiffCellBoolErrValues.Ref:
                    return @"#REF!";
                case BiffCellBoolErrValues.Value:
                    return @"#VALUE!";
                default:
                    throw new ArgumentException("Should be an error value.");
            }
        }

        /// <summary>
        /// SquareDot and RoundDot both become SystemDot, so two inputs share one output, and any
        /// value without a case throws ArgumentException.
        /// </summary>
        internal static DocumentFormat.OpenXml.Drawing.PresetLineDashValues ToPresetLineDashValues(Imaging.LineStyles style)
        {
            switch (style)
            {
                case Imaging.LineStyles.Dash:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Dash;
                case Imaging.LineStyles.DashDot:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.DashDot;
                case Imaging.LineStyles.LooselySpacedSquareDot:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Dot;
                case Imaging.LineStyles.LongDash:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDash;
                case Imaging.LineStyles.LongDashDot:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDashDot;
                case Imaging.LineStyles.LongDashDotDot:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDashDotDot;
                case Imaging.LineStyles.Solid:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid;
                case Imaging.LineStyles.SmallDash:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDash;
                case Imaging.LineStyles.SmallDashSquareDot:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDot;
                case Imaging.LineStyles.SmallDashSquareDotSquareDot:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDotDot;
                case Imaging.LineStyles.SquareDot:
                case Imaging.LineStyles.RoundDot:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDot;
                default:
                    throw new ArgumentException("Wrong LineStyles.");
            }
        }

        /// <summary>
        /// Each of the four arrow styles gets its own line-end shape; any other value gives
        /// LineEndValues.None.
        /// </summary>
        internal static DocumentFormat.OpenXml.Drawing.LineEndValues ToLineEndValues(Imaging.LineArrowHeadStyles style)
        {
            switch (style)
            {
                case Imaging.LineArrowHeadStyles.DoubleEndedFilled:
                    return DocumentFormat.OpenXml.Drawing.LineEndValues.Oval;
                case Imaging.LineArrowHeadStyles.DoubleEndedOpen:
                    return DocumentFormat.OpenXml.Drawing.LineEndValues.Diamond;
                case Imaging.LineArrowHeadStyles.Filled:
                    return DocumentFormat.OpenXml.Drawing.LineEndValues.Stealth;
                case Imaging.LineArrowHeadStyles.Open:
                    return DocumentFormat.OpenXml.Drawing.LineEndValues.Triangle;
                default:
                    return DocumentFormat.OpenXml.Drawing.LineEndValues.None;
            }
        }

        // Different as ToPresetLineDashValues....
        internal static DocumentFormat.OpenXml.Drawing.PresetLineDashValues ToPresetLineDashValues(Imaging.ImageLineStyle style)
        {
            // Here Dash becomes SystemDash, while the LineStyles overload maps Dash to Dash, and
            // unknown values fall through to Solid instead of throwing.
            switch (style)
            {
                case Imaging.ImageLineStyle.Dash:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDash;
                case Imaging.ImageLineStyle.DashDot:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDot;
                case Imaging.ImageLineStyle.DashDotDot:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDotDot;
                case Imaging.ImageLineStyle.Dot:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDot;
                case Imaging.ImageLineStyle.Solid:
                default:
                    return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid;

            }
        }


        /// <summary>
        /// Builds a 32-bit 16.16 fixed-point value: the floor gives the signed integer part and the
        /// remainder times 65536 gives the fraction. The fraction bytes come first and the integer
        /// bytes second, each in BitConverter's machine byte order. On a little-endian machine, 1.5
        /// gives integer 1 and fraction 32768, so 00 80 01 00; −1.25 floors to −2 with fraction
        /// 0.75 × 65536 = 49152, so 00 C0 FE FF.
        /// </summary>
        internal static byte[] CreateFixedPoint(float f)
        {
            short integer = (short)Math.Floor(f);
            UInt16 frac = (UInt16)((f - integer) * 65536);
            byte[] integerBytes = BitConverter.GetBytes(integer);
            byte[] fracBytes = BitConverter.GetBytes(frac);
            byte[] bytes = new byte[4];
            fracBytes.CopyTo(bytes, 0);
            integerBytes.CopyTo(bytes, 2);
            return bytes;
        }

        /// <summary>
        /// Converts a 1-based column number into up to three letters in bijective base 26, filling
        /// the buffer from right to left. Traces: 1 gives "A", 27 gives "AA", 703 gives "AAA" and
        /// 16384 gives "XFD"; anything below 1 throws.
        /// </summary>
        internal static string ColumnNumToLetter(int colNum)
        {
            if (colNum < 1)
            {
                throw new Exception("colNum should not less than 1.");
            }
            colNum -= 1;
            // Three slots are enough for 16384 columns; spaces mark the unused leading slots, and
            // TrimStart removes them.
            char[] Letters = new char[3] { ' ', ' ', ' ' };
            for (int size = 2; size > -1; size--)
            {
                int d = colNum / 26;
                int r = colNum % 26;
                Letters[size] = (char)(r + 0x41);
                if (d == 0)
                    break;
                else
                    d -= 1;
                // Lowering the quotient by one makes each higher digit run A–Z instead of 0–25. If
                // what is left fits in one letter it is written here; otherwise it is split again,
                // as with 702 (column 703), which leaves 26.
                if (d < 26)
                {
                    Letters[size - 1] = (char)(d + 0x41);
                    break;
                }
                else
                    colNum = d;
            }
            string result = new string(Letters);
            result = result.TrimStart();

            return result;
        }

        /// <summary>
        /// Converts a pixel offset inside one row or column into that offset's share of the row's
        /// or column's pixel size, scaled to 256 for rows and 1024 for columns; the row path uses
        /// XLS_MAX_COLUMN_COUNT only as the number 256. A zero offset returns 0 without reading any
        /// size. Example: 10 px into a 20 px row gives 0.5 × 256 = 128.
        /// </summary>
        internal static int GetStartOffset(DDSheet sheet, int startIndex, int startPixel, bool isRow)
        {
            if (startPixel == 0) return 0;

            int t = isRow ? XLS_MAX_COLUMN_COUNT : 1024;

            int sPixel = 0;

            if (isRow)
                sPixel = (int)RowHeightToPixel(sheet.GetRowHeight(startIndex));
            else
                sPixel = SpreadUtility.ColumnWidthToPixel(sheet.ColInfos.GetColumnWidth((short)startIndex), sheet.ParentSheets.OwnerBook.PixelsPerChar);

            return (int)(((float)startPixel / (float)sPixel) * t);
        }
    }
}
