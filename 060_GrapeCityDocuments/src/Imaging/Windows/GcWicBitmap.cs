using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.WIC;
using GrapeCity.Documents.DX.Direct2D;
using GrapeCity.Documents.Devices;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.Imaging.Windows.Localization;
using LicenseKeys = GrapeCity.Documents.OpenType.LicenseManager;
using RefCounter = GrapeCity.Documents.OpenType.ReferenceCounter;

namespace GrapeCity.Documents.Imaging.Windows
{
  /// <summary>
  /// Represents an immutable image based on WIC bitmap.
  /// </summary>
  public partial class GcWicBitmap : IImage, IDisposable, OpenType.IJpegEncodable, IGcTransparencyGroup
  {
    /// <summary>
    /// Shared by every instance and advanced only through Interlocked.Increment, so concurrent
    /// constructors never hand out the same ID. The first instance gets 1, and after int.MaxValue
    /// the counter wraps to int.MinValue.
    /// </summary>
    internal static int _nextInnerId;

    //native resources -----
    GrapeCity.Documents.DX.WIC.Bitmap _wicBitmap;
    /// <summary>
    /// A null factory is what IsDisposed reports, so every path that ends the instance must clear
    /// this field.
    /// </summary>
    ImagingFactory _wicIFactory;
    /// <summary>
    /// Counts the instances sharing the factory created by InitFactory. It stays null when the
    /// caller supplied the factory, so Dispose never disposes a factory this instance does not own.
    /// </summary>
    RefCounter _factoryRef;
    Factory1 _d2DFactory;

    //resources created from Native Resources -----
    FontCache _fontCache;        //in case we use Direct2D/DirectWrite
    /// <summary>
    /// Objects from here down are built lazily by EnsureRenderTargetCreated. The render target and
    /// brush go away with the image in DiscardImage, while the rendering params and the Direct2D
    /// factory live until Dispose.
    /// </summary>
    GrapeCity.Documents.DX.DirectWrite.RenderingParams _rp;
    GrapeCity.Documents.DX.Direct2D.RenderTarget _rth;
    SolidColorBrush _solidColorBrush;
    GcWicBitmapGraphics _gallaNixGraphics;

    //variables to hold the status
    WicPixelFormat _pixelFormat = WicPixelFormat.Unknown;
    /// <summary>
    /// Pixel size, format and DPI mirror the WIC bitmap and are refreshed by CreateImage or
    /// ImportImpl. DiscardImage resets them to zero and Unknown.
    /// </summary>
    int _pixelWidth;
    int _pixelHeight;
    /// <summary>
    /// Width and Height divide by these, so 300 pixels at 144 dpi is 300 × 96 / 144 = 200
    /// device-independent units. With no image both numerator and divisor are zero and the float
    /// result is NaN.
    /// </summary>
    float _dpiX, _dpiY;

    private IGlyphPathCache _glyphPathCache;
    internal FontCache SharedFontCache => _fontCache;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public IGlyphPathCache GlyphPathCache
    {
      get { return _glyphPathCache; }
      set
      {
        _glyphPathCache = value;
      }
    }

    /// <summary>
    /// Assigned at the end of each constructor, so a constructor that throws while loading never
    /// consumes an ID.
    /// </summary>
    int _innerId;

    /// <summary>
    /// A unique ID that can be used for caching.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public int InnerID => _innerId;

