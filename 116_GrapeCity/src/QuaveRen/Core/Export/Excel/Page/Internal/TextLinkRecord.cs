/*
 * Copies a TextInfo's LinkedTo, SeriesNumber and PointNumber to and from a record with id 4135 and
 * a six-byte body.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.Biff.ChartBlocks;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class TextLinkRecord
    {
        public static void WriteItem(ChartText.TextInfo textInfo, BinaryWriter bw)
        {
            bw.Write((ushort)4135);
            bw.Write((ushort)6);
            bw.Write(textInfo.LinkedTo);
            bw.Write(textInfo.SeriesNumber);
            bw.Write(textInfo.PointNumber);
        }

        public static void ReadItem(ChartText.TextInfo textInfo, BinaryReader br)
        {
            // The caller must already have consumed the id. Each field is then read as an unsigned
            // 16-bit value, matching the declared six bytes.
            br.ReadUInt16();
            textInfo.LinkedTo = br.ReadUInt16();
            textInfo.SeriesNumber = br.ReadUInt16();
            textInfo.PointNumber = br.ReadUInt16();
        }
    }
}
