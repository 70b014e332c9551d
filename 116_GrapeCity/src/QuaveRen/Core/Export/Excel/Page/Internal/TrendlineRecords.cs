/*
 * Writes and reads the trendline record: a type byte, the order, the intercept, the equation and
 * R-squared flags, then the forward and backward values, with the length patched in after the
 * content. On reading, the trendline is added to the series named by the block's SerParent index
 * and takes the border of the series that carried the record. That carrying series is then
 * deleted.
 */
using System;
using System.IO;

using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Common;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// SerAuxTrend structure
    /// </summary>
    internal class TrendlineRecords
    {
        public static void WriteItem(Trendline trendline, BinaryWriter bw)
        {
            //  Header
            bw.Write((UInt16)RecordId.SerAuxTrend);
            // Saved so RecordSizePatcher can write the real length once the size of the content is
            // known.
            long recordPosition = bw.BaseStream.Position;
            bw.Write((UInt16)0); //  Later

            //  Content
            switch (trendline.Type)
            { 
                // Linear and Polynomial share type 0 and are told apart only by the order byte
                // written next.
                case TrendlineType.Linear:
                case TrendlineType.Polynomial:
                    bw.Write((byte)0);
                    break;
                case TrendlineType.Exponential:
                    bw.Write((byte)1);
                    break;
                case TrendlineType.Logarithmic:
                    bw.Write((byte)2);
                    break;
                case TrendlineType.Power:
                    bw.Write((byte)3);
                    break;
                case TrendlineType.MovingAvg:
                    bw.Write((byte)4);
                    break;
            }
            // A linear trendline is a polynomial of order 1.
            bw.Write((byte)(trendline.Type == TrendlineType.Linear ? 1 : trendline.Order));
            // A manual, non-NaN intercept is written as a double; otherwise a fixed 8-byte value
            // takes its place.
            if (trendline.InterceptIsAuto == false && !double.IsNaN(trendline.Intercept))
            { 
                bw.Write(trendline.Intercept);
            }
            else 
            {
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
            bw.Write(trendline.Forward);
            bw.Write(trendline.Backward);
            //  Save record length    
            new RecordSizePatcher(recordPosition).WriteInt16(bw);
        }

        public static void ReadItem(Series2 series, int seriesParent, BinaryReader br)
        {      
             
            //  Header      
            br.ReadUInt16();          
             
            //  Content
            TrendlineType type = TrendlineType.Linear;
            byte typebyte = br.ReadByte();
            // An unrecognised type byte leaves the Linear default.
            switch (typebyte)
            {
                case 0:
                    type = TrendlineType.Polynomial;
                    break;
                case 1:
                    type = TrendlineType.Exponential;
                    break;
                case 2:
                    type = TrendlineType.Logarithmic;
                    break;
                case 3:
                    type = TrendlineType.Power;
                    break;
                case 4:
                    type = TrendlineType.MovingAvg;
                    break;
            }	
            byte order = br.ReadByte();
            // For example, a Linear trendline is written as type 0 with order 1, so it reads as
            // Polynomial and then becomes Linear here, while a Polynomial of order 2 stays
            // Polynomial.
            if (type == TrendlineType.Polynomial && order < 2)
                type = TrendlineType.Linear;
            double intercept = br.ReadDouble();
            bool displayEquation = br.ReadByte() != 0;
            bool displayRSquared = br.ReadByte() != 0;
            // The reader takes 8 bytes each for forward and backward.
            long forward = br.ReadInt64();
            long backward = br.ReadInt64();

            IBorders border = series.Border;
            // seriesParent is used as a 1-based index: a SerParent value of 1 adds the trendline
            // to the first series of the collection.
            series.ParentCollection[seriesParent-1].Trendlines.Add(type, order, order, forward, backward, intercept, displayEquation, displayRSquared, series.Name.ToString());
            int chartsCount = (int)series.ParentCollection[seriesParent-1].Trendlines.Count;
            // The new trendline is the last one in the list, so Count − 1 locates it to receive
            // the carrying series' border before that series is deleted.
            series.ParentCollection[seriesParent-1].Trendlines[chartsCount-1].Border = border;
            series.Delete();
        }
    }
}
