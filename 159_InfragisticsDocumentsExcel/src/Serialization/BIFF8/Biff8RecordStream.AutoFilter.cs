using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.OfficeOpenXml.Excel;
using DrawingColor = System.Drawing.Color;

namespace Infragistics.Documents.Excel.Serialization.BIFF8
{
    internal sealed partial class Biff8RecordStream
    {
        // The CONTINUEFRT12 record that goes on with the data of a future record, such as the
        // criteria of an AUTOFILTER12 record, after a header that names the record's range.
        internal const BIFF8RecordType ContinueFrt12 = (BIFF8RecordType)0x0877;

        // Where the blocks after the first begin in the data being written: each is written as a
        // CONTINUEFRT12 record.
        private List<int> cappedBlockOffsets;

        /// <summary>
        /// A value a filter condition compares with (AFDOper): its kind (vt: 0x02 RK number, 0x04
        /// number, 0x06 text, 0x08 boolean or error, 0x0C blanks, 0x0E non-blanks), the
        /// comparison and the value.
        /// </summary>
        internal sealed class AFDOper
        {
            internal byte vt;
            internal ST_FilterOperator grbitSign;
            internal object vtValue;

            // The character count of a text value, which follows the operands.
            internal int textLength;

            internal AFDOper()
            {
            }

            internal AFDOper(string text)
            {
                this.vt = 0x06;
                this.grbitSign = ST_FilterOperator.equal;
                this.vtValue = text ?? string.Empty;
            }

            internal AFDOper(double value, ST_FilterOperator grbitSign)
            {
                this.vt = 0x04;
                this.grbitSign = grbitSign;
                this.vtValue = value;
            }

            /// <summary>The value compared with; null for blanks, non-blanks or no value.</summary>
            internal object ResolvedValue { get { return this.vtValue; } }
        }

        /// <summary>Reads the header of a future record that names a range (FrtRefHeader), as a region of the worksheet.</summary>
        internal WorksheetRegion ReadFrtRefHeader(Worksheet worksheet)
        {
            return this.ReadFrtHeaderU(worksheet);
        }

        internal void WriteFrtRefHeader(WorksheetRegion range)
        {
            this.WriteFrtHeaderU(range);
        }

        /// <summary>Ends the block written so far: what is written next goes in a CONTINUEFRT12 record.</summary>
        internal void CapCurrentBlock()
        {
            if (this.cappedBlockOffsets == null)
                this.cappedBlockOffsets = new List<int>();
            this.cappedBlockOffsets.Add((int)this.Position);
        }

        private AFDOper ReadAFDOper()
        {
            AFDOper oper = new AFDOper();
            oper.vt = this.ReadByte();
            oper.grbitSign = (ST_FilterOperator)this.ReadByte();
            byte[] value = this.ReadBytes(8);
            switch (oper.vt)
            {
                case 0x02: oper.vtValue = DecodeRK(BitConverter.ToUInt32(value, 0)); break;
                case 0x04: oper.vtValue = BitConverter.ToDouble(value, 0); break;
                case 0x06: oper.textLength = value[4]; break;
                case 0x08:
                    oper.vtValue = value[0] == 0
                        ? (object)(value[1] != 0)
                        : ErrorValue.FromCalcErrorCode(Biff8FormulaTokens.GetErrorCode(value[1]));
                    break;
            }
            return oper;
        }

        private void WriteAFDOper(AFDOper oper)
        {
            this.Write(oper != null ? oper.vt : (byte)0);
            this.Write(oper != null ? (byte)oper.grbitSign : (byte)0);
            byte[] value = new byte[8];
            if (oper != null)
            {
                if (oper.vt == 0x04)
                    value = BitConverter.GetBytes(Convert.ToDouble(oper.vtValue));
                else if (oper.vt == 0x06)
                    value[4] = (byte)Math.Min(255, ((string)oper.vtValue).Length);
                else if (oper.vt == 0x08 && oper.vtValue is bool)
                    value[1] = (byte)((bool)oper.vtValue ? 1 : 0);
            }
            this.Write(value);
        }

        private void WriteAFDOperText(AFDOper oper)
        {
            if (oper != null && oper.vt == 0x06)
            {
                string text = (string)oper.vtValue;
                this.WriteXLUnicodeStringNoCch(text.Substring(0, Math.Min(255, text.Length)));
            }
        }

        private static double DecodeRK(uint rk)
        {
            double value = (rk & 0x02) != 0
                ? (double)((int)rk >> 2)
                : BitConverter.Int64BitsToDouble((long)(rk & 0xFFFFFFFC) << 32);
            return (rk & 0x01) != 0 ? value / 100 : value;
        }

