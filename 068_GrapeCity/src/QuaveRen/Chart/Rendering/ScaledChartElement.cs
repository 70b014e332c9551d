/*
 * A chart element with a fixed padding on both left and top, 1 by default, in place of the data
 * source's stacked sizes. Its MeasuredSize is always empty, whatever Draw computes.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal class ScaledChartElement : ChartElement {
		private float leftPadding;
		private float topPadding;

		public ScaledChartElement() : this(1) {}
		public ScaledChartElement(float padding) {
			topPadding = leftPadding = padding;
		}

		public override float LeftPadding {
			get { return leftPadding; }
		}

		public override float TopPadding {
			get { return topPadding; }
		}

		public override SizeF MeasuredSize {
			get { return Size.Empty; }
		}
	}
}
