using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records
{
    /*
typedef struct tagEMRBITBLT {
    EMR emr;
    RECTL rclBounds;
    LONG xDest;
    LONG yDest;
    LONG cxDest;
    LONG cyDest;
    DWORD dwRop;
    LONG xSrc;
    LONG ySrc;
    XFORM xformSrc;
    COLORREF crBkColorSrc;
    DWORD iUsageSrc;
    DWORD offBmiSrc;
    DWORD cbBmiSrc;
    DWORD offBitsSrc;
    DWORD cbBitsSrc;
} EMRBITBLT, *PEMRBITBLT;
*/

    internal class BitBlt : MetaRecordBase
    {
        private RectL rclBounds;

        // Logical x-coordinate of upper-left corner of destination rectangle. 
        private int xDest;

        // Logical y-coordinate of upper-left corner of destination rectangle. 
        private int yDest;

        // Logical width of destination rectangle. 
        private int cxDest;

        // Logical height of destination rectangle. 
        private int cyDest;

        // Source raster operation 
        private GdiRasterOperation dwRop;

        // Logical x-coordinate of upper-left corner of source rectangle. 
        private int xSrc;

        // Logical y-coordinate of upper-left corner of source rectangle. 
        private int ySrc;

        // Source transformation 
        private Matrix xformSrc;

        // Background color of the source when the picture is monochrome and the destination device context is color 
        private Color crBkColorSrc;

        // Color table usage of the source bitmap 
        private DibColorTableType iUsageSrc;

        // Offset of device-independent picture, from the start of the record in bytes
        private int offBmiSrc;

        // Size of device-independent picture, in bytes
        private int cbBmiSrc;

        // Offset of the device-independent picture, from the start of the record, in bytes 
        private int offBitsSrc;

        // Size of the device-independent picture, in bytes 
        private int cbBitsSrc;

        // Device-independent picture 
        private Image image;

        private PointF[] linePoints;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct BITMAPINFOHEADER
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct RGBQUAD
        {
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct BITMAPINFO
        {
            public BITMAPINFOHEADER bmiHeader;
            public RGBQUAD[] bmiColors;
        }

        public BitBlt(BinaryReader reader, EmfRecordType recordType, int recordSize)
            : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.BitBlt)
            {
                throw new ArgumentException("recordType must be BitBlt", "recordType");
            }

            // Bounds in world units
            rclBounds = RectL.Read(reader);

            // Logical x-coordinate of upper-left corner of destination rectangle. 
            xDest = reader.ReadInt32();

            // Logical y-coordinate of upper-left corner of destination rectangle. 
            yDest = reader.ReadInt32();

            // Logical width of destination rectangle. 
            cxDest = reader.ReadInt32();

            // Logical height of destination rectangle. 
            cyDest = reader.ReadInt32();

            // Source raster operation 
            dwRop = (GdiRasterOperation)reader.ReadInt32();

            // Logical x-coordinate of upper-left corner of source rectangle. 
            xSrc = reader.ReadInt32();

            // Logical y-coordinate of upper-left corner of source rectangle. 
            ySrc = reader.ReadInt32();

            // Source transformation 
            float m11 = reader.ReadSingle();
            float m12 = reader.ReadSingle();
            float dx = reader.ReadSingle();
            float m21 = reader.ReadSingle();
            float m22 = reader.ReadSingle();
            float dy = reader.ReadSingle();

            xformSrc = new Matrix(m11, m12, dx, m21, m22, dy);

            // Background color of the source when the picture is monochrome and the destination device context is color 
            int colorBits = reader.ReadInt32();
            crBkColorSrc = ColorTranslator.FromWin32(colorBits);

            // Color table usage of the source bitmap 
            iUsageSrc = (DibColorTableType)reader.ReadInt32();

            // Offset of device-independent bitmap, from the start of the record in bytes
            offBmiSrc = reader.ReadInt32();

            // Size of device-independent bitmap, in bytes
            cbBmiSrc = reader.ReadInt32();

            // Offset of the device-independent bitmap, from the start of the record, in bytes 
            offBitsSrc = reader.ReadInt32();

            // Size of the device-independent bitmap, in bytes 
            cbBitsSrc = reader.ReadInt32();

            if ((long)Math.Max(cbBmiSrc, 0) + Math.Max(cbBitsSrc, 0) > recordSize)
            {
                throw new ArgumentException("Bitmap sizes exceed the record size", "recordSize");
            }

            long bitmapStart = reader.BaseStream.Position;
            BITMAPINFO bmi = new BITMAPINFO();
            bmi.bmiHeader.biSizeImage = 0;
            if (cbBmiSrc > 0)
            {
                // The first part of the bitmap is a bitmapinfo header, that describes the bitmap
                bmi.bmiHeader.biSize = reader.ReadUInt32();
                bmi.bmiHeader.biWidth = reader.ReadInt32();
                bmi.bmiHeader.biHeight = reader.ReadInt32();
                bmi.bmiHeader.biPlanes = reader.ReadInt16();
                bmi.bmiHeader.biBitCount = reader.ReadInt16();
                bmi.bmiHeader.biCompression = reader.ReadUInt32();
                bmi.bmiHeader.biSizeImage = reader.ReadUInt32();
                bmi.bmiHeader.biXPelsPerMeter = reader.ReadInt32();
                bmi.bmiHeader.biYPelsPerMeter = reader.ReadInt32();
                bmi.bmiHeader.biClrUsed = reader.ReadUInt32();
                bmi.bmiHeader.biClrImportant = reader.ReadUInt32();
            }


            if (cbBitsSrc > 0)
            {
                if ((long)bmi.bmiHeader.biSizeImage > recordSize)
                {
                    throw new ArgumentException("Bitmap image size exceeds the record size", "recordSize");
                }
                reader.ReadBytes((int)bmi.bmiHeader.biSizeImage);
            }

            if (cbBmiSrc > 0 && cbBitsSrc > 0)
            {
                reader.BaseStream.Position = bitmapStart;
                byte[] bitmapInfo = new byte[cbBmiSrc];
                reader.Read(bitmapInfo, 0, bitmapInfo.Length);

                byte[] pixelData = new byte[cbBitsSrc];
                reader.Read(pixelData, 0, pixelData.Length);

                MemoryStream ms = new MemoryStream(BitmapFileHeader.SizeOf + cbBmiSrc + cbBitsSrc);
                BitmapFileHeader bfh = new BitmapFileHeader();
                bfh.bfSize = BitmapFileHeader.SizeOf + cbBmiSrc + cbBitsSrc;
                bfh.bfOffBits = BitmapFileHeader.SizeOf + cbBmiSrc - 2;
                bfh.WriteTo(ms);
                ms.Write(bitmapInfo, 0, bitmapInfo.Length);
                ms.Write(pixelData, 0, pixelData.Length);
                ms.Position = 0;
                image = Image.FromStream(ms);
            }
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "{0} ROP {1} Bounds {2}",
                base.ToString(),
                dwRop,
                rclBounds.ToString()
                );
        }

        public override void Render(IRenderDevice renderDevice)
        {
            if (image != null)
            {
                Rectangle destRect = new Rectangle(xDest, yDest, cxDest, cyDest);
                Rectangle srcRect = new Rectangle(xSrc, ySrc, cxDest, cyDest);
                renderDevice.DrawImage(image, destRect, srcRect);
                return;
            }


            Rectangle dest = new Rectangle(xDest, yDest, cxDest, cyDest);

            linePoints = new PointF[5];
            linePoints[0].X = dest.Left;
            linePoints[0].Y = dest.Top;
            linePoints[1].X = dest.Left;
            linePoints[1].Y = dest.Bottom;
            linePoints[2].X = dest.Right;
            linePoints[2].Y = dest.Bottom;
            linePoints[3].X = dest.Right;
            linePoints[3].Y = dest.Top;
            linePoints[4].X = dest.Left;
            linePoints[4].Y = dest.Top;

            switch (dwRop)
            {
                case (GdiRasterOperation.Blackness):
                    renderDevice.FillRectangle(dest.X, dest.Y, dest.Width, dest.Height, Color.Black);
                    break;
                case (GdiRasterOperation.Whiteness):
                    renderDevice.FillRectangle(dest.X, dest.Y, dest.Width, dest.Height, Color.White);
                    break;
                case (GdiRasterOperation.PatCopy):
                    Pen oldPen = renderDevice.Pen;
                    Pen newPen = renderDevice.Pen = new Pen(renderDevice.Brush);

                    try
                    {
                        renderDevice.Polygon(linePoints);
                    }
                    finally
                    {
                        if (newPen != null) newPen.Dispose();
                    }
                    renderDevice.Pen = oldPen;
                    break;
                case (GdiRasterOperation.PatInvert):
                    if (!(renderDevice.Brush is SolidBrush))
                    {
                        renderDevice.Polygon(linePoints);
                    }
                    break;
            }
        }
    }
}
