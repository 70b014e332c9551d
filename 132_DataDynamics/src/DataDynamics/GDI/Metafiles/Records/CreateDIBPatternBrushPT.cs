/*
 * Reads a DIB pattern-brush record, extracts its BITMAPINFO and pixel bytes in whichever order
 * they sit in the record, and wraps them in an in-memory BMP file so GDI+ can decode a Bitmap.
 * Render then stores a brush built from that bitmap in the device's handle table at ihBrush. If
 * either size is zero, no bitmap is built and the stored brush is null.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DataDynamics.GDI.Metafiles.Records
{
    /*
typedef struct tagEMRCREATEDIBPATTERNBRUSHPT
{
        EMR   emr;
        DWORD   ihBrush;          // brush handle index
        DWORD   iUsage;           // DIB color table usage:
                                  // DIB_PAL_COLORS or DIB_RGB_COLORS
        DWORD   offBmi;           // offset to the BITMAPINFO structure
        DWORD   cbBmi;            // size of the BITMAPINFO structure
        DWORD   offBits;          // offset to the bitmap bits
        DWORD   cbBits;           // size of the bitmap bits
} EMRCREATEDIBPATTERNBRUSHPT, *PEMRCREATEDIBPATTERNBRUSHPT;
*/
    internal class CreateDIBPatternBrushPT : MetaRecordBase, IDisposable
    {

        public int ihBrush;
        public int iUsage;
        public int offBmi;
        public int cbBmi;
        public int offBits;
        public int cbBits;
        public Bitmap bitmap;

        public CreateDIBPatternBrushPT(BinaryReader reader, EmfRecordType recordType, int recordSize)
            : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.CreateDIBPatternBrushPT)
            {
                throw new ArgumentException("invalid recordType");
            }

            this.ihBrush = reader.ReadInt32();
            this.iUsage = reader.ReadInt32();
            this.offBmi = reader.ReadInt32();
            this.cbBmi = reader.ReadInt32();
            this.offBits = reader.ReadInt32();
            this.cbBits = reader.ReadInt32();

            // Without both parts present, bitmap stays null and CreateBrush later returns null.
            if (cbBmi > 0 && cbBits > 0)
            {
                // Sums are widened to long so that, for example, offBmi = int.MaxValue plus cbBmi
                // = 10 cannot wrap to a negative value and pass the check.
                if (offBmi < 0 || offBits < 0
                    || cbBmi > recordSize || cbBits > recordSize
                    || (long)offBmi + cbBmi > recordSize
                    || (long)offBits + cbBits > recordSize)
                {
                    throw new ArgumentException("Bitmap offsets or sizes exceed the record size", "recordSize");
                }

                int skip;
                byte[] bitmapInfo;
                byte[] pixelData;

                if (offBmi < offBits)
                {
                    // Offsets count from the record start, and the reader sits 32 bytes in (the
                    // EMR header plus the six DWORD fields). With offBmi 50 it skips 18 bytes;
                    // with offBmi 50, cbBmi 40 and offBits 100 it then skips 10 more.
                    skip = offBmi - (32/* offset to the end of the header*/);
                    if (skip > 0) reader.ReadBytes(skip);

                    bitmapInfo = new byte[cbBmi];
                    reader.Read(bitmapInfo, 0, bitmapInfo.Length);

                    skip = offBits - (offBmi + cbBmi);
                    if (skip > 0) reader.ReadBytes(skip);

                    pixelData = new byte[cbBits];
                    reader.Read(pixelData, 0, pixelData.Length);
                }
                else
                {
                    // Same layout handling when the pixel bits come before the BITMAPINFO.
                    skip = offBits - (32/* offset to the end of the header*/);
                    if (skip > 0) reader.ReadBytes(skip);

                    pixelData = new byte[cbBits];
                    reader.Read(pixelData, 0, pixelData.Length);

                    skip = offBmi - (offBits + cbBits);
                    if (skip > 0) reader.ReadBytes(skip);

                    bitmapInfo = new byte[cbBmi];
                    reader.Read(bitmapInfo, 0, bitmapInfo.Length);
                }

                // The stream is left open, because Image.FromStream needs its stream to stay open
                // for the image's lifetime.
                MemoryStream ms = new MemoryStream(BitmapFileHeader.SizeOf + cbBmi + cbBits);
                BitmapFileHeader bfh = new BitmapFileHeader();
                bfh.bfSize = BitmapFileHeader.SizeOf + cbBmi + cbBits;
                bfh.bfOffBits = BitmapFileHeader.SizeOf + cbBmi - 2;
                bfh.WriteTo(ms);
                ms.Write(bitmapInfo, 0, bitmapInfo.Length);
                ms.Write(pixelData, 0, pixelData.Length);
                ms.Position = 0;
                this.bitmap = (Bitmap)Image.FromStream(ms);
            }
        }

        private Brush CreateBrush()
        {
            if (this.bitmap == null) return null;

            // A one-bit bitmap whose two palette entries are the same color draws as that color
            // everywhere, so a SolidBrush replaces the texture.
            if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                ColorPalette pal = bitmap.Palette;
                if (pal != null)
                {
                    if (pal.Entries.Length == 2 && (pal.Entries[0] == pal.Entries[1]))
                    {
                        return new SolidBrush(pal.Entries[0]);
                    }
                }
            }

            // The texture gets its own clone, so the brush does not share the record's bitmap.
            return new TextureBrush((Bitmap)this.bitmap.Clone());
        }

        public override void Render(IRenderDevice device)
        {
            device.HandleTable[this.ihBrush] = CreateBrush();
        }

        #region IDispose

        public void Dispose()
        {
        }

        /// <summary>
        /// Releases the bitmap only on the disposing path; the finalizer passes false, so it
        /// releases nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.bitmap != null) this.bitmap.Dispose();
            }
        }

        ~CreateDIBPatternBrushPT()
        {
            this.Dispose(false);
        }

        #endregion
    }

}
