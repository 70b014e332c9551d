/*
 * These classes map a point inside picture-space bounds to one 32-bit color read from a bitmap's
 * raw pixel buffer. Bits 24-31 of each pixel are treated as alpha and the three lower bytes as
 * color channels. The area samplers average every source pixel that one destination cell covers,
 * giving fractional weights to the pixels at the cell's edges. The bilinear samplers blend the
 * four nearest pixel centres, and the bicubic sampler blends a 4x4 block and re-weights it near
 * the bitmap border. Each method either weights color by source alpha and scales alpha by an
 * opacity factor, or ignores source alpha and returns a fixed alpha set in the constructor.
 */
using System;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.OpenType;

/// <summary>
/// Box-filter sampler. A point selects one cell of a scaledWidth by scaledHeight grid laid over the
/// whole bitmap, and GetColor returns the area-weighted mean of the pixels under that cell. Color
/// is weighted by each pixel's alpha, and the result's alpha is scaled by opacity.
/// </summary>
internal class OpacityAreaSampler : ColorSampler
{
	/// <summary>
	/// Only the absolute diagonal terms M11 and M22 of workingMatrix are kept, so rotation or skew
	/// in the matrix does not change the grid. Each grid dimension is the bounds size times that
	/// scale, rounded to nearest; for example, width 40 with M11 = -0.5 gives scaledWidth 20.
	/// </summary>
	internal unsafe OpacityAreaSampler(GcBitmap gcBitmap, RectangleF pictBounds, float coef, Matrix3x2 workingMatrix)
	{
		this.width = gcBitmap.PixelWidth;
		this.height = gcBitmap.PixelHeight;
		this.pixels = gcBitmap.PixelPointer;
		this.scaleX = Math.Abs(workingMatrix.M11);
		this.scaleY = Math.Abs(workingMatrix.M22);
		this.boundsX = pictBounds.X;
		this.boundsY = pictBounds.Y;
		this.scaledWidth = (int)(pictBounds.Width * this.scaleX + 0.5f);
		this.scaledHeight = (int)(pictBounds.Height * this.scaleY + 0.5f);
		this.opacity = coef;
	}

	/// <summary>
	/// False when an axis has no cells, which would make GetColor divide by zero. Also false when
	/// the integer ratio of bitmap pixels to cells reaches 21 in either axis, which caps how many
	/// pixels one GetColor call reads. For example, width 400 over 20 cells gives a ratio of 20 and
	/// passes, while 19 cells gives 21 and fails.
	/// </summary>
	internal bool IsWithinLimits => this.scaledWidth > 0 && this.scaledHeight > 0 && this.width / this.scaledWidth < 21 && this.height / this.scaledHeight < 21;

