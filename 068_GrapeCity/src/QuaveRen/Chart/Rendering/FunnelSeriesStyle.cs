/*
 * Funnel series settings: whether labels are shown and where, top and bottom widths, base shape,
 * form, gap, padding, a separator line and a rotation. Only Rotation is normalized. The widths,
 * gap and padding accept any value, with defaults of 0, 0, 5 and 5. Labels are shown on the right
 * by default, and the separator line starts as null.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal sealed class FunnelSeriesStyle : BorderStyle2 {
		private bool showLabels = true;
		public bool ShowLabels {
			get {
				return showLabels;
			}
			set {
				showLabels = value;
			}
		}

		private float topWidth = 0f;
		public float TopWidth {
			get {
				return topWidth;
			}
			set {
				topWidth = value;
			}
		}

		private float bottomWidth = 0;
		public float BottomWidth {
			get {
				return bottomWidth;
			}
			set {
				bottomWidth = value;
			}
		}

		private BaseStyle baseKind = BaseStyle.SquareBase;
		public BaseStyle BaseKind {
			get {
				return baseKind;
			}
			set {
				baseKind = value;
			}
		}

		private LabelsPlacement labelPlacement = LabelsPlacement.Right;
		public LabelsPlacement LabelPlacement {
			get {
				return labelPlacement;
			}
			set {
				labelPlacement = value;
			}
		}

		private FunnelStyle form = FunnelStyle.YIsHeight;
		public FunnelStyle Form {
			get {
				return form;
			}
			set {
				form = value;
			}
		}

		private float gap = 5;
		public float Gap {
			get {
				return gap;
			}
			set {
				gap = value;
			}
		}

		private float padding = 5;
		public float Padding {
			get {
				return padding;
			}
			set {
				padding = value;
			}
		}

		private Line separatorLine;
		public Line SeparatorLine {
			get {
				return separatorLine;
			}
			set {
				separatorLine = value;
			}
		}

		private float rotation;
		public float Rotation {
			get {
				return rotation;
			}
			set {
				// IEEERemainder brings the rotation into the range −π to π. For example, 4 radians
				// becomes 4 − 2π, about −2.28, and 2π + 1 becomes 1.
				rotation = (float)System.Math.IEEERemainder(value, 2 * System.Math.PI);
			}
		}
	}
}
