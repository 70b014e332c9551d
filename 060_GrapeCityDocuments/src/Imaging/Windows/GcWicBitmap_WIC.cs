/*
 * Probes once per process whether WIC and Direct2D rendering onto WIC bitmaps work, and builds
 * tables that map WicPixelFormat values to WIC GUIDs and bits per pixel, plus the reverse GUID
 * map. The instance members rely on these tables. LoadFromSource passes a source through a chain
 * of transforms and turns the last output into the cached _wicBitmap. ImportImpl then reads size,
 * resolution and pixel format back from that bitmap into the fields. Transform reuses the same
 * path to build a second bitmap that shares this one's imaging factory.
 */
using GrapeCity.Documents.Imaging.Windows.Localization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.DX.WIC;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.Direct2D;
using GrapeCity.Documents.Devices;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using WicGuids = GrapeCity.Documents.DX.WIC.PixelFormat;

namespace GrapeCity.Documents.Imaging.Windows
{
  public partial class GcWicBitmap
  {
    /// <summary>
    /// InitFactory throws when this is false, so every constructor that creates its own factory
    /// fails on systems where the probe below did not succeed.
    /// </summary>
    static readonly bool _isSupported;
    /// <summary>
    /// EnsureRenderTargetCreated refuses to build a render target when this is false.
    /// </summary>
    static readonly bool _graphicsSupported;
    /// <summary>
    /// Indexed directly by the integer value of WicPixelFormat; entry 0 (Unknown) is never filled.
    /// </summary>
    static readonly Guid[] PixelFormatDic;
    static readonly Dictionary<Guid, WicPixelFormat> PixelFormatDic2;
    /// <summary>
    /// Same indexing as PixelFormatDic; entry 0 stays 0, so Unknown reports zero bits per pixel.
    /// </summary>
    static readonly byte[] BitsPerPixelDic;

