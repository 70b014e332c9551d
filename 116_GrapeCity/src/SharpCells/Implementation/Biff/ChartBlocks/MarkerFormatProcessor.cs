/*
 * Writes and reads a marker-format record holding the marker style, foreground and background
 * color indexes, an auto flag and a size stored in twentieths. WriteItem sets the auto flag only
 * for the default combination. When ReadItem sees the flag, it replaces every field with that same
 * combination.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class MarkerFormatProcessor
	{
		public static void WriteItem(int backIndex, int foreColor, Common.MarkerStyle markerStyle, long markerSize, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.MarkerFormat);
			ushort options = 0;
			if (markerStyle == Common.MarkerStyle.Automatic && markerSize == 5 && backIndex == 0 && foreColor == 0)
			{
				options |= 1;
			}
			bw.Write((ushort)20);
			// Eight zero bytes come before the style. The body is 8 + 2 + 2 + 2 + 2 + 4 = 20
			// bytes, matching the length written above.
			bw.Write((long)0);
			bw.Write((short)markerStyle);
			bw.Write(options);
			bw.Write((ushort)foreColor);
			bw.Write((ushort)backIndex);
			bw.Write((int)(markerSize * 20));
		}

		public static void ReadItem(out int backIndex, out int foreColor, out Common.MarkerStyle markerStyle, out uint markerSize, BinaryReader br)
		{
			br.ReadUInt16();
			br.ReadUInt64();
			markerStyle = (Common.MarkerStyle)br.ReadUInt16();
			var auto = (br.ReadUInt16() & 1) > 0;
			foreColor = Colors.TransformIndexFromBiff(br.ReadUInt16());
			backIndex = Colors.TransformIndexFromBiff(br.ReadUInt16());
			// Integer division means a stored 110 reads back as size 5, the same as a stored 100.
			var msize = br.ReadUInt32() / 20;
			if (auto)
			{
				foreColor = 0;
				backIndex = 0;
				markerStyle = Common.MarkerStyle.Automatic;
				markerSize = 5;
				return;
			}
			markerSize = msize;
		}
	}
}
