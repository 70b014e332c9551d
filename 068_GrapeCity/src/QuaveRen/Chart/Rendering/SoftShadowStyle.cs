/*
 * Adds a softness to the shadow settings, defaulting to 0.5 and stored unchecked.
 */
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal sealed class SoftShadowStyle : ShadowStyle {
		private float softness = 0.5f;
		public float Softness {
			get {
				return softness;
			}
			set {
				softness = value;
			}
		}
	}
}
