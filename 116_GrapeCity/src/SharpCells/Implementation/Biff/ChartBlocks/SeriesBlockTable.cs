/*
 * Writes every series of a collection as a series block, in collection order. Reading assumes the
 * caller has consumed the first Series id, and reads blocks while the next id is Series. It then
 * steps back two bytes so the caller gets the first non-Series id.
 */
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class SeriesBlockTable
	{
		public static void Write(SeriesCollection seriesCollection, BinaryWriter bw)
		{
			for (int i = 0; i < seriesCollection.Count; i++)
			{
				WriteRow(seriesCollection[i], i, bw);
			}
		}

		private static void WriteRow(Series series, int index, System.IO.BinaryWriter bw)
		{
			SeriesBlock.Write(series, index, bw);
		}


		public static void Read(SeriesCollection seriesCollection, BinaryReader br)
		{
			RecordId rid = RecordId.Series;
			int index = 0;
			while (rid == RecordId.Series)
			{
				ReadRow(seriesCollection, index, br);
				index++;

				rid = (RecordId)br.ReadUInt16();
			}

			//read last record end
			br.BaseStream.Position -= 2;
		}

		private static void ReadRow(SeriesCollection seriesCollection, int index, System.IO.BinaryReader br)
		{
			SeriesBlock.Read(seriesCollection, br);
		}
	}
}
