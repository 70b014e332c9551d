/*
 * Computes one target pixel of a resize by cubic interpolation over the 4 by 4 block of source
 * pixels around the point that the target pixel's center maps to. Sample turns the fractional
 * position into 16 weights, which are products of the cubic Lagrange basis polynomials through
 * offsets -1, 0, 1 and 2 in each direction, and fills matching sample slots. When the whole block
 * lies inside the image, it hands both arrays to SampleInterior. Otherwise it marks which slots
 * exist and passes them, with weight totals, to SampleEdge, which spreads the missing weight over
 * the pixels that are present. Both finish the same way, with an alpha-weighted average clamped
 * per channel to 0–255.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.OpenType
{
	internal class BicubicSampler3 : PixelSampler
	{
		/// <summary>
		/// With the factors built below, these constants supply the Lagrange denominators: 1/4 =
		/// (1/2)(1/2), 1/12 = (1/2)(1/6) and 1/36 = (1/6)(1/6), each signed so the product carries
		/// the basis polynomials' signs.
		/// </summary>
		private const float QuarterWeight = 0.25f;

		private const float NegativeQuarterWeight = -0.25f;

		private const float TwelfthWeight = 0.083333336f;

		private const float NegativeTwelfthWeight = -0.083333336f;

		private const float ThirtySixthWeight = 0.027777778f;

		private const float NegativeThirtySixthWeight = -0.027777778f;

		private unsafe readonly uint* pixels;

		private readonly int targetWidth;

		private readonly int targetHeight;

		private readonly int stride;

		private readonly int sourceWidth;

		private readonly int sourceHeight;

		internal unsafe BicubicSampler3(uint* pixels, int stride, int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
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
			int width = this.sourceWidth;
			int height = this.sourceHeight;
			// This is a center-aligned mapping: the target center x+0.5 is scaled, then shifted
			// back half a source pixel. Negative results near the top-left edge are clamped to 0,
			// and for x below targetWidth the value stays under sourceWidth - 0.5, so column is
			// always inside the row.
			float sourceX = ((float)x + 0.5f) * (float)width / (float)this.targetWidth - 0.5f;
			float sourceY = ((float)y + 0.5f) * (float)height / (float)this.targetHeight - 0.5f;
			if (sourceX < 0f)
			{
				sourceX = 0f;
			}
			if (sourceY < 0f)
			{
				sourceY = 0f;
			}
			// column and row are the integer cell, and sourceX and sourceY become the fraction t
			// in [0, 1).
			int column = (int)sourceX;
			int row = (int)sourceY;
			sourceX -= (float)column;
			sourceY -= (float)row;
			float xMinus1 = sourceX - 1f;
			float yMinus1 = sourceY - 1f;
			float xMinus2 = sourceX - 2f;
			float yMinus2 = sourceY - 2f;
			float xPlus1 = sourceX + 1f;
			float yPlus1 = sourceY + 1f;
			// These are the unscaled basis products for offsets -1, 0, 1 and 2. At t 0 only the
			// offset-0 factor is nonzero, (-2)(-1)(1) = 2, so weights[0] = 2 * 2 * 0.25 = 1 and
			// the sample returns the source pixel itself.
			float weightYPrev = yMinus2 * yMinus1 * sourceY;
			float weightY0 = yMinus2 * yMinus1 * yPlus1;
			float weightY1 = yMinus2 * sourceY * yPlus1;
			float weightY2 = yMinus1 * sourceY * yPlus1;
			float weightXPrev = xMinus2 * xMinus1 * sourceX;
			float weightX0 = xMinus2 * xMinus1 * xPlus1;
			float weightX1 = xMinus2 * sourceX * xPlus1;
			float weightX2 = xMinus1 * sourceX * xPlus1;
			// Slot i of weights pairs with slot i of samples: slots 0–3 hold the central 2 by 2
			// block and the rest the outer offsets in the order read below. The 16 weights sum to
			// 1, but some may be negative.
			float* weights = stackalloc float[16];
			*weights = weightY0 * weightX0 * QuarterWeight;
			weights[1] = weightY0 * weightX1 * NegativeQuarterWeight;
			weights[2] = weightY1 * weightX0 * NegativeQuarterWeight;
			weights[3] = weightY1 * weightX1 * QuarterWeight;
			weights[4] = weightY0 * weightXPrev * NegativeTwelfthWeight;
			weights[5] = weightYPrev * weightX0 * NegativeTwelfthWeight;
			weights[6] = weightY1 * weightXPrev * TwelfthWeight;
			weights[7] = weightYPrev * weightX1 * TwelfthWeight;
			weights[8] = weightY0 * weightX2 * TwelfthWeight;
			weights[9] = weightY2 * weightX0 * TwelfthWeight;
			weights[10] = weightYPrev * weightXPrev * ThirtySixthWeight;
			weights[11] = weightY1 * weightX2 * NegativeTwelfthWeight;
			weights[12] = weightY2 * weightX1 * NegativeTwelfthWeight;
			weights[13] = weightYPrev * weightX2 * NegativeThirtySixthWeight;
			weights[14] = weightY2 * weightXPrev * NegativeThirtySixthWeight;
			weights[15] = weightY2 * weightX2 * ThirtySixthWeight;
			int columnPrev = column - 1;
			int rowPrev = row - 1;
			int column2 = column + 2;
			int row2 = row + 2;
			int column1 = column + 1;
			int row1 = row + 1;
			// These four tests decide the fast path; any false one means part of the block falls
			// outside the image.
			bool hasColumnPrev = column > 0;
			bool hasRowPrev = row > 0;
			bool hasColumn2 = column2 < width;
			bool hasRow2 = row2 < height;
			uint* source = this.pixels;
			int stride = this.stride;
			uint* samples = stackalloc uint[16];
			if (hasColumnPrev && hasRowPrev && hasColumn2 && hasRow2)
			{
				*samples = source[stride * row + column];
				samples[1] = source[stride * row + column1];
				samples[2] = source[stride * row1 + column];
				samples[3] = source[stride * row1 + column1];
				samples[4] = source[stride * row + columnPrev];
				samples[5] = source[stride * rowPrev + column];
				samples[6] = source[stride * row1 + columnPrev];
				samples[7] = source[stride * rowPrev + column1];
				samples[8] = source[stride * row + column2];
				samples[9] = source[stride * row2 + column];
				samples[10] = source[stride * rowPrev + columnPrev];
				samples[11] = source[stride * row1 + column2];
				samples[12] = source[stride * row2 + column1];
				samples[13] = source[stride * rowPrev + column2];
				samples[14] = source[stride * row2 + columnPrev];
				samples[15] = source[stride * row2 + column2];
				return BicubicSampler3.SampleInterior(weights, samples);
			}
			bool* available = stackalloc bool[16];
			// Only the -1 and +2 offsets were tested above; edges also need +1, since an image one
			// pixel wide has no column+1.
			bool hasColumn1 = column1 < width;
			bool hasRow1 = row1 < height;
			*available = true;
			available[1] = hasColumn1;
			available[2] = hasRow1;
			available[3] = (hasColumn1 && hasRow1);
			available[4] = hasColumnPrev;
			available[5] = hasRowPrev;
			available[6] = (hasColumnPrev && hasRow1);
			available[7] = (hasColumn1 && hasRowPrev);
			available[8] = hasColumn2;
			available[9] = hasRow2;
			available[10] = (hasColumnPrev && hasRowPrev);
			available[11] = (hasColumn2 && hasRow1);
			available[12] = (hasColumn1 && hasRow2);
			available[13] = (hasColumn2 && hasRowPrev);
			available[14] = (hasColumnPrev && hasRow2);
			available[15] = (hasColumn2 && hasRow2);
			// totalWeight sums the magnitudes of the present weights and missingWeight the signed
			// sum of the absent ones. Slot 0 is always read because row and column always lie
			// inside, and absent slots stay unfilled but are never read, since SampleEdge checks
			// available for each slot.
			float totalWeight = System.Math.Abs(*weights);
			float missingWeight = 0f;
			*samples = source[stride * row + column];
			if (!available[1])
			{
				missingWeight += weights[1];
			}
			else
			{
				samples[1] = source[stride * row + column1];
				totalWeight += System.Math.Abs(weights[1]);
			}
			if (!available[2])
			{
				missingWeight += weights[2];
			}
			else
			{
				samples[2] = source[stride * row1 + column];
				totalWeight += System.Math.Abs(weights[2]);
			}
			if (!available[3])
			{
				missingWeight += weights[3];
			}
			else
			{
				samples[3] = source[stride * row1 + column1];
				totalWeight += System.Math.Abs(weights[3]);
			}
			if (!available[4])
			{
				missingWeight += weights[4];
			}
			else
			{
				samples[4] = source[stride * row + columnPrev];
				totalWeight += System.Math.Abs(weights[4]);
			}
			if (!available[5])
			{
				missingWeight += weights[5];
			}
			else
			{
				samples[5] = source[stride * rowPrev + column];
				totalWeight += System.Math.Abs(weights[5]);
			}
			if (!available[6])
			{
				missingWeight += weights[6];
			}
			else
			{
				samples[6] = source[stride * row1 + columnPrev];
				totalWeight += System.Math.Abs(weights[6]);
			}
			if (!available[7])
			{
				missingWeight += weights[7];
			}
			else
			{
				samples[7] = source[stride * rowPrev + column1];
				totalWeight += System.Math.Abs(weights[7]);
			}
			if (!available[8])
			{
				missingWeight += weights[8];
			}
			else
			{
				samples[8] = source[stride * row + column2];
				totalWeight += System.Math.Abs(weights[8]);
			}
			if (!available[9])
			{
				missingWeight += weights[9];
			}
			else
			{
				samples[9] = source[stride * row2 + column];
				totalWeight += System.Math.Abs(weights[9]);
			}
			if (!available[10])
			{
				missingWeight += weights[10];
			}
			else
			{
				samples[10] = source[stride * rowPrev + columnPrev];
				totalWeight += System.Math.Abs(weights[10]);
			}
			if (!available[11])
			{
				missingWeight += weights[11];
			}
			else
			{
				samples[11] = source[stride * row1 + column2];
				totalWeight += System.Math.Abs(weights[11]);
			}
			if (!available[12])
			{
				missingWeight += weights[12];
			}
			else
			{
				samples[12] = source[stride * row2 + column1];
				totalWeight += System.Math.Abs(weights[12]);
			}
			if (!available[13])
			{
				missingWeight += weights[13];
			}
			else
			{
				samples[13] = source[stride * rowPrev + column2];
				totalWeight += System.Math.Abs(weights[13]);
			}
			if (!available[14])
			{
				missingWeight += weights[14];
			}
			else
			{
				samples[14] = source[stride * row2 + columnPrev];
				totalWeight += System.Math.Abs(weights[14]);
			}
			if (!available[15])
			{
				missingWeight += weights[15];
			}
			else
			{
				samples[15] = source[stride * row2 + column2];
				totalWeight += System.Math.Abs(weights[15]);
			}
			return BicubicSampler3.SampleEdge(weights, available, samples, totalWeight, missingWeight);
		}

		/// <summary>
		/// This is called only when all 16 samples lie inside the image, so every slot is read
		/// without checks.
		/// </summary>
		private static unsafe uint SampleInterior(float* weights, uint* samples)
		{
			float[] lookup = PixelOps.iks;
			// The alpha byte of each sample is mapped through PixelOps.iks and weighted; negative
			// weights can make the total overshoot, so it is clamped to [0, 1] before packing.
			float alpha = lookup[(int)(*samples >> 24)] * *weights;
			alpha += lookup[(int)(samples[1] >> 24)] * weights[1];
			alpha += lookup[(int)(samples[2] >> 24)] * weights[2];
			alpha += lookup[(int)(samples[3] >> 24)] * weights[3];
			alpha += lookup[(int)(samples[4] >> 24)] * weights[4];
			alpha += lookup[(int)(samples[5] >> 24)] * weights[5];
			alpha += lookup[(int)(samples[6] >> 24)] * weights[6];
			alpha += lookup[(int)(samples[7] >> 24)] * weights[7];
			alpha += lookup[(int)(samples[8] >> 24)] * weights[8];
			alpha += lookup[(int)(samples[9] >> 24)] * weights[9];
			alpha += lookup[(int)(samples[10] >> 24)] * weights[10];
			alpha += lookup[(int)(samples[11] >> 24)] * weights[11];
			alpha += lookup[(int)(samples[12] >> 24)] * weights[12];
			alpha += lookup[(int)(samples[13] >> 24)] * weights[13];
			alpha += lookup[(int)(samples[14] >> 24)] * weights[14];
			alpha += lookup[(int)(samples[15] >> 24)] * weights[15];
			uint result = (uint)((System.Math.Max(0f, System.Math.Min(1f, alpha)) * 255f) + 0.5f) << 24;
			// A zero alpha byte returns a fixed value whose alpha byte is zero; otherwise alpha is
			// at least 1/510, so the division in the loop stays finite.
			if (result == 0u)
			{
				return 16777215u;
			}
			float red = 0f;
			float green = 0f;
			float blue = 0f;
			for (int i = 0; i < 16; i++)
			{
				uint pixel = *samples;
				// Each color is weighted by its pixel's alpha and divided by the unclamped alpha
				// total, giving an alpha-weighted average; the loop advances local copies of both
				// pointers.
				float weight = *weights * lookup[(int)(pixel >> 24)] / alpha;
				red += lookup[(int)((pixel >> 16) & 255)] * weight;
				green += lookup[(int)((pixel >> 8) & 255)] * weight;
				blue += lookup[(int)(pixel & 255)] * weight;
				weights++;
				samples++;
			}
			result |= (uint)((System.Math.Max(0f, System.Math.Min(1f, red)) * 255f) + 0.5f) << 16;
			result |= (uint)((System.Math.Max(0f, System.Math.Min(1f, green)) * 255f) + 0.5f) << 8;
			return result | (uint)((System.Math.Max(0f, System.Math.Min(1f, blue)) * 255f) + 0.5f);
		}

		/// <summary>
		/// Expects totalWeight to hold the magnitudes of present slots and missingWeight the signed
		/// weights of absent ones, as Sample builds them.
		/// </summary>
		private static unsafe uint SampleEdge(float* weights, bool* available, uint* samples, float totalWeight, float missingWeight)
		{
			// Below 0.0001 the present weights are too small to rescale, so the center pixel is
			// returned unchanged.
			if (totalWeight < 0.0001f)
			{
				return *samples;
			}
			// Each present weight w becomes w + |w| * missing / total. Summed over the present
			// slots, this adds exactly the missing weight, so the adjusted weights still sum to 1;
			// e.g. with missing -0.1 and total 1.2, w 0.6 becomes 0.55 and w -0.06 becomes -0.065.
			missingWeight /= totalWeight;
			float[] lookup = PixelOps.iks;
			float alpha = 0f;
			for (int i = 0; i < 16; i++)
			{
				if (available[i])
				{
					float weight = weights[i];
					weight += System.Math.Abs(weight) * missingWeight;
					alpha += lookup[(int)(samples[i] >> 24)] * weight;
				}
			}
			uint result = (uint)((System.Math.Max(0f, System.Math.Min(1f, alpha)) * 255f) + 0.5f) << 24;
			// This is the same zero-alpha exit, with the same 1/510 floor on alpha, as in
			// SampleInterior.
			if (result == 0u)
			{
				return 16777215u;
			}
			float red = 0f;
			float green = 0f;
			float blue = 0f;
			for (int j = 0; j < 16; j++)
			{
				if (available[j])
				{
					uint pixel = samples[j];
					float weight = weights[j];
					weight += System.Math.Abs(weight) * missingWeight;
					// The adjusted weight is recomputed as in the first loop, then multiplied by
					// the pixel's alpha and divided by the alpha total.
					weight = lookup[(int)(pixel >> 24)] * weight / alpha;
					red += lookup[(int)((pixel >> 16) & 255)] * weight;
					green += lookup[(int)((pixel >> 8) & 255)] * weight;
					blue += lookup[(int)(pixel & 255)] * weight;
				}
			}
			result |= (uint)((System.Math.Max(0f, System.Math.Min(1f, red)) * 255f) + 0.5f) << 16;
			result |= (uint)((System.Math.Max(0f, System.Math.Min(1f, green)) * 255f) + 0.5f) << 8;
			return result | (uint)((System.Math.Max(0f, System.Math.Min(1f, blue)) * 255f) + 0.5f);
		}
	}
}
