/*
 * Computes one target pixel of an image resize by averaging the rectangle of source pixels that
 * the target pixel covers, acting as a box filter over a 32-bit pixel buffer read through a raw
 * pointer. Sample maps the target cell to a fractional source rectangle. It gives partly covered
 * edge columns and rows fractional weights and normalizes by the rectangle's area. It then makes
 * two passes over the same rows: the first averages the top (alpha) byte, and the second averages
 * the other three bytes, with each pixel weighted by its alpha and divided by that average. The
 * pointer, stride and sizes are fixed at construction, so the buffer has to outlive every call.
 */
namespace GrapeCity.Documents.OpenType
{
	internal class AreaSampler : PixelSampler
	{
		private unsafe readonly uint* pixels;

		private readonly int targetWidth;

		private readonly int targetHeight;

		private readonly int stride;

		private readonly int sourceWidth;

		private readonly int sourceHeight;

		/// <summary>
		/// The stride is counted in pixels, not bytes, since it is added directly to a uint
		/// pointer.
		/// </summary>
		internal unsafe AreaSampler(uint* pixels, int stride, int sourceWidth, int sourceHeight, int targetWidth, int targetHeight) : base()
		{
			this.pixels = pixels;
			this.sourceWidth = sourceWidth;
			this.sourceHeight = sourceHeight;
			this.targetWidth = targetWidth;
			this.targetHeight = targetHeight;
			this.stride = stride;
		}

