/*
 * Adds a bubble scale to the border style, defaulting to 0.5 and stored unchecked.
 */
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal sealed class ShapeStyle2 : BorderStyle2 {
		private float bubbleScale = 0.5f;
		public float BubbleScale {
			get {
				return bubbleScale;
			}
			set {
				bubbleScale = value;
			}
		}
	}
}
