/*
 * Describes an encoded raster image without decoding its pixels. The factory methods record where
 * the bytes live (a file path, a stream or a byte array), and InitFromStream detects the format
 * and reads only the header for size, resolution, EXIF data and JPEG color info. Decoding is
 * deferred to ToGcBitmap, which returns to the recorded source on every call and seeks a bound
 * stream back to the position saved at creation; ToStream hands back the raw encoded bytes.
 * Disposal closes a stream only when the image owns it, and an optional ReferenceCounter lets
 * several images share one stream until the last release.
 */
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder;
using GrapeCity.Documents.Imaging.SixLabors.Metadata;
using GrapeCity.Documents.OpenType;
using System;
using System.IO;
using SDRect = System.Drawing.Rectangle;
using IsConfiguration = SixLabors.ImageSharp.Configuration;
using ImageFormatInfo = SixLabors.ImageSharp.Formats.IImageFormat;

namespace GrapeCity.Documents.Drawing
{
  public class Image : IImage, IDisposable, IJpegEncodable
  {
    #region object model

    /// <summary>
    /// The only constructor is private, so every instance comes from FromFile, FromStream,
    /// FromBytes or the internal Create methods.
    /// </summary>
    private Image() { }

    /// <summary>
    /// Second and later calls do nothing; the finalizer is suppressed because Dispose(false) does
    /// no cleanup of its own.
    /// </summary>
    public void Dispose()
    {
      if (!_disposed)
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }

    ~Image()
    {
      Dispose(false);
    }

    /// <summary>
    /// Work happens only when disposing is true. An owned stream is closed when no counter is
    /// attached, or when Release drops the shared count to zero; otherwise other holders keep it
    /// open. References are cleared in every disposing case, so later calls fail through
    /// Initialized.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (_ownStream)
        {
          if (_counter == null || _counter.Release())
            _stream.Dispose();
        }
        _ownStream = false;
        _counter = null;
        _stream = null;

