using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.DX.DXGI;
using GrapeCity.Documents.DX.Direct2D;
using GrapeCity.Documents.DX.DirectWrite;
using GrapeCity.Documents.DX.WIC;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.Devices;
using GrapeCity.Documents.Imaging.Windows.Localization;
using System.Runtime.CompilerServices;
using System.Reflection;
using LicenseData = GrapeCity.Documents.OpenType.LicenseInfo;
using LicenseKeys = GrapeCity.Documents.OpenType.LicenseManager;

namespace GrapeCity.Documents.Imaging.Windows
{
  /// <summary>
  /// Represents an image in the Direct2D/WIC format.
  /// </summary>
  /// <remarks>
  /// Assign this object to the <see cref="GcGraphics.DrawImage(IImage, float, float)"/> method to draw the content of this object.
  /// To draw this object as a part of another <see cref="GcGraphics"/> object, call the <see cref="CreateGraphics(Nullable{System.Drawing.Color})"/> method to 
  /// get the <see cref="RenlaBex2DBitmapGraphics"/> object for drawing this object.
  /// </remarks>
  public class RenlaBex2DBitmap : IDisposable, IGcTransparencyGroup, IImage
  {
    #region static

    internal static readonly GrapeCity.Documents.DX.Direct2D.PixelFormat DefaultPixelFormat = new DX.Direct2D.PixelFormat(GrapeCity.Documents.DX.DXGI.Format.B8G8R8A8_UNorm, GrapeCity.Documents.DX.Direct2D.AlphaMode.Premultiplied);
    private static bool _licensed;

    #endregion

    private LicenseData _licenseVerifyInfo;
    private GrapeCity.Documents.DX.Direct2D.Device _device;
    private GrapeCity.Documents.DX.Direct2D.Factory1 _dxFactory;
    private GraphicsDeviceSet _defaultFactory;
    private FontCache _fontCache;
    private IGlyphPathCache _glyphPathCache;
    internal GrapeCity.Documents.DX.Direct2D.DeviceContext deviceContext;
    internal GrapeCity.Documents.DX.Direct2D.BitmapProperties1 bitmapProperties;
    private int _pixelWidth;
    private int _pixelheight;
    internal GrapeCity.Documents.DX.Direct2D.Bitmap1 nativeBitmap;
    internal RenlaBex2DBitmapGraphics activeGraphics;

    /// <summary>
    /// Sets the license key for the DLL.
    /// </summary>
    /// <param name="key">The license key.</param>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static void SetLicenseKey(string key)
    {
      // NoInlining on this method keeps GetCallingAssembly reporting the assembly that called
      // SetLicenseKey. If the method were inlined, the frame of the caller's caller could be
      // reported instead.
      var asm = System.Reflection.Assembly.GetCallingAssembly();
      var isFromOutside = OpenType.LicenseValidator2.IsGrapeCityAssembly(asm, false);

      // The result of the calling-assembly check is passed to both calls below, so the key is
      // judged against the same caller each time.
      OpenType.LicenseValidator2.ValidateLicense(isFromOutside, key, true);

      LicenseKeys.c(key, isFromOutside);
    }

    /// <summary>
    /// Applies the license key to this object.
    /// </summary>
    /// <param name="key">The license key.</param>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public void ApplyLicenseKey(string key)
    {
      // NoInlining applies here for the same reason as in SetLicenseKey: the calling assembly must
      // be the direct caller.
      var asm = System.Reflection.Assembly.GetCallingAssembly();
      var isFromOutside = OpenType.LicenseValidator2.IsGrapeCityAssembly(asm, false);

      OpenType.LicenseValidator2.ValidateLicense(isFromOutside, key, true);

      // Unlike SetLicenseKey, the result is stored on this instance only, and IsLicensed and
      // ToGcBitmap read it from there.
      _licenseVerifyInfo = LicenseKeys.d(key, isFromOutside);
    }

