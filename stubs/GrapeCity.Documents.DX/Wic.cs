// Stand-in for the WIC part of the GrapeCity.Documents.DX wrapper (Windows Imaging Component:
// bitmaps, pixel formats, format conversion, scaling, clipping, flipping, palettes, decoders and
// encoders), which can't be had here. Written from the callers in 060 (GcWicBitmap, the WIC
// transforms, GcWicTiffReader/Writer): only the members they call. Pixels live in unmanaged memory;
// decoding and encoding go through System.Drawing (GDI+), which reads and writes BMP, GIF, ICO,
// JPEG, PNG and TIFF. JPEG XR has no codec here: its decoder and encoder can't be created. Every
// transform works eagerly (WIC works on demand); the pixel formats converted are the 32-bit and
// 24-bit RGB ones, 1/2/4/8-bit gray and black-white, and 1/2/4/8-bit indexed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Imaging.Windows;
using GdiPixelFormat = System.Drawing.Imaging.PixelFormat;

namespace GrapeCity.Documents.DX.WIC
{
    /// <summary>The WIC pixel format ids. Only their identity matters here.</summary>
    public static class PixelFormat
    {
        static int next;
        static Guid F() => new Guid(0x6fddc324, 0x4e03, 0x4bfe, 0xb1, 0x85, 0x3d, 0x77, 0x76, 0x8d, 0xc9, (byte)++next);

        public static readonly Guid FormatBlackWhite = F(), Format1bppIndexed = F(), Format2bppGray = F(), Format2bppIndexed = F(),
            Format4bppGray = F(), Format4bppIndexed = F(), Format8bppAlpha = F(), Format8bppCb = F(), Format8bppCr = F(),
            Format8bppGray = F(), Format8bppIndexed = F(), Format8bppY = F(), Format16bppBGR555 = F(), Format16bppBGR565 = F(),
            Format16bppBGRA5551 = F(), Format16bppCbCr = F(), Format16bppGray = F(), Format16bppGrayFixedPoint = F(),
            Format16bppGrayHalf = F(), Format24bpp3Channels = F(), Format24bppBGR = F(), Format24bppRGB = F(),
            Format32bpp3ChannelsAlpha = F(), Format32bpp4Channels = F(), Format32bppBGR = F(), Format32bppBGR101010 = F(),
            Format32bppBGRA = F(), Format32bppCMYK = F(), Format32bppGrayFixedPoint = F(), Format32bppGrayFloat = F(),
            Format32bppPBGRA = F(), Format32bppPRGBA = F(), Format32bppRGB = F(), Format32bppRGBA = F(),
            Format32bppRGBA1010102 = F(), Format32bppRGBA1010102XR = F(), Format32bppRGBE = F(), Format40bpp4ChannelsAlpha = F(),
            Format40bpp5Channels = F(), Format40bppCMYKAlpha = F(), Format48bpp3Channels = F(), Format48bpp5ChannelsAlpha = F(),
            Format48bpp6Channels = F(), Format48bppBGR = F(), Format48bppBGRFixedPoint = F(), Format48bppRGB = F(),
            Format48bppRGBFixedPoint = F(), Format48bppRGBHalf = F(), Format56bpp6ChannelsAlpha = F(), Format56bpp7Channels = F(),
            Format64bpp3ChannelsAlpha = F(), Format64bpp4Channels = F(), Format64bpp7ChannelsAlpha = F(), Format64bpp8Channels = F(),
            Format64bppBGRA = F(), Format64bppBGRAFixedPoint = F(), Format64bppCMYK = F(), Format64bppPBGRA = F(),
            Format64bppPRGBA = F(), Format64bppPRGBAHalf = F(), Format64bppRGB = F(), Format64bppRGBA = F(),
            Format64bppRGBAFixedPoint = F(), Format64bppRGBAHalf = F(), Format64bppRGBFixedPoint = F(), Format64bppRGBHalf = F(),
            Format72bpp8ChannelsAlpha = F(), Format80bpp4ChannelsAlpha = F(), Format80bpp5Channels = F(), Format80bppCMYKAlpha = F(),
            Format96bpp5ChannelsAlpha = F(), Format96bpp6Channels = F(), Format96bppRGBFixedPoint = F(), Format96bppRGBFloat = F(),
            Format112bpp6ChannelsAlpha = F(), Format112bpp7Channels = F(), Format128bpp7ChannelsAlpha = F(), Format128bpp8Channels = F(),
            Format128bppPRGBAFloat = F(), Format128bppRGBAFixedPoint = F(), Format128bppRGBAFloat = F(), Format128bppRGBFixedPoint = F(),
            Format128bppRGBFloat = F(), Format144bpp8ChannelsAlpha = F();
    }

    /// <summary>The container format ids.</summary>
    public static class ContainerFormatGuids
    {
        public static readonly Guid Bmp = ImageFormat.Bmp.Guid, Gif = ImageFormat.Gif.Guid, Ico = ImageFormat.Icon.Guid,
            Jpeg = ImageFormat.Jpeg.Guid, Png = ImageFormat.Png.Guid, Tiff = ImageFormat.Tiff.Guid,
            Wmp = new Guid(0x57a37caa, 0x367a, 0x4540, 0x91, 0x6b, 0xf1, 0x83, 0xc5, 0x09, 0x3a, 0x4b);
    }

    public enum BitmapCreateCacheOption { CacheOptionNoCache, CacheOptionOnDemand, CacheOptionOnLoad }

    [Flags]
    public enum BitmapLockFlags { Read = 1, Write = 2 }

    public enum DecodeOptions { CacheOnDemand, CacheOnLoad }

    /// <summary>WIC's error codes the stand-in gives.</summary>
    static class WicError
    {
        public const int ComponentNotFound = unchecked((int)0x88982F50);
        public const int BadHeader = unchecked((int)0x88982F61);
        public const int UnsupportedOperation = unchecked((int)0x88982F81);
        public const int NotInitialized = unchecked((int)0x88982F0C);
        public const int InvalidArg = unchecked((int)0x80070057);

        public static COMException Fail(string message, int code) => new COMException(message, code);
    }

    /// <summary>Pixels in one format: rows of <see cref="Stride"/> bytes in unmanaged memory.</summary>
    unsafe sealed class Pixels : IDisposable
    {
        public readonly int Width, Height, Stride, Bpp;
        public readonly Guid Format;
        public IntPtr Data;
        public double DpiX = 96, DpiY = 96;
        public uint[] Palette;

