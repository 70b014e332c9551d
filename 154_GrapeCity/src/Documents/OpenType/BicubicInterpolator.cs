/*
 * Resamples a bitmap of 32-bit pixels to a target size with separable cubic Lagrange interpolation
 * over the 4 by 4 source neighbourhood of each target pixel. Sample maps the target pixel centre
 * into source coordinates and builds sixteen weights. When the whole neighbourhood lies inside the
 * source, it reads all sixteen pixels and hands them to Combine. Near an edge, it reads only the
 * pixels that exist and lets CombineAvailable spread the weight of the missing ones over the rest.
 * Both combiners sum the three low bytes of each pixel through PixelOps.iks lookups and pack the
 * clamped sums, with the top byte set to 255.
 */
using System;

namespace GrapeCity.Documents.OpenType {
    internal class BicubicInterpolator : PixelSampler
    {
        /// <summary>
        /// These are products of the cubic Lagrange denominators (1/2 times 1/2, 1/2 times 1/6, 1/6
        /// times 1/6), with signs matching each basis polynomial.
        /// </summary>
        private const float WeightA = 0.25f;
        private const float WeightANeg = -0.25f;
        private const float WeightB = 0.083333336f;
        private const float WeightBNeg = -0.083333336f;
        private const float WeightC = 0.027777778f;
        private const float WeightCNeg = -0.027777778f;
        /// <summary>
        /// The source pixels are not copied; that memory must stay valid while the sampler is used.
        /// stride counts uint elements per row, not bytes, because it indexes this pointer
        /// directly.
        /// </summary>
        private readonly unsafe uint* pixels;
        private readonly int targetWidth;
        private readonly int targetHeight;
        private readonly int stride;
        private readonly int sourceWidth;
        private readonly int sourceHeight;
        internal unsafe BicubicInterpolator(uint* pixels, int stride, int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
        {
            this.pixels = pixels;
            this.sourceWidth = sourceWidth;
            this.sourceHeight = sourceHeight;
            this.targetWidth = targetWidth;
            this.targetHeight = targetHeight;
            this.stride = stride;
        }
        
        internal override unsafe uint Sample(int x, int y) {
            int srcWidth = sourceWidth;
            int srcHeight = sourceHeight;
            // This maps pixel centres to pixel centres. Example: upscaling 100 to 200 sends x = 3
            // to 3.5 * 0.5 - 0.5 = 1.25, so x0 = 1 and fx = 0.25. x = 0 gives -0.25, which is
            // clamped to 0.
            float fx = (0.5f + x) * srcWidth / targetWidth - 0.5f;
            float fy = (0.5f + y) * srcHeight / targetHeight - 0.5f;
            if (fx < 0f) {
                fx = 0f;
            }
            if (fy < 0f) {
                fy = 0f;
            }
            // x0,y0 is the source pixel at or before the position, and fx,fy become the fractions
            // toward the next pixel.
            int x0 = (int)fx;
            int y0 = (int)fy;
            fx -= x0;
            fy -= y0;
            float fxm1 = fx - 1f;
            float fym1 = fy - 1f;
            float fxm2 = fx - 2f;
            float fym2 = fy - 2f;
            float fxp1 = fx + 1f;
            float fyp1 = fy + 1f;
            // These are the unnormalised cubic factors for taps at offsets -1, 0, +1 and +2; the
            // constants below supply the denominators and signs. Example: fy = 0 makes every row
            // factor except wyCur vanish (wyCur = 2), so only row y0 contributes.
            float wyPrev = fym2 * fym1 * fy;
            float wyCur = fym2 * fym1 * fyp1;
            float wyNext = fym2 * fy * fyp1;
            float wyNext2 = fym1 * fy * fyp1;
            float wxPrev = fxm2 * fxm1 * fx;
            float wxCur = fxm2 * fxm1 * fxp1;
            float wxNext = fxm2 * fx * fxp1;
            float wxNext2 = fxm1 * fx * fxp1;
            float* weights = stackalloc float[16];

            *weights = wyCur * wxCur * 0.25f;
            weights[1] = wyCur * wxNext * -0.25f;
            weights[2] = wyNext * wxCur * -0.25f;
            weights[3] = wyNext * wxNext * 0.25f;
            weights[4] = wyCur * wxPrev * -0.083333336f;
            weights[5] = wyPrev * wxCur * -0.083333336f;
            weights[6] = wyNext * wxPrev * 0.083333336f;
            weights[7] = wyPrev * wxNext * 0.083333336f;
            weights[8] = wyCur * wxNext2 * 0.083333336f;
            weights[9] = wyNext2 * wxCur * 0.083333336f;
            weights[10] = wyPrev * wxPrev * 0.027777778f;
            weights[11] = wyNext * wxNext2 * -0.083333336f;
            weights[12] = wyNext2 * wxNext * -0.083333336f;
            weights[13] = wyPrev * wxNext2 * -0.027777778f;
            weights[14] = wyNext2 * wxPrev * -0.027777778f;
            weights[15] = wyNext2 * wxNext2 * 0.027777778f;
            int xPrev = x0 - 1;
            int yPrev = y0 - 1;
            int xNext2 = x0 + 2;
            int yNext2 = y0 + 2;
            int xNext = x0 + 1;
            int yNext = y0 + 1;
            // The centre tap x0,y0 is read without a check in both paths; only the other taps are
            // range-tested.
            bool hasXPrev = x0 > 0;
            bool hasYPrev = y0 > 0;
            bool hasXNext2 = xNext2 < srcWidth;
            bool hasYNext2 = yNext2 < srcHeight;
            uint* src = pixels;
            int rowStride = stride;
            uint* samples = stackalloc uint[16];
            // Fast path: all four rows and columns exist, so every tap is read with no per-tap
            // checks.
            if (hasXPrev && hasYPrev && hasXNext2 && hasYNext2) {
                *samples = src[rowStride * y0 + x0];
                samples[1] = src[rowStride * y0 + xNext];
                samples[2] = src[rowStride * yNext + x0];
                samples[3] = src[rowStride * yNext + xNext];
                samples[4] = src[rowStride * y0 + xPrev];
                samples[5] = src[rowStride * yPrev + x0];
                samples[6] = src[rowStride * yNext + xPrev];
                samples[7] = src[rowStride * yPrev + xNext];
                samples[8] = src[rowStride * y0 + xNext2];
                samples[9] = src[rowStride * yNext2 + x0];
                samples[10] = src[rowStride * yPrev + xPrev];
                samples[11] = src[rowStride * yNext + xNext2];
                samples[12] = src[rowStride * yNext2 + xNext];
                samples[13] = src[rowStride * yPrev + xNext2];
                samples[14] = src[rowStride * yNext2 + xPrev];
                samples[15] = src[rowStride * yNext2 + xNext2];

                return BicubicInterpolator.Combine(weights, samples);
            }
            // Edge path: this marks which taps fall inside the source, and the centre tap is
            // always treated as present.
            bool* available = stackalloc bool[16];
            bool hasXNext = xNext < srcWidth;
            bool hasYNext = yNext < srcHeight;

            *available = true;
            available[1] = hasXNext;
            available[2] = hasYNext;
            available[3] = (hasXNext & hasYNext);
            available[4] = hasXPrev;
            available[5] = hasYPrev;
            available[6] = (hasXPrev & hasYNext);
            available[7] = (hasXNext & hasYPrev);
            available[8] = hasXNext2;
            available[9] = hasYNext2;
            available[10] = (hasXPrev & hasYPrev);
            available[11] = (hasXNext2 & hasYNext);
            available[12] = (hasXNext & hasYNext2);
            available[13] = (hasXNext2 & hasYPrev);
            available[14] = (hasXPrev & hasYNext2);
            available[15] = (hasXNext2 & hasYNext2);

            // weightSum collects the magnitudes of present weights, and missingWeight the signed
            // sum of absent ones. Samples of absent taps are never written or read.
            float weightSum = Math.Abs(*weights);
            float missingWeight = 0f;
            *samples = src[rowStride * y0 + x0];
            if (!available[1]) {
                missingWeight += weights[1];
            } else {
                samples[1] = src[rowStride * y0 + xNext];
                weightSum += Math.Abs(weights[1]);
            }
            if (!available[2]) {
                missingWeight += weights[2];
            } else {
                samples[2] = src[rowStride * yNext + x0];
                weightSum += Math.Abs(weights[2]);
            }
            if (!available[3]) {
                missingWeight += weights[3];
            } else {
                samples[3] = src[rowStride * yNext + xNext];
                weightSum += Math.Abs(weights[3]);
            }
            if (!available[4]) {
                missingWeight += weights[4];
            } else {
                samples[4] = src[rowStride * y0 + xPrev];
                weightSum += Math.Abs(weights[4]);
            }
            if (!available[5]) {
                missingWeight += weights[5];
            } else {
                samples[5] = src[rowStride * yPrev + x0];
                weightSum += Math.Abs(weights[5]);
            }
            if (!available[6]) {
                missingWeight += weights[6];
            } else {
                samples[6] = src[rowStride * yNext + xPrev];
                weightSum += Math.Abs(weights[6]);
            }
            if (!available[7]) {
                missingWeight += weights[7];
            } else {
                samples[7] = src[rowStride * yPrev + xNext];
                weightSum += Math.Abs(weights[7]);
            }
            if (!available[8]) {
                missingWeight += weights[8];
            } else {
                samples[8] = src[rowStride * y0 + xNext2];
                weightSum += Math.Abs(weights[8]);
            }
            if (!available[9]) {
                missingWeight += weights[9];
            } else {
                samples[9] = src[rowStride * yNext2 + x0];
                weightSum += Math.Abs(weights[9]);
            }
            if (!available[10]) {
                missingWeight += weights[10];
            } else {
                samples[10] = src[rowStride * yPrev + xPrev];
                weightSum += Math.Abs(weights[10]);
            }
            if (!available[11]) {
                missingWeight += weights[11];
            } else {
                samples[11] = src[rowStride * yNext + xNext2];
                weightSum += Math.Abs(weights[11]);
            }
            if (!available[12]) {
                missingWeight += weights[12];
            } else {
                samples[12] = src[rowStride * yNext2 + xNext];
                weightSum += Math.Abs(weights[12]);
            }
            if (!available[13]) {
                missingWeight += weights[13];
            } else {
                samples[13] = src[rowStride * yPrev + xNext2];
                weightSum += Math.Abs(weights[13]);
            }
            if (!available[14]) {
                missingWeight += weights[14];
            } else {
                samples[14] = src[rowStride * yNext2 + xPrev];
                weightSum += Math.Abs(weights[14]);
            }
            if (!available[15]) {
                missingWeight += weights[15];
            } else {
                samples[15] = src[rowStride * yNext2 + xNext2];
                weightSum += Math.Abs(weights[15]);
            }

            return BicubicInterpolator.CombineAvailable(weights, available, samples, weightSum, missingWeight);
        }
        
        /// <summary>
        /// Sum over the full neighbourhood; weights and samples are walked in step by pointer
        /// increment.
        /// </summary>
        private static unsafe uint Combine(float* weights, uint* samples)
        {
            float red = 0f;
            float green = 0f;
            float blue = 0f;
            uint result;
            for (int n = 0; n < 16; n++) {
                float weight = *weights;
                uint pixel = *samples;
                // Only bits 16-23, 8-15 and 0-7 are read, so the top byte of a source pixel does
                // not affect the result.
                red += PixelOps.iks[(int)(pixel >> 16 & 255u)] * weight;
                green += PixelOps.iks[(int)(pixel >> 8 & 255u)] * weight;
                blue += PixelOps.iks[(int)(pixel & 255u)] * weight;
                weights++;
                samples++;
            }

            // The top byte is set to 255. Each channel sum is clamped to 0..1, scaled to 0..255
            // and rounded. Example: 0.5 gives 128.0, which becomes 128; 1.3 clamps to 1, and 255.5
            // truncates to 255.
            result = 4278190080u;
            result |= (uint)(Math.Max(0f, Math.Min(1f, red)) * 255f + 0.5f) << 16;
            result |= (uint)(Math.Max(0f, Math.Min(1f, green)) * 255f + 0.5f) << 8;
            return result | (uint)(Math.Max(0f, Math.Min(1f, blue)) * 255f + 0.5f);
        }
        
        /// <summary>
        /// Adds to each present weight a share of the missing weight in proportion to its
        /// magnitude, so the present weights still total what all sixteen did. Example: present
        /// weights 0.9 and -0.1 with 0.2 missing give weightSum 1.0. They become 0.9 + 0.18 = 1.08
        /// and -0.1 + 0.02 = -0.08, which still sum to 1.
        /// </summary>
        private static unsafe uint CombineAvailable(float* weights, bool* available, uint* samples, float weightSum, float missingWeight)
        {
            // With almost no present weight there is nothing to rescale, so the centre pixel is
            // returned exactly as stored, skipping the channel conversion.
            if (weightSum < 0.0001f) {
                return *samples;
            }
            missingWeight /= weightSum;
            float red = 0f;
            float green = 0f;
            float blue = 0f;
            for (int n = 0; n < 16; n++) {
                if (available[n]) {
                    float weight = weights[n];
                    weight += Math.Abs(weight) * missingWeight;
                    uint pixel = samples[n];
                    red += PixelOps.iks[(int)(pixel >> 16 & 255u)] * weight;
                    green += PixelOps.iks[(int)(pixel >> 8 & 255u)] * weight;
                    blue += PixelOps.iks[(int)(pixel & 255u)] * weight;
                }
            }

            uint result = 4278190080u;
            result |= (uint)(Math.Max(0f, Math.Min(1f, red)) * 255f + 0.5f) << 16;
            result |= (uint)(Math.Max(0f, Math.Min(1f, green)) * 255f + 0.5f) << 8;
            return result | (uint)(Math.Max(0f, Math.Min(1f, blue)) * 255f + 0.5f);
        }
    }
}
