using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.Documents.Imaging
{
  /// <summary>
  /// Writes one or more bitmaps into an animated GIF file or a stream.
  /// </summary>
  internal partial class GcGifWriter : IDisposable
  {
    #region construction and finalization

    /// <summary>
    /// Initializes a new instance of the <see cref="GcGifWriter" /> class that can be used to encode a sequence of bitmaps and write them to the
    /// specified file in animated GIF format.
    /// </summary>
    /// <param name="filePath">The name of the file to create.</param>
    public GcGifWriter(string filePath)
    {
      var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096,
        FileOptions.SequentialScan | FileOptions.WriteThrough);
      _bufferedStream = new BufferedStreamWriter(fs);
      _lzwTable = new LzwNode[MaxCodes];
      _bitReaders = new uint[64];
      _ownStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GcGifWriter" /> class that can be used to encode a sequence of bitmaps and write them to the
    /// specified stream in animated GIF format.
    /// </summary>
    /// <param name="stream">The <see cref="Stream" /> to which animated GIF will be written.</param>
    /// <param name="ownStream"><b>True</b> if the object owns the underlying stream, so that the stream will be closed when this object is disposed.
    /// <b>False</b> if the object does not own the underlying stream, so that the stream needs to be closed separately after this object is disposed.</param>
    public GcGifWriter(Stream stream, bool ownStream = false)
    {
      if (stream == null)
        throw new ArgumentNullException("stream");
      if (!stream.CanWrite)
        throw new Exception(Strings.NeedWriteForGifWriter);

      _bufferedStream = new BufferedStreamWriter(stream);
      _lzwTable = new LzwNode[MaxCodes];
      _bitReaders = new uint[64];
      _ownStream = ownStream;
    }

    /// <summary>
    /// Writes the GIF trailer and releases the resources used by the <see cref="GcGifWriter" />.
    /// </summary>
    public void Dispose()
    {
      if (_bufferedStream != null)
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="GcGifWriter" /> class.
    /// </summary>
    ~GcGifWriter()
    {
      Dispose(false);
    }

    /// <summary>
    /// Releases the resources used by the <see cref="GcGifWriter" />.
    /// </summary>
    /// <param name="disposing">
    /// <b>true</b> to write the trailer and release the resources;
    /// <b>false</b> when called from the finalizer, in which case nothing is released.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
      // The finalizer releases nothing. An undisposed writer never gets its trailer and leaks its
      // unmanaged buffer.
      if (disposing)
      {
        BufferedStreamWriter bufferedStream = _bufferedStream;
        // The 0x3B trailer is written only when at least one frame was written, so a writer with
        // no frames leaves the stream empty.
        if (_frameIndex > 0)
        {
          bufferedStream.WriteByte(0x3B);
          bufferedStream.FlushToStream();
        }
        // Clearing _bufferedStream here makes IsDisposed true and stops Dispose() from running
        // twice.
        _bufferedStream = null;
        if (_previous != null)
        {
          _previous.Dispose();
          _previous = null;
        }
        Stream stream = bufferedStream.BaseStream;
        if (_ownStream)
        {
          stream.Dispose();
        }
        else
        {
          stream.Flush();
        }
        bufferedStream.Dispose();
      }
    }

    /// <summary>
    /// Gets a value that indicates whether the <see cref="GcGifWriter" /> class has been disposed.
    /// </summary>
    public bool IsDisposed
    {
      get
      {
        return _bufferedStream == null;
      }
    }

    #endregion construction and finalization

    #region properties

    /// <summary>
    /// Gets or sets the width of the logical screen in which the GIF image will be displayed, in pixels.
    /// Set <see cref="LogicalScreenWidth" /> to <b>0</b> if you do not want to specify the size of the logical screen.
    /// </summary>
    /// <remarks>
    /// If the logical screen width is not specified, it will be set to the left margin of the first bitmap stored in the GIF plus its width.
    /// </remarks>
    public int LogicalScreenWidth
    {
      get
      {
        return _logicalScreenWidth;
      }
      set
      {
        _logicalScreenWidth = value;
      }
    }

    /// <summary>
    /// Gets or sets the height of the logical screen in which the GIF image will be displayed, in pixels.
    /// Set <see cref="LogicalScreenHeight" /> to <b>0</b> if you do not want to specify the size of the logical screen.
    /// </summary>
    /// <remarks>
    /// If the logical screen height is not specified, it will be set to the top margin of the first bitmap stored in the GIF plus its height.
    /// </remarks>
    public int LogicalScreenHeight
    {
      get
      {
        return _logicalScreenHeight;
      }
      set
      {
        _logicalScreenHeight = value;
      }
    }

    /// <summary>
    /// Gets or sets the image aspect ratio.  The default value is 1 (square pixels).
    /// </summary>
    /// <remarks>
    /// It is not recommended to change this property. Most decoders ignore it.
    /// Values above 4 are stored as 4, and values below 0.25 are stored as 0.25.
    /// </remarks>
    public float PixelAspectRatio
    {
      // The stored byte N is decoded as (N + 15) / 64. 0 means unspecified and is reported as 1.
      get
      {
        if (_pixelAspectRatio == 0)
          return 1f;
        else
          return (_pixelAspectRatio + 15) / 64f;
      }
      set
      {
        if (value > 4)
          _pixelAspectRatio = 241;
        else if (value < 0.25)
          _pixelAspectRatio = 1;
        else
        {
          // Inverts (N + 15) / 64 with rounding. A value of 1 gives N = 49, which is stored as 0
          // (unspecified) because 0 already means square pixels.
          _pixelAspectRatio = (int)((value * 64) - 14.5f);
          if (_pixelAspectRatio == 49)
            _pixelAspectRatio = 0;
        }
      }
    }

    /// <summary>
    /// Gets or sets the number of times the animated GIF file should be played.
    /// </summary>
    /// <remarks>
    /// This is stored in the so called "Netscape Looping Extension" application extension, which is written with the first frame.
    /// Set <see cref="LoopCount" /> to 0 to specify that the animation must loop forever;
    /// values outside the range 1 to 65535 are stored as 0 as well.
    /// </remarks>
    public int LoopCount
    {
      get
      {
        return _loopCount;
      }
      set
      {
        _loopCount = value;
      }
    }

    /// <summary>
    /// Gets or sets an <see cref="Encoding" /> which should be used to encode the <see cref="Comment" /> property.
    /// </summary>
    public Encoding CommentEncoding
    {
      get
      {
        return _commentEncoding;
      }
      set
      {
        _commentEncoding = value;
      }
    }

    /// <summary>
    /// Gets or sets a comment to be stored in the GIF file. Default is <b>null</b>.
    /// </summary>
    /// <remarks>
    /// The comment is written with the first frame, if it is not empty.
    /// </remarks>
    public string Comment
    {
      get
      {
        return _comment;
      }
      set
      {
        _comment = value;
      }
    }

    /// <summary>
    /// Gets or sets a global palette, stored as the global color table of the GIF file.
    /// </summary>
    /// <remarks>
    /// A frame uses the global color table instead of a local one if its palette and transparent index match the global palette.
    /// A palette with less than 2 colors is ignored.
    /// </remarks>
    public uint[] GlobalPalette
    {
      get
      {
        return _globalColors;
      }
      set
      {
        _globalColors = value;
      }
    }

    /// <summary>
    /// Gets or sets an ICC profile, to be stored in the animated gif file.
    /// </summary>
    /// <remarks>
    /// The profile is written with the first frame; profiles shorter than 128 bytes are not stored.
    /// </remarks>
    public byte[] IccProfileData
    {
      get
      {
        return _iccProfileData;
      }
      set
      {
        _iccProfileData = value;
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether encoder is allowed to add the fully transparent color.
    /// Default is <b>true</b>.
    /// </summary>
    public bool AllowAddingTransparentColor
    {
      get
      {
        return _allowTransparency;
      }
      set
      {
        _allowTransparency = value;
      }
    }

    /// <summary>
    /// Gets an index of a frame that will be added by the next <see cref="AppendFrame" /> call.
    /// </summary>
    public int NextFrameIndex
    {
      get
      {
        return _frameIndex;
      }
    }
    #endregion properties

    #region public methods

    /// <summary>
    /// Sets pixel aspect ratio, which can be useful for some decoders. 
    /// Most decoders ignore it, so there is usually no need to call this method.
    /// </summary>
    /// <param name="dpiX">A horizontal resolution setting from an image.  Any value less than or equal to <b>0</b> (including <see langword="double.NaN" />) results in pixel aspect ratio of 1.</param>
    /// <param name="dpiY">A vertical resolution setting from an image.</param>
    public void SetDpi(float dpiX, float dpiY)
    {
      // Non-positive or NaN resolutions fail this test and reset the ratio to unspecified.
      if (dpiX > 0.0001f && dpiY > 0.0001f)
        PixelAspectRatio = dpiY / dpiX;
      else
        _pixelAspectRatio = 0;
    }

    /// <summary>
    /// Appends a new frame to the file or a stream, with dithering.
    /// If the <see cref="AppendFrame" /> is called once, an image with one frame will be stored.
    /// </summary>
    /// <param name="bitmap">The source bitmap.</param>
    /// <param name="maxColors">The maximum number of colors to use in GIF.</param>
    /// <param name="x">The horizontal location of the bitmap in the logical screen.</param>
    /// <param name="y">The vertical location of the bitmap in the logical screen.</param>
    /// <param name="disposalMethod">Specifies how the current image is to be treated after it is displayed (before displaying the next image in the sequence).</param>
    /// <param name="delayTime">The time, in 1/100-ths of a second, that the imaging software should delay before rendering the next frame or the end of the animation.</param>
    /// <param name="userInput">Specifies whether user input is required before the next image is displayed.</param>
    public void AppendFrame(GcBitmap bitmap, int maxColors = 255, int x = 0, int y = 0, GifDisposalMethod disposalMethod = GifDisposalMethod.DoNotDispose,
      int delayTime = 2, bool userInput = false)
    {
      if (bitmap == null)
        throw new ArgumentNullException("bitmap");

      if (!bitmap.HasImage)
        throw new Exception(Strings.ImageRequired);

      int width = bitmap.PixelWidth;
      int height = bitmap.PixelHeight;

      // X and Y are the source offsets used when a negative placement cuts off the left or top
      // part of the bitmap. For example, x = -10 on a 100-pixel bitmap gives a width of 90,
      // starting from source column 10 at screen x = 0.
      int X = 0, Y = 0;
      if (x < 0)
      {
        width += x;
        X = -x;
        x = 0;
      }
      if (y < 0)
      {
        height += y;
        Y = -y;
        y = 0;
      }

      // Clipping to the screen applies only when both dimensions were set. Before the first frame,
      // an unset screen is later sized from this frame in Initialize.
      if (_logicalScreenWidth > 0 && _logicalScreenHeight > 0)
      {
        if (x + width > _logicalScreenWidth)
          width = _logicalScreenWidth - x;
        if (y + height > _logicalScreenHeight)
          height = _logicalScreenHeight - y;
      }

      // Frames entirely off-screen are skipped silently, and no frame index is consumed.
      if (width <= 0 || height <= 0)
        return;

      if (_frameIndex == 0)
        Initialize(x, y, width, height);

      GcBitmap clip = null;
      // A premultiplied bitmap with transparency is copied so it can be converted to straight
      // alpha without changing the caller's bitmap.
      if ((width < bitmap.PixelWidth) || (height < bitmap.PixelHeight) || (bitmap.Premultiplied && !bitmap.Opaque))
      {
        clip = bitmap.Clip(new System.Drawing.Rectangle(X, Y, width, height), false);
        if (bitmap.Premultiplied && !bitmap.Opaque)
          clip.ConvertFromPremultipliedAlpha();

        bitmap = clip;
      }

      // The quantizer is built from the clip, so the clip can be disposed immediately afterwards.
      Quantizer frameEncoder = new Quantizer(bitmap, maxColors, _allowTransparency);
      if (clip != null)
        clip.Dispose();

      try
      {
        // The screen area under the frame is cleared to 0 before compositing. This frame's pixels
        // are not composited into the model.
        if (disposalMethod == GifDisposalMethod.RestoreToBackgroundColor)
        {
          _previous.Clear(0, new System.Drawing.Rectangle(x, y, width, height));
        }
        else if (disposalMethod == GifDisposalMethod.RestoreToPrevious)
        {
          // Without a transparent index there is nothing to rewrite, so the frame is written
          // unchanged.
          int tr = frameEncoder.TransparentIndex;
          if (tr >= 0)
            RestoreFromPrevious_WithTransparency(frameEncoder, x, y);
        }
        else
          RestoreFromPrevious(frameEncoder, x, y);

        WriteFrame(frameEncoder, x, y, disposalMethod, delayTime, userInput);
      }
      finally
      {
        frameEncoder.Dispose();
      }
    }

    /// <summary>
    /// Appends a frame to the file or to a stream. You can use one of standard palettes, or your own.
    /// If the <see cref="AppendFrame" /> is called once, an image with one frame will be stored.
    /// </summary>
    /// <param name="bitmap">The source bitmap.</param>
    /// <param name="palette">Palette of <see cref="uint" /> values that represents colors in A8R8G8B8 format.</param>
    /// <param name="ditheringMethod">Specifies the method for reducing colors.</param>
    /// <param name="x">The horizontal location of the bitmap in the logical screen.</param>
    /// <param name="y">The vertical location of the bitmap in the logical screen.</param>
    /// <param name="disposalMethod">Specifies how the current image is to be treated after it is displayed (before displaying the next image in the sequence).</param>
    /// <param name="delayTime">The time, in 1/100-ths of a second, that the imaging software should delay before rendering the next frame or the end of the animation.</param>
    /// <param name="userInput">Specifies whether user input is required before the next image is displayed.</param>
    public void AppendFrame(GcBitmap bitmap, uint[] palette, DitheringMethod ditheringMethod = DitheringMethod.NoDithering, int x = 0, int y = 0, GifDisposalMethod disposalMethod = GifDisposalMethod.DoNotDispose,
      int delayTime = 2, bool userInput = false)
    {
      if (bitmap == null)
        throw new ArgumentNullException("bitmap");

      if (!bitmap.HasImage)
        throw new Exception(Strings.ImageRequired);

      int width = bitmap.PixelWidth;
      int height = bitmap.PixelHeight;

      int X = 0, Y = 0;
      if (x < 0)
      {
        width += x;
        X = -x;
        x = 0;
      }
      if (y < 0)
      {
        height += y;
        Y = -y;
        y = 0;
      }

      if (_logicalScreenWidth > 0 && _logicalScreenHeight > 0)
      {
        if (x + width > _logicalScreenWidth)
          width = _logicalScreenWidth - x;
        if (y + height > _logicalScreenHeight)
          height = _logicalScreenHeight - y;
      }

      if (width <= 0 || height <= 0)
        return;

      if (_frameIndex == 0)
        Initialize(x, y, width, height);

      // clipping
      GcBitmap clip = null;
      if ((width < bitmap.PixelWidth) || (height < bitmap.PixelHeight) || (bitmap.Premultiplied && !bitmap.Opaque))
      {
        clip = bitmap.Clip(new System.Drawing.Rectangle(X, Y, width, height), false);
        if (bitmap.Premultiplied && !bitmap.Opaque)
          clip.ConvertFromPremultipliedAlpha();

        bitmap = clip;
      }

      Quantizer frameEncoder = new Quantizer(bitmap, palette, ditheringMethod, _allowTransparency);
      if (clip != null)
        clip.Dispose();

      try
      {
        if (disposalMethod == GifDisposalMethod.RestoreToBackgroundColor)
        {
          _previous.Clear(0, new System.Drawing.Rectangle(x, y, width, height));
        }
        else if (disposalMethod == GifDisposalMethod.RestoreToPrevious)
        {
          int tr = frameEncoder.TransparentIndex;
          if (tr >= 0)
            RestoreFromPrevious_WithTransparency(frameEncoder, x, y);
        }
        else
          RestoreFromPrevious(frameEncoder, x, y);

        WriteFrame(frameEncoder, x, y, disposalMethod, delayTime, userInput);
      }
      finally
      {
        frameEncoder.Dispose();
      }
    }

    /// <summary>
    /// Appends a new 8bpp frame to the file or a stream.
    /// If the <see cref="AppendFrame" /> is called once, an image with one frame will be stored.
    /// </summary>
    /// <param name="bitmap">A <see cref="Indexed8bppBitmap" /> that contains the pixels and the palette to be stored.</param>
    /// <param name="x">The horizontal location of the bitmap in the logical screen.</param>
    /// <param name="y">The vertical location of the bitmap in the logical screen.</param>
    /// <param name="disposalMethod">Specifies how the current image is to be treated after it is displayed (before displaying the next image in the sequence).</param>
    /// <param name="delayTime">The time, in 1/100-ths of a second, that the imaging software should delay before rendering the next frame or the end of the animation.</param>
    /// <param name="userInput">Specifies whether user input is required before the next image is displayed.</param>
    public void AppendFrame(Indexed8bppBitmap bitmap, int x = 0, int y = 0, GifDisposalMethod disposalMethod = GifDisposalMethod.DoNotDispose,
      int delayTime = 2, bool userInput = false)
    {
      if (bitmap == null)
        throw new ArgumentNullException("bitmap");

      int width = bitmap.PixelWidth;
      int height = bitmap.PixelHeight;

      int X = 0, Y = 0;
      if (x < 0)
      {
        width += x;
        X = -x;
        x = 0;
      }
      if (y < 0)
      {
        height += y;
        Y = -y;
        y = 0;
      }

      if (_logicalScreenWidth > 0 && _logicalScreenHeight > 0)
      {
        if (x + width > _logicalScreenWidth)
          width = _logicalScreenWidth - x;
        if (y + height > _logicalScreenHeight)
          height = _logicalScreenHeight - y;
      }

      if (width <= 0 || height <= 0)
        return;

      if (_frameIndex == 0)
        Initialize(x, y, width, height);

      // The indexed constructor takes the source offset and clipped size itself, so no
      // intermediate clip bitmap is needed.
      Quantizer frameEncoder = new Quantizer(bitmap, _allowTransparency, X, Y, width, height);

      try
      {
        if (disposalMethod == GifDisposalMethod.RestoreToBackgroundColor)
        {
          _previous.Clear(0, new System.Drawing.Rectangle(x, y, width, height));
        }
        else if (disposalMethod == GifDisposalMethod.RestoreToPrevious)
        {
          int tr = frameEncoder.TransparentIndex;
          if (tr >= 0)
            RestoreFromPrevious_WithTransparency(frameEncoder, x, y);
        }
        else
          RestoreFromPrevious(frameEncoder, x, y);

        WriteFrame(frameEncoder, x, y, disposalMethod, delayTime, userInput);
      }
      finally
      {
        frameEncoder.Dispose();
      }
    }

    /// <summary>
    /// Appends a new 4bpp frame to the file or a stream.
    /// If the <see cref="AppendFrame" /> is called once, an image with one frame will be stored.
    /// </summary>
    /// <param name="bitmap">A <see cref="Indexed4bppBitmap" /> that contains the pixels and the palette to be stored.</param>
    /// <param name="x">The horizontal location of the bitmap in the logical screen.</param>
    /// <param name="y">The vertical location of the bitmap in the logical screen.</param>
    /// <param name="disposalMethod">Specifies how the current image is to be treated after it is displayed (before displaying the next image in the sequence).</param>
    /// <param name="delayTime">The time, in 1/100-ths of a second, that the imaging software should delay before rendering the next frame or the end of the animation.</param>
    /// <param name="userInput">Specifies whether user input is required before the next image is displayed.</param>
    public void AppendFrame(Indexed4bppBitmap bitmap, int x = 0, int y = 0, GifDisposalMethod disposalMethod = GifDisposalMethod.DoNotDispose,
      int delayTime = 2, bool userInput = false)
    {
      if (bitmap == null)
        throw new ArgumentNullException("bitmap");

      int width = bitmap.PixelWidth;
      int height = bitmap.PixelHeight;

      int X = 0, Y = 0;
      if (x < 0)
      {
        width += x;
        X = -x;
        x = 0;
      }
      if (y < 0)
      {
        height += y;
        Y = -y;
        y = 0;
      }

      if (_logicalScreenWidth > 0 && _logicalScreenHeight > 0)
      {
        if (x + width > _logicalScreenWidth)
          width = _logicalScreenWidth - x;
        if (y + height > _logicalScreenHeight)
          height = _logicalScreenHeight - y;
      }

      if (width <= 0 || height <= 0)
        return;

      if (_frameIndex == 0)
        Initialize(x, y, width, height);

      Quantizer frameEncoder = new Quantizer(bitmap, _allowTransparency, X, Y, width, height);

      try
      {
        if (disposalMethod == GifDisposalMethod.RestoreToBackgroundColor)
        {
          _previous.Clear(0, new System.Drawing.Rectangle(x, y, width, height));
        }
        else if (disposalMethod == GifDisposalMethod.RestoreToPrevious)
        {
          int tr = frameEncoder.TransparentIndex;
          if (tr >= 0)
            RestoreFromPrevious_WithTransparency(frameEncoder, x, y);
        }
        else
          RestoreFromPrevious(frameEncoder, x, y);

        WriteFrame(frameEncoder, x, y, disposalMethod, delayTime, userInput);
      }
      finally
      {
        frameEncoder.Dispose();
      }
    }

    /// <summary>
    /// Appends a new 8-bit grayscale frame to the file or a stream.
    /// If the <see cref="AppendFrame" /> is called once, an image with one frame will be stored.
    /// </summary>
    /// <param name="bitmap">A <see cref="GrayscaleBitmap" /> that contains the pixels to be stored.</param>
    /// <param name="x">The horizontal location of the bitmap in the logical screen.</param>
    /// <param name="y">The vertical location of the bitmap in the logical screen.</param>
    /// <param name="disposalMethod">Specifies how the current image is to be treated after it is displayed (before displaying the next image in the sequence).</param>
    /// <param name="delayTime">The time, in 1/100-ths of a second, that the imaging software should delay before rendering the next frame or the end of the animation.</param>
    /// <param name="userInput">Specifies whether user input is required before the next image is displayed.</param>
    public void AppendFrame(GrayscaleBitmap bitmap, int x = 0, int y = 0, GifDisposalMethod disposalMethod = GifDisposalMethod.DoNotDispose,
      int delayTime = 2, bool userInput = false)
    {
      if (bitmap == null)
        throw new ArgumentNullException("bitmap");

      int width = bitmap.PixelWidth;
      int height = bitmap.PixelHeight;

      int X = 0, Y = 0;
      if (x < 0)
      {
        width += x;
        X = -x;
        x = 0;
      }
      if (y < 0)
      {
        height += y;
        Y = -y;
        y = 0;
      }

      if (_logicalScreenWidth > 0 && _logicalScreenHeight > 0)
      {
        if (x + width > _logicalScreenWidth)
          width = _logicalScreenWidth - x;
        if (y + height > _logicalScreenHeight)
          height = _logicalScreenHeight - y;
      }

      if (width <= 0 || height <= 0)
        return;

      if (_frameIndex == 0)
        Initialize(x, y, width, height);

      Quantizer frameEncoder = new Quantizer(bitmap, _allowTransparency, X, Y, width, height);

      try
      {
        if (disposalMethod == GifDisposalMethod.RestoreToBackgroundColor)
        {
          _previous.Clear(0, new System.Drawing.Rectangle(x, y, width, height));
        }
        else if (disposalMethod == GifDisposalMethod.RestoreToPrevious)
        {
          int tr = frameEncoder.TransparentIndex;
          if (tr >= 0)
            RestoreFromPrevious_WithTransparency(frameEncoder, x, y);
        }
        else
          RestoreFromPrevious(frameEncoder, x, y);

        WriteFrame(frameEncoder, x, y, disposalMethod, delayTime, userInput);
      }
      finally
      {
        frameEncoder.Dispose();
      }
    }

    /// <summary>
    /// Appends a new frame to the file or a stream, using a bilevel 1 bpp bitmap as a source.
    /// If the <see cref="AppendFrame" /> is called once, an image with one frame will be stored.
    /// </summary>
    /// <param name="bitmap">A <see cref="BilevelBitmap" /> that defines the pixels, palette and the transparency of the frame being added.</param>
    /// <param name="x">The horizontal location of the bitmap in the logical screen.</param>
    /// <param name="y">The vertical location of the bitmap in the logical screen.</param>
    /// <param name="disposalMethod">Specifies how the current image is to be treated after it is displayed (before displaying the next image in the sequence).</param>
    /// <param name="delayTime">The time, in 1/100-ths of a second, that the imaging software should delay before rendering the next frame or the end of the animation.</param>
    /// <param name="userInput">Specifies whether user input is required before the next image is displayed.</param>
    public void AppendFrame(BilevelBitmap bitmap, int x = 0, int y = 0, GifDisposalMethod disposalMethod = GifDisposalMethod.DoNotDispose,
      int delayTime = 2, bool userInput = false)
    {
      if (bitmap == null)
        throw new ArgumentNullException("bitmap");

      int width = bitmap.PixelWidth;
      int height = bitmap.PixelHeight;

      int X = 0, Y = 0;
      if (x < 0)
      {
        width += x;
        X = -x;
        x = 0;
      }
      if (y < 0)
      {
        height += y;
        Y = -y;
        y = 0;
      }

      if (_logicalScreenWidth > 0 && _logicalScreenHeight > 0)
      {
        if (x + width > _logicalScreenWidth)
          width = _logicalScreenWidth - x;
        if (y + height > _logicalScreenHeight)
          height = _logicalScreenHeight - y;
      }

      if (width <= 0 || height <= 0)
        return;

      if (_frameIndex == 0)
        Initialize(x, y, width, height);

      Quantizer frameEncoder = new Quantizer(bitmap, _allowTransparency, X, Y, width, height);

      try
      {
        if (disposalMethod == GifDisposalMethod.RestoreToBackgroundColor)
        {
          _previous.Clear(0, new System.Drawing.Rectangle(x, y, width, height));
        }
        else if (disposalMethod == GifDisposalMethod.RestoreToPrevious)
        {
          int tr = frameEncoder.TransparentIndex;
          if (tr >= 0)
            RestoreFromPrevious_WithTransparency(frameEncoder, x, y);
        }
        else
          RestoreFromPrevious(frameEncoder, x, y);

        WriteFrame(frameEncoder, x, y, disposalMethod, delayTime, userInput);
      }
      finally
      {
        frameEncoder.Dispose();
      }
    }

    #endregion public methods

    #region private methods
    
    /// <summary>
    /// Runs once, before the first frame is written. It fixes the logical screen size, which
    /// defaults to the first frame's right and bottom edge, and sets up the global table and the
    /// screen model.
    /// </summary>
    private void Initialize(int frameLeft, int frameTop, int frameWidth, int frameHeight)
    {
      if (_logicalScreenWidth <= 0 || _logicalScreenHeight <= 0)
      {
        _logicalScreenWidth = frameWidth + frameLeft;
        _logicalScreenHeight = frameHeight + frameTop;
      }
      _transparentIndex = -1;
      if (_globalColors != null)
      {
        if (_globalColors.Length < 2)
          _globalColors = null;
        else
        {
          int globalLength = _globalColors.Length;

          // A global palette shorter than 256 gets an extra slot at its end for transparency. A
          // frame can share the global table only if its quantizer chose that same index.
          if (globalLength < 256 && _allowTransparency)
            _transparentIndex = globalLength;

          _globalWidthLog = GetLogicalWidth(globalLength, _transparentIndex);
        }
      }
      // The screen model starts fully zero, matching background index 0 and the clears done for
      // RestoreToBackgroundColor.
      _previous = new GcBitmap(_logicalScreenWidth, _logicalScreenHeight, false, 96, 96, false);
      _previous.Clear(0, null);
    }

    /// <summary>
    /// Writes one frame. On the first frame it first writes the header blocks. Every frame gets a
    /// graphic control extension, then the image descriptor, an optional local colour table, and
    /// the LZW data. Buffered bytes are flushed to the stream once per frame.
    /// </summary>
    private void WriteFrame(Quantizer encoder, int left, int top, GifDisposalMethod disposalMethod, int delayTime, bool userInput)
    {
      int width = encoder.Width;
      int height = encoder.Height;

      if (_frameIndex == 0)
      {
        WriteSignatureAndLSD();
        if (!string.IsNullOrEmpty(_comment))
          WriteCommentExtension();
        WriteNetscapeExtension();
        WriteIccClrMExtension();
      }

      WriteGraphicsControlExtension(encoder.TransparentIndex, disposalMethod, delayTime, userInput);

      BufferedStreamWriter bufferedStream = _bufferedStream;
      bufferedStream.WriteByte(0x2c);         // image separator

      bufferedStream.WriteUInt16((ushort)left);
      bufferedStream.WriteUInt16((ushort)top);
      bufferedStream.WriteUInt16((ushort)width);
      bufferedStream.WriteUInt16((ushort)height);

      // The local table is omitted only when the palette length, transparent index and every
      // colour equal the global ones.
      if (CompareWithGlobal(encoder))
      {
        bufferedStream.WriteByte(0);   // local color table is not used (0x80 is not set)
        WriteFrameData(encoder, _globalWidthLog);
      }
      else
      {
        // GetLogicalWidth returns the GIF size field N, meaning a table of 2^(N+1) entries. It
        // also reserves room for a transparent index placed one past the palette.
        int localWidth = GetLogicalWidth(encoder.PaletteCount, encoder.TransparentIndex);
        bufferedStream.WriteByte((byte)(0x80 | localWidth)); // local color table is used
        WriteColorTable(encoder.Palette, encoder.PaletteCount, localWidth);
        WriteFrameData(encoder, localWidth);
      }

      bufferedStream.FlushToStream();

      ++_frameIndex;
    }

    private unsafe void WriteSignatureAndLSD()
    {
      BufferedStreamWriter bufferedStream = _bufferedStream;
      byte* bytes = bufferedStream.Reserve(6);
      bytes[0] = 71;  // G
      bytes[1] = 73;  // I
      bytes[2] = 70;  // F
      bytes[3] = 56;  // 8
      bytes[4] = 57;  // 9
      bytes[5] = 97;  // a
      // The logical screen size is stored as 16-bit little-endian, so values above 65535 are
      // truncated.
      bufferedStream.WriteUInt16((short)_logicalScreenWidth);
      bufferedStream.WriteUInt16((short)_logicalScreenHeight);

      if (_globalColors == null)
      {
        // 0x77 means no global table, colour resolution 8 bits, and an unsorted table size field
        // of 7.
        bufferedStream.WriteByte(0x77);               // color resolution 8 bits per pixel, max 256 colors
      }
      else
      {
        // 0xF0 sets the global-table flag and a colour resolution of 8 bits; the low 3 bits hold
        // the table size field.
        bufferedStream.WriteByte((byte)(0xF0 | _globalWidthLog));    // global color table is used
      }
      bufferedStream.WriteByte(0);    // background color index 
      // This is the stored aspect byte N, where the ratio is (N + 15) / 64 and 0 means no
      // information.
      bufferedStream.WriteByte((byte)_pixelAspectRatio);

      if (_globalColors != null)
        WriteColorTable(_globalColors, _globalColors.Length, _globalWidthLog);
    }

    private unsafe void WriteGraphicsControlExtension(int transparentColorIndex, GifDisposalMethod disposalMethod, int delayTime, bool userInput)
    {
      BufferedStreamWriter bufferedStream = _bufferedStream;
      byte* bytes = bufferedStream.Reserve(8);
      bytes[0] = 0x21;    // ! (extension indicator)
      bytes[1] = 0xf9;    // graphic control extension
      bytes[2] = 4;       // block size
      int flags = transparentColorIndex < 0 ? 0 : 1;
      if (userInput)
        flags |= 2;
      // Disposal goes in bits 2 to 4, user input in bit 1 and transparency in bit 0. The & 3 keeps
      // only disposal values 0 to 3.
      bytes[3] = (byte)(((int)disposalMethod & 3) << 2 | flags);    // packed fields
      // The delay is a 16-bit little-endian value in hundredths of a second; higher bits are
      // dropped.
      bytes[4] = (byte)delayTime;
      bytes[5] = (byte)(delayTime >> 8);
      bytes[6] = transparentColorIndex < 0 ? (byte)0 : (byte)transparentColorIndex;
      bytes[7] = 0; // block terminator
    }

    /// <summary>
    /// Writes the comment as a comment extension: its bytes in the comment encoding (ASCII when
    /// none is set) in data sub-blocks of at most 255 bytes, then a zero terminator.
    /// </summary>
    private unsafe void WriteCommentExtension()
    {
      byte[] data = (_commentEncoding ?? Encoding.ASCII).GetBytes(_comment);
      BufferedStreamWriter bufferedStream = _bufferedStream;
      bufferedStream.WriteByte(0x21); // ! (extension indicator)
      bufferedStream.WriteByte(0xfe); // comment extension
      for (int start = 0; start < data.Length; start += 255)
      {
        int count = Math.Min(255, data.Length - start);
        byte* block = bufferedStream.Reserve(count + 1);
        *block = (byte)count;
        PixelOps.fv(data, start, block + 1, count);
      }
      bufferedStream.WriteByte(0); // block terminator
    }

    private unsafe void WriteNetscapeExtension()
    {
      BufferedStreamWriter bufferedStream = _bufferedStream;
      byte* bytes = bufferedStream.Reserve(19);
      bytes[0] = 0x21;    // ! (extension indicator)
      bytes[1] = 0xff;    // application extension 
      bytes[2] = 11;      // application block size
      bytes[3] = 78; // N
      bytes[4] = 69; // E
      bytes[5] = 84; // T
      bytes[6] = 83; // S
      bytes[7] = 67; // C
      bytes[8] = 65; // A
      bytes[9] = 80; // P
      bytes[10] = 69; // E
      bytes[11] = 50; // 2
      bytes[12] = 46; // .
      bytes[13] = 48; // 0
      bytes[14] = 3;  // sub-block size
      bytes[15] = 1;  // 'loop count' sub-block type (constant)

      int loopCount = _loopCount;
      // GIF stores 0 to mean infinite looping. Values that do not fit 16 bits, or are not
      // positive, are written as 0.
      if (loopCount <= 0 || loopCount >= 0x10000)
      {
        // repeat forever
        bytes[16] = 0;  // loop count (low)
        bytes[17] = 0;  // loop count (high)
      }
      else
      {
        bytes[16] = (byte)loopCount;
        bytes[17] = (byte)(loopCount >> 8);
      }
      bytes[18] = 0; // block terminator
    }

    /// <summary>
    /// Embeds the ICC profile as an ICCRGBG1012 application extension. The profile is split into
    /// data sub-blocks of at most 255 bytes each, followed by a zero terminator.
    /// </summary>
    private unsafe void WriteIccClrMExtension()
    {
      byte[] iccData = _iccProfileData;
      if (iccData == null)
        return;

      int total = iccData.Length;
      if (total < 128)
        return;

      BufferedStreamWriter bufferedStream = _bufferedStream;
      byte* header = bufferedStream.Reserve(14);
      header[0] = 0x21;    // ! (extension indicator)
      header[1] = 0xff;    // application extension 
      header[2] = 11;      // application block size
      header[3] = 73; // I
      header[4] = 67; // C
      header[5] = 67; // C
      header[6] = 82; // R
      header[7] = 71; // G
      header[8] = 66; // B
      header[9] = 71; // G
      header[10] = 49; // 1
      header[11] = 48; // 0
      header[12] = 49; // 1
      header[13] = 50; // 2
      
      int starting = 0;
      // Full blocks take 256 bytes each: a length byte of 255 and 255 data bytes. For example, a
      // 600-byte profile gives blocks of 255, 255 and 90.
      while (total - starting >= 255)
      {
        header = bufferedStream.Reserve(256);
        *header = 255;
        PixelOps.fv(iccData, starting, header + 1, 255);
        starting += 255;
      }

      total -= starting;
      if (total > 0)
      {
        header = bufferedStream.Reserve(total + 1);
        *header = (byte)total;
        PixelOps.fv(iccData, starting, header + 1, total);
      }
      bufferedStream.WriteByte(0); // block terminator

      bufferedStream.FlushToStream();
    }

    /// <summary>
    /// Maps a colour count to the GIF table size field N, the smallest N where 2^(N+1) &gt;=
    /// colors. For example, 5 colours give 2 (8 entries), and 256 give 7. A transparent index equal
    /// to colors needs one more slot, so 16 colours plus transparency give 4 (32 entries).
    /// </summary>
    private static int GetLogicalWidth(int colors, int transparentIndex)
    {
      if (transparentIndex == colors)
        colors = colors + 1;

      if (colors <= 16)
      {
        if (colors <= 4)
        {
          if (colors <= 2)
            return 0;
          return 1;
        }
        else // >4
        {
          if (colors <= 8)
            return 2;
          else
            return 3;
        }
      }
      else // >16
      {
        if (colors <= 64)
        {
          if (colors <= 32)
            return 4;
          return 5;
        }
        else // >64
        {
          if (colors <= 128)
            return 6;
          return 7;
        }
      }
    }

    // compare palette with an array of UInt32
    private unsafe bool CompareWithGlobal(Quantizer encoder)
    {
      uint[] global = _globalColors;
      if (global == null)
        return false;

      int globalLength = global.Length;

      // The transparent index must match too, because a frame using the global table relies on the
      // slot reserved in Initialize.
      if (globalLength != encoder.PaletteCount || _transparentIndex != encoder.TransparentIndex)
        return false;

      bool result = true;
      uint[] otherPalette = encoder.Palette;
      // If the frame's palette is the global array itself, the element-by-element comparison is
      // skipped.
      if (otherPalette != global)
      {
        fixed (uint* pa = global, pb = otherPalette)
        {
          uint* a = pa;
          uint* b = pb;
          int sz = encoder.PaletteCount;
          for (; sz >= 8; sz -= 8, a += 8, b += 8)
          {
            if (a[0] != b[0] || a[1] != b[1] || a[2] != b[2] || a[3] != b[3] || a[4] != b[4]
              || a[5] != b[5] || a[6] != b[6] || a[7] != b[7])
            {
              result = false;
              break;
            }
          }
          for (; sz >= 2; sz -= 2, a += 2, b += 2)
          {
            if (a[0] != b[0] || a[1] != b[1])
            {
              result = false;
              break;
            }
          }
          if (sz > 0)
          {
            if (*a != *b)
              result = false;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Writes colors RGB triples, dropping the alpha byte of each A8R8G8B8 value, then pads with
    /// black up to 2^(logWidth+1) entries. colors must not exceed that size.
    /// </summary>
    private unsafe void WriteColorTable(uint[] palette, int colors, int logWidth)
    {
      int colorCount = 1 << (logWidth + 1);
      byte* header = _bufferedStream.Reserve(colorCount * 3);
      for (int i = 0; i < colors; i++)
      {
        uint color = palette[i];
        *header = (byte)(color >> 16);
        header[1] = (byte)(color >> 8);
        header[2] = (byte)color;
        header += 3;
      }
      for (int i = colors; i < colorCount; i++)
      {
        *header = 0;
        header[1] = 0;
        header[2] = 0;
        header += 3;
      }

      _bufferedStream.FlushToStream();
    }

    /// <summary>
    /// Used for DoNotDispose frames. It composites the frame onto _previous, the model of the
    /// displayed screen. When the frame has a transparent index, any pixel whose colour already
    /// matches the screen is rewritten to that index, so the encoded image has long runs that
    /// compress well.
    /// </summary>
    private unsafe void RestoreFromPrevious(Quantizer encoder, int x, int y)
    {
      int logicalScreenWidth = _previous.PixelWidth;
      // _previous is exactly logical-screen sized and the frame was clipped to fit, so the row
      // pointer stays in bounds.
      uint* pixels = _previous.PixelPointer + y * logicalScreenWidth + x;
      byte* frameData = encoder.PixelPointer;
      uint[] colors = encoder.Palette;
      int width = encoder.Width;
      int height = encoder.Height;

      int tr = encoder.TransparentIndex;
      byte trByte = (byte)tr;

      // After each row, pixels has moved by width, so adding the stride minus width reaches the
      // next row's start.
      for (int row = 0; row < height; pixels += logicalScreenWidth - width, ++row)
      {
        int k = width;
        // Without a transparent index, frame pixels can only be copied; nothing can be skipped.
        if (tr < 0)
        {
          for (; k >= 8; k -= 8)
          {
            *(pixels++) = colors[*frameData];
            *(pixels++) = colors[frameData[1]];
            *(pixels++) = colors[frameData[2]];
            *(pixels++) = colors[frameData[3]];
            *(pixels++) = colors[frameData[4]];
            *(pixels++) = colors[frameData[5]];
            *(pixels++) = colors[frameData[6]];
            *(pixels++) = colors[frameData[7]];

            frameData += 8;
          }
          for (; k != 0; --k)
          {
            *(pixels++) = colors[*frameData];
            ++frameData;
          }
        }
        else
        {
          for (; k >= 4; k -= 4)
          {
            int index = *frameData;
            // Transparent frame pixels leave the screen unchanged, so they neither update
            // _previous nor get rewritten.
            if (index != tr)
            {
              uint color = colors[index];
              if (*pixels == color)
                *frameData = trByte;
              else
                *pixels = color;
            }

            index = frameData[1];
            if (index != tr)
            {
              uint color = colors[index];
              if (pixels[1] == color)
                frameData[1] = trByte;
              else
                pixels[1] = color;
            }

            index = frameData[2];
            if (index != tr)
            {
              uint color = colors[index];
              if (pixels[2] == color)
                frameData[2] = trByte;
              else
                pixels[2] = color;
            }

            index = frameData[3];
            if (index != tr)
            {
              uint color = colors[index];
              if (pixels[3] == color)
                frameData[3] = trByte;
              else
                pixels[3] = color;
            }

            frameData += 4;
            pixels += 4;
          }
          for (; k != 0; --k)
          {
            int index = *frameData;
            if (index != tr)
            {
              uint color = colors[index];
              if (*pixels == color)
                *frameData = trByte;
              else
                *pixels = color;
            }
            ++frameData;
            ++pixels;
          }
        }
      }
    }

    /// <summary>
    /// Used for RestoreToPrevious frames. The screen reverts afterwards, so _previous is only read
    /// and never updated. Matching pixels still become transparent to help compression.
    /// </summary>
    private unsafe void RestoreFromPrevious_WithTransparency(Quantizer encoder, int x, int y)
    {
      int logicalScreenWidth = _previous.PixelWidth;
      uint* pixels = _previous.PixelPointer + y * logicalScreenWidth + x;
      byte* frameData = encoder.PixelPointer;
      uint[] colors = encoder.Palette;
      int width = encoder.Width;
      int height = encoder.Height;

      int tr = encoder.TransparentIndex;
      byte trByte = (byte)tr;

      for (int row = 0; row < height; pixels += logicalScreenWidth - width, ++row)
      {
        int k = width;
        
        for (; k >= 4; k -= 4)
        {
          int index = *frameData;
          if (index != tr && *pixels == colors[index])
            *frameData = trByte;

          index = frameData[1];
          if (index != tr && pixels[1] == colors[index])
            frameData[1] = trByte;

          index = frameData[2];
          if (index != tr && pixels[2] == colors[index])
            frameData[2] = trByte;

          index = frameData[3];
          if (index != tr && pixels[3] == colors[index])
            frameData[3] = trByte;

          frameData += 4;
          pixels += 4;
        }
        for (; k != 0; --k)
        {
          int index = *frameData;
          if (index != tr && *pixels == colors[index])
            *frameData = trByte;
          ++frameData;
          ++pixels;
        }
      }
    }

    /// <summary>
    /// LZW-encodes the frame's index bytes into GIF image data sub-blocks. The minimum code size is
    /// at least 2, because GIF does not allow 1; a 2-colour table (bitsPerPixel 0) therefore starts
    /// with 3-bit codes.
    /// </summary>
    private unsafe void WriteFrameData(Quantizer encoder, int bitsPerPixel)
    {
      _bufferedStream.WriteByte(bitsPerPixel == 0 ? (byte)2 : (byte)(bitsPerPixel + 1));
      // For bitsPerPixel 3 (16 colours), clearCode is 16, EOI is 17, the first free code is 18 and
      // codes start 5 bits wide.
      int clearCode = 1 << (bitsPerPixel == 0 ? 2 : bitsPerPixel + 1);
      int EOFCode = clearCode + 1;

      int codeSize = bitsPerPixel == 0 ? 3 : bitsPerPixel + 2;
      int maxCode = 1 << codeSize;

      WriteBits(clearCode, codeSize);

      // _lzwTable is indexed by the prefix code. Each entry heads a singly linked list of (next
      // pixel, code) children, and it must be all null at the start of every frame.
      LzwNode[] nodes = _lzwTable;
      int nextFreeIndex = clearCode + 2;
      byte* frameData = encoder.PixelPointer;
      byte* frameDataEnd = frameData + encoder.Width * encoder.Height;

      // The frame has at least one pixel because callers return early when width or height is not
      // positive, so reading the first byte is always valid.
      int index = *frameData;
      ++frameData;

      while (frameData < frameDataEnd)
      {
        // Looks up the string "index + next pixel". If it is found, the current string is extended
        // and no code is emitted.
        LzwNode current = nodes[index];

        int localIndex = *frameData;

        bool found = false;

        if (current != null)
        {
          if (current.pixelValue == localIndex)
          {
            index = current.code;
            found = true;
          }
          else
          {
            while (true)
            {
              LzwNode next = current.next;
              if (next == null)
                break;

              current = next;
              if (next.pixelValue == localIndex)
              {
                index = next.code;
                found = true;
                break;
              }
            }
          }
        }
        if (!found)
        {
          WriteBits(index, codeSize);

          // When the next free code reaches 1 << codeSize, the code width grows. At 4096, the
          // 12-bit maximum, a clear code is emitted and the dictionary is reset instead of adding
          // an entry.
          if (nextFreeIndex == maxCode)
          {
            if (nextFreeIndex == 0x1000)  // 4096
            {
              // Written at 12 bits, the current width, before the reset, as a decoder expects.
              WriteBits(clearCode, codeSize);

              // All 4096 slots are cleared because the table is full at this point.
              Array.Clear(nodes, 0, 0x1000);
              nextFreeIndex = clearCode + 2;
              codeSize = bitsPerPixel == 0 ? 3 : bitsPerPixel + 2;
              maxCode = 1 << codeSize;

              // After a reset the unmatched pixel starts a new string, and no entry is added for
              // the pair that overflowed.
              index = localIndex;
              ++frameData;
              continue;
            }
            else
            {
              ++codeSize;
              maxCode = 1 << codeSize;
            }
          }
          // current is null only when the prefix has no children; otherwise it is the last node of
          // the list after the search, so the new node is appended there.
          if (current == null)
          {
            nodes[index] = new LzwNode(localIndex, nextFreeIndex);
          }
          else
          {
            current.next = new LzwNode(localIndex, nextFreeIndex);
          }
          index = localIndex;

          ++nextFreeIndex;
        }
        ++frameData;
      }

      // Clearing only up to nextFreeIndex is enough, because node heads are stored only at prefix
      // codes below it. This keeps the next frame's table empty.
      Array.Clear(nodes, 0, nextFreeIndex);

      // The final pending string is always emitted, followed by EOI, written at the current width.
      WriteBits(index, codeSize);
      WriteBits(EOFCode, codeSize);

      FlushBits();
    }
    
    /// <summary>
    /// Packs LZW codes least-significant bit first into a 64-bit cache; each full 32-bit word goes
    /// into _bitReaders. The cache starts at 8 unused bits so that byte 0 of the array stays free
    /// for the sub-block length byte.
    /// </summary>
    private void WriteBits(int bits, int bitsCount)
    {
      int containerBits = _unusedCachedBits;

      _cachedBits |= (long)bits << containerBits;
      containerBits += bitsCount;

      if (containerBits >= 32)
      {
        int count = _bufferedBytes;
        _bitReaders[count] = (uint)_cachedBits;
        _cachedBits >>= 32;
        containerBits -= 32;

        // 64 words make 256 bytes: one length byte plus 255 data bytes, which is exactly one full
        // GIF data sub-block.
        if (count < 63)
        {
          _bufferedBytes = count + 1;
        }
        else
        {
          unsafe
          {
            fixed (uint* arrPtr = _bitReaders)
            {
              // Byte 0 was kept free by the 8-bit offset, so it is overwritten with the sub-block
              // length 255 rather than carrying data.
              byte* p = (byte*)arrPtr;
              *p = 255;
              _bufferedStream.WriteBytes(p, 256);
            }
          }
          // The next sub-block needs byte 0 free again, so the pending bits move up 8 places. For
          // example, 5 leftover bits become 13, with the low byte reserved for the length.
          containerBits += 8;
          _cachedBits <<= 8;
          _bufferedBytes = 0;
        }
      }
      _unusedCachedBits = containerBits;
    }

    private unsafe void FlushBits()
    {
      // Counts the used data bytes: the bytes still holding bits in the cache, plus 4 per stored
      // word, minus the reserved length byte. For example, 8 cache bits and 0 words give 0, so
      // nothing but the terminator is written.
      int count = (_unusedCachedBits + 7 >> 3) + (_bufferedBytes << 2) - 1;

      if (count > 0)
      {
        // Stores the partial word even though part of it may be unused; only count + 1 bytes are
        // emitted.
        _bitReaders[_bufferedBytes] = (uint)_cachedBits;
        fixed (uint* arrPtr = _bitReaders)
        {
          byte* p = (byte*)arrPtr;
          *p = (byte)count;
          _bufferedStream.WriteBytes(p, count + 1);
        }
      }

      _bufferedStream.WriteByte(0);   // block terminator
      _cachedBits = 0;
      // Restores the reserved length byte offset for the next frame's data.
      _unusedCachedBits = 8;
      _bufferedBytes = 0;
    }

    #endregion private methods

    #region private helper classes

    internal class BufferedStreamWriter : IDisposable
    {
      Stream _stream;
      unsafe byte* _buffer;

      readonly long _initialPosition;
      int _totalBytes;
      int _usedBytes;

      internal BufferedStreamWriter(Stream s)
      {
        _stream = s;
        // Reading Position requires a seekable stream; otherwise the start is taken as 0.
        _initialPosition = s.CanSeek ? s.Position : 0;
      }

      #region IDisposable

      public unsafe void Dispose()
      {
        _stream = null;
        if (_buffer != null)
        {
          Marshal.FreeHGlobal((IntPtr)_buffer);
          _buffer = null;
        }
        GC.SuppressFinalize(this);
      }

      ~BufferedStreamWriter()
      {
      }

      #endregion IDisposable

      #region properties

      internal unsafe byte* Buffer
      {
        get
        {
          return _buffer;
        }
      }

      internal int UsedLength
      {
        get
        {
          return _usedBytes;
        }
        set
        {
          _usedBytes = value;
        }
      }

      internal int Capacity
      {
        get
        {
          return _totalBytes;
        }
      }

      internal Stream BaseStream
      {
        get
        {
          return _stream;
        }
        set
        {
          _stream = value;
        }
      }

      internal long StartPosition
      {
        get
        {
          return _initialPosition;
        }
      }

      internal uint OffsetFromStart
      {
        get
        {
          return (uint)(_stream.Position - _initialPosition);
        }
      }

      #endregion properties

      #region methods

      internal void ResetLength()
      {
        _usedBytes = 0;
      }

      /// <summary>
      /// Copies the buffered bytes to the stream and empties the buffer; the capacity stays
      /// allocated.
      /// </summary>
      internal unsafe void FlushToStream()
      {
        if (_usedBytes <= 0)
          return;

        using (UnmanagedMemoryStream temp = new UnmanagedMemoryStream(_buffer, _usedBytes))
        {
          temp.CopyTo(_stream);
        }
        _usedBytes = 0;
      }

      /// <summary>
      /// Grows the unmanaged buffer with headroom: a minimum of 320 bytes, doubling below 128 KiB,
      /// and 1.5 times the size above that. Existing contents are kept by the realloc.
      /// </summary>
      internal unsafe void EnsureCapacity(int required)
      {
        if (required < 320)
          required = 320;
        else if (required < 131071)
        {
          required = required << 1;
        }
        else
        {
          required = (required >> 1) * 3;
        }

        if (_totalBytes != 0)
        {
          _buffer = (byte*)Marshal.ReAllocHGlobal((IntPtr)_buffer, (IntPtr)required);
        }
        else
        {
          _buffer = (byte*)Marshal.AllocHGlobal((IntPtr)required);
        }
        _totalBytes = required;
      }

      /// <summary>
      /// Returns a pointer to required new bytes at the end of the buffer, which the caller must
      /// fill before any further write. The pointer becomes invalid after any later call that grows
      /// the buffer. It returns null when required is not positive.
      /// </summary>
      internal unsafe byte* Reserve(int required)
      {
        if (required > 0)
        {
          int used = _usedBytes;
          int newUsed = used + required;
          if (newUsed > _totalBytes)
          {
            EnsureCapacity(newUsed);
          }
          _usedBytes = newUsed;
          return _buffer + used;
        }
        return null;
      }

      internal unsafe void WriteBytes(byte* ptr, int count)
      {
        int used = _usedBytes;
        int newUsed = used + count;
        if (newUsed > _totalBytes)
        {
          EnsureCapacity(newUsed);
        }
        _usedBytes = newUsed;
        ulong c = (ulong)count;
        System.Buffer.MemoryCopy(ptr, _buffer + used, c, c);
      }

      internal unsafe void WriteByte(int value)
      {
        int used = _usedBytes;
        int newUsed = used + 1;
        if (newUsed > _totalBytes)
        {
          EnsureCapacity(newUsed);
        }
        _usedBytes = newUsed;
        _buffer[used] = (byte)value;
      }

      internal unsafe void WriteUInt16(int value)
      {
        int used = _usedBytes;
        int newUsed = used + 2;
        if (newUsed > _totalBytes)
        {
          EnsureCapacity(newUsed);
        }
        _usedBytes = newUsed;
        byte* u = _buffer + used;
        u[0] = (byte)value;
        u[1] = (byte)(value >> 8);
      }

      #endregion methods

    }

    /// <summary>
    /// A dictionary entry: the string of its parent code followed by pixelValue is assigned code.
    /// Entries with the same parent are chained through next.
    /// </summary>
    private class LzwNode
    {
      public LzwNode next;
      public int pixelValue;
      public int code;

      internal LzwNode(int pixelValue, int code)
      {
        this.pixelValue = pixelValue;
        this.code = code;
      }
    }

    #endregion private helper classes

    #region private fields

    /// <summary>
    /// GIF LZW codes are at most 12 bits wide, giving 4096 codes.
    /// </summary>
    const int MaxCodes = 1 << 12;

    /// <summary>
    /// 64 words hold one 256-byte sub-block, with its length byte included.
    /// </summary>
    readonly uint[] _bitReaders;
    readonly LzwNode[] _lzwTable;

    private BufferedStreamWriter _bufferedStream;
    private GcBitmap _previous;

    private uint[] _globalColors;
    private byte[] _iccProfileData;
    private string _comment;
    private Encoding _commentEncoding;

    long _cachedBits;
    int _bufferedBytes;

    private int _unusedCachedBits = 8;

    private int _logicalScreenWidth;
    private int _logicalScreenHeight;

    private int _pixelAspectRatio;
    private int _loopCount;

    private int _frameIndex;

    private int _globalWidthLog;
    private int _transparentIndex;

    readonly bool _ownStream;
    private bool _allowTransparency = true;

    #endregion private fields
  }
}