        public Pixels(int width, int height, Guid format)
        {
            if (width <= 0 || height <= 0)
                throw WicError.Fail("The bitmap size must be positive.", WicError.InvalidArg);
            Bpp = PixelCodec.Bpp(format);
            if (Bpp == 0)
                throw WicError.Fail("Unsupported pixel format.", WicError.ComponentNotFound);
            Width = width;
            Height = height;
            Format = format;
            Stride = (int)((width * (long)Bpp + 31) / 32 * 4);
            long size = (long)Stride * height;
            Data = Marshal.AllocHGlobal((IntPtr)size);
            for (long i = 0; i < size; i++)
                ((byte*)Data)[i] = 0;
        }

        public byte* Row(int y) => (byte*)Data + (long)y * Stride;

        /// <summary>Copies a rectangle (whole bitmap when null) into the buffer, rows of the given stride.</summary>
        public void CopyTo(Rectangle? rect, int stride, IntPtr buffer)
        {
            var r = rect ?? new Rectangle(0, 0, Width, Height);
            if (r.X < 0 || r.Y < 0 || r.Right > Width || r.Bottom > Height || r.Width < 0 || r.Height < 0)
                throw WicError.Fail("The rectangle is outside the bitmap.", WicError.InvalidArg);
            int rowBytes = (r.Width * Bpp + 7) / 8;
            for (int y = 0; y < r.Height; y++)
            {
                byte* src = Row(r.Y + y);
                byte* dst = (byte*)buffer + (long)y * stride;
                if (r.X * Bpp % 8 == 0)
                    Buffer.MemoryCopy(src + r.X * Bpp / 8, dst, rowBytes, rowBytes);
                else
                    for (int x = 0; x < r.Width; x++)
                        PixelCodec.SetBits(dst, x, Bpp, PixelCodec.GetBits(src, r.X + x, Bpp));
            }
        }

        public Pixels CloneRect(Rectangle? rect)
        {
            var r = rect ?? new Rectangle(0, 0, Width, Height);
            var result = new Pixels(r.Width, r.Height, Format) { DpiX = DpiX, DpiY = DpiY, Palette = Palette };
            CopyTo(r, result.Stride, result.Data);
            return result;
        }

        public void Dispose()
        {
            if (Data != IntPtr.Zero)
                Marshal.FreeHGlobal(Data);
            Data = IntPtr.Zero;
        }
    }

    /// <summary>Reads and writes pixels of the supported formats through straight BGRA.</summary>
    static unsafe class PixelCodec
    {
        static readonly Dictionary<Guid, int> bits = new Dictionary<Guid, int>
        {
            [PixelFormat.Format32bppBGRA] = 32, [PixelFormat.Format32bppPBGRA] = 32, [PixelFormat.Format32bppBGR] = 32,
            [PixelFormat.Format32bppRGBA] = 32, [PixelFormat.Format32bppPRGBA] = 32, [PixelFormat.Format32bppRGB] = 32,
            [PixelFormat.Format24bppBGR] = 24, [PixelFormat.Format24bppRGB] = 24,
            [PixelFormat.Format8bppGray] = 8, [PixelFormat.Format4bppGray] = 4, [PixelFormat.Format2bppGray] = 2, [PixelFormat.FormatBlackWhite] = 1,
            [PixelFormat.Format8bppIndexed] = 8, [PixelFormat.Format4bppIndexed] = 4, [PixelFormat.Format2bppIndexed] = 2, [PixelFormat.Format1bppIndexed] = 1,
        };

        public static int Bpp(Guid format) => bits.TryGetValue(format, out int b) ? b : 0;

        public static bool IsIndexed(Guid f) => f == PixelFormat.Format8bppIndexed || f == PixelFormat.Format4bppIndexed
            || f == PixelFormat.Format2bppIndexed || f == PixelFormat.Format1bppIndexed;

        public static uint GetBits(byte* row, int x, int bpp)
        {
            int bit = x * bpp;
            return (uint)(row[bit >> 3] >> (8 - bpp - (bit & 7))) & ((1u << bpp) - 1);
        }

        public static void SetBits(byte* row, int x, int bpp, uint v)
        {
            int bit = x * bpp, shift = 8 - bpp - (bit & 7);
            uint mask = ((1u << bpp) - 1) << shift;
            row[bit >> 3] = (byte)((row[bit >> 3] & ~mask) | ((v << shift) & mask));
        }

        /// <summary>One pixel as straight 0xAARRGGBB.</summary>
        public static uint Read(Pixels p, byte* row, int x)
        {
            var f = p.Format;
            if (p.Bpp == 32)
            {
                byte* s = row + x * 4;
                bool rgb = f == PixelFormat.Format32bppRGBA || f == PixelFormat.Format32bppPRGBA || f == PixelFormat.Format32bppRGB;
                uint b = rgb ? s[2] : s[0], g = s[1], r = rgb ? s[0] : s[2], a = s[3];
                if (f == PixelFormat.Format32bppBGR || f == PixelFormat.Format32bppRGB)
                    a = 255;
                else if ((f == PixelFormat.Format32bppPBGRA || f == PixelFormat.Format32bppPRGBA) && a != 0 && a != 255)
                {
                    r = Math.Min(255, r * 255 / a); g = Math.Min(255, g * 255 / a); b = Math.Min(255, b * 255 / a);
                }
                return a << 24 | r << 16 | g << 8 | b;
            }
            if (p.Bpp == 24)
            {
                byte* s = row + x * 3;
                bool rgb = f == PixelFormat.Format24bppRGB;
                return 0xFF000000u | (uint)(rgb ? s[0] : s[2]) << 16 | (uint)s[1] << 8 | (rgb ? s[2] : s[0]);
            }
            uint v = GetBits(row, x, p.Bpp);
            if (IsIndexed(f))
                return p.Palette != null && v < p.Palette.Length ? p.Palette[v] : 0xFF000000u;
            uint gray = v * 255 / ((1u << p.Bpp) - 1);
            return 0xFF000000u | gray << 16 | gray << 8 | gray;
        }