        _disposed = true;
      }
    }

    public bool IsDisposed
    {
      get { return _disposed; }
    }

    /// <summary>
    /// Reports an image whose header was never parsed the same way as a disposed one.
    /// </summary>
    bool IImage.Disposed
    {
      get { return !_initialized || _disposed; }
    }

    /// <summary>
    /// Sets imageDisposed to true in every case and returns a fresh decode of the recorded source.
    /// </summary>
    GcBitmap IImage.ToGcBitmap(out bool imageDisposed)
    {
      imageDisposed = true;
      return ToGcBitmap();
    }

    /// <summary>
    /// Same flow as the public ToGcBitmap(bool) below, with imageDisposed set to true.
    /// </summary>
    GcBitmap IImage.ToGcBitmap(bool applyExifOrientation, out bool imageDisposed)
    {
      imageDisposed = true;
      FlipRotateAction flipRotate = Rotation;
      if (flipRotate == FlipRotateAction.None || applyExifOrientation == false)
        return ToGcBitmap();

      GcBitmap renderAndRotated;
      using (GcBitmap rendered = ToGcBitmap())
      {
        renderAndRotated = rendered.FlipRotate(flipRotate);
      }
      return renderAndRotated;
    }

    /// <summary>
    /// JPEG sources are returned as their stored bytes and toFormat goes unused. Any other format
    /// is decoded, the bitmap's own IJpegEncodable.ToStream does the encoding, and then the
    /// temporary bitmap is disposed.
    /// </summary>
    MemoryStream IJpegEncodable.ToStream(int toFormat)
    {
      MemoryStream stream = null;
      if (_format == ImageEncoding.Jpeg)
      {
        stream = ToStream(); // lossless for Jpeg
      }
      else
      {
        using (GcBitmap gcBitmap = ToGcBitmap())
        {
          stream = ((IJpegEncodable)gcBitmap).ToStream(toFormat);
        }
      }
      return stream;
    }
    #endregion

    #region Jpeg

    /// <summary>
    /// JPEG header facts filled in by InitFromStream; Width2 receives the precision argument and
    /// Height2 the component count.
    /// </summary>
    internal class ImageColorInfo
    {
      public readonly int Width2, Height2;
      public readonly JpegColorSpace ColorSpace;

      public ImageColorInfo(int precision, int componentCount, JpegColorSpace colorSpace)
      {
        this.Width2 = precision;
        this.Height2 = componentCount;
        this.ColorSpace = colorSpace;
      }

      /// <summary>
      /// Preset with precision 8, three components and RGB color space.
      /// </summary>
      static public readonly ImageColorInfo Default = new ImageColorInfo(8, 3, JpegColorSpace.RGB);
    }
    #endregion

    #region properties

    /// <summary>
    /// Null for every format except JPEG, the only branch of InitFromStream that sets it.
    /// </summary>
    internal ImageColorInfo ColorInfo
    {
      get { return _colorInfo; }
    }

    /// <summary>
    /// False before header parsing completes and after Dispose; the decode and ToStream methods
    /// throw ObjectDisposedException when it is false.
    /// </summary>
    public bool Initialized
    {
      get { return _initialized && !_disposed; }
    }

    public ImageBinding Binding
    {
      get { return _binding; }
      internal set { _binding = value; }
    }

    public string FilePath
    {
      get { return _imageFilePath; }
      internal set { _imageFilePath = value; }
    }

    public Stream Stream
    {
      get { return _stream; }
      internal set { _stream = value; }
    }

    /// <summary>
    /// Offset at which the image begins in Stream; decoding and ToStream seek here first, so any
    /// bytes before it are skipped.
    /// </summary>
    public long StreamStartPosition
    {
      get { return _streamStartPosition; }
      internal set { _streamStartPosition = value; }
    }

    public bool OwnStream
    {
      get { return _ownStream; }
      internal set { _ownStream = value; }
    }
    /// <summary>
    /// Shared by images that hold the same stream; when set, Dispose closes an owned stream only on
    /// the last release.
    /// </summary>
    internal ReferenceCounter StreamRefCount
    {
      get { return _counter; }
      set { _counter = value; }
    }
    public byte[] InMemoryData
    {
      get { return _inMemoryData; }
      internal set { _inMemoryData = value; }
    }
    public ImageEncoding Encoding
    {
      get { return _format; }
    }

    public int FrameIndex
    {
      get { return _frameIndex; }
    }

    public ExifProfile ExifProfile
    {
      get { return _exifProfile; }
    }

    /// <summary>
    /// Recomputed from the EXIF profile on each read rather than cached.
    /// </summary>
    public FlipRotateAction Rotation
    {
      get { return ExifProfile.GetFlipRotateAction(_exifProfile); }
    }

    public int Width
    {
      get { return _imageWidth; }
    }

    public int Height
    {
      get { return _imageHeight; }
    }

    /// <summary>
    /// Dots per inch, after InitFromStream has converted the header's resolution unit.
    /// </summary>
    public float HorizontalResolution
    {
      get { return _imageDpiX; }
    }
    public float VerticalResolution
    {
      get { return _imageDpiY; }
    }
    #endregion

    #region public methods

    /// <summary>
    /// FilePath binding opens the file only to read the header, then closes it; later decoding
    /// reopens it by path, so the file must still exist then. Stream binding keeps the FileStream
    /// open and owned by the image, starting at position 0. InMemoryData reads the whole file up
    /// front. The path is recorded for every binding.
    /// </summary>
    public static Image FromFile(string path, ImageBinding binding = ImageBinding.FilePath, int frameIndex = 0)
    {
      Image img = null;
      if (binding == ImageBinding.FilePath)
      {
        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
        {
          img = new Image { _binding = ImageBinding.FilePath };
          img.InitFromStream(fs, frameIndex);
        }
      }
      else if (binding == ImageBinding.InMemoryData)
      {
        byte[] bytes = File.ReadAllBytes(path);
        img = FromBytes(bytes, frameIndex);
      }
      else if (binding == ImageBinding.Stream)
      {
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess);
        img = new Image { _binding = ImageBinding.Stream, _ownStream = true, _stream = fs };
        img.InitFromStream(fs, frameIndex);
      }
      else
      {
        throw new ArgumentException(GrapeCity.Documents.Imaging.Localization.Strings.UnknownImageBinding, nameof(binding));
      }
      img._imageFilePath = path;
      return img;
    }

    /// <summary>
    /// Seeking is required because the header is read now and the start position is revisited on
    /// each later decode. With ownStream false, Dispose leaves the stream open, and the image
    /// depends on it staying readable.
    /// </summary>
    public static Image FromStream(Stream stream, bool ownStream = false, int frameIndex = 0)
    {
      if (stream == null)
        throw new ArgumentNullException(nameof(stream));
      if (!stream.CanSeek || !stream.CanRead)
        throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.NeedSeekForImageStream);

      Image img = new Image
      {
        _binding = ImageBinding.Stream,
        _streamStartPosition = stream.Position,
        _ownStream = ownStream,
        _stream = stream
      };
      img.InitFromStream(stream, frameIndex);
      return img;
    }

    /// <summary>
    /// The array is kept by reference and wrapped again by decoding and ToStream, so changes made
    /// to it after this call change the image.
    /// </summary>
    public static Image FromBytes(byte[] bytes, int frameIndex = 0)
    {
      if (bytes == null)
        throw new ArgumentNullException(nameof(bytes));

      Image img = new Image
      {
        _inMemoryData = bytes,
        _binding = ImageBinding.InMemoryData
      };
      using (MemoryStream ms = new MemoryStream(bytes, false))
      {
        img.InitFromStream(ms, frameIndex);
      }
      return img;
    }

    /// <summary>
    /// Each call decodes the recorded source afresh; nothing is cached between calls.
    /// </summary>
    public GcBitmap ToGcBitmap()
    {
      if (!Initialized)
        throw new ObjectDisposedException(GetType().ToString());

      switch (_binding)
      {
        case ImageBinding.FilePath:
          return new GcBitmap(_imageFilePath, _frameIndex, default(SDRect?), false);
        case ImageBinding.Stream:
          // Header reading and any earlier decode leave the position elsewhere, so rewind to where
          // the image starts.
          _stream.Seek(_streamStartPosition, SeekOrigin.Begin);
          return new GcBitmap(_stream, _frameIndex, default(SDRect?), false);
        case ImageBinding.InMemoryData:
          return new GcBitmap(_inMemoryData, _frameIndex, default(SDRect?), false);
        default:
          throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.UnknownImageBinding);
      }
    }

    /// <summary>
    /// When a flip or rotation is needed, the image is decoded once, FlipRotate builds the oriented
    /// bitmap and the unoriented one is disposed. Otherwise the plain decode is returned. The
    /// initialized check happens inside the parameterless ToGcBitmap.
    /// </summary>
    public GcBitmap ToGcBitmap(bool applyExifOrientation)
    {
      FlipRotateAction flipRotate = Rotation;
      if (flipRotate == FlipRotateAction.None || applyExifOrientation == false)
        return ToGcBitmap();

      GcBitmap renderAndRotated;
      using (GcBitmap rendered = ToGcBitmap())
      {
        renderAndRotated = rendered.FlipRotate(flipRotate);
      }
      return renderAndRotated;
    }

    /// <summary>
    /// Loads into a bitmap the caller supplies instead of allocating a new one; the binding
    /// dispatch matches ToGcBitmap.
    /// </summary>
    public void ToGcBitmap(GcBitmap bmp)
    {
      if (bmp == null)
        throw new ArgumentNullException(nameof(bmp));
      if (!Initialized)
        throw new ObjectDisposedException(GetType().ToString());

      switch (_binding)
      {
        case ImageBinding.FilePath:
          bmp.Load(_imageFilePath, _frameIndex, default(SDRect?));
          return;
        case ImageBinding.Stream:
          _stream.Seek(_streamStartPosition, SeekOrigin.Begin);
          bmp.Load(_stream, _frameIndex, default(SDRect?));
          return;
        case ImageBinding.InMemoryData:
          bmp.Load(_inMemoryData, _frameIndex, default(SDRect?));
          return;
        default:
          throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.UnknownImageBinding);
      }
    }

    /// <summary>
    /// Returns a read-only stream of the encoded bytes. A file binding reads the whole file again,
    /// a stream binding copies from the start position to the end, and an in-memory binding wraps
    /// the stored array without copying.
    /// </summary>
    public MemoryStream ToStream()
    {
      if (!Initialized)
        throw new ObjectDisposedException(GetType().ToString());

      MemoryStream result;
      switch (_binding)
      {
        case ImageBinding.FilePath:
          byte[] fileBytes = File.ReadAllBytes(_imageFilePath);
          result = new MemoryStream(fileBytes, false);
          break;
        case ImageBinding.Stream:
          // Example: a 10,000-byte stream whose image starts at 2,000 yields 8,000 bytes.
          int length = (int)(_stream.Length - _streamStartPosition);
          _stream.Seek(_streamStartPosition, SeekOrigin.Begin);
          byte[] streamBytes = BitFlags.ReadBytes(_stream, length);
          result = new MemoryStream(streamBytes, false);
          break;
        case ImageBinding.InMemoryData:
          result = new MemoryStream(_inMemoryData, false);
          break;
        default:
          throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.UnknownImageBinding);
      }
      return result;
    }
    #endregion

    #region implementation

    /// <summary>
    /// Builds a header-only GIF frame image with no source attached, marked as initialized.
    /// </summary>
    internal static Image CreateGif(int frameIndex, int width, int height, float dpiX, float dpiY)
    {
      Image img = new Image
      {
        _frameIndex = frameIndex,
        _format = ImageEncoding.Gif,
        _imageWidth = width,
        _imageHeight = height,
        _imageDpiX = dpiX,
        _imageDpiY = dpiY,
        _initialized = true
      };
      return img;
    }

    /// <summary>
    /// Header-only TIFF frame image; unlike the GIF variant it also carries an EXIF profile.
    /// </summary>
    internal static Image CreateTiff(int frameIndex, int width, int height, float dpiX, float dpiY, ExifProfile exifProfile)
    {
      Image img = new Image
      {
        _frameIndex = frameIndex,
        _format = ImageEncoding.Tiff,
        _imageWidth = width,
        _imageHeight = height,
        _imageDpiX = dpiX,
        _imageDpiY = dpiY,
        _exifProfile = exifProfile,
        _initialized = true
      };
      return img;
    }

    /// <summary>
    /// Header-only ICO frame image with a fixed 96 dpi in both directions.
    /// </summary>
    internal static Image CreateIco(int frameIndex, int width, int height)
    {
      Image img = new Image
      {
        _frameIndex = frameIndex,
        _format = ImageEncoding.Ico,
        _imageWidth = width,
        _imageHeight = height,
        _imageDpiX = 96,
        _imageDpiY = 96,
        _initialized = true
      };
      return img;
    }

    /// <summary>
    /// Reads headers only and leaves the stream wherever the reader stopped. TIFF, ICO and GIF use
    /// the library's own readers, JPEG 2000 a size reader, and JPEG, PNG, WebP and BMP ImageSharp's
    /// Identify, whose resolution is then normalized to dpi. An unrecognized format throws and
    /// leaves _initialized false.
    /// </summary>
    private void InitFromStream(Stream stream, int frameIndex)
    {
      IsConfiguration decodeMode = IsConfiguration.Default;
      ImageFormatInfo imageType = ImageFormatDetector.DetectFormat(decodeMode, stream);
      if (imageType is global::SixLabors.ImageSharp.Formats.Tiff.TiffFormat)
      {
        _format = ImageEncoding.Tiff;
        _frameIndex = frameIndex;

        // The reader is opened for the requested frame and Frames[0] is read as that frame, so an
        // empty list means the index was not found.
        using (GcTiffReader tiffReader = new GcTiffReader(stream, false, frameIndex))
        {
          if (tiffReader.Frames.Count == 0)
            throw new Exception(string.Format(GrapeCity.Documents.Imaging.Localization.Strings.FrameNotFound, frameIndex));

          TiffFrame frame = tiffReader.Frames[0];
          _imageWidth = frame.ImageWidth;
          _imageHeight = frame.ImageLength;
          _imageDpiX = frame.DpiX;
          _imageDpiY = frame.DpiY;
          _exifProfile = frame.ExifProfile;
          _initialized = true;
        }
      }
      else if (imageType is IcoFormat)
      {
        _format = ImageEncoding.Ico;
        _frameIndex = frameIndex;

        using (GcIco ico = new GcIco(stream, frameIndex))
        {
          if (ico.Frames.Count == 0)
            throw new Exception(string.Format(GrapeCity.Documents.Imaging.Localization.Strings.FrameNotFound, frameIndex));

          IcoFrame frame = ico.Frames[0];
          _imageWidth = frame.Width;
          _imageHeight = frame.Height;
          // No resolution is read for ICO, so 96 dpi is used.
          _imageDpiX = 96f;
          _imageDpiY = 96f;
          _initialized = true;
        }
      }
      else if (imageType is global::SixLabors.ImageSharp.Formats.Gif.GifFormat)
      {
        _format = ImageEncoding.Gif;
        _frameIndex = frameIndex;

        // Unlike TIFF and ICO, GIF frames are indexed directly, so the count must exceed
        // frameIndex. Width and height come from the logical screen, not from the frame.
        using (GcGifReader gif = new GcGifReader(stream, false, frameIndex))
        {
          if (gif.Frames.Count <= frameIndex)
            throw new Exception(string.Format(GrapeCity.Documents.Imaging.Localization.Strings.FrameNotFound, frameIndex));

          _imageWidth = gif.LogicalScreenWidth;
          _imageHeight = gif.LogicalScreenHeight;
          _imageDpiX = gif.DpiX;
          _imageDpiY = gif.DpiY;
          _initialized = true;
        }
      }
      else if (imageType is Jpeg2000Format)
      {
        // Only the size is read; resolution is set to 96 dpi and frameIndex is not stored.
        _format = ImageEncoding.Jpeg2k;
        var size = Jpeg2000SizeReader.ReadImageSize(stream);
        _imageWidth = size.Width;
        _imageHeight = size.Height;
        _imageDpiX = 96f;
        _imageDpiY = 96f;
        _initialized = true;
      }
      else
      {
        global::SixLabors.ImageSharp.IImageInfo imageInfo;

        if (imageType is global::SixLabors.ImageSharp.Formats.Jpeg.JpegFormat)
        {
          // The JPEG path also captures component count, precision and color space into ColorInfo.
          imageInfo = ImageFrames.IdentifyJpeg(decodeMode, stream,
            out int componentCount, out int precision, out JpegColorSpace colorSpace);
          _colorInfo = new ImageColorInfo(precision, componentCount, colorSpace);
          _format = ImageEncoding.Jpeg;
        }
        else if (imageType is global::SixLabors.ImageSharp.Formats.Png.PngFormat)
        {
          var decoder = new global::SixLabors.ImageSharp.Formats.Png.PngDecoder();
          imageInfo = decoder.Identify(decodeMode, stream, default);
          _format = ImageEncoding.Png;
        }
        else if (imageType is global::SixLabors.ImageSharp.Formats.Webp.WebpFormat)
        {
          var decoder = new global::SixLabors.ImageSharp.Formats.Webp.WebpDecoder();
          imageInfo = decoder.Identify(decodeMode, stream, default);
          _format = ImageEncoding.Webp;
        }
        else if (imageType is global::SixLabors.ImageSharp.Formats.Bmp.BmpFormat)
        {
          var decoder = new global::SixLabors.ImageSharp.Formats.Bmp.BmpDecoder();
          imageInfo = decoder.Identify(decodeMode, stream, default);
          _format = ImageEncoding.Bmp;
        }
        else
        {
          throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.UnknownImageFormat);
        }

        _imageWidth = imageInfo.Width;
        _imageHeight = imageInfo.Height;
        ImageMetadataInfo meta = ImageMetadataInfo.From(imageInfo.Metadata);
        double x = meta.HorizontalResolution;
        double y = meta.VerticalResolution;

        // Resolutions are normalized to dots per inch; units not listed here are kept unchanged.
        switch (meta.ResolutionUnits)
        {
          // An aspect ratio is scaled so that its smaller side becomes 96: x=2, y=1 gives x=192,
          // y=96. A value below 0.00001 in either direction falls back to 96 by 96.
          case PixelResolutionUnit.AspectRatio:
            if (x < 0.00001 || y < 0.00001)
            {
              x = 96;
              y = 96;
            }
            else if (x >= y)
            {
              x *= 96 / y;
              y = 96;
            }
            else
            {
              y *= 96 / x;
              x = 96;
            }
            break;
          // Example: 37.8 pixels per centimeter times 2.54 is about 96 dpi.
          case PixelResolutionUnit.PixelsPerCentimeter:
            x *= 2.54;
            y *= 2.54;
            break;
          // Example: 3780 pixels per meter times 0.0254 is about 96 dpi.
          case PixelResolutionUnit.PixelsPerMeter:
            x *= 0.0254;
            y *= 0.0254;
            break;
        }

        _imageDpiX = (float)x;
        _imageDpiY = (float)y;
        _exifProfile = meta.ExifProfile;
        _initialized = true;
      }
    }

    private ImageBinding _binding;
    private ImageEncoding _format;
    private string _imageFilePath;
    private ExifProfile _exifProfile;
    /// <summary>
    /// Set only for Stream binding; Dispose closes it only when _ownStream is true.
    /// </summary>
    Stream _stream;
    ReferenceCounter _counter;
    private byte[] _inMemoryData;
    /// <summary>
    /// Stream position captured at creation; it stays zero for a stream opened by FromFile.
    /// </summary>
    long _streamStartPosition;
    int _frameIndex;
    int _imageWidth;
    int _imageHeight;
    float _imageDpiX;
    float _imageDpiY;
    bool _ownStream;
    /// <summary>
    /// Set last in each successful InitFromStream branch and by the Create methods.
    /// </summary>
    bool _initialized;
    bool _disposed;
    ImageColorInfo _colorInfo;
    #endregion
  }
}
