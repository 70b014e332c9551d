/*
 * Plot area settings: a layer count defaulting to 3, a border line, and a main and an alternate
 * backdrop. The count is not checked, and the line and backdrops start as null.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal sealed class PlotAreaStyle : ElementStyle {
		private int layers = 3;
		public int Layers {
			get {
				return layers;
			}
			set {
				layers = value;
			}
		}

		private Line border;
		public Line Border {
			get { return border; }
			set { border = value; }
		}

		private Backdrop backdrop;
		public Backdrop Backdrop {
			get { return backdrop; }
			set { backdrop = value; }
		}

		private Backdrop alternateBackdrop;
		public Backdrop AlternateBackdrop {
			get { return alternateBackdrop; }
			set { alternateBackdrop = value; }
		}
	}
}
