/*
 * Writes and reads the run of consecutive DataFormat blocks for one series. Writing always emits
 * the series-wide block (point 65535) first, then one block per point whose formatting differs
 * from the defaults that GetNotDefaultPoints checks. Reading keeps consuming blocks while the next
 * record id is DataFormat.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
#region references
using System.Collections;
using System.IO;

using GrapeCity.SharpCells.Implementation.Charts;
using GrapeCity.SharpCells.Common;
#endregion references

	/// <summary>
	/// DataFormatTable record defined in BIFF 8.
	/// </summary>
	internal class DataFormatBlockTable
	{
#region constructors
		#region static
		public static void Write(Series series, int seriesIndex, BinaryWriter bw)
		{
			ArrayList points = GetNotDefaultPoints(series);
			//write default series
			WriteRow(series, 65535, seriesIndex, bw);

			//write formatted points
			for (int i = 0; i < points.Count; i++)
				WriteRow(series, (int)points[i], seriesIndex, bw);
		}

		private static ArrayList GetNotDefaultPoints(Series series)
		{
			ArrayList result = new ArrayList();
			int count = 0;
			foreach (Point point in series)
			{
				// Collects zero-based point positions, in enumeration order, for points where any
				// border, interior, shadow, invert or marker property differs from its default.
				// For example, if only point 2 has MarkerSize 7, the result is [2], and two blocks
				// are written: 65535 and 2.
				if (point.Border.ColorIndex != 0
					|| point.Border.LineStyle != BorderLineStyle.Undefined
					|| point.Border.Weight != BorderWeight.Undefined
					|| point.Shadow
					|| point.Interior.ColorIndex != 0
					|| point.Interior.PatternColorIndex != 0
					|| point.Interior.Pattern != Pattern.Automatic
					|| point.InvertIfNegative != false
					|| point.MarkerSize != 5
					|| point.MarkerBackgroundColorIndex != 0
					|| point.MarkerForegroundColorIndex != 0
					|| point.MarkerStyle != MarkerStyle.Automatic)
				{
					result.Add(count);
				}
				count++;
			}
			return result;
		}

		private static void WriteRow(Series series, int pointNumber, int seriesIndex, BinaryWriter bw)
		{
			// seriesIndex is passed as both the series index and the series number.
			DataFormatBlock.Write(series, pointNumber, seriesIndex, seriesIndex, bw);
		}

		public static void Read(Series series, BinaryReader br)
		{
			// The caller has already consumed the first DataFormat id, and reading stops at the
			// first id of any other kind.
			RecordId id = RecordId.DataFormat;
			while (id == RecordId.DataFormat)
			{
				ReadRow(series, br);
				id = (RecordId)br.ReadUInt16();
			}
			// Steps back over that other id so the caller can dispatch on it.
			br.BaseStream.Position -= 2;
		} 

		private static void ReadRow(Series series, BinaryReader br)
		{
			DataFormatBlock.Read(series, br);
		}
		#endregion static
#endregion constructors
	}
}
