/*
 * Reads a StretchDIBits metafile record from a binary reader and draws it on a RenderDevice. The
 * constructor reads the fixed fields in record order. If the bitmap info and pixel bits both have
 * positive sizes that fit within the record and the rest of the stream, it puts a bitmap file
 * header in front of them and loads the result as an Image. Render draws that image, cropping it
 * in proportion when the record's bounds are larger than the device frame. Without an image, it
 * fills the destination black or white for those two raster operations. The record owns the image
 * until Dispose releases it.
 */
using System;
using System.Drawing;
using System.IO;
using DataDynamics.GDI;
using DataDynamics.GDI.Metafiles.Records;

namespace GrapeCity.QuaveRen.Export.Pdf.Win.Internal
{
    internal class StretchDibRecord : EmfRecord, IDisposable
    {
        private RectL rclBounds;
        private int xDest;
        private int yDest;
        private int xSrc;
        private int ySrc;
        private int cxSrc;
        private int cySrc;
        private int offBmiSrc;
        private int cbBmiSrc;
        private int offBitsSrc;
        private int cbBitsSrc;
        private DibColorTableType iUsageSrc;
        private GdiRasterOperation dwRop;
        private int cxDest;
        private int cyDest;
        private Image image;

        /// <summary>
        /// Initializes an instance of the <see cref="StretchDibRecord"/> class.
        /// </summary>
        public StretchDibRecord(BinaryReader reader, EmfRecordType recordType, int recordSize) : base( recordType, recordSize, reader.BaseStream.Position )
        {
            // The type is checked before any field is read, so a mismatched record throws without
            // consuming bytes from the reader.
            if( recordType != EmfRecordType.StretchDIBits )
                throw new ArgumentOutOfRangeException( "recordType" );

            // The fields are read strictly in layout order, so reordering any of these reads would
            // shift every later value.
            rclBounds = RectL.Read( reader );
            xDest = reader.ReadInt32();
            yDest = reader.ReadInt32();
            xSrc = reader.ReadInt32();
            ySrc = reader.ReadInt32();
            cxSrc = reader.ReadInt32();
            cySrc = reader.ReadInt32();
            offBmiSrc = reader.ReadInt32();
            cbBmiSrc = reader.ReadInt32();
            offBitsSrc = reader.ReadInt32();
            cbBitsSrc = reader.ReadInt32();
            iUsageSrc = (DibColorTableType)reader.ReadInt32();
            dwRop = (GdiRasterOperation)reader.ReadInt32();
            cxDest = reader.ReadInt32();
            cyDest = reader.ReadInt32();

            // The sum is computed as a long so two large sizes cannot wrap negative and pass the
            // checks; for example, 2,000,000,000 plus 2,000,000,000 stays 4,000,000,000. If the
            // check fails, image stays null and Render takes its fallback branch.
            long dibSize = (long)cbBmiSrc + cbBitsSrc;
            if( cbBmiSrc > 0 && cbBitsSrc > 0
                && dibSize <= recordSize
                && dibSize <= reader.BaseStream.Length - reader.BaseStream.Position )
            {
                // The bitmap info and the bits are read back to back from the current position,
                // right after the fixed fields.
                byte[] bBmiSrc = new byte[cbBmiSrc];
                reader.Read( bBmiSrc, 0, bBmiSrc.Length );
                byte[] bBitsSrc = new byte[cbBitsSrc];
                reader.Read( bBitsSrc, 0, bBitsSrc.Length );

                // The capacity equals the size of the assembled bitmap file: header, then info,
                // then bits.
                var memoryStream = new MemoryStream( BitmapFileHeader.SizeOf + cbBmiSrc + cbBitsSrc );
                new BitmapFileHeader
                {
                    bfSize = BitmapFileHeader.SizeOf + cbBmiSrc + cbBitsSrc,
                    bfOffBits = BitmapFileHeader.SizeOf + cbBmiSrc - 2 // -2 correction of the padding that we add with BITMAPFILEHEADER.Size below
                }.WriteTo( memoryStream );
                memoryStream.Write( bBmiSrc, 0, bBmiSrc.Length );
                memoryStream.Write( bBitsSrc, 0, bBitsSrc.Length );
                // The stream is rewound so that Image.FromStream starts decoding at the file
                // header; the stream is not closed because the image may still read from it.
                memoryStream.Position = 0;

                this.image = Image.FromStream( memoryStream );
            }
        }