        /// <summary>
        /// Reads the filter of an AUTOFILTER record (the column's index in the filter area, the
        /// join and kind flags, two operands and their text): the top or bottom values, the text
        /// values kept, or one or two conditions. The index goes to a worksheet column filter.
        /// </summary>
        internal Filter ReadAutoFilter(Worksheet worksheet, IFilterable owner)
        {
            ushort entry = this.ReadUInt16();
            WorksheetColumnFilter columnFilter = owner as WorksheetColumnFilter;
            if (columnFilter != null)
                columnFilter.InitializeRelativeIndex(entry);

            ushort flags = this.ReadUInt16();
            AFDOper oper1 = this.ReadAFDOper();
            AFDOper oper2 = this.ReadAFDOper();
            if (oper1.vt == 0x06)
                oper1.vtValue = this.ReadXLUnicodeStringNoCch(oper1.textLength);
            if (oper2.vt == 0x06)
                oper2.vtValue = this.ReadXLUnicodeStringNoCch(oper2.textLength);

            if ((flags & 0x0010) != 0)
            {
                bool top = (flags & 0x0020) != 0;
                bool percent = (flags & 0x0040) != 0;
                TopOrBottomFilterType type = top
                    ? (percent ? TopOrBottomFilterType.TopPercentage : TopOrBottomFilterType.TopValues)
                    : (percent ? TopOrBottomFilterType.BottomPercentage : TopOrBottomFilterType.BottomValues);
                return new TopOrBottomFilter(owner, type, flags >> 7);
            }

            bool isOr = (flags & 0x0003) == 1;
            bool simple1 = (flags & 0x0004) != 0;
            bool simple2 = (flags & 0x0008) != 0;
            if (simple1 && (oper2.vt == 0 || (simple2 && isOr)))
            {
                FixedValuesFilter fixedFilter = new FixedValuesFilter(owner);
                foreach (AFDOper oper in new[] { oper1, oper2 })
                {
                    if (oper.vt == 0x0C)
                        fixedFilter.IncludeBlanks = true;
                    else if (oper.vtValue != null)
                        fixedFilter.DisplayValues.Add(Convert.ToString(oper.vtValue, System.Globalization.CultureInfo.InvariantCulture));
                }
                return fixedFilter;
            }

            CustomFilterCondition condition1 = GetCondition(oper1);
            if (condition1 == null)
                return null;

            return new CustomFilter(owner, condition1, GetCondition(oper2), isOr ? ConditionalOperator.Or : ConditionalOperator.And);
        }

        /// <summary>Writes the filter of the column as an AUTOFILTER record's data.</summary>
        internal void WriteAutoFilter(TableColumnFilterData filterData)
        {
            Filter filter = filterData.Filter;
            ushort flags = 0;
            AFDOper oper1 = null;
            AFDOper oper2 = null;

            TopOrBottomFilter topOrBottom = filter as TopOrBottomFilter;
            CustomFilter custom = filter as CustomFilter;
            if (topOrBottom != null)
            {
                flags |= 0x0010;
                if (topOrBottom.Type == TopOrBottomFilterType.TopValues || topOrBottom.Type == TopOrBottomFilterType.TopPercentage)
                    flags |= 0x0020;
                if (topOrBottom.Type == TopOrBottomFilterType.TopPercentage || topOrBottom.Type == TopOrBottomFilterType.BottomPercentage)
                    flags |= 0x0040;
                flags |= (ushort)(Math.Min(topOrBottom.Value, 500) << 7);
            }
            else if (custom != null)
            {
                oper1 = GetOperand(custom.Condition1);
                oper2 = GetOperand(custom.Condition2);
                if (custom.ConditionalOperator == ConditionalOperator.Or)
                    flags |= 0x0001;
            }
            else if (filterData.AllowedTextValues != null && filterData.AllowedTextValues.Count != 0)
            {
                // At most two values fit the record, joined by "or".
                oper1 = new AFDOper(filterData.AllowedTextValues[0]);
                flags |= 0x0004;
                if (filterData.AllowedTextValues.Count > 1)
                {
                    oper2 = new AFDOper(filterData.AllowedTextValues[1]);
                    flags |= 0x0009;
                }
            }

            this.Write((ushort)filterData.Index.Index);
            this.Write(flags);
            this.WriteAFDOper(oper1);
            this.WriteAFDOper(oper2);
            this.WriteAFDOperText(oper1);
            this.WriteAFDOperText(oper2);
        }

