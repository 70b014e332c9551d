/*
 * Holds the tooltip settings for a plot: the value scope, a template, and the body and text
 * styles, each of which can be set to any value.
 */
namespace DataVisualization.options {
	public class _PlotConfigTooltipOption : ___Option , IPlotConfigTooltipOption{
		private string ___scope;
		private string ___template;
		private _StyleOption ___style;
		private _TextStyleOption ___textStyle;

		public _PlotConfigTooltipOption () {
			this.scope = string.Empty;
			// Only the template starts as null rather than an empty string, so code that reads it
			// must handle null, while scope is empty by default.
			this.template = null; 
			this.style = new _StyleOption ();
			this.textStyle = new _TextStyleOption ();
		}

		public string scope { //提示文本的数值
			get {
				return ___scope;
			}
			set {
				if (___scope != value) {
					this.___scope = value;
				}
			}
		}
		public string template {
			get {
				return ___template;
			}
			set {
				if (___template != value) {
					this.___template = value;
				}
			}
		}
		public _StyleOption style {//提示主体的样式
			get {
				return ___style;
			}
			set {
				if (this.___style == null || this.___style != value) {
					this.___style = value;
				}
			}
		}
		public _TextStyleOption textStyle {//提示文本的样式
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
