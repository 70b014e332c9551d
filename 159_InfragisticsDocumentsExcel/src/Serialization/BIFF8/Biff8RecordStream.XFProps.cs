using System;
using System.Collections.Generic;
using System.Text;
using DrawingColor = System.Drawing.Color;

namespace Infragistics.Documents.Excel.Serialization.BIFF8
{
    /// <summary>One property of a differential format (XFProp): its type and its data.</summary>
    internal sealed class XFProp
    {
        internal const ushort FillPattern = 0x00;
        internal const ushort ForegroundColor = 0x01;
        internal const ushort BackgroundColor = 0x02;
        internal const ushort TextColor = 0x05;
        internal const ushort TopBorder = 0x06;
        internal const ushort BottomBorder = 0x07;
        internal const ushort LeftBorder = 0x08;
        internal const ushort RightBorder = 0x09;
        internal const ushort HorizontalAlignment = 0x0F;
        internal const ushort VerticalAlignment = 0x10;
        internal const ushort TextRotation = 0x11;
        internal const ushort Indent = 0x12;
        internal const ushort WrapText = 0x14;
        internal const ushort ShrinkToFit = 0x16;
        internal const ushort FontName = 0x18;
        internal const ushort FontBold = 0x19;
        internal const ushort FontUnderline = 0x1A;
        internal const ushort FontItalic = 0x1C;
        internal const ushort FontStrikeout = 0x1D;
        internal const ushort FontHeight = 0x24;
        internal const ushort NumberFormat = 0x26;
        internal const ushort Locked = 0x2B;

        internal XFProp(ushort type, byte[] data)
        {
            this.Type = type;
            this.Data = data;
        }

        internal ushort Type { get; private set; }

        internal byte[] Data { get; private set; }
    }

    internal sealed partial class Biff8RecordStream
    {
        // The colors of the default palette, from index 8 on; 64 and 65 are the automatic colors.
        private static readonly int[] DefaultPalette =
        {
            0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
            0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
            0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
            0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
            0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
            0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
            0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333,
        };

        /// <summary>Reads the properties of a differential format (XFProps): a reserved word, their count, then each with its size.</summary>
        internal XFProp[] ReadXFProps()
        {
            this.ReadUInt16();
            ushort count = this.ReadUInt16();
            XFProp[] props = new XFProp[count];
            for (int i = 0; i < count; i++)
            {
                ushort type = this.ReadUInt16();
                ushort size = this.ReadUInt16();
                props[i] = new XFProp(type, this.ReadBytes(Math.Max(0, size - 4)));
            }
            return props;
        }

