/*
 * Bar series settings that clamp themselves when assigned: Overlap stays in 0–100, GapWidth in
 * 3–20 and MaxWidth in 0–1000. Angle is held so that Angle times GapWidth stays within ±180.
 * Choosing the Pyramid style resets Overlap to 0, and every change to GapWidth limits the current
 * angle again.
 */
using System;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal sealed class BarSeriesStyle : BorderStyle2 {
		private BarStyle style;
		public BarStyle Style {
			get {
				return style;
			}
			set {
				style = value;
				// A later assignment to Overlap can still change the value set to zero here.
				if (style == BarStyle.Pyramid)
					Overlap = 0;
			}
		}

		private int gapWidth = 3;
		public int GapWidth {
			get {
				return gapWidth;
			}
			set {
				if (value > 20)
					value = 20;
				else if (value < 3) {
					value = 3;
				}

				gapWidth = value;
				// A wider gap can shrink the stored angle. A narrower gap later does not bring the
				// old angle back.
				angle = LimitAngle(angle, value);
			}
		}

		private int overlap = 100;
		public int Overlap {
			get {
				return overlap;
			}
			set {
				if (value > 100) {
					value = 100;
				} else if (value < 0) {
					value = 0;
				}

				overlap = value;
			}
		}

		private float angle = 0;
		public float Angle {
			get {
				return angle;
			}
			set {
				angle = LimitAngle(value, gapWidth);
			}
		}

		private float maxWidth = 100;
		public float MaxWidth {
			get {
				return maxWidth;
			}
			set {
				maxWidth = Math.Min(Math.Max(0, value), 1000);
			}
		}

		private static float LimitAngle(float angle, int gapWidth) {
			if (gapWidth < 3)
				gapWidth = 3;

			// With GapWidth 5 and angle 50 the product is 250, which is over 180, so the angle
			// becomes 180 / 5 = 36.
			if (angle * gapWidth > 180)
				angle = 180f / gapWidth;
			else if (angle * gapWidth < -180)
				angle = -180f / gapWidth;

			return angle;
		}
	}
}
