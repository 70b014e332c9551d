namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
#region references
using System.IO;

using GrapeCity.SharpCells.Implementation.Charts;
using GrapeCity.SharpCells;
#endregion references

	/// <summary>
	/// FontX record defined in BIFF 8.
	/// Description page 809 of "Microsoft Excel 97 Developer's Kit".
	/// </summary>
	internal class FontXProcessor
	{
#region constructors
		#region static
		/// <summary>
		/// Writes FontX section.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="bw"></param>
		public static void WriteItem(int index, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.FontX);
			bw.Write((ushort)2);
			// The stored index is offset by 4 from the table index; ReadItem returns the raw
			// stored value without undoing it.
			bw.Write((ushort)(index + 4));
		}

		public static int ReadItem(BinaryReader br)
		{
			br.ReadUInt16();
			int result = (int)br.ReadUInt16();
			return result;
		}
		#endregion static
#endregion constructors
	}
}
