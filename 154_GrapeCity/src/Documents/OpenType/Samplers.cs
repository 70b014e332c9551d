/*
 * Provides per-point color sources for filling shapes, plus area samplers that resample bilevel
 * and grayscale bitmaps to a target size. The ColorSampler subclasses are a cubic-interpolating
 * bitmap sampler, linear, radial and two-circle gradient shaders, and a tiling image-brush
 * sampler. Constructors precompute readonly state, so each GetColor call only does per-point
 * arithmetic and returns a 32-bit ARGB uint with alpha in the top byte. The gradient shaders
 * reduce a point to a position and pass it to the shared LookupColor, which clamps the position
 * and interpolates between stops. The area samplers return a box-filtered average for one target
 * pixel.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.OpenType
{
	/// <summary>
	/// Samples a bitmap laid over a bounds rectangle with 4x4 cubic interpolation and replaces each
	/// result's alpha with a fixed opacity. The stored pixel pointer is read on every GetColor
	/// call, so the bitmap's pixel memory must stay valid while the sampler is used.
	/// </summary>
	internal class BicubicSampler2: ColorSampler
	{
		/// <summary>
		/// Signed products of the cubic basis denominators: 1/2·1/2, 1/2·1/6 and 1/6·1/6.
		/// </summary>
		private const float Quarter = 0.25f;
		private const float NegQuarter = -0.25f;
		private const float Twelfth = 0.083333336f;
		private const float NegTwelfth = -0.083333336f;
		private const float ThirtySixth = 0.027777778f;
		private const float NegThirtySixth = -0.027777778f;

		private readonly unsafe uint* pixels;
		private readonly float boundsX;
		private readonly float boundsY;
		private readonly float boundsWidth;
		private readonly float boundsHeight;
		/// <summary>
		/// Opacity as a byte already shifted into the alpha position, so it can be ORed into every
		/// result.
		/// </summary>
		private readonly uint alphaBits;
		private readonly int bitmapWidth;
		private readonly int bitmapHeight;

		internal unsafe BicubicSampler2(GcBitmap bitmap, RectangleF bounds, float opacity)
		{
			pixels = bitmap.PixelPointer;
			// Rounds to the nearest byte, e.g. opacity 0.5 gives 0.5·255+0.5 = 128, which is
			// 0x80000000.
			alphaBits = (uint)(opacity * 255f + 0.5f) << 24;
			bitmapWidth = bitmap.PixelWidth;
			bitmapHeight = bitmap.PixelHeight;
			boundsX = bounds.X;
			boundsY = bounds.Y;
			boundsWidth = bounds.Width;
			boundsHeight = bounds.Height;
		}

		internal override unsafe uint GetColor(PointF point)
		{
			int width = bitmapWidth;
			int height = bitmapHeight;

			// Maps the point to a pixel coordinate whose pixel centres fall on whole numbers. The
			// relative position is capped at 1, and Max(0, …) absorbs points left of the bounds,
			// so fx lies in [0, width−0.5].
			float fx = Math.Max(0, Math.Min((point.X - boundsX) / boundsWidth, 1) * width - 0.5f);
			float fy = Math.Max(0, Math.Min((point.Y - boundsY) / boundsHeight, 1) * height - 0.5f);

			// fx is never negative, so truncation is a floor. x0 is therefore always a valid
			// column, and sample 0 at (x0, y0) always exists.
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

			// Numerators of the cubic Lagrange basis through offsets −1, 0, 1 and 2. At fy = 0
			// only wy0 is non-zero, (−2)(−1)(1) = 2, and with Quarter that gives weight 1 for
			// sample 0 alone.
			float wyPrev = fym2 * fym1 * fy;
			float wy0 = fym2 * fym1 * fyp1;
			float wy1 = fym2 * fy * fyp1;
			float wy2 = fym1 * fy * fyp1;

			float wxPrev = fxm2 * fxm1 * fx;
			float wx0 = fxm2 * fxm1 * fxp1;
			float wx1 = fxm2 * fx * fxp1;
			float wx2 = fxm1 * fx * fxp1;

			// Each weights[i] pairs with samples[i] below: one index order covers the 4x4
			// neighbourhood, and the 16 weights sum to 1.
			float* weights = stackalloc float [16];

			*weights = wy0 * wx0 * Quarter;
			weights [1] = wy0 * wx1 * NegQuarter;
			weights [2] = wy1 * wx0 * NegQuarter;
			weights [3] = wy1 * wx1 * Quarter;
			weights [4] = wy0 * wxPrev * NegTwelfth;
			weights [5] = wyPrev * wx0 * NegTwelfth;
			weights [6] = wy1 * wxPrev * Twelfth;
			weights [7] = wyPrev * wx1 * Twelfth;
			weights [8] = wy0 * wx2 * Twelfth;
			weights [9] = wy2 * wx0 * Twelfth;
			weights [10] = wyPrev * wxPrev * ThirtySixth;
			weights [11] = wy1 * wx2 * NegTwelfth;
			weights [12] = wy2 * wx1 * NegTwelfth;
			weights [13] = wyPrev * wx2 * NegThirtySixth;
			weights [14] = wy2 * wxPrev * NegThirtySixth;
			weights [15] = wy2 * wx2 * ThirtySixth;

			int xPrev = x0 - 1;
			int yPrev = y0 - 1;
			int x2 = x0 + 2;
			int y2 = y0 + 2;
			int x1 = x0 + 1;
			int y1 = y0 + 1;

			// The fast path needs one column/row before x0/y0 and two after; hasRight and
			// hasBottom below are checked only when these fail.
			bool hasLeft = x0 > 0;
			bool hasTop = y0 > 0;
			bool hasRight2 = x2 < width;
			bool hasBottom2 = y2 < height;

			uint* source = pixels;
			uint* samples = stackalloc uint [16];

			// All 16 neighbours are in range, so every sample is read and blended without any
			// weight correction.
			if (hasLeft && hasTop && hasRight2 && hasBottom2)
			{
				*samples = source [width * y0 + x0];
				samples [1] = source [width * y0 + x1];
				samples [2] = source [width * y1 + x0];
				samples [3] = source [width * y1 + x1];
				samples [4] = source [width * y0 + xPrev];
				samples [5] = source [width * yPrev + x0];
				samples [6] = source [width * y1 + xPrev];
				samples [7] = source [width * yPrev + x1];
				samples [8] = source [width * y0 + x2];
				samples [9] = source [width * y2 + x0];
				samples [10] = source [width * yPrev + xPrev];
				samples [11] = source [width * y1 + x2];
				samples [12] = source [width * y2 + x1];
				samples [13] = source [width * yPrev + x2];
				samples [14] = source [width * y2 + xPrev];
				samples [15] = source [width * y2 + x2];

				return BlendSamples(weights, samples);
			}

			// Near an edge, each neighbour is marked valid only when its column and row both
			// exist; invalid samples are never read.
			bool* valid = stackalloc bool[16];

			bool hasRight = x1 < width;
			bool hasBottom = y1 < height;

			*valid = true;
			valid [1] = hasRight;
			valid [2] = hasBottom;
			valid [3] = hasRight & hasBottom;
			valid [4] = hasLeft;
			valid [5] = hasTop;
			valid [6] = hasLeft & hasBottom;
			valid [7] = hasRight & hasTop;
			valid [8] = hasRight2;
			valid [9] = hasBottom2;
			valid [10] = hasLeft & hasTop;
			valid [11] = hasRight2 & hasBottom;
			valid [12] = hasRight & hasBottom2;
			valid [13] = hasRight2 & hasTop;
			valid [14] = hasLeft & hasBottom2;
			valid [15] = hasRight2 & hasBottom2;

			// totalWeight sums absolute valid weights, and missingWeight sums signed invalid
			// weights, for redistribution in BlendSharpened.
			float totalWeight = Math.Abs(*weights);
			float missingWeight = 0;

			*samples = source [width * y0 + x0];
			if (!valid [1])
				missingWeight += weights [1];
			else
			{
				samples [1] = source [width * y0 + x1];
				totalWeight += Math.Abs(weights [1]);
			}

			if (!valid [2])
				missingWeight += weights [2];
			else
			{
				samples [2] = source [width * y1 + x0];
				totalWeight += Math.Abs(weights [2]);
			}

			if (!valid [3])
				missingWeight += weights [3];
			else
			{
				samples [3] = source [width * y1 + x1];
				totalWeight += Math.Abs(weights [3]);
			}

			if (!valid [4])
				missingWeight += weights [4];
			else
			{
				samples [4] = source [width * y0 + xPrev];
				totalWeight += Math.Abs(weights [4]);
			}

			if (!valid [5])
				missingWeight += weights [5];
			else
			{
				samples [5] = source [width * yPrev + x0];
				totalWeight += Math.Abs(weights [5]);
			}

			if (!valid [6])
				missingWeight += weights [6];
			else
			{
				samples [6] = source [width * y1 + xPrev];
				totalWeight += Math.Abs(weights [6]);
			}

			if (!valid [7])
				missingWeight += weights [7];
			else
			{
				samples [7] = source [width * yPrev + x1];
				totalWeight += Math.Abs(weights [7]);
			}

			if (!valid [8])
				missingWeight += weights [8];
			else
			{
				samples [8] = source [width * y0 + x2];
				totalWeight += Math.Abs(weights [8]);
			}

			if (!valid [9])
				missingWeight += weights [9];
			else
			{
				samples [9] = source [width * y2 + x0];
				totalWeight += Math.Abs(weights [9]);
			}

			if (!valid [10])
				missingWeight += weights [10];
			else
			{
				samples [10] = source [width * yPrev + xPrev];
				totalWeight += Math.Abs(weights [10]);
			}

			if (!valid [11])
				missingWeight += weights [11];
			else
			{
				samples [11] = source [width * y1 + x2];
				totalWeight += Math.Abs(weights [11]);
			}

			if (!valid [12])
				missingWeight += weights [12];
			else
			{
				samples [12] = source [width * y2 + x1];
				totalWeight += Math.Abs(weights [12]);
			}

			if (!valid [13])
				missingWeight += weights [13];
			else
			{
				samples [13] = source [width * yPrev + x2];
				totalWeight += Math.Abs(weights [13]);
			}

			if (!valid [14])
				missingWeight += weights [14];
			else
			{
				samples [14] = source [width * y2 + xPrev];
				totalWeight += Math.Abs(weights [14]);
			}

			if (!valid [15])
				missingWeight += weights [15];
			else
			{
				samples [15] = source [width * y2 + x2];
				totalWeight += Math.Abs(weights [15]);
			}

			// Passes the valid mask so that unread sample slots are skipped.
			return BlendSharpened(weights, valid, samples, totalWeight, missingWeight);
		}

		/// <summary>
		/// Sums the weighted ByteToUnit values of each channel over all 16 samples; source alpha is
		/// ignored.
		/// </summary>
		internal unsafe uint BlendSamples(float* weights, uint* samples)
		{
			float red = 0;
			float green = 0;
			float blue = 0;

			float [] table = PixelOps.ByteToUnit;

			for (int i = 0; i < 16; i++)
			{
				float weight = *weights;
				uint pixel = *samples;

				red += table [(int)pixel >> 16 & 0xff] * weight;
				green += table [(int)pixel >> 8 & 0xff] * weight;
				blue += table [(int)pixel & 0xff] * weight;

				weights++;
				samples++;
			}

			uint result = alphaBits;

			// Cubic weights can be negative, so the sums can overshoot. Each is clamped to [0,1]
			// before scaling to a rounded byte.
			result |= (uint)((Math.Max(0, Math.Min(1, red)) * 255f + 0.5f)) << 16;
			result |= (uint)((Math.Max(0, Math.Min(1, green)) * 255f + 0.5f)) << 8;
			result |= (uint)(Math.Max(0, Math.Min(1, blue)) * 255f + 0.5f);
			return result;
		}

		/// <summary>
		/// Blends only the valid samples after spreading the weight of missing neighbours over
		/// them.
		/// </summary>
		internal unsafe uint BlendSharpened(float* weights, bool* valid, uint* samples, float totalWeight, float missingWeight)
		{
			// A near-zero valid weight would make the division unstable, so sample 0's RGB is
			// returned with the fixed alpha.
			if (totalWeight < 0.0001f)
				return *samples & 0xffffff | alphaBits;

			// Each valid weight gains |w|·missing/total. The additions sum to the missing weight,
			// so the valid weights again total 1, as the full kernel does.
			missingWeight /= totalWeight;

			float [] table = PixelOps.ByteToUnit;
			float red = 0;
			float green = 0;
			float blue = 0;

			for (int i = 0; i < 16; i++)
			{
				if (valid [i])
				{
					float weight = weights [i];
					weight += Math.Abs(weight) * missingWeight;
					uint pixel = samples [i];

					red += table [(int)pixel >> 16 & 0xff] * weight;
					green += table [(int)pixel >> 8 & 0xff] * weight;
					blue += table [(int)pixel & 0xff] * weight;

				}
			}

			uint result = alphaBits;

			result |= (uint)((Math.Max(0, Math.Min(1, red)) * 255f + 0.5f)) << 16;
			result |= (uint)((Math.Max(0, Math.Min(1, green)) * 255f + 0.5f)) << 8;
			result |= (uint)(Math.Max(0, Math.Min(1, blue)) * 255f + 0.5f);
			return result;
		}
	}

	/// <summary>
	/// Shared stop table for the gradient shaders: offsets ascend from 0 to 1 and colors holds the
	/// matching ARGB values.
	/// </summary>
	internal abstract class GradientBase: ColorSampler
	{
		private readonly float [] offsets;
		private readonly uint [] colors;

		internal GradientBase(Color startColor, Color endColor, IList<GradientStop> stops)
		{
			// Without stops the gradient runs straight from the start color at 0 to the end color
			// at 1.
			if (stops == null || stops.Count == 0)
			{
				offsets = new float [] { 0, 1 };
				colors = new uint [] { (uint)startColor.ToArgb(), (uint)endColor.ToArgb() };
				return;
			}

			int count = stops.Count;
			List<GradientStop> list = new List<GradientStop>(count + 2);
			GradientStop first = new GradientStop(startColor, 0);
			GradientStop last = new GradientStop(endColor, 1);

			// The start color is pinned at 0 and the end color at 1; only user stops inside [0,1]
			// are kept, and NaN offsets fail both tests.
			list.Add(first);

			for (int i = 0; i < count; i++)
			{
				GradientStop stop = stops [i];
				if (stop.Offset >= 0 && stop.Offset <= 1)
					list.Add(stop);
			}

			// count excludes the end stop, so the sort below runs over indices 1..count, which
			// include the end stop.
			count = list.Count;
			list.Add(last);

			// Stable insertion sort. The strict < keeps equal offsets in their original order, so
			// the start stop stays first and the end stop stays after any user stops at 1.
			for (int i = 0; i < count; i++)
			{
				int j = i;
				GradientStop current = list [i + 1];

				for (; j >= 0 && current.Offset < list [j].Offset; j--)
					list [j + 1] = list [j];

				list [j + 1] = current;
			}

			// Where three stops share an offset, the middle one is removed. Walking downward keeps
			// the remaining indices valid, and a run of equal offsets shrinks to its first and
			// last stop, which forms a hard color edge.
			for (int i = count - 2; i >= 0; i--)
			{
				if (list [i].Offset == list [i + 2].Offset)
					list.RemoveAt(i + 1);
			}

			count = list.Count;

			float [] offsetArray = new float [count];
			uint [] colorArray = new uint [count];

			for (int i = 0; i < count; i++)
			{
				GradientStop stop = list [i];

				offsetArray [i] = stop.Offset;
				colorArray [i] = (uint)stop.Color.ToArgb();
			}

			offsets = offsetArray;
			colors = colorArray;
		}

		/// <summary>
		/// Returns the first color for positions at or below 0 and the last for positions at or
		/// above 1; otherwise it interpolates between the two stops around the position.
		/// </summary>
		internal uint LookupColor(float position)
		{
			if (position <= 0)
				return colors [0];

			float [] stopOffsets = offsets;
			int high = stopOffsets.Length - 1;

			if (position >= 1)
				return colors [high];

			int low = 0;

			// Binary search ends with high at the last offset ≤ position and low = high+1. Both
			// stay in range because offsets[0] = 0 < position < 1 = last offset.
			while (low <= high)
			{
				int mid = (low + high) >> 1;
				float value = stopOffsets [mid];

				if (value > position)
					high = mid - 1;
				else
					low = mid + 1;
			}

			float startOffset = stopOffsets [high];
			float span = stopOffsets [low] - startOffset;
			uint color = colors [high];

			// For offsets [0, 0.5, 1] and position 0.75 the result is Lerp(colors[1], colors[2],
			// 0.5). A zero-width span, a hard edge, takes colors[high], the later stop of the
			// pair.
			if (span >= 0.0001f)
				color = PixelOps.LerpColor(color, colors [low], (position - startOffset) / span);

			return color;
		}
	}

	/// <summary>
	/// Linear gradient between two points given as fractions of the bounds.
	/// </summary>
	internal class LinearGradientShader: GradientBase
	{
		private readonly float startX;
		private readonly float startY;
		private readonly float endX;
		private readonly float endY;
		/// <summary>
		/// Twice the squared length from start to end, the denominator of the projection in
		/// GetColor.
		/// </summary>
		private readonly float doubleLengthSquared;

		internal LinearGradientShader(LinearGradientBrush brush, RectangleF bounds) : base(brush.StartColor, brush.EndColor, brush.GradientStops)
		{
			float x = bounds.X;
			float y = bounds.Y;
			PointF point = brush.StartPoint;

			// Fractions of the bounds become absolute coordinates, e.g. X 0.5 in bounds (10, w
			// 100) gives 60.
			startX = bounds.Width * point.X + x;
			startY = bounds.Height * point.Y + y;

			point = brush.EndPoint;

			endX = bounds.Width * point.X + x;
			endY = bounds.Height * point.Y + y;

			x = startX - endX;
			y = startY - endY;

			float lengthSquared = x * x + y * y;

			doubleLengthSquared = lengthSquared + lengthSquared;
		}

		internal override uint GetColor(PointF point)
		{
			float position = 0.5f;

			// When start and end coincide, every point gets position 0.5, the middle of the
			// gradient.
			if (doubleLengthSquared >= 0.0001f)
			{
				float dxStart = point.X - startX;
				float dyStart = point.Y - startY;
				float dxEnd = point.X - endX;
				float dyEnd = point.Y - endY;

				// Since |p−s|² − |p−e|² = 2(p−s)·(e−s) − |e−s|², this equals the projection of p
				// onto start→end. For p = start it gives 0.5 − L²/2L² = 0, and for p = end it
				// gives 1.
				position += (dxStart * dxStart + dyStart * dyStart - dxEnd * dxEnd - dyEnd * dyEnd) / doubleLengthSquared;
			}

			return LookupColor(position);
		}
	}

	/// <summary>
	/// Radial gradient from an origin focus to a circle, or an ellipse turned into a circle by
	/// scaling one axis, centred in the bounds.
	/// </summary>
	internal class RadialGradientShader: GradientBase
	{
		private readonly float centerX;
		private readonly float centerY;
		private readonly float focusX;
		private readonly float focusY;
		private readonly float radius;
		private readonly float aspect;
		private readonly float focusPower;
		private readonly bool degenerate;
		private readonly bool circular;
		private readonly bool scaleX;
		private readonly bool focusAtCenter;

		internal RadialGradientShader(RadialGradientBrush brush, RectangleF bounds) : base(brush.StartColor, brush.EndColor, brush.GradientStops)
		{
			// These start as the full width and height and are halved after the focus is computed.
			float halfWidth = bounds.Width;
			float halfHeight = bounds.Height;

			// An empty bounds marks the shader degenerate, and every point then gets the last
			// gradient color.
			if (halfWidth < 0.0001f || halfHeight < 0.0001f)
			{
				degenerate = true;
				return;
			}

			PointF origin = brush.GradientOrigin;

			// The origin is a fraction of the bounds, shifted to be relative to the centre; origin
			// (0.5, 0.5) puts the focus on the centre.
			focusX = origin.X * halfWidth;
			focusY = origin.Y * halfHeight;
			halfWidth /= 2;
			halfHeight /= 2;
			centerX = bounds.X + halfWidth;
			centerY = bounds.Y + halfHeight;
			focusX -= halfWidth;
			focusY -= halfHeight;

			// Nearly square bounds, or a brush that disallows ellipses, give a circle. Its radius
			// is the half-diagonal when the rectangle must be covered, otherwise the longer
			// half-side.
			if (Math.Abs(halfWidth - halfHeight) < 0.0001f
				|| !brush.AllowEllipticGradients)
			{
				if (brush.CoverRectangle)
					radius = (float)Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
				else
					radius = (halfWidth >= halfHeight) ? halfWidth : halfHeight;

				circular = true;
			}
			else
			{
				// For ellipses the shorter axis, and the focus along it, are stretched by aspect,
				// so the ellipse becomes a circle whose radius is the longer half-side. GetColor
				// stretches points the same way.
				if (halfWidth >= halfHeight)
				{
					radius = halfWidth;
					aspect = halfWidth / halfHeight;
					focusY *= aspect;
				}
				else
				{
					radius = halfHeight;
					aspect = halfHeight / halfWidth;
					focusX *= aspect;
					scaleX = true;
				}

				if (brush.CoverRectangle)
					radius *= (float)Math.Sqrt(2);
			}

			// focusPower becomes |f|² − r², the constant term of the ray-circle equation; it is
			// negative when the focus lies inside the circle.
			focusPower = PixelOps.LengthSquared(focusX, focusY);
			focusAtCenter = (float)Math.Sqrt(focusPower) < 0.0001f;
			focusPower -= radius * radius;
		}

		internal override uint GetColor(PointF point)
		{
			if (degenerate)
				return LookupColor(1f);

			float dx = point.X - centerX;
			float dy = point.Y - centerY;

			if (!circular)
			{
				if (!scaleX)
					dy *= aspect;
				else
					dx *= aspect;
			}

			// With the focus on the centre, the position is just the distance over the radius.
			if (focusAtCenter)
				return LookupColor(PixelOps.Length(dx, dy) / radius);

			// Along the ray f + s·p, with p = point − focus, hitting the circle means |p|²s² +
			// 2(p·f)s + focusPower = 0, which here has b = 2(p·f).
			double px = dx - focusX;
			double py = dy - focusY;
			double distSquared = px * px + py * py;
			float distance = (float)Math.Sqrt(distSquared);

			if (distance < 0.0001f)
				return LookupColor(0f);

			double b = (px * focusX + py * focusY) * 2;
			double discriminant = b * b - distSquared * focusPower * 4;

			// A ray that misses or only grazes the circle gets the last color.
			if (discriminant <= 0)
				return LookupColor(1f);

			distSquared += distSquared;
			b = -b / distSquared;
			discriminant = Math.Sqrt(discriminant) / distSquared;

			// The two roots scale p into the lengths from the focus to the two circle
			// intersections.
			float length1 = PixelOps.Length((float)((b + discriminant) * px), (float)((b + discriminant) * py));
			float length2 = PixelOps.Length((float)((b - discriminant) * px), (float)((b - discriminant) * py));

			// Depending on the DotProduct sign, the nearest or farthest intersection is used, and
			// the position is the point's distance over that length. Cases that fit neither branch
			// fall through to the last color.
			if (PixelOps.DotProduct(0f, 0f, focusX, focusY, dx, dy) >= 0)
			{
				float nearest = Math.Min(length1, length2);
				if (focusPower < 0 && nearest >= 0.0001f)
					return LookupColor(distance / nearest);
			}
			else
			{
				float farthest = Math.Max(length1, length2);
				if (farthest >= 0.0001f)
					return LookupColor(distance / farthest);
			}

			return LookupColor(1f);
		}
	}

	/// <summary>
	/// Two-circle gradient. The focal circle, centre, radius, ratio and flags come from the brush's
	/// GetFocalParameters. Ends that are not extended are left transparent.
	/// </summary>
	internal class FocalGradientShader: GradientBase
	{
		private readonly float startX;
		private readonly float startY;
		private readonly float deltaX;
		private readonly float deltaY;
		private readonly float radiusSquared;
		private readonly float quadraticA;
		private readonly float startRatio;
		private readonly bool reversed;
		private readonly bool degenerate;
		private readonly bool linearCase;
		private readonly bool checkExtend;
		private readonly bool extendStart;
		private readonly bool extendEnd;

		/// <summary>
		/// Alpha byte 0, so a point with this color is fully transparent.
		/// </summary>
		private const uint Transparent = 0xffffff;

		internal FocalGradientShader(RadialGradientBrush brush, RectangleF bounds) : base(brush.StartColor, brush.EndColor, brush.GradientStops)
		{
			brush.GetFocalParameters(bounds, out PointF focalCenter, out PointF center, out float radius, out float ratio, out bool isReversed, out bool isDegenerate);

			float dx = focalCenter.X - center.X;
			float dy = focalCenter.Y - center.Y;
			float distSquared = dx * dx + dy * dy;
			bool extendFirst = brush.ExtendStartCircle;
			bool extendLast = brush.ExtendEndCircle;

			// In a reversed gradient the positions are flipped in GetColor, so the extend flags
			// are swapped to stay with their ends.
			if (isReversed)
			{
				bool swap = extendFirst;
				
				extendFirst = extendLast;
				extendLast = swap;
			}

			// A zero start ratio always counts as extending the start.
			extendFirst |= ratio == 0;
			startX = focalCenter.X;
			startY = focalCenter.Y;
			deltaX = dx;
			deltaY = dy;
			radiusSquared = radius * radius;
			quadraticA = distSquared - radiusSquared;
			startRatio = ratio;
			reversed = isReversed;
			degenerate = isDegenerate;
			// When a is tiny relative to |delta|², the quadratic is solved as a linear equation.
			linearCase = Math.Abs(quadraticA) < distSquared * 1e-06f;
			// When both ends extend, the transparency test in GetColor is skipped.
			checkExtend = !(extendFirst & extendLast);
			extendStart = extendFirst;
			extendEnd = extendLast;
		}

		internal override uint GetColor(PointF point)
		{
			float dx = startX - point.X;
			float dy = startY - point.Y;
			float t = 0;
			float distSquared = dx * dx + dy * dy;

			// Degenerate parameters give a hard edge: 0 inside the radius and 1 outside. A point
			// on the focal centre keeps t = 0.
			if (degenerate)
				t = (radiusSquared < distSquared) ? 1 : 0;
			else if (distSquared > 0)
			{
				// t becomes h = delta·d, and the code solves a·s² − 2h·s + |d|² = 0 with a =
				// quadraticA, taking the root (h − √(h² − a|d|²))/a.
				t = deltaX * dx + deltaY * dy;

				if (linearCase)
					t = t > 0 ? distSquared / (t + t) : 1;
				else
				{
					float discriminant = t * t - distSquared * quadraticA;

					if (discriminant >= 0)
						t = (t - (float)Math.Sqrt(discriminant)) / quadraticA;
					else
						t = 1;
				}

				float start = startRatio;

				// The result is remapped so startRatio becomes 0 and 1 stays 1, e.g. with start
				// 0.2, t = 0.6 gives 0.5. Values at or below the start give 0, or 1 when t is
				// negative.
				if (start >= t)
					t = t < 0 ? 1 : 0;
				else if (t < 1)
					t = (t - start) / (1 - start);
				else
					t = 1;
			}

			if (checkExtend)
			{
				// Positions that land exactly on an end that is not extended become transparent.
				if (t == 0 && !extendStart || t == 1 && !extendEnd)
					return Transparent;
			}

			return LookupColor(reversed ? 1 - t : t);
		}
	}

	/// <summary>
	/// Tiles a brush image at 96 units per inch and samples it bilinearly with straight alpha.
	/// </summary>
	internal class ImageBrushSampler: ColorSampler
	{
		private readonly GcBitmap image;
		private readonly float tileWidth;
		private readonly float tileHeight;
		private bool ownsImage;

		internal ImageBrushSampler(ImageBrush brush)
		{
			GcBitmap bitmap = brush.Image.ToGcBitmap(out bool owned);

			// Premultiplied, non-opaque images are converted to straight alpha. An image the
			// sampler does not own is cloned first, and the clone becomes owned.
			if (!bitmap.Opaque && bitmap.Premultiplied)
			{
				if (owned)
				{
					bitmap.ConvertFromPremultipliedAlpha();
				}
				else
				{
					bitmap = bitmap.Clone(false, false);
					bitmap.ConvertFromPremultipliedAlpha();
					owned = true;
				}
			}

			this.image = bitmap;
			this.ownsImage = owned;

			float dpiX = bitmap.DpiX;
			float dpiY = bitmap.DpiY;

			// A missing or invalid DPI counts as 96, making one pixel one unit; e.g. 300 px at 192
			// dpi gives a 150-unit tile.
			if (dpiX <= 0)
				dpiX = 96;

			if (dpiY <= 0)
				dpiY = 96;
			
			tileWidth = bitmap.PixelWidth * 96 / dpiX;
			tileHeight = bitmap.PixelHeight * 96 / dpiY;
		}

		/// <summary>
		/// Disposes an owned image once; clearing ownsImage first makes repeated calls harmless.
		/// </summary>
		internal override void Reset()
		{
			if (ownsImage)
			{
				ownsImage = false;
				image.Dispose();
			}
		}

		internal override unsafe uint GetColor(PointF point)
		{
			GcBitmap bitmap = image;
			int width = bitmap.PixelWidth;
			int height = bitmap.PixelHeight;
			float tileW = tileWidth;
			float tileH = tileHeight;

			// Floor-based modulo wraps any point, including a negative one, into [0, tile).
			float x = point.X - (float)Math.Floor(point.X / tileW) * tileW;
			float y = point.Y - (float)Math.Floor(point.Y / tileH) * tileH;

			// Tile units are scaled to pixels, so x falls in [0, width].
			if (x > 0)
				x = Math.Min(x / tileW, 1) * width;
			else
				x = 0;

			if (y > 0)
				y = Math.Min(y / tileH, 1) * height;
			else
				y = 0;

			int x1 = (int)x;
			int y1 = (int)y;

			// wx is the weight of the left column of the pair around x, whose pixel centres sit at
			// i+0.5. x = 2.25 gives wx 0.25 for column 1 and 0.75 for column 2. x = 2.75 moves on
			// to columns 2 (0.75) and 3 (0.25).
			float wx = 0.5f - x + x1;
			float wy = 0.5f - y + y1;

			if (wx < 0)
			{
				wx++;
				x1++;
			}

			if (wy < 0)
			{
				wy++;
				y1++;
			}

			float w00 = wx * wy;

			float w10 = (1f - wx) * wy;
			float w01 = (1f - wy) * wx;
			float w11 = (1f - wx) * (1f - wy);
			
			// Neighbours past the edges are clamped to the first or last column and row.
			int x0 = Math.Max(x1 - 1, 0);
			int y0 = Math.Max(y1 - 1, 0);

			if (x1 == width)
				x1--;

			if (y1 == height)
				y1--;

			uint* pixels = bitmap.PixelPointer;
			float [] table = PixelOps.ByteToUnit;

			uint result;

			// Colors are weighted by each pixel's alpha times its bilinear weight, over the total
			// alpha, so transparent pixels add no color.
			if (!bitmap.Opaque)
			{
				// A channel
				float alpha;

				alpha = table [(int)(pixels [width * y0 + x0] >> 24)] * w00;
				alpha += table [(int)(pixels [width * y0 + x1] >> 24)] * w10;
				alpha += table [(int)(pixels [width * y1 + x0] >> 24)] * w01;
				alpha += table [(int)(pixels [width * y1 + x1] >> 24)] * w11;
				
				result = (uint)(alpha * 255 + 0.5f) << 24;
				// An alpha that rounds to 0 returns transparent at once, which also avoids
				// dividing by that alpha.
				if (result == 0)
					return 0xffffff;

				// R, G, B channels
				uint pixel = pixels [width * y0 + x0];
				float factor = table [(int)(pixel >> 24)] * w00 / alpha;
				float red = table [(int)pixel >> 16 & 0xff] * factor;
				float green = table [(int)pixel >> 8 & 0xff] * factor;
				float blue = table [(int)pixel & 0xff] * factor;
				
				pixel = pixels [width * y0 + x1];
				factor = table [(int)(pixel >> 24)] * w10 / alpha;
				red += table [(int)pixel >> 16 & 0xff] * factor;
				green += table [(int)pixel >> 8 & 0xff] * factor;
				blue += table [(int)pixel & 0xff] * factor;
				
				pixel = pixels [width * y1 + x0];
				factor = table [(int)(pixel >> 24)] * w01 / alpha;
				red += table [(int)pixel >> 16 & 0xff] * factor;
				green += table [(int)pixel >> 8 & 0xff] * factor;
				blue += table [(int)pixel & 0xff] * factor;
				
				pixel = pixels [width * y1 + x1];
				factor = table [(int)(pixel >> 24)] * w11 / alpha;
				red += table [(int)pixel >> 16 & 0xff] * factor;
				green += table [(int)pixel >> 8 & 0xff] * factor;
				blue += table [(int)pixel & 0xff] * factor;
				
				result |= (uint)(red * 255 + 0.5f) << 16;
				result |= (uint)(green * 255 + 0.5f) << 8;
				result |= (uint)(blue * 255 + 0.5f);
			}
			else
			{
				uint pixel = pixels [width * y0 + x0];
				float red = table [(int)pixel >> 16 & 0xff] * w00;
				float green = table [(int)pixel >> 8 & 0xff] * w00;
				float blue = table [(int)pixel & 0xff] * w00;
				
				pixel = pixels [width * y0 + x1];
				red += table [(int)pixel >> 16 & 0xff] * w10;
				green += table [(int)pixel >> 8 & 0xff] * w10;
				blue += table [(int)pixel & 0xff] * w10;
				
				pixel = pixels [width * y1 + x0];
				red += table [(int)pixel >> 16 & 0xff] * w01;
				green += table [(int)pixel >> 8 & 0xff] * w01;
				blue += table [(int)pixel & 0xff] * w01;
				
				pixel = pixels [width * y1 + x1];
				red += table [(int)pixel >> 16 & 0xff] * w11;
				green += table [(int)pixel >> 8 & 0xff] * w11;
				blue += table [(int)pixel & 0xff] * w11;
				
				result = 0xff000000;
				result |= (uint)(red * 255 + 0.5f) << 16;
				result |= (uint)(green * 255 + 0.5f) << 8;
				result |= (uint)(blue * 255 + 0.5f);
			}

			return result;
		}
	}

	/// <summary>
	/// Box-filters a bilevel bitmap down or up to a target size, returning each target pixel's
	/// fraction of set source pixels.
	/// </summary>
	internal class BilevelAreaSampler
	{
		private readonly BilevelBitmap bitmap;
		private readonly int targetWidth;
		private readonly int targetHeight;

		internal BilevelAreaSampler(BilevelBitmap bitmap, int targetWidth, int targetHeight)
		{
			this.bitmap = bitmap;
			this.targetWidth = targetWidth;
			this.targetHeight = targetHeight;
		}
		
		/// <summary>
		/// Target pixel (x, y) covers source span [left, right) × [top, bottom). Whole inner pixels
		/// count fully, and edge pixels count by their overlap, all normalised by the span's area.
		/// </summary>
		internal float GetCoverage(int x, int y)
		{
			BilevelBitmap source = bitmap;
			int sourceWidth = source.PixelWidth;
			int sourceHeight = source.PixelHeight;

			float left = (x + 0.0f) * sourceWidth / targetWidth;
			float right = (x + 1f) * sourceWidth / targetWidth;
			float top = (y + 0.0f) * sourceHeight / targetHeight;
			float bottom = (y + 1f) * sourceHeight / targetHeight;

			// When right equals the source width exactly, the last index is pulled inside, and
			// that column then gets full rightWeight 1.
			int lastX = (int)right;
			if (lastX == sourceWidth)
				lastX--;

			int lastY = (int)bottom;
			if (lastY == sourceHeight)
				lastY--;

			int firstX = (int)left;
			int firstY = (int)top;

			// The starting column and row are taken before firstX/firstY are advanced past the
			// partial edge pixels.
			int startX = firstX;
			int row = firstY;

			float leftWeight;
			float rightWeight;

			// Source 10 wide, target 4, x = 1: left 2.5, right 5.0, leftWeight 0.5, rightWeight 0.
			// Inner columns 3 and 4 give a width of 2.5 = right − left.
			if (firstX < lastX)
			{
				leftWeight = 1 + firstX - left;
				rightWeight = right - lastX;
				firstX++;
			}
			else
			{
				// A span inside one column gives that column the whole width as its weight.
				leftWeight = right - left;
				rightWeight = 0;
			}

			float topWeight;
			float bottomWeight;

			if (firstY < lastY)
			{
				topWeight = 1 + firstY - top;
				bottomWeight = bottom - lastY;
				firstY++;
			}
			else
			{
				topWeight = bottom - top;
				bottomWeight = 0;
			}

			int innerColumns = lastX - firstX;
			int innerRows = lastY - firstY;

			// 1 over the covered area, so the weights sum to 1 and the result is a mean.
			float scale = 1 / ((leftWeight + rightWeight + innerColumns) * (topWeight + bottomWeight + innerRows));
			float sum = 0;
			int column = startX;
			float rowWeight = topWeight * scale;

			// The first row is weighted by topWeight, and its edge columns also by their partial
			// widths.
			if (source [column, row])
				sum += leftWeight * rowWeight;

			column++;
			for (int i = 0; i < innerColumns; i++)
			{
				if (source [column, row])
					sum += rowWeight;

				column++;
			}

			// A zero right weight means the span ends exactly on a column boundary, so that column
			// is not read.
			if (rightWeight > 0)
			{
				if (source [column, row])
					sum += rightWeight * rowWeight;
			}

			row++;

			// Inner rows weigh fully in y.
			for (int j = 0; j < innerRows; j++)
			{
				column = startX;

				if (source [column, row])
					sum += leftWeight * scale;

				column++;
				for (int i = 0; i < innerColumns; i++)
				{
					if (source [column, row])
						sum += scale;

					column++;
				}

				if (rightWeight > 0)
				{
					if (source [column, row])
						sum += rightWeight * scale;
				}

				row++;
			}

			// The partial bottom row is visited only when the span reaches into it.
			if (bottomWeight > 0)
			{
				column = startX;
				rowWeight = bottomWeight * scale;

				if (source [column, row])
					sum += leftWeight * rowWeight;

				column++;
				for (int i = 0; i < innerColumns; i++)
				{
					if (source [column, row])
						sum += rowWeight;

					column++;
				}

				if (rightWeight > 0)
				{
					if (source [column, row])
						sum += rightWeight * rowWeight;
				}
			}
			return sum;
		}
	}

	/// <summary>
	/// Same box filter as BilevelAreaSampler, over byte pixels converted through ByteToUnit.
	/// </summary>
	internal class GrayscaleAreaSampler
	{
		private readonly GrayscaleBitmap bitmap;
		private readonly int targetWidth;
		private readonly int targetHeight;

		internal GrayscaleAreaSampler(GrayscaleBitmap bitmap, int targetWidth, int targetHeight)
		{
			this.bitmap = bitmap;
			this.targetWidth = targetWidth;
			this.targetHeight = targetHeight;
		}

		/// <summary>
		/// Walks the source window with a byte pointer, row by row, summing ByteToUnit values times
		/// their overlap weights and scale.
		/// </summary>
		internal unsafe float SampleGray(int x, int y)
		{
			GrayscaleBitmap source = bitmap;
			int sourceWidth = source.PixelWidth;
			int sourceHeight = source.PixelHeight;
			
			float left = (x + 0.0f) * sourceWidth / targetWidth;
			float right = (x + 1f) * sourceWidth / targetWidth;
			float top = (y + 0.0f) * sourceHeight / targetHeight;
			float bottom = (y + 1f) * sourceHeight / targetHeight;
			
			int lastX = (int)right;
			if (lastX == sourceWidth)
				lastX--;
			
			int lastY = (int)bottom;
			if (lastY == sourceHeight)
				lastY--;
			
			int firstX = (int)left;
			int firstY = (int)top;
			
			// The pointer is set before firstX/firstY are advanced, so it addresses the first
			// partial pixel.
			byte* rowStart = source.PixelPointer + (sourceWidth * firstY + firstX);
			
			float leftWeight, rightWeight;
			
			if (firstX < lastX)
			{
				leftWeight = 1 + firstX - left;
				rightWeight = right - lastX;
				firstX++;
			}
			else
			{
				leftWeight = right - left;
				rightWeight = 0;
			}
			
			float topWeight, bottomWeight;
			
			if (firstY < lastY)
			{
				topWeight = 1 + firstY - top;
				bottomWeight = bottom - lastY;
				firstY++;
			}
			else
			{
				topWeight = bottom - top;
				bottomWeight = 0;
			}
			
			int innerColumns = lastX - firstX;
			int innerRows = lastY - firstY;

			float scale = 1 / ((leftWeight + rightWeight + innerColumns) * (topWeight + bottomWeight + innerRows));
			float [] table = PixelOps.ByteToUnit;
			float rowWeight = topWeight * scale;
			float sum = table [(int)(*rowStart)] * rowWeight * leftWeight;
			byte* p = rowStart + 1;
			
			for (int i = 0; i < innerColumns; i++)
			{
				sum += table [(int)(*p)] * rowWeight;
				p++;
			}
			
			if (rightWeight > 0)
				sum += table [(int)(*p)] * rowWeight * rightWeight;
			
			// Moves to the same start column in the next row.
			rowStart += sourceWidth;

			for (int j = 0; j < innerRows; j++)
			{
				sum += table [(int)(*rowStart)] * scale * leftWeight;
				p = rowStart + 1;
				
				for (int i = 0; i < innerColumns; i++)
				{
					sum += table [(int)(*p)] * scale;
					p++;
				}
				
				if (rightWeight > 0)
					sum += table [(int)(*p)] * scale * rightWeight;
				
				rowStart += sourceWidth;
			}
			
			if (bottomWeight > 0)
			{
				rowWeight = bottomWeight * scale;
				sum += table [(int)(*rowStart)] * rowWeight * leftWeight;
				p = rowStart + 1;
				
				for (int i = 0; i < innerColumns; i++)
				{
					sum += table [(int)(*p)] * rowWeight;
					p++;
				}
				
				if (rightWeight > 0)
					sum += table [(int)(*p)] * rowWeight * rightWeight;
			}

			return sum;
		}
	}
}