	internal unsafe override uint GetColor(PointF point)
	{
		int num = this.width;
		// The grid cell is the offset from the bounds origin times the scale, truncated and
		// clamped to 0..scaledWidth-1, so points outside the bounds reuse the edge cells.
		float num2 = Math.Min(this.scaledWidth - 1, (int)Math.Max(0f, (point.X - this.boundsX) * this.scaleX));
		float num3 = Math.Min(this.scaledHeight - 1, (int)Math.Max(0f, (point.Y - this.boundsY) * this.scaleY));
		// These are the cell's source span in fractional pixels: [num4, num5) across and [num6,
		// num7) down. For example, width 10 over 4 cells gives cell 1 the span 2.5 to 5.0.
		float num4 = num2 * (float)num / (float)this.scaledWidth;
		float num5 = (num2 + 1f) * (float)num / (float)this.scaledWidth;
		float num6 = num3 * (float)this.height / (float)this.scaledHeight;
		float num7 = (num3 + 1f) * (float)this.height / (float)this.scaledHeight;
		int num8 = (int)num5;
		// The last cell ends exactly at width. Stepping back one column keeps reads inside the row
		// and lets that column take a full edge weight below. For example, with width 10 and 4
		// cells, cell 3 spans 7.5 to 10, and num8 becomes 9 with weight 1.
		if (num8 == num)
		{
			num8--;
		}
		int num9 = (int)num7;
		if (num9 == this.height)
		{
			num9--;
		}
		int num10 = (int)num4;
		int num11 = (int)num6;
		uint* ptr = this.pixels + (num * num11 + num10);
		uint* topLeft = ptr;
		float num12;
		float num13;
		// If the span crosses a pixel boundary, num12 is the covered part of the first column,
		// num13 the covered part of the last, and num10 moves to the first fully covered column.
		// Otherwise the span sits inside one column whose weight is the span length. For span 2.5
		// to 5.0: column 2 gets 0.5, columns 3 and 4 are full, and column 5 gets 0, for a total of
		// 2.5.
		if (num10 < num8)
		{
			num12 = (float)(1 + num10) - num4;
			num13 = num5 - (float)num8;
			num10++;
		}
		else
		{
			num12 = num5 - num4;
			num13 = 0f;
		}
		float num14;
		float num15;
		// Rows are split the same way: num14 is the top fraction, num15 the bottom fraction, and
		// num11 moves to the first full row.
		if (num11 < num9)
		{
			num14 = (float)(1 + num11) - num6;
			num15 = num7 - (float)num9;
			num11++;
		}
		else
		{
			num14 = num7 - num6;
			num15 = 0f;
		}
		// These count the fully covered columns and rows between the partial edges; each count can
		// be zero.
		int num16 = num8 - num10;
		int num17 = num9 - num11;
		// This is the reciprocal of the cell's covered area, so the sums below become means
		// instead of totals.
		float num18 = 1f / ((num12 + num13 + (float)num16) * (num14 + num15 + (float)num17));
		// The table turns an 8-bit channel value into a float, and results are multiplied back by
		// 255 when packed.
		float[] array = PixelOps.iks;
		// The first pass computes the mean alpha. It visits the top partial row, then the full
		// rows, then the bottom partial row; within each row it takes the left partial column, the
		// full columns, then the right partial column, skipping that last column when its weight
		// is zero.
		uint* ptr2 = ptr;
		float num19 = array[*ptr2 >> 24] * num12 * num14 * num18;
		float num20 = num14 * num18;
		ptr2++;
		for (int i = 0; i < num16; i++)
		{
			num19 += array[*ptr2 >> 24] * num20;
			ptr2++;
		}
		if (num13 > 0f)
		{
			num19 += array[*ptr2 >> 24] * num13 * num14 * num18;
		}
		// The row stride is width pixels, so the bitmap rows are read as tightly packed.
		ptr += num;
		for (int j = 0; j < num17; j++)
		{
			ptr2 = ptr;
			num19 += array[*ptr2 >> 24] * num12 * num18;
			ptr2++;
			for (int k = 0; k < num16; k++)
			{
				num19 += array[*ptr2 >> 24] * num18;
				ptr2++;
			}
			if (num13 > 0f)
			{
				num19 += array[*ptr2 >> 24] * num13 * num18;
			}
			ptr += num;
		}
		if (num15 > 0f)
		{
			ptr2 = ptr;
			num19 += array[*ptr2 >> 24] * num12 * num15 * num18;
			num20 = num15 * num18;
			ptr2++;
			for (int l = 0; l < num16; l++)
			{
				num19 += array[*ptr2 >> 24] * num20;
				ptr2++;
			}
			if (num13 > 0f)
			{
				num19 += array[*ptr2 >> 24] * num13 * num15 * num18;
			}
		}
		uint num21 = (uint)(num19 * 255f * this.opacity + 0.5f) << 24;
		// A zero alpha byte returns a fully transparent color with all color bits set. Checking
		// here also keeps num19 nonzero for the division below.
		if (num21 == 0U)
		{
			return 16777215U;
		}
		// After this division each weight is area times alpha over the total alpha-weighted area.
		// The second pass therefore gives an alpha-weighted color mean, in which transparent
		// pixels add no color.
		num18 /= num19;
		// The second pass repeats the same traversal from the saved top-left pixel, this time
		// summing the three color channels.
		ptr = topLeft;
		ptr2 = ptr;
		uint num22 = *ptr2;
		float num23 = array[num22 >> 24] * num12 * num14 * num18;
		float num24 = array[num22 >> 16 & 255U] * num23;
		float num25 = array[num22 >> 8 & 255U] * num23;
		float num26 = array[num22 & 255U] * num23;
		num20 = num14 * num18;
		ptr2++;
		for (int i = 0; i < num16; i++)
		{
			num22 = *ptr2;
			num23 = array[num22 >> 24] * num20;
			num24 += array[num22 >> 16 & 255U] * num23;
			num25 += array[num22 >> 8 & 255U] * num23;
			num26 += array[num22 & 255U] * num23;
			ptr2++;
		}
		if (num13 > 0f)
		{
			num22 = *ptr2;
			num23 = array[num22 >> 24] * num13 * num14 * num18;
			num24 += array[num22 >> 16 & 255U] * num23;
			num25 += array[num22 >> 8 & 255U] * num23;
			num26 += array[num22 & 255U] * num23;
		}
		ptr += num;
		for (int j = 0; j < num17; j++)
		{
			ptr2 = ptr;
			num22 = *ptr2;
			num23 = array[num22 >> 24] * num12 * num18;
			num24 += array[num22 >> 16 & 255U] * num23;
			num25 += array[num22 >> 8 & 255U] * num23;
			num26 += array[num22 & 255U] * num23;
			ptr2++;
			for (int k = 0; k < num16; k++)
			{
				num22 = *ptr2;
				num23 = array[num22 >> 24] * num18;
				num24 += array[num22 >> 16 & 255U] * num23;
				num25 += array[num22 >> 8 & 255U] * num23;
				num26 += array[num22 & 255U] * num23;
				ptr2++;
			}
			if (num13 > 0f)
			{
				num22 = *ptr2;
				num23 = array[num22 >> 24] * num13 * num18;
				num24 += array[num22 >> 16 & 255U] * num23;
				num25 += array[num22 >> 8 & 255U] * num23;
				num26 += array[num22 & 255U] * num23;
			}
			ptr += num;
		}
		if (num15 > 0f)
		{
			ptr2 = ptr;
			num22 = *ptr2;
			num23 = array[num22 >> 24] * num12 * num15 * num18;
			num24 += array[num22 >> 16 & 255U] * num23;
			num25 += array[num22 >> 8 & 255U] * num23;
			num26 += array[num22 & 255U] * num23;
			num20 = num15 * num18;
			ptr2++;
			for (int l = 0; l < num16; l++)
			{
				num22 = *ptr2;
				num23 = array[num22 >> 24] * num20;
				num24 += array[num22 >> 16 & 255U] * num23;
				num25 += array[num22 >> 8 & 255U] * num23;
				num26 += array[num22 & 255U] * num23;
				ptr2++;
			}
			if (num13 > 0f)
			{
				num22 = *ptr2;
				num23 = array[num22 >> 24] * num13 * num15 * num18;
				num24 += array[num22 >> 16 & 255U] * num23;
				num25 += array[num22 >> 8 & 255U] * num23;
				num26 += array[num22 & 255U] * num23;
			}
		}
		// The three color means are packed into bits 16-23, 8-15 and 0-7 under the alpha byte.
		num21 |= (uint)(num24 * 255f + 0.5f) << 16;
		num21 |= (uint)(num25 * 255f + 0.5f) << 8;
		return num21 | (uint)(num26 * 255f + 0.5f);
	}