		internal override unsafe uint Sample(int x, int y)
		{
			float fx = (float)x;
			float fy = (float)y;
			// The target cell [x, x+1) maps to the source span [left, right); for example,
			// sourceWidth 10, targetWidth 4 and x 1 give 2.5 to 5.0.
			float left = fx * (float)this.sourceWidth / (float)this.targetWidth;
			float right = ((float)x + 1f) * (float)this.sourceWidth / (float)this.targetWidth;
			float top = fy * (float)this.sourceHeight / (float)this.targetHeight;
			float bottom = ((float)y + 1f) * (float)this.sourceHeight / (float)this.targetHeight;
			int lastColumn = (int)right;
			// When right lands exactly on the far edge, its truncation names a column one past the
			// row; stepping back keeps reads inside, and rightWeight then becomes 1 for that last
			// column, e.g. x 3 in the example gives right 10, lastColumn 9, rightWeight 1.
			if (lastColumn == this.sourceWidth)
			{
				lastColumn--;
			}
			int lastRow = (int)bottom;
			if (lastRow == this.sourceHeight)
			{
				lastRow--;
			}
			int firstColumn = (int)left;
			int firstRow = (int)top;
			// The origin is taken before firstColumn and firstRow are incremented below, so the
			// partly covered first column and row are the ones read first.
			uint* origin = this.pixels + this.stride * firstRow + firstColumn;
			float leftWeight;
			float rightWeight;
			// With several columns, the first gets the covered part of its width and the last gets
			// the part before right; firstColumn then moves past the partial one so innerColumns
			// counts only full columns. For 2.5 to 5.0 this gives leftWeight 0.5, rightWeight 0
			// and innerColumns 2, for a total of 2.5.
			if (firstColumn < lastColumn)
			{
				leftWeight = 1f + (float)firstColumn - left;
				rightWeight = right - (float)lastColumn;
				firstColumn++;
			}
			else
			{
				// The span lies within one column, as when enlarging; all its width goes to that
				// column and innerColumns becomes 0.
				leftWeight = right - left;
				rightWeight = 0f;
			}
			float topWeight;
			float bottomWeight;
			if (firstRow < lastRow)
			{
				topWeight = 1f + (float)firstRow - top;
				bottomWeight = bottom - (float)lastRow;
				firstRow++;
			}
			else
			{
				topWeight = bottom - top;
				bottomWeight = 0f;
			}
			int innerColumns = lastColumn - firstColumn;
			int innerRows = lastRow - firstRow;
			// The horizontal and vertical weight sums each equal the span length, so scale is the
			// reciprocal of the rectangle's area and the weights below sum to one.
			float scale = 1f / ((leftWeight + rightWeight + (float)innerColumns) * (topWeight + bottomWeight + (float)innerRows));
			float[] lookup = PixelOps.iks;
			uint* row = origin;
			uint* cursor = row;
			// First pass: the alpha byte of each covered pixel, mapped through PixelOps.iks, is
			// weighted by its coverage, visiting the top row, then the full middle rows, then the
			// bottom row, each as left pixel, inner pixels and right pixel.
			float alpha = lookup[(int)(*cursor >> 24)] * leftWeight * topWeight * scale;
			float rowWeight = topWeight * scale;
			cursor++;
			for (int i = 0; i < innerColumns; i++)
			{
				alpha += lookup[(int)(*cursor >> 24)] * rowWeight;
				cursor++;
			}
			// A right or bottom weight of zero skips that pixel, so nothing past the covered span
			// is read.
			if (rightWeight > 0f)
			{
				alpha += lookup[(int)(*cursor >> 24)] * rightWeight * topWeight * scale;
			}
			row += this.stride;
			for (int j = 0; j < innerRows; j++)
			{
				cursor = row;
				alpha += lookup[(int)(*cursor >> 24)] * leftWeight * scale;
				cursor++;
				for (int k = 0; k < innerColumns; k++)
				{
					alpha += lookup[(int)(*cursor >> 24)] * scale;
					cursor++;
				}
				if (rightWeight > 0f)
				{
					alpha += lookup[(int)(*cursor >> 24)] * rightWeight * scale;
				}
				row += this.stride;
			}
			if (bottomWeight > 0f)
			{
				cursor = row;
				alpha += lookup[(int)(*cursor >> 24)] * leftWeight * bottomWeight * scale;
				rowWeight = bottomWeight * scale;
				cursor++;
				for (int l = 0; l < innerColumns; l++)
				{
					alpha += lookup[(int)(*cursor >> 24)] * rowWeight;
					cursor++;
				}
				if (rightWeight > 0f)
				{
					alpha += lookup[(int)(*cursor >> 24)] * rightWeight * bottomWeight * scale;
				}
			}
			// A rounded alpha of zero returns a fixed value whose alpha byte is zero; any other
			// outcome means alpha is at least 1/510, so the division below stays finite.
			uint result = (uint)((alpha * 255f) + 0.5f) << 24;
			if (result == 0u)
			{
				return 16777215u;
			}
			// Dividing scale by the average alpha makes the second pass an alpha-weighted average
			// of each color channel.
			scale /= alpha;
			row = origin;
			cursor = row;
			uint pixel = *cursor;
			float weight = lookup[(int)(pixel >> 24)] * leftWeight * topWeight * scale;
			float red = lookup[(int)((pixel >> 16) & 255)] * weight;
			float green = lookup[(int)((pixel >> 8) & 255)] * weight;
			float blue = lookup[(int)(pixel & 255)] * weight;
			rowWeight = topWeight * scale;
			cursor++;
			for (int m = 0; m < innerColumns; m++)
			{
				pixel = *cursor;
				weight = lookup[(int)(pixel >> 24)] * rowWeight;
				red += lookup[(int)((pixel >> 16) & 255)] * weight;
				green += lookup[(int)((pixel >> 8) & 255)] * weight;
				blue += lookup[(int)(pixel & 255)] * weight;
				cursor++;
			}
			if (rightWeight > 0f)
			{
				pixel = *cursor;
				weight = lookup[(int)(pixel >> 24)] * rightWeight * topWeight * scale;
				red += lookup[(int)((pixel >> 16) & 255)] * weight;
				green += lookup[(int)((pixel >> 8) & 255)] * weight;
				blue += lookup[(int)(pixel & 255)] * weight;
			}
			row += this.stride;
			for (int n = 0; n < innerRows; n++)
			{
				cursor = row;
				pixel = *cursor;
				weight = lookup[(int)(pixel >> 24)] * leftWeight * scale;
				red += lookup[(int)((pixel >> 16) & 255)] * weight;
				green += lookup[(int)((pixel >> 8) & 255)] * weight;
				blue += lookup[(int)(pixel & 255)] * weight;
				cursor++;
				for (int column = 0; column < innerColumns; column++)
				{
					pixel = *cursor;
					weight = lookup[(int)(pixel >> 24)] * scale;
					red += lookup[(int)((pixel >> 16) & 255)] * weight;
					green += lookup[(int)((pixel >> 8) & 255)] * weight;
					blue += lookup[(int)(pixel & 255)] * weight;
					cursor++;
				}
				if (rightWeight > 0f)
				{
					pixel = *cursor;
					weight = lookup[(int)(pixel >> 24)] * rightWeight * scale;
					red += lookup[(int)((pixel >> 16) & 255)] * weight;
					green += lookup[(int)((pixel >> 8) & 255)] * weight;
					blue += lookup[(int)(pixel & 255)] * weight;
				}
				row += this.stride;
			}
			if (bottomWeight > 0f)
			{
				cursor = row;
				pixel = *cursor;
				weight = lookup[(int)(pixel >> 24)] * leftWeight * bottomWeight * scale;
				red += lookup[(int)((pixel >> 16) & 255)] * weight;
				green += lookup[(int)((pixel >> 8) & 255)] * weight;
				blue += lookup[(int)(pixel & 255)] * weight;
				rowWeight = bottomWeight * scale;
				cursor++;
				for (int column = 0; column < innerColumns; column++)
				{
					pixel = *cursor;
					weight = lookup[(int)(pixel >> 24)] * rowWeight;
					red += lookup[(int)((pixel >> 16) & 255)] * weight;
					green += lookup[(int)((pixel >> 8) & 255)] * weight;
					blue += lookup[(int)(pixel & 255)] * weight;
					cursor++;
				}
				if (rightWeight > 0f)
				{
					pixel = *cursor;
					weight = lookup[(int)(pixel >> 24)] * rightWeight * bottomWeight * scale;
					red += lookup[(int)((pixel >> 16) & 255)] * weight;
					green += lookup[(int)((pixel >> 8) & 255)] * weight;
					blue += lookup[(int)(pixel & 255)] * weight;
				}
			}
			// Color sums are scaled to 0–255 and rounded, then packed below the alpha byte as red,
			// green, blue.
			result |= (uint)((red * 255f) + 0.5f) << 16;
			result |= (uint)((green * 255f) + 0.5f) << 8;
			result |= (uint)((blue * 255f) + 0.5f);
			return result;
		}
	}
}