        // Text conditions keep Excel's wildcards: "abc*" begins with, "*abc" ends with, "*abc*" contains.
        private static CustomFilterCondition GetCondition(AFDOper oper)
        {
            if (oper.vt != 0x02 && oper.vt != 0x04 && oper.vt != 0x06 && oper.vt != 0x08)
                return null;

            return CustomFilterCondition.CreateCustomFilterCondition(oper.grbitSign, oper.vtValue);
        }

        private static AFDOper GetOperand(CustomFilterCondition condition)
        {
            if (condition == null)
                return null;

            ST_FilterOperator sign;
            object value;
            condition.GetSaveValues(null, out sign, out value);

            if (value is double)
                return new AFDOper((double)value, sign);

            if (value is bool)
                return new AFDOper { vt = 0x08, grbitSign = sign, vtValue = value };

            AFDOper text = new AFDOper((string)value);
            text.grbitSign = sign;
            return text;
        }

        /// <summary>
        /// Reads a criterion of an AUTOFILTER12 record (AF12Criteria): the operand and its text.
        /// A criterion at the start of a CONTINUEFRT12 block comes after the block's header.
        /// </summary>
        internal AFDOper ReadAF12Criteria(Worksheet worksheet)
        {
            this.SkipBlockHeader(worksheet);
            AFDOper oper = this.ReadAFDOper();
            if (oper.vt == 0x06)
                oper.vtValue = this.ReadXLUnicodeStringNoCch(oper.textLength);
            return oper;
        }

        /// <summary>Writes a criterion of an AUTOFILTER12 record in its own CONTINUEFRT12 block, after the block's header.</summary>
        internal void WriteAF12Criteria(WorksheetRegion range, AFDOper oper)
        {
            this.WriteBlockHeader(range);
            this.WriteAFDOper(oper);
            this.WriteAFDOperText(oper);
        }