	/// <summary>
	/// This is the raw pixel buffer captured in the constructor and indexed as row * width +
	/// column. It must stay valid at this address for as long as the sampler is used.
	/// </summary>
	private readonly unsafe uint* pixels;

	private readonly float scaleX;

	private readonly float scaleY;

	private readonly float boundsX;

	private readonly float boundsY;

	/// <summary>
	/// Grid cell counts per axis; IsWithinLimits reports when either is zero.
	/// </summary>
	private readonly int scaledWidth;

	private readonly int scaledHeight;

	private readonly float opacity;

	private readonly int width;

	private readonly int height;
}

/// <summary>
/// Uses the same cell mapping and box average as OpacityAreaSampler but ignores source alpha.
/// Colors are plain area means, and every result carries the constant alpha built in the
/// constructor, so this sampler never returns the transparent shortcut.
/// </summary>
internal class FixedAlphaAreaSampler : ColorSampler
{
	internal unsafe FixedAlphaAreaSampler(GcBitmap gcBitmap, RectangleF pictBounds, float coef, Matrix3x2 workingMatrix)
	{
		this.pixels = gcBitmap.PixelPointer;
		// Constant alpha byte; for example, coef 0.5 gives 0.5 * 255 + 0.5 = 128 in bits 24-31.
		this.alpha = (uint)(coef * 255f + 0.5f) << 24;
		this.width = gcBitmap.PixelWidth;
		this.height = gcBitmap.PixelHeight;
		this.scaleX = Math.Abs(workingMatrix.M11);
		this.scaleY = Math.Abs(workingMatrix.M22);
		this.boundsX = pictBounds.X;
		this.boundsY = pictBounds.Y;
		this.scaledWidth = (int)(pictBounds.Width * this.scaleX + 0.5f);
		this.scaledHeight = (int)(pictBounds.Height * this.scaleY + 0.5f);
	}

	/// <summary>
	/// Same limits and zero-cell guard as OpacityAreaSampler.IsWithinLimits.
	/// </summary>
	internal bool IsWithinLimits => this.scaledWidth > 0 && this.scaledHeight > 0 && this.width / this.scaledWidth < 21 && this.height / this.scaledHeight < 21;

	internal unsafe override uint GetColor(PointF point)
	{
		int num = this.width;
		float num2 = Math.Min(this.scaledWidth - 1, (int)Math.Max(0f, (point.X - this.boundsX) * this.scaleX));
		float num3 = Math.Min(this.scaledHeight - 1, (int)Math.Max(0f, (point.Y - this.boundsY) * this.scaleY));
		float num4 = num2 * (float)num / (float)this.scaledWidth;
		float num5 = (num2 + 1f) * (float)num / (float)this.scaledWidth;
		float num6 = num3 * (float)this.height / (float)this.scaledHeight;
		float num7 = (num3 + 1f) * (float)this.height / (float)this.scaledHeight;
		int num8 = (int)num5;
		if (num8 == num)
		{
			num8--;
		}
		int num9 = (int)num7;
		if (num9 == this.height)
		{
			num9--;
		}
		int num10 = (int)num4;
		int num11 = (int)num6;
		uint* ptr = this.pixels + (num * num11 + num10);
		float num12;
		float num13;
		if (num10 < num8)
		{
			num12 = (float)(1 + num10) - num4;
			num13 = num5 - (float)num8;
			num10++;
		}
		else
		{
			num12 = num5 - num4;
			num13 = 0f;
		}
		float num14;
		float num15;
		if (num11 < num9)
		{
			num14 = (float)(1 + num11) - num6;
			num15 = num7 - (float)num9;
			num11++;
		}
		else
		{
			num14 = num7 - num6;
			num15 = 0f;
		}
		int num16 = num8 - num10;
		int num17 = num9 - num11;
		float num18 = 1f / ((num12 + num13 + (float)num16) * (num14 + num15 + (float)num17));
		float[] array = PixelOps.iks;
		// A single pass uses the same edge, full-column and full-row traversal. It reads only the
		// three color bytes, each weighted by covered area over total area.
		uint* ptr2 = ptr;
		uint num19 = *ptr2;
		float num20 = num12 * num14 * num18;
		float num21 = array[num19 >> 16 & 255U] * num20;
		float num22 = array[num19 >> 8 & 255U] * num20;
		float num23 = array[num19 & 255U] * num20;
		num20 = num14 * num18;
		ptr2++;
		for (int i = 0; i < num16; i++)
		{
			num19 = *ptr2;
			num21 += array[num19 >> 16 & 255U] * num20;
			num22 += array[num19 >> 8 & 255U] * num20;
			num23 += array[num19 & 255U] * num20;
			ptr2++;
		}
		if (num13 > 0f)
		{
			num19 = *ptr2;
			num20 = num13 * num14 * num18;
			num21 += array[num19 >> 16 & 255U] * num20;
			num22 += array[num19 >> 8 & 255U] * num20;
			num23 += array[num19 & 255U] * num20;
		}
		ptr += num;
		for (int j = 0; j < num17; j++)
		{
			ptr2 = ptr;
			num19 = *ptr2;
			num20 = num12 * num18;
			num21 += array[num19 >> 16 & 255U] * num20;
			num22 += array[num19 >> 8 & 255U] * num20;
			num23 += array[num19 & 255U] * num20;
			ptr2++;
			for (int k = 0; k < num16; k++)
			{
				num19 = *ptr2;
				num21 += array[num19 >> 16 & 255U] * num18;
				num22 += array[num19 >> 8 & 255U] * num18;
				num23 += array[num19 & 255U] * num18;
				ptr2++;
			}
			if (num13 > 0f)
			{
				num19 = *ptr2;
				num20 = num13 * num18;
				num21 += array[num19 >> 16 & 255U] * num20;
				num22 += array[num19 >> 8 & 255U] * num20;
				num23 += array[num19 & 255U] * num20;
			}
			ptr += num;
		}
		if (num15 > 0f)
		{
			ptr2 = ptr;
			num19 = *ptr2;
			num20 = num12 * num15 * num18;
			num21 += array[num19 >> 16 & 255U] * num20;
			num22 += array[num19 >> 8 & 255U] * num20;
			num23 += array[num19 & 255U] * num20;
			num20 = num15 * num18;
			ptr2++;
			for (int l = 0; l < num16; l++)
			{
				num19 = *ptr2;
				num21 += array[num19 >> 16 & 255U] * num20;
				num22 += array[num19 >> 8 & 255U] * num20;
				num23 += array[num19 & 255U] * num20;
				ptr2++;
			}
			if (num13 > 0f)
			{
				num19 = *ptr2;
				num20 = num13 * num15 * num18;
				num21 += array[num19 >> 16 & 255U] * num20;
				num22 += array[num19 >> 8 & 255U] * num20;
				num23 += array[num19 & 255U] * num20;
			}
		}
		// The alpha comes from the constructor and does not depend on the pixels read.
		uint num24 = this.alpha;
		num24 |= (uint)(num21 * 255f + 0.5f) << 16;
		num24 |= (uint)(num22 * 255f + 0.5f) << 8;
		return num24 | (uint)(num23 * 255f + 0.5f);
	}

