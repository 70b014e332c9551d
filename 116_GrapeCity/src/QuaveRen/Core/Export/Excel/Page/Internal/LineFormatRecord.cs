/*
 * Converts an IBorders to and from a line format record with id 4103 and a 12-byte body: four
 * leading bytes, line style, weight, flags and color index. A null or default border is written in
 * automatic form with flag bit 1 set. Reading that bit resets the border to undefined style and
 * weight with color 0. The style and weight tables map between the enum values and the small codes
 * stored in the record.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class LineFormatRecord
    {
        public static void WriteItem(IBorders border, BinaryWriter bw)
        {
            bw.Write((ushort)4103);
            bw.Write((short)12);
            // The first four body bytes are always zero on write, and ReadItem skips them.
            bw.Write(0);
            if (border == null || IsDefaultBorder(border))
            {
                // Automatic form fills the remaining eight bytes: style 0 and weight 0 packed in
                // one int, then flags 1 and color 0.
                WriteAutomaticFormat(bw);
                return;
            }

            ushort flags = 0;
            if ((border.ColorIndex == 0) && (border.Weight == BorderWeight.Undefined) &&
                (border.LineStyle == BorderLineStyle.Undefined))
                flags = 1;

            bw.Write(ToBiffLineStyle(border.LineStyle));
            bw.Write(ToBiffWeight(border.Weight));
            bw.Write(flags);
            bw.Write(ColorIndexConverter.TransformIndexToBiff(border.ColorIndex));
        }

        /// <summary>
        /// Mutates the border it is given and returns that same instance.
        /// </summary>
        public static IBorders ReadItem(IBorders border, BinaryReader br)
        {
            br.ReadUInt16();
            br.ReadInt32();
            // Fields are read in write order after the length: four skipped bytes, then style,
            // weight, flags and color.
            border.LineStyle = FromBiffLineStyle(br.ReadInt16());
            border.Weight = FromBiffWeight(br.ReadInt16());
            ushort flags = br.ReadUInt16();
            border.ColorIndex = ColorIndexConverter.TransformIndexFromBiff(br.ReadUInt16());
            // Flag bit 1 overrides the decoded values. Without it, the automatic form's style 0
            // would map to Count and weight 0 would map to Thin.
            if ((flags & 1) > 0)
            {
                border.ColorIndex = 0;
                border.LineStyle = BorderLineStyle.Undefined;
                border.Weight = BorderWeight.Undefined;
            }

            return border;
        }

        private static void WriteAutomaticFormat(BinaryWriter bw)
        {
            bw.Write(0);
            bw.Write((ushort)1);
            bw.Write((ushort)0);
        }

        private static bool IsDefaultBorder(IBorders border)
        {
            return border.ColorIndex == 0 && border.LineStyle == BorderLineStyle.Undefined && border.Weight == BorderWeight.Undefined;
        }

        private static short ToBiffLineStyle(BorderLineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case BorderLineStyle.DashDot:
                    return 3;
                case BorderLineStyle.DashDotDot:
                    return 4;
                case BorderLineStyle.Dotted:
                    return 2;
                case BorderLineStyle.Dashed:
                    return 1;
                case BorderLineStyle.None:
                    return 5;
            }

            // Styles not listed, including Undefined, are written as 0.
            return 0;
        }

        private static BorderLineStyle FromBiffLineStyle(short value)
        {
            switch (value)
            {
                case 3:
                    return BorderLineStyle.DashDot;
                case 4:
                    return BorderLineStyle.DashDotDot;
                case 2:
                    return BorderLineStyle.Dotted;
                case 1:
                    return BorderLineStyle.Dashed;
                case 5:
                    return BorderLineStyle.None;
                case 0:
                    return BorderLineStyle.Count;
            }

            // Codes outside 0 to 5 read back as Undefined.
            return BorderLineStyle.Undefined;
        }

        private static BorderWeight FromBiffWeight(short value)
        {
            switch (value)
            {
                case -1:
                    return BorderWeight.Hairline;
                case 0:
                    return BorderWeight.Thin;
                case 1:
                    return BorderWeight.Medium;
                case 2:
                    return BorderWeight.Thick;
            }

            // Codes other than -1 to 2 read back as Undefined.
            return BorderWeight.Undefined;
        }

        private static short ToBiffWeight(BorderWeight weight)
        {
            switch (weight)
            {
                case BorderWeight.Hairline:
                    return -1;
                case BorderWeight.Thin:
                    return 0;
                case BorderWeight.Medium:
                    return 1;
                case BorderWeight.Thick:
                    return 2;
            }

            // Weights not listed, including Undefined, are written as 0, the same code used for
            // Thin.
            return 0;
        }
    }
}