    [Browsable(false)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool IsLicensed
    {
      get 
      {
        return LicenseKeys.a(_licenseVerifyInfo);
      }
    }

    internal LicenseData License
    {
      get { return _licenseVerifyInfo; }
      set { _licenseVerifyInfo = value; }
    }

    /// <summary>
    /// Runs once per process. It creates a device set only to learn whether one can be created at
    /// all, then releases it at once. Every constructor depends on the flag through
    /// InitializeDevices.
    /// </summary>
    static RenlaBex2DBitmap()
    {
      var df = GraphicsDeviceSet.Create();
      _licensed = df != null;
      df?.Dispose();
    }

    private void InitializeDevices(GrapeCity.Documents.DX.Direct2D.Device device, GrapeCity.Documents.DX.Direct2D.Factory1 factory)
    {
      // Fails fast with the same message as a failed device creation when the one-time probe in
      // the static constructor found no device set.
      if (!_licensed) throw new Exception(Strings.D2DNotAvailable);

      // A null device means this object owns a device set of its own, which Dispose releases. A
      // passed-in device and factory are only referenced, and Dispose drops them without releasing
      // them.
      if (device == null)
      {
        _defaultFactory = GraphicsDeviceSet.Create();
        if (_defaultFactory == null) 
          throw new Exception(Strings.D2DNotAvailable);
        _device = _defaultFactory.D2dDevice;
        _dxFactory = _defaultFactory.Factory;
      }
      else
      {
        _device = device;
        _dxFactory = factory;
      }
      // Each instance gets its own device context, even when the device is shared. Bitmaps are
      // created through this context.
      deviceContext = DX.Direct2D.DeviceContext.Create(_device, DX.Direct2D.DeviceContextOptions.None);
    }

    /// <summary>
    /// Shared by every SaveAs method. The encoder delegate picks the container format, and
    /// actionOptions copies format-specific settings onto the frame. actionOptions runs only when
    /// options is non-null, so the lambdas may dereference options without a null check.
    /// </summary>
    private void SaveImage(Stream stream, BaseOptions options, Func<ImagingFactory2, Stream, BitmapEncoder> encoder, Action<BitmapFrameEncode> actionOptions)
    {
      if (nativeBitmap == null) throw new Exception(Strings.D2DImageRequired);

      // Drawing that is still open is ended first, so pending commands reach the bitmap before it
      // is read. The flag is kept so that drawing is reopened afterwards and the caller's graphics
      // object stays usable.
      bool endDraw = activeGraphics?.IsDrawing == true;
      if (endDraw)
      {
        activeGraphics.EndDraw();
      }
      using (var imagingFactory = ImagingFactory2.Create())
      {
        using (var bitmapEncoder = encoder(imagingFactory, stream))
        {
          using (var bitmapFrameEncode = BitmapFrameEncode.Create(bitmapEncoder))
          {
            // Defaults to the whole image. options.SourceRect replaces both the offset and the
            // size, so the saved file has the rectangle's dimensions, for example 100x50 for a
            // rectangle at (10, 20) sized 100x50.
            System.Drawing.Rectangle sourceRein = new System.Drawing.Rectangle(0, 0, PixelWidth, PixelHeight);
            if (options != null)
            {
              // Frame options must be set before Initialize, which applies them to the frame.
              actionOptions?.Invoke(bitmapFrameEncode);
              if (options.SourceRect.HasValue)
              {
                sourceRein = options.SourceRect.Value;
              }
            }
            bitmapFrameEncode.Initialize();
            var wicPixelFormat = GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA;
            // Passed by ref because the encoder may replace the requested format with the nearest
            // one it supports.
            bitmapFrameEncode.SetPixelFormat(ref wicPixelFormat);
            bitmapFrameEncode.SetSize(sourceRein.Width, sourceRein.Height);
            using (var imageEncoder = ImageEncoder.Create(imagingFactory, _device))
            {
              // The pixel format and DPI come from the stored bitmap properties. These are either
              // set by CreateImage or derived from the file in Load.
              imageEncoder.WriteFrame(
                nativeBitmap,
                bitmapFrameEncode,
                new GrapeCity.Documents.DX.WIC.ImageParameters(
                  bitmapProperties.PixelFormat,
                  bitmapProperties.DpiX,
                  bitmapProperties.DpiY,
                  sourceRein.X,
                  sourceRein.Y,
                  sourceRein.Width,
                  sourceRein.Height
                ));
            }
            // The frame must be committed before the encoder. Reversing these two calls leaves the
            // frame out of the stream.
            bitmapFrameEncode.Commit();
            bitmapEncoder.Commit();
          }
        }
      }
      if (endDraw)
      {
        activeGraphics.BeginDraw();
      }
    }

    /// <summary>
    /// The finalizer passes false, and Dispose(false) releases nothing. Native objects are freed
    /// only through an explicit Dispose.
    /// </summary>
    ~RenlaBex2DBitmap()
    {
      Dispose(false);
    }

    #region ctor／Dispose

    /// <summary>
    /// Initiates a new instance of the <see cref="RenlaBex2DBitmap"/> class.
    /// </summary>
    public RenlaBex2DBitmap()
    {
      InitializeDevices(null, null);
    }

    /// <summary>
    /// Initiates a new instance of the <see cref="RenlaBex2DBitmap"/> class.
    /// </summary>
    /// <param name="pixelWidth">The pixel width of this object.</param>
    /// <param name="pixelHeight">The pixel height of this object.</param>
    /// <param name="dpiX">The horizontal DPI resolution of this object.</param>
    /// <param name="dpiY">The vertical DPI resolution of this object.</param>
    public RenlaBex2DBitmap(int pixelWidth, int pixelHeight, float dpiX = 96f, float dpiY = 96f)
    {
      InitializeDevices(null, null);
      CreateImage(pixelWidth, pixelHeight, dpiX, dpiY);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenlaBex2DBitmap(GrapeCity.Documents.DX.Direct2D.Device device, GrapeCity.Documents.DX.Direct2D.Factory1 factory)
    {
      InitializeDevices(device, factory);
    }

    /// <summary>
    /// Releases the unmanaged resources and disposes of the managed resources used by the <see cref="RenlaBex2DBitmap"/> object.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      // Graphics goes first because it draws into nativeBitmap. The bitmap and the context are
      // released before the device set that created them.
      if (disposing)
      {
        DXUtil.Dispose(ref activeGraphics);
        DXUtil.Dispose(ref nativeBitmap);
        DXUtil.Dispose(ref deviceContext);
        DXUtil.Dispose(ref _defaultFactory);
        if (_fontCache != null)
        {
          _fontCache.ReleaseReference();
          _fontCache = null;
        }
        // Clearing _device is what makes IsDisposed true. CreateImage and Load check IsDisposed
        // before anything else.
        _device = null;
        _dxFactory = null;
        _glyphPathCache = null;
      }
    }

    #endregion

    /// <summary>
    /// Pairs with ResumeDrawing. Pass the returned value back so that drawing is reopened only if
    /// it was open here.
    /// </summary>
    internal bool SuspendDrawing()
    {
      bool endDraw = activeGraphics?.IsDrawing == true;
      if (endDraw)
      {
        activeGraphics.EndDraw();
      }
      return endDraw;
    }

    internal void ResumeDrawing(bool value)
    {
      if (value)
        activeGraphics.BeginDraw();
    }

    void IGcTransparencyGroup.Clear()
    {
      // Transparent black is all zeros in the premultiplied format. The clear acts on whatever
      // target the device context currently has.
      deviceContext.Clear(new ColorF(0, 0, 0, 0));
    }

    #region public method

    /// <summary>
    /// Releases all resources used by the <see cref="RenlaBex2DBitmap"/>.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Sets the object that is used as the font cache of this object.
    /// </summary>
    /// <param name="fontCache">The object that is to be used as the font cache.</param>
    public void SetFontCache(FontCache fontCache)
    {
      if (fontCache == null)
        throw new ArgumentNullException(nameof(fontCache));
      // Passing the cache already in use is a no-op, so its reference count is not raised twice.
      // Otherwise the old cache loses one reference and the new one gains one.
      if (_fontCache != fontCache)
      {
        this._fontCache?.ReleaseReference();
        this._fontCache = fontCache;
        fontCache.AddRef();
      }
    }

    /// <summary>
    /// Discards the image contained by this object.
    /// </summary>
    /// <remarks>
    /// This method is used when you create a new image only when the image size changed from the previous size, and when you rewrite the image.
    /// </remarks>
    public void DiscardImage()
    {
      // The graphics object draws into the bitmap, so it is released with it. Afterwards
      // CreateGraphics can be called again.
      DXUtil.Dispose(ref activeGraphics);
      DXUtil.Dispose(ref nativeBitmap);
      // After this, PixelWidth and PixelHeight are 0 and the save and convert methods throw until
      // a new image exists. The device context is kept.
      _pixelWidth = _pixelheight = 0;
    }

    /// <summary>
    /// Creates this object.
    /// </summary>
    /// <param name="pixelWidth">The pixel width of the image.</param>
    /// <param name="pixelHeight">The pixel height of the image.</param>
    /// <param name="bitmapProperties">The settings.</param>
    /// <exception cref="Exception">
    /// Throws if the pixel width or the pixel height is not positive.
    /// </exception>
    /// <remarks>
    /// This methos is a convenience methos that discards the existing image before creating the new image.
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void CreateImage(int pixelWidth, int pixelHeight, GrapeCity.Documents.DX.Direct2D.BitmapProperties1 bitmapProperties)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());