	private readonly unsafe uint* pixels;

	private readonly float scaleX;

	private readonly float scaleY;

	private readonly float boundsX;

	private readonly float boundsY;

	private readonly int scaledWidth;

	private readonly int scaledHeight;

	private readonly uint alpha;

	private readonly int width;

	private readonly int height;
}

/// <summary>
/// Bilinear sampler. The point's position as a fraction of the bounds maps onto the whole bitmap,
/// and the result blends the four pixels whose centres surround it. Color is weighted by alpha, and
/// alpha is scaled by opacity.
/// </summary>
internal class BilinearSampler : ColorSampler
{
	internal unsafe BilinearSampler(GcBitmap gcBitmap, RectangleF pictBounds, float coef)
	{
		this.width = gcBitmap.PixelWidth;
		this.height = gcBitmap.PixelHeight;
		this.pixels = gcBitmap.PixelPointer;
		this.boundsX = pictBounds.X;
		this.boundsY = pictBounds.Y;
		this.boundsWidth = pictBounds.Width;
		this.boundsHeight = pictBounds.Height;
		this.opacity = coef;
	}

	internal unsafe override uint GetColor(PointF point)
	{
		int num = this.width;
		int num2 = this.height;
		float num3 = point.X - this.boundsX;
		float num4 = point.Y - this.boundsY;
		// Offsets at or before the origin map to 0, and fractions above 1 clamp to the far edge,
		// so x ends in 0..width.
		if (num3 > 0f)
		{
			num3 = Math.Min(num3 / this.boundsWidth, 1f) * (float)num;
		}
		else
		{
			num3 = 0f;
		}
		if (num4 > 0f)
		{
			num4 = Math.Min(num4 / this.boundsHeight, 1f) * (float)num2;
		}
		else
		{
			num4 = 0f;
		}
		int num5 = (int)num3;
		int num6 = (int)num4;
		// Pixel centres sit at i + 0.5, and num7 is the weight of the left neighbour. If x lies
		// past its pixel's centre, num7 turns negative and the pair shifts right by one. For
		// example, x 3.2 gives pixel 2 a weight of 0.3 and pixel 3 a weight of 0.7; x 3.7 gives
		// pixel 3 a weight of 0.8 and pixel 4 a weight of 0.2.
		float num7 = 0.5f - num3 + (float)num5;
		float num8 = 0.5f - num4 + (float)num6;
		if (num7 < 0f)
		{
			num7 += 1f;
			num5++;
		}
		if (num8 < 0f)
		{
			num8 += 1f;
			num6++;
		}
		// The four corner weights sum to 1: num9 is top-left, num10 top-right, num11 bottom-left
		// and num12 bottom-right.
		float num9 = num7 * num8;
		float num10 = (1f - num7) * num8;
		float num11 = (1f - num8) * num7;
		float num12 = (1f - num7) * (1f - num8);
		// Clamping the left/top index at 0 and the right/bottom index below width/height makes
		// both neighbours the same edge pixel at the borders. For example, x 0.2 uses column 0
		// twice, and x equal to width uses column width-1 twice.
		int num13 = Math.Max(num5 - 1, 0);
		int num14 = Math.Max(num6 - 1, 0);
		if (num5 == num)
		{
			num5--;
		}
		if (num6 == num2)
		{
			num6--;
		}
		uint* ptr = this.pixels;
		float[] array = PixelOps.iks;
		// The weighted alpha serves both as the output alpha and as the divisor that turns the
		// color sum into an alpha-weighted mean.
		float num15 = array[ptr[num * num14 + num13] >> 24] * num9;
		num15 += array[ptr[num * num14 + num5] >> 24] * num10;
		num15 += array[ptr[num * num6 + num13] >> 24] * num11;
		num15 += array[ptr[num * num6 + num5] >> 24] * num12;
		uint num16 = (uint)(num15 * 255f * this.opacity + 0.5f) << 24;
		// A zero alpha byte returns the transparent constant; checking first keeps num15 nonzero
		// for the divisions below.
		if (num16 == 0U)
		{
			return 16777215U;
		}
		uint num17 = ptr[num * num14 + num13];
		// Each pixel's color weight is its alpha times its corner weight over the alpha total, so
		// transparent neighbours do not bleed their color.
		float num18 = array[num17 >> 24] * num9 / num15;
		float num19 = array[num17 >> 16 & 255U] * num18;
		float num20 = array[num17 >> 8 & 255U] * num18;
		float num21 = array[num17 & 255U] * num18;
		num17 = ptr[num * num14 + num5];
		num18 = array[num17 >> 24] * num10 / num15;
		num19 += array[num17 >> 16 & 255U] * num18;
		num20 += array[num17 >> 8 & 255U] * num18;
		num21 += array[num17 & 255U] * num18;
		num17 = ptr[num * num6 + num13];
		num18 = array[num17 >> 24] * num11 / num15;
		num19 += array[num17 >> 16 & 255U] * num18;
		num20 += array[num17 >> 8 & 255U] * num18;
		num21 += array[num17 & 255U] * num18;
		num17 = ptr[num * num6 + num5];
		num18 = array[num17 >> 24] * num12 / num15;
		num19 += array[num17 >> 16 & 255U] * num18;
		num20 += array[num17 >> 8 & 255U] * num18;
		num21 += array[num17 & 255U] * num18;
		num16 |= (uint)(num19 * 255f + 0.5f) << 16;
		num16 |= (uint)(num20 * 255f + 0.5f) << 8;
		return num16 | (uint)(num21 * 255f + 0.5f);
	}

