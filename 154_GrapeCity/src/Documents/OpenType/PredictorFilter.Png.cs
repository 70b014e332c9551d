using System;

namespace GrapeCity.Documents.OpenType;

internal static partial class PredictorFilter
{
	/// <summary>
	/// Undoes the PNG predictors (10 to 15): each row starts with its filter type byte (0 None,
	/// 1 Sub, 2 Up, 3 Average, 4 Paeth), which is dropped from the result. A last partial row is
	/// decoded as far as it goes.
	/// </summary>
	private static unsafe byte[] DecodePng(byte[] data, int columns, int colors, int bitsPerComponent)
	{
		int rowBytes = (columns * colors * bitsPerComponent + 7) / 8;
		if (rowBytes <= 0)
		{
			return data;
		}
		int rows = (data.Length + rowBytes) / (rowBytes + 1);
		byte[] result = new byte[rows * rowBytes];
		int resultLength = 0;
		fixed (byte* src = data)
		fixed (byte* dst = result)
		{
			byte* prev = null;
			for (int r = 0; r < rows; r++)
			{
				int inPos = r * (rowBytes + 1);
				if (inPos >= data.Length)
				{
					break;
				}
				int type = src[inPos];
				int count = Math.Min(rowBytes, data.Length - inPos - 1);
				byte* row = dst + r * rowBytes;
				Buffer.MemoryCopy(src + inPos + 1, row, count, count);
				switch (type)
				{
					case 1:
						PngSub(row, count, colors, bitsPerComponent);
						break;
					case 2:
						PngUp(row, prev, count);
						break;
					case 3:
						PngAverage(row, prev, count, colors, bitsPerComponent);
						break;
					case 4:
						// Paeth's offset is its colors * columns / 8: one pixel in bytes, at least 1.
						PngPaeth(row, prev, count, Math.Max(8, colors * bitsPerComponent), 1);
						break;
				}
				resultLength = r * rowBytes + count;
				prev = row;
			}
		}
		if (resultLength != result.Length)
		{
			Array.Resize(ref result, resultLength);
		}
		return result;
	}
}
