/*
 * Shadow settings added to the border style: a separate shadow fill, plus a width and a blur that
 * are kept at zero or more and start at 1 and 10.
 */
using System;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal class ShadowStyle : BorderStyle2 {
		private BackdropElement shadowFill;
		public BackdropElement ShadowFill {
			get {
				return shadowFill;
			}
			set {
				shadowFill = value;
			}
		}

		private float width = 1;
		public float Width {
			get {
				return width;
			}
			set {
				width = Math.Max(0, value);
			}
		}

		private float blur = 10;
		public float Blur {
			get {
				return blur;
			}
			set {
				blur = Math.Max(0, value);
			}
		}
	}
}
