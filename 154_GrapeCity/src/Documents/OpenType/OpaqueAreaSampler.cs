/*
 * Computes one target pixel of a resize by the same area average as AreaSampler, but ignores the
 * alpha of the source pixels. Each covered pixel's color bytes, mapped through PixelOps.iks, are
 * weighted only by how much of the target cell the pixel covers. This happens in one pass over the
 * top row, the full middle rows and the bottom row, and the result always has a full alpha byte.
 */
namespace GrapeCity.Documents.OpenType
{
	internal class OpaqueAreaSampler : PixelSampler
	{
		private unsafe readonly uint* pixels;

		private readonly int targetWidth;

		private readonly int targetHeight;

		private readonly int stride;

		private readonly int sourceWidth;

		private readonly int sourceHeight;

		internal unsafe OpaqueAreaSampler(uint* pixels, int stride, int sourceWidth, int sourceHeight, int targetWidth, int targetHeight) : base()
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
			// The target cell [x, x+1) maps to the source span [left, right); e.g. sourceWidth 3,
			// targetWidth 2 and x 0 give 0 to 1.5.
			float left = fx * (float)this.sourceWidth / (float)this.targetWidth;
			float right = ((float)x + 1f) * (float)this.sourceWidth / (float)this.targetWidth;
			float top = fy * (float)this.sourceHeight / (float)this.targetHeight;
			float bottom = ((float)y + 1f) * (float)this.sourceHeight / (float)this.targetHeight;
			// Truncating right at the image's far edge would name a column outside it, so
			// lastColumn steps back, and its weight right - lastColumn is then 1.
			int lastColumn = (int)right;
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
			// row is set from the first column and row before they are incremented, so the first
			// pixel read is the partly covered one.
			uint* row = this.pixels + this.stride * firstRow + firstColumn;
			float leftWeight;
			float rightWeight;
			// In the example, firstColumn 0 is less than lastColumn 1, so leftWeight is 1 and
			// rightWeight 0.5, and innerColumns is 0 after the increment; these sum to the span
			// length 1.5.
			if (firstColumn < lastColumn)
			{
				leftWeight = 1f + (float)firstColumn - left;
				rightWeight = right - (float)lastColumn;
				firstColumn++;
			}
			else
			{
				// A span inside one column gives that column its full width and leaves
				// innerColumns at 0.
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
			// scale is the reciprocal of the covered area, so the weights below sum to 1.
			float scale = 1f / ((leftWeight + rightWeight + (float)innerColumns) * (topWeight + bottomWeight + (float)innerRows));
			float[] lookup = PixelOps.iks;
			uint* cursor = row;
			uint pixel = *cursor;
			float weight = leftWeight * topWeight * scale;
			float red = lookup[(int)((pixel >> 16) & 255)] * weight;
			float green = lookup[(int)((pixel >> 8) & 255)] * weight;
			float blue = lookup[(int)(pixel & 255)] * weight;
			weight = topWeight * scale;
			cursor++;
			for (int i = 0; i < innerColumns; i++)
			{
				pixel = *cursor;
				red += lookup[(int)((pixel >> 16) & 255)] * weight;
				green += lookup[(int)((pixel >> 8) & 255)] * weight;
				blue += lookup[(int)(pixel & 255)] * weight;
				cursor++;
			}
			// A zero right or bottom weight skips that pixel, so nothing past the covered span is
			// read.
			if (rightWeight > 0f)
			{
				pixel = *cursor;
				weight = rightWeight * topWeight * scale;
				red += lookup[(int)((pixel >> 16) & 255)] * weight;
				green += lookup[(int)((pixel >> 8) & 255)] * weight;
				blue += lookup[(int)(pixel & 255)] * weight;
			}
			row += this.stride;
			for (int j = 0; j < innerRows; j++)
			{
				cursor = row;
				pixel = *cursor;
				weight = leftWeight * scale;
				red += lookup[(int)((pixel >> 16) & 255)] * weight;
				green += lookup[(int)((pixel >> 8) & 255)] * weight;
				blue += lookup[(int)(pixel & 255)] * weight;
				cursor++;
				for (int k = 0; k < innerColumns; k++)
				{
					pixel = *cursor;
					red += lookup[(int)((pixel >> 16) & 255)] * scale;
					green += lookup[(int)((pixel >> 8) & 255)] * scale;
					blue += lookup[(int)(pixel & 255)] * scale;
					cursor++;
				}
				if (rightWeight > 0f)
				{
					pixel = *cursor;
					weight = rightWeight * scale;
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
				weight = leftWeight * bottomWeight * scale;
				red += lookup[(int)((pixel >> 16) & 255)] * weight;
				green += lookup[(int)((pixel >> 8) & 255)] * weight;
				blue += lookup[(int)(pixel & 255)] * weight;
				weight = bottomWeight * scale;
				cursor++;
				for (int l = 0; l < innerColumns; l++)
				{
					pixel = *cursor;
					red += lookup[(int)((pixel >> 16) & 255)] * weight;
					green += lookup[(int)((pixel >> 8) & 255)] * weight;
					blue += lookup[(int)(pixel & 255)] * weight;
					cursor++;
				}
				if (rightWeight > 0f)
				{
					pixel = *cursor;
					weight = rightWeight * bottomWeight * scale;
					red += lookup[(int)((pixel >> 16) & 255)] * weight;
					green += lookup[(int)((pixel >> 8) & 255)] * weight;
					blue += lookup[(int)(pixel & 255)] * weight;
				}
			}
			uint color = (uint)((red * 255f) + 0.5f) << 16;
			color |= (uint)((green * 255f) + 0.5f) << 8;
			color |= (uint)((blue * 255f) + 0.5f);
			// The top byte is forced to 255, so the result is always opaque whatever the source
			// alpha.
			return 4278190080u | color;
		}
	}
}