        public static void Write(Pixels p, byte* row, int x, uint argb, double alphaThreshold)
        {
            var f = p.Format;
            uint a = argb >> 24, r = argb >> 16 & 0xFF, g = argb >> 8 & 0xFF, b = argb & 0xFF;
            if (p.Bpp == 32)
            {
                byte* d = row + x * 4;
                if (f == PixelFormat.Format32bppPBGRA || f == PixelFormat.Format32bppPRGBA)
                {
                    r = (r * a + 127) / 255; g = (g * a + 127) / 255; b = (b * a + 127) / 255;
                }
                if (f == PixelFormat.Format32bppBGR || f == PixelFormat.Format32bppRGB)
                    a = 255;
                bool rgb = f == PixelFormat.Format32bppRGBA || f == PixelFormat.Format32bppPRGBA || f == PixelFormat.Format32bppRGB;
                d[0] = (byte)(rgb ? r : b); d[1] = (byte)g; d[2] = (byte)(rgb ? b : r); d[3] = (byte)a;
                return;
            }
            if (p.Bpp == 24)
            {
                byte* d = row + x * 3;
                bool rgb = f == PixelFormat.Format24bppRGB;
                d[0] = (byte)(rgb ? r : b); d[1] = (byte)g; d[2] = (byte)(rgb ? b : r);
                return;
            }
            if (IsIndexed(f))
            {
                SetBits(row, x, p.Bpp, Nearest(p.Palette, argb, alphaThreshold));
                return;
            }
            uint lum = (r * 299 + g * 587 + b * 114) / 1000;
            uint max = (1u << p.Bpp) - 1;
            SetBits(row, x, p.Bpp, (lum * max + 127) / 255);
        }

        /// <summary>The index of the palette colour nearest to the colour; the first transparent entry
        /// for a colour whose alpha (0..100%) is under the threshold.</summary>
        static uint Nearest(uint[] palette, uint argb, double alphaThreshold)
        {
            if (palette == null || palette.Length == 0)
                throw WicError.Fail("An indexed format needs a palette.", WicError.InvalidArg);
            if ((argb >> 24) * 100.0 / 255 < alphaThreshold)
            {
                int t = Array.FindIndex(palette, c => c >> 24 == 0);
                if (t >= 0)
                    return (uint)t;
            }
            int best = 0;
            long bestDistance = long.MaxValue;
            for (int i = 0; i < palette.Length; i++)
            {
                long dr = (int)(palette[i] >> 16 & 0xFF) - (int)(argb >> 16 & 0xFF);
                long dg = (int)(palette[i] >> 8 & 0xFF) - (int)(argb >> 8 & 0xFF);
                long db = (int)(palette[i] & 0xFF) - (int)(argb & 0xFF);
                long da = (int)(palette[i] >> 24) - (int)(argb >> 24);
                long d = dr * dr + dg * dg + db * db + da * da;
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = i;
                }
            }
            return (uint)best;
        }

        public static Pixels Convert(Pixels src, Guid format, uint[] palette, double alphaThreshold)
        {
            var dst = new Pixels(src.Width, src.Height, format) { DpiX = src.DpiX, DpiY = src.DpiY };
            if (IsIndexed(format))
                dst.Palette = palette ?? (IsIndexed(src.Format) ? src.Palette : null)
                    ?? throw WicError.Fail("An indexed format needs a palette.", WicError.InvalidArg);
            for (int y = 0; y < src.Height; y++)
            {
                byte* s = src.Row(y), d = dst.Row(y);
                for (int x = 0; x < src.Width; x++)
                    Write(dst, d, x, Read(src, s, x), alphaThreshold);
            }
            return dst;
        }

        /// <summary>Straight BGRA pixels as a GDI+ bitmap (Format32bppArgb).</summary>
        public static System.Drawing.Bitmap ToGdi(Pixels p)
        {
            var bgra = p.Format == PixelFormat.Format32bppBGRA ? p : Convert(p, PixelFormat.Format32bppBGRA, null, 0);
            try
            {
                var bmp = new System.Drawing.Bitmap(p.Width, p.Height, GdiPixelFormat.Format32bppArgb);
                var data = bmp.LockBits(new Rectangle(0, 0, p.Width, p.Height), ImageLockMode.WriteOnly, GdiPixelFormat.Format32bppArgb);
                for (int y = 0; y < p.Height; y++)
                    Buffer.MemoryCopy(bgra.Row(y), (byte*)data.Scan0 + (long)y * data.Stride, p.Width * 4, p.Width * 4);
                bmp.UnlockBits(data);
                bmp.SetResolution((float)p.DpiX, (float)p.DpiY);
                return bmp;
            }
            finally
            {
                if (bgra != p)
                    bgra.Dispose();
            }
        }

