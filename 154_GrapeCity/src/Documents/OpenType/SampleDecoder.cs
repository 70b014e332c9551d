/*
 * Turns packed image samples read from a stream into gray bytes (DecodePixels) or 32-bit bitmap
 * pixels (DecodeToBitmap). Each sample code c becomes Min + c × Max of its decode range; for
 * bitmaps it then goes through the converter taken from the color space, unless the color-key
 * mask's test replaces the pixel with a transparent color. Eight-bit data without a Decode array
 * is copied directly for gray output and for plain RGB. One- and three-component images use
 * dedicated unpackers, and other component counts are read row by row through a DecodeState. Rows
 * are read whole, and a short read stops decoding, leaving later rows unwritten.
 */
using System;
using System.Numerics;
using System.IO;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Localization;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.OpenType
{
  internal partial class SampleDecoder : ImageDecoder
  {
    /// <returns>byte[] if ok, null if fallback is needed</returns>
    static byte[] ReadAllSamples(Stream stream, int width, int height)
    {
      // Checked arithmetic makes an oversized image throw OverflowException instead of wrapping;
      // for example, 70000 × 70000 exceeds int.MaxValue.
      int len = checked(width * height);
      byte[] data = new byte[len];
      int rd = BitFlags.ReadFully(stream, data, 0, len);
      // Reads repeat until the image is complete or the stream ends, so only a truly short stream
      // sends the caller down the general decoding path.
      if (rd != len)
      {
        // the full data is expected -- if not, return null to use the fallback
        return null;
      }
      return data;
    }

    /// <summary>
    /// One shared instance; the decoding methods shown keep per-call data in locals or a new
    /// DecodeState.
    /// </summary>
    public static readonly SampleDecoder Instance = new SampleDecoder();

    /// <summary>
    /// Writes one pixel and advances the caller's pointer, which is passed by ref so the unrolled
    /// loops can call it back to back. The mask is tested on the raw integer codes before any
    /// decoding. Otherwise each code c maps to min + c × step (with min 0 and step 0.5, code 3
    /// gives 1.5), and converter.jz's output becomes the pixel. The values array is scratch space
    /// reused for every pixel.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static unsafe void WritePixel(ref uint* pixel, int c0, int c1, int c2, ColorKeyMask mask, global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable converter, uint transparentColor, float[] values, float min0, float step0, float min1, float step1, float min2, float step2)
    {
      if (mask != null && mask.b(c0, c1, c2))
      {
        *pixel = transparentColor;
      }
      else
      {
        values[2] = min2 + c2 * step2;
        values[1] = min1 + c1 * step1;
        values[0] = min0 + c0 * step0;
        converter.jz(values, out var t);
        *pixel = t;
      }
      pixel++;
    }

    /// <summary>
    /// Returns the bit at position shift of the current byte, most significant first, then counts
    /// shift down. After bit 0 it wraps to 7 and moves to the next byte, so a call at shift 0 both
    /// returns the low bit and advances data.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static unsafe int ReadBit(ref byte* data, ref int shift)
    {
      var t = ((*data) >> shift) & 1;
      shift--;
      if (shift < 0)
      {
        shift = 7;
        data++;
      }
      return t;
    }

    /// <summary>
    /// Three 1-bit components make 3 bits per pixel, so 8 pixels fill exactly 3 bytes. The inner
    /// loop handles those 8 pixels per pass with fixed bit positions, and ReadBit picks up the last
    /// width mod 8 pixels.
    /// </summary>
    static unsafe void DecodeRgb1(Stream stream, uint* pixels, int width, int height, int rowLength, ColorKeyMask mask, global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable converter, uint transparentColor, float min0, float step0, float min1, float step1, float min2, float step2)
    {
      byte[] data = new byte[rowLength];
      float[] values = new float[3];
      fixed (byte* ptr = data)
      {
        // Example: width 10 gives groups 1 and groupedWidth 8, leaving two pixels; rowLength is
        // (10 × 3 + 7) / 8 = 4 bytes, and those 6 bits sit in the fourth byte.
        int groups = width >> 3;
        int groupedWidth = groups << 3;
        for (int row = 0; row < height; row++)
        {
          int read = BitFlags.ReadFully(stream, data, 0, rowLength);
          if (read < rowLength) break;
          // Rows are padded to whole bytes, so unpacking restarts at the buffer start for every
          // row.
          var current = ptr;
          int c0, c1, c2;
          for (int group = 0; group < groups; group++)
          {
            var bits = *current;

            c0 = bits >> 7 & 1;
            c1 = bits >> 6 & 1;
            c2 = bits >> 5 & 1;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            c0 = bits >> 4 & 1;
            c1 = bits >> 3 & 1;
            c2 = bits >> 2 & 1;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            // The third pixel straddles bytes: c0 and c1 come from the low two bits of the first
            // byte and c2 from the top bit of the second.
            c0 = bits >> 1 & 1;
            c1 = bits & 1;
            current++;

            bits = *current;
            c2 = bits >> 7 & 1;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            c0 = bits >> 6 & 1;
            c1 = bits >> 5 & 1;
            c2 = bits >> 4 & 1;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            c0 = bits >> 3 & 1;
            c1 = bits >> 2 & 1;
            c2 = bits >> 1 & 1;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            // The sixth pixel also straddles bytes: c0 is the low bit of the second byte, and c1
            // and c2 are the top two bits of the third.
            c0 = bits & 1;
            current++;

            bits = *current;
            c1 = bits >> 7 & 1;
            c2 = bits >> 6 & 1;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            c0 = bits >> 5 & 1;
            c1 = bits >> 4 & 1;
            c2 = bits >> 3 & 1;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            c0 = bits >> 2 & 1;
            c1 = bits >> 1 & 1;
            c2 = bits & 1;
            current++;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
          }
          if (groupedWidth < width)
          {
            // After the groups, current points at the first unused byte, so leftover pixels start
            // at its top bit.
            var shift = 7;
            for (var x = groupedWidth; x < width; x++)
            {
              c0 = ReadBit(ref current, ref shift);
              c1 = ReadBit(ref current, ref shift);
              c2 = ReadBit(ref current, ref shift);
              WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            }
          }
        }
      }
    }

    /// <summary>
    /// Two-bit version of ReadBit: shift steps 6, 4, 2, 0, then wraps to 6 on the next byte.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static unsafe int ReadTwoBits(ref byte* data, ref int shift)
    {
      var t = ((*data) >> shift) & 3;
      shift -= 2;
      if (shift < 0)
      {
        shift = 6;
        data++;
      }
      return t;
    }

    /// <summary>
    /// Three 2-bit components make 6 bits per pixel, so 4 pixels fill 3 bytes. Example: width 5
    /// gives one group and one leftover pixel; rowLength is (30 + 7) / 8 = 4, and ReadTwoBits reads
    /// the leftover 6 bits from the top of the fourth byte.
    /// </summary>
    static unsafe void DecodeRgb2(Stream stream, uint* pixels, int width, int height, int rowLength, ColorKeyMask mask, global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable converter, uint transparentColor, float min0, float step0, float min1, float step1, float min2, float step2)
    {
      byte[] data = new byte[rowLength];
      float[] values = new float[3];
      fixed (byte* ptr = data)
      {
        int groups = width >> 2;
        int groupedWidth = groups << 2;
        for (int row = 0; row < height; row++)
        {
          int read = BitFlags.ReadFully(stream, data, 0, rowLength);
          if (read < rowLength) break;
          var current = ptr;
          int c0, c1, c2;
          for (int group = 0; group < groups; group++)
          {
            var bits = *current;
            c0 = bits >> 6 & 3;
            c1 = bits >> 4 & 3;
            c2 = bits >> 2 & 3;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            // The second pixel's c0 is the low pair of the first byte and its c1 and c2 come from
            // the next byte. The third pixel likewise takes c0 and c1 from the second byte and c2
            // from the third.
            c0 = bits & 3;
            current++;

            bits = *current;
            c1 = bits >> 6 & 3;
            c2 = bits >> 4 & 3;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            c0 = bits >> 2 & 3;
            c1 = bits & 3;
            current++;

            bits = *current;
            c2 = bits >> 6 & 3;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            c0 = bits >> 4 & 3;
            c1 = bits >> 2 & 3;
            c2 = bits & 3;
            current++;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
          }
          if (groupedWidth < width)
          {
            var shift = 6;
            for (var x = groupedWidth; x < width; x++)
            {
              c0 = ReadTwoBits(ref current, ref shift);
              c1 = ReadTwoBits(ref current, ref shift);
              c2 = ReadTwoBits(ref current, ref shift);
              WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            }
          }
        }
      }
    }

    /// <summary>
    /// Three 4-bit components make 12 bits per pixel, so each pair of pixels takes 3 bytes: the
    /// first pixel uses byte 0 and the high nibble of byte 1, the second the low nibble of byte 1
    /// and all of byte 2. For an odd width the last pixel reads one full byte plus the high nibble
    /// of the next; width 3 gives rowLength (36 + 7) / 8 = 5, with the last pixel using bytes 3 and
    /// 4.
    /// </summary>
    static unsafe void DecodeRgb4(Stream stream, uint* pixels, int width, int height, int rowLength, ColorKeyMask mask, global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable converter, uint transparentColor, float min0, float step0, float min1, float step1, float min2, float step2)
    {
      byte[] data = new byte[rowLength];
      float[] values = new float[3];
      fixed (byte* ptr = data)
      {
        int pairs = width >> 1;
        int pairedWidth = pairs << 1;
        for (int row = 0; row < height; row++)
        {
          int read = BitFlags.ReadFully(stream, data, 0, rowLength);
          if (read < rowLength) break;
          var current = ptr;
          int c0, c1, c2;
          for (int pair = 0; pair < pairs; pair++)
          {
            var bits = *current;
            // A byte shifted right by 4 is already 0..15, so the high nibble needs no mask.
            c0 = bits >> 4;
            c1 = bits & 15;
            current++;

            bits = *current;
            c2 = bits >> 4;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
            c0 = bits & 15;
            current++;

            bits = *current;
            c1 = bits >> 4;
            c2 = bits & 15;
            current++;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
          }
          if (pairedWidth < width)
          {
            var bits = *current;
            c0 = bits >> 4;
            c1 = bits & 15;
            current++;
            bits = *current;
            c2 = bits >> 4;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
          }
        }
      }
    }

    /// <summary>
    /// One byte per component and three per pixel, so rowLength is exactly width × 3 and no bit
    /// bookkeeping is needed.
    /// </summary>
    static unsafe void DecodeRgb8(Stream stream, uint* pixels, int width, int height, int rowLength, ColorKeyMask mask, global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable converter, uint transparentColor, float min0, float step0, float min1, float step1, float min2, float step2)
    {
      byte[] data = new byte[rowLength];
      float[] values = new float[3];
      fixed (byte* ptr = data)
      {
        for (int row = 0; row < height; row++)
        {
          int read = BitFlags.ReadFully(stream, data, 0, rowLength);
          if (read < rowLength) break;
          var current = ptr;
          for (int x = 0; x < width; x++)
          {
            int c0 = *current++;
            int c1 = *current++;
            int c2 = *current++;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
          }
        }
      }
    }

    /// <summary>
    /// RGB, 16 bits per component, 2 bytes each
    /// </summary>
    static unsafe void DecodeRgb16(Stream stream, uint* pixels, int width, int height, int rowLength, ColorKeyMask mask, global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable converter, uint transparentColor, float min0, float step0, float min1, float step1, float min2, float step2)
    {
      byte[] data = new byte[rowLength];
      float[] values = new float[3];
      fixed (byte* ptr = data)
      {
        for (int row = 0; row < height; row++)
        {
          int read = BitFlags.ReadFully(stream, data, 0, rowLength);
          if (read < rowLength) break;
          var current = ptr;
          for (int x = 0; x < width; x++)
          {
            // Components are big-endian: bytes 0x12, 0x34 give 0x1234 = 4660, which WritePixel
            // then scales by the range step like any other code.
            int c0 = *current++ << 8;
            c0 |= *current++;
            int c1 = *current++ << 8;
            c1 |= *current++;
            int c2 = *current++ << 8;
            c2 |= *current++;
            WritePixel(ref pixels, c0, c1, c2, mask, converter, transparentColor, values, min0, step0, min1, step1, min2, step2);
          }
        }
      }
    }

    /// <summary>
    /// Dispatches on the bit depth to the matching three-component unpacker. Each range's Min is
    /// passed as the offset and its Max as the per-code step, matching how WritePixel uses them.
    /// Other depths write nothing, but DecodeToBitmap rejects them before calling.
    /// </summary>
    static unsafe void DecodeRgb(Stream stream, GrapeCity.Documents.Imaging.GcBitmap bitmap, int width, int height, int bitsPerComponent, DecodeRange[] ranges, ColorKeyMask mask, uint transparentColor, global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable converter)
    {
      float min0 = ranges[0].Min;
      float step0 = ranges[0].Max;
      float min1 = ranges[1].Min;
      float step1 = ranges[1].Max;
      float min2 = ranges[2].Min;
      float step2 = ranges[2].Max;
      uint* pixels = bitmap.PixelPointer;
      // Bytes per padded row: width 10 at 2 bits gives (60 + 7) / 8 = 8. The checked arithmetic
      // throws on overflow.
      int rowLength = checked(width * bitsPerComponent * 3 + 7) / 8;
      if (bitsPerComponent == 1)
        DecodeRgb1(stream, pixels, width, height, rowLength, mask, converter, transparentColor, min0, step0, min1, step1, min2, step2);
      else if (bitsPerComponent == 2)
        DecodeRgb2(stream, pixels, width, height, rowLength, mask, converter, transparentColor, min0, step0, min1, step1, min2, step2);
      else if (bitsPerComponent == 4)
        DecodeRgb4(stream, pixels, width, height, rowLength, mask, converter, transparentColor, min0, step0, min1, step1, min2, step2);
      else if (bitsPerComponent == 8)
        DecodeRgb8(stream, pixels, width, height, rowLength, mask, converter, transparentColor, min0, step0, min1, step1, min2, step2);
      else if (bitsPerComponent == 16)
        DecodeRgb16(stream, pixels, width, height, rowLength, mask, converter, transparentColor, min0, step0, min1, step1, min2, step2);
    }

    /// <summary>
    /// With one component there are only 2^bitsPerComponent possible codes, so each code's color is
    /// computed once into colors. A code gets transparentColor when mask.a is true for it, and
    /// otherwise converter.jz's result for min + code × step. The table and depth are then handed
    /// to ExpandSamples. At 16 bits the table has 65536 entries, so the converter runs 65536 times
    /// whatever the image size.
    /// </summary>
    static unsafe void DecodeGray(Stream stream, GrapeCity.Documents.Imaging.GcBitmap bitmap, int width, int height, int bitsPerComponent, DecodeRange[] ranges, ColorKeyMask mask, uint transparentColor, global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable converter)
    {
      int count = 1 << bitsPerComponent;
      uint[] colors = new uint[count];
      float min = ranges[0].Min;
      float step = ranges[0].Max;
      float[] values = new float[1];
      for (int value = 0; value < count; value++)
      {
        if (mask != null && mask.a(value))
        {
          colors[value] = transparentColor;
        }
        else
        {
          values[0] = min + value * step;
          converter.jz(values, out colors[value]);
        }
      }
      uint* pixels = bitmap.PixelPointer;
      // Rounds up to whole bytes: width 10 at 1 bit gives (10 + 7) / 8 = 2.
      int rowLength = checked(width * bitsPerComponent + 7) / 8;
      if (bitsPerComponent == 1) ExpandSamples<uint>(stream, pixels, width, height, rowLength, colors, 1);
      else if (bitsPerComponent == 2) ExpandSamples<uint>(stream, pixels, width, height, rowLength, colors, 2);
      else if (bitsPerComponent == 4) ExpandSamples<uint>(stream, pixels, width, height, rowLength, colors, 4);
      else if (bitsPerComponent == 8) ExpandSamples<uint>(stream, pixels, width, height, rowLength, colors, 8);
      else if (bitsPerComponent == 16) ExpandSamples<uint>(stream, pixels, width, height, rowLength, colors, 16);
    }

    ///<summary> gray, 1 to 16 bits per component, one byte per pixel </summary>
    /// <param name="width">Image width in samples</param>
    /// <param name="height">Image height in samples</param>
    protected override unsafe byte[] DecodePixels(GrapeCity.Documents.Pdf.EldeRaDocument document, IPdfImageResources image, GrapeCity.Documents.Pdf.Spec.PdfStreamInfo streamInfo, int width, int height)
    {
      // Checks the depth, then tries the raw copy, since with 8 bits and no Decode array every
      // sample byte is already the output byte. Otherwise the decode ranges are built against
      // DeviceGray2 with one component, each possible code gets a level byte from ScaleToByte, and
      // ExpandSamples maps codes to levels into a width × height buffer.
      int bitsPerComponent = image.BitsPerComponent;
      float[] decode;
      byte[] result;
      float min, step;
      int count;
      if (!(bitsPerComponent == 1 || bitsPerComponent == 2 || bitsPerComponent == 4 || bitsPerComponent == 8 || bitsPerComponent == 16))
      {
        throw new Exception(string.Format(GrapeCity.Documents.Pdf.Localization.Strings.ImageDecoderUnsupportedBitsPerComponent, bitsPerComponent));
      }
      decode = image.GetDecode();
      if (decode == null && bitsPerComponent == 8)
      {
        result = ReadAllSamples(streamInfo.Stream, width, height);
        if (result != null) return result;
      }
      var ranges = ImageDecoder.BuildDecodeMap(decode, global::GrapeCity.Documents.Core.GraySpaces.DeviceGray2.Instance, 1, bitsPerComponent);
      min = ranges[0].Min; step = ranges[0].Max;
      // Example: at 2 bits count is 4, so codes 0 to 3 each get one precomputed byte and no
      // per-pixel arithmetic remains.
      count = 1 << bitsPerComponent;
      var levels = new byte[count];
      for (int value = 0; value < count; value++)
      {
        levels[value] = ImageDecoder.ScaleToByte(value, min, step);
      }
      result = new byte[checked(width * height)];

      fixed (byte* pixels = result)
      {
        int rowLength = checked(width * bitsPerComponent + 7) / 8;
        if (bitsPerComponent == 1) ExpandSamples<byte>(streamInfo.Stream, pixels, width, height, rowLength, levels, 1);
        else if (bitsPerComponent == 2) ExpandSamples<byte>(streamInfo.Stream, pixels, width, height, rowLength, levels, 2);
        else if (bitsPerComponent == 4) ExpandSamples<byte>(streamInfo.Stream, pixels, width, height, rowLength, levels, 4);
        else if (bitsPerComponent == 8) ExpandSamples<byte>(streamInfo.Stream, pixels, width, height, rowLength, levels, 8);
        else if (bitsPerComponent == 16) ExpandSamples<byte>(streamInfo.Stream, pixels, width, height, rowLength, levels, 16);
      }

      return result;
    }

    /// <param name="width">Image width in samples</param>
    /// <param name="height">Image height in samples</param>
    protected override GrapeCity.Documents.Imaging.GcBitmap DecodeToBitmap(GrapeCity.Documents.Pdf.EldeRaDocument document, IPdfImageResources image, GrapeCity.Documents.Pdf.Spec.PdfStreamInfo streamInfo, int width, int height, ColorKeyMask mask, global::GrapeCity.Documents.Core.GroupKind colorSpace, uint defaultColor, uint transparentColor)
    {
      // Validates the color space, component count, depth and converter before the bitmap exists,
      // so those failures need no cleanup. The bitmap is then filled by the first path that
      // applies: raw RGB copy, the gray table decoder, the three-component unpackers, or the
      // generic row loop through DecodeState.
      var state = new DecodeState();
      state.ColorMask = mask;
      state.TransparentColor = transparentColor;
      // Rows holds the image width in pixels; the bitmap is created Rows wide, and the DecodeState
      // row readers loop x from 0 to Rows.
      state.Rows = width;
      if (colorSpace == null)
      {
        throw new Exception(Strings.ImageDecoderColorSpaceNotSpecified);
      }
      state.ComponentCount = colorSpace.bk;
      if (state.ComponentCount <= 0)
      {
        throw new Exception(string.Format(Strings.ImageDecoderColorSpaceCanNotBeUsedWithImages, colorSpace.GetType().Name));
      }
      state.BitsPerComponent = image.BitsPerComponent;
      if (!(state.BitsPerComponent == 1 || state.BitsPerComponent == 2 || state.BitsPerComponent == 4 || state.BitsPerComponent == 8 || state.BitsPerComponent == 16))
      {
        throw new Exception(string.Format(Strings.ImageDecoderUnsupportedBitsPerComponent, state.BitsPerComponent));
      }
      state.Converter = colorSpace.ju();
      if (state.Converter == null)
      {
        throw new Exception(string.Format(Strings.ImageDecoderColorSpaceCanNotBeUsedWithImages, colorSpace.GetType().Name));
      }
      state.Bitmap = DocumentUtilities.CreateSizedGcBitmap(state.Rows, height, false);
      try
      {
        float[] decode = image.GetDecode();
        // The direct copy applies only to 8-bit samples without a Decode array whose converter is
        // DeviceRgb.Instance itself or an ICC-based transform built on it. In the second case the
        // ICC transform is skipped and the bytes are used unconverted.
        if (state.BitsPerComponent == 8 && decode == null)
        {
          bool isPlainRgb;
          if (!ReferenceEquals(state.Converter, global::GrapeCity.Documents.Core.ColorConversion.DeviceRgb.Instance))
          {
            var indirect = (object)state.Converter as global::GrapeCity.Documents.Core.IccBasedColorSpace.IccBasedTransform;
            isPlainRgb = indirect != null && ReferenceEquals(indirect.BaseTransform, global::GrapeCity.Documents.Core.ColorConversion.DeviceRgb.Instance);
          }
          else
          {
            isPlainRgb = true;
          }
          // CopyRgb24 returns true on every path, so once isPlainRgb holds this branch always
          // returns the bitmap.
          if (isPlainRgb && CopyRgb24(streamInfo.Stream, state.Bitmap, state.ColorMask))
          {
            return state.Bitmap;
          }
        }
        state.Ranges = ImageDecoder.BuildDecodeMap(decode, state.Converter, state.ComponentCount, state.BitsPerComponent);
        // Example: width 5, 4 bits and 4 components give 80 bits, exactly 10 bytes; width 5, 1 bit
        // and 4 components give 20 bits, rounded up to 3 bytes.
        var rowBits = checked(state.Rows * state.BitsPerComponent * state.ComponentCount);
        var rowLength = rowBits / 8;
        if (rowBits % 8 != 0) rowLength++;
        // UnpackSubByteRow needs the extra byte because it preloads Buffer[rowLength] when a row
        // ends on a byte boundary. For example, width 2, 4 bits and 4 components use 4 bytes and
        // then read index 4.
        state.Buffer = new byte[rowLength + 1];
        state.Samples = new int[state.ComponentCount];
        state.Values = new float[state.ComponentCount];
        state.Row = 0;
        // For 1, 2 and 4 bits this gives masks 0x01, 0x03 and 0x0F with 8, 4 and 2 samples per
        // byte, the values UnpackSubByteRow uses to slice each byte.
        state.ComponentMask = (byte)(0xFF >> (8 - state.BitsPerComponent));
        state.SamplesPerByte = 8 / state.BitsPerComponent;

        // One- and three-component images return through their dedicated decoders; any other
        // count, such as four, continues to the generic loop.
        if (state.ComponentCount == 1)
        {
          DecodeGray(streamInfo.Stream, state.Bitmap, state.Rows, height, state.BitsPerComponent, state.Ranges, state.ColorMask, state.TransparentColor, state.Converter);
          return state.Bitmap;
        }
        if (state.ComponentCount == 3)
        {
          DecodeRgb(streamInfo.Stream, state.Bitmap, state.Rows, height, state.BitsPerComponent, state.Ranges, state.ColorMask, state.TransparentColor, state.Converter);
          return state.Bitmap;
        }

        // The default arm never runs because the depth was checked above.
        Action readRow;
        switch (state.BitsPerComponent)
        {
          case 1:
          case 2:
          case 4: readRow = state.UnpackSubByteRow; break;
          case 8: readRow = state.ReadByteRow; break;
          case 16: readRow = state.ReadUInt16Row; break;
          default: readRow = null; break;
        }
        state.Row = 0;
        while (state.Row < height)
        {
          // Only rowLength bytes are read per row, so the spare last byte of Buffer is never
          // filled from the stream.
          var read = BitFlags.ReadFully(streamInfo.Stream, state.Buffer, 0, rowLength);
          if (read < rowLength) break;
          readRow();
          state.Row++;
        }
        return state.Bitmap;
      }
      catch
      {
        state.Bitmap.Dispose();
        throw;
      }
    }

    /// <summary>
    /// 24-bit RGB
    /// </summary>
    private static unsafe bool CopyRgb24(
      Stream stream,
      GrapeCity.Documents.Imaging.GcBitmap bitmap,
      ColorKeyMask mask)
    {
      // Sizes come from the bitmap, which DecodeToBitmap created at the image width and height.
      // Each pixel is packed as 0xFF000000 | R << 16 | G << 8 | B, so bytes 0x10, 0x20, 0x30
      // become 0xFF102030. The mask-free loop does no per-pixel test.
      int height = bitmap.PixelHeight;
      int width = bitmap.PixelWidth;
      int rowLength = 3 * bitmap.PixelWidth;
      byte[] data = new byte[rowLength];
      fixed (byte* ptr = data)
      {
        uint* pixels = bitmap.PixelPointer;
        if (mask == null)
        {
          for (int row = 0; row < height; row++)
          {
            int read = BitFlags.ReadFully(stream, data, 0, rowLength);
            if (read < rowLength) break;
            byte* current = ptr;
            for (int x = 0; x < width; x++)
            {
              uint color = 0xFF000000u;
              color |= ((uint)(*current)) << 16;
              current++;
              color |= ((uint)(*current)) << 8;
              current++;
              color |= ((uint)(*current));
              current++;
              *pixels++ = color;
            }
          }
        }
        else
        {
          for (int row = 0; row < height; row++)
          {
            int read = BitFlags.ReadFully(stream, data, 0, rowLength);
            if (read < rowLength) break;
            byte* current = ptr;
            for (int x = 0; x < width; x++)
            {
              uint color = 0xFF000000u;
              int red, green, blue;
              red = *current++;
              green = *current++;
              blue = *current++;
              // A pixel for which mask.b is true becomes 0x00000000, zero in every byte including
              // alpha, rather than a transparent color passed in.
              if (mask != null && mask.b(red, green, blue))
              {
                color = 0x00000000;
              }
              else
              {
                color |= ((uint)(red)) << 16;
                color |= ((uint)(green)) << 8;
                color |= ((uint)(blue));
              }
              *pixels++ = color;
            }
          }
        }
      }
      // Returns true even when the stream ran out before the last row.
      return true;
    }

    /// <summary>
    /// Per-call working data for the generic decode loop: the row readers fill Samples from Buffer
    /// one pixel at a time and hand off to WriteRow, which writes pixel (x, Row).
    /// </summary>
    private sealed class DecodeState
    {
      public ColorKeyMask ColorMask;
      public uint TransparentColor;
      public int ComponentCount;
      public global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable Converter;
      public GrapeCity.Documents.Imaging.GcBitmap Bitmap;
      public int BitsPerComponent;
      public int Rows;
      /// <summary>
      /// Samples holds the raw integer codes of the current pixel and Values their decoded floats;
      /// both have ComponentCount entries.
      /// </summary>
      public int[] Samples;
      public DecodeRange[] Ranges;
      public float[] Values;
      public int Row;
      public int SamplesPerByte;
      public byte[] Buffer;
      public byte ComponentMask;

      /// <summary>
      /// The color-key test uses the raw codes; otherwise each component is decoded as Min + code ×
      /// Max and passed to Converter.jz. Unlike WritePixel, the resulting color then has its top
      /// byte forced to 0xFF, the alpha position in the packing CopyRgb24 uses.
      /// </summary>
      internal void WriteRow(int x)
      {
        uint color;
        if (ColorMask != null && ColorMask.d(Samples))
        {
          color = TransparentColor;
        }
        else
        {
          for (int component = 0; component < ComponentCount; component++)
          {
            DecodeRange range = Ranges[component];
            Values[component] = range.Min + Samples[component] * range.Max;
          }
          Converter.jz(Values, out color);
          color |= 0xFF000000u;
        }
        // Writes through the bitmap indexer per pixel rather than a running pointer.
        Bitmap[x, Row] = color;
      }

      /// <summary>
      /// Samples are packed most significant first, with padding only at row end and none between
      /// pixels. shift counts sample slots in the current byte from SamplesPerByte - 1 down to 0;
      /// at 2 bits the slots 3, 2, 1, 0 shift the byte right by 6, 4, 2 and 0. When the slots run
      /// out the next byte is loaded at once, which is why Buffer has a spare byte.
      /// </summary>
      internal void UnpackSubByteRow()
      {
        int index = 0;
        int shift = SamplesPerByte - 1;
        byte current = Buffer[index];
        for (int x = 0; x < Rows; x++)
        {
          for (int component = 0; component < ComponentCount; component++)
          {
            Samples[component] = (current >> (shift * BitsPerComponent)) & ComponentMask;
            shift--;
            if (shift < 0)
            {
              shift = SamplesPerByte - 1;
              current = Buffer[++index];
            }
          }
          WriteRow(x);
        }
      }

      /// <summary>
      /// One byte per sample, with the components of a pixel stored next to each other.
      /// </summary>
      internal void ReadByteRow()
      {
        int index = 0;
        for (int x = 0; x < Rows; x++)
        {
          int component = 0;
          while (component < ComponentCount)
          {
            Samples[component] = Buffer[index];
            component++;
            index++;
          }
          WriteRow(x);
        }
      }

      /// <summary>
      /// Two big-endian bytes per sample, so index steps by 2 per component and by 2 ×
      /// ComponentCount per pixel.
      /// </summary>
      internal void ReadUInt16Row()
      {
        int index = 0;
        for (int x = 0; x < Rows; x++)
        {
          int component = 0;
          while (component < ComponentCount)
          {
            Samples[component] = (Buffer[index] << 8) | Buffer[index + 1];
            component++;
            index += 2;
          }
          WriteRow(x);
        }
      }
    }
  }
}
