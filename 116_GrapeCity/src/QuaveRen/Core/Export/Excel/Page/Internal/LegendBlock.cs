/*
 * Writes a legend as a record with id 4117, a begin marker, a position child with optional frame
 * and text children, and an end marker. Reading reverses this into a Legend2 and its Chart. Frame
 * and text children are written only when the border, interior, shadow or font differ from the
 * defaults tested at the bottom, so a plain legend carries just the position child. Read marks the
 * chart as having a legend before parsing and expects the 4117 id to be consumed already.
 */
using System;
using System.Globalization;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class LegendBlock
    {
        public static void Write(Legend2 legend, System.IO.BinaryWriter bw)
        {
            WriteLegendRecord(legend, bw);
            WriteBegin(bw);
            WriteChildRecords(legend, bw);
            WriteEnd(bw);
        }

        public static void Read(Legend2 legend, System.IO.BinaryReader br)
        {
            legend.Chart.HasLegend = true;
            ReadLegendRecord(legend, br);
            ReadBegin(br);
            ReadChildRecords(legend.Chart, br);
        }

        private static void ReadChildRecords(Chart chart, System.IO.BinaryReader br)
        {
            SharpCells.Implementation.Biff.RecordId recordId;
            // The frame's auto flags are read into these locals and then dropped. Only the shadow
            // reaches the legend, through cyr.
            bool autoSize = true;
            bool autoPosition = true;
            while ((short)(recordId = (SharpCells.Implementation.Biff.RecordId)(short)br.ReadUInt16()) != 4148)
            {
                switch (recordId)
                {
                    case SharpCells.Implementation.Biff.RecordId.Text:
                        ChartText.Read(SharpCells.Implementation.Biff.ChartBlocks.TextContext.Legend, chart, br); break;
                    case SharpCells.Implementation.Biff.RecordId.Frame:
                        FrameBlock.Read(chart.Legend.Interior, chart.Legend.Border, out chart.Legend.cyr, out autoSize, out autoPosition, br); break;
                    default:
                        SkipRecord.Read(br); break;
                }
            }
            br.ReadUInt16();
        }

        private static void ReadLegendRecord(Legend2 legend, System.IO.BinaryReader br)
        {
            ushort blockLen = br.ReadUInt16();
            // The body holds 16 leading bytes and then the position byte. Whatever follows is
            // skipped using the header length; as written that is 20 - 17 = 3 bytes.
            br.ReadBytes(16);
            legend.Position = (LegendPosition)br.ReadByte();
            br.ReadBytes(blockLen - 17);
        }

        private static void WriteChildRecords(Legend2 legend, System.IO.BinaryWriter bw)
        {
            // The position child, with modes 5 and 2 and four zero coordinates, is always written
            // first.
            PositionRecord.WriteItem(5, 2, bw);
            if (!IsDefaultBorder(legend.Border) || !IsDefaultInterior(legend.Interior) || legend.Shadow)
                FrameBlock.Write(legend.cyp, legend.cyn, legend.Shadow, true, true, bw);

            if (!IsDefaultFont(legend.Font, legend.Chart.Workbook.FontTable))
                ChartText.Write(SharpCells.Implementation.Biff.ChartBlocks.TextContext.Legend, legend.Chart, 0, 0, bw);
        }

        private static void WriteLegendRecord(Legend2 legend, System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4117);
            // The 20-byte body is 16 zero bytes, the position byte, a byte 1 and a short 31, which
            // is 16 + 1 + 1 + 2.
            bw.Write((short)20);
            for (int i = 0; i < 16; i++)
            {
                bw.Write((byte)0);
            }
            bw.Write((byte)(int)legend.Position);
            bw.Write((byte)1);
            bw.Write((short)31);
        }

        private static void WriteBegin(System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4147);
            bw.Write((ushort)0);
        }

        private static void ReadBegin(System.IO.BinaryReader br)
        {
            if ((short)br.ReadUInt16() != 4147)
                throw new System.ApplicationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("FileFormatError"), "begin of legend block"));

            // Skips the begin marker's body; WriteBegin writes its length as 0.
            ushort blockLen = br.ReadUInt16();
            br.ReadBytes(blockLen);
        }

        private static void WriteEnd(System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4148);
            bw.Write((ushort)0);
        }

        private static bool IsDefaultBorder(SharpCells.Implementation.IBorders border)
        {
            return border.ColorIndex == 0 && border.LineStyle == BorderLineStyle.Undefined && border.Weight == BorderWeight.Undefined;
        }

        private static bool IsDefaultInterior(SharpCells.Implementation.IInterior interior)
        {
            return interior.ColorIndex == 0 && interior.Pattern == Pattern.Automatic && interior.PatternColorIndex == 0;
        }

        private static bool IsDefaultFont(IFont font, FontTable fontTable)
        {
            // This is a reference comparison, so the font counts as default only when CreateFont
            // returns the same instance held by legend.Font.
            return (object)font == (object)fontTable.CreateFont();
        }
    }
}
