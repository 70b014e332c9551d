/*
 * Reverses and applies PDF predictor filters on byte rows. EncodeUp writes each row as a tag byte
 * 2 followed by its differences from the row above. Decode reads the predictor parameters from a
 * PDF dictionary, with defaults, and sends the data to a TIFF-style left-difference decoder or a
 * PNG-style decoder. The Png helpers undo Sub, Up, Average and Paeth in place through raw
 * pointers, where a null previous row counts as zeros.
 */
using System;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType;

internal static partial class PredictorFilter
{
	internal static unsafe byte[] EncodeUp(byte[] data, int length, int rowSize)
	{
		// Each full row gains one tag byte, so a length of 6 with rowSize 3 gives 2 rows of 4
		// bytes, 8 in all.
		byte[] array = new byte[length / rowSize * (rowSize + 1)];
		fixed (byte* ptr = data)
		{
			fixed (byte* ptr2 = array)
			{
				byte* end = ptr + length;
				byte* src = ptr;
				byte* dst = ptr2;
				*dst = 2;
				dst++;
				// The first row has no row above it, so it is copied as it is after its tag.
				Buffer.MemoryCopy(src, dst, rowSize, rowSize);
				src += rowSize;
				dst += rowSize;
				// prev trails src by one row of the input, so each byte subtracts the original
				// byte above it, not an encoded one.
				byte* prev = ptr;
				while (src < end)
				{
					*dst = 2;
					dst++;
					for (int i = 0; i < rowSize; i++)
					{
						*dst = (byte)(*src - *prev);
						dst++;
						src++;
						prev++;
					}
				}
			}
		}
		return array;
	}

	internal static byte[] Decode(byte[] data, IPdfDict parms)
	{
		if (!parms.TryGetInt(PdfName.Std.Predictor, out var predictor))
		{
			predictor = 1;
		}
		if (!parms.TryGetInt(PdfName.Std.Colors, out var colors))
		{
			colors = 1;
		}
		if (!parms.TryGetInt(PdfName.Std.BitsPerComponent, out var bitsPerComponent))
		{
			bitsPerComponent = 8;
		}
		if (!parms.TryGetInt(PdfName.Std.Columns, out var columns))
		{
			columns = 1;
		}
		// Values 10 to 15 share one path, and any other value, including the default 1, returns
		// the data unchanged.
		return predictor switch
		{
			2 => DecodeTiff(data, colors, columns), 
			10 => DecodePng(data, columns, colors, bitsPerComponent), 
			11 => DecodePng(data, columns, colors, bitsPerComponent), 
			12 => DecodePng(data, columns, colors, bitsPerComponent), 
			13 => DecodePng(data, columns, colors, bitsPerComponent), 
			14 => DecodePng(data, columns, colors, bitsPerComponent), 
			15 => DecodePng(data, columns, colors, bitsPerComponent), 
			_ => data, 
		};
	}

	private static byte[] DecodeTiff(byte[] data, int colors, int columns)
	{
		// Returns the input untouched when a dimension is not positive or one row is longer than
		// the data.
		if (colors <= 0 || columns <= 0 || (long)columns * colors > data.Length)
		{
			return data;
		}
		int rows = data.Length / (columns * colors);
		for (int i = 0; i < rows; i++)
		{
			// pos starts at the second pixel of row i, and each byte adds the already decoded byte
			// one pixel earlier, so with colors 1 the row [3,2,1] becomes [3,5,6].
			int pos = colors * (i * columns + 1);
			for (int j = colors; j < columns * colors; j++)
			{
				data[pos] = (byte)(data[pos] + data[pos - colors]);
				pos++;
			}
		}
		return data;
	}

	private static unsafe void PngSub(byte* ptr, int numBytes, int columns, int bitDepth)
	{
		// The offset is the bytes per pixel, rounded up: 3 and 8 give 3.
		int offset = (columns * bitDepth + 7) / 8;
		for (int i = 0; i < numBytes; i++)
		{
			int left = i - offset;
			if (left >= 0 && left < i)
			{
				ptr[i] += ptr[left];
			}
		}
	}

	private static unsafe void PngUp(byte* dest, byte* src, int num)
	{
		if (src == null)
		{
			return;
		}
		for (int i = 0; i < num; i++)
		{
			dest[i] += src[i];
		}
	}

	private static unsafe void PngAverage(byte* dest, byte* src, int numBytes, int columns, int bitDepth)
	{
		int offset = (columns * bitDepth + 7) / 8;
		for (int i = 0; i < numBytes; i++)
		{
			int left = 0;
			int up = 0;
			int leftIndex = i - offset;
			if (leftIndex >= 0 && leftIndex < i)
			{
				left = (dest[leftIndex] & 0xFF);
			}
			if (src != null)
			{
				up = (src[i] & 0xFF);
			}
			// Adds the floor of the mean of the decoded left byte and the byte above: 10 and 21
			// add 15.
			dest[i] += (byte)((left + up) / 2);
		}
	}

	private static unsafe void PngPaeth(byte* dst, byte* src, int numBytes, int colors, int columns)
	{
		// The offset is colors*columns/8, clamped to numBytes. The leading bytes have no left
		// neighbour, so they only add the byte above.
		int offset = (int)Math.Min(Math.Max((long)colors * columns / 8, 0), Math.Max(numBytes, 0));
		if (src != null)
		{
			for (int i = 0; i < offset; i++)
			{
				dst[i] += src[i];
			}
		}
		int start = offset;
		for (int k = start; k < numBytes; k++)
		{
			int left = dst[k - offset] & 0xFF;
			int up;
			int upLeft;
			if (src == null)
			{
				up = 0;
				upLeft = 0;
			}
			else
			{
				up = (src[k] & 0xFF);
				upLeft = (src[k - offset] & 0xFF);
			}
			// Picks whichever of left, up or upLeft is nearest left+up-upLeft, and ties favour
			// left, then up. For 10, 20 and 15 the estimate is 15 and upLeft wins.
			int estimate = left + up - upLeft;
			int distLeft = Math.Abs(estimate - left);
			int distUp = Math.Abs(estimate - up);
			int distUpLeft = Math.Abs(estimate - upLeft);
			dst[k] += (byte)((distLeft <= distUp && distLeft <= distUpLeft) ? left : ((distUp <= distUpLeft) ? up : upLeft));
		}
	}
}