        /// <summary>
        /// Overridden.
        /// Renders the record.
        /// </summary>
        public override void Render(RenderDevice renderDevice)
        {
            // The size checks repeat the constructor's condition, so an image is drawn only when
            // both parts were present.
            if (this.image != null && this.cbBitsSrc > 0 && this.cbBmiSrc > 0)
            {
                Rectangle destRect = new Rectangle(this.xDest, this.yDest, this.cxDest, this.cyDest);
                Rectangle srcRect = new Rectangle(this.xSrc, this.ySrc, this.cxSrc, this.cySrc);

                Image imageForDrawing = image;
                float destWidth = renderDevice.Frame.Width;
                float destHeight = renderDevice.Frame.Height;

                // The record's bounds stand for the size the picture would cover, and they are
                // compared with the frame it must fit in.
                float srcWidth = this.rclBounds.ToRectangle().Width;
                float srcHeight = this.rclBounds.ToRectangle().Height;

                bool needClip = false;
                float clipWidth = 1f;
                float clipHeight = 1f;
                // the metafile may hold an image larger than the frame behind the clip region
                if (destWidth < srcWidth)
                {
                    needClip = true;
                    // For a frame 400 wide and bounds 800 wide, clipWidth is 0.5. A cxDest of 1000
                    // then becomes 500, and a cxSrc of 600 becomes 300.
                    clipWidth = destWidth / srcWidth;
                }

                if (destHeight < srcHeight)
                {
                    needClip = true;
                    clipHeight = destHeight / srcHeight;
                }

                if (needClip)
                {
                    // The int casts truncate, so the scaled sizes round down.
                    destRect.Width = (int)(this.cxDest * clipWidth);
                    destRect.Height = (int)(this.cyDest * clipHeight);
                    srcRect.Width = (int)(this.cxSrc * clipWidth);
                    srcRect.Height = (int)(this.cySrc * clipHeight);

                    // The visible part of the source is copied 1:1 into a new bitmap of the scaled
                    // source size, so only that part is passed to the device.
                    imageForDrawing = new Bitmap(srcRect.Width, srcRect.Height);
                    using (var g = Graphics.FromImage(imageForDrawing))
                    {
                        g.DrawImage(this.image, new Rectangle(0, 0, srcRect.Width, srcRect.Height), srcRect, GraphicsUnit.Pixel);
                    }
                    // The copy begins at the source region's corner, so the source rectangle now
                    // starts at the new bitmap's origin.
                    srcRect.X = 0;
                    srcRect.Y = 0;
                }

                renderDevice.DrawImage(imageForDrawing, destRect, srcRect);
            }
            else
            {
                // The device brush is saved and restored so the fill does not change the brush
                // used by later records; any other raster operation draws nothing.
                Brush currentBrush = renderDevice.Brush;
                if (this.dwRop == GdiRasterOperation.Blackness)
                {
                    renderDevice.Brush = Brushes.Black;
                    renderDevice.Rectangle(this.xDest, this.yDest,
                        this.cxDest, this.cyDest);
                }
                else if (this.dwRop == GdiRasterOperation.Whiteness)
                {
                    renderDevice.Brush = Brushes.White;
                    renderDevice.Rectangle(this.xDest, this.yDest,
                        this.cxDest, this.cyDest);
                }

                renderDevice.Brush = currentBrush;
            }
        }

        /// <summary>
        /// Implements <see cref="IDisposable"/>.
        /// </summary>
        public void Dispose()
        {
            // Managed resources are released here. The finalizer passes false, which leaves the
            // image untouched.
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implements <see cref="IDisposable"/>.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (disposing)
            {
                if (this.image != null)
                {
                    this.image.Dispose();
                }
            }
        }

        ~StretchDibRecord()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
    }
}
