/*
 * Converts between the spreadsheet writer's units and enums and the values that the binary and
 * Open XML outputs expect. It also supplies per-format limits and shared defaults that are
 * read-only after static construction. Length conversions use a fixed 96 DPI and route through
 * pixels, so twips and column widths become EMUs in two steps. The style, drawing and error
 * mappers are pure switches, with no state shared between calls. The limit getters test only for
 * Xlsx, so every other FileFormat value gets the XLS limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.SpreadBuilder.Imaging;
using GrapeCity.SpreadBuilder.Style;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    // The writer's own style enums, not the report engine's of the same names in GrapeCity.QuaveRen.
    using BorderLineStyle = GrapeCity.SpreadBuilder.Style.BorderLineStyle;
    using PatternType = GrapeCity.SpreadBuilder.Style.PatternType;
    internal static class SpreadsheetHelpers
    {
        /// <summary>
        /// Holds five format indexes, kept beside a Japanese-locale set of the same length; both
        /// are filled in the static constructor.
        /// </summary>
        internal readonly static ushort[] DEFAULT_BUILTINSTYLES_FORMATINDEXES;
        internal readonly static ushort[] DEFAULT_BUILTINSTYLES_FORMATINDEXES_JP;
        /// <summary>
        /// Holds six fixed built-in style entries, created once and shared by every caller.
        /// </summary>
        internal readonly static CellStyleEntry[] DEFAULT_BUILTINSTYLES;
        internal readonly static int JAPANESE_LCID;
        internal readonly static string DEFAULT_AUTHOR;
        internal readonly static string DEFAULT_PROTECTEDBY;

        /// <summary>
        /// Equals 914400 EMUs per inch, the same figure PixelsToEmus uses as a literal; dividing by
        /// 72 points per inch gives EMUS_PER_POINT.
        /// </summary>
        public const int EMUS_PER_INCH = 914400;
        public const int EMUS_PER_POINT = 12700;

        public const int XLS_MAX_COLUMN_COUNT = 256;
        public const int XLSX_MAX_COLUMN_COUNT = 16384;

        public const int XLS_MAX_ROW_COUNT = 65536;
        public const int XLSX_MAX_ROW_COUNT = 1048576;

        //Maximum allowed count of Horizontal Page Breaks
        public const int XLS_MAX_HPB_COUNT = 1026;
        /// <summary>
        /// The XLSX limit is lower than the XLS one for horizontal breaks but higher for vertical
        /// ones, so callers must pick the limit by format.
        /// </summary>
        public const int XLSX_MAX_HPB_COUNT = 1022;

        //Maximum allowed count of Vertical Page Breaks
        public const int XLS_MAX_VPB_COUNT = 255;
        public const int XLSX_MAX_VPB_COUNT = 1023;

        public const int XLS_MAX_PASSWORD_LENGTH = 15;
        public const int XLSX_MAX_PASSWORD_LENGTH = 255;

        /// <summary>
        /// Default height of row.
        /// </summary>
        public const float DefaultRowHeight = 12.75F;

        /// <summary>
        /// Fixed resolution used by every pixel conversion here, whatever the device resolution.
        /// </summary>
        public const int DpiX = 96;

        /// <summary>
        /// Initialises the readonly statics in a static constructor, so they are set before any
        /// member of the class is first used.
        /// </summary>
        static SpreadsheetHelpers()
        {
            DEFAULT_BUILTINSTYLES_FORMATINDEXES = new ushort[] { 44, 42, 9, 43, 41 };
            DEFAULT_BUILTINSTYLES_FORMATINDEXES_JP = new ushort[] { 8, 6, 9, 40, 38 };
            DEFAULT_BUILTINSTYLES = new CellStyleEntry[]
            {
                new CellStyleEntry { level = 255, indexXF = 32787, builtInStyleNo = 3 },
                new CellStyleEntry { level = 255, indexXF = 32788, builtInStyleNo = 6 },
                new CellStyleEntry { level = 255, indexXF = 32784, builtInStyleNo = 4 },
                new CellStyleEntry { level = 255, indexXF = 32785, builtInStyleNo = 7 },
                new CellStyleEntry { level = 255, indexXF = 32768, builtInStyleNo = 0 },
                new CellStyleEntry { level = 255, indexXF = 32786, builtInStyleNo = 5 }
            };
            JAPANESE_LCID = 1041;
            // The default author and protected-by texts come from localized resources, so their
            // values depend on the current resource culture.
            DEFAULT_AUTHOR = ResourceStrings.GetString(6907);
            DEFAULT_PROTECTEDBY = GrapeCity.SpreadBuilder.Resources.LocalizedText79;
        }

        public static string FileFormatString(FileFormat version)
        {
            return version == FileFormat.Xlsx ? ResourceStrings.GetString(6747) : ResourceStrings.GetString(6743);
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
        /// The raw width is in 1/256ths of a character; for example, 2560 with 7 pixels per
        /// character gives 2560*7/256 = 70 pixels, rounded to the nearest integer.
        /// </summary>
        internal static int ColumnWidthToPixels(int rawValue, float pixelsPerChar)
        {
            return (int)Math.Round(rawValue * pixelsPerChar / 256f, 0);
        }

        /// <summary>
        /// Twips are 1/20 point and there are 72 points per inch, so at 96 DPI 1440 twips become
        /// 1440/20/72*96 = 96 pixels.
        /// </summary>
        internal static float TwipsToPixels(int rawValue)
        {
            return rawValue / 20f / 72f * DpiX;
        }

        /// <summary>
        /// Rounds to whole pixels before scaling, so the EMU result is always a multiple of one
        /// pixel's 9525 EMUs.
        /// </summary>
        internal static float ColumnWidthToEmus(int rawValue, float pixelsPerChar)
        {
            return IntPixelsToEmus(ColumnWidthToPixels(rawValue, pixelsPerChar));
        }

        internal static float TwipsToEmus(int rawValue)
        {
            return PixelsToEmus(TwipsToPixels(rawValue));
        }

        internal static float IntPixelsToEmus(int pixels)
        {
            return PixelsToEmus(Convert.ToSingle(pixels));
        }

        /// <summary>
        /// At 96 DPI one pixel is 914400/96 = 9525 EMUs, so 96 pixels give 914400.
        /// </summary>
        internal static float PixelsToEmus(float pixels)
        {
            return pixels / DpiX * 914400f; // EMU per inch
        }

        /// <summary>
        /// Returns an empty string for a null array; otherwise it writes each byte in decimal, so
        /// {1, 2, 3} with "," becomes "1,2,3".
        /// </summary>
        internal static string JoinBytes(byte[] array, string separator)
        {
            return array != null
                ? string.Join(separator, array.Select<byte, string>(item => item.ToString()).ToArray<string>())
                : string.Empty;
        }


        /// <summary>
        /// Multiplying by DpiX treats the value as inches; with 7 pixels per character, 1.0 gives
        /// 96/7*256 = 3510.86, truncated to 3510 units.
        /// </summary>
        internal static int ComputeColumnWidthUnits(float value, float pixelsPerChar)
        {
            return (int)Math.Truncate(value * DpiX / pixelsPerChar * 256);
        }

        /// <summary>
        /// Rounds up, so any fraction raises the result; an input of 1 gives 72*21 = 1512.
        /// </summary>
        internal static int PointsToCharacterWidth(float value)
        {
            return (int)Math.Ceiling(value * 72f * 21f);
        }

        /// <summary>
        /// Styles up to DotDot keep their numeric enum value; any later style is collapsed to index
        /// 3.
        /// </summary>
        internal static ushort ToBorderStyleIndex(BorderLineStyle style)
        {
            return (ushort)(style <= BorderLineStyle.DotDot ? (short)style : 3);
        }

        /// <summary>
        /// Only four underline kinds are mapped, and every other value, including unknown ones,
        /// yields None.
        /// </summary>
        internal static UnderlineValues ToUnderlineValue(FontUnderlineStyles us)
        {
            switch (us)
            {
                case FontUnderlineStyles.Double:
                    return UnderlineValues.Double;

                case FontUnderlineStyles.SingleAcc:
                    return UnderlineValues.SingleAccounting;

                case FontUnderlineStyles.Single:
                    return UnderlineValues.Single;

                case FontUnderlineStyles.DoubleAcc:
                    return UnderlineValues.DoubleAccounting;
            }
            return UnderlineValues.None;
        }

        /// <summary>
        /// Only PNG, JPEG, WMF and EMF have their own part type; every other blip type is written
        /// as a BMP part.
        /// </summary>
        internal static PartTypeInfo ToImagePartType(MSOBLIPTYPE blip)
        {
            switch (blip)
            {
                case MSOBLIPTYPE.msoblipPNG:
                    return ImagePartType.Png;
                case MSOBLIPTYPE.msoblipJPEG:
                    return ImagePartType.Jpeg;
                case MSOBLIPTYPE.msoblipWMF:
                    return ImagePartType.Wmf;
                case MSOBLIPTYPE.msoblipEMF:
                    return ImagePartType.Emf;
                default:
                    return ImagePartType.Bmp;
            }
        }

        /// <summary>
        /// Maps each BIFF error code to its localized display text; a value outside the seven
        /// handled codes throws ArgumentException instead of returning a default.
        /// </summary>
        internal static string GetErrorText(BiffCellBoolErrValues bErr)
        {
            switch (bErr)
            {
                case BiffCellBoolErrValues.Null:return ResourceStrings.GetString(6704);
                case BiffCellBoolErrValues.Div0:return ResourceStrings.GetString(6748);
                case BiffCellBoolErrValues.Value:return ResourceStrings.GetString(6663);
                case BiffCellBoolErrValues.Ref:return ResourceStrings.GetString(6717);
                case BiffCellBoolErrValues.Name:return ResourceStrings.GetString(6697);
                case BiffCellBoolErrValues.Num:return ResourceStrings.GetString(6715);
                case BiffCellBoolErrValues.NA:return ResourceStrings.GetString(6692);
            }
            throw new ArgumentException(ResourceStrings.GetString(6671));
        }

        /// <summary>
        /// Unlike the arrow and image dash mappers, an unmatched style throws here rather than
        /// falling back to Solid.
        /// </summary>
        internal static PresetLineDashValues ToPresetLineDash(LineStyles ls)
        {
            switch (ls)
            {
                case LineStyles.Dash:
                    return PresetLineDashValues.Dash;
                case LineStyles.DashDot:
                    return PresetLineDashValues.DashDot;
                case LineStyles.LooselySpacedSquareDot:
                    return PresetLineDashValues.Dot;
                case LineStyles.LongDash:
                    return PresetLineDashValues.LargeDash;
                case LineStyles.LongDashDot:
                    return PresetLineDashValues.LargeDashDot;
                case LineStyles.LongDashDotDot:
                    return PresetLineDashValues.LargeDashDotDot;
                case LineStyles.Solid:
                    return PresetLineDashValues.Solid;
                case LineStyles.SmallDash:
                    return PresetLineDashValues.SystemDash;
                case LineStyles.SmallDashSquareDot:
                    return PresetLineDashValues.SystemDashDot;
                case LineStyles.SmallDashSquareDotSquareDot:
                    return PresetLineDashValues.SystemDashDotDot;
                // Both round and square dots share SystemDot, so the two styles cannot be told
                // apart after mapping.
                case LineStyles.RoundDot:
                case LineStyles.SquareDot:
                    return PresetLineDashValues.SystemDot;
                default:
                    throw new ArgumentException(ResourceStrings.GetString(6885));
            }
        }

        /// <summary>
        /// Any arrowhead style other than the four listed yields None, so the line is written with
        /// no end decoration.
        /// </summary>
        internal static LineEndValues ToLineEndValue(LineArrowHeadStyles lahs)
        {
            switch (lahs)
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
        /// Unlisted styles, including solid, fall back to Solid, so this method never throws.
        /// </summary>
        internal static PresetLineDashValues ToImageLineDash(ImageLineStyle ils)
        {
            switch (ils)
            {
                case ImageLineStyle.Dash:
                    return PresetLineDashValues.SystemDash;
                case ImageLineStyle.DashDot:
                    return PresetLineDashValues.SystemDashDot;
                case ImageLineStyle.DashDotDot:
                    return PresetLineDashValues.SystemDashDotDot;
                case ImageLineStyle.Dot:
                    return PresetLineDashValues.SystemDot;
                default:
                    return PresetLineDashValues.Solid;
            }
        }

        /// <summary>
        /// Builds a 16.16 fixed-point value with the fraction in bytes 0-1 and the integer part in
        /// bytes 2-3, each in BitConverter's machine byte order.
        /// </summary>
        internal static byte[] ToFixedPointBytes(float f)
        {
            // Flooring keeps the fraction non-negative, so -0.25 gives an integer part of -1 and a
            // fraction of 0.75*65536 = 49152, while 1.5 gives 1 and 32768.
            short num = (short)Math.Floor((double)f);
            ushort num2 = (ushort)((f - num) * 65536.0);
            byte[] bytes = BitConverter.GetBytes(num);
            byte[] bytes2 = BitConverter.GetBytes(num2);
            byte[] array = new byte[4];
            bytes2.CopyTo(array, 0);
            bytes.CopyTo(array, 2);
            return array;
        }

        /// <summary>
        /// Expresses a pixel extent relative to the cell's size, scaled to 256 per row height when
        /// vertical and to 1024 per column width otherwise.
        /// </summary>
        internal static int GetScaledCellExtent(DDSheet ddsheet, int col, int width, bool vertical)
        {
            // A zero extent returns early without reading the sheet's row or column sizes.
            if (width == 0)
            {
                return 0;
            }
            int num2 = vertical ? 256 : 1024;
            // In vertical mode the col argument is passed to GetRowHeight as the row index.
            var defaultwidth = vertical ? (int)SpreadsheetHelpers.TwipsToPixels(ddsheet.GetRowHeight(col)) : SpreadsheetHelpers.ColumnWidthToPixels(ddsheet.ColInfos.GetColumnWidth((short)col), ddsheet.ParentSheets.OwnerBook.PixelsPerChar);
            // For example, a 32-pixel extent in a 64-pixel column gives 32/64*1024 = 512; the
            // division is done in float and the result is truncated.
            return (int)((float)width / defaultwidth * num2);
        }
    }
}