	private readonly unsafe uint* pixels;

	private readonly float boundsX;

	private readonly float boundsY;

	private readonly float boundsWidth;

	private readonly float boundsHeight;

	private readonly float opacity;

	private readonly int width;

	private readonly int height;
}

/// <summary>
/// Uses the same neighbour choice and corner weights as BilinearSampler, but colors are blended
/// without alpha weighting and the output alpha is the constant built from coef.
/// </summary>
internal class FixedAlphaBilinearSampler : ColorSampler
{
	internal unsafe FixedAlphaBilinearSampler(GcBitmap gcBitmap, RectangleF pictBounds, float coef)
	{
		this.pixels = gcBitmap.PixelPointer;
		this.alpha = (uint)(coef * 255f + 0.5f) << 24;
		this.width = gcBitmap.PixelWidth;
		this.height = gcBitmap.PixelHeight;
		this.boundsX = pictBounds.X;
		this.boundsY = pictBounds.Y;
		this.boundsWidth = pictBounds.Width;
		this.boundsHeight = pictBounds.Height;
	}

	internal unsafe override uint GetColor(PointF point)
	{
		int num = this.width;
		int num2 = this.height;
		float num3 = point.X - this.boundsX;
		float num4 = point.Y - this.boundsY;
		if (num3 > 0f)
		{
			num3 = Math.Min(num3 / this.boundsWidth, 1f) * (float)num;
		}
		else
		{
			num3 = 0f;
		}
		if (num4 > 0f)
		{
			num4 = Math.Min(num4 / this.boundsHeight, 1f) * (float)num2;
		}
		else
		{
			num4 = 0f;
		}
		int num5 = (int)num3;
		int num6 = (int)num4;
		float num7 = 0.5f - num3 + (float)num5;
		float num8 = 0.5f - num4 + (float)num6;
		if (num7 < 0f)
		{
			num7 += 1f;
			num5++;
		}
		if (num8 < 0f)
		{
			num8 += 1f;
			num6++;
		}
		float num9 = num7 * num8;
		float num10 = (1f - num7) * num8;
		float num11 = (1f - num8) * num7;
		float num12 = (1f - num7) * (1f - num8);
		int num13 = Math.Max(num5 - 1, 0);
		int num14 = Math.Max(num6 - 1, 0);
		if (num5 == num)
		{
			num5--;
		}
		if (num6 == num2)
		{
			num6--;
		}
		uint* ptr = this.pixels;
		float[] array = PixelOps.iks;
		uint num15 = ptr[num * num14 + num13];
		float num16 = array[num15 >> 16 & 255U] * num9;
		float num17 = array[num15 >> 8 & 255U] * num9;
		float num18 = array[num15 & 255U] * num9;
		num15 = ptr[num * num14 + num5];
		num16 += array[num15 >> 16 & 255U] * num10;
		num17 += array[num15 >> 8 & 255U] * num10;
		num18 += array[num15 & 255U] * num10;
		num15 = ptr[num * num6 + num13];
		num16 += array[num15 >> 16 & 255U] * num11;
		num17 += array[num15 >> 8 & 255U] * num11;
		num18 += array[num15 & 255U] * num11;
		num15 = ptr[num * num6 + num5];
		num16 += array[num15 >> 16 & 255U] * num12;
		num17 += array[num15 >> 8 & 255U] * num12;
		num18 += array[num15 & 255U] * num12;
		uint num19 = this.alpha;
		num19 |= (uint)(num16 * 255f + 0.5f) << 16;
		num19 |= (uint)(num17 * 255f + 0.5f) << 8;
		return num19 | (uint)(num18 * 255f + 0.5f);
	}

