/*
 * Parses an EMF clip region selection record into a combine mode and an array of 16-byte
 * rectangles, and applies it to the device clip when rendered. The constructor reads the
 * rectangles, limited by what the stream still holds. When rendered, they are turned into a
 * GraphicsPath with winding fill. Only the AND and COPY modes change the clip.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Drawing.Drawing2D;

namespace DataDynamics.GDI.Metafiles.Records
{
    internal class ExtSelectClipRgn : MetaRecordBase
    {
        private RgnCombineMode _mode;
        private Rectangle[] _regionRects = new Rectangle[0];

        public ExtSelectClipRgn(BinaryReader reader, EmfRecordType recordType, int recordSize)
          : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.ExtSelectClipRgn)
                throw new System.ArgumentException("invalid record type");

            int cbRgnData = reader.ReadInt32();
            _mode = (RgnCombineMode)reader.ReadInt32();
            ReadRegionData(reader, cbRgnData);
        }
        /// <summary>
        /// Read the region data.
        /// </summary>
        /// <param name="reader">the EMF file reader.</param>
        /// <param name="byteSize">the amount of bytes to parse one 16 bytes as a rectangle</param>
        private void ReadRegionData(BinaryReader reader, int byteSize)
        {
            // Each rectangle is four Int32 values. For example, cbRgnData 80 asks for 5
            // rectangles, but if only 48 bytes remain in the stream, just 3 are read; a negative
            // size reads none.
            int numRects = byteSize / 16;
            long available = (reader.BaseStream.Length - reader.BaseStream.Position) / 16;
            if (numRects < 0)
                numRects = 0;
            else if (numRects > available)
                numRects = (int)available;
            Rectangle[] regionRects = new Rectangle[numRects];
            for (int i = 0; i < numRects; i++)
            {
                int left = reader.ReadInt32();
                int top = reader.ReadInt32();
                int right = reader.ReadInt32();
                int bottom = reader.ReadInt32();
                regionRects[i] = Rectangle.FromLTRB(left, top, right, bottom);
            }
            _regionRects = regionRects;
        }

        public override void Render(IRenderDevice device)
        {
            switch (_mode)
            {
                case RgnCombineMode.RGN_AND:
                    // AND narrows the current clip to the region.
                    device.IntersectClipDeviceUnits(GetClippingPath());
                    break;
                case RgnCombineMode.RGN_COPY:
                    // COPY clears the clip first and intersects only when rectangles were read, so
                    // an empty region leaves the clip fully reset. Other modes leave the clip
                    // unchanged.
                    device.ResetClip();
                    if (_regionRects.Length > 0)
                        device.IntersectClipDeviceUnits(GetClippingPath());
                    break;
            }
        }

        private GraphicsPath GetClippingPath()
        {
            GraphicsPath path = new GraphicsPath();
            // Winding fill makes overlapping rectangles combine into their union rather than
            // cancel out.
            path.FillMode = FillMode.Winding;
            int index = 0;
            Array.ForEach(_regionRects, delegate(Rectangle r)
                 {
                     // The first two 16-byte entries cover the 32-byte region header (the eight
                     // Int32 fields FillRgn reads as RGNDATAHEADER), so rectangles are taken from
                     // index 2 on.
                     if (index > 1)
                         path.AddRectangle(r);
                     index++;
                 });
            return path;
        }

        public override string ToString()
        {
            StringBuilder regionString = new StringBuilder();
            Array.ForEach(_regionRects, delegate(Rectangle r)
                                               {
                                                   regionString.Append(", ");
                                                   regionString.Append(r.ToString());
                                               });
            // The output is the mode name followed by each rectangle, each prefixed with a comma
            // and a space.
            return CreateDebugString(_mode.ToString() + regionString?.ToString());
        }
    }
}