    /// <summary>
    /// Initializes a new instance of the <see cref="GcWicBitmap"/> class without an image.
    /// </summary>
    public GcWicBitmap()
    {
      InitFactory();
      _innerId = Interlocked.Increment(ref _nextInnerId);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GcWicBitmap"/> class and creates an image of the specified size.
    /// </summary>
    public GcWicBitmap(int pixelWidth, int pixelHeight, bool opaque, float dpiX = 96.0f, float dpiY = 96.0f)
    {
      InitFactory();
      CreateImage(pixelWidth, pixelHeight, opaque, dpiX, dpiY);
      _innerId = Interlocked.Increment(ref _nextInnerId);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GcWicBitmap"/> class and loads an image from a stream.
    /// </summary>
    public GcWicBitmap(Stream stream, int frameIndex = 0, Rectangle? imageRect = null)
    {
      InitFactory();
      // Stream, file and byte-array loads convert to 32bpp premultiplied BGRA, one of the two
      // formats accepted by EnsureRenderTargetCreated and the ToGcBitmap methods.
      Load(stream, WicContainerFormat.Unknown, frameIndex, imageRect, new FormatConverter(WicPixelFormat.Format32bppPBGRA));
      _innerId = Interlocked.Increment(ref _nextInnerId);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GcWicBitmap"/> class and loads an image from a file.
    /// </summary>
    public GcWicBitmap(string path, int frameIndex = 0, Rectangle? imageRect = null)
    {
      InitFactory();
      // The file is closed as soon as Load returns. That works because LoadFromSource copies the
      // decoded pixels into a bitmap cached on load. FileShare.Read lets other readers keep the
      // file open meanwhile.
      using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
      {
        Load(fs, WicContainerFormat.Unknown, frameIndex, imageRect, new FormatConverter(WicPixelFormat.Format32bppPBGRA));
      }
      _innerId = Interlocked.Increment(ref _nextInnerId);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GcWicBitmap"/> class and loads an image from a byte array.
    /// </summary>
    public GcWicBitmap(byte[] bytes, int frameIndex = 0, Rectangle? imageRect = null)
    {
      InitFactory();
      // The MemoryStream wraps the caller's array without copying it. Like the file, it can be
      // closed right after Load because the pixels are already cached.
      using (MemoryStream ms = new MemoryStream(bytes))
      {
        Load(ms, WicContainerFormat.Unknown, frameIndex, imageRect, new FormatConverter(WicPixelFormat.Format32bppPBGRA));
      }
      _innerId = Interlocked.Increment(ref _nextInnerId);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GcWicBitmap"/> class and loads the content of an <see cref="GrapeCity.Documents.Drawing.Image"/>.
    /// </summary>
    public GcWicBitmap(GrapeCity.Documents.Drawing.Image image, Rectangle? imageRect = null)
    {
      if (image == null)
        throw new ArgumentNullException(nameof(image));
      // An Image whose Initialized flag is false is treated as disposed.
      if (!image.Initialized)
        throw new ObjectDisposedException(nameof(image));
      InitFactory();

      // Unknown lets WIC pick the decoder from the stream content. Encodings not listed below keep
      // this default.
      WicContainerFormat containerFormat = WicContainerFormat.Unknown;
      WicPixelFormat pixelFormat = WicPixelFormat.Format32bppPBGRA;
      switch (image.Encoding)
      {
        case ImageEncoding.Bmp:
          containerFormat = WicContainerFormat.Bmp;
          break;
        case ImageEncoding.Gif:
          containerFormat = WicContainerFormat.Gif;
          break;
        case ImageEncoding.Ico:
          containerFormat = WicContainerFormat.Ico;
          break;
        case ImageEncoding.Jpeg:
          containerFormat = WicContainerFormat.Jpeg;
          // JPEG has no alpha channel, so it is loaded as opaque 32bpp BGR instead of
          // premultiplied BGRA.
          pixelFormat = WicPixelFormat.Format32bppBGR;
          break;
        case ImageEncoding.Jpeg2k:
          throw new NotSupportedException(Strings.Jpeg2kNotSupported);
        case ImageEncoding.Png:
          containerFormat = WicContainerFormat.Png;
          break;
        case ImageEncoding.Tiff:
          containerFormat = WicContainerFormat.Tiff;
          break;
        case ImageEncoding.Webp:
          throw new NotSupportedException(Strings.WebPNotSupported);
      }

      // For any other binding nothing is loaded, and the instance ends up without an image rather
      // than throwing.
      switch (image.Binding)
      {
        case ImageBinding.FilePath:
          Load(image.FilePath, containerFormat, image.FrameIndex, imageRect, new FormatConverter(pixelFormat));
          break;
        case ImageBinding.Stream:
          // The stream may have been read before, so it is rewound to where the image data starts.
          // It is not closed here and stays owned by the Image.
          image.Stream.Seek(image.StreamStartPosition, SeekOrigin.Begin);
          Load(image.Stream, containerFormat, image.FrameIndex, imageRect, new FormatConverter(pixelFormat));
          break;
        case ImageBinding.InMemoryData:
          using (MemoryStream ms = new MemoryStream(image.InMemoryData))
          {
            Load(ms, containerFormat, image.FrameIndex, imageRect, new FormatConverter(pixelFormat));
          }
          break;
      }
      _innerId = Interlocked.Increment(ref _nextInnerId);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GcWicBitmap"/> class and copies the image from a <see cref="GcBitmap"/>.
    /// </summary>
    public GcWicBitmap(GcBitmap bitmap, ImagingFactory imagingFactory = null)
    {
      // A supplied factory is used as is. No RefCounter is created, so this instance never
      // disposes it, and the WIC availability check in InitFactory is skipped.
      if (imagingFactory != null)
        _wicIFactory = imagingFactory;
      else
        InitFactory();
      // The license is copied before Import so the copied image and the license travel together.
      _licAsm = bitmap.LicenseState;
      Import(bitmap);
      _innerId = Interlocked.Increment(ref _nextInnerId);
    }

    void InitFactory()
    {
      // _isSupported is fixed once by the static constructor. When it is false, no instance can be
      // built without a caller-supplied factory.
      if (!_isSupported)
        throw new Exception(Strings.WicNotAvailable);
      _wicIFactory = GrapeCity.Documents.DX.WIC.ImagingFactory.Create();
      // The new counter is shared with instances later made from this one by Transform. The
      // factory is disposed only when the last of them releases it.
      _factoryRef = new RefCounter();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GcWicBitmap"/> class that uses an existing WIC imaging factory.
    /// </summary>
    public GcWicBitmap(ImagingFactory imagingFactory)
    {
      // No RefCounter is created: the caller keeps ownership of the factory and must dispose it
      // after all instances using it are done.
      _wicIFactory = imagingFactory ?? throw new ArgumentNullException(nameof(imagingFactory));
      _innerId = Interlocked.Increment(ref _nextInnerId);
    }

    /// <summary>
    /// Used by Transform to create an empty instance that shares this factory and license but not
    /// the image.
    /// </summary>
    private GcWicBitmap(GcWicBitmap source)
    {
      _wicIFactory = source._wicIFactory ?? throw new Exception(Strings.SourceBitmapDisposed);
      _licAsm = source._licAsm;
      // A source built on a caller-supplied factory has no counter, and then neither does the
      // copy.
      RefCounter factoryRef = source._factoryRef;
      if (factoryRef != null)
      {
        _factoryRef = factoryRef;
        // The extra reference keeps the factory alive when the source is disposed before the copy.
        factoryRef.Increment();
      }
      _innerId = Interlocked.Increment(ref _nextInnerId);
    }

    /// <summary>
    /// Releases the resources used by this instance.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    ~GcWicBitmap()
    {
      // With disposing false nothing is released, since the body of Dispose(bool) runs only on an
      // explicit Dispose call.
      Dispose(false);
    }

    /// <summary>
    /// Releases the resources used by this instance.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      // A second Dispose finds the factory null and does nothing.
      if (disposing && _wicIFactory != null)
      {
        // The image, graphics, brush and render target go first because they were created from the
        // factories released afterwards.
        DiscardImage();
        if (_fontCache != null)
        {
          // The font cache is reference-counted because SetFontCache can share one cache among
          // instances.
          _fontCache.ReleaseReference();
          _fontCache = null;
        }
        DXUtil.Dispose(ref _rp);
        DXUtil.Dispose(ref _d2DFactory);
        // Release is called only when a counter exists. The factory is disposed only when Release
        // reports the last reference.
        if (_factoryRef != null && _factoryRef.Release())
          _wicIFactory.Dispose();
        _wicIFactory = null;
        _factoryRef = null;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance has been disposed.
    /// </summary>
    public bool IsDisposed => _wicIFactory == null;

    //public functions -----

    /// <summary>
    /// Gets the native WIC image instance.
    /// </summary>
    public GrapeCity.Documents.DX.WIC.Bitmap NativeBitmap => _wicBitmap;

    /// <summary>
    /// Gets a value indicating whether the native WIC bitmap has been created.
    /// </summary>
    public bool HasImage => _wicBitmap != null;

    /// <summary>
    /// A reference to the native WIC imaging factory.
    /// </summary>
    public ImagingFactory ImagingFactory => _wicIFactory;

    /// <summary>
    /// A <see cref="GcWicBitmapGraphics"/> instance on this image.
    /// </summary>
    public GcWicBitmapGraphics Graphics
    {
      // Non-null while a graphics object exists. Most save, export, import and palette methods
      // refuse to run in that state.
      get { return _gallaNixGraphics; }
      internal set { _gallaNixGraphics = value; }
    }

    /// <summary>
    /// Direct2D render target.
    /// </summary>
    public RenderTarget RenderTarget => _rth;

    /// <summary>
    /// Direct2D factory.
    /// </summary>
    public Factory1 D2DFactory => _d2DFactory;

    /// <summary>
    /// DirectWrite factory.
    /// </summary>
    public GrapeCity.Documents.DX.DirectWrite.Factory1 DWFactory => _fontCache?.DWFactory;

    /// <summary>
    /// Brush for Direct2D drawing.
    /// </summary>
    public SolidColorBrush Brush => _solidColorBrush;

    /// <summary>
    /// Gets the pixel format of the image.
    /// </summary>
    public WicPixelFormat PixelFormat => _pixelFormat;

    /// <summary>
    /// Gets the width, in pixels, of the image.
    /// </summary>
    public int PixelWidth => _pixelWidth;

    /// <summary>
    /// Gets the height, in pixels, of the image.
    /// </summary>
    public int PixelHeight => _pixelHeight;

    /// <summary>
    /// Gets the device-independent width, in 1/96ths of an inch, of the image.
    /// </summary>
    public float Width => _pixelWidth * 96.0f / _dpiX;

    /// <summary>
    /// Gets the device-independent height, in 1/96ths of an inch, of the image.
    /// </summary>
    public float Height => _pixelHeight * 96.0f / _dpiY;

    /// <summary>
    /// Gets the horizontal resolution, in pixels per inch, of the image.
    /// </summary>
    public float DpiX => _dpiX;

    /// <summary>
    /// Gets the vertical resolution, in pixels per inch, of the image.
    /// </summary>
    public float DpiY => _dpiY;

    /// <summary>
    /// Creates the image.
    /// </summary>
    /// <param name="pixelWidth">
    /// Width in pixels of the createed image.
    /// </param>
    /// <param name="pixelHeight">
    /// Height in pixels of the createed image.
    /// </param>
    /// <param name="opaque">
    /// A value indicating whether the created image has no alpha channel.
    /// </param>
    /// <param name="dpiX">
    /// Horizontal resolution in pixels per inch of the image.
    /// </param>
    /// <param name="dpiY">
    /// Vertical resolution in pixels per inch of the image.
    /// </param>
    /// <remarks>
    /// The color values of the image are undefined.
    /// </remarks>
    public void CreateImage(int pixelWidth, int pixelHeight, 
      bool opaque,
      float dpiX = 96.0f, float dpiY = 96.0f)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());
      // The current image is discarded before the size check, so a call with a non-positive size
      // still leaves the instance with no image.
      DiscardImage();
      if (pixelWidth <= 0 || pixelHeight <= 0)
        throw new Exception(Strings.ZeroImageSize);

      Guid pf;
      WicPixelFormat wpf;
      // Opaque images use 32bpp BGR and others 32bpp premultiplied BGRA. These are the only two
      // formats that can be drawn on or exported to GcBitmap.
      if (!opaque)
      {
        pf = GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPBGRA;
        wpf = WicPixelFormat.Format32bppPBGRA;
      }
      else
      {
        pf = GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppBGR;
        wpf = WicPixelFormat.Format32bppBGR;
      }

      // CacheOptionOnLoad allocates the pixel memory at once, so later locks and render targets
      // work on memory owned by this bitmap.
      _wicBitmap = _wicIFactory.CreateBitmap(pixelWidth, pixelHeight, 
        pf,
        BitmapCreateCacheOption.CacheOptionOnLoad);

      _dpiX = dpiX;
      _dpiY = dpiY;
      // The resolution is stored on the WIC bitmap too, keeping it in step with _dpiX and _dpiY.
      _wicBitmap.SetResolution(dpiX, dpiY);

      _pixelWidth = pixelWidth;
      _pixelHeight = pixelHeight;
      _pixelFormat = wpf;

    }

    /// <summary>
    /// Discards the current image.
    /// </summary>
    public void DiscardImage()
    {
      // Without an image there is nothing to release, and the fields are left as they are.
      if (_wicBitmap != null)
      {
        // The graphics object is disposed before the render target it draws through.
        _gallaNixGraphics?.Dispose();

        RenderTarget rth = _rth;
        if (rth != null)
        {
          // The brush exists exactly when the render target does, since both are created together,
          // and it is released before its target.
          _solidColorBrush.Dispose();
          _solidColorBrush = null;
          _rth = null;
          rth.Dispose();
        }

        _wicBitmap.Dispose();

        _wicBitmap = null;
        _pixelWidth = 0;
        _pixelHeight = 0;
        _pixelFormat = WicPixelFormat.Unknown;
        _dpiX = 0;
        _dpiY = 0;
      }
    }

    /// <summary>
    /// Sets the font cache object.
    /// </summary>
    /// <param name="fontCache">
    /// A <see cref="FontCache"/> object to add.
    /// </param>
    public void SetFontCache(FontCache fontCache)
    {
      if (fontCache == null) throw new ArgumentNullException(nameof(fontCache));

      // Passing the cache already held changes no reference counts. Otherwise the old one is
      // released and the new one gains a reference that this instance releases in Dispose.
      if (_fontCache != fontCache)
      {
        _fontCache?.ReleaseReference();
        _fontCache = fontCache;
        fontCache.AddRef();
      }
    }

    /// <summary>
    /// Creates the graphics object. One GcWicBitmap instance can create only one graphics object.
    /// </summary>
    /// <param name="backColor">
    /// A color value used by the graphics object.
    /// </param>
    /// <returns>
    /// The created graphics object.
    /// </returns>
    /// <remarks>
    /// A graphics object can be created only once on an instance of <see cref="GcWicBitmap"/>.
    /// </remarks>
    public GcWicBitmapGraphics CreateGraphics(Color? backColor = null)
    {
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.TooManyGraphics);
      return new GcWicBitmapGraphics(this, backColor);
    }

    /// <summary>
    /// Forces Direct2D support to create a render target.
    /// </summary>
    /// <returns>
    /// WIC Direct2D render target.
    /// </returns>
    /// <remarks>
    /// This method is normally used only by GallaNixGraphics. Do not call it unless you know what you are doing.
    /// </remarks>
    public RenderTarget EnsureRenderTargetCreated()
    {
      // A cached target is returned without repeating the license, image and format checks.
      if (_rth != null)
        return _rth;

      if (!GraphicsSupported)
        throw new Exception(Strings.RenderTargetNotSupported);
      // The license is checked only when a render target is first created.
      LicenseKeys.AssertLicensed(_licAsm);
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);

      //ensure direct2D factory
      GrapeCity.Documents.DX.Direct2D.PixelFormat pixelFormat;
      // Drawing is limited to the two 32bpp formats mapped to Direct2D pixel formats here. An
      // image in any other format must be converted first.
      if (_pixelFormat == WicPixelFormat.Format32bppPBGRA)
      {
        pixelFormat = GallaNixGraphics.PremultipliedPixelFormat;
      }
      else if (_pixelFormat == WicPixelFormat.Format32bppBGR)
      {
        pixelFormat = GallaNixGraphics.OpaquePixelFormat;
      }
      else
        throw new Exception(Strings.WrongDrawingPixelFormat);

      // A cache set through SetFontCache takes precedence. Otherwise one is created here and
      // released in Dispose.
      if (_fontCache == null)
        _fontCache = new FontCache();
      // A single-threaded Direct2D factory does not serialize calls, so its render target must be
      // used from one thread at a time.
      if (_d2DFactory == null)
        _d2DFactory = Factory1.Create(FactoryType.SingleThreaded);

      //ensure rendering params
      if (_rp == null)
      {
        // The system defaults are read from a temporary params object. This keeps gamma, contrast,
        // ClearType level and pixel geometry, and only the rendering mode becomes Natural. _rp
        // survives DiscardImage and is reused by later render targets.
        var rp = GrapeCity.Documents.DX.DirectWrite.RenderingParams.Create(_fontCache.DWFactory);
        _rp = GrapeCity.Documents.DX.DirectWrite.RenderingParams.Create(_fontCache.DWFactory, rp.GetGamma(), rp.GetEnhancedContrast(), rp.GetClearTypeLevel(), rp.GetPixelGeometry(), GrapeCity.Documents.DX.DirectWrite.RenderingMode.Natural);
        rp.Dispose();
      }

      // Uses software rendering with the same properties the static constructor probed, so
      // GraphicsSupported reflects this exact call. The DPI makes one Direct2D unit one pixel at
      // 96 dpi and 1.5 pixels at 144 dpi.
      RenderTargetProperties rtp = new RenderTargetProperties(
        RenderTargetType.Software,
        pixelFormat,
        _dpiX, _dpiY,
        RenderTargetUsage.None,
        FeatureLevel.Default);

      var WicRenderTarget = _d2DFactory.CreateWicBitmapRenderTarget(_wicBitmap, ref rtp);

      WicRenderTarget.SetTextRenderingParams(_rp);
      // Grayscale antialiasing is used because Direct2D ClearType text needs an opaque target, and
      // this target may carry alpha.
      WicRenderTarget.SetTextAntialiasMode(TextAntialiasMode.GrayScale);

      _rth = WicRenderTarget;

      //ensure brush
      _solidColorBrush = WicRenderTarget.CreateSolidColorBrush(ColorF.Black);

      return WicRenderTarget;
    }

    /// <summary>
    /// Sets the DPI pixel density for <see cref="NativeBitmap"/>. 
    /// </summary>
    /// <param name="dpi">
    /// The DPI pixel density for <see cref="NativeBitmap"/>.
    /// </param>
    /// <remarks>
    /// <para>
    /// This method sets physical resolution of the previously created <see cref="NativeBitmap"/> object.
    /// The initial resolution is 96 dpi.
    /// To produce high-quality antialiasing text rendering on Windows 10, set the value to 144 for HiDPI devices.
    /// </para>
    /// </remarks>
    /// <seealso cref="DpiX"/> <seealso cref="DpiY"/>
    public void SetDpi(float dpi)
    {
      SetDpi(dpi, dpi);
    }

    /// <summary>
    /// Sets the DPI pixel density for <see cref="NativeBitmap"/>. 
    /// </summary>
    /// <param name="dpiX">
    /// The horizontal DPI pixel density for <see cref="NativeBitmap"/>.
    /// </param>
    /// <param name="dpiY">
    /// The vertical DPI pixel density for <see cref="NativeBitmap"/>.
    /// </param>
    /// <remarks>
    /// <para>
    /// This method sets physical resolution of the previously created <see cref="NativeBitmap"/> object.
    /// The initial resolution is 96 dpi.
    /// To produce high-quality antialiasing text rendering on Windows 10, set the value to 144 for HiDPI devices.
    /// </para>
    /// </remarks>
    /// <seealso cref="DpiX"/> <seealso cref="DpiY"/>
    public void SetDpi(float dpiX, float dpiY)
    {
      // Requires an image. An existing render target is updated as well, so later drawing uses the
      // new scale. The pixel size stays the same, so Width and Height change.
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      _wicBitmap.SetResolution(dpiX, dpiY);
      if (_rth != null)
        _rth.SetDpi(dpiX, dpiY);
      _dpiX = dpiX;
      _dpiY = dpiY;
    }

    /// <summary>
    /// Gets the number of bytes per image row.
    /// </summary>
    /// <returns></returns>
    /// <remarks>
    /// This method is for internal use. Do not call it unless you know what you are doing.
    /// </remarks>
    public int GetImageStride()
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      int r;
      // Locking the whole image for reading is how WIC exposes the stride. The stride can exceed
      // the pixel width times bytes per pixel because rows may be padded.
      using (var bl = _wicBitmap.Lock(IntPtr.Zero, BitmapLockFlags.Read))
      {
        r = bl.GetStride();
      }
      return r;
    }

    /// <summary>
    /// Opens an image from a stream.
    /// </summary>
    /// <param name="stream">
    /// A <see cref="Stream"/> object from which to load the image.
    /// </param>
    /// <remarks>
    /// If the stream is backed by a Win32 HGLOBAL, the decoder will decode on demand, caching only what it needs. The stream must remain alive during the lifetime of the decoder.
    /// </remarks>
    public void Load(Stream stream, params BaseTransform[] transforms)
    {
      // No container hint, frame 0 and the whole image. Unless the caller passes a converter, the
      // loaded pixel format is whatever the decoder yields, which may rule out drawing and
      // GcBitmap export.
      Load(stream, WicContainerFormat.Unknown, 0, null, transforms);
    }

    /// <summary>
    /// Opens an image from a stream.
    /// </summary>
    /// <param name="stream">
    /// A <see cref="Stream"/> object from which to load the image.
    /// </param>
    /// <param name="containerFormat">
    /// A <see cref="WicContainerFormat"/> enumeration value defining the decoder type.
    /// </param>
    public void Load(Stream stream, WicContainerFormat containerFormat, int frameIndex, Rectangle? imageRect, params BaseTransform[] transforms)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());
      // Discarding first means a failed decode leaves the instance with no image rather than the
      // previous one.
      DiscardImage();

      WicStream wicStream = null;
      BitmapFrameDecode frameDecode = null;
      BitmapDecoder decoder = null;

      // An explicit container forces that decoder. Unknown or any other value leaves decoder null,
      // so WIC chooses one from the data.
      switch (containerFormat)
      {
        case WicContainerFormat.Bmp:
          decoder = GrapeCity.Documents.DX.WIC.BmpBitmapDecoder.Create(_wicIFactory);
          break;
        case WicContainerFormat.Gif:
          decoder = GrapeCity.Documents.DX.WIC.GifBitmapDecoder.Create(_wicIFactory);
          break;
        case WicContainerFormat.Ico:
          decoder = _wicIFactory.CreateDecoder(ContainerFormatGuids.Ico);
          break;
        case WicContainerFormat.Jpeg:
          decoder = GrapeCity.Documents.DX.WIC.JpegBitmapDecoder.Create(_wicIFactory);
          break;
        case WicContainerFormat.JpegXR:
          decoder = WmpBitmapDecoder.Create(_wicIFactory);
          break;
        case WicContainerFormat.Png:
          decoder = GrapeCity.Documents.DX.WIC.PngBitmapDecoder.Create(_wicIFactory);
          break;
        case WicContainerFormat.Tiff:
          decoder = GrapeCity.Documents.DX.WIC.TiffBitmapDecoder.Create(_wicIFactory);
          break;
      }

      // Whether decoding succeeds or not, the stream wrapper, frame and decoder are released in
      // finally. The result survives because LoadFromSource copies the pixels into a bitmap cached
      // on load.
      try
      {
        wicStream = WicStream.Create(_wicIFactory, stream);

        var dOptions = DecodeOptions.CacheOnDemand;
        if (decoder == null)
        {
          decoder = GrapeCity.Documents.DX.WIC.BitmapDecoder.Create(_wicIFactory, wicStream, dOptions);
        }
        else
        {
          decoder.Initialize(wicStream, dOptions);
        }

        // frameIndex picks a frame in multi-frame containers such as GIF and TIFF.
        frameDecode = decoder.GetFrame(frameIndex);
        this.LoadFromSource(frameDecode, imageRect, transforms);
      }
      finally
      {
        DXUtil.Dispose(ref frameDecode);
        DXUtil.Dispose(ref wicStream);
        DXUtil.Dispose(ref decoder);
      }
    }

    /// <summary>
    /// Opens an image from a file.
    /// </summary>
    /// <param name="path">
    /// The file path from which to load the image.
    /// </param>
    public void Load(string path, params BaseTransform[] transforms)
    {
      using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
      {
        Load(fs, transforms);
      }
    }

    /// <summary>
    /// Opens an image from a file.
    /// </summary>
    /// <param name="path">
    /// The file path from which to load the image.
    /// </param>
    /// <param name="containerFormat">
    /// A <see cref="WicContainerFormat"/> enumeration value containing the decoder type.
    /// </param>
    public void Load(string path, WicContainerFormat containerFormat, int frameIndex, Rectangle? imageRect, params BaseTransform[] transforms)
    {
      using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
      {
        Load(fs, containerFormat, frameIndex, imageRect, transforms);
      }
    }

    /// <summary>
    /// Saves the image to a stream.
    /// </summary>
    public void Save(Stream stream, WicContainerFormat format, BaseOptions options = null)
    {
      // options is cast to the type matching the format. Null passes through, a different options
      // type throws InvalidCastException, and formats without an encoder here, such as Ico, throw
      // ArgumentException.
      switch (format)
      {
        case WicContainerFormat.Bmp:
          SaveAsBmp(stream, (BmpOptions)options);
          break;
        case WicContainerFormat.Gif:
          SaveAsGif(stream, (GifOptions)options);
          break;
        case WicContainerFormat.Jpeg:
          SaveAsJpeg(stream, (JpegOptions)options);
          break;
        case WicContainerFormat.JpegXR:
          SaveAsJpegXR(stream, (JpegXROptions)options);
          break;
        case WicContainerFormat.Png:
          SaveAsPng(stream, (PngOptions)options);
          break;
        case WicContainerFormat.Tiff:
          SaveAsTiff(stream, (TiffOptions)options);
          break;
        default:
          throw new ArgumentException(string.Format(Strings.NoEncoderForFormat, format), nameof(format));
      }
    }

    /// <summary>
    /// Saves the image to a stream in the Windows Bitmap format.
    /// </summary>
    public void SaveAsBmp(Stream stream, BmpOptions options = null)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      // Saving is refused while a graphics object exists on this image.
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      using (BmpBitmapEncoder encoder = GrapeCity.Documents.DX.WIC.BmpBitmapEncoder.Create(_wicIFactory, stream))
      {
        // Encoder options must be set between creating the frame and Initialize, because WIC reads
        // them at initialization.
        BitmapFrameEncode frame = BitmapFrameEncode.Create(encoder);
        if (options != null)
        {
          if (options.EnableV5Header32bppBGRA.HasValue)
            frame.Options.EnableV5Header32bppBGRA = options.EnableV5Header32bppBGRA.Value;
        }
        frame.Initialize();
        // Without SourceRect the whole image is written. Otherwise the rectangle is passed as a
        // pointer to a stack copy that lives only for the WriteSource call.
        if (options == null || options.SourceRect == null)
        {
          frame.WriteSource(_wicBitmap, IntPtr.Zero);
        }
        else
        {
          unsafe
          {
            var rc = new IntRectangle(options.SourceRect.Value);
            frame.WriteSource(_wicBitmap, new IntPtr(&rc));
          }
        }
        // The frame is committed before the encoder. WIC finishes the output only at the encoder
        // commit.
        frame.Commit();
        encoder.Commit();

        frame.Dispose();
      }
    }

