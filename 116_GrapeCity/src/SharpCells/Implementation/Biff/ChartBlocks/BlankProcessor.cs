/*
 * Skips a Blank record by discarding its length-prefixed payload; the series collection and index
 * arguments are not used.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	/// <summary>
	/// Processor for Blank tag.
	/// </summary>
	internal class BlankProcessor
	{
		// Methods
		public static void ReadItem(SeriesCollection seriesCollection, uint index, BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}
	}
}
