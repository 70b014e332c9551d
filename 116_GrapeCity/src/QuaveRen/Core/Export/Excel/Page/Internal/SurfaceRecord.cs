/*
 * Writes and reads the surface chart record, a 2-byte word whose bit 0 is tied to the surface
 * chart types and whose bit 1 is Phong shading.
 */
using System;
using System.IO;

using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Surf structure
    /// </summary>
    internal class SurfaceRecord
    {
        public static void WriteItem(Chart chart, BinaryWriter bw)
        {
            //  Header
            bw.Write((UInt16)4159);
            bw.Write((UInt16)2);

            short surf = 0;
            // Surface or SurfaceTopView sets bit 0, so with PhongShading also on the word becomes
            // 3.
            if (chart.ChartType == ChartType.Surface || chart.ChartType == ChartType.SurfaceTopView)
            {
                surf = 1;
            }
            if (chart.PhongShading)
            {
                surf += 2;
            }
            //  Content
            bw.Write(surf);
        }

        public static void ReadItem(Chart chart, BinaryReader br)
        {
            //  Header
            br.ReadUInt16();

            //  Content
            ushort rgbt = br.ReadUInt16();
            // Reading maps bit 0 to SurfaceTopView and its absence to SurfaceTopViewWireframe, so
            // a chart written as Surface reads back as SurfaceTopView; PhongShading is only ever
            // set here, never cleared.
            if ((rgbt & 0x0001) != 0)
            {
                chart.ChartType = ChartType.SurfaceTopView;
            }
            else
            { 
                chart.ChartType = ChartType.SurfaceTopViewWireframe;
            }
            if ((rgbt & 0x0002) != 0)
            {
                chart.PhongShading = true;
            }
        }
    }
}