    /// <summary>
    /// Saves the image to a stream in the Windows GIF format.
    /// </summary>
    public void SaveAsGif(Stream stream, GifOptions options = null)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      using (GifBitmapEncoder encoder = GrapeCity.Documents.DX.WIC.GifBitmapEncoder.Create(_wicIFactory, stream))
      {
        BitmapFrameEncode frame = BitmapFrameEncode.Create(encoder);

        frame.Initialize();
        if (options == null || options.SourceRect == null)
        {
          frame.WriteSource(_wicBitmap, IntPtr.Zero);
        }
        else
        {
          unsafe
          {
            var rc = new IntRectangle(options.SourceRect.Value);
            frame.WriteSource(_wicBitmap, new IntPtr(&rc));
          }
        }
        frame.Commit();
        encoder.Commit();

        frame.Dispose();
      }
    }

    /// <summary>
    /// Saves the image to a stream in the JPEG format.
    /// </summary>
    public void SaveAsJpeg(Stream stream, JpegOptions options = null)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      using (JpegBitmapEncoder encoder = GrapeCity.Documents.DX.WIC.JpegBitmapEncoder.Create(_wicIFactory, stream))
      {
        BitmapFrameEncode frame = BitmapFrameEncode.Create(encoder);
        if (options != null)
        {
          if (options.ImageQuality != null)
            frame.Options.ImageQuality = options.ImageQuality.Value;
          if (options.TransformOptions != null)
            frame.Options.BitmapTransform = options.TransformOptions.Value;
          if (options.SuppressApp0 != null)
            frame.Options.SuppressApp0 = options.SuppressApp0.Value;
        }
        frame.Initialize();
        if (options == null || options.SourceRect == null)
        {
          frame.WriteSource(_wicBitmap, IntPtr.Zero);
        }
        else
        {
          unsafe
          {
            var rc = new IntRectangle(options.SourceRect.Value);
            frame.WriteSource(_wicBitmap, new IntPtr(&rc));
          }
        }

        frame.Commit();
        encoder.Commit();

        frame.Dispose();
      }
    }

    /// <summary>
    /// Saves the image to a stream in the JPEG XR format.
    /// </summary>
    public void SaveAsJpegXR(Stream stream, JpegXROptions options = null)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);

      using (WmpBitmapEncoder encoder = WmpBitmapEncoder.Create(_wicIFactory, stream))
      {
        BitmapFrameEncode frame = BitmapFrameEncode.Create(encoder);
        if (options != null)
        {
          if (options.AlphaDataDiscard != null)
            frame.Options.AlphaDataDiscard = options.AlphaDataDiscard.Value;
          if (options.AlphaQuality != null)
            frame.Options.AlphaQuality = options.AlphaQuality.Value;
          if (options.TransformOptions != null)
            frame.Options.BitmapTransform = options.TransformOptions.Value;
          if (options.CompressedDomainTranscode != null)
            frame.Options.CompressedDomainTranscode = options.CompressedDomainTranscode.Value;
          if (options.FrequencyOrder != null)
            frame.Options.FrequencyOrder = options.FrequencyOrder.Value;
          if (options.HorizontalTileSlices != null)
            frame.Options.HorizontalTileSlices = options.HorizontalTileSlices.Value;
          if (options.IgnoreOverlap != null)
            frame.Options.IgnoreOverlap = options.IgnoreOverlap.Value;
          if (options.ImageDataDiscard != null)
            frame.Options.ImageDataDiscard = options.ImageDataDiscard.Value;
          if (options.ImageQuality != null)
            frame.Options.ImageQuality = options.ImageQuality.Value;
          if (options.InterleavedAlpha != null)
            frame.Options.InterleavedAlpha = options.InterleavedAlpha.Value;
          if (options.Lossless != null)
            frame.Options.Lossless = options.Lossless.Value;
          if (options.Overlap != null)
            frame.Options.Overlap = options.Overlap.Value;
          if (options.ProgressiveMode != null)
            frame.Options.ProgressiveMode = options.ProgressiveMode.Value;
          if (options.Quality != null)
            frame.Options.Quality = options.Quality.Value;
          if (options.StreamOnly != null)
            frame.Options.StreamOnly = options.StreamOnly.Value;
          if (options.Subsampling != null)
            frame.Options.Subsampling = options.Subsampling.Value;
          if (options.UseCodecOptions != null)
            frame.Options.UseCodecOptions = options.UseCodecOptions.Value;
          if (options.VerticalTileSlices != null)
            frame.Options.VerticalTileSlices = options.VerticalTileSlices.Value;
        }
        frame.Initialize();
        if (options == null || options.SourceRect == null)
        {
          frame.WriteSource(_wicBitmap, IntPtr.Zero);
        }
        else
        {
          unsafe
          {
            var rc = new IntRectangle(options.SourceRect.Value);
            frame.WriteSource(_wicBitmap, new IntPtr(&rc));
          }
        }

        frame.Commit();
        encoder.Commit();

        frame.Dispose();
      }
    }

    /// <summary>
    /// Saves the image to a stream in the Windows PNG format.
    /// </summary>
    public void SaveAsPng(Stream stream, PngOptions options = null)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      using (PngBitmapEncoder encoder = GrapeCity.Documents.DX.WIC.PngBitmapEncoder.Create(_wicIFactory, stream))
      {
        BitmapFrameEncode frame = BitmapFrameEncode.Create(encoder);
        if (options != null)
        {
          if (options.Interlace.HasValue)
            frame.Options.InterlaceOption = options.Interlace.Value;
          if (options.Filter.HasValue)
            frame.Options.FilterOption = options.Filter.Value;
        }
        frame.Initialize();
        if (options == null || options.SourceRect == null)
        {
          frame.WriteSource(_wicBitmap, IntPtr.Zero);
        }
        else
        {
          unsafe
          {
            var rc = new IntRectangle(options.SourceRect.Value);
            frame.WriteSource(_wicBitmap, new IntPtr(&rc));
          }
        }
        frame.Commit();
        encoder.Commit();

        frame.Dispose();
      }
    }

    /// <summary>
    /// Saves the image to a stream in the Windows TIFF format.
    /// </summary>
    public void SaveAsTiff(Stream stream, TiffOptions options = null)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);
      using (TiffBitmapEncoder encoder = GrapeCity.Documents.DX.WIC.TiffBitmapEncoder.Create(_wicIFactory, stream))
      {
        BitmapFrameEncode frame = BitmapFrameEncode.Create(encoder);
        if (options != null)
        {
          if (options.CompressionQuality != null)
            frame.Options.CompressionQuality = options.CompressionQuality.Value;
          if (options.TiffCompressionMethod != null)
            frame.Options.TiffCompressionMethod = options.TiffCompressionMethod.Value;
        }
        frame.Initialize();
        if (options == null || options.SourceRect == null)
        {
          frame.WriteSource(_wicBitmap, IntPtr.Zero);
        }
        else
        {
          unsafe
          {
            var rc = new IntRectangle(options.SourceRect.Value);
            frame.WriteSource(_wicBitmap, new IntPtr(&rc));
          }
        }
        frame.Commit();
        encoder.Commit();

        frame.Dispose();
      }
    }

    /// <summary>
    /// Saves the image to a file.
    /// </summary>
    public void Save(string fileName, WicContainerFormat format, BaseOptions options = null)
    {
      switch (format)
      {
        case WicContainerFormat.Bmp:
          SaveAsBmp(fileName, (BmpOptions)options);
          break;
        case WicContainerFormat.Gif:
          SaveAsGif(fileName, (GifOptions)options);
          break;
        case WicContainerFormat.Jpeg:
          SaveAsJpeg(fileName, (JpegOptions)options);
          break;
        case WicContainerFormat.JpegXR:
          SaveAsJpegXR(fileName, (JpegXROptions)options);
          break;
        case WicContainerFormat.Png:
          SaveAsPng(fileName, (PngOptions)options);
          break;
        case WicContainerFormat.Tiff:
          SaveAsTiff(fileName, (TiffOptions)options);
          break;
        default:
          throw new ArgumentException(string.Format(Strings.NoEncoderForFormat, format), nameof(format));
      }
    }

    /// <summary>
    /// Saves the image to a file in the Windows Bitmap format.
    /// </summary>
    public void SaveAsBmp(string fileName, BmpOptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsBmp(fs, options);
      }
    }

    /// <summary>
    /// Saves the image to a file in the Windows GIF format.
    /// </summary>
    public void SaveAsGif(string fileName, GifOptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsGif(fs, options);
      }
    }

    /// <summary>
    /// Saves the image to a file in the Windows JPEG format.
    /// </summary>
    public void SaveAsJpeg(string fileName, JpegOptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsJpeg(fs, options);
      }
    }

    /// <summary>
    /// Saves the image to a file in the JPEG XR format.
    /// </summary>
    public void SaveAsJpegXR(string fileName, JpegXROptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsJpegXR(fs, options);
      }
    }

    /// <summary>
    /// Saves the image to a file in the Windows PNG format.
    /// </summary>
    public void SaveAsPng(string fileName, PngOptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsPng(fs, options);
      }
    }

    /// <summary>
    /// Saves the image to a file in the Windows TIFF format.
    /// </summary>
    public void SaveAsTiff(string fileName, TiffOptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsTiff(fs, options);
      }
    }

    /// <summary>
    /// Reports whether an image is present, unlike IsDisposed, which reports whether the instance
    /// itself was disposed.
    /// </summary>
    bool IImage.Disposed => _wicBitmap == null;

    int IImage.Width => _pixelWidth;

    int IImage.Height => _pixelHeight;

    float IImage.HorizontalResolution => _dpiX;

    float IImage.VerticalResolution => _dpiY;

    GcBitmap IImage.ToGcBitmap(out bool success)
    {
      // Both IImage overloads always report success and always ask for straight alpha, whatever
      // updatePixelFormat says.
      success = true;
      return ToGcBitmap(true);
    }

    GcBitmap IImage.ToGcBitmap(bool updatePixelFormat, out bool success)
    {
      success = true;
      return ToGcBitmap(true);
    }

    void IImage.ToGcBitmap(GcBitmap bmp)
    {
      ToGcBitmap(bmp, true);
    }

    void IGcTransparencyGroup.Clear()
    {
      // Needs an existing render target. All-zero ARGB is fully transparent, which in
      // premultiplied form is all zero bytes.
      _rth.Clear(new ColorF(0x00000000));  //clear with transparent color
    }

    GcGraphics IGcTransparencyGroup.Graphics => Graphics;

    /// <summary>
    /// No rotation or EXIF profile is carried with this image.
    /// </summary>
    FlipRotateAction IImage.Rotation => FlipRotateAction.None;

    ExifProfile IImage.ExifProfile => null;

    MemoryStream OpenType.IJpegEncodable.ToStream(int quality)
    {
      // Quality is 0 to 100 here and is scaled to WIC's 0 to 1 range, so 75 becomes 0.75.
      if (quality < 0 || quality > 100)
        throw new Exception(Strings.WrongJpegQuality);
      MemoryStream ms = new MemoryStream();
      SaveAsJpeg(ms, new JpegOptions() { ImageQuality = quality * 0.01f });
      // Rewound so the caller reads the JPEG from its start. The caller owns and disposes the
      // stream.
      ms.Position = 0;
      return ms;
    }
  }
}
