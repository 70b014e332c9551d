/*
 * Wraps image operations as transform objects, each storing its settings until Apply builds a new
 * WIC bitmap source from the given source through the factory: clipping, flip/rotate, pixel-format
 * conversion and scaling. WicTiffFrame takes one decoded TIFF frame and reads its size,
 * resolution, pixel format and a fixed set of IFD string tags once, in its constructor. It then
 * either builds a GcWicBitmap from the frame, passing any transforms along, or creates a
 * Drawing.Image bound to the reader's file path, its stream, or a byte copy of that stream. The
 * frame depends on its GcWicTiffReader for the factory, license, stream and shared caches.
 */
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.WIC;
using GrapeCity.Documents.Imaging.Windows.Localization;
using GrapeCity.Documents.Devices;
using System;
using System.Drawing;
using LicenseData = GrapeCity.Documents.OpenType.LicenseInfo;
using RefCounter = GrapeCity.Documents.OpenType.ReferenceCounter;

namespace GrapeCity.Documents.Imaging.Windows
{
  /// <summary>
  /// Because Apply is internal abstract, only types in this assembly can override it, so callers
  /// outside can use the shipped transforms but cannot add their own.
  /// </summary>
  public abstract class BaseTransform
  {
    /// <summary>
    /// Implementations create a new WIC object from the factory and initialize it over source,
    /// returning that object; the settings fields are only read here.
    /// </summary>
    internal abstract BitmapSource Apply(ImagingFactory factory, BitmapSource source);
  }

  /// <summary>
  /// Provides image clipping support.
  /// </summary>
  public class Clipper : BaseTransform
  {
    private Rectangle _imageRect;

    public Clipper() { }
    public Clipper(Rectangle imageRect)
    {
      this._imageRect = imageRect;
    }

    public Rectangle ImageRect { get { return _imageRect; } set { this._imageRect = value; } }

    /// <summary>
    /// unsafe is needed to take the address of the stack local rect; the pointer is only valid for
    /// the duration of the Initialize call.
    /// </summary>
    internal override unsafe BitmapSource Apply(ImagingFactory factory, BitmapSource source)
    {
      var result = factory.CreateBitmapClipper();
      // Converts the System.Drawing rectangle into the integer rectangle layout that the clipper's
      // Initialize reads through the pointer.
      var rect = new IntRectangle(_imageRect);
      result.Initialize(source, new IntPtr(&rect));
      return result;
    }
  }

  /// <summary>
  /// Provides flip and rotate support.
  /// </summary>
  public class FlipRotator : BaseTransform
  {
    /// <summary>
    /// With the parameterless constructor this stays at the enum's zero value until
    /// TransformOptions is set.
    /// </summary>
    private WicTransformOptions _transformOptions;

    public FlipRotator() { }
    public FlipRotator(WicTransformOptions transformOptions) { this._transformOptions = transformOptions; }

    public WicTransformOptions TransformOptions
    {
      get { return _transformOptions; }
      set { this._transformOptions = value; }
    }

    internal override BitmapSource Apply(ImagingFactory factory, BitmapSource source)
    {
      // The flip/rotate options are passed as stored, with no check before Initialize.
      var result = factory.CreateBitmapFlipRotator();
      result.Initialize(source, this._transformOptions);
      return result;
    }
  }

  /// <summary>
  /// Provides support to convert between different pixel formats.
  /// </summary>
  public class FormatConverter : BaseTransform
  {
    private WicPixelFormat _destinationFormat;
    private WicDitherType _ditherType;
    /// <summary>
    /// Optional; when null, no WIC palette is created and Initialize receives null.
    /// </summary>
    private GcWicBitmap.Palette _palette;
    /// <summary>
    /// Passed through to Initialize as is; the range stated on the property is not checked here.
    /// </summary>
    private double _alphaThresholdPercent;
    private WicPaletteType _paletteTranslate;

    public FormatConverter() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FormatConverter"/> class.
    /// </summary>
    public FormatConverter(WicPixelFormat destinationFormat)
    {
      this._destinationFormat = destinationFormat;
    }

