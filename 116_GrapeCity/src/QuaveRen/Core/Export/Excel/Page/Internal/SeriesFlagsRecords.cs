/*
 * Encodes and decodes the series format flags record, a 2-byte payload where bit 0 is smooth, bit
 * 1 is the 3-D effect and bit 2 is shadow. The writer and the per-series reader treat a
 * pointNumber equal to ushort.MaxValue as the whole series and any other value as a single point,
 * for which only the shadow bit applies. Both readers switch a Bubble chart to Bubble3DEffect when
 * the 3-D bit is set.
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
    /// SerFmt structure
    /// </summary>
    internal class SeriesFlagsRecords
    {
        public static void WriteItem(Series2 series, int pointNumber, BinaryWriter bw)
        {
            //Header
            bw.Write((UInt16)RecordId.SerFmt);
            ushort SerFt = 0;
            
            //data length
            bw.Write((short)2);

            if (series.Smooth)
            { 
                // For example, a smooth series with a shadow and no 3-D effect gives 1 | 4 = 5.
                SerFt |= (1 << 0);
            }

            if (series.Has3DEffect)
            {
                SerFt |= (1 << 1);
            }

            // For the whole series the shadow comes from the series itself; otherwise it comes
            // from that point, so pointNumber must be a valid index into Points.
            if (pointNumber == ushort.MaxValue)
            {
                if (series.Shadow)
                {
								 SerFt |= (1 << 2);
                }
            }
            else
            { 
                if(series.Points[pointNumber].Shadow)
                {
								 SerFt |= (1 << 2);
                }
            }
            
            bw.Write(SerFt);
            return;
        }

        public static void ReadItem(SeriesCollection seriesCollection, BinaryReader br)
        {
            //  Header
            br.ReadUInt16();
            ushort SerFt = br.ReadUInt16();

            bool smooth = (SerFt & 0x1) != 0;
            bool has3DEffect = (SerFt & 0x2) != 0;
            bool shadow = (SerFt & 0x4) != 0;

            // Applies the same flags to every series whose Available is true and leaves the others
            // untouched.
            foreach (Series2 serie in seriesCollection)
            { 
                if (serie.Available == true)
                {
                    serie.Smooth = smooth;
                    serie.Shadow = shadow;
                    serie.Has3DEffect = has3DEffect;
                }
            }
            if (seriesCollection.Owner.ChartType == ChartType.Bubble && has3DEffect == true)
            {
                seriesCollection.Owner.ChartType = ChartType.Bubble3DEffect;
            }
            return;
        }

        public static void ReadItem(Series2 series, int pointNumber, BinaryReader br)
        {
            //  Header
            br.ReadUInt16();
            ushort SerFt = br.ReadUInt16();

            bool smooth = (SerFt & 0x1) != 0;
            bool has3DEffect = (SerFt & 0x2) != 0;
            bool shadow = (SerFt & 0x4) != 0;
            if (pointNumber == ushort.MaxValue)
            {
                series.Smooth = smooth;
                series.Shadow = shadow;
                series.Has3DEffect = has3DEffect;
            }
            else
            { 
                // For a single point only the shadow is stored, but the 3-D bit is still checked
                // below for the bubble chart type.
                series.Points[pointNumber].Shadow = shadow;
            }
            if (series.ParentCollection.Owner.ChartType == ChartType.Bubble && has3DEffect)
            {
                series.ParentCollection.Owner.ChartType = ChartType.Bubble3DEffect;
            }
            return;
        }
    }
}
