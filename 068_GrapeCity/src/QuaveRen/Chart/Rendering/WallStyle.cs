/*
 * Wall settings: a thickness defaulting to 1, a base line, and backdrops for the wall and the
 * floor. Thickness is not checked, so zero or negative values are stored as given, and the line
 * and backdrops start as null.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal sealed class WallStyle : ElementStyle {
		private float thickness = 1f;
		public float Thickness {
			get {
				return thickness;
			}
			set {
				thickness = value;
			}
		}

		private Line baseLine;
		public Line BaseLine {
			get { return baseLine; }
			set { baseLine = value; }
		}

        private Backdrop wallBackdrop;
        public Backdrop WallBackdrop
        {
            get { return wallBackdrop; }
            set { wallBackdrop = value; }
        }

        private Backdrop floorBackdrop;
        public Backdrop FloorBackdrop
        {
            get { return floorBackdrop; }
            set { floorBackdrop = value; }
        }
    }
}