        /// <summary>Writes the settings the format holds as the properties of a differential format.</summary>
        internal void WriteXFProps(WorksheetCellFormatData format)
        {
            List<XFProp> props = new List<XFProp>();

            CellFillPattern fill = format.GetValue(CellFormatValue.Fill) as CellFillPattern;
            if (fill != null)
            {
                props.Add(new XFProp(XFProp.FillPattern, new byte[] { (byte)fill.PatternStyle }));
                WorkbookColorInfo foreground = fill.PatternStyle == FillPatternStyle.Solid ? fill.BackgroundColorInfo : fill.PatternColorInfo;
                if (foreground != null)
                    props.Add(new XFProp(XFProp.ForegroundColor, GetXFPropColor(foreground)));
                if (fill.BackgroundColorInfo != null)
                    props.Add(new XFProp(XFProp.BackgroundColor, GetXFPropColor(fill.BackgroundColorInfo)));
            }

            WorkbookColorInfo fontColor = format.GetValue(CellFormatValue.FontColorInfo) as WorkbookColorInfo;
            if (fontColor != null)
                props.Add(new XFProp(XFProp.TextColor, GetXFPropColor(fontColor)));

            AddBorder(props, format, XFProp.TopBorder, CellFormatValue.TopBorderStyle, CellFormatValue.TopBorderColorInfo);
            AddBorder(props, format, XFProp.BottomBorder, CellFormatValue.BottomBorderStyle, CellFormatValue.BottomBorderColorInfo);
            AddBorder(props, format, XFProp.LeftBorder, CellFormatValue.LeftBorderStyle, CellFormatValue.LeftBorderColorInfo);
            AddBorder(props, format, XFProp.RightBorder, CellFormatValue.RightBorderStyle, CellFormatValue.RightBorderColorInfo);

            object value = format.GetValue(CellFormatValue.Alignment);
            if (value is HorizontalCellAlignment && (HorizontalCellAlignment)value != HorizontalCellAlignment.Default)
                props.Add(new XFProp(XFProp.HorizontalAlignment, new byte[] { (byte)((int)value - 1) }));

            value = format.GetValue(CellFormatValue.VerticalAlignment);
            if (value is VerticalCellAlignment && (VerticalCellAlignment)value != VerticalCellAlignment.Default)
                props.Add(new XFProp(XFProp.VerticalAlignment, new byte[] { (byte)((int)value - 1) }));

            int number = (int)format.GetValue(CellFormatValue.Rotation);
            if (number >= 0)
                props.Add(new XFProp(XFProp.TextRotation, new byte[] { (byte)number }));

            number = (int)format.GetValue(CellFormatValue.Indent);
            if (number >= 0)
                props.Add(new XFProp(XFProp.Indent, BitConverter.GetBytes((ushort)number)));

            AddBoolean(props, format, XFProp.WrapText, CellFormatValue.WrapText);
            AddBoolean(props, format, XFProp.ShrinkToFit, CellFormatValue.ShrinkToFit);

            string text = format.GetValue(CellFormatValue.FontName) as string;
            if (text != null)
            {
                List<byte> data = new List<byte>(BitConverter.GetBytes((ushort)text.Length));
                data.AddRange(Encoding.Unicode.GetBytes(text));
                props.Add(new XFProp(XFProp.FontName, data.ToArray()));
            }

            ExcelDefaultableBoolean bold = (ExcelDefaultableBoolean)format.GetValue(CellFormatValue.FontBold);
            if (bold != ExcelDefaultableBoolean.Default)
                props.Add(new XFProp(XFProp.FontBold, BitConverter.GetBytes((ushort)(bold == ExcelDefaultableBoolean.True ? 700 : 400))));

            FontUnderlineStyle underline = (FontUnderlineStyle)format.GetValue(CellFormatValue.FontUnderlineStyle);
            if (underline != FontUnderlineStyle.Default)
                props.Add(new XFProp(XFProp.FontUnderline, BitConverter.GetBytes(GetUnderlineValue(underline))));

            AddBoolean(props, format, XFProp.FontItalic, CellFormatValue.FontItalic);
            AddBoolean(props, format, XFProp.FontStrikeout, CellFormatValue.FontStrikeout);

            number = (int)format.GetValue(CellFormatValue.FontHeight);
            if (number >= 0)
                props.Add(new XFProp(XFProp.FontHeight, BitConverter.GetBytes((uint)number)));

            text = format.GetValue(CellFormatValue.FormatString) as string;
            if (text != null)
            {
                List<byte> data = new List<byte>(BitConverter.GetBytes((ushort)text.Length));
                data.Add(0x01);
                data.AddRange(Encoding.Unicode.GetBytes(text));
                props.Add(new XFProp(XFProp.NumberFormat, data.ToArray()));
            }

            AddBoolean(props, format, XFProp.Locked, CellFormatValue.Locked);

            this.Write((ushort)0);
            this.Write((ushort)props.Count);
            foreach (XFProp prop in props)
            {
                this.Write(prop.Type);
                this.Write((ushort)(prop.Data.Length + 4));
                this.Write(prop.Data);
            }
        }

