/*
 * Writes and reads an area's record group: a record with id 4149 and an empty body, followed by
 * the frame block that FrameBlock builds from the area's Interior and Border. Reading expects the
 * caller to have already consumed the 4149 id, and it treats the frame as optional.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.Biff.ChartBlocks;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class AreaBlock
    {
        public static void Write(Area2 area, BinaryWriter bw)
        {
            WritePlotAreaRecord(bw);
            WriteFrame(area, bw);
        }

        public static void Read(Area2 area, BinaryReader br)
        {
            ReadPlotAreaRecord(br);
            ReadFrame(area, br);
        }

        private static void ReadFrame(Area2 area, BinaryReader br)
        {
            // Peeks at the next id, where 4146 is the id FrameBlock writes for its frame record.
            // Any other id is pushed back by rewinding two bytes, so the caller reads it next. The
            // shadow and auto flags from the frame are discarded.
            if ((short)br.ReadUInt16() == 4146)
                FrameBlock.Read(area.Interior, area.Border, out var _, out var _, out var _, br);
            else
                br.BaseStream.Position -= 2L;
        }

        private static void ReadPlotAreaRecord(System.IO.BinaryReader br)
        {
            ushort len = br.ReadUInt16();
            br.ReadBytes(len);
        }

        private static void WriteFrame(Area2 area, System.IO.BinaryWriter bw)
        {
            FrameBlock.Write(area.Interior, area.Border, false, true, true, bw);
        }

        private static void WritePlotAreaRecord(System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4149);
            bw.Write((ushort)0);
        }
    }
}