    static GcWicBitmap()
    {
      // When the InstallationType value reads "Server Core", both probes are skipped and both
      // flags stay false.
      bool serverCore = false;
      RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
      if (key != null)
      {
        try
        {
          string installationType = key.GetValue("InstallationType") as string;
          if (installationType != null && installationType == "Server Core")
            serverCore = true;
        }
        finally
        {
          key.Dispose();
        }
      }

      if (!serverCore)
      {
        GrapeCity.Documents.DX.WIC.ImagingFactory factory = null;
        // A failure to create the factory is swallowed, leaving _isSupported false instead of
        // failing type initialization.
        try
        {
          factory = GrapeCity.Documents.DX.WIC.ImagingFactory.Create();
          _isSupported = true;
        }
        catch (Exception)
        {
        }

        if (_isSupported)
        {
          Factory1 d2dFactory = null;
          GrapeCity.Documents.DX.WIC.Bitmap testBitmap = null;
          WicRenderTarget testTarget = null;
          try
          {
            // Builds an 8x8 premultiplied bitmap and a software render target with the same
            // properties EnsureRenderTargetCreated uses. Only if every step succeeds is
            // _graphicsSupported set.
            d2dFactory = Factory1.Create(FactoryType.SingleThreaded);
            if (d2dFactory.IsSupported)
            {
              testBitmap = factory.CreateBitmap(8, 8, WicGuids.Format32bppPBGRA, BitmapCreateCacheOption.CacheOptionOnLoad);
              RenderTargetProperties rtp = new RenderTargetProperties(
                RenderTargetType.Software,
                GallaNixGraphics.PremultipliedPixelFormat,
                96.0f, 96.0f,
                RenderTargetUsage.None,
                FeatureLevel.Default);
              testTarget = d2dFactory.CreateWicBitmapRenderTarget(testBitmap, ref rtp);
              _graphicsSupported = true;
            }
          }
          catch (Exception)
          {
          }
          // Runs whether or not the probe threw; the null checks cover objects that were never
          // created because an earlier step failed.
          testTarget?.Dispose();
          testBitmap?.Dispose();
          d2dFactory?.Dispose();
        }
        factory?.Dispose();
      }

      // The count includes Unknown, so both tables have one slot per enum value.
      int count = Enum.GetValues(typeof(WicPixelFormat)).Length;

      //index 0 is WicPixelFormat.Unknown
      PixelFormatDic = new Guid[count];
      // Order is significant: entry k here must correspond to enum value k+1, and knownBits must
      // follow the same order. For example, FormatBlackWhite becomes value 1 with 1 bit per pixel.
      Guid[] knownFormats =
      {
        WicGuids.FormatBlackWhite,
        WicGuids.Format1bppIndexed,
        WicGuids.Format2bppGray,
        WicGuids.Format2bppIndexed,
        WicGuids.Format4bppGray,
        WicGuids.Format4bppIndexed,
        WicGuids.Format8bppAlpha,
        WicGuids.Format8bppCb,
        WicGuids.Format8bppCr,
        WicGuids.Format8bppGray,
        WicGuids.Format8bppIndexed,
        WicGuids.Format8bppY,
        WicGuids.Format16bppBGR555,
        WicGuids.Format16bppBGR565,
        WicGuids.Format16bppBGRA5551,
        WicGuids.Format16bppCbCr,
        WicGuids.Format16bppGray,
        WicGuids.Format16bppGrayFixedPoint,
        WicGuids.Format16bppGrayHalf,
        WicGuids.Format24bpp3Channels,
        WicGuids.Format24bppBGR,
        WicGuids.Format24bppRGB,
        WicGuids.Format32bpp3ChannelsAlpha,
        WicGuids.Format32bpp4Channels,
        WicGuids.Format32bppBGR,
        WicGuids.Format32bppBGR101010,
        WicGuids.Format32bppBGRA,
        WicGuids.Format32bppCMYK,
        WicGuids.Format32bppGrayFixedPoint,
        WicGuids.Format32bppGrayFloat,
        WicGuids.Format32bppPBGRA,
        WicGuids.Format32bppPRGBA,
        WicGuids.Format32bppRGB,
        WicGuids.Format32bppRGBA,
        WicGuids.Format32bppRGBA1010102,
        WicGuids.Format32bppRGBA1010102XR,
        WicGuids.Format32bppRGBE,
        WicGuids.Format40bpp4ChannelsAlpha,
        WicGuids.Format40bpp5Channels,
        WicGuids.Format40bppCMYKAlpha,
        WicGuids.Format48bpp3Channels,
        WicGuids.Format48bpp5ChannelsAlpha,
        WicGuids.Format48bpp6Channels,
        WicGuids.Format48bppBGR,
        WicGuids.Format48bppBGRFixedPoint,
        WicGuids.Format48bppRGB,
        WicGuids.Format48bppRGBFixedPoint,
        WicGuids.Format48bppRGBHalf,
        WicGuids.Format56bpp6ChannelsAlpha,
        WicGuids.Format56bpp7Channels,
        WicGuids.Format64bpp3ChannelsAlpha,
        WicGuids.Format64bpp4Channels,
        WicGuids.Format64bpp7ChannelsAlpha,
        WicGuids.Format64bpp8Channels,
        WicGuids.Format64bppBGRA,
        WicGuids.Format64bppBGRAFixedPoint,
        WicGuids.Format64bppCMYK,
        WicGuids.Format64bppPBGRA,
        WicGuids.Format64bppPRGBA,
        WicGuids.Format64bppPRGBAHalf,
        WicGuids.Format64bppRGB,
        WicGuids.Format64bppRGBA,
        WicGuids.Format64bppRGBAFixedPoint,
        WicGuids.Format64bppRGBAHalf,
        WicGuids.Format64bppRGBFixedPoint,
        WicGuids.Format64bppRGBHalf,
        WicGuids.Format72bpp8ChannelsAlpha,
        WicGuids.Format80bpp4ChannelsAlpha,
        WicGuids.Format80bpp5Channels,
        WicGuids.Format80bppCMYKAlpha,
        WicGuids.Format96bpp5ChannelsAlpha,
        WicGuids.Format96bpp6Channels,
        WicGuids.Format96bppRGBFixedPoint,
        WicGuids.Format96bppRGBFloat,
        WicGuids.Format112bpp6ChannelsAlpha,
        WicGuids.Format112bpp7Channels,
        WicGuids.Format128bpp7ChannelsAlpha,
        WicGuids.Format128bpp8Channels,
        WicGuids.Format128bppPRGBAFloat,
        WicGuids.Format128bppRGBAFixedPoint,
        WicGuids.Format128bppRGBAFloat,
        WicGuids.Format128bppRGBFixedPoint,
        WicGuids.Format128bppRGBFloat,
        WicGuids.Format144bpp8ChannelsAlpha,
      };
      // Copies into slots starting at 1 so that slot 0 stays reserved for Unknown.
      Array.Copy(knownFormats, 0, PixelFormatDic, 1, knownFormats.Length);

      BitsPerPixelDic = new byte[count];
      byte[] knownBits =
      {
        1, 1, 2, 2, 4, 4,
        8, 8, 8, 8, 8, 8,
        16, 16, 16, 16, 16, 16, 16,
        24, 24, 24,
        32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
        40, 40, 40,
        48, 48, 48, 48, 48, 48, 48, 48,
        56, 56,
        64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64,
        72,
        80, 80, 80,
        96, 96, 96, 96,
        112, 112,
        128, 128, 128, 128, 128, 128, 128,
        144,
      };
      Array.Copy(knownBits, 0, BitsPerPixelDic, 1, knownBits.Length);

      // Dictionary.Add throws on a repeated key, so every GUID listed above must be distinct, or
      // the static constructor fails.
      PixelFormatDic2 = new Dictionary<Guid, WicPixelFormat>(count - 1);
      for (int i = 1; i < count; i++)
        PixelFormatDic2.Add(PixelFormatDic[i], (WicPixelFormat)i);
    }

    /// <summary>
    /// Gets a value indicating whether WIC is available on the current system.
    /// </summary>
    public static bool IsSupported => _isSupported;

    /// <summary>
    /// Gets a value indicating whether drawing on WIC images with Direct2D is available on the current system.
    /// </summary>
    public static bool GraphicsSupported => _graphicsSupported;

