/*
 * Holds the axis scale type as a nullable value. Null, the constructor default, means no type has
 * been chosen.
 */
namespace DataVisualization.options {
	public class _ValueScaleOption : ___Option , IValueScaleOption{
		private ValueScaleType? ___type ;

		public _ValueScaleOption () {
			this.type = null;
		}

		public ValueScaleType? type { //指定坐标轴的缩放类型，默认为线性的 \Linear 为线性刻度 \Log 为自然对数刻度
			get {
				return ___type;
			}
			set {
				var old = this.___type;
				if (old != value) {
					this.___type = value;
				}
			}
		}
	}
}