	private readonly unsafe uint* pixels;

	private readonly float boundsX;

	private readonly float boundsY;

	private readonly float boundsWidth;

	private readonly float boundsHeight;

	private readonly uint alpha;

	private readonly int width;

	private readonly int height;
}

/// <summary>
/// Bicubic sampler over a 4x4 block. Each axis uses cubic Lagrange weights through the sample
/// offsets -1, 0, 1 and 2, color is weighted by alpha, and alpha is scaled by opacity. Near the
/// borders, missing neighbours are dropped and their weight is spread over the pixels that exist.
/// </summary>
internal class BicubicSampler : ColorSampler
{
	internal unsafe BicubicSampler(GcBitmap gcBitmap, RectangleF pictBounds, float coef)
	{
		this.width = gcBitmap.PixelWidth;
		this.height = gcBitmap.PixelHeight;
		this.pixels = gcBitmap.PixelPointer;
		this.boundsX = pictBounds.X;
		this.boundsY = pictBounds.Y;
		this.boundsWidth = pictBounds.Width;
		this.boundsHeight = pictBounds.Height;
		this.opacity = coef;
	}

	internal unsafe override uint GetColor(PointF point)
	{
		int num = this.width;
		int num2 = this.height;
		// Subtracting 0.5 moves to pixel-centre coordinates, and the result is clamped at 0. The
		// integer part is the base pixel and the remainder t lies in [0,1). The largest value is
		// width - 0.5, so the base pixel is always inside the bitmap.
		float num3 = Math.Max(0f, Math.Min((point.X - this.boundsX) / this.boundsWidth, 1f) * (float)num - 0.5f);
		float num4 = Math.Max(0f, Math.Min((point.Y - this.boundsY) / this.boundsHeight, 1f) * (float)num2 - 0.5f);
		int num5 = (int)num3;
		int num6 = (int)num4;
		num3 -= (float)num5;
		num4 -= (float)num6;
		// num17 to num20 are the basis products for x offsets -1, 0, 1 and 2 before their
		// denominators, and num13 to num16 are the same for y. The denominators -6, 2, -2 and 6
		// are folded into the weight constants.
		float num7 = num3 - 1f;
		float num8 = num4 - 1f;
		float num9 = num3 - 2f;
		float num10 = num4 - 2f;
		float num11 = num3 + 1f;
		float num12 = num4 + 1f;
		float num13 = num10 * num8 * num4;
		float num14 = num10 * num8 * num12;
		float num15 = num10 * num4 * num12;
		float num16 = num8 * num4 * num12;
		float num17 = num9 * num7 * num3;
		float num18 = num9 * num7 * num11;
		float num19 = num9 * num3 * num11;
		float num20 = num7 * num3 * num11;
		// Each of the 16 weights is an x weight times a y weight. The central 2x2 block comes
		// first (entries 0-3), then the outer ring, and entry i pairs with pixel entry i below. At
		// t = 0, entry 0 is 2 * 2 / 4 = 1 and every other entry has a zero factor, so the base
		// pixel comes back unchanged.
		float* ptr = stackalloc float[16];
		*ptr = num14 * num18 * WeightQuarter;
		ptr[1] = num14 * num19 * WeightNegativeQuarter;
		ptr[2] = num15 * num18 * WeightNegativeQuarter;
		ptr[3] = num15 * num19 * WeightQuarter;
		ptr[4] = num14 * num17 * WeightNegativeTwelfth;
		ptr[5] = num13 * num18 * WeightNegativeTwelfth;
		ptr[6] = num15 * num17 * WeightTwelfth;
		ptr[7] = num13 * num19 * WeightTwelfth;
		ptr[8] = num14 * num20 * WeightTwelfth;
		ptr[9] = num16 * num18 * WeightTwelfth;
		ptr[10] = num13 * num17 * WeightThirtySixth;
		ptr[11] = num15 * num20 * WeightNegativeTwelfth;
		ptr[12] = num16 * num19 * WeightNegativeTwelfth;
		ptr[13] = num13 * num20 * WeightNegativeThirtySixth;
		ptr[14] = num16 * num17 * WeightNegativeThirtySixth;
		ptr[15] = num16 * num20 * WeightThirtySixth;
		int num21 = num5 - 1;
		int num22 = num6 - 1;
		int num23 = num5 + 2;
		int num24 = num6 + 2;
		int num25 = num5 + 1;
		int num26 = num6 + 1;
		// These flags record whether the column left of the base, the row above, the column two to
		// the right and the row two below exist. When all four exist, all 16 pixels are inside the
		// bitmap.
		bool flag = num5 > 0;
		bool flag2 = num6 > 0;
		bool flag3 = num23 < num;
		bool flag4 = num24 < num2;
		uint* ptr2 = this.pixels;
		uint* ptr3 = stackalloc uint[16];
		// Interior fast path: all 16 pixels are gathered in the same order as the weights.
		if (flag && flag2 && flag3 && flag4)
		{
			*ptr3 = ptr2[num * num6 + num5];
			ptr3[1] = ptr2[num * num6 + num25];
			ptr3[2] = ptr2[num * num26 + num5];
			ptr3[3] = ptr2[num * num26 + num25];
			ptr3[4] = ptr2[num * num6 + num21];
			ptr3[5] = ptr2[num * num22 + num5];
			ptr3[6] = ptr2[num * num26 + num21];
			ptr3[7] = ptr2[num * num22 + num25];
			ptr3[8] = ptr2[num * num6 + num23];
			ptr3[9] = ptr2[num * num24 + num5];
			ptr3[10] = ptr2[num * num22 + num21];
			ptr3[11] = ptr2[num * num26 + num23];
			ptr3[12] = ptr2[num * num24 + num25];
			ptr3[13] = ptr2[num * num22 + num23];
			ptr3[14] = ptr2[num * num24 + num21];
			ptr3[15] = ptr2[num * num24 + num23];
			return this.AccumulateWeights(ptr, ptr3);
		}
		// Border path: a mask records which of the 16 pixels exist. The base pixel always exists,
		// while num25 and num26 can reach width and height at the last column or row.
		bool* ptr4 = stackalloc bool[16];
		bool flag5 = num25 < num;
		bool flag6 = num26 < num2;
		*ptr4 = true;
		ptr4[1] = flag5;
		ptr4[2] = flag6;
		ptr4[3] = flag5 && flag6;
		ptr4[4] = flag;
		ptr4[5] = flag2;
		ptr4[6] = flag && flag6;
		ptr4[7] = flag5 && flag2;
		ptr4[8] = flag3;
		ptr4[9] = flag4;
		ptr4[10] = flag && flag2;
		ptr4[11] = flag3 && flag6;
		ptr4[12] = flag5 && flag4;
		ptr4[13] = flag3 && flag2;
		ptr4[14] = flag && flag4;
		ptr4[15] = flag3 && flag4;
		// num27 sums the absolute weights of the pixels that exist, and num28 sums the signed
		// weights of the missing ones. Missing entries in ptr3 stay unset and are never read,
		// because AccumulateMasked checks the mask first.
		float num27 = Math.Abs(*ptr);
		float num28 = 0f;
		*ptr3 = ptr2[num * num6 + num5];
		if (!ptr4[1])
		{
			num28 += ptr[1];
		}
		else
		{
			ptr3[1] = ptr2[num * num6 + num25];
			num27 += Math.Abs(ptr[1]);
		}
		if (!ptr4[2])
		{
			num28 += ptr[2];
		}
		else
		{
			ptr3[2] = ptr2[num * num26 + num5];
			num27 += Math.Abs(ptr[2]);
		}
		if (!ptr4[3])
		{
			num28 += ptr[3];
		}
		else
		{
			ptr3[3] = ptr2[num * num26 + num25];
			num27 += Math.Abs(ptr[3]);
		}
		if (!ptr4[4])
		{
			num28 += ptr[4];
		}
		else
		{
			ptr3[4] = ptr2[num * num6 + num21];
			num27 += Math.Abs(ptr[4]);
		}
		if (!ptr4[5])
		{
			num28 += ptr[5];
		}
		else
		{
			ptr3[5] = ptr2[num * num22 + num5];
			num27 += Math.Abs(ptr[5]);
		}
		if (!ptr4[6])
		{
			num28 += ptr[6];
		}
		else
		{
			ptr3[6] = ptr2[num * num26 + num21];
			num27 += Math.Abs(ptr[6]);
		}
		if (!ptr4[7])
		{
			num28 += ptr[7];
		}
		else
		{
			ptr3[7] = ptr2[num * num22 + num25];
			num27 += Math.Abs(ptr[7]);
		}
		if (!ptr4[8])
		{
			num28 += ptr[8];
		}
		else
		{
			ptr3[8] = ptr2[num * num6 + num23];
			num27 += Math.Abs(ptr[8]);
		}
		if (!ptr4[9])
		{
			num28 += ptr[9];
		}
		else
		{
			ptr3[9] = ptr2[num * num24 + num5];
			num27 += Math.Abs(ptr[9]);
		}
		if (!ptr4[10])
		{
			num28 += ptr[10];
		}
		else
		{
			ptr3[10] = ptr2[num * num22 + num21];
			num27 += Math.Abs(ptr[10]);
		}
		if (!ptr4[11])
		{
			num28 += ptr[11];
		}
		else
		{
			ptr3[11] = ptr2[num * num26 + num23];
			num27 += Math.Abs(ptr[11]);
		}
		if (!ptr4[12])
		{
			num28 += ptr[12];
		}
		else
		{
			ptr3[12] = ptr2[num * num24 + num25];
			num27 += Math.Abs(ptr[12]);
		}
		if (!ptr4[13])
		{
			num28 += ptr[13];
		}
		else
		{
			ptr3[13] = ptr2[num * num22 + num23];
			num27 += Math.Abs(ptr[13]);
		}
		if (!ptr4[14])
		{
			num28 += ptr[14];
		}
		else
		{
			ptr3[14] = ptr2[num * num24 + num21];
			num27 += Math.Abs(ptr[14]);
		}
		if (!ptr4[15])
		{
			num28 += ptr[15];
		}
		else
		{
			ptr3[15] = ptr2[num * num24 + num23];
			num27 += Math.Abs(ptr[15]);
		}
		return this.AccumulateMasked(ptr, ptr4, ptr3, num27, num28);
	}

