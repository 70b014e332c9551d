/*
 * Reads one AlphaBlend record and draws its source bitmap into the destination rectangle. The
 * constructor reads the fixed fields in order. When the stated header and pixel sizes fit both the
 * record and the stream, it reads those bytes from the current position, puts a bitmap file header
 * in front of them and lets GDI+ decode the result. For 32-bit pixels with per-pixel alpha, the
 * decoded bitmap is rebuilt from the raw bytes so the alpha survives. Render draws that bitmap,
 * or, with no bitmap, fills the destination for two exact blend settings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace DataDynamics.GDI.Metafiles.Records
{
    /// <summary>
    /// AlphaBlend function (wingdi.h, winbase.h)
    /// </summary>
    internal class AlphaBlend : MetaRecordBase
    {
        /// <summary>
        /// Built from the six transform values read from the record.
        /// </summary>
        private Matrix xform;
        private Color backColor;
        private RectL rclBounds;
        private int xDest;
        private int yDest;
        private int cxDest;
        private int cyDest;

        //BlendOp,BlendFlags,BlendSourceConstantAlpha,AlphaFormat
        private byte blendOp;
        private byte blendFlags;
        private byte sourceConstAlpha;
        private byte alphaFormat;
        private const byte AC_SRC_OVER = 0X0; //0 = Select opaque pixels from the source bitmap and substitute them for the object's pixels
        private const byte AC_SRC_ALPHA = 0X1; //1 = Select opaque and translucent pixels from the source bitmap and substitute them for the object's pixels    

        private int xSrc;
        private int ySrc;
        //Matrix's six parameters
        private float eM11;
        private float eM12;
        private float eM21;
        private float eM22;
        private float eDx;
        private float eDy;

        private int crBkColorSrc;
        private DibColorTableType iUsageSrc;
        private int offBmiSrc;
        private int cbBmiSrc;
        private int offBitsSrc;
        private int cbBitsSrc;
        private int cxSrc;
        private int cySrc;

        private Bitmap image;

        /// <summary>
        /// Throws for any record type other than AlphaBlend.
        /// </summary>
        public AlphaBlend(BinaryReader reader, EmfRecordType recordType, int recordSize)
            : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.AlphaBlend)
                throw new ArgumentOutOfRangeException("recordType");

            rclBounds = RectL.Read(reader);
            xDest = reader.ReadInt32();
            yDest = reader.ReadInt32();
            cxDest = reader.ReadInt32();
            cyDest = reader.ReadInt32();

            blendOp = reader.ReadByte();
            blendFlags = reader.ReadByte();
            sourceConstAlpha = reader.ReadByte();
            alphaFormat = reader.ReadByte();

            xSrc = reader.ReadInt32();
            ySrc = reader.ReadInt32();
            eM11 = reader.ReadSingle();
            eM12 = reader.ReadSingle();
            eM21 = reader.ReadSingle();
            eM22 = reader.ReadSingle();
            eDx = reader.ReadSingle();
            eDy = reader.ReadSingle();
            xform = new Matrix(eM11, eM12, eM21, eM22, eDx, eDy);

            crBkColorSrc = reader.ReadInt32();
            backColor = ColorTranslator.FromWin32(crBkColorSrc);
            iUsageSrc = (DibColorTableType)reader.ReadInt32();
            offBmiSrc = reader.ReadInt32();
            cbBmiSrc = reader.ReadInt32();
            offBitsSrc = reader.ReadInt32();
            cbBitsSrc = reader.ReadInt32();
            cxSrc = reader.ReadInt32();
            cySrc = reader.ReadInt32();

            // The long casts keep the sum from wrapping: two sizes of 2,000,000,000 add up to
            // 4,000,000,000 instead of a negative int that would pass both checks. When the check
            // fails, no bitmap is built and Render takes the fill path.
            if (cbBmiSrc > 0 && cbBitsSrc > 0
                && (long)cbBmiSrc + cbBitsSrc <= recordSize
                && (long)cbBmiSrc + cbBitsSrc <= reader.BaseStream.Length - reader.BaseStream.Position)
            {
                var dibHeader = new byte[cbBmiSrc];
                reader.Read(dibHeader, 0, dibHeader.Length);
                var dibPixel = new byte[cbBitsSrc];
                reader.Read(dibPixel, 0, dibPixel.Length);

                // bfSize counts the file header, the DIB header and the pixels together.
                var dibStream = new MemoryStream(BitmapFileHeader.SizeOf + cbBmiSrc + cbBitsSrc);
                var fileHeader = new BitmapFileHeader
                {
                    bfSize = BitmapFileHeader.SizeOf + cbBmiSrc + cbBitsSrc, 
                    bfOffBits = BitmapFileHeader.SizeOf + cbBmiSrc - 2
                };
                fileHeader.WriteTo(dibStream);

                dibStream.Write(dibHeader, 0, dibHeader.Length);
                dibStream.Write(dibPixel, 0, dibPixel.Length);

                dibStream.Position = 0;

                // The as cast leaves image null when GDI+ returns something other than a Bitmap,
                // which also sends Render to the fill path.
                image = Image.FromStream(dibStream) as Bitmap;

                // With per-pixel alpha the 32-bit pixels are copied once into an alpha-aware
                // format, so the source alpha is kept.
                if (image != null && alphaFormat == AC_SRC_ALPHA && image.PixelFormat == PixelFormat.Format32bppRgb
                    && dibPixel.Length >= image.Width * image.Height * 4)
                {
                    var decoded = image;
                    // Offset 8 of a BITMAPINFOHEADER holds its height, and a negative height marks
                    // top-down rows, so the header needs at least 12 bytes here. The decoded
                    // bitmap is disposed once its replacement exists.
                    image = ToArgb(decoded, dibPixel, BitConverter.ToInt32(dibHeader, 8) < 0);
                    decoded.Dispose();
                }
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}", base.ToString());
        }

        public override void Render(IRenderDevice renderDevice)
        {
            // Both rectangles come straight from the record, so the device maps the source area
            // onto the destination area.
            if (image != null && cbBitsSrc > 0 && cbBmiSrc > 0)
            {
                var dstRect = new Rectangle(xDest, yDest, cxDest, cyDest);
                var srcRect = new Rectangle(xSrc, ySrc, cxSrc, cySrc);

                // Per-pixel alpha, when present, was taken into the bitmap when the record was read.
                renderDevice.DrawImage(image, dstRect, srcRect);
            }
            else
            {
                //fill the rectangle area (xDest,yDest,cxDest,cyDest) with a black or white brush
                var oldBrush = renderDevice.Brush;
                // Only these two exact combinations of blendOp, constant alpha and alpha format
                // paint anything; every other combination draws nothing. The previous brush is
                // restored afterwards, so later records keep it.
                if (blendOp == 66 && sourceConstAlpha == 0 && alphaFormat == 0)
                {
                    renderDevice.Brush = Brushes.Black;
                    renderDevice.Rectangle(xDest, yDest, cxDest, cyDest);
                }
                else if (blendOp == 98 && sourceConstAlpha == 255 && alphaFormat == 0)
                {
                    renderDevice.Brush = Brushes.White;
                    renderDevice.Rectangle(xDest, yDest, cxDest, cyDest);
                }
                renderDevice.Brush = oldBrush;
            }
        }

        /// <summary>
        /// The rows come from the raw DIB pixels, bottom-up unless the header height is negative,
        /// because a decoder may drop the alpha byte of a 32-bit DIB.
        /// </summary>
        private static Bitmap ToArgb(Bitmap source, byte[] pixels, bool topDown)
        {
            var rect = new Rectangle(0, 0, source.Width, source.Height);
            // Rows go into a premultiplied 32-bit view; for a bottom-up DIB of height 3, view row
            // 0 takes source row 2. Source rows are packed at width * 4 bytes, while the
            // destination steps by Stride.
            using (var view = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppPArgb))
            {
                var data = view.LockBits(rect, ImageLockMode.WriteOnly, view.PixelFormat);
                for (int y = 0; y < rect.Height; y++)
                    Marshal.Copy(pixels, (topDown ? y : rect.Height - 1 - y) * rect.Width * 4, data.Scan0 + y * data.Stride, rect.Width * 4);
                view.UnlockBits(data);
                // The clone converts to non-premultiplied ARGB and outlives the view, which the
                // using block disposes.
                return view.Clone(rect, PixelFormat.Format32bppArgb);
            }
        }

        /// <summary>
        /// Frees the decoded bitmap; the finalizer passes false, which releases nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (image != null)
                    image.Dispose();
            }
        }

        ~AlphaBlend()
        {
            Dispose(false);
        }
    }
}
