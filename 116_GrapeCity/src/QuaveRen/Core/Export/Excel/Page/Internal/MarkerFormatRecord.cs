/*
 * Writes and reads a marker format record (id 4105, 20-byte body). The body holds eight zero
 * bytes, then the style, flags, foreground color, background color, and the size scaled by 20.
 * Reading maps both colors through ColorIndexConverter.
 */
using System.IO;
using GrapeCity.SharpCells.Common;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class MarkerFormatRecord
    {
        public static void WriteItem(int backIndex, int foreColor, MarkerStyle markerStyle, long markerSize, BinaryWriter bw)
        {
            bw.Write((ushort)4105);
            ushort num = 0;
            if (markerStyle == MarkerStyle.Automatic)
            {
                // Flag bit 1 is set only for the automatic combination: style Automatic, size 5
                // and both colors 0.
                if (markerSize == 5L && backIndex == 0 && foreColor == 0)
                    num |= 1;
            }

            bw.Write((ushort)20);
            bw.Write(0L);
            bw.Write((short)(int)markerStyle);
            bw.Write(num);
            bw.Write((ushort)foreColor);
            bw.Write((ushort)backIndex);
            // Size is stored times 20, so 5 becomes 100. ReadItem divides by 20 and drops any
            // remainder.
            bw.Write((int)(markerSize * 20L));
        }

        public static void ReadItem(out int backIndex, out int foreColor, out MarkerStyle markerStyle, out uint markerSize, BinaryReader br)
        {
            br.ReadUInt16();
            br.ReadUInt64();
            markerStyle = (MarkerStyle)br.ReadUInt16();
            bool flag = (br.ReadUInt16() & 1) > 0;
            foreColor = ColorIndexConverter.TransformIndexFromBiff(br.ReadUInt16());
            backIndex = ColorIndexConverter.TransformIndexFromBiff(br.ReadUInt16());
            uint num = br.ReadUInt32() / 20u;
            // With bit 1 set, the decoded fields are replaced by the automatic defaults.
            if (flag)
            {
                foreColor = 0;
                backIndex = 0;
                markerStyle = MarkerStyle.Automatic;
                markerSize = 5u;
                return;
            }

            markerSize = num;
        }
    }
}
