/*
 * Decides whether two images hold the same pixels. Cheap checks come first: null, identity, type,
 * raw format, size and resolution. Only then are both bitmaps locked in one shared 32-bit
 * premultiplied layout, copied into pooled byte buffers and compared byte by byte. The buffer pool
 * belongs to the instance, is held under a lock while buffers are in use, and is emptied by
 * Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.ServiceModel.Channels;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Implements <see cref="IImageComparisonService"/>.
    /// </summary>
    internal sealed class ImageComparisonService : IImageComparisonService, IDisposable
    {
        /// <summary>
        /// The first argument caps the total bytes the pool may keep, and the second caps the size
        /// of one pooled buffer.
        /// </summary>
        private readonly BufferManager _buffers = BufferManager.CreateBufferManager(1073741823, 536870911);

        /// <inheritdoc />
        public void Dispose()
        {
            // Releases the buffers the pool is holding.
            _buffers.Clear();
        }

        /// <inheritdoc />
        public bool ImageEquals(Image? image1, Image? image2)
        {
            if (image1 == null)
                return image2 == null;
            if (image2 == null)
                return false;
            if (ReferenceEquals(image1, image2))
                return true;
            // Only Bitmap instances can be locked for pixel access, so other Image types compare
            // unequal unless they are the same object.
            if (!(image1 is Bitmap) || !(image2 is Bitmap))
                return false;
            if (image1.RawFormat.Guid != image2.RawFormat.Guid ||
                image1.Width != image2.Width ||
                image1.Height != image2.Height ||
                image1.VerticalResolution != image2.VerticalResolution ||
                image1.HorizontalResolution != image2.HorizontalResolution)
                return false;
            
            Bitmap bmp1 = (Bitmap)image1, bmp2 = (Bitmap)image2;
            BitmapData? data1 = null;
            BitmapData? data2 = null;
            try
            {
                // Requesting Format32bppPArgb converts both images to one layout, so bitmaps
                // stored in different pixel formats can still match. With premultiplied alpha,
                // fully transparent pixels become zero in every channel and compare equal whatever
                // their color.
                data1 = bmp1.LockBits(new Rectangle(Point.Empty, bmp1.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
                data2 = bmp2.LockBits(new Rectangle(Point.Empty, bmp2.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
                // Both images have passed the size check and share one pixel format, so one byte
                // count serves both; for example, width 100 gives stride 400, and at height 50
                // that is 20000 bytes.
                var length = Math.Abs(data1.Stride) * bmp1.Height;
                // The lock keeps other callers off the shared pool for the whole copy and compare.
                lock (_buffers)
                {
                    // TakeBuffer may return an array longer than requested, so only the first
                    // length bytes are filled and compared.
                    var buf1 = _buffers.TakeBuffer(length);
                    var buf2 = _buffers.TakeBuffer(length);
                    try
                    {
                        Marshal.Copy(data1.Scan0, buf1, 0, length);
                        Marshal.Copy(data2.Scan0, buf2, 0, length);
                        for (int i = 0; i < length; ++i)
                        {
                            if (buf1[i] != buf2[i])
                                return false;
                        }
                    }
                    finally
                    {
                        // Buffers go back to the pool even when the loop returns false early.
                        _buffers.ReturnBuffer(buf1);
                        _buffers.ReturnBuffer(buf2);
                    }
                }
            }
            finally
            {
                // The null checks matter when the second LockBits throws: the first bitmap still
                // gets unlocked.
                if (data1 != null)
                    bmp1.UnlockBits(data1);
                if (data2 != null)
                    bmp2.UnlockBits(data2);
            }
            return true;
        }
    }
}
