/*
 * Turns a GcBitmap, or a region of a BilevelBitmap, into one palette index byte per pixel, held in
 * unmanaged memory. The palette, the number of entries in use and an optional transparent index
 * are kept alongside. When transparency is requested and room remains, the transparent index is
 * one past the last real color. The buffer comes from AllocHGlobal and is released by Dispose or,
 * failing that, by the finalizer, so PixelPointer is null afterwards.
 */
#nullable enable annotations
using System;

using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.OpenType
{
  internal partial class Quantizer : IDisposable
  {
    unsafe byte* pixels;
    private readonly uint[] palette;
    private readonly int paletteCount;
    private readonly int transparentIndex;
    private readonly int width, height;

    public unsafe Quantizer(GcBitmap bitmap, int size, bool forceTransparent)
    {
      this.width = bitmap.PixelWidth;
      this.height = bitmap.PixelHeight;

      // checked makes an oversized width * height throw instead of wrapping around.
      int len = checked(this.width * this.height);

      // The requested color count is clamped to 8 through 256. At 256 no index is left over for
      // transparency, so transparency is turned off.
      if (size < 8)
        size = 8;
      else if (size > 256)
        size = 256;

      if (size == 256)
        forceTransparent = false;

      this.palette = OctreeQuantizer.Quantize(bitmap.PixelPointer, out var v, len, size,
          forceTransparent && !bitmap.Opaque);

      this.paletteCount = this.palette.Length;

      this.transparentIndex = forceTransparent ? this.paletteCount : -1;

      this.pixels = (byte*)(void*)System.Runtime.InteropServices.Marshal.AllocHGlobal(len);
      PixelOps.dk(bitmap.PixelPointer, this.pixels, v, len, this.transparentIndex);
    }

    public unsafe Quantizer(GcBitmap bitmap, uint[]? palette,
        DitheringMethod ditheringMethod, bool forceTransparent)
    {
      // Fewer than two colors falls back to a black and white palette.
      if (palette == null || palette.Length < 2)
      {
        palette = new uint[2];
        palette[0] = 0xff000000;
        palette[1] = 0xffffffff;
      }
      this.width = bitmap.PixelWidth;
      this.height = bitmap.PixelHeight;
      this.pixels = (byte*)(void*)System.Runtime.InteropServices.Marshal.AllocHGlobal(this.width * this.height);

      // Only the first 256 colors are used, so Palette can be longer than PaletteCount.
      int cnt = Math.Min(palette.Length, 256);
      if (forceTransparent && cnt < 256)
        this.transparentIndex = cnt;

      else
        this.transparentIndex = -1;

      PixelOps.dl(
          bitmap.PixelPointer, this.pixels, palette, cnt, this.width, this.height, false, false,
          ditheringMethod, this.transparentIndex);

      this.paletteCount = cnt;

      this.palette = palette;
    }

    public unsafe Quantizer(BilevelBitmap bitmap, bool forceTransparent,
        int dx, int dy, int width, int height)
    {

      this.width = width;
      this.height = height;
      int len = checked(height * width);
      this.pixels = (byte*)(void*)System.Runtime.InteropServices.Marshal.AllocHGlobal(len);
      int wbpl = bitmap.ScanLineLength;

      byte* ptr0 = bitmap.t + wbpl * dy;
      byte* bptr = this.pixels;

      int end = dx + width;

      // Each bit becomes a 0 or 1 index byte. With LowerBitsFirst, pixel i uses bit i & 7 counted
      // from the least significant end of byte i >> 3; otherwise the bit is counted from the most
      // significant end. For example, pixel 10 reads bit 2 or bit 5 of byte 1.
      if (bitmap.LowerBitsFirst)
      {
        for (int j = 0; j < height; j++)
        {
          for (int i = dx; i < end; i++)
          {
            uint col = ptr0[i >> 3];
            *bptr = (byte)((col >> (i & 7)) & 1);
            bptr++;
          }
          ptr0 += wbpl;
        }
      }
      else
      {
        for (int j = 0; j < height; j++)
        {
          for (int i = dx; i < end; i++)
          {
            uint col = ptr0[i >> 3];
            *bptr = (byte)((col >> (7 - (i & 7))) & 1);
            bptr++;
          }
          ptr0 += wbpl;
        }
      }

      this.transparentIndex = forceTransparent ? 2 : -1;

      // WhiteIsZero swaps the two entries so that index 0 maps to white.
      if (bitmap.WhiteIsZero)
        this.palette = new uint[2] { 0xffffffff, 0xff000000 };
      else
        this.palette = new uint[2] { 0xff000000, 0xffffffff };

      this.paletteCount = 2;
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    ~Quantizer()
    {
      Dispose(false);
    }

    /// <summary>
    /// Only unmanaged memory is released, so the same path serves Dispose and the finalizer.
    /// Setting the pointer to null makes a second call do nothing.
    /// </summary>
    protected virtual unsafe void Dispose(bool isDisposing)
    {
      if (this.pixels != null)
      {
        System.Runtime.InteropServices.Marshal.FreeHGlobal(new IntPtr(this.pixels));
        this.pixels = null;
      }
    }

    internal unsafe byte* PixelPointer { get { return this.pixels; } }

    public uint[] Palette { get { return this.palette; } }

    public int PaletteCount { get { return this.paletteCount; } }

    public int TransparentIndex { get { return this.transparentIndex; } }

    public int Width { get { return this.width; } }

    public int Height { get { return this.height; } }
  }
}
