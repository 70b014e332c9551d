/*
 * Describes the labels drawn on plot data: which value scope and template to show, where to place
 * the text and by how much to offset it, how to treat overlapping labels, and the connecting line
 * with its placement and styles. The constructor gives every member a default, so nothing starts
 * null.
 */
namespace DataVisualization.options {
	public class _PlotConfigTextOption : ___Option , IPlotConfigTextOption{
		private string ___scope;
		private string ___template;
		private TextPosition ___position ;
		private double ___offset;
		private OverlappingLabels ___overlappingLabels ;
		private _LineStyleOption ___connectingLine;
		private LinePosition ___linePosition;
		private _StyleOption ___style;
		private _TextStyleOption ___textStyle;

		public _PlotConfigTextOption () {
			this.scope = string.Empty;
			this.template = string.Empty;
			this.position = TextPosition.Auto;
			// Offset starts at 0 rather than NaN. Unlike _PlotConfigOption.offset, its setter does
			// not clamp, so any double, NaN included, is stored.
			this.offset =0;
			this.overlappingLabels = OverlappingLabels.Auto;
			this.connectingLine = new _LineStyleOption ();
			this.linePosition = LinePosition.Auto;
			this.style = new _StyleOption ();
			this.textStyle = new _TextStyleOption ();
		}

		public string scope { //数值
			get {
				return ___scope;
			}
			set {
				// The string setters compare by value and store anything different, so null is
				// accepted and replaces the empty default.
				if (___scope != value) {
					this.___scope = value;
				}
			}
		}
		public string template {//标注的标签文本
			get {
				return ___template;
			}
			set {
				if (___template != value) {
					this.___template = value;
				}
			}
		}
		public TextPosition position {//标注相对于坐标轴位置方式
			get {
				return ___position;
			}
			set {
				if (this.___position != value) {
					this.___position = value;
				}
			}
		}
		public double offset { //偏离的值
			get {
				return ___offset;
			}
			set {
				if (double.IsNaN(___offset) || ___offset != value) {
					this.___offset = value;
				}
			}
		}
		public OverlappingLabels overlappingLabels {//重叠选项

			get {
				return this.___overlappingLabels;
			}
			set {
				if (___overlappingLabels != value) {
					this.___overlappingLabels = value;
				}
			}
		}
		public _LineStyleOption connectingLine {//线条选项
			get {
				return ___connectingLine;
			}
			set {
				// The reference setters here also store any value, null included, so only the
				// constructor defaults guarantee non-null members.
				if (this.___connectingLine == null || this.___connectingLine != value) {
					this.___connectingLine = value;
				}
			}
		}
		public LinePosition linePosition {//如何引导
			get {
				return ___linePosition;
			}
			set {
				if (___linePosition != value) {
					this.___linePosition = value;
				}
			}
		}
		public _StyleOption style {//线条的样式
			get {
				return ___style;
			}
			set {
				if (this.___style == null || this.___style != value) {
					this.___style = value;
				}
			}
		}
		public _TextStyleOption textStyle {//标注的文本样式
			get {
				return ___textStyle;
			}
			set {
				if (this.___textStyle == null || this.___textStyle != value) {
					this.___textStyle = value;
				}
			}
		}

	}

}
