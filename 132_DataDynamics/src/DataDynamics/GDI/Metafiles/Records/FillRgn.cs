/*
 * Parses an EMF fill region record, including its region header and rectangle list. When rendered,
 * it fills each rectangle using the brush stored at the record's handle index. The nested structs
 * mirror the Win32 region data layout and are filled field by field from the stream.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;

namespace DataDynamics.GDI.Metafiles.Records
{
    internal class FillRgn : MetaRecordBase
    {
        /// <summary>
        /// bounds, cbRgnData and the header are read in order, but Render uses only ihBrush and the
        /// rectangles.
        /// </summary>
        public RectL bounds;
        public int cbRgnData;
        public int ihBrush;
        public RGNDATA rgnData;


        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RGNDATA
        {
            public RGNDATAHEADER rdh;
            public RECT[] rects;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RGNDATAHEADER
        {
            public int dwSize; // Size of this struct in bytes. For EMF: must be 32 (sizeof RGNDATAHEADER)
            public int iType; // must be RDH_RECTANGLES
            public int nCount; // number of rectangles
            public int nRgnSize; // size of rectangle data; maybe 0. If not 0, must be nCount * size of rectangle
            public RECT rcBound; // Rectangle that bounds all elements of the region
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }


        public FillRgn(BinaryReader reader, EmfRecordType recordType, int recordSize)
          : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.FillRgn)
                throw new System.ArgumentException("recordType");

            bounds = RectL.Read(reader);
            cbRgnData = reader.ReadInt32();
            ihBrush = reader.ReadInt32();
            // now read the RGNDATA structure,
            // the first of which is RGNDATAHEADER
            rgnData.rdh.dwSize = reader.ReadInt32();
            rgnData.rdh.iType = reader.ReadInt32();
            rgnData.rdh.nCount = reader.ReadInt32();
            rgnData.rdh.nRgnSize = reader.ReadInt32();
            rgnData.rdh.rcBound.left = reader.ReadInt32();
            rgnData.rdh.rcBound.top = reader.ReadInt32();
            rgnData.rdh.rcBound.right = reader.ReadInt32();
            rgnData.rdh.rcBound.bottom = reader.ReadInt32();
            // nCount is clamped to between zero and the number of whole 16-byte rectangles left in
            // the stream; for example, nCount 10 with 100 bytes remaining reads 6.
            int count = rgnData.rdh.nCount;
            long available = (reader.BaseStream.Length - reader.BaseStream.Position) / 16;
            if (count < 0)
                count = 0;
            else if (count > available)
                count = (int)available;
            // rects is always allocated, possibly empty, so Render can loop over it directly.
            rgnData.rects = new RECT[count];
            for (int j = 0; j < count; j++)
            {
                rgnData.rects[j].left = reader.ReadInt32();
                rgnData.rects[j].top = reader.ReadInt32();
                rgnData.rects[j].right = reader.ReadInt32();
                rgnData.rects[j].bottom = reader.ReadInt32();
            }
        }

        public override void Render(IRenderDevice renderDevice)
        {
            // A solid brush supplies its color and a texture brush supplies its image; any other
            // handle, including null, leaves the fill black.
            object handle = renderDevice.HandleTable[ihBrush];
            SolidBrush s = handle as SolidBrush;
            Color color = Color.Black;
            if (s != null)
            {
                color = s.Color;
            }
            else if (handle is TextureBrush)
            {
                // Texture fills pass the brush image together with the default black color, then
                // return before the solid fill loop.
                for (int i = 0; i < rgnData.rects.Length; i++)
                {
                    renderDevice.FillRectangle(rgnData.rects[i].left, rgnData.rects[i].top, rgnData.rects[i].right - rgnData.rects[i].left,
                      rgnData.rects[i].bottom - rgnData.rects[i].top, ((TextureBrush)handle).Image, color);
                }
                return;
            }
            for (int i = 0; i < rgnData.rects.Length; i++)
            {
                // Width and height come from edge differences; for example, left 10, top 20, right
                // 30, bottom 50 fills a 20 by 30 rectangle at (10, 20).
                renderDevice.FillRectangle(rgnData.rects[i].left, rgnData.rects[i].top, rgnData.rects[i].right - rgnData.rects[i].left,
                    rgnData.rects[i].bottom - rgnData.rects[i].top, color);
            }
        }
    }
}