      // The old image is discarded before the size check. A call with a zero or negative size
      // therefore still leaves the object empty.
      DiscardImage();
      if (pixelWidth <= 0 || pixelHeight <= 0)
        throw new Exception(Strings.ZeroImageSize);

      nativeBitmap = GrapeCity.Documents.DX.Direct2D.Bitmap1.Create(
        deviceContext, new DX.Size2L(pixelWidth, pixelHeight), bitmapProperties);
      this.bitmapProperties = bitmapProperties;
      _pixelWidth = pixelWidth;
      _pixelheight = pixelHeight;
    }

    /// <summary>
    /// Creates this object.
    /// </summary>
    /// <param name="pixelWidth">The pixel width of the image.</param>
    /// <param name="pixelHeight">The pixel height of the image.</param>
    /// <param name="dpiX">The horizontal resolution.</param>
    /// <param name="dpiY">The vertical resolution.</param>
    /// <exception cref="Exception">
    /// Throws if the pixel width or the pixel height is not positive.
    /// </exception>
    /// <remarks>
    /// This methos is a convenience methos that discards the existing image before creating the new image.
    /// </remarks>
    public void CreateImage(int pixelWidth, int pixelHeight, float dpiX, float dpiY)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());

      // The Target option lets the bitmap serve as a drawing target for CreateGraphics.
      // DefaultPixelFormat is 32-bit BGRA with premultiplied alpha.
      CreateImage(pixelWidth, pixelHeight,
        new BitmapProperties1(DefaultPixelFormat, dpiX, dpiY, GrapeCity.Documents.DX.Direct2D.BitmapOptions.Target));
    }

    /// <summary>
    /// Creates this object at the DPI 96.
    /// </summary>
    /// <param name="pixelWidth">The pixel width of the image.</param>
    /// <param name="pixelHeight">The pixel height of the image.</param>
    public void CreateImage(int pixelWidth, int pixelHeight)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());

      CreateImage(pixelWidth, pixelHeight, 96, 96);
    }

    /// <summary>
    /// Create the <see cref="RenlaBex2DBitmapGraphics"/>
    /// </summary>
    /// <param name="backColor">The background color.</param>
    /// <returns>The graphics object for drawing this object.</returns>
    /// <remarks>
    /// You can call this method only once.
    /// </remarks>
    public RenlaBex2DBitmapGraphics CreateGraphics(System.Drawing.Color? backColor = null)
    {
      // Only one graphics object can exist at a time. DiscardImage, CreateImage, Load and Dispose
      // release it.
      if (activeGraphics != null)
      {
        throw new Exception(Strings.TooManyGraphics);
      }
      // The font cache is created here only if SetFontCache has not supplied one. Until then
      // DWFactory returns null.
      if (_fontCache == null)
        _fontCache = new FontCache();
      var context = new RenlaBex2DBitmapGraphics(this, backColor);
      // Drawing is begun before the object is returned, so callers can draw right away without
      // calling BeginDraw.
      context.BeginDraw();
      activeGraphics = context;
      return context;
    }

    /// <summary>
    /// Writes the image contained by this object into the specified stream as a PNG image.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="options">The options for writing a PNG image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsPng(Stream stream, PngOptions options = null)
    {
      // Interlace and Filter are copied only when set. Otherwise the encoder's defaults apply.
      SaveImage(stream, options, (imagingFactory2, stream1) => PngBitmapEncoder.Create(imagingFactory2, stream1), ((bitmapFrameEncode1) =>
      {
        if (options.Interlace.HasValue)
        {
          bitmapFrameEncode1.Options.InterlaceOption = options.Interlace.Value;
        }
        if (options.Filter.HasValue)
        {
          bitmapFrameEncode1.Options.FilterOption = options.Filter.Value;
        }
      }));
    }

    /// <summary>
    /// Writes the image contained by this object into the specified file as a PNG image.
    /// </summary>
    /// <param name="fileName">The file name including the path.</param>
    /// <param name="options">The options for writing a PNG image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsPng(string fileName, PngOptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsPng(fs, options);
      }
    }

    /// <summary>
    /// Writes the image contained by this object into the specified stream as a BMP image.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="options">The options for writing a BMP image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsBmp(Stream stream, BmpOptions options = null)
    {
      SaveImage(stream, options, (imagingFactory2, stream1) => BmpBitmapEncoder.Create(imagingFactory2, stream1), ((bitmapFrameEncode1) =>
      {
        if (options.EnableV5Header32bppBGRA.HasValue)
        {
          bitmapFrameEncode1.Options.EnableV5Header32bppBGRA = options.EnableV5Header32bppBGRA.Value;
        }
      }));
    }

    /// <summary>
    /// Writes the image contained by this object into the specified file as a BMP image.
    /// </summary>
    /// <param name="fileName">The file name including the path.</param>
    /// <param name="options">The options for writing a BMP image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsBmp(string fileName, BmpOptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsBmp(fs, options);
      }
    }

    /// <summary>
    /// Writes the image contained by this object into the specified stream as a GIF image.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="options">The options for writing a GIF image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsGif(Stream stream, GifOptions options = null)
    {
      // GIF has no format-specific settings here, so its options contribute only SourceRect.
      SaveImage(stream, options, (imagingFactory2, stream1) => GifBitmapEncoder.Create(imagingFactory2, stream1), null);
    }

    /// <summary>
    /// Writes the image contained by this object into the specified file as a GIF image.
    /// </summary>
    /// <param name="fileName">The file name including the path.</param>
    /// <param name="options">The options for writing a GIF image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsGif(string fileName, GifOptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsGif(fs, options);
      }
    }

    /// <summary>
    /// Writes the image contained by this object into the specified stream as a JPEG image.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="options">The options for writing a JPEG image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsJpeg(Stream stream, JpegOptions options = null)
    {
      SaveImage(stream, options, (imagingFactory2, stream1) => JpegBitmapEncoder.Create(imagingFactory2, stream1), ((bitmapFrameEncode1) =>
      {
        if (options.ImageQuality.HasValue)
        {
          bitmapFrameEncode1.Options.ImageQuality = options.ImageQuality.Value;
        }
        if (options.TransformOptions.HasValue)
        {
          bitmapFrameEncode1.Options.BitmapTransform = options.TransformOptions.Value;
        }
        if (options.SuppressApp0.HasValue)
        {
          bitmapFrameEncode1.Options.SuppressApp0 = options.SuppressApp0.Value;
        }
      }));
    }

    /// <summary>
    /// Writes the image contained by this object into the specified file as a JPEG image.
    /// </summary>
    /// <param name="fileName">The file name including the path.</param>
    /// <param name="options">The options for writing a JPEG image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsJpeg(string fileName, JpegOptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsJpeg(fs, options);
      }
    }

    /// <summary>
    /// Writes the image contained by this object into the specified stream as a JPEG-XR image.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="options">The options for writing a JPEG-XR image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsJpegXR(Stream stream, JpegXROptions options = null)
    {
      // Each JPEG-XR setting is copied only when it has a value. Unset values leave the encoder
      // default in place.
      SaveImage(stream, options, (imagingFactory2, stream1) => WmpBitmapEncoder.Create(imagingFactory2, stream1), ((bitmapFrameEncode1) =>
      {
        if (options.AlphaDataDiscard.HasValue)
        {
          bitmapFrameEncode1.Options.AlphaDataDiscard = options.AlphaDataDiscard.Value;
        }
        if (options.AlphaQuality.HasValue)
        {
          bitmapFrameEncode1.Options.AlphaQuality = options.AlphaQuality.Value;
        }
        if (options.TransformOptions.HasValue)
        {
          bitmapFrameEncode1.Options.BitmapTransform = options.TransformOptions.Value;
        }
        if (options.CompressedDomainTranscode.HasValue)
        {
          bitmapFrameEncode1.Options.CompressedDomainTranscode = options.CompressedDomainTranscode.Value;
        }
        if (options.FrequencyOrder.HasValue)
        {
          bitmapFrameEncode1.Options.FrequencyOrder = options.FrequencyOrder.Value;
        }
        if (options.HorizontalTileSlices.HasValue)
        {
          bitmapFrameEncode1.Options.HorizontalTileSlices = options.HorizontalTileSlices.Value;
        }
        if (options.IgnoreOverlap.HasValue)
        {
          bitmapFrameEncode1.Options.IgnoreOverlap = options.IgnoreOverlap.Value;
        }
        if (options.ImageDataDiscard.HasValue)
        {
          bitmapFrameEncode1.Options.ImageDataDiscard = options.ImageDataDiscard.Value;
        }
        if (options.ImageQuality.HasValue)
        {
          bitmapFrameEncode1.Options.ImageQuality = options.ImageQuality.Value;
        }
        if (options.InterleavedAlpha.HasValue)
        {
          bitmapFrameEncode1.Options.InterleavedAlpha = options.InterleavedAlpha.Value;
        }
        if (options.Lossless.HasValue)
        {
          bitmapFrameEncode1.Options.Lossless = options.Lossless.Value;
        }
        if (options.Overlap.HasValue)
        {
          bitmapFrameEncode1.Options.Overlap = options.Overlap.Value;
        }
        if (options.ProgressiveMode.HasValue)
        {
          bitmapFrameEncode1.Options.ProgressiveMode = options.ProgressiveMode.Value;
        }
        if (options.Quality.HasValue)
        {
          bitmapFrameEncode1.Options.Quality = options.Quality.Value;
        }
        if (options.StreamOnly.HasValue)
        {
          bitmapFrameEncode1.Options.StreamOnly = options.StreamOnly.Value;
        }
        if (options.Subsampling.HasValue)
        {
          bitmapFrameEncode1.Options.Subsampling = options.Subsampling.Value;
        }
        if (options.UseCodecOptions.HasValue)
        {
          bitmapFrameEncode1.Options.UseCodecOptions = options.UseCodecOptions.Value;
        }
        if (options.VerticalTileSlices.HasValue)
        {
          bitmapFrameEncode1.Options.VerticalTileSlices = options.VerticalTileSlices.Value;
        }
      }));
    }

    /// <summary>
    /// Writes the image contained by this object into the specified file as a JPEG-XR image.
    /// </summary>
    /// <param name="fileName">The file name including the path.</param>
    /// <param name="options">The options for writing a JPEG-XR image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsJpegXR(string fileName, JpegXROptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsJpegXR(fs, options);
      }
    }

    /// <summary>
    /// Writes the image contained by this object into the specified stream as a TIFF image.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="options">The options for writing a TIFF image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsTiff(Stream stream, TiffOptions options = null)
    {
      SaveImage(stream, options, (imagingFactory2, stream1) => TiffBitmapEncoder.Create(imagingFactory2, stream1), ((bitmapFrameEncode1) =>
      {
        if (options.CompressionQuality.HasValue)
        {
          bitmapFrameEncode1.Options.CompressionQuality = options.CompressionQuality.Value;
        }
        if (options.TiffCompressionMethod.HasValue)
        {
          bitmapFrameEncode1.Options.TiffCompressionMethod = options.TiffCompressionMethod.Value;
        }
      }));
    }

    /// <summary>
    /// Writes the image contained by this object into the specified file as a TIFF image.
    /// </summary>
    /// <param name="fileName">The file name including the path.</param>
    /// <param name="options">The options for writing a TIFF image.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void SaveAsTiff(string fileName, TiffOptions options = null)
    {
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        SaveAsTiff(fs, options);
      }
    }

    /// <summary>
    /// Writes the image contained by this object into the specified stream using the specified container format.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="format">The format.</param>
    /// <param name="options">The options depending on the format.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
    public void Save(System.IO.Stream stream, WicContainerFormat format, BaseOptions options = null)
    {
      // The options object is cast to the type that matches format. A null value passes through as
      // null, while an options object of another type throws InvalidCastException.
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
        // Ico and Unknown can be loaded but have no encoder here, so they end up in this branch.
        default:
          throw new ArgumentException(string.Format(Strings.NoEncoderForFormat, format), nameof(format));
      }
    }

    /// <summary>
    /// Writes the image contained by this object into the specified file using the specified container format.
    /// </summary>
    /// <param name="fileName">The file name including the path.</param>
    /// <param name="format">The format.</param>
    /// <param name="options">The options depending on the format.</param>
    /// <remarks>
    /// This method supports only windows 7 later ,and the color type is GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPRGBA
    /// </remarks>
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
    /// Converts this object to the <see cref="GcBitmap"/> image.
    /// </summary>
    /// <returns>The <see cref="GcBitmap"/> image.</returns>
    public GcBitmap ToGcBitmap()
    {
      if (nativeBitmap == null) throw new Exception(Strings.D2DImageRequired);

      // A new GcBitmap is created on every call. The caller owns it and must dispose it.
      var bitmap=new GcBitmap();
      ToGcBitmap(bitmap);
      bitmap.LicenseState=_licenseVerifyInfo;
      return bitmap;
    }

    /// <summary>
    /// Converts this object to the <see cref="GcBitmap"/> image to the argument <see cref="GcBitmap"/> object.
    /// </summary>
    /// <param name="bmp">The <see cref="GcBitmap"/> image into which the content of this object is converted.</param>
    public void ToGcBitmap(GcBitmap bmp)
    {
      if (nativeBitmap == null) throw new Exception(Strings.D2DImageRequired);

      // Drawing is suspended and resumed around the read for the same reason as in SaveImage.
      bool endDraw = activeGraphics?.IsDrawing == true;
      if (endDraw)
      {
        activeGraphics.EndDraw();
      }
      // A drawing target cannot be mapped for reading. The pixels are therefore copied into a
      // bitmap created with CpuRead and CannotDraw, which can be mapped but not drawn into.
      var prop = new GrapeCity.Documents.DX.Direct2D.BitmapProperties1(((GrapeCity.Documents.DX.Direct2D.Bitmap)nativeBitmap).GetPixelFormat (), DpiX, DpiY, DX.Direct2D.BitmapOptions.CpuRead | DX.Direct2D.BitmapOptions.CannotDraw);
      using (var destBitmap = Bitmap1.Create(deviceContext, new DX.Size2L(_pixelWidth, _pixelheight), prop))
      {
        destBitmap.CopyFromBitmap(nativeBitmap);
        var data = destBitmap.Map(MapOptions.Read);
        // The destination is recreated at this object's size and DPI, so any earlier content of
        // bmp is replaced.
        bmp.CreateImage(_pixelWidth, _pixelheight, false, DpiX, DpiY);
        var ptr = bmp.RawData;
        var data1 = data.DataPointer;
        // Each row holds 4 bytes per pixel, matching the 32-bit format. For example, a width of
        // 300 gives 1200 bytes per row.
        var l = _pixelWidth << 2;
        var pitch = data.Pitch;
        // Rows are copied one at a time because the mapped pitch can be larger than the row
        // length. The source pointer advances by the pitch and the destination pointer by the
        // packed row length.
        for (int h = 0; h < _pixelheight; h++)
        {
          DXUtil.CopyMemory(ptr, data1, l);
          ptr += l;
          data1 += pitch;
        }
        destBitmap.Unmap();
      }
      if (endDraw)
      {
        activeGraphics.BeginDraw();
      }
    }

    /// <summary>
    /// Load an image from the specified stream to this object. 
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="containerFormat">The container format; if it is <see cref="WicContainerFormat.Unknown"/>, the  container format is estimated from the loading image.</param>
    /// <param name="frameIndex">The frame index if the image contains multiple frames or layers such as a GIF image; starts from 0.</param>
    public void Load(System.IO.Stream stream, WicContainerFormat containerFormat = WicContainerFormat.Unknown, int frameIndex = 0)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(GetType().ToString());

      // The current image is dropped before decoding. If decoding fails, the object is left empty
      // with a size of 0x0.
      DiscardImage();
      using (var wicFactory = ImagingFactory.Create())
      {
        BitmapDecoder bitmapDecoder = null;
        // A known format gets that format's decoder. Unknown leaves the decoder null, so it is
        // chosen from the stream's content below.
        switch (containerFormat)
        {
          case WicContainerFormat.Bmp:
            bitmapDecoder = BmpBitmapDecoder.Create(wicFactory);
            break;
          case WicContainerFormat.Gif:
            bitmapDecoder = GifBitmapDecoder.Create(wicFactory);
            break;
          case WicContainerFormat.Ico:
            // Ico has no dedicated decoder type here, so its decoder is created from the container
            // GUID.
            bitmapDecoder = wicFactory.CreateDecoder(ContainerFormatGuids.Ico);
            break;
          case WicContainerFormat.Jpeg:
            bitmapDecoder = JpegBitmapDecoder.Create(wicFactory);
            break;
          case WicContainerFormat.JpegXR:
            bitmapDecoder = WmpBitmapDecoder.Create(wicFactory);
            break;
          case WicContainerFormat.Png:
            bitmapDecoder = PngBitmapDecoder.Create(wicFactory);
            break;
          case WicContainerFormat.Tiff:
            bitmapDecoder = TiffBitmapDecoder.Create(wicFactory);
            break;
        }
        try
        {
          using (var wicStream = WicStream.Create(wicFactory, stream))
          {
            if (bitmapDecoder == null)
            {
              // CacheOnDemand decodes pixels only as they are read. The stream must therefore stay
              // open until the bitmap is built inside this block.
              bitmapDecoder = BitmapDecoder.Create(wicFactory, wicStream, DecodeOptions.CacheOnDemand);
            }
            else
            {
              bitmapDecoder.Initialize(wicStream, DecodeOptions.CacheOnDemand);
            }
            // frameIndex is zero-based. A value beyond the file's frame count fails here, and the
            // decoder is still released in the finally block.
            using (var frame = bitmapDecoder.GetFrame(frameIndex))
            {
              using (var converter = GrapeCity.Documents.DX.WIC.FormatConverter.Create(wicFactory))
              {
                // The frame is converted to premultiplied 32-bit BGRA to match DefaultPixelFormat,
                // whatever the source format was. The Direct2D bitmap can then be created from it
                // directly.
                converter.Initialize(frame, GrapeCity.Documents.DX.WIC.PixelFormat.Format32bppPBGRA,
                  BitmapDitherType.None, null, 0, BitmapPaletteType.MedianCut);
                double dpix, dpiy;
                // The DPI comes from the file rather than defaulting to 96, so Width and Height
                // reflect the file's resolution.
                converter.GetResolution(out dpix, out dpiy);
                converter.GetSize(out _pixelWidth, out _pixelheight);
                // The Target option makes a loaded image drawable through CreateGraphics, as with
                // CreateImage.
                bitmapProperties = new BitmapProperties1(DefaultPixelFormat, (float)dpix, (float)dpiy, GrapeCity.Documents.DX.Direct2D.BitmapOptions.Target);
                nativeBitmap = deviceContext.CreateBitmap1FromWicBitmap(converter, bitmapProperties);
              }
            }
          }
        }
        finally
        {
          DXUtil.Dispose(ref bitmapDecoder);
        }
      }
    }

    /// <summary>
    /// Loads an image from the specified file to this object. 
    /// </summary>
    /// <param name="path">The file path.</param>
    /// <param name="containerFormat">The container format; if it is <see cref="WicContainerFormat.Unknown"/>, 
    /// the container format is estimated from the loading image.</param>
    /// <param name="frameIndex">The frame index if the image contains multiple frames or layers such as a GIF image; starts from 0.</param>
    public void Load(string path, WicContainerFormat containerFormat = WicContainerFormat.Unknown, int frameIndex = 0)
    {
      // FileShare.Read lets other readers open the file meanwhile. RandomAccess suits decoders
      // that seek within the file.
      using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
      {
        Load(stream, containerFormat, frameIndex);
      }
    }

    #endregion

    #region properties

    /// <summary>
    /// Gets an integer that represents the image pixel width.
    /// </summary>
    public int PixelWidth { get { return _pixelWidth; } }
    /// <summary>
    /// Gets an integer that represents the image pixel height.
    /// </summary>
    public int PixelHeight { get { return _pixelheight; } }

    /// <summary>
    /// Gets a float that represents the image width with the unit in WPF.
    /// </summary>
    public float Width { get { return bitmapProperties != null ? _pixelWidth * 96f / bitmapProperties.DpiX : _pixelWidth; } }

    /// <summary>
    /// Gets a float that represents the image height with the unit in WPF.
    /// </summary>
    public float Height { get { return bitmapProperties != null ? _pixelheight * 96f / bitmapProperties.DpiY : _pixelheight; } }

    /// <summary>
    /// Gets the horizontal DPI resolution of this object.
    /// </summary>
    public float DpiX { get { return bitmapProperties != null ? bitmapProperties.DpiX : 96; } }
    /// <summary>
    /// Gets the vertical DPI resolution of this object.
    /// </summary>
    public float DpiY { get { return bitmapProperties != null ? bitmapProperties.DpiY : 96; } }

    /// <summary>
    /// Gets the <see cref="RenlaBex2DBitmapGraphics"/>.
    /// </summary>
    public RenlaBex2DBitmapGraphics Graphics { get { return activeGraphics; } }


    /// <summary>
    /// Gets a value that indicates whether this object is disposed.
    /// </summary>
    public bool IsDisposed { get { return _device == null; } }

    /// <summary>
    /// Gets the Direct2D Factory.
    /// </summary>
    public GrapeCity.Documents.DX.Direct2D.Factory1 D2DFactory { get { return _dxFactory; } }
    /// <summary>
    /// Gets the Direct2D Device.
    /// </summary>
    public GrapeCity.Documents.DX.Direct2D.Device D2DDevice { get { return _device; } }
    /// <summary>
    /// Gets the DirectWrite Factory.
    /// </summary>
    public GrapeCity.Documents.DX.DirectWrite.Factory1 DWFactory { get { return _fontCache?.DWFactory; } }
    /// <summary>
    /// Gets the Direct2D device context.
    /// </summary>
    public GrapeCity.Documents.DX.Direct2D.DeviceContext DeviceContext { get { return deviceContext; } }
    /// <summary>
    /// Gets the Font chache object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public FontCache FontCache { get { return _fontCache; } }
    /// <summary>
    /// Gets the object that is used to cache the OpenTypeFont glyphs.
    /// </summary>
    /// <remarks>
    /// The default value is <c>null</c>.
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public IGlyphPathCache GlyphPathCache
    {
      get { return _glyphPathCache; }
      set { _glyphPathCache = value; }
    }

    /// <summary>
    /// Gets the <see cref="DX.Direct2D.Bitmap1"/> that is the actual image contained by this object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Bitmap1 Bitmap { get { return nativeBitmap; } }

    GcGraphics IGcTransparencyGroup.Graphics
    {
      get { return activeGraphics; }
    }
    #endregion

    #region IImage

    /// <summary>
    /// The image counts as disposed once Dispose has cleared the device.
    /// </summary>
    bool IImage.Disposed { get { return IsDisposed; } }

    int IImage.Width { get { return _pixelWidth; } }

    int IImage.Height { get { return _pixelheight; } }

    float IImage.HorizontalResolution { get { return DpiX; } }

    float IImage.VerticalResolution { get { return DpiY; } }

    /// <summary>
    /// No orientation or EXIF data is kept from a loaded file. Callers always see the pixels as
    /// stored, with no rotation.
    /// </summary>
    FlipRotateAction IImage.Rotation { get { return FlipRotateAction.None; } }

    ExifProfile IImage.ExifProfile { get { return null; } }

    GcBitmap IImage.ToGcBitmap(out bool needsDispose)
    {
      // ToGcBitmap() always allocates a new bitmap, so the caller must always dispose it.
      needsDispose = true;
      return ToGcBitmap();
    }

    GcBitmap IImage.ToGcBitmap(bool outputTexture, out bool needsDispose)
    {
      needsDispose = true;
      return ToGcBitmap();
    }

    void IImage.ToGcBitmap(GcBitmap bmp)
    {
      ToGcBitmap(bmp);
    }

    #endregion
  }
}
