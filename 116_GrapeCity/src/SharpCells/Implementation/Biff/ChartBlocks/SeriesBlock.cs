/*
 * Writes and reads one series as a Series header record followed by a nested group of records
 * closed by End. Reading first appends a new series with placeholder lists sized from the header
 * counts. It then fills that last series from the nested Ai, DataFormat, SerToCrt, SerParent and
 * SerAuxTrend records. The cell values arrive later through SiIndex records, which overwrite the
 * placeholders by index.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class SeriesBlock
	{
		public static void Write(Series series, int seriesIndex, System.IO.BinaryWriter bw)
		{
			WriteBlockHeader(series, bw);
			WriteBegin(bw);
			WriteBlockContents(series, seriesIndex, bw);
			WriteEnd(bw);
		}

		public static void Read(SeriesCollection seriesCollection, System.IO.BinaryReader br)
		{
			ReadBlockHeader(seriesCollection, br);
			ReadBegin(br);
			// Relies on NewSeries in ReadBlockHeader having appended the new series at the end of
			// the collection.
			ReadBlockContents(seriesCollection[(int)(seriesCollection.Count - 1)], br);
		}

		private static void ReadBlockContents(Series series, BinaryReader br)
		{
			// Stays 0 until a SerParent record is read, so SerParent must come before SerAuxTrend
			// for the trendline to reach its parent.
			int seriesParent = 0;
			RecordId rid = RecordId.Unrecognized;
			// Loops until the End record. Records not handled here are skipped along with their
			// bodies and any Begin/End group that follows them.
			while (rid != RecordId.End)
			{
				rid = (RecordId)br.ReadUInt16();
				switch (rid)
				{
					case RecordId.Ai:
						AiTable.Read(series, br);
						break;
					case RecordId.DataFormat:
						DataFormatBlockTable.Read(series, br);
						break;
					case RecordId.SerToCrt:
						SerToCrtProcessor.ReadItem(br);
						break;
					case RecordId.SerParent:
						seriesParent = SerParentProcessor.ReadItem(br);
						break;
					default:
						if (rid == RecordId.SerAuxTrend)
						{
							SerAuxTrendProcessor.ReadItem(series, seriesParent, br);
						}
						else if (rid != RecordId.End)
						{
							UnknownBlock.Read(br);
						}
						break;
				}
			}
			//read end
			br.ReadUInt16();
		}

		/// <summary>
		/// The caller has already read the Series id. The body is at least 12 bytes: X data type, a
		/// skipped field, value count, X count, a skipped field and bubble count. Any extra bytes
		/// are skipped.
		/// </summary>
		private static void ReadBlockHeader(SeriesCollection seriesCollection, System.IO.BinaryReader br)
		{
			//it contains info about series' points count.
			ushort sz = br.ReadUInt16();

			Series series = seriesCollection.NewSeries();

			ushort dt = br.ReadUInt16();
			br.ReadUInt16();
			short vn = br.ReadInt16();
			short xn = br.ReadInt16();
			br.ReadInt16();
			short bn = br.ReadInt16();
			br.ReadBytes(sz - 12);

			series.ValuesNumbers = new System.Collections.ArrayList();
			for (int i = 0; i < vn; i++)
				series.ValuesNumbers.Add((double)0);

			// X data type 1 gives numeric X values 1..xn (xn = 3 gives 1, 2, 3), type 3 gives
			// empty strings to be replaced by labels, and any other type creates no X list here.
			if (dt == 1)
			{
				series.XValuesNumbers = new System.Collections.ArrayList();
				for (int i = 0; i < xn; i++)
					series.XValuesNumbers.Add((double)(i + 1));
			}
			else if (dt == 3)
			{
				series.XValuesNumbers = new System.Collections.ArrayList();
				for (int i = 0; i < xn; i++)
					series.XValuesNumbers.Add((string)string.Empty);
			}

			series.BubbleSizeValues = new System.Collections.ArrayList();
			for (int i = 0; i < bn; i++)
				series.BubbleSizeValues.Add((double)0);

		}

		private static void WriteBlockContents(Series series, int seriesIndex, System.IO.BinaryWriter bw)
		{
			AiTable.Write(series, bw);
			DataFormatBlockTable.Write(series, seriesIndex, bw);
			SerToCrtProcessor.WriteItem(bw);
		}

		private static void WriteBlockHeader(Series series, System.IO.BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Series);

			int vn = 0;
			int xn = 0;
			int bn = 0;
			int dt = 1; // data type 1-numeric, 3-string

			//display numeric or string axis
			vn = ((Series)series).ValuesNumbers.Count;
			// With no X list, the X count repeats the value count.
			if (((Series)series).XValuesNumbers == null)
			{
				xn = ((Series)series).ValuesNumbers.Count;
			}
			else
			{
				xn = ((Series)series).XValuesNumbers.Count;

				// Only the first X value sets the data type; an empty list keeps the numeric type.
				if (((Series)series).XValuesNumbers.Count > 0 && ((Series)series).XValuesNumbers[0].GetType() == typeof(string))
				{
					dt = 3;
				}
			}

			//if chart is a bubble chart
			if (((Series)series).BubbleSizeValues != null)
			{
				bn = ((Series)series).BubbleSizeValues.Count;
			}

			// Counts are written as 16-bit values, so counts above 65535 wrap.
			bw.Write((ushort)12);
			bw.Write((ushort)dt);

			bw.Write((ushort)1);
			bw.Write((ushort)vn);
			bw.Write((ushort)xn);
			bw.Write((ushort)1);
			bw.Write((ushort)bn);
		}

		public static void WriteBegin(System.IO.BinaryWriter bw)
		{
			bw.Write((ushort)0x1033);
			bw.Write((ushort)0);
		}

		private static void ReadBegin(System.IO.BinaryReader br)
		{
			// A record other than Begin at this point stops the read with an ApplicationException
			// naming the series block.
			if ((RecordId)br.ReadUInt16() != RecordId.Begin)
			{
				throw new ApplicationException(
					string.Format(CultureInfo.InvariantCulture, Resources.GetString("FileFormatError"), "begin of series block"));
			}

			ushort sz = br.ReadUInt16();
			br.ReadBytes(sz);
		}

		public static void WriteEnd(System.IO.BinaryWriter bw)
		{
			bw.Write((ushort)0x1034);
			bw.Write((ushort)0);
		}
	}
}