        /// <summary>
        /// Reads a date group of an AUTOFILTER12 record (AF12DateInfo): the year, month, day,
        /// hour, minute and second, two reserved fields and the part of the date that counts.
        /// </summary>
        internal FixedDateGroup ReadAF12DateInfo(Worksheet worksheet)
        {
            this.SkipBlockHeader(worksheet);
            int[] parts = new int[6];
            for (int i = 0; i < parts.Length; i++)
                parts[i] = this.ReadUInt16();
            this.ReadUInt32();
            this.ReadUInt32();
            uint type = this.ReadUInt32();
            if (type > (uint)FixedDateGroupType.Second)
                return null;

            try
            {
                DateTime value = new DateTime(parts[0], Math.Max(1, parts[1]), Math.Max(1, parts[2]), parts[3], parts[4], parts[5]);
                return new FixedDateGroup((FixedDateGroupType)type, value);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        internal void WriteAF12DateInfo(WorksheetRegion range, FixedDateGroup dateGroup)
        {
            this.WriteBlockHeader(range);
            DateTime value = dateGroup.Value;
            foreach (int part in new[] { value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second })
                this.Write((ushort)part);
            this.Write((uint)0);
            this.Write((uint)0);
            this.Write((uint)dateGroup.Type);
        }

        /// <summary>Reads the icon of an icon filter (AF12CellIcon): the icon set and the icon's index in it.</summary>
        internal void ReadAF12CellIcon(out ST_IconSetType? iconSet, out uint iconIndex)
        {
            uint set = this.ReadUInt32();
            iconIndex = this.ReadUInt32();
            iconSet = set < (uint)ST_IconSetType.NoIcons ? (ST_IconSetType?)set : null;
        }

        internal void WriteAF12CellIcon(ST_IconSetType iconSet, uint iconIndex)
        {
            this.Write((uint)iconSet);
            this.Write(iconIndex);
        }

        /// <summary>
        /// Reads the format of a color filter (DXFN12NoCB): of the differential format (DXFN) only
        /// the fill and the font's color count, given as indexes of the default palette.
        /// </summary>
        internal WorksheetCellFormatData ReadDXFN12NoCB()
        {
            uint flags = this.ReadUInt32();
            this.ReadUInt16();
            WorksheetCellFormatData format = new WorksheetCellFormatData(null, WorksheetCellFormatType.DifferentialFormat);

            if ((flags & (1u << 25)) != 0)
            {
                // DXFNum: a format index, or a format string when user defined.
                this.ReadUInt16();
            }

            if ((flags & (1u << 26)) != 0)
            {
                byte[] font = this.ReadBytes(118);
                uint icv = BitConverter.ToUInt32(font, 80);
                if (icv != 0xFFFFFFFF)
                    format.SetValue(CellFormatValue.FontColorInfo, GetPaletteColor((int)icv));
            }

            if ((flags & (1u << 27)) != 0)
                this.ReadBytes(8);
            if ((flags & (1u << 28)) != 0)
                this.ReadBytes(8);

            if ((flags & (1u << 29)) != 0)
            {
                ushort pattern = this.ReadUInt16();
                ushort colors = this.ReadUInt16();
                FillPatternStyle style = (flags & (1u << 16)) == 0 ? (FillPatternStyle)(pattern >> 10) : FillPatternStyle.Solid;
                WorkbookColorInfo foreground = (flags & (1u << 17)) == 0 ? GetPaletteColor(colors & 0x7F) : null;
                WorkbookColorInfo background = (flags & (1u << 18)) == 0 ? GetPaletteColor((colors >> 7) & 0x7F) : null;
                if (style == FillPatternStyle.Solid)
                    format.SetValue(CellFormatValue.Fill, CellFill.CreateSolidFill(foreground ?? background ?? WorkbookColorInfo.Automatic));
                else if (style != FillPatternStyle.None)
                    format.SetValue(CellFormatValue.Fill, new CellFillPattern(background, foreground, style));
            }
            return format;
        }

        /// <summary>Writes the fill and the font's color of a color filter's format as a DXFN12NoCB, with palette colors.</summary>
        internal void WriteDXFN12NoCB(WorksheetCellFormatData format)
        {
            CellFillPattern fill = format.GetValue(CellFormatValue.Fill) as CellFillPattern;
            WorkbookColorInfo fontColor = format.GetValue(CellFormatValue.FontColorInfo) as WorkbookColorInfo;

            // Every setting is left alone (its "ninch" bit), but for the fill and font blocks written.
            uint flags = 0x001FFFFF & ~(fill != null ? 0x00070000u : 0u);
            if (fontColor != null)
                flags |= 1u << 26;
            if (fill != null)
                flags |= 1u << 29;
            this.Write(flags);
            this.Write((ushort)0);

            if (fontColor != null)
            {
                byte[] font = new byte[118];
                Array.Copy(BitConverter.GetBytes(0xFFFFFFFF), 0, font, 64, 4);
                Array.Copy(BitConverter.GetBytes((uint)GetPaletteIndex(fontColor)), 0, font, 80, 4);
                for (int i = 88; i < 104; i += 4)
                    font[i] = 1;
                this.Write(font);
            }

            if (fill != null)
            {
                WorkbookColorInfo foreground = fill.PatternStyle == FillPatternStyle.Solid ? fill.BackgroundColorInfo : fill.PatternColorInfo;
                this.Write((ushort)((int)fill.PatternStyle << 10));
                this.Write((ushort)(GetPaletteIndex(foreground) | (GetPaletteIndex(fill.BackgroundColorInfo) << 7)));
            }
        }

        private static WorkbookColorInfo GetPaletteColor(int index)
        {
            if (index >= 8 && index - 8 < DefaultPalette.Length)
                return new WorkbookColorInfo(DrawingColor.FromArgb(unchecked((int)0xFF000000) | DefaultPalette[index - 8]));
            return WorkbookColorInfo.Automatic;
        }

        // The nearest color of the default palette; 64 (the automatic color) for others.
        private static int GetPaletteIndex(WorkbookColorInfo color)
        {
            if (color == null || color.Color == null)
                return 64;

            DrawingColor rgb = color.Color.Value;
            int best = 0;
            int bestDistance = int.MaxValue;
            for (int i = 0; i < DefaultPalette.Length; i++)
            {
                int r = (DefaultPalette[i] >> 16) - rgb.R, g = ((DefaultPalette[i] >> 8) & 0xFF) - rgb.G, b = (DefaultPalette[i] & 0xFF) - rgb.B;
                int distance = r * r + g * g + b * b;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            return best + 8;
        }

        private void SkipBlockHeader(Worksheet worksheet)
        {
            if (this.continueOffsets != null && this.continueOffsets.Contains((int)this.Position) && this.Length - this.Position >= 12)
                this.ReadFrtRefHeader(worksheet);
        }

        private void WriteBlockHeader(WorksheetRegion range)
        {
            if (this.cappedBlockOffsets != null && this.cappedBlockOffsets.Contains((int)this.Position))
            {
                this.Write((ushort)ContinueFrt12);
                this.Write((ushort)0x0001);
                this.WriteRef8U(range);
            }
        }
    }
}
