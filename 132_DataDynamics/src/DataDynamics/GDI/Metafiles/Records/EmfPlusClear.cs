/*
 * Parses an EmfPlusClear record into an ARGB color and, when rendered, fills the device's whole
 * area, from 0,0 to device.Size, with it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records
{
    /*
    typedef struct EmfPlusClear_
    {
        ARGB Color;             // Clear background with Color
    } EmfPlusClear;
    */

    internal sealed class EmfPlusClear : EmfPlusRecordBase
    {
        readonly Color _paintColor;

        public EmfPlusClear(BinaryReader reader, EmfPlusRecordType recordType, ushort recordFlags, uint recordSize)
            : base(recordType, recordFlags, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfPlusRecordType.EmfPlusClear)
                throw new ArgumentOutOfRangeException("recordType");

            // The first 32-bit value is read and discarded; the color comes from the second.
            reader.ReadInt32();
            int silentData = reader.ReadInt32();

            // FromArgb(int) reads the value as 0xAARRGGBB, so alpha is kept and a zero alpha fills
            // with transparent.
            _paintColor = Color.FromArgb(silentData);
        }

        public override string ToString()
        {
            // RecordSize − 8 is printed as the size in parentheses.
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) PaintColor:[{2}]",
                RecordType,
                (RecordSize - 8),
                _paintColor);
        }

        public override void Render(IRenderDevice device)
        {
            // Clear background with specified color
            device.FillRectangle(0, 0, device.Size.Width, device.Size.Height, _paintColor);
        }
    }

}
