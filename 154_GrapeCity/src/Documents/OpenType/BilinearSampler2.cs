/*
 * Computes one target pixel of a resize by bilinear interpolation between the four source pixel
 * centers nearest the mapped target center, repeating edge pixels at the borders. Alpha is
 * interpolated first. The color channels are then averaged with each pixel weighted by its alpha
 * and divided by that interpolated alpha.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.OpenType
{
	internal class BilinearSampler2 : PixelSampler
	{
		private unsafe readonly uint* pixels;

		private readonly int targetWidth;

		private readonly int targetHeight;

		private readonly int stride;

		private readonly int sourceWidth;

		private readonly int sourceHeight;

		internal unsafe BilinearSampler2(uint* pixels, int stride, int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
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
			// Source pixel i has its center at i + 0.5, so this position needs no half-pixel
			// shift.
			float sourceX = ((float)x + 0.5f) * (float)this.sourceWidth / (float)this.targetWidth;
			float sourceY = ((float)y + 0.5f) * (float)this.sourceHeight / (float)this.targetHeight;
			int right = (int)sourceX;
			int bottom = (int)sourceY;
			// fractionX is the weight of the left neighbor. For example, with sourceWidth 4,
			// targetWidth 8 and x 1, sourceX is 0.75; fractionX -0.25 becomes 0.75 and right
			// becomes 1, so pixel 0 gets 0.75 and pixel 1 gets 0.25.
			float fractionX = 0.5f - sourceX + (float)right;
			float fractionY = 0.5f - sourceY + (float)bottom;
			if (fractionX < 0f)
			{
				fractionX += 1f;
				right++;
			}
			if (fractionY < 0f)
			{
				fractionY += 1f;
				bottom++;
			}
			float weightTopLeft = fractionX * fractionY;
			float weightTopRight = (1f - fractionX) * fractionY;
			float weightBottomLeft = (1f - fractionY) * fractionX;
			float weightBottomRight = (1f - fractionX) * (1f - fractionY);
			// left and top are taken before right and bottom are clamped. At x 7 in that example,
			// right is 4 and left is 3, and right then drops to 3, so both weights land on the
			// last column.
			int left = System.Math.Max(right - 1, 0);
			int top = System.Math.Max(bottom - 1, 0);
			if (right == this.sourceWidth)
			{
				right--;
			}
			if (bottom == this.sourceHeight)
			{
				bottom--;
			}
			float[] lookup = PixelOps.iks;
			float alpha = lookup[(int)(this.pixels[this.stride * top + left] >> 24)] * weightTopLeft;
			alpha += lookup[(int)(this.pixels[this.stride * top + right] >> 24)] * weightTopRight;
			alpha += lookup[(int)(this.pixels[this.stride * bottom + left] >> 24)] * weightBottomLeft;
			alpha += lookup[(int)(this.pixels[this.stride * bottom + right] >> 24)] * weightBottomRight;
			// A zero alpha byte returns a fixed value whose alpha byte is zero; otherwise alpha is
			// at least 1/510 before the divisions below.
			uint result = (uint)((alpha * 255f) + 0.5f) << 24;
			if (result == 0u)
			{
				return 16777215u;
			}
			uint pixel = this.pixels[this.stride * top + left];
			float weight = lookup[(int)(pixel >> 24)] * weightTopLeft / alpha;
			float red = lookup[(int)((pixel >> 16) & 255)] * weight;
			float green = lookup[(int)((pixel >> 8) & 255)] * weight;
			float blue = lookup[(int)(pixel & 255)] * weight;
			pixel = this.pixels[this.stride * top + right];
			weight = lookup[(int)(pixel >> 24)] * weightTopRight / alpha;
			red += lookup[(int)((pixel >> 16) & 255)] * weight;
			green += lookup[(int)((pixel >> 8) & 255)] * weight;
			blue += lookup[(int)(pixel & 255)] * weight;
			pixel = this.pixels[this.stride * bottom + left];
			weight = lookup[(int)(pixel >> 24)] * weightBottomLeft / alpha;
			red += lookup[(int)((pixel >> 16) & 255)] * weight;
			green += lookup[(int)((pixel >> 8) & 255)] * weight;
			blue += lookup[(int)(pixel & 255)] * weight;
			pixel = this.pixels[this.stride * bottom + right];
			weight = lookup[(int)(pixel >> 24)] * weightBottomRight / alpha;
			red += lookup[(int)((pixel >> 16) & 255)] * weight;
			green += lookup[(int)((pixel >> 8) & 255)] * weight;
			blue += lookup[(int)(pixel & 255)] * weight;
			result |= (uint)((red * 255f) + 0.5f) << 16;
			result |= (uint)((green * 255f) + 0.5f) << 8;
			result |= (uint)((blue * 255f) + 0.5f);
			return result;
		}
	}
}