	/// <summary>
	/// The weighted alpha sum is clamped to [0,1], because negative cubic weights can overshoot,
	/// then multiplied by opacity to give the alpha byte. Colors are then weighted by alpha over
	/// the unclamped sum and clamped as well. A zero alpha byte returns the transparent constant
	/// before any division.
	/// </summary>
	internal unsafe uint AccumulateWeights(float* weights, uint* pixelData)
	{
		float[] array = PixelOps.iks;
		float num = array[*pixelData >> 24] * *weights;
		num += array[pixelData[1] >> 24] * weights[1];
		num += array[pixelData[2] >> 24] * weights[2];
		num += array[pixelData[3] >> 24] * weights[3];
		num += array[pixelData[4] >> 24] * weights[4];
		num += array[pixelData[5] >> 24] * weights[5];
		num += array[pixelData[6] >> 24] * weights[6];
		num += array[pixelData[7] >> 24] * weights[7];
		num += array[pixelData[8] >> 24] * weights[8];
		num += array[pixelData[9] >> 24] * weights[9];
		num += array[pixelData[10] >> 24] * weights[10];
		num += array[pixelData[11] >> 24] * weights[11];
		num += array[pixelData[12] >> 24] * weights[12];
		num += array[pixelData[13] >> 24] * weights[13];
		num += array[pixelData[14] >> 24] * weights[14];
		num += array[pixelData[15] >> 24] * weights[15];
		uint num2 = (uint)(Math.Max(0f, Math.Min(1f, num)) * 255f * this.opacity + 0.5f) << 24;
		if (num2 == 0U)
		{
			return 16777215U;
		}
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		// The loop advances the weights and pixelData parameters themselves; the caller's pointers
		// are unaffected.
		for (int i = 0; i < 16; i++)
		{
			uint num6 = *pixelData;
			float num7 = *weights * array[num6 >> 24] / num;
			num3 += array[num6 >> 16 & 255U] * num7;
			num4 += array[num6 >> 8 & 255U] * num7;
			num5 += array[num6 & 255U] * num7;
			weights++;
			pixelData++;
		}
		num2 |= (uint)(Math.Max(0f, Math.Min(1f, num3)) * 255f + 0.5f) << 16;
		num2 |= (uint)(Math.Max(0f, Math.Min(1f, num4)) * 255f + 0.5f) << 8;
		return num2 | (uint)(Math.Max(0f, Math.Min(1f, num5)) * 255f + 0.5f);
	}

