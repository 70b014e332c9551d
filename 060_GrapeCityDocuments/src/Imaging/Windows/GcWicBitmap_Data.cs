using GrapeCity.Documents.Imaging.Windows.Localization;
using System;
using System.Drawing;
using GrapeCity.Documents.DX.WIC;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.Devices;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Imaging.Windows
{
  public partial class GcWicBitmap
  {
    /// <summary>
    /// Creates a <see cref="GcBitmap"/> containing a copy of the image.
    /// </summary>
    /// <param name="updatePixelFormat">
    /// If true, the result is converted to non-premultiplied alpha (or to opaque alpha for images without alpha).
    /// </param>
    public GcBitmap ToGcBitmap(bool updatePixelFormat = false)
    {
      // Same rule as saving: an image must be present and no graphics object may be open.
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);

      bool opaque;
      // Only the two 32bpp BGR layouts map onto GcBitmap's 4 bytes per pixel. Other formats must
      // be converted first, for example with Transform.
      if (_pixelFormat == WicPixelFormat.Format32bppPBGRA)
      {
        opaque = false;
      }
      else if (_pixelFormat == WicPixelFormat.Format32bppBGR)
      {
        opaque = true;
      }
      else
        throw new Exception(Strings.WrongExportPixelFormat);

      int h = _pixelHeight;
      var result = new GcBitmap(_pixelWidth, h, opaque, _dpiX, _dpiY, false);
      IntPtr pDst = result.RawData;
      // GcBitmap rows are packed, so each row is width × 4 bytes (400 for 100 pixels). WIC rows
      // advance by the lock's stride, which may include padding.
      int bytesPerRow = _pixelWidth << 2;

      using (BitmapLock bmpLock = _wicBitmap.Lock(IntPtr.Zero, BitmapLockFlags.Read))
      {
        IntPtr pSrc = bmpLock.GetDataPointer();
        int srcStride = bmpLock.GetStride();
        for (int y = 0; y < h; y++)
        {
          DXUtil.CopyMemory(pDst, pSrc, bytesPerRow);
          pSrc += srcStride;
          pDst += bytesPerRow;
        }
      }
      // The copy inherits this instance's license.
      result.LicenseState = _licAsm;

      // Premultiplied data is turned into straight alpha. 32bpp BGR leaves the fourth byte
      // unspecified, so it is set to 255. Without conversion only the Premultiplied flag is set,
      // and an opaque copy keeps whatever fourth byte WIC stored.
      if (updatePixelFormat)
      {
        if (!opaque)
          result.ConvertFromPremultipliedAlpha();
        else
          result.SetAlphaTo255(null);
      }
      else if (!opaque)
        result.Premultiplied = true;
      return result;
    }

    /// <summary>
    /// Creates a <see cref="GcBitmap"/> containing a copy of the specified fragment of the image.
    /// </summary>
    public GcBitmap ToGcBitmap(Rectangle srcRect, bool updatePixelFormat = false)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      // Unlike ExportFragment, an empty rectangle is an error here.
      if (srcRect.Width <= 0 || srcRect.Height <= 0)
        throw new Exception(Strings.ZeroImageSize);
      // Right and Bottom are exclusive (X + Width), so a 10-wide rectangle at X 90 fits a
      // 100-pixel image exactly.
      if (srcRect.X < 0 || srcRect.Y < 0 || srcRect.Right > _pixelWidth || srcRect.Bottom > _pixelHeight)
        throw new ArgumentException(Strings.IncorrectSourceRect, nameof(srcRect));

      bool opaque;
      if (_pixelFormat == WicPixelFormat.Format32bppPBGRA)
      {
        opaque = false;
      }
      else if (_pixelFormat == WicPixelFormat.Format32bppBGR)
      {
        opaque = true;
      }
      else
        throw new Exception(Strings.WrongExportPixelFormat);

      int h = srcRect.Height;
      var result = new GcBitmap(srcRect.Width, h, opaque, _dpiX, _dpiY, false);
      IntPtr pDst = result.RawData;
      int bytesPerRow = srcRect.Width << 2;

      unsafe
      {
        IntRectangle gcRect = new IntRectangle(srcRect);
        // Locking just the rectangle makes the data pointer start at its top-left pixel, while the
        // stride remains that of a full image row.
        using (BitmapLock bmpLock = _wicBitmap.Lock(new IntPtr(&gcRect), BitmapLockFlags.Read))
        {
          IntPtr pSrc = bmpLock.GetDataPointer();
          int srcStride = bmpLock.GetStride();
          for (int y = 0; y < h; y++)
          {
            DXUtil.CopyMemory(pDst, pSrc, bytesPerRow);
            pSrc += srcStride;
            pDst += bytesPerRow;
          }
        }
      }
      result.LicenseState = _licAsm;

      if (updatePixelFormat)
      {
        if (!opaque)
          result.ConvertFromPremultipliedAlpha();
        else
          result.SetAlphaTo255(null);
      }
      else if (!opaque)
        result.Premultiplied = true;
      return result;
    }

    /// <summary>
    /// Copies the image into an existing <see cref="GcBitmap"/>, recreating its image with the size of this image.
    /// </summary>
    public void ToGcBitmap(GcBitmap bmp, bool updatePixelFormat = false)
    {
      if (bmp == null)
        throw new ArgumentNullException(nameof(bmp));
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);

      bool opaque;
      if (_pixelFormat == WicPixelFormat.Format32bppPBGRA)
      {
        opaque = false;
      }
      else if (_pixelFormat == WicPixelFormat.Format32bppBGR)
      {
        opaque = true;
      }
      else
        throw new Exception(Strings.WrongExportPixelFormat);

      int h = _pixelHeight;
      // The target's previous image is replaced with one of this image's size, opacity and
      // resolution. Its license data is left as it was.
      bmp.CreateImage(_pixelWidth, h, opaque, _dpiX, _dpiY);
      IntPtr pDst = bmp.RawData;
      int bytesPerRow = _pixelWidth << 2;

      using (BitmapLock bmpLock = _wicBitmap.Lock(IntPtr.Zero, BitmapLockFlags.Read))
      {
        IntPtr pSrc = bmpLock.GetDataPointer();
        int srcStride = bmpLock.GetStride();
        for (int y = 0; y < h; y++)
        {
          DXUtil.CopyMemory(pDst, pSrc, bytesPerRow);
          pSrc += srcStride;
          pDst += bytesPerRow;
        }
      }

      if (updatePixelFormat)
      {
        if (!opaque)
          bmp.ConvertFromPremultipliedAlpha();
        else
          bmp.SetAlphaTo255(null);
      }
      else if (!opaque)
        bmp.Premultiplied = true;
    }

    /// <summary>
    /// Copies a fragment of the image to the specified position of a <see cref="GcBitmap"/>.
    /// </summary>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public void ExportFragment(GcBitmap dstBitmap, int xDst, int yDst, Rectangle srcRect)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      if (dstBitmap == null)
        throw new ArgumentNullException(nameof(dstBitmap));
      if (!dstBitmap.HasImage)
        throw new Exception(Strings.DestImageRequired);
      // An empty source rectangle copies nothing and is not an error. A non-empty rectangle must
      // still lie inside this image.
      if (srcRect.Width <= 0 || srcRect.Height <= 0)
        return;
      if (srcRect.X < 0 || srcRect.Y < 0 || srcRect.Right > _pixelWidth || srcRect.Bottom > _pixelHeight)
        throw new ArgumentException(Strings.IncorrectSourceRect, nameof(srcRect));

      bool opaque;
      if (_pixelFormat == WicPixelFormat.Format32bppPBGRA)
      {
        opaque = false;
      }
      else if (_pixelFormat == WicPixelFormat.Format32bppBGR)
      {
        opaque = true;
      }
      else
        throw new Exception(Strings.WrongExportPixelFormat);

      // A negative destination position clips the source instead of failing: xDst -3 with width 10
      // becomes X + 3, width 7, xDst 0.
      if (xDst < 0)
      {
        srcRect.Width += xDst;
        srcRect.X -= xDst;
        xDst = 0;
      }
      if (yDst < 0)
      {
        srcRect.Height += yDst;
        srcRect.Y -= yDst;
        yDst = 0;
      }

      // The source is clipped again to the destination's right and bottom edges. For a
      // 100-pixel-wide target and xDst 95, a 10-wide source shrinks to 5. w is reused for the
      // height check.
      int w = dstBitmap.PixelWidth - xDst;
      if (w < srcRect.Width)
        srcRect.Width = w;
      w = dstBitmap.PixelHeight - yDst;
      if (w < srcRect.Height)
        srcRect.Height = w;

      // Clipping can leave nothing to copy, for example when xDst lies beyond the destination
      // width.
      if (srcRect.Width > 0 && srcRect.Height > 0)
      {
        // GcBitmap rows are packed, so its stride is its pixel width, turned into bytes below.
        int dstStride = dstBitmap.PixelWidth;
        int dataBytesPerRow = srcRect.Width << 2;
        var pDst = dstBitmap.RawData;
        // This is the byte offset of the first destination pixel: width 100, x 5, y 2 gives (200 +
        // 5) × 4 = 820.
        pDst += (dstStride * yDst + xDst) << 2;
        dstStride <<= 2;

        unsafe
        {
          IntRectangle srcGcRect = new IntRectangle(srcRect);
          // The lock uses the clipped rectangle, so no row is read beyond what the destination can
          // take.
          using (BitmapLock bmpLock = _wicBitmap.Lock(new IntPtr(&srcGcRect), BitmapLockFlags.Read))
          {
            IntPtr pSrc = bmpLock.GetDataPointer();
            int srcStride = bmpLock.GetStride();

            for (int y = 0; y < srcRect.Height; y++)
            {
              DXUtil.CopyMemory(pDst, pSrc, dataBytesPerRow);
              pSrc += srcStride;
              pDst += dstStride;
            }
          }
        }

        Rectangle rc = new Rectangle(xDst, yDst, srcRect.Width, srcRect.Height);
        // Alpha fix-up covers only the copied region. A straight or opaque destination receives
        // straight alpha or alpha 255. A premultiplied destination needs work only for a BGR
        // source, whose alpha is set to 255 and then premultiplied.
        if (dstBitmap.Opaque || !dstBitmap.Premultiplied)
        {
          if (!opaque)
            dstBitmap.ConvertFromPremultipliedAlpha(rc);
          else
            dstBitmap.SetAlphaTo255(rc);
        }
        else
        {
          if (opaque)
          {
            dstBitmap.SetAlphaTo255(rc);
            dstBitmap.ConvertToPremultipliedAlpha(rc);
          }
        }
      }
    }

    /// <summary>
    /// Gets the bytes of the native WIC image without any conversion.
    /// </summary>
    /// <returns>
    /// The bytes of the native WIC image without any conversion.
    /// </returns>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public byte[] ToByteArray()
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      // This is the packed row size, rounded up to whole bytes: 10 pixels at 1 bpp gives (10 + 7)
      // >> 3 = 2 bytes, and 100 pixels at 24 bpp gives 300. For the Unknown format the table
      // yields 0 bits and the result is empty.
      int stride = (_pixelWidth * BitsPerPixelDic[(int)_pixelFormat] + 7) >> 3;

      byte[] result = new byte[stride * _pixelHeight];
      using (BitmapLock bmpLock = _wicBitmap.Lock(IntPtr.Zero, BitmapLockFlags.Read))
      {
        IntPtr pSrc = bmpLock.GetDataPointer();
        int wicStride = bmpLock.GetStride();
        unsafe
        {
          fixed (byte* b = result)
          {
            IntPtr pDst = new IntPtr(b);
            for (int y = 0; y < _pixelHeight; y++)
            {
              DXUtil.CopyMemory(pDst, pSrc, stride);
              pSrc += wicStride;
              pDst += stride;
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Gets the bytes of the native WIC image without any conversion.
    /// </summary>
    /// <returns>
    /// The bytes of the native WIC image without any conversion.
    /// </returns>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public byte[] ToByteArray(out int stride)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);

      byte[] result = null;
      using (BitmapLock bmpLock = _wicBitmap.Lock(IntPtr.Zero, BitmapLockFlags.Read))
      {
        IntPtr pSrc = bmpLock.GetDataPointer();
        // This overload keeps WIC's own stride, padding included, and copies the whole buffer in
        // one call. The caller receives that stride to walk the rows.
        stride = bmpLock.GetStride();
        int byteCount = stride * _pixelHeight;
        result = new byte[byteCount];
        unsafe
        {
          fixed (byte* b = result)
          {
            DXUtil.CopyMemory(new IntPtr(b), pSrc, byteCount);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Gets the bytes of the native WIC image without any conversion.
    /// </summary>
    /// <returns>
    /// The bytes of the native WIC image without any conversion.
    /// </returns>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public byte[] ToByteArray(Rectangle srcRect)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      // An empty rectangle yields null, not an empty array.
      if (srcRect.Width <= 0 || srcRect.Height <= 0)
        return null;
      if (srcRect.X < 0 || srcRect.Y < 0 || srcRect.Right > _pixelWidth || srcRect.Bottom > _pixelHeight)
        throw new ArgumentException(Strings.IncorrectSourceRect, nameof(srcRect));

      int bitsPerPixel = BitsPerPixelDic[(int)_pixelFormat];
      // The rectangle must start on a byte boundary. At 4 bpp X must be even, since X 3 would
      // start at bit 12.
      if (((srcRect.X * bitsPerPixel) & 7) != 0)
        throw new ArgumentException(Strings.WrongExportXOffset, nameof(srcRect));

      int dataBytesPerRow = (srcRect.Width * bitsPerPixel + 7) >> 3;
      byte[] result = new byte[dataBytesPerRow * srcRect.Height];

      unsafe
      {
        IntRectangle gcRect = new IntRectangle(srcRect);

        using (BitmapLock bmpLock = _wicBitmap.Lock(new IntPtr(&gcRect), BitmapLockFlags.Read))
        {
          IntPtr pSrc = bmpLock.GetDataPointer();
          int wicStride = bmpLock.GetStride();
          fixed (byte* b = result)
          {
            IntPtr pDst = new IntPtr(b);

            for (int y = 0; y < srcRect.Height; y++)
            {
              DXUtil.CopyMemory(pDst, pSrc, dataBytesPerRow);
              pSrc += wicStride;
              pDst += dataBytesPerRow;
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Exports fragment without any conversion.
    /// </summary>
    /// <returns>
    /// Count of bytes copied.
    /// </returns>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public int ExportFragment(IntPtr dstPtr, Rectangle srcRect)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      if (srcRect.Width <= 0 || srcRect.Height <= 0)
        return 0;
      if (srcRect.X < 0 || srcRect.Y < 0 || srcRect.Right > _pixelWidth || srcRect.Bottom > _pixelHeight)
        throw new ArgumentException(Strings.IncorrectSourceRect, nameof(srcRect));

      int bitsPerPixel = BitsPerPixelDic[(int)_pixelFormat];
      if (((srcRect.X * bitsPerPixel) & 7) != 0)
        throw new ArgumentException(Strings.WrongExportXOffset, nameof(srcRect));

      int dataBytesPerRow = (srcRect.Width * bitsPerPixel + 7) >> 3;
      // Rows are packed, so 10 by 3 pixels at 32 bpp gives 40 × 3 = 120 bytes.
      int count = dataBytesPerRow * srcRect.Height;

      // A zero pointer skips the copy and only returns the byte count, so callers can size the
      // buffer first. A non-zero pointer must have room for that many bytes.
      if (dstPtr != IntPtr.Zero)
      {
        unsafe
        {
          IntRectangle gcRect = new IntRectangle(srcRect);

          using (BitmapLock bmpLock = _wicBitmap.Lock(new IntPtr(&gcRect), BitmapLockFlags.Read))
          {
            IntPtr pSrc = bmpLock.GetDataPointer();
            int wicStride = bmpLock.GetStride();

            for (int y = 0; y < srcRect.Height; y++)
            {
              DXUtil.CopyMemory(dstPtr, pSrc, dataBytesPerRow);
              pSrc += wicStride;
              dstPtr += dataBytesPerRow;
            }
          }
        }
      }

      return count;
    }

    /// <summary>
    /// Copies the image from another native WIC image without any conversion.
    /// </summary>
    /// <param name="sourceWicBitmap">
    /// The source <see cref="GcWicBitmap"/> instance from which to copy the content.
    /// </param>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public void Import(GcWicBitmap sourceWicBitmap)
    {
      if (sourceWicBitmap == null)
        throw new ArgumentNullException(nameof(sourceWicBitmap));
      if (sourceWicBitmap._wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      // Neither image may have an open graphics object, since their pixels are read or replaced
      // directly.
      if (this._gallaNixGraphics != null || sourceWicBitmap._gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());

      int w = sourceWicBitmap._pixelWidth;
      int h = sourceWicBitmap._pixelHeight;
      var pixelFormat = sourceWicBitmap._pixelFormat;
      // The row size comes from the source format. The bitmap kept or created below has that same
      // format, so the raw bytes line up.
      int dataBytesPerRow = (w * BitsPerPixelDic[(int)pixelFormat] + 7) >> 3;

      if (_wicBitmap != null)
      {
        // With matching size and format the pixels are overwritten in place. The existing WIC
        // bitmap and any render target bound to it stay in use.
        if (this._pixelWidth == w && this._pixelFormat == pixelFormat && this._pixelHeight == h)
        {
          using (BitmapLock srcLock = sourceWicBitmap._wicBitmap.Lock(IntPtr.Zero, BitmapLockFlags.Read))
          using (BitmapLock dstLock = _wicBitmap.Lock(IntPtr.Zero, BitmapLockFlags.Write))
          {
            IntPtr pSrc = srcLock.GetDataPointer();
            int srcStride = srcLock.GetStride();
            IntPtr pDst = dstLock.GetDataPointer();
            int dstStride = dstLock.GetStride();

            for (int y = 0; y < h; y++)
            {
              DXUtil.CopyMemory(pDst, pSrc, dataBytesPerRow);
              pSrc += srcStride;
              pDst += dstStride;
            }
          }

          if (_dpiX != sourceWicBitmap._dpiX || _dpiY != sourceWicBitmap._dpiY)
          {
            _dpiX = sourceWicBitmap._dpiX;
            _dpiY = sourceWicBitmap._dpiY;
            _wicBitmap.SetResolution(_dpiX, _dpiY);
          }
          return;
        }
        // Otherwise the current image is dropped before the new one is built. If building fails,
        // the instance has no image.
        DiscardImage();
      }

      // The new bitmap is filled before it is stored in _wicBitmap, so a failure disposes it
      // without touching the instance state.
      GrapeCity.Documents.DX.WIC.Bitmap newBmp = _wicIFactory.CreateBitmap(w, h, PixelFormatToGuid(pixelFormat), BitmapCreateCacheOption.CacheOptionOnLoad);
      try
      {
        newBmp.SetResolution(sourceWicBitmap._dpiX, sourceWicBitmap._dpiY);

        using (BitmapLock srcLock = sourceWicBitmap._wicBitmap.Lock(IntPtr.Zero, BitmapLockFlags.Read))
        using (BitmapLock dstLock = newBmp.Lock(IntPtr.Zero, BitmapLockFlags.Write))
        {
          IntPtr pSrc = srcLock.GetDataPointer();
          int srcStride = srcLock.GetStride();
          IntPtr pDst = dstLock.GetDataPointer();
          int dstStride = dstLock.GetStride();

          for (int y = 0; y < h; y++)
          {
            DXUtil.CopyMemory(pDst, pSrc, dataBytesPerRow);
            pSrc += srcStride;
            pDst += dstStride;
          }
        }
      }
      catch
      {
        newBmp.Dispose();
        throw;
      }
      // ImportImpl reads size, format and resolution back from the new bitmap.
      _wicBitmap = newBmp;
      ImportImpl(newBmp);
    }

    /// <summary>
    /// Copies the image fragment from another native WIC image without any conversion.
    /// </summary>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public void ImportAsFragment(GcWicBitmap sourceWicBitmap, int xDst, int yDst)
    {
      if (sourceWicBitmap == null)
        throw new ArgumentNullException(nameof(sourceWicBitmap));
      if (_wicBitmap == null || sourceWicBitmap._wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null || sourceWicBitmap._gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);

      // This is the destination rectangle in this image, sized by the whole source image.
      var srcRect = new IntRectangle()
      {
        X = xDst,
        Y = yDst,
        Width = sourceWicBitmap.PixelWidth,
        Height = sourceWicBitmap.PixelHeight
      };

      if (srcRect.Width <= 0 || srcRect.Height <= 0)
        return;
      // There is no clipping: the source must fit entirely inside this image.
      if (xDst < 0 || srcRect.Right > _pixelWidth)
        throw new ArgumentException(Strings.IncorrectDestRect, nameof(xDst));
      if (yDst < 0 || srcRect.Bottom > _pixelHeight)
        throw new ArgumentException(Strings.IncorrectDestRect, nameof(yDst));
      // Bytes are copied raw, so both images need the same pixel format.
      if (_pixelFormat != sourceWicBitmap._pixelFormat)
        throw new FormatException(Strings.PixelFormatsDontMatch);

      int bitsPerPixel = BitsPerPixelDic[(int)_pixelFormat];
      // The destination must start on a byte boundary, as in the ExportFragment check.
      if (((xDst * bitsPerPixel) & 7) != 0)
        throw new ArgumentException(Strings.WrongImportXOffset, nameof(xDst));

      using (BitmapLock srcLock = sourceWicBitmap._wicBitmap.Lock(IntPtr.Zero, BitmapLockFlags.Read))
      {
        unsafe
        {
          using (BitmapLock dstLock = _wicBitmap.Lock(new IntPtr(&srcRect), BitmapLockFlags.Write))
          {
            IntPtr pSrc = srcLock.GetDataPointer();
            int srcStride = srcLock.GetStride();
            IntPtr pDst = dstLock.GetDataPointer();
            int dstStride = dstLock.GetStride();

            int dataBytesPerRow = (srcRect.Width * bitsPerPixel + 7) >> 3;

            for (int y = 0; y < srcRect.Height; y++)
            {
              DXUtil.CopyMemory(pDst, pSrc, dataBytesPerRow);
              pSrc += srcStride;
              pDst += dstStride;
            }
          }
        }
      }
    }

    /// <summary>
    /// Copies the image from a <see cref="GcBitmap"/> instance.
    /// </summary>
    /// <param name="sourceBitmap">
    /// The source <see cref="GcBitmap"/> instance from which to copy the content.
    /// </param>
    /// <remarks>
    /// <para>
    /// This method copies the previous rendered image (not include <see cref="Drawing.GcGraphics"/> drawings 
    /// applied on this <see cref="GcWicBitmap"/> after the import operation) of this <see cref="GcWicBitmap"/> instance 
    /// from the source <see cref="GcBitmap"/> instance.
    /// You could use the <see cref="Drawing.GcGraphics"/> object to redrawing with this same <see cref="GcWicBitmap"/> instance 
    /// after calling this method. 
    /// </para>
    /// </remarks>
    public void Import(GcBitmap sourceBitmap)
    {
      if (sourceBitmap == null)
        throw new ArgumentNullException(nameof(sourceBitmap));
      if (!sourceBitmap.HasImage)
        throw new Exception(Strings.SourceImageRequired);
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());

      IntPtr pSrc = sourceBitmap.RawData;
      int w = sourceBitmap.PixelWidth;
      int h = sourceBitmap.PixelHeight;

      WicPixelFormat pixelFormat;
      // An opaque source goes into an existing premultiplied image as PBGRA with alpha forced to
      // 255, which changes the caller's bitmap. In any other case it becomes 32bpp BGR.
      if (sourceBitmap.Opaque)
      {
        if (_pixelFormat != WicPixelFormat.Format32bppPBGRA)
          pixelFormat = WicPixelFormat.Format32bppBGR;
        else
        {
          pixelFormat = WicPixelFormat.Format32bppPBGRA;
          sourceBitmap.SetAlphaTo255(null);
        }
      }
      else
      {
        // Straight alpha is rejected because the WIC image holds premultiplied BGRA.
        if (!sourceBitmap.Premultiplied)
          throw new Exception(Strings.PremultipliedRequired);

        pixelFormat = WicPixelFormat.Format32bppPBGRA;
      }

      int bytesPerRow = w << 2;   //pixelFormat is 32bppPBGRA or 32bppBGR

      if (_wicBitmap != null)
      {
        if (this._pixelWidth == w && this._pixelFormat == pixelFormat && this._pixelHeight == h)
        {
          using (BitmapLock dstLock = _wicBitmap.Lock(IntPtr.Zero, BitmapLockFlags.Write))
          {
            //import
            IntPtr pDst = dstLock.GetDataPointer();
            int dstStride = dstLock.GetStride();
            for (int y = 0; y < h; y++)
            {
              DXUtil.CopyMemory(pDst, pSrc, bytesPerRow);
              // The source is packed at width × 4 bytes per row, while the destination steps by
              // the WIC stride.
              pSrc += bytesPerRow;
              pDst += dstStride;
            }
          }

          if (_dpiX != sourceBitmap.DpiX || _dpiY != sourceBitmap.DpiY)
          {
            _dpiX = sourceBitmap.DpiX;
            _dpiY = sourceBitmap.DpiY;
            _wicBitmap.SetResolution(_dpiX, _dpiY);
          }
          return;
        }
        DiscardImage();
      }

      GrapeCity.Documents.DX.WIC.Bitmap newBmp = _wicIFactory.CreateBitmap(w, h,
        PixelFormatToGuid(pixelFormat), BitmapCreateCacheOption.CacheOptionOnLoad);
      try
      {
        newBmp.SetResolution(sourceBitmap.DpiX, sourceBitmap.DpiY);

        using (BitmapLock dstLock = newBmp.Lock(IntPtr.Zero, BitmapLockFlags.Write))
        {
          //import
          IntPtr pDst = dstLock.GetDataPointer();
          int dstStride = dstLock.GetStride();
          for (int y = 0; y < h; y++)
          {
            DXUtil.CopyMemory(pDst, pSrc, bytesPerRow);
            pSrc += bytesPerRow;
            pDst += dstStride;
          }
        }
      }
      catch
      {
        newBmp.Dispose();
        throw;
      }
      _wicBitmap = newBmp;
      ImportImpl(newBmp);
    }

    /// <summary>
    /// Copies the image fragment from a <see cref="GcBitmap"/> instance.
    /// </summary>
    /// <remarks>
    /// This method copies the image of the source <see cref="GcBitmap"/> instance to the specified position of 
    /// the native WIC image which must be the previously created native WIC image using <see cref="CreateImage(int, int, bool, float, float)"/> 
    /// method. NO rectangle clipping is done. 
    /// </remarks>
    public void ImportAsFragment(GcBitmap sourceBitmap, int xDst, int yDst)
    {
      if (sourceBitmap == null)
        throw new ArgumentNullException(nameof(sourceBitmap));
      if (!sourceBitmap.HasImage)
        throw new Exception(Strings.SourceImageRequired);
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);

      var r = new IntRectangle()
      {
        X = xDst,
        Y = yDst,
        Width = sourceBitmap.PixelWidth,
        Height = sourceBitmap.PixelHeight
      };

      if (r.Width <= 0 || r.Height <= 0)
        return;
      if (xDst < 0 || r.Right > _pixelWidth)
        throw new ArgumentException(Strings.IncorrectDestRect, nameof(xDst));
      if (yDst < 0 || r.Bottom > _pixelHeight)
        throw new ArgumentException(Strings.IncorrectDestRect, nameof(yDst));

      // A premultiplied target accepts premultiplied sources, and opaque sources after their alpha
      // is forced to 255 in place. Straight alpha is rejected. A BGR target ignores alpha, so it
      // refuses only premultiplied sources that carry alpha.
      if (_pixelFormat == WicPixelFormat.Format32bppPBGRA)
      {
        if (sourceBitmap.Opaque)
          sourceBitmap.SetAlphaTo255(null);
        else if (!sourceBitmap.Premultiplied)
          throw new Exception(Strings.PremultipliedRequired);
      }
      else if (_pixelFormat == WicPixelFormat.Format32bppBGR)
      {
        if (!sourceBitmap.Opaque && sourceBitmap.Premultiplied)
          throw new FormatException(Strings.PixelFormatsDontMatch);
      }
      else
        throw new FormatException(Strings.PixelFormatsDontMatch);

      IntPtr pSrc = sourceBitmap.RawData;
      // Source rows are packed at width × 4 bytes.
      int srcStride = sourceBitmap.PixelWidth << 2;   //pixelFormat is 32bppPBGRA or 32bppBGR

      unsafe
      {
        using (BitmapLock bmpLock = _wicBitmap.Lock(new IntPtr(&r), BitmapLockFlags.Write))
        {
          IntPtr pDst = bmpLock.GetDataPointer();
          int dstStride = bmpLock.GetStride();

          for (int y = 0; y < r.Height; y++)
          {
            DXUtil.CopyMemory(pDst, pSrc, srcStride);
            pSrc += srcStride;
            pDst += dstStride;
          }
        }
      }
    }

    /// <summary>
    /// Copies the image from a byte array.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This method copies the previous rendered image (not include <see cref="Drawing.GcGraphics"/> drawings applied 
    /// on this <see cref="GcWicBitmap"/> after the import operation) of this <see cref="GcWicBitmap"/> instance from the specified 
    /// source array of bytes.
    /// You could use the <see cref="Drawing.GcGraphics"/> object to redrawing with this same <see cref="GcWicBitmap"/> instance 
    /// after calling this method.
    /// </para>
    /// </remarks>
    public void Import(byte[] bytes, int width, int height, WicPixelFormat pixelFormat)
    {
      if (bytes == null)
        throw new ArgumentNullException(nameof(bytes));
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());
      // The old image is dropped before validation. A zero size returns with no image, and a wrong
      // array length throws with no image.
      DiscardImage();

      if (width <= 0 || height <= 0)
        return;
      // The array must hold exactly height packed rows: 3 pixels at 24 bpp by 2 rows needs 9 × 2 =
      // 18 bytes. The Unknown format fails here or in PixelFormatToGuid.
      int stride = (width * BitsPerPixelDic[(int)pixelFormat] + 7) >> 3;
      if (bytes.Length != stride * height)
        throw new ArgumentException(Strings.IncorrectSourceArraySize, nameof(bytes));

      var bmp = _wicIFactory.CreateBitmap(width, height, PixelFormatToGuid(pixelFormat), BitmapCreateCacheOption.CacheOptionOnLoad);

      try
      {
        // Raw bytes carry no resolution, so 96 dpi is assumed.
        bmp.SetResolution(96.0, 96.0);

        unsafe
        {
          using (BitmapLock bmpLock = bmp.Lock(IntPtr.Zero, BitmapLockFlags.Write))
          {
            IntPtr pDst = bmpLock.GetDataPointer();
            int dstStride = bmpLock.GetStride();

            fixed (byte* b = bytes)
            {
              IntPtr pSrc = new IntPtr(b);
              for (int y = 0; y < height; y++)
              {
                DXUtil.CopyMemory(pDst, pSrc, stride);
                pSrc += stride;
                pDst += dstStride;
              }
            }
          }
        }
      }
      catch
      {
        bmp.Dispose();
        throw;
      }
      _wicBitmap = bmp;
      ImportImpl(bmp);
    }

    /// <summary>
    /// Copies the image from a byte array which is assumed to be not aligned.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This method copies the previous rendered image (not include <see cref="Drawing.GcGraphics"/> drawings 
    /// applied on this <see cref="GcWicBitmap"/> after the import operation) of this <see cref="GcWicBitmap"/> instance 
    /// from the specified source array of bytes which is assumed to be not aligned.
    /// You could use the <see cref="Drawing.GcGraphics"/> object to redrawing with this same <see cref="GcWicBitmap"/> instance 
    /// after calling this method.
    /// </para>
    /// </remarks>
    public void Import(byte[] bytes, int stride, int width, int height, WicPixelFormat pixelFormat)
    {
      if (bytes == null)
        throw new ArgumentNullException(nameof(bytes));
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());
      DiscardImage();

      if (width <= 0 || height <= 0)
        return;
      // Here stride is the source row pitch and may exceed the packed row. The array must be
      // exactly stride × height bytes.
      if (bytes.Length != (stride * height))
        throw new ArgumentException(Strings.IncorrectSourceArraySize, nameof(bytes));

      // Only the packed part of each source row is copied: 3 pixels at 24 bpp with stride 12
      // copies 9 bytes and skips 3.
      int bytesPerRow = (width * BitsPerPixelDic[(int)pixelFormat] + 7) >> 3;
      var bmp = _wicIFactory.CreateBitmap(width, height, PixelFormatToGuid(pixelFormat), BitmapCreateCacheOption.CacheOptionOnLoad);
      try
      {
        bmp.SetResolution(96.0, 96.0);

        unsafe
        {
          using (BitmapLock bmpLock = bmp.Lock(IntPtr.Zero, BitmapLockFlags.Write))
          {
            IntPtr pDst = bmpLock.GetDataPointer();
            int dstStride = bmpLock.GetStride();

            fixed (byte* b = bytes)
            {
              IntPtr pSrc = new IntPtr(b);
              for (int y = 0; y < height; y++)
              {
                DXUtil.CopyMemory(pDst, pSrc, bytesPerRow);
                pSrc += stride;
                pDst += dstStride;
              }
            }
          }
        }
      }
      catch
      {
        bmp.Dispose();
        throw;
      }
      _wicBitmap = bmp;
      ImportImpl(bmp);
    }

    /// <summary>
    /// Copies the image fragment from a byte array without any conversion.
    /// </summary>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public void ImportAsFragment(byte[] bytes, Rectangle dstRect)
    {
      if (bytes == null)
        throw new ArgumentNullException(nameof(bytes));
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      if (dstRect.Width <= 0 || dstRect.Height <= 0)
        return;
      if (dstRect.X < 0 || dstRect.Y < 0 || dstRect.Right > _pixelWidth || dstRect.Bottom > _pixelHeight)
        throw new ArgumentException(Strings.IncorrectDestRect, nameof(dstRect));

      int bitsPerPixel = BitsPerPixelDic[(int)_pixelFormat];
      if (((dstRect.X * bitsPerPixel) & 7) != 0)
        throw new ArgumentException(Strings.WrongImportXOffset, nameof(dstRect));

      int dataBytesPerRow = (dstRect.Width * bitsPerPixel + 7) >> 3;
      // The array must hold exactly the packed rows of the rectangle.
      if (bytes.Length != dataBytesPerRow * dstRect.Height)
        throw new ArgumentException(Strings.IncorrectSourceArraySize, nameof(bytes));

      unsafe
      {
        IntRectangle gcRect = new IntRectangle(dstRect);

        using (BitmapLock bmpLock = _wicBitmap.Lock(new IntPtr(&gcRect), BitmapLockFlags.Write))
        {
          IntPtr pDst = bmpLock.GetDataPointer();
          int wicStride = bmpLock.GetStride();

          fixed (byte* b = bytes)
          {
            IntPtr pSrc = new IntPtr(b);
            for (int y = 0; y < dstRect.Height; y++)
            {
              DXUtil.CopyMemory(pDst, pSrc, dataBytesPerRow);
              pSrc += dataBytesPerRow;
              pDst += wicStride;
            }
          }
        }
      }
    }

    /// <summary>
    /// Copies the image from a byte array created inside a pointer without any conversion.
    /// </summary>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public void Import(IntPtr srcPtr, int width, int height, WicPixelFormat pixelFormat)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());
      DiscardImage();

      if (width <= 0 || height <= 0)
        return;
      // The memory at srcPtr must hold at least height packed rows of this size.
      int stride = (width * BitsPerPixelDic[(int)pixelFormat] + 7) >> 3;

      var bmp = _wicIFactory.CreateBitmap(width, height, PixelFormatToGuid(pixelFormat), BitmapCreateCacheOption.CacheOptionOnLoad);

      try
      {
        bmp.SetResolution(96.0, 96.0);

        using (BitmapLock bmpLock = bmp.Lock(IntPtr.Zero, BitmapLockFlags.Write))
        {
          IntPtr pDst = bmpLock.GetDataPointer();
          int dstStride = bmpLock.GetStride();

          for (int y = 0; y < height; y++)
          {
            DXUtil.CopyMemory(pDst, srcPtr, stride);
            srcPtr += stride;
            pDst += dstStride;
          }
        }
      }
      catch
      {
        bmp.Dispose();
        throw;
      }
      _wicBitmap = bmp;
      ImportImpl(bmp);
    }

    /// <summary>
    /// Copies the image from a byte array created inside a pointer which is assumed to be not aligned without any conversion.
    /// </summary>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public void Import(IntPtr srcPtr, int stride, int width, int height, WicPixelFormat pixelFormat)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());
      DiscardImage();

      if (width <= 0 || height <= 0)
        return;
      // srcPtr must hold height rows spaced stride bytes apart. Only the packed bytesPerRow of
      // each row is read.
      int bytesPerRow = (width * BitsPerPixelDic[(int)pixelFormat] + 7) >> 3;
      var bmp = _wicIFactory.CreateBitmap(width, height, PixelFormatToGuid(pixelFormat), BitmapCreateCacheOption.CacheOptionOnLoad);
      try
      {
        bmp.SetResolution(96.0, 96.0);

        using (BitmapLock bmpLock = bmp.Lock(IntPtr.Zero, BitmapLockFlags.Write))
        {
          IntPtr pDst = bmpLock.GetDataPointer();
          int dstStride = bmpLock.GetStride();

          for (int y = 0; y < height; y++)
          {
            DXUtil.CopyMemory(pDst, srcPtr, bytesPerRow);
            srcPtr += stride;
            pDst += dstStride;
          }
        }
      }
      catch
      {
        bmp.Dispose();
        throw;
      }
      _wicBitmap = bmp;
      ImportImpl(bmp);
    }

    /// <summary>
    /// Copies the image fragment from a byte array created inside a pointer without any conversion.
    /// </summary>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public void ImportAsFragment(IntPtr srcPtr, Rectangle dstRect)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      if (dstRect.Width <= 0 || dstRect.Height <= 0)
        return;
      if (dstRect.X < 0 || dstRect.Y < 0 || dstRect.Right > _pixelWidth || dstRect.Bottom > _pixelHeight)
        throw new ArgumentException(Strings.IncorrectDestRect, nameof(dstRect));

      int bitsPerPixel = BitsPerPixelDic[(int)_pixelFormat];
      if (((dstRect.X * bitsPerPixel) & 7) != 0)
        throw new ArgumentException(Strings.WrongImportXOffset, nameof(dstRect));

      // srcPtr must hold dataBytesPerRow × height bytes of packed rows.
      int dataBytesPerRow = (dstRect.Width * bitsPerPixel + 7) >> 3;

      unsafe
      {
        IntRectangle gcRect = new IntRectangle(dstRect);

        using (BitmapLock bmpLock = _wicBitmap.Lock(new IntPtr(&gcRect), BitmapLockFlags.Write))
        {
          IntPtr pDst = bmpLock.GetDataPointer();
          int wicStride = bmpLock.GetStride();

          for (int y = 0; y < dstRect.Height; y++)
          {
            DXUtil.CopyMemory(pDst, srcPtr, dataBytesPerRow);
            srcPtr += dataBytesPerRow;
            pDst += wicStride;
          }
        }
      }
    }
  }
}
