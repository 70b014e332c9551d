/*
 * Error bar settings: a line for each end, backdrops for the fill and the cap, and a length. No
 * setter checks its input, so Length can be zero or negative and any of the four parts can be
 * null.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal class ErrorBarStyle : ElementStyle {
		private Line startLine;
		public Line StartLine {
			get {
				return startLine;
			}
			set {
				startLine = value;
			}
		}

		private BackdropElement fill;
		public BackdropElement Fill {
			get {
				return fill;
			}
			set {
				fill = value;
			}
		}

		private BackdropElement cap;
		public BackdropElement Cap {
			get {
				return cap;
			}
			set {
				cap = value;
			}
		}

		private Line endLine;
		public Line EndLine {
			get {
				return endLine;
			}
			set {
				endLine = value;
			}
		}

		private float length;
		public float Length {
			get {
				return length;
			}
			set {
				length = value;
			}
		}
	}
}
