/*
 * Leader line settings made of lead, trail and middle lines plus a spacing. Each setter stores its
 * value unchecked, and the lines start as null.
 */
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal class LeaderLineStyle : ElementStyle {
		private Line leadLine;
		public Line LeadLine {
			get {
				return leadLine;
			}
			set {
				leadLine = value;
			}
		}

		private Line trailLine;
		public Line TrailLine {
			get {
				return trailLine;
			}
			set {
				trailLine = value;
			}
		}

		private Line midLine;
		public Line MidLine {
			get {
				return midLine;
			}
			set {
				midLine = value;
			}
		}

		private float spacing;
		public float Spacing {
			get {
				return spacing;
			}
			set {
				spacing = value;
			}
		}
	}
}
