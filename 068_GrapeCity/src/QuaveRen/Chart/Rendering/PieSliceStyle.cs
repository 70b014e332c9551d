/*
 * Pie slice settings added to the border style. Opacity and Alpha are clamped to 0–1, StartAngle
 * is wrapped into −π to π, and Explosion is capped at 2. Slices are outlined by default.
 */
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal sealed class PieSliceStyle : BorderStyle2 {
		private float opacity;
		public float Opacity {
			get {
				return opacity;
			}
			set {
				opacity = value < 0 ? 0 : value > 1 ? 1 : value;
			}
		}

		private bool outlined = true;
		public bool Outlined {
			get {
				return outlined;
			}
			set {
				outlined = value;
			}
		}

		private float startAngle;
		public float StartAngle {
			get {
				return startAngle;
			}
			set {
				startAngle = (float)System.Math.IEEERemainder(value, 2 * System.Math.PI);
			}
		}

		private float alpha;
		public float Alpha {
			get {
				return alpha;
			}
			set {
				alpha = System.Math.Max(0, System.Math.Min(1, value));
			}
		}

		private float explosion = 1;
		public float Explosion {
			get {
				return explosion;
			}
			set {
				// Values above 2 become 2, and values of zero or less fall back to 1. So 3 gives
				// 2, 0.5 stays 0.5, and −1 gives 1.
				explosion = value = value > 2 ? 2 : value;
				if (explosion <= 0) {
					explosion = 1;
				}
			}
		}

		private bool exploded;
		public bool Exploded {
			get {
				return exploded;
			}
			set {
				exploded = value;
			}
		}
	}
}
