/*
 * Holds box and SVG styling: a border line style, a background, a stroke colour, width and dash
 * pattern, and a fill. Background and fill are MultiType, so one property can carry more than one
 * kind of value.
 */
namespace DataVisualization.options {
	public class _StyleOption : ___Option, IStyleOption {
		private _LineStyleOption ___borderStyle;
		private MultiType ___backgroundColor;
		private string ___stroke;
		private double ___strokeWidth;
		private string ___strokeDasharray;
		private MultiType ___fill;

		public _StyleOption () {
			this.borderStyle = new _LineStyleOption ();
			this.backgroundColor = new MultiType (string.Empty);
			this.stroke = string.Empty;
			// NaN marks the stroke width as unset. Empty strings do the same for stroke and the
			// dash array, and fill wraps null rather than being null itself.
			this.strokeWidth = double.NaN;
			this.strokeDasharray = string.Empty;
			this.fill = new MultiType ( null );
		}

		public _LineStyleOption borderStyle {//边线样式
			get {
				return ___borderStyle;
			}
			set {
				if (this.___borderStyle == null || this.___borderStyle != value) {
					this.___borderStyle = value;
				}
			}
		}

		/// <summary>
		/// Newtonsoft.Json uses MultiTypeAdaptiveConverter for this property and for fill, instead
		/// of its default serialisation.
		/// </summary>
		[Newtonsoft.Json.JsonConverter( typeof( MultiTypeAdaptiveConverter ) )]
		public MultiType backgroundColor {//背景颜色 支持CSS颜色.用来描述背景 支持String和BackgroundGradientStyle者MultiType
			get {
				return ___backgroundColor;
			}
			set {
				if (this.___backgroundColor == null || this.___backgroundColor != value) {
					this.___backgroundColor = value;
				}
			}
		}
		public string stroke {//SVG图形内容的边线样式，它的取值是CSS颜色，将覆盖BorderStyle.Color
			get {
				return ___stroke;
			}
			set {
				if (___stroke != value) {
					this.___stroke = value;
				}
			}
		}
		public double strokeWidth {//SVG图形内容的边线宽度
			get {
				return ___strokeWidth;
			}
			set {
				// NaN never equals itself, so assigning NaN always takes the store path. The
				// result is the same as a plain assignment.
				if (___strokeWidth != value) {
					this.___strokeWidth = value;
				}
			}
		}
		public string strokeDasharray {//SVG图形内容的边线虚线样式，将覆盖BorderStyle.Pattern
			get {
				return ___strokeDasharray;
			}
			set {
				if (___strokeDasharray != value) {
					this.___strokeDasharray = value;
				}
			}
		}

		[Newtonsoft.Json.JsonConverter( typeof( MultiTypeAdaptiveConverter ) )]
		public MultiType fill {//SVG图形内容的颜色
			get {
				return ___fill;
			}
			set {
				if (___fill != value || this.___fill == null) {
					this.___fill = value;
				}
			}
		}
	}
}
