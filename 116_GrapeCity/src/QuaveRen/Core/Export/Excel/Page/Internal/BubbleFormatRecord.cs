/*
 * Encodes the bubble settings record (id 4123, six-byte body) from a Chart and decodes it back
 * into the chart type and the bubble fields. In the flags, bit value 1 marks a bubble chart, 2
 * marks negative bubbles and 4 marks a shadowed first series.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class BubbleFormatRecord
    {
        public static void WriteItem(Chart chart, BinaryWriter bw)
        {
            bw.Write((ushort)4123);
            bw.Write((short)6);
            short flags = 0;
            if (chart.ChartType == ChartType.Bubble || chart.ChartType == ChartType.Bubble3DEffect)
            {
                bw.Write((short)chart.BubbleScale);
                bw.Write((short)chart.SizeRepresents);
                flags++;
                if (chart.ShowNegativeBubbles)
                    flags += 2;
                if (chart.SeriesCollection(0).Shadow)
                    flags += 4;
                // Example: a bubble chart that shows negative bubbles and has a shadowed first
                // series writes flags 1 + 2 + 4 = 7.
                bw.Write(flags);
                return;
            }

            // A non-bubble chart writes scale 0, size mode 1 and flags 0, so ReadItem finds bit 1
            // clear and sets XYScatterLines.
            bw.Write((short)0);
            bw.Write((short)1);
            bw.Write((short)0);
        }

        public static void ReadItem(Chart chart, BinaryReader br)
        {
            ushort num = br.ReadUInt16();
            short bubbleScale = br.ReadInt16();
            var sizeRepresents = (SizeRepresents)br.ReadInt16();
            short flags = br.ReadInt16();
            bool isBubble = (flags & 1) != 0;
            bool showNegativeBubbles = (flags & 2) != 0;
            // Skips any body bytes beyond the six just read, using the length from the header.
            br.ReadBytes((int)num - 6);
            chart.ChartType = ChartType.XYScatterLines;
            if (isBubble)
            {
                chart.ChartType = ChartType.Bubble;
                // Scale, size mode and the negative-bubble flag go to cvs, cvt and cvu; the shadow
                // bit is not read back.
                chart.cvs = bubbleScale;
                chart.cvt = sizeRepresents;
                chart.cvu = showNegativeBubbles;
            }
        }
    }
}