    /// <summary>
    /// The destination pixel format.
    /// </summary>
    public WicPixelFormat DestinationFormat
    {
      get { return _destinationFormat; }
      set { this._destinationFormat = value; }
    }

    /// <summary>
    /// Dither type.
    /// </summary>
    public WicDitherType DitherType
    {
      get { return _ditherType; }
      set { this._ditherType = value; }
    }

    /// <summary>
    /// Palette.
    /// </summary>
    public GcWicBitmap.Palette Palette
    {
      get { return _palette; }
      set { this._palette = value; }
    }

    /// <summary>
    /// The alpha threshold ranging from 0 to 1.0, indicating the percentage that values above will 
    /// be considered 1, or 0 otherwise.
    /// </summary>
    /// <remarks>
    /// This value is only taken into account when the conversion is between WICBitmapPixelFormat32bppBGRA 
    /// and WICBitmapPixelFormat8bppIndexed or WICBitmapPixelFormat1bppIndexed.
    /// </remarks>
    public double AlphaThresholdPercent
    {
      get { return _alphaThresholdPercent; }
      set { this._alphaThresholdPercent = value; }
    }

    /// <summary>
    /// type of a palette translation.
    /// </summary>
    public WicPaletteType PaletteTranslate
    {
      get { return _paletteTranslate; }
      set { this._paletteTranslate = value; }
    }

    /// <summary>
    /// Every setting, including the zero defaults left by the parameterless constructor, goes
    /// straight to the WIC converter.
    /// </summary>
    internal override BitmapSource Apply(ImagingFactory factory, BitmapSource source)
    {
      var result = factory.CreateFormatConverter();
      GrapeCity.Documents.DX.WIC.Palette palette = null;

      if (_palette != null)
      {
        // A fresh WIC palette is filled from the managed palette because Initialize takes the WIC
        // object, not GcWicBitmap.Palette.
        palette = factory.CreatePalette();
        _palette.ApplyTo(palette);
      }

      try
      {
        // PixelFormatToGuid maps the enum to the pixel-format GUID that WIC expects.
        result.Initialize(source, GcWicBitmap.PixelFormatToGuid(this._destinationFormat),
          this._ditherType, palette, this._alphaThresholdPercent, this._paletteTranslate);
      }
      finally
      {
        // The temporary WIC palette is released in finally, so it does not leak even if Initialize
        // throws; the returned converter no longer references this wrapper.
        palette?.Dispose();
      }

      return result;
    }
  }

  /// <summary>
  /// Provides image scaling support.
  /// </summary>
  public class Scaler : BaseTransform
  {
    /// <summary>
    /// Width, height and mode are stored unchecked and handed to the scaler's Initialize, so any
    /// value the property docs call special is interpreted there, not here.
    /// </summary>
    private int _destinationWidth;
    private int _destinationHeight;
    private WicInterpolationMode _interpolationMode;

    public Scaler() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="Scaler"/> class.
    /// </summary>
    public Scaler(int destinationWidth, int destinationHeight, WicInterpolationMode interpolationMode)
    {
      this._destinationWidth = destinationWidth;
      this._destinationHeight = destinationHeight;
      this._interpolationMode = interpolationMode;
    }

    /// <summary>
    /// The desired width. -1 indicates no change.
    /// </summary>
    public int DestinationWidth
    {
      get { return _destinationWidth; }
      set { this._destinationWidth = value; }
    }

    /// <summary>
    /// The desired height. -1 indicates no change.
    /// </summary>
    public int DestinationHeight
    {
      get { return _destinationHeight; }
      set { this._destinationHeight = value; }
    }

    /// <summary>
    /// Interpolation mode.
    /// </summary>
    public WicInterpolationMode InterpolationMode
    {
      get { return _interpolationMode; }
      set { this._interpolationMode = value; }
    }

    internal override BitmapSource Apply(ImagingFactory factory, BitmapSource source)
    {
      var result = factory.CreateBitmapScaler();
      result.Initialize(source, this._destinationWidth, this._destinationHeight, this._interpolationMode);
      return result;
    }
  }
  /// <summary>
  /// Every property is a snapshot taken in the constructor; only the pixel sources built later read
  /// the live frame decode.
  /// </summary>
  public class WicTiffFrame : IDisposable
  {
    #region fields

