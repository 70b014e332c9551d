/*
 * Writes and reads a trendline record. A trendline sits in a series block of its own, and that
 * block's SerParent record names the series it belongs to. Reading adds the trendline to that
 * parent series, copying the trend series' border and name, and then calls Delete on the trend
 * series. The body holds type, order, intercept, two display flags, and forward and backward
 * periods, 28 bytes in all.
 */
using System;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class SerAuxTrendProcessor
	{
		public static void WriteItem(Trendline trendline, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.SerAuxTrend);
			// Keeps the position of the zero length written next; trendlineLabel.WriteInt16 fills
			// it in once the body has been written.
			Label trendlineLabel = new Label(bw.BaseStream.Position);
			bw.Write((ushort)0);
			switch (trendline.Type)
			{
				case TrendlineType.Linear:
				case TrendlineType.Polynomial:
					bw.Write((byte)Biff8Records.SerAuxTrend.TrendType.Polynomial);
					break;
				case TrendlineType.Exponential:
					bw.Write((byte)Biff8Records.SerAuxTrend.TrendType.Exponential);
					break;
				case TrendlineType.Logarithmic:
					bw.Write((byte)Biff8Records.SerAuxTrend.TrendType.Logarithmic);
					break;
				case TrendlineType.Power:
					bw.Write((byte)Biff8Records.SerAuxTrend.TrendType.Power);
					break;
				case TrendlineType.MovingAvg:
					bw.Write((byte)Biff8Records.SerAuxTrend.TrendType.MovingAvg);
					break;
			}
			// The order is written as one byte, so values above 255 wrap; a linear trendline is a
			// polynomial of order 1.
			bw.Write((byte)(trendline.Type == TrendlineType.Linear ? 1 : trendline.Order));
			if (!trendline.InterceptIsAuto && !double.IsNaN(trendline.Intercept))
			{
				bw.Write((double)trendline.Intercept);
			}
			else
			{
				// An auto or NaN intercept is written as this fixed 8-byte pattern instead of a
				// number.
				bw.Write((ulong)0xFFFF0100FFFFFFFF);
			}
			if (trendline.DisplayEquation)
			{
				bw.Write((byte)1);
			}
			else
			{
				bw.Write((byte)0);
			}
			if (trendline.DisplayRSquared)
			{
				bw.Write((byte)1);
			}
			else
			{
				bw.Write((byte)0);
			}
			// The forward and backward periods are 8-byte floating-point values.
			bw.Write((double)trendline.Forward);
			bw.Write((double)trendline.Backward);
			trendlineLabel.WriteInt16(bw);
		}

		/// <summary>
		/// Types not matched below read as Linear. Linear is written as a polynomial of order 1
		/// and read back as Linear.
		/// </summary>
		public static void ReadItem(Series series, int seriesParent, BinaryReader br)
		{
			br.ReadUInt16();

			//now read ser aux trend
			TrendlineType type = TrendlineType.Linear;
			byte t = br.ReadByte();
			switch (t)
			{
				case (byte)Biff8Records.SerAuxTrend.TrendType.Polynomial:
					type = TrendlineType.Polynomial;
					break;
				case (byte)Biff8Records.SerAuxTrend.TrendType.Exponential:
					type = TrendlineType.Exponential;
					break;
				case (byte)Biff8Records.SerAuxTrend.TrendType.Logarithmic:
					type = TrendlineType.Logarithmic;
					break;
				case (byte)Biff8Records.SerAuxTrend.TrendType.Power:
					type = TrendlineType.Power;
					break;
				case (byte)Biff8Records.SerAuxTrend.TrendType.MovingAvg:
					type = TrendlineType.MovingAvg;
					break;
			}
			byte order = br.ReadByte();
			// A polynomial type with order 0 or 1 becomes Linear, which is how a Linear trendline
			// written with order 1 reads back as Linear.
			if (type == TrendlineType.Polynomial && order < 2)
				type = TrendlineType.Linear;
			double intercept = br.ReadDouble();
			bool DisplayEquation = br.ReadByte() == 0 ? false : true;
			bool DisplayRSquared = br.ReadByte() == 0 ? false : true;
			// Periods are stored as doubles and truncated toward zero, so 1.9 reads as 1.
			long forward = (long)br.ReadDouble();
			long backward = (long)br.ReadDouble();
			IBorders oldBorder = series.Border;
			// seriesParent is 1-based and stays 0 if no SerParent record came earlier, in which
			// case no trendline is added. Either way the current series is deleted afterwards.
			if (seriesParent >= 1 && seriesParent <= series.seriesCollection.Count)
			{
				series.seriesCollection[seriesParent - 1].Trendlines.Add(type, order, order, forward, backward, intercept, DisplayEquation, DisplayRSquared, series.Name.ToString());
				int idx = (int)series.seriesCollection[seriesParent - 1].Trendlines.Count;
				series.seriesCollection[seriesParent - 1].Trendlines[idx - 1].border = oldBorder;
			}
			series.Delete();
		}
	}
}