        /// <summary>A GDI+ image's active frame: 32bpp BGRA when it has alpha, else 24bpp BGR.</summary>
        public static Pixels FromGdi(Image image)
        {
            bool alpha = Image.IsAlphaPixelFormat(image.PixelFormat) || (image.PixelFormat & GdiPixelFormat.Indexed) != 0;
            var p = new Pixels(image.Width, image.Height, alpha ? PixelFormat.Format32bppBGRA : PixelFormat.Format24bppBGR)
            {
                DpiX = image.HorizontalResolution,
                DpiY = image.VerticalResolution,
            };
            using (var bmp = new System.Drawing.Bitmap(image))
            {
                var data = bmp.LockBits(new Rectangle(0, 0, p.Width, p.Height), ImageLockMode.ReadOnly, GdiPixelFormat.Format32bppArgb);
                for (int y = 0; y < p.Height; y++)
                {
                    uint* s = (uint*)((byte*)data.Scan0 + (long)y * data.Stride);
                    byte* d = p.Row(y);
                    for (int x = 0; x < p.Width; x++)
                        Write(p, d, x, s[x], 0);
                }
                bmp.UnlockBits(data);
            }
            return p;
        }
    }

    public class ImagingFactory : ComObject
    {
        public static ImagingFactory Create() => new ImagingFactory();

        public Bitmap CreateBitmap(int width, int height, Guid pixelFormat, BitmapCreateCacheOption option)
            => new Bitmap(new Pixels(width, height, pixelFormat));

        public Bitmap CreateBitmapFromSource(BitmapSource source, BitmapCreateCacheOption option)
            => new Bitmap(source.Source.CloneRect(null));

        public Bitmap CreateBitmapFromSourceRect(BitmapSource source, int x, int y, int width, int height)
            => new Bitmap(source.Source.CloneRect(new Rectangle(x, y, width, height)));

        public Palette CreatePalette() => new Palette();
        public FormatConverter CreateFormatConverter() => new FormatConverter();
        public BitmapClipper CreateBitmapClipper() => new BitmapClipper();
        public BitmapFlipRotator CreateBitmapFlipRotator() => new BitmapFlipRotator();
        public BitmapScaler CreateBitmapScaler() => new BitmapScaler();

        public BitmapDecoder CreateDecoder(Guid containerFormat) => new BitmapDecoder(containerFormat);
    }

    /// <summary>The WIC 2 factory; its image encoder writes Direct2D images, which need a device.</summary>
    public class ImagingFactory2 : ImagingFactory
    {
        public static new ImagingFactory2 Create() => new ImagingFactory2();
    }

    /// <summary>Writes a Direct2D image into a frame; Direct2D devices can't be made here.</summary>
    public class ImageEncoder : ComObject
    {
        public static ImageEncoder Create(ImagingFactory2 factory, Direct2D.Device device)
            => throw new NotSupportedException("No Direct2D device on this machine.");

        public void WriteFrame(Direct2D.Bitmap image, BitmapFrameEncode frame, ImageParameters parameters)
            => throw new NotSupportedException("No Direct2D device on this machine.");
    }

    /// <summary>The format, resolution and area of a Direct2D image to encode.</summary>
    public struct ImageParameters
    {
        public Direct2D.PixelFormat PixelFormat;
        public float DpiX, DpiY;
        public float Top, Left;
        public int PixelWidth, PixelHeight;

        public ImageParameters(Direct2D.PixelFormat pixelFormat, float dpiX, float dpiY, float left, float top, int pixelWidth, int pixelHeight)
        {
            PixelFormat = pixelFormat;
            DpiX = dpiX;
            DpiY = dpiY;
            Left = left;
            Top = top;
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
        }
    }

    /// <summary>A source of pixels: size, resolution, format and palette.</summary>
    public class BitmapSource : ComObject
    {
        Pixels pixels;

        internal Pixels Source
        {
            get => pixels ?? throw WicError.Fail("The source is not initialized.", WicError.NotInitialized);
            set
            {
                pixels?.Dispose();
                pixels = value;
            }
        }

        public void GetSize(out int width, out int height)
        {
            width = Source.Width;
            height = Source.Height;
        }

        public void GetResolution(out double dpiX, out double dpiY)
        {
            dpiX = Source.DpiX;
            dpiY = Source.DpiY;
        }

        public Guid GetPixelFormat() => Source.Format;

        /// <summary>Copies the palette into <paramref name="palette"/>; false when there is none.</summary>
        public bool CopyPalette(Palette palette, bool noErrorIfNone)
        {
            if (Source.Palette == null)
            {
                if (!noErrorIfNone)
                    throw WicError.Fail("The image has no palette.", unchecked((int)0x88982F45));
                return false;
            }
            palette.Set(Source.Palette, WicPaletteType.Custom);
            return true;
        }

        protected override void Dispose(bool disposing) => Source = null;
    }

    public class Bitmap : BitmapSource
    {
        internal Bitmap(Pixels pixels) { Source = pixels; }

        public void SetResolution(double dpiX, double dpiY)
        {
            Source.DpiX = dpiX;
            Source.DpiY = dpiY;
        }

        public void SetPalette(Palette palette)
        {
            if (!PixelCodec.IsIndexed(Source.Format))
                throw WicError.Fail("Only an indexed bitmap takes a palette.", WicError.UnsupportedOperation);
            Source.Palette = palette.Colors.ToArray();
        }

        /// <summary>Locks a rectangle (an IntRectangle: x, y, width, height; the whole bitmap when zero).</summary>
        public unsafe BitmapLock Lock(IntPtr rect, BitmapLockFlags flags)
        {
            var p = Source;
            int x = 0, y = 0, w = p.Width, h = p.Height;
            if (rect != IntPtr.Zero)
            {
                int* r = (int*)rect;
                x = r[0]; y = r[1]; w = r[2]; h = r[3];
                if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > p.Width || y + h > p.Height)
                    throw WicError.Fail("The rectangle is outside the bitmap.", WicError.InvalidArg);
                if (x * p.Bpp % 8 != 0)
                    throw WicError.Fail("The rectangle doesn't start on a byte.", WicError.InvalidArg);
            }
            return new BitmapLock((IntPtr)(p.Row(y) + x * p.Bpp / 8), p.Stride, w, h);
        }
    }

    public class BitmapLock : ComObject
    {
        readonly IntPtr data;
        readonly int stride;

        internal BitmapLock(IntPtr data, int stride, int width, int height)
        {
            this.data = data;
            this.stride = stride;
        }

        public IntPtr GetDataPointer() => data;

        public int GetStride() => stride;
    }

    /// <summary>Colours as straight 0xAARRGGBB.</summary>
    public class Palette : ComObject
    {
        internal List<uint> Colors = new List<uint>();
        WicPaletteType type = WicPaletteType.Custom;

        internal void Set(IEnumerable<uint> colors, WicPaletteType paletteType)
        {
            Colors = colors.ToList();
            type = paletteType;
        }

        public void Initialize(WicPaletteType paletteType, bool addTransparentColor)
        {
            var list = new List<uint>();
            void Cube(int nr, int ng, int nb)
            {
                for (int b = 0; b < nb; b++)
                    for (int g = 0; g < ng; g++)
                        for (int r = 0; r < nr; r++)
                            list.Add(0xFF000000u | (uint)(r * 255 / (nr - 1)) << 16 | (uint)(g * 255 / (ng - 1)) << 8 | (uint)(b * 255 / (nb - 1)));
            }
            void Grays(int n)
            {
                for (int i = 0; i < n; i++)
                {
                    uint v = (uint)(i * 255 / (n - 1));
                    list.Add(0xFF000000u | v << 16 | v << 8 | v);
                }
            }
            switch (paletteType)
            {
                case WicPaletteType.FixedBW: Grays(2); break;
                case WicPaletteType.FixedHalftone8: Cube(2, 2, 2); break;
                case WicPaletteType.FixedHalftone27: Cube(3, 3, 3); break;
                case WicPaletteType.FixedHalftone64: Cube(4, 4, 4); break;
                case WicPaletteType.FixedHalftone125: Cube(5, 5, 5); break;
                case WicPaletteType.FixedHalftone216: Cube(6, 6, 6); break;
                case WicPaletteType.FixedHalftone252: Cube(6, 7, 6); break;
                case WicPaletteType.FixedHalftone256: Cube(8, 8, 4); break;
                case WicPaletteType.FixedGray4: Grays(4); break;
                case WicPaletteType.FixedGray16: Grays(16); break;
                case WicPaletteType.FixedGray256: Grays(256); break;
                default: throw WicError.Fail("Not a fixed palette type.", WicError.InvalidArg);
            }
            if (addTransparentColor)
            {
                if (list.Count >= 256)
                    list.RemoveAt(list.Count - 1);
                list.Add(0);
            }
            Set(list, paletteType);
        }

        /// <summary>An optimized palette of up to <paramref name="colorCount"/> colours: the most
        /// used colours of the image, counted on 5 bits a channel and averaged in each bucket.</summary>
        public unsafe void Initialize(BitmapSource source, int colorCount, bool addTransparentColor)
        {
            var p = source.Source;
            var buckets = new Dictionary<uint, long[]>();
            bool transparent = false;
            for (int y = 0; y < p.Height; y++)
            {
                byte* row = p.Row(y);
                for (int x = 0; x < p.Width; x++)
                {
                    uint c = PixelCodec.Read(p, row, x);
                    if (c >> 24 == 0)
                    {
                        transparent = true;
                        continue;
                    }
                    uint key = (c >> 19 & 0x1F) << 10 | (c >> 11 & 0x1F) << 5 | (c >> 3 & 0x1F);
                    if (!buckets.TryGetValue(key, out var sum))
                        buckets[key] = sum = new long[4];
                    sum[0] += c >> 16 & 0xFF; sum[1] += c >> 8 & 0xFF; sum[2] += c & 0xFF; sum[3]++;
                }
            }
            int count = addTransparentColor && transparent ? colorCount - 1 : colorCount;
            var list = buckets.Values.OrderByDescending(s => s[3]).Take(Math.Max(0, count))
                .Select(s => 0xFF000000u | (uint)(s[0] / s[3]) << 16 | (uint)(s[1] / s[3]) << 8 | (uint)(s[2] / s[3])).ToList();
            if (addTransparentColor && transparent)
                list.Add(0);
            Set(list, WicPaletteType.Custom);
        }

        public unsafe void Initialize(IntPtr colors, int count)
        {
            var list = new List<uint>(count);
            for (int i = 0; i < count; i++)
                list.Add(((uint*)colors)[i]);
            Set(list, WicPaletteType.Custom);
        }

        public WicPaletteType GetTypeInfo() => type;

        public bool HasAlpha() => Colors.Any(c => c >> 24 != 0xFF);

        public int GetColorCount() => Colors.Count;

        public unsafe int GetColors(int count, IntPtr buffer)
        {
            int n = Math.Min(count, Colors.Count);
            for (int i = 0; i < n; i++)
                ((uint*)buffer)[i] = Colors[i];
            return n;
        }
    }

    /// <summary>WIC's names for the dither and palette types (same values as 060's).</summary>
    public enum BitmapDitherType { None = 0, Solid = 0, Ordered4x4, Ordered8x8, Ordered16x16, Spiral4x4, Spiral8x8, DualSpiral4x4, DualSpiral8x8, ErrorDiffusion }

    public enum BitmapPaletteType { Custom = 0, MedianCut, FixedBW, FixedHalftone8, FixedHalftone27, FixedHalftone64, FixedHalftone125, FixedHalftone216, FixedHalftone252, FixedHalftone256, FixedGray4, FixedGray16, FixedGray256 }

    public class FormatConverter : BitmapSource
    {
        public static FormatConverter Create(ImagingFactory factory) => new FormatConverter();

        public void Initialize(BitmapSource source, Guid dstFormat, BitmapDitherType dither, Palette palette, double alphaThresholdPercent, BitmapPaletteType paletteTranslate)
            => Initialize(source, dstFormat, (WicDitherType)dither, palette, alphaThresholdPercent, (WicPaletteType)paletteTranslate);

        static readonly Guid[] convertible =
        {
            PixelFormat.Format32bppBGRA, PixelFormat.Format32bppPBGRA, PixelFormat.Format32bppBGR, PixelFormat.Format32bppRGBA,
            PixelFormat.Format32bppPRGBA, PixelFormat.Format32bppRGB, PixelFormat.Format24bppBGR, PixelFormat.Format24bppRGB,
            PixelFormat.Format8bppGray, PixelFormat.Format4bppGray, PixelFormat.Format2bppGray, PixelFormat.FormatBlackWhite,
            PixelFormat.Format8bppIndexed, PixelFormat.Format4bppIndexed, PixelFormat.Format2bppIndexed, PixelFormat.Format1bppIndexed,
        };

        public bool CanConvert(Guid from, Guid to) => convertible.Contains(from) && convertible.Contains(to);

        /// <summary>Converts the source; an indexed target takes the given palette, else one of
        /// <paramref name="paletteTranslate"/>'s type. The dither type is not applied.</summary>
        public void Initialize(BitmapSource source, Guid dstFormat, WicDitherType dither, Palette palette, double alphaThresholdPercent, WicPaletteType paletteTranslate)
        {
            var src = source.Source;
            if (!CanConvert(src.Format, dstFormat))
                throw WicError.Fail("The pixel format can't be converted.", unchecked((int)0x88982F80));
            uint[] colors = palette?.Colors.ToArray();
            if (colors == null && PixelCodec.IsIndexed(dstFormat) && !PixelCodec.IsIndexed(src.Format))
            {
                using (var p = new Palette())
                {
                    if (paletteTranslate == WicPaletteType.Custom || paletteTranslate == WicPaletteType.MedianCut)
                        p.Initialize(source, 1 << PixelCodec.Bpp(dstFormat), alphaThresholdPercent > 0);
                    else
                        p.Initialize(paletteTranslate, alphaThresholdPercent > 0);
                    colors = p.Colors.ToArray();
                }
            }
            Source = src.Format == dstFormat && colors == null ? src.CloneRect(null) : PixelCodec.Convert(src, dstFormat, colors, alphaThresholdPercent);
        }
    }

    public class BitmapClipper : BitmapSource
    {
        /// <summary>Clips to the rectangle (an IntRectangle: x, y, width, height).</summary>
        public unsafe void Initialize(BitmapSource source, IntPtr rect)
        {
            int* r = (int*)rect;
            Source = source.Source.CloneRect(new Rectangle(r[0], r[1], r[2], r[3]));
        }
    }

    public class BitmapFlipRotator : BitmapSource
    {
        public unsafe void Initialize(BitmapSource source, WicTransformOptions options)
        {
            var s = source.Source;
            int turns = (int)options & 3;
            bool flipH = (options & WicTransformOptions.FlipHorizontal) != 0, flipV = (options & WicTransformOptions.FlipVertical) != 0;
            bool swap = (turns & 1) != 0;
            int w = swap ? s.Height : s.Width, h = swap ? s.Width : s.Height;
            var d = new Pixels(w, h, s.Format) { DpiX = swap ? s.DpiY : s.DpiX, DpiY = swap ? s.DpiX : s.DpiY, Palette = s.Palette };
            int bytes = s.Bpp / 8;
            for (int y = 0; y < h; y++)
            {
                byte* row = d.Row(y);
                for (int x = 0; x < w; x++)
                {
                    // The destination pixel after rotating clockwise, then flipping.
                    int dx = flipH ? w - 1 - x : x, dy = flipV ? h - 1 - y : y;
                    int sx, sy;
                    switch (turns)
                    {
                        case 1: sx = dy; sy = s.Height - 1 - dx; break;
                        case 2: sx = s.Width - 1 - dx; sy = s.Height - 1 - dy; break;
                        case 3: sx = s.Width - 1 - dy; sy = dx; break;
                        default: sx = dx; sy = dy; break;
                    }
                    if (bytes > 0)
                        Buffer.MemoryCopy(s.Row(sy) + sx * bytes, row + x * bytes, bytes, bytes);
                    else
                        PixelCodec.SetBits(row, x, s.Bpp, PixelCodec.GetBits(s.Row(sy), sx, s.Bpp));
                }
            }
            Source = d;
        }
    }

    public class BitmapScaler : BitmapSource
    {
        /// <summary>Scales nearest-neighbour, or for the other modes by averaging the source area
        /// each target pixel covers (channels of whole bytes; other formats go nearest).</summary>
        public unsafe void Initialize(BitmapSource source, int width, int height, WicInterpolationMode mode)
        {
            var s = source.Source;
            var d = new Pixels(width, height, s.Format) { DpiX = s.DpiX, DpiY = s.DpiY, Palette = s.Palette };
            int bytes = s.Bpp % 8 == 0 && !PixelCodec.IsIndexed(s.Format) ? s.Bpp / 8 : 0;
            double fx = (double)s.Width / width, fy = (double)s.Height / height;
            var sum = new long[Math.Max(bytes, 1)];
            for (int y = 0; y < height; y++)
            {
                byte* row = d.Row(y);
                int y0 = (int)(y * fy), y1 = Math.Max(y0 + 1, Math.Min(s.Height, (int)Math.Ceiling((y + 1) * fy)));
                for (int x = 0; x < width; x++)
                {
                    int x0 = (int)(x * fx), x1 = Math.Max(x0 + 1, Math.Min(s.Width, (int)Math.Ceiling((x + 1) * fx)));
                    if (bytes == 0 || mode == WicInterpolationMode.NearestNeighbor)
                    {
                        int sx = Math.Min(s.Width - 1, (int)((x + 0.5) * fx)), sy = Math.Min(s.Height - 1, (int)((y + 0.5) * fy));
                        if (bytes > 0)
                            Buffer.MemoryCopy(s.Row(sy) + sx * bytes, row + x * bytes, bytes, bytes);
                        else
                            PixelCodec.SetBits(row, x, s.Bpp, PixelCodec.GetBits(s.Row(sy), sx, s.Bpp));
                        continue;
                    }
                    Array.Clear(sum, 0, bytes);
                    for (int sy = y0; sy < y1; sy++)
                    {
                        byte* sr = s.Row(sy);
                        for (int sx = x0; sx < x1; sx++)
                            for (int c = 0; c < bytes; c++)
                                sum[c] += sr[sx * bytes + c];
                    }
                    int n = (y1 - y0) * (x1 - x0);
                    for (int c = 0; c < bytes; c++)
                        row[x * bytes + c] = (byte)((sum[c] + n / 2) / n);
                }
            }
            Source = d;
        }
    }

    /// <summary>A WIC stream over a .NET stream.</summary>
    public class WicStream : ComObject
    {
        internal Stream Stream { get; private set; }

        public static WicStream Create(ImagingFactory factory, Stream stream) => new WicStream { Stream = stream };
    }

    /// <summary>A decoder over GDI+; one of a given container refuses data of another container.</summary>
    public class BitmapDecoder : ComObject
    {
        readonly Guid? container;
        Image image;
        MemoryStream data;
        FrameDimension dimension;

        internal BitmapDecoder(Guid? container)
        {
            if (container == ContainerFormatGuids.Wmp)
                throw WicError.Fail("No JPEG XR codec on this machine.", WicError.ComponentNotFound);
            this.container = container;
        }

        public static BitmapDecoder Create(ImagingFactory factory, WicStream stream, DecodeOptions options)
        {
            var d = new BitmapDecoder(null);
            d.Initialize(stream, options);
            return d;
        }

        public void Initialize(WicStream stream, DecodeOptions options)
        {
            data = new MemoryStream();
            stream.Stream.CopyTo(data);
            data.Position = 0;
            try
            {
                image = Image.FromStream(data, false, false);
            }
            catch (ArgumentException)
            {
                throw WicError.Fail("No decoder for this data.", container == null ? WicError.ComponentNotFound : WicError.BadHeader);
            }
            if (container != null && image.RawFormat.Guid != container.Value)
                throw WicError.Fail("The data is not of the decoder's format.", WicError.BadHeader);
            var dims = image.FrameDimensionsList;
            dimension = dims.Length > 0 ? new FrameDimension(dims[0]) : FrameDimension.Page;
        }

        Image Image => image ?? throw WicError.Fail("The decoder is not initialized.", WicError.NotInitialized);

        public int GetFrameCount() => Image.GetFrameCount(dimension);

        public BitmapFrameDecode GetFrame(int index)
        {
            if (index < 0 || index >= GetFrameCount())
                throw WicError.Fail("No frame at this index.", WicError.InvalidArg);
            Image.SelectActiveFrame(dimension, index);
            var frame = new BitmapFrameDecode(Image.PropertyItems);
            frame.Source = PixelCodec.FromGdi(Image);
            return frame;
        }

        protected override void Dispose(bool disposing)
        {
            image?.Dispose();
            data?.Dispose();
        }
    }

    public class BmpBitmapDecoder : BitmapDecoder
    {
        BmpBitmapDecoder() : base(ContainerFormatGuids.Bmp) { }
        public static BmpBitmapDecoder Create(ImagingFactory factory) => new BmpBitmapDecoder();
    }

    public class GifBitmapDecoder : BitmapDecoder
    {
        GifBitmapDecoder() : base(ContainerFormatGuids.Gif) { }
        public static GifBitmapDecoder Create(ImagingFactory factory) => new GifBitmapDecoder();
    }

    public class JpegBitmapDecoder : BitmapDecoder
    {
        JpegBitmapDecoder() : base(ContainerFormatGuids.Jpeg) { }
        public static JpegBitmapDecoder Create(ImagingFactory factory) => new JpegBitmapDecoder();
    }

    public class PngBitmapDecoder : BitmapDecoder
    {
        PngBitmapDecoder() : base(ContainerFormatGuids.Png) { }
        public static PngBitmapDecoder Create(ImagingFactory factory) => new PngBitmapDecoder();
    }

    public class TiffBitmapDecoder : BitmapDecoder
    {
        TiffBitmapDecoder() : base(ContainerFormatGuids.Tiff) { }
        public static TiffBitmapDecoder Create(ImagingFactory factory) => new TiffBitmapDecoder();
    }

    public class WmpBitmapDecoder : BitmapDecoder
    {
        WmpBitmapDecoder() : base(ContainerFormatGuids.Wmp) { }
        public static WmpBitmapDecoder Create(ImagingFactory factory) => new WmpBitmapDecoder();
    }

    public class BitmapFrameDecode : BitmapSource
    {
        readonly PropertyItem[] properties;

        internal BitmapFrameDecode(PropertyItem[] properties) { this.properties = properties; }

        public MetadataQueryReader GetMetadataQueryReader() => new MetadataQueryReader(properties);
    }

    /// <summary>The frame's TIFF/EXIF tags by their query paths ("/ifd/{ushort=NNN}").</summary>
    public class MetadataQueryReader : ComObject
    {
        readonly Dictionary<string, PropertyItem> items = new Dictionary<string, PropertyItem>();

        internal MetadataQueryReader(PropertyItem[] properties)
        {
            foreach (var p in properties)
                items["/ifd/{ushort=" + p.Id + "}"] = p;
        }

        public IEnumerable<string> QueryPaths => items.Keys;

        /// <summary>Text tags as strings (without their ending zero), others as their raw bytes.</summary>
        public object GetMetadataByName(string name)
        {
            if (!items.TryGetValue(name, out var p))
                throw WicError.Fail("No such property.", unchecked((int)0x88982F40));
            return p.Type == 2 ? System.Text.Encoding.ASCII.GetString(p.Value).TrimEnd('\0') : (object)p.Value;
        }
    }

    /// <summary>An encoder over GDI+: its frames are written to the stream on Commit.</summary>
    public class BitmapEncoder : ComObject
    {
        readonly ImageFormat format;
        readonly Stream stream;
        internal readonly List<(Pixels Pixels, BitmapEncoderOptions Options)> Frames = new List<(Pixels, BitmapEncoderOptions)>();
        bool committed;

        internal BitmapEncoder(ImageFormat format, Stream stream)
        {
            this.format = format;
            this.stream = stream;
        }

        public void Commit()
        {
            if (committed || Frames.Count == 0)
                throw WicError.Fail("Nothing to commit.", unchecked((int)0x88982F04));
            committed = true;
            if (format.Guid == ImageFormat.Tiff.Guid)
            {
                WriteTiff();
                return;
            }
            var images = Frames.Select(f => PixelCodec.ToGdi(f.Pixels)).ToList();
            try
            {
                var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == format.Guid);
                var options = Frames[0].Options;
                var list = new List<EncoderParameter>();
                if (format.Guid == ImageFormat.Jpeg.Guid && options.ImageQuality.HasValue)
                    list.Add(new EncoderParameter(Encoder.Quality, (long)Math.Round(options.ImageQuality.Value * 100)));
                using (var parameters = new EncoderParameters(list.Count))
                {
                    for (int i = 0; i < list.Count; i++)
                        parameters.Param[i] = list[i];
                    images[0].Save(stream, codec, parameters);
                }
            }
            finally
            {
                images.ForEach(i => i.Dispose());
            }
        }

        /// <summary>Writes the frames as pages of one TIFF (LibTiff.Net), straight RGBA, compressed
        /// as each frame's options ask (the CCITT methods, for bilevel images only, give LZW).</summary>
        unsafe void WriteTiff()
        {
            using (var output = new MemoryStream())
            {
                using (var tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("frames", "w", output, new BitMiracle.LibTiff.Classic.TiffStream()))
                {
                    foreach (var (pixels, options) in Frames)
                    {
                        var rgba = pixels.Format == PixelFormat.Format32bppRGBA ? pixels : PixelCodec.Convert(pixels, PixelFormat.Format32bppRGBA, null, 0);
                        try
                        {
                            WriteTiffPage(tiff, rgba, options.TiffCompressionMethod);
                        }
                        finally
                        {
                            if (rgba != pixels)
                                rgba.Dispose();
                        }
                    }
                }
                // Closing the TIFF closed the memory stream; its bytes are still there.
                var bytes = output.ToArray();
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        static unsafe void WriteTiffPage(BitMiracle.LibTiff.Classic.Tiff tiff, Pixels p, WicTiffCompression method)
        {
            var compression = BitMiracle.LibTiff.Classic.Compression.LZW;
            switch (method)
            {
                case WicTiffCompression.None: compression = BitMiracle.LibTiff.Classic.Compression.NONE; break;
                case WicTiffCompression.RLE: compression = BitMiracle.LibTiff.Classic.Compression.PACKBITS; break;
                case WicTiffCompression.ZIP:
                case WicTiffCompression.DontCare: compression = BitMiracle.LibTiff.Classic.Compression.ADOBE_DEFLATE; break;
            }
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, p.Width);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, p.Height);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 8);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 4);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.EXTRASAMPLES, 1, new short[] { (short)BitMiracle.LibTiff.Classic.ExtraSample.UNASSALPHA });
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.RGB);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PLANARCONFIG, BitMiracle.LibTiff.Classic.PlanarConfig.CONTIG);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.COMPRESSION, compression);
            if (method == WicTiffCompression.LZWHDifferencing)
                tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PREDICTOR, BitMiracle.LibTiff.Classic.Predictor.HORIZONTAL);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.ROWSPERSTRIP, p.Height);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.XRESOLUTION, p.DpiX);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.YRESOLUTION, p.DpiY);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.RESOLUTIONUNIT, BitMiracle.LibTiff.Classic.ResUnit.INCH);
            var row = new byte[p.Width * 4];
            for (int y = 0; y < p.Height; y++)
            {
                Marshal.Copy((IntPtr)p.Row(y), row, 0, row.Length);
                tiff.WriteScanline(row, y);
            }
            tiff.WriteDirectory();
        }

        protected override void Dispose(bool disposing) => Frames.ForEach(f => f.Pixels.Dispose());
    }

    public class BmpBitmapEncoder : BitmapEncoder
    {
        BmpBitmapEncoder(Stream s) : base(ImageFormat.Bmp, s) { }
        public static BmpBitmapEncoder Create(ImagingFactory factory, Stream stream) => new BmpBitmapEncoder(stream);
    }

    /// <summary>GIF: GDI+ writes the first frame only.</summary>
    public class GifBitmapEncoder : BitmapEncoder
    {
        GifBitmapEncoder(Stream s) : base(ImageFormat.Gif, s) { }
        public static GifBitmapEncoder Create(ImagingFactory factory, Stream stream) => new GifBitmapEncoder(stream);
    }

    public class JpegBitmapEncoder : BitmapEncoder
    {
        JpegBitmapEncoder(Stream s) : base(ImageFormat.Jpeg, s) { }
        public static JpegBitmapEncoder Create(ImagingFactory factory, Stream stream) => new JpegBitmapEncoder(stream);
    }

    public class PngBitmapEncoder : BitmapEncoder
    {
        PngBitmapEncoder(Stream s) : base(ImageFormat.Png, s) { }
        public static PngBitmapEncoder Create(ImagingFactory factory, Stream stream) => new PngBitmapEncoder(stream);
    }

    public class TiffBitmapEncoder : BitmapEncoder
    {
        TiffBitmapEncoder(Stream s) : base(ImageFormat.Tiff, s) { }
        public static TiffBitmapEncoder Create(ImagingFactory factory, Stream stream) => new TiffBitmapEncoder(stream);
    }

    /// <summary>JPEG XR: no codec on this machine.</summary>
    public class WmpBitmapEncoder : BitmapEncoder
    {
        WmpBitmapEncoder(Stream s) : base(null, s) { }

        public static WmpBitmapEncoder Create(ImagingFactory factory, Stream stream)
            => throw WicError.Fail("No JPEG XR codec on this machine.", WicError.ComponentNotFound);
    }

    /// <summary>The encoder options a frame takes; GDI+ applies the JPEG quality, the rest are kept.</summary>
    public class BitmapEncoderOptions
    {
        public float? ImageQuality { get; set; }
        public bool EnableV5Header32bppBGRA { get; set; }
        public WicTransformOptions BitmapTransform { get; set; }
        public bool SuppressApp0 { get; set; }
        public byte AlphaDataDiscard { get; set; }
        public byte AlphaQuality { get; set; }
        public bool CompressedDomainTranscode { get; set; }
        public bool FrequencyOrder { get; set; }
        public ushort HorizontalTileSlices { get; set; }
        public bool IgnoreOverlap { get; set; }
        public byte ImageDataDiscard { get; set; }
        public bool InterleavedAlpha { get; set; }
        public bool Lossless { get; set; }
        public byte Overlap { get; set; }
        public bool ProgressiveMode { get; set; }
        public byte Quality { get; set; }
        public bool StreamOnly { get; set; }
        public byte Subsampling { get; set; }
        public bool UseCodecOptions { get; set; }
        public ushort VerticalTileSlices { get; set; }
        public bool InterlaceOption { get; set; }
        public WicPngFilter FilterOption { get; set; }
        public float CompressionQuality { get; set; }
        public WicTiffCompression TiffCompressionMethod { get; set; }
    }

    public class BitmapFrameEncode : ComObject
    {
        readonly BitmapEncoder encoder;
        Pixels pixels;
        bool initialized;

        BitmapFrameEncode(BitmapEncoder encoder) { this.encoder = encoder; }

        public static BitmapFrameEncode Create(BitmapEncoder encoder) => new BitmapFrameEncode(encoder);

        public BitmapEncoderOptions Options { get; } = new BitmapEncoderOptions();

        public void Initialize() => initialized = true;

        /// <summary>Asks for a pixel format; written frames are kept in their source's format.</summary>
        public void SetPixelFormat(ref Guid format)
        {
            if (PixelCodec.Bpp(format) == 0)
                format = PixelFormat.Format32bppBGRA;
        }

        public void SetSize(int width, int height) { }

        public void WriteSource(BitmapSource source) => WriteSource(source, IntPtr.Zero);

        /// <summary>Writes the source, or the rectangle of it (an IntRectangle) when given.</summary>
        public unsafe void WriteSource(BitmapSource source, IntPtr rect)
        {
            if (!initialized)
                throw WicError.Fail("The frame is not initialized.", WicError.NotInitialized);
            Rectangle? r = null;
            if (rect != IntPtr.Zero)
            {
                int* p = (int*)rect;
                r = new Rectangle(p[0], p[1], p[2], p[3]);
            }
            pixels?.Dispose();
            pixels = source.Source.CloneRect(r);
        }

        public void Commit()
        {
            if (pixels == null)
                throw WicError.Fail("No source was written.", WicError.NotInitialized);
            encoder.Frames.Add((pixels, Options));
            pixels = null;
        }

        protected override void Dispose(bool disposing) => pixels?.Dispose();
    }
}