	/// <summary>
	/// Works like AccumulateWeights for a partial block, reading only the entries whose hasPixel
	/// flag is set.
	/// </summary>
	internal unsafe uint AccumulateMasked(float* weights, bool* hasPixel, uint* pixelData, float weightSum, float weightNaNSum)
	{
		// When the existing pixels carry almost no weight, the base pixel is returned directly.
		// Its alpha byte is scaled by opacity and rounded only when opacity is below the
		// threshold.
		if (weightSum < 0.0001f)
		{
			uint num = *pixelData;
			if (this.opacity < 0.99808f)
			{
				uint num2 = (uint)((float)(num >> 24) * this.opacity + 0.5f);
				num = (num2 << 24 | (num & 16777215U));
			}
			return num;
		}
		// Each present weight w becomes w + |w| * weightNaNSum / weightSum, which spreads the
		// missing weight over present pixels in proportion to their size, so the weights still sum
		// to the original total. For example, present weights 0.9 and -0.1 with 0.2 missing become
		// 1.08 and -0.08, still totalling 1.0.
		weightNaNSum /= weightSum;
		float[] array = PixelOps.iks;
		float num3 = 0f;
		for (int i = 0; i < 16; i++)
		{
			if (hasPixel[i])
			{
				float num4 = weights[i];
				num4 += Math.Abs(num4) * weightNaNSum;
				num3 += array[pixelData[i] >> 24] * num4;
			}
		}
		// Alpha is clamped to [0,1] as in AccumulateWeights, because the adjusted weights can
		// still overshoot.
		uint num5 = (uint)(Math.Max(0f, Math.Min(1f, num3)) * 255f * this.opacity + 0.5f) << 24;
		if (num5 == 0U)
		{
			return 16777215U;
		}
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		for (int j = 0; j < 16; j++)
		{
			if (hasPixel[j])
			{
				uint num9 = pixelData[j];
				// The adjusted weight is recomputed exactly as in the first loop, then scaled by
				// alpha over the alpha sum num3.
				float num10 = weights[j];
				num10 += Math.Abs(num10) * weightNaNSum;
				num10 = array[num9 >> 24] * num10 / num3;
				num6 += array[num9 >> 16 & 255U] * num10;
				num7 += array[num9 >> 8 & 255U] * num10;
				num8 += array[num9 & 255U] * num10;
			}
		}
		num5 |= (uint)(Math.Max(0f, Math.Min(1f, num6)) * 255f + 0.5f) << 16;
		num5 |= (uint)(Math.Max(0f, Math.Min(1f, num7)) * 255f + 0.5f) << 8;
		return num5 | (uint)(Math.Max(0f, Math.Min(1f, num8)) * 255f + 0.5f);
	}

	private readonly unsafe uint* pixels;

	private readonly float boundsX;

	private readonly float boundsY;

	private readonly float boundsWidth;

	private readonly float boundsHeight;

	private readonly float opacity;

	private readonly int width;

	private readonly int height;

	/// <summary>
	/// These constants are products of the per-axis Lagrange denominators, 1/(2*2), 1/(2*6) and
	/// 1/(6*6), each carrying the sign of its pair.
	/// </summary>
	private const float WeightQuarter = 0.25f;

	private const float WeightNegativeQuarter = -0.25f;

	private const float WeightTwelfth = 0.083333336f;

	private const float WeightNegativeTwelfth = -0.083333336f;

	private const float WeightThirtySixth = 0.027777778f;

	private const float WeightNegativeThirtySixth = -0.027777778f;
}
