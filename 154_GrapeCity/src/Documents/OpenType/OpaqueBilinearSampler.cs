/*
 * Computes one target pixel of a resize by bilinear interpolation of the four nearest source pixel
 * centers, repeating edge pixels at the borders. It works as BilinearSampler2 does, but without
 * reading or weighting by source alpha, and the output alpha byte is always full.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.OpenType
{
	internal class OpaqueBilinearSampler : PixelSampler
	{
		private unsafe readonly uint* pixels;

		private readonly int targetWidth;

		private readonly int targetHeight;

		private readonly int stride;

		private readonly int sourceWidth;

		private readonly int sourceHeight;

		internal unsafe OpaqueBilinearSampler(uint* pixels, int stride, int sourceWidth, int sourceHeight, int targetWidth, int targetHeight) : base()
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
			float sourceX = ((float)x + 0.5f) * (float)this.sourceWidth / (float)this.targetWidth;
			float sourceY = ((float)y + 0.5f) * (float)this.sourceHeight / (float)this.targetHeight;
			int right = (int)sourceX;
			int bottom = (int)sourceY;
			// fractionX is the left neighbor's weight: 0.5 minus the offset past the start of
			// pixel right. A negative value means the point has passed that pixel's center, so the
			// pair shifts right by one; e.g. sourceX 2.3 gives pixel 1 a weight of 0.2 and pixel 2
			// a weight of 0.8.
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
			// left and top come from the unclamped right and bottom, so at the far edge both
			// indices end on the last pixel; Math.Max does the same at the near edge.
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
			uint pixel = this.pixels[this.stride * top + left];
			float red = lookup[(int)((pixel >> 16) & 255)] * weightTopLeft;
			float green = lookup[(int)((pixel >> 8) & 255)] * weightTopLeft;
			float blue = lookup[(int)(pixel & 255)] * weightTopLeft;
			pixel = this.pixels[this.stride * top + right];
			red += lookup[(int)((pixel >> 16) & 255)] * weightTopRight;
			green += lookup[(int)((pixel >> 8) & 255)] * weightTopRight;
			blue += lookup[(int)(pixel & 255)] * weightTopRight;
			pixel = this.pixels[this.stride * bottom + left];
			red += lookup[(int)((pixel >> 16) & 255)] * weightBottomLeft;
			green += lookup[(int)((pixel >> 8) & 255)] * weightBottomLeft;
			blue += lookup[(int)(pixel & 255)] * weightBottomLeft;
			pixel = this.pixels[this.stride * bottom + right];
			red += lookup[(int)((pixel >> 16) & 255)] * weightBottomRight;
			green += lookup[(int)((pixel >> 8) & 255)] * weightBottomRight;
			blue += lookup[(int)(pixel & 255)] * weightBottomRight;
			// The four weights sum to 1, and the alpha byte is fixed at 255.
			uint result = 4278190080u;
			result |= (uint)((red * 255f) + 0.5f) << 16;
			result |= (uint)((green * 255f) + 0.5f) << 8;
			result |= (uint)((blue * 255f) + 0.5f);
			return result;
		}
	}
}
