/*
 * Writes and reads the chart's display-blanks record, which holds a 16-bit flags word followed by
 * how empty cells are shown; reading sets the chart's DisplayBlanksAs and keeps the masked flag
 * bits in static fields.
 */
using System;
using System.IO;
using GrapeCity.SharpCells.Common;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// ShtProps structure
    /// </summary>
    internal class DisplayBlanksRecord
    {
        #region Class Members
        /// <summary>
        /// These fields are static, so the bits stored by ReadItem are shared by every chart rather
        /// than kept per chart.
        /// </summary>
        static private ushort manuallyFormatted = 0;
        static private ushort plotVisibleCellsOnly = 2;
        static private ushort notSizeWithWindow = 4;
        static private ushort manuallyPlotArea = 0;
        static private ushort alwaysAutoPlotArea = 0;
        #endregion
        public static void WriteItem(Chart chart, BinaryWriter bw)
        {
            //Header
            bw.Write((UInt16)4164);

            DisplayBlanksAs displayBlanksAs = chart.DisplayBlanksAs;

            //Data length
            bw.Write((UInt16)4);

            //write data content: plot visible cells only, not sized with window, manual plot area
            bw.Write((short)14);
            // This value is written as a short, but the reader takes only one byte, so it gets the
            // low byte and skips the high one.
            bw.Write((short)displayBlanksAs);
            return;
        }

        public static void ReadItem(Chart chart, BinaryReader br)
        {
            ushort recLength = br.ReadUInt16();
            short SIFlags = (short)br.ReadUInt16();            

            // With the written length of 4, subtracting 2 for the flags and 1 for the display byte
            // leaves 1 byte to skip.
            recLength -= 2;
            byte viewfmlt = br.ReadByte();
            recLength--;
            br.ReadBytes(recLength);
            chart.DisplayBlanksAs = (DisplayBlanksAs)viewfmlt;
            manuallyFormatted = (ushort)(SIFlags & 0x0001);            
            plotVisibleCellsOnly = (ushort)(SIFlags & 0x0002);
            notSizeWithWindow = (ushort)(SIFlags & 0x0004);
            manuallyPlotArea = (ushort)(SIFlags & 0x0008);            
            alwaysAutoPlotArea = (ushort)(SIFlags & 0x0016);
        }
    }
}