        /// <summary>
        /// Gives the format the settings of the properties of a differential format. A solid fill
        /// takes its color from the foreground color, which the fill flag (fUIFill) prefers.
        /// </summary>
        internal static void ApplyXFProps(Workbook workbook, WorksheetCellFormatData format, bool fUIFill, XFProp[] props)
        {
            FillPatternStyle? pattern = null;
            WorkbookColorInfo foreground = null;
            WorkbookColorInfo background = null;

            foreach (XFProp prop in props)
            {
                byte[] data = prop.Data;
                if (data.Length == 0)
                    continue;

                switch (prop.Type)
                {
                    case XFProp.FillPattern: pattern = (FillPatternStyle)data[0]; break;
                    case XFProp.ForegroundColor: foreground = ReadXFPropColor(data, 0); break;
                    case XFProp.BackgroundColor: background = ReadXFPropColor(data, 0); break;
                    case XFProp.TextColor: format.SetValue(CellFormatValue.FontColorInfo, ReadXFPropColor(data, 0)); break;
                    case XFProp.TopBorder: ApplyBorder(format, data, CellFormatValue.TopBorderStyle, CellFormatValue.TopBorderColorInfo); break;
                    case XFProp.BottomBorder: ApplyBorder(format, data, CellFormatValue.BottomBorderStyle, CellFormatValue.BottomBorderColorInfo); break;
                    case XFProp.LeftBorder: ApplyBorder(format, data, CellFormatValue.LeftBorderStyle, CellFormatValue.LeftBorderColorInfo); break;
                    case XFProp.RightBorder: ApplyBorder(format, data, CellFormatValue.RightBorderStyle, CellFormatValue.RightBorderColorInfo); break;
                    case XFProp.HorizontalAlignment: format.SetValue(CellFormatValue.Alignment, (HorizontalCellAlignment)(data[0] + 1)); break;
                    case XFProp.VerticalAlignment: format.SetValue(CellFormatValue.VerticalAlignment, (VerticalCellAlignment)(data[0] + 1)); break;
                    case XFProp.TextRotation: format.SetValue(CellFormatValue.Rotation, (int)data[0]); break;
                    case XFProp.Indent: format.SetValue(CellFormatValue.Indent, data.Length >= 2 ? (int)BitConverter.ToUInt16(data, 0) : data[0]); break;
                    case XFProp.WrapText: format.SetValue(CellFormatValue.WrapText, ToBoolean(data)); break;
                    case XFProp.ShrinkToFit: format.SetValue(CellFormatValue.ShrinkToFit, ToBoolean(data)); break;
                    case XFProp.FontItalic: format.SetValue(CellFormatValue.FontItalic, ToBoolean(data)); break;
                    case XFProp.FontStrikeout: format.SetValue(CellFormatValue.FontStrikeout, ToBoolean(data)); break;
                    case XFProp.Locked: format.SetValue(CellFormatValue.Locked, ToBoolean(data)); break;

                    case XFProp.FontName:
                        if (data.Length >= 2)
                            format.SetValue(CellFormatValue.FontName, Encoding.Unicode.GetString(data, 2, Math.Min(BitConverter.ToUInt16(data, 0) * 2, data.Length - 2)));
                        break;

                    case XFProp.FontBold:
                        if (data.Length >= 2)
                            format.SetValue(CellFormatValue.FontBold, BitConverter.ToUInt16(data, 0) >= 700 ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False);
                        break;

                    case XFProp.FontUnderline:
                        if (data.Length >= 2)
                            format.SetValue(CellFormatValue.FontUnderlineStyle, GetUnderlineStyle(BitConverter.ToUInt16(data, 0)));
                        break;

                    case XFProp.FontHeight:
                        if (data.Length >= 4)
                            format.SetValue(CellFormatValue.FontHeight, (int)BitConverter.ToUInt32(data, 0));
                        break;

                    case XFProp.NumberFormat:
                        if (data.Length >= 3)
                        {
                            int length = BitConverter.ToUInt16(data, 0);
                            bool wide = (data[2] & 0x01) != 0;
                            format.SetValue(CellFormatValue.FormatString, wide
                                ? Encoding.Unicode.GetString(data, 3, Math.Min(length * 2, data.Length - 3))
                                : Encoding.GetEncoding(1252).GetString(data, 3, Math.Min(length, data.Length - 3)));
                        }
                        break;
                }
            }

            if (pattern == null && foreground == null && background == null)
                return;

            FillPatternStyle style = pattern ?? FillPatternStyle.Solid;
            if (style == FillPatternStyle.Solid)
            {
                WorkbookColorInfo color = fUIFill ? foreground ?? background : background ?? foreground;
                if (color != null)
                    format.SetValue(CellFormatValue.Fill, CellFill.CreateSolidFill(color));
            }
            else
            {
                format.SetValue(CellFormatValue.Fill, new CellFillPattern(background, foreground, style));
            }
        }

        private static void AddBorder(List<XFProp> props, WorksheetCellFormatData format, ushort type, CellFormatValue styleValue, CellFormatValue colorValue)
        {
            CellBorderLineStyle style = (CellBorderLineStyle)format.GetValue(styleValue);
            if (style == CellBorderLineStyle.Default)
                return;

            WorkbookColorInfo color = format.GetValue(colorValue) as WorkbookColorInfo ?? WorkbookColorInfo.Automatic;
            List<byte> data = new List<byte>(GetXFPropColor(color));
            data.AddRange(BitConverter.GetBytes((ushort)(style - 1)));
            props.Add(new XFProp(type, data.ToArray()));
        }