    private GcWicTiffReader _tiffReader;
    private BitmapFrameDecode _BitmapFrameDecode;
    private WicPixelFormat _PixelFormat;
    private int _ImageLength;
    private int _ImageWidth;
    private int _FrameIndex;
    private float _DpiX;
    private float _DpiY;

    private string _Artist = string.Empty;
    private string _Copyright = string.Empty;
    private string _DateTime = string.Empty;
    private string _HostComputer = string.Empty;
    private string _ImageDescription = string.Empty;
    private string _Make = string.Empty;
    private string _Model = string.Empty;
    private string _Software = string.Empty;
    #endregion

    #region ctor&dtor
    /// <summary>
    /// The reader is kept for ToGcWicBitmap and ToImage, which need its factory, license, path,
    /// stream and caches.
    /// </summary>
    internal WicTiffFrame(GcWicTiffReader tiffReader, BitmapFrameDecode bitmapFrameDecode, int index)
    {
      this._tiffReader = tiffReader;
      this._BitmapFrameDecode = bitmapFrameDecode;
      this._FrameIndex = index;
      _PixelFormat = GcWicBitmap.PixelFormatFromGuid(bitmapFrameDecode.GetPixelFormat());
      double dpiX, dpiY;
      bitmapFrameDecode.GetResolution(out dpiX, out dpiY);
      // WIC reports resolution as double; it is narrowed to float for the DpiX/DpiY properties.
      _DpiX = (float)dpiX;
      _DpiY = (float)dpiY;

      int w, h;
      bitmapFrameDecode.GetSize(out w, out h);
      // ImageLength holds the height, following the TIFF tag name, and ImageWidth the width.
      _ImageLength = h;
      _ImageWidth = w;

      //get metadata ifd
      using (var metadataQueryReader = bitmapFrameDecode.GetMetadataQueryReader())
      {
        foreach (var queryPath in metadataQueryReader.QueryPaths)
        {
          // Only top-level IFD entries written as "/ifd/{ushort=N}" are considered; other metadata
          // paths are skipped.
          if (!queryPath.StartsWith("/ifd/{ushort=")) continue;
          int tag;
          // The 13-character prefix is dropped and the closing brace removed: "/ifd/{ushort=315}"
          // has length 17, so Substring(13, 3) yields "315". Paths whose middle is not an integer
          // are skipped.
          if (!int.TryParse(queryPath.Substring(13, queryPath.Length - 14), out tag)) continue;

          // The numbers are standard TIFF tag IDs for the eight text fields; any other tag is
          // ignored and unset fields keep their empty-string default. The value is cast to string,
          // so a null value replaces the empty default with null.
          switch (tag)
          {
            case 315:
              this._Artist = (string)metadataQueryReader.GetMetadataByName(queryPath);
              break;
            case 33432:
              _Copyright = (string)metadataQueryReader.GetMetadataByName(queryPath);
              break;
            case 306:
              _DateTime = (string)metadataQueryReader.GetMetadataByName(queryPath);
              break;
            case 316:
              _HostComputer = (string)metadataQueryReader.GetMetadataByName(queryPath);
              break;
            case 270:
              _ImageDescription = (string)metadataQueryReader.GetMetadataByName(queryPath);
              break;
            case 271:
              _Make = (string)metadataQueryReader.GetMetadataByName(queryPath);
              break;
            case 272:
              _Model = (string)metadataQueryReader.GetMetadataByName(queryPath);
              break;
            case 305:
              _Software = (string)metadataQueryReader.GetMetadataByName(queryPath);
              break;
          }
        }
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    ~WicTiffFrame()
    {
      Dispose(false);
    }
    /// <summary>
    /// Only the explicit Dispose path releases the frame decode; the finalizer path does nothing.
    /// Setting the field to null makes repeat calls harmless. The reader is not released here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing && _BitmapFrameDecode != null)
      {
        _BitmapFrameDecode.Dispose();
        _BitmapFrameDecode = null;
      }
    }
    #endregion

    public int FrameIndex { get { return _FrameIndex; } }
    public WicPixelFormat PixelFormat { get { return _PixelFormat; } }
    public int ImageLength { get { return _ImageLength; } }
    public int ImageWidth { get { return _ImageWidth; } }
    public float DpiX { get { return _DpiX; } }
    public float DpiY { get { return _DpiY; } }
    public string Artist { get { return _Artist; } }
    public string Copyright { get { return _Copyright; } }
    public string DateTime { get { return _DateTime; } }
    public string HostComputer { get { return _HostComputer; } }
    public string ImageDescription { get { return _ImageDescription; } }
    public string Make { get { return _Make; } }
    public string Model { get { return _Model; } }
    public string Software { get { return _Software; } }

    /// <summary>
    /// Create <see cref="GcWicBitmap"/> from decode frame.
    /// </summary>
    /// <param name="imageRect">Specifies a rectangularish image area on which to operate.</param>
    /// <param name="transforms">Specifies transforms for the image.</param>
    /// <returns></returns>
    public GcWicBitmap ToGcWicBitmap(Rectangle? imageRect = null, params BaseTransform[] transforms)
    {
      // The bitmap shares the reader's WIC factory and license data and loads from the frame
      // decode, so this must run before the frame is disposed.
      var result = new GcWicBitmap(_tiffReader.WicFactory) { LicenseData = _tiffReader.License };
      result.LoadFromSource(_BitmapFrameDecode, imageRect, transforms);
      return result;
    }

    /// <summary>
    /// Create <see cref="GrapeCity.Documents.Drawing.Image"/> from decode frame.
    /// </summary>
    /// <param name="binding"></param>
    /// <returns></returns>
    public GrapeCity.Documents.Drawing.Image ToImage(Drawing.ImageBinding binding = Drawing.ImageBinding.FilePath)
    {
      var reader = _tiffReader;
      // The image is created from the cached frame index, size and resolution; its pixel source is
      // attached below according to binding.
      var result = GrapeCity.Documents.Drawing.Image.CreateTiff(FrameIndex, ImageWidth, ImageLength, DpiX, DpiY, null);
      if (binding == Drawing.ImageBinding.FilePath)
      {
        // File-path binding requires that the reader was opened from a path; otherwise it throws.
        if (reader.FilePath == null) throw new Exception(Strings.NoFilePathSpecified);
        result.FilePath = reader.FilePath;
      }
      else if (binding == Drawing.ImageBinding.Stream)
      {
        // Stream binding shares the reader's stream object and remembers where the TIFF data
        // starts in it.
        result.Stream = reader.Stream;
        result.StreamStartPosition = reader.StreamStartPosition;
        // When the reader owns its stream, each image bound this way is also marked as owner. It
        // takes one Increment on a single RefCounter kept on the reader, which is created on first
        // use.
        if (reader.OwnStream)
        {
          result.OwnStream = true;
          var temp = reader.LicenseChecker;
          if (temp == null)
          {
            temp = new RefCounter();
            reader.LicenseChecker = temp;
          }
          temp.Increment();
          result.StreamRefCount = temp;
        }
      }
      else if (binding == Drawing.ImageBinding.InMemoryData)
      {
        // The whole TIFF, from StreamStartPosition to the end of the stream, is copied once and
        // held through a weak reference on the reader. Later frames reuse the array while it is
        // still alive; after it is collected, it is read again. For example, a 1000-byte stream
        // starting at 200 gives an 800-byte buffer read from offset 200.
        byte[] buff;
        if (reader.FrameCache == null || !reader.FrameCache.TryGetTarget(out buff))
        {
          var stream = reader.Stream;
          // The length is cast to int, so the data after the start position must fit in an int.
          var streamLength = (int)(stream.Length - reader.StreamStartPosition);
          // Seeking moves the reader's shared stream position as a side effect.
          stream.Seek(reader.StreamStartPosition, System.IO.SeekOrigin.Begin);
          buff = BitmapOps.ReadStream(stream, streamLength);
          reader.FrameCache = new WeakReference<byte[]>(buff);
        }
        result.InMemoryData = buff;
      }
      // Binding is set last, after the matching source property has been filled.
      result.Binding = binding;
      return result;
    }
  }
}
