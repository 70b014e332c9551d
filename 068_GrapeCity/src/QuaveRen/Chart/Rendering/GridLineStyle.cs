/*
 * Grid line settings: an interval defaulting to 1, a division count defaulting to 3, and major and
 * minor lines. Neither number is checked, so zero or negative values are stored as given.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal sealed class GridLineStyle : ElementStyle {
		private float interval = 1f;
		public float Interval {
			get {
				return interval;
			}
			set {
				interval = value;
			}
		}

		private int divisions = 3;
		public int Divisions {
			get {
				return divisions;
			}
			set {
				divisions = value;
			}
		}

		private Line majorLine;
		public Line MajorLine {
			get { return majorLine; }
			set { majorLine = value; }
		}

		private Line minorLine;
		public Line MinorLine {
			get { return minorLine; }
			set { minorLine = value; }
		}
	}
}
