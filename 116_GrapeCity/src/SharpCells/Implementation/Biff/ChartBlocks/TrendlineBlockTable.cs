/*
 * Writes each trendline of each series as its own Series block. Each block gets a series index
 * placed after the regular series and is linked back to its parent series by a SerParent record.
 * Write stores those indices on the Trendline objects, and WriteRow passes them on to
 * DataFormatBlock.Write.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using GrapeCity.SharpCells;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class TrendlineBlockTable
	{
		public static void Write(GrapeCity.SharpCells.Implementation.Charts.SeriesCollection seriesCollection,BinaryWriter bw)
		{
			int seriesCount = (int)seriesCollection.Count;
			int pointCounter = 0;
			int seriesIndex;
			foreach(Series series in seriesCollection)
			{
				pointCounter = 0;
				// The parent reference is 1-based.
				seriesIndex = seriesCollection.IndexOf(series) + 1;
				foreach(Trendline line in series.Trendlines)
				{
					// Trendline indices continue after the regular series: with 3 series, the
					// first trendline gets 3 and the next 4. seriesNumber counts the trendlines
					// within the parent series from 0.
					line.seriesIndex = seriesCount;
					line.seriesNumber = pointCounter;
					WriteRow(line,seriesIndex,bw);
					seriesCount++;
					pointCounter++;
				}
			}
		}

		private static void WriteRow(Trendline line,int serParent,BinaryWriter bw)
		{
			TrendlineBlockTable.WriteSeriesHeader(bw);
			TrendlineBlockTable.WriteBegin(bw);

			AiProcessor.WriteItem(0,(byte)AiType.Title,bw);
			if(!line.NameIsAuto)
				SeriesTextProcessor.WriteItem(line.Name,bw);
			AiProcessor.WriteItem(1,(byte)AiType.Title,bw);
			AiProcessor.WriteItem(2,(byte)AiType.Title,bw);
			AiProcessor.WriteItem(3,(byte)AiType.Title,bw);
			DataFormatBlock.Write(line,line.seriesIndex,line.seriesNumber,bw);

			SerParentProcessor.WriteItem(serParent,bw);
			SerAuxTrendProcessor.WriteItem(line,bw);

			WriteEnd(bw);	
		}

		private static void WriteEnd(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.End);
			bw.Write((ushort)0);
		}

		private static void WriteSeriesHeader(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Series);
			int cValx = 0x001B;
			int cValy = 0x001B;
			int cValz = 0x0001b;
			// Length 12 covers the six shorts that follow.
			bw.Write((short)12);
			bw.Write((short)1);
			bw.Write((short)1);
			bw.Write((short)cValx);
			bw.Write((short)cValy);
			bw.Write((short)1);
			bw.Write((short)cValz);
		}

		private static void WriteBegin(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Begin);
			bw.Write((ushort)0);
		}
	}
}
