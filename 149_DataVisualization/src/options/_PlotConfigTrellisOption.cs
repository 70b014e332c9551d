/*
 * Groups the three styles used for trellis output: a line style and two separate text styles, one
 * for the normal label state and one for hover.
 */
namespace DataVisualization.options {
	public class _PlotConfigTrellisOption : ___Option, IPlotConfigTrellisOption {
		private _LineStyleOption ___style;
		private _TextStyleOption ___textStyle;
		private _TextStyleOption ___hoverStyle;

		public _PlotConfigTrellisOption () {
			this.style = new _LineStyleOption ();
			this.textStyle = new _TextStyleOption ();
			// hoverStyle gets its own _TextStyleOption, so changing it never alters textStyle. All
			// three setters accept any value, null included.
			this.hoverStyle = new _TextStyleOption ();
		}

		public _LineStyleOption style {//Trellis Line的样式
			get {
				return ___style;
			}
			set {
				if (this.___style == null || this.___style != value) {
					this.___style = value;
				}
			}
		}
		public _TextStyleOption textStyle {//Trellis label的样式
			get {
				return ___textStyle;
			}
			set {
				if (this.___textStyle == null || this.___textStyle != value) {
					this.___textStyle = value;
				}
			}
		}
		public _TextStyleOption hoverStyle {//Trellis label的hover状态样式
			get {
				return ___hoverStyle;
			}
			set {
				if (this.___hoverStyle == null || this.___hoverStyle != value) {
					this.___hoverStyle = value;
				}
			}
		}
	}
}