    /// <summary>
    /// Gets the number of bits per pixel for the specified WIC pixel format.
    /// </summary>
    public static int BitsPerPixel(WicPixelFormat pixelFormat)
    {
      // There is no range check. Unknown yields 0, and a value beyond the table throws
      // IndexOutOfRangeException.
      return BitsPerPixelDic[(int)pixelFormat];
    }

    /// <summary>
    /// Converts the specified <see cref="WicPixelFormat"/> enumeration value to a WIC pixel format GUID.
    /// </summary>
    public static Guid PixelFormatToGuid(WicPixelFormat pixelFormat)
    {
      int i = (int)pixelFormat;
      // Unknown has no GUID, so it is rejected here instead of returning the empty slot 0.
      if (i == 0)
        throw new ArgumentException(Strings.NoGuidForUnknown);
      else
        return PixelFormatDic[i];
    }

    /// <summary>
    /// Converts the specified WIC pixel format GUID to a <see cref="WicPixelFormat"/> enumeration value.
    /// </summary>
    public static WicPixelFormat PixelFormatFromGuid(Guid pfGuid)
    {
      // GUIDs missing from the table map to Unknown. The export methods reject that format because
      // they accept only the two 32bpp formats.
      if (PixelFormatDic2.TryGetValue(pfGuid, out var r))
        return r;
      return WicPixelFormat.Unknown;
    }

    /// <summary>
    /// Gets a value indicating whether the image can be converted to to the specified WIC pixel format.
    /// </summary>
    public bool CanConvertTo(WicPixelFormat pixelFormat)
    {
      // Returns false instead of throwing when there is no image or the target is Unknown.
      if (_wicBitmap == null || pixelFormat == WicPixelFormat.Unknown)
        return false;
      using (var fc = _wicIFactory.CreateFormatConverter())
      {
        return fc.CanConvert(PixelFormatDic[(int)_pixelFormat], PixelFormatDic[(int)pixelFormat]);
      }
    }

    /// <summary>
    /// Creates a new image by applying the specified transforms to this image.
    /// </summary>
    /// <remarks>
    /// Do not call this method unless you know what you are doing.
    /// </remarks>
    public GcWicBitmap Transform(params BaseTransform[] transforms)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);

      // The private constructor shares this instance's factory and increments its reference
      // counter. That lets r be disposed without releasing a factory this instance still uses; the
      // license state is copied too.
      GcWicBitmap r = new GcWicBitmap(this);

      try
      {
        // The source is this instance's own bitmap. It is never added to the list of
        // intermediates, so LoadFromSource leaves it alive.
        r.LoadFromSource(_wicBitmap, null, transforms);
      }
      catch
      {
        // A partly built result is released before the exception propagates, so the caller never
        // receives a half-loaded bitmap.
        r.Dispose();
        throw;
      }

      return r;
    }

    internal void LoadFromSource(
      GrapeCity.Documents.DX.WIC.BitmapSource frameDecode, Rectangle? imageRect, BaseTransform[] transforms)
    {
      // src advances along the chain. With two transforms A and B, it goes frame, then A's output,
      // then B's output.
      var src = frameDecode;

      int transformCount = transforms != null ? transforms.Length : 0;
      List<ComObject> intermediateBitmaps = null;
      if (transformCount > 0)
        intermediateBitmaps = new List<ComObject>(transformCount);
      try
      {
        for (int i = 0; i < transformCount; i++)
        {
          // Each transform receives the previous output. Only these outputs are tracked for
          // disposal; the caller's frameDecode is not.
          src = transforms[i].Apply(_wicIFactory, src);
          intermediateBitmaps.Add(src);
        }

        // With no rectangle the whole source is copied with on-load caching; otherwise only the
        // given region is extracted.
        if (imageRect == null)
        {
          _wicBitmap = _wicIFactory.CreateBitmapFromSource(src, BitmapCreateCacheOption.CacheOptionOnLoad);
        }
        else
        {
          var r = (Rectangle)imageRect;
          _wicBitmap = _wicIFactory.CreateBitmapFromSourceRect(src, r.X, r.Y, r.Width, r.Height);
        }

        // Fields are refreshed from the resulting bitmap, because transforms may have changed its
        // size or format.
        this.ImportImpl(_wicBitmap);
      }
      finally
      {
        // Intermediates are released only after the final bitmap has been created from them, and
        // also when an exception is thrown.
        if (intermediateBitmaps != null)
        {
          for (int i = 0; i < intermediateBitmaps.Count; i++)
            intermediateBitmaps[i].Dispose();
        }
      }
    }

    void ImportImpl(GrapeCity.Documents.DX.WIC.BitmapSource bmp)
    {
      // Writes the size fields directly through the out parameters.
      bmp.GetSize(out _pixelWidth, out _pixelHeight);
      bmp.GetResolution(out var dpiX, out var dpiY);
      // Can yield Unknown when the bitmap's GUID is missing from the table. Later calls that index
      // the tables with Unknown then see 0 bits per pixel.
      _pixelFormat = PixelFormatFromGuid(bmp.GetPixelFormat());
      _dpiX = (float)dpiX;
      _dpiY = (float)dpiY;
    }
  }
}
