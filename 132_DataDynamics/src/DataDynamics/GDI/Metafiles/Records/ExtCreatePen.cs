/*
 * Parses an EMF extended pen record and, when rendered, turns it into a GDI+ Pen stored in the
 * device handle table at the record's index. The constructor reads the handle index, the bitmap
 * offset and size fields, and the ExtLogPen structure. Render picks the width and dash style. The
 * static helper maps Win32 pen styles to GDI+ dash styles for both Render and ToString.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DataDynamics.GDI.Metafiles.Records
{
    internal sealed class ExtCreatePen : MetaRecordBase
    {
        private readonly int penIndex;
        private readonly int bitmapInfoOffset;
        private readonly int bitmapInfoSize;
        private readonly int brushBitmapBitsOffset;
        private readonly int brushBitmapBitsSize;
        private readonly ExtLogPen extLogPen;

        public ExtCreatePen(BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.ExtCreatePen)
                throw new System.ArgumentOutOfRangeException("recordType");
            // penIndex is the handle table slot that Render fills, replacing any object already
            // there.
            penIndex = reader.ReadInt32();
            bitmapInfoOffset = reader.ReadInt32();
            bitmapInfoSize = reader.ReadInt32();
            brushBitmapBitsOffset = reader.ReadInt32();
            brushBitmapBitsSize = reader.ReadInt32();
            extLogPen = ExtLogPen.Read(reader);
        }

        public override string ToString()
        {
            return (string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2} {3}", base.ToString(),
                ColorTranslator.FromWin32(extLogPen.color), extLogPen.width,
                DashStyleFromWin32PenStyles(extLogPen.penStyle)));
        }

        public override void Render(IRenderDevice renderDevice)
        {
            float width = extLogPen.width;
            Win32PenStyles style = extLogPen.penStyle;
            // When the style bits under mask 983040 are all clear and the logical width is exactly
            // 1, the pen is made 0.25 wide instead; any other width is used as given.
            if ((((int)style & 983040) == 0) && (extLogPen.width == 1))
            {
                // Note: this is a bit of a flakey pen style. We should really do as described in EMF docs.
                width = 0.25f;
            }
            // The color is converted from a Win32 color value by ColorTranslator.FromWin32.
            Pen p = new Pen(ColorTranslator.FromWin32(extLogPen.color), width);
            p.DashStyle = DashStyleFromWin32PenStyles(extLogPen.penStyle);
            renderDevice.HandleTable[penIndex] = p;
        }

        public static DashStyle DashStyleFromWin32PenStyles(Win32PenStyles style)
        {
            // Only the bits under StyleMask are compared, so flags outside that mask don't affect
            // which dash style is returned.
            switch ((Win32PenStyles)((int)style & (int)Win32PenStyles.StyleMask))
            {
                case Win32PenStyles.StyleDash:
                    return DashStyle.Dash;
                case Win32PenStyles.StyleDashDot:
                    return DashStyle.DashDot;
                case Win32PenStyles.StyleDashDotDot:
                    return DashStyle.DashDotDot;
                case Win32PenStyles.StyleDot:
                    return DashStyle.Dot;
                // The inside-frame, null, cosmetic and user styles all map to a solid line, as
                // does any value not listed.
                case Win32PenStyles.StyleInsideFrame:
                    return DashStyle.Solid;
                case Win32PenStyles.StyleNull:
                    return DashStyle.Solid;
                case Win32PenStyles.TypeCosmetic:
                    return DashStyle.Solid;
                case Win32PenStyles.StyleUserStyle:
                    return DashStyle.Solid;
            }
            return DashStyle.Solid;
        }
    }
}