        private static void ApplyBorder(WorksheetCellFormatData format, byte[] data, CellFormatValue styleValue, CellFormatValue colorValue)
        {
            if (data.Length < 10)
                return;

            format.SetValue(colorValue, ReadXFPropColor(data, 0));
            format.SetValue(styleValue, (CellBorderLineStyle)(BitConverter.ToUInt16(data, 8) + 1));
        }

        private static void AddBoolean(List<XFProp> props, WorksheetCellFormatData format, ushort type, CellFormatValue value)
        {
            ExcelDefaultableBoolean setting = (ExcelDefaultableBoolean)format.GetValue(value);
            if (setting != ExcelDefaultableBoolean.Default)
                props.Add(new XFProp(type, new byte[] { (byte)(setting == ExcelDefaultableBoolean.True ? 1 : 0) }));
        }

        private static ExcelDefaultableBoolean ToBoolean(byte[] data)
        {
            return data[0] != 0 ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False;
        }

        private static ushort GetUnderlineValue(FontUnderlineStyle style)
        {
            switch (style)
            {
                case FontUnderlineStyle.Single: return 0x01;
                case FontUnderlineStyle.Double: return 0x02;
                case FontUnderlineStyle.SingleAccounting: return 0x21;
                case FontUnderlineStyle.DoubleAccounting: return 0x22;
                default: return 0x00;
            }
        }

        private static FontUnderlineStyle GetUnderlineStyle(ushort value)
        {
            switch (value)
            {
                case 0x01: return FontUnderlineStyle.Single;
                case 0x02: return FontUnderlineStyle.Double;
                case 0x21: return FontUnderlineStyle.SingleAccounting;
                case 0x22: return FontUnderlineStyle.DoubleAccounting;
                default: return FontUnderlineStyle.None;
            }
        }

        /// <summary>
        /// A color of a differential format (XFPropColor): its kind (automatic, palette index, RGB
        /// or theme color) in the upper bits of the first byte, the index, the tint in 1/32767
        /// and the RGBA value.
        /// </summary>
        private static WorkbookColorInfo ReadXFPropColor(byte[] data, int offset)
        {
            if (data.Length < offset + 8)
                return WorkbookColorInfo.Automatic;

            int kind = data[offset] >> 1;
            byte index = data[offset + 1];
            double tint = BitConverter.ToInt16(data, offset + 2) / 32767.0;
            switch (kind)
            {
                case 1:
                    if (index >= 8 && index - 8 < DefaultPalette.Length)
                        return new WorkbookColorInfo(DrawingColor.FromArgb(unchecked((int)0xFF000000) | DefaultPalette[index - 8]));
                    return WorkbookColorInfo.Automatic;

                case 2:
                    return new WorkbookColorInfo(DrawingColor.FromArgb(data[offset + 4], data[offset + 5], data[offset + 6]));

                case 3:
                    return new WorkbookColorInfo((WorkbookThemeColorType)index, tint);

                default:
                    return WorkbookColorInfo.Automatic;
            }
        }

        private static byte[] GetXFPropColor(WorkbookColorInfo color)
        {
            byte[] data = new byte[8];
            if (color.ThemeColorType != null)
            {
                data[0] = 3 << 1;
                data[1] = (byte)color.ThemeColorType.Value;
                Array.Copy(BitConverter.GetBytes((short)Math.Round((color.Tint ?? 0) * 32767)), 0, data, 2, 2);
            }
            else if (color.Color != null)
            {
                DrawingColor rgb = color.Color.Value;
                data[0] = (2 << 1) | 0x01;
                data[4] = rgb.R;
                data[5] = rgb.G;
                data[6] = rgb.B;
                data[7] = 0xFF;
            }
            return data;
        }
    }
}

namespace Infragistics.Documents.Excel
{
    internal static partial class Utilities
    {
        /// <summary>True where the bit of the given index (0 the lowest) is set.</summary>
        internal static bool TestBit(ushort value, int bit)
        {
            return (value & (1 << bit)) != 0;
        }

        /// <summary>The bits from the first to the last index, both included, shifted down.</summary>
        internal static uint GetBits(ushort value, int firstBit, int lastBit)
        {
            return (uint)((value >> firstBit) & ((1 << (lastBit - firstBit + 1)) - 1));
        }

        internal static void SetBit(ref ushort value, bool set, int bit)
        {
            if (set)
                value |= (ushort)(1 << bit);
            else
                value &= (ushort)~(1 << bit);
        }
    }
}
