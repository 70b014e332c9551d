/*
 * Describes text appearance: colour, font size, family, weight and style, plus an optional
 * decoration. Unset values are marked by an empty colour, a NaN size, a null family, a MultiType
 * wrapping null for weight and a null decoration.
 */
namespace DataVisualization.options {
	public class _TextStyleOption : ___Option, ITextStyleOption {
		private string ___color;
		private double ___fontSize;
		private string ___fontFamily;
		/// <summary>
		/// The constructor replaces this initial Normal weight. Its MultiType(null) is a different
		/// non-null object, so the setter stores it and fontWeight starts out wrapping null.
		/// </summary>
		private MultiType ___fontWeight = new MultiType( FontWeight.Normal );
		private FontStyle ___fontStyle;
		private _TextDecorationOption ___textDecoration;

		public _TextStyleOption () {
			this.color = string.Empty;
			this.fontSize = double.NaN;
			this.fontFamily = null;
			this.fontWeight = new MultiType(null);
			this.fontStyle = FontStyle.Normal;
			this.textDecoration = null;
		}



		public string color {//文本颜色 CSS颜色
			get {
				return ___color;
			}
			set {
				if (___color != value) {
					this.___color = value;
				}
			}
		}
		public double fontSize {//文本字体大小
			get {
				return ___fontSize;
			}
			set {
				if (___fontSize != value) {
					this.___fontSize = value;
				}
			}
		}
		public string fontFamily {//文本字体类型
			get {
				return ___fontFamily;
			}
			set {
				if (___fontFamily != value) {
					this.___fontFamily = value;
				}
			}
		}


		[Newtonsoft.Json.JsonConverter( typeof( MultiTypeAdaptiveConverter ) )]
		public MultiType fontWeight {//文本字体权重 枚举EchartsFontWeightEnumNumStr 枚举FontWeight或者number
			get {
				return ___fontWeight;
			}
			set {
				// A null assignment is ignored, so fontWeight itself never becomes null.
				if (value != null && ___fontWeight != value) {
					this.___fontWeight = value;
				}
			}
		}

		public FontStyle fontStyle {//文本字体风格 枚举EchartsFontStyleEnumStr	枚举FontStyle
			get {
				return ___fontStyle;
			}
			set {
				if (___fontStyle != value) {
					this.___fontStyle = value;
				}
			}
		}

		public _TextDecorationOption textDecoration {//文本装饰
			get {
				return ___textDecoration;
			}
			set {
				// Null is stored too, which is how the constructor leaves textDecoration unset.
				if (value == null || ___textDecoration != value) {
					this.___textDecoration = value;
				}
			}
		}
	}
}
