/*
 * Marker settings added to the border style: a shape that defaults to square, and a size clamped
 * to 0–1 that starts at 0.25. It also holds X and Y values, with X starting as NaN and Y at 0.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal sealed class MarkerStyle2 : BorderStyle2 {
		private LegendMarker.MarkerType shape = LegendMarker.MarkerType.Square;
		public LegendMarker.MarkerType Shape {
			get {
				return shape;
			}
			set {
				shape = value;
			}
		}

		private float size = 0.25f;
		public float Size {
			get {
				return size;
			}
			set {
				size = value < 0 ? 0 : value > 1 ? 1 : value;
			}
		}

		private double xValue = double.NaN;
		public double XValue {
			get {
				return xValue;
			}
			set {
				xValue = value;
			}
		}

		private double yValue;
		public double YValue {
			get {
				return yValue;
			}
			set {
				yValue = value;
			}
		}

		public MarkerStyle2() {}
		/// <summary>
		/// Copies the line and fill from source, which may be null, and then sets the shape.
		/// </summary>
		public MarkerStyle2(BorderStyle2 source, LegendMarker.MarkerType shape) : base(source) {
			Shape = shape;
		}
	}
}
