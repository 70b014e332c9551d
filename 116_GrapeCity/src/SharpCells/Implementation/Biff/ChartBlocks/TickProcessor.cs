using System;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	/// <summary>
	/// Reads and writes the Tick record; only the tick marks and label position are kept.
	/// </summary>
	internal class TickProcessor
	{
		public static void WriteItem(GrapeCity.SharpCells.Implementation.Charts.Axis axis,BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Tick);
			// 30 is 4 leading bytes, 4 zero bytes, 16 zero bytes and three shorts.
			bw.Write((short)30);
			bw.Write((byte)axis.MajorTickMark); //1 Byte  A tic type for the major tic
			bw.Write((byte)axis.MinorTickMark);//1 Byte  Same for minor tics
			bw.Write((byte)axis.TickLabelPosition);//1 Byte  Placement of labels along the axis
			bw.Write((byte)2);

			bw.Write((int)0);

			for(int i = 0; i < 16; i++)
			{
				bw.Write((byte)0);
			}

			bw.Write((short)0);
			bw.Write((short)0);
			bw.Write((short)0);
		}

		public static void ReadItem(GrapeCity.SharpCells.Implementation.Charts.Axis axis,BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			axis.MajorTickMark = (TickMark)br.ReadByte();
			axis.MinorTickMark = (TickMark)br.ReadByte();
			axis.TickLabelPosition = (TickLabelPosition)br.ReadByte();
			// Skips the rest of the 30-byte body: 30 minus 3 is 27.
			br.ReadBytes(27);
		}
	}
}
