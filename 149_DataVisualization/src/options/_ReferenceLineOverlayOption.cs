/*
 * Describes a reference-line overlay: aggregate, value, axis, detail level, start and end, point
 * path, label, position and style. Most setters ignore null, so once a string or object member
 * holds a value, its property cannot reset it to null. A second constructor builds an instance
 * from any IOverlayOption.
 */
using DataVisualization.core;

namespace DataVisualization.options {
	class _ReferenceLineOverlayOption : ___Option, IReferenceLineOverlayOption, IOverlayOption {
		private ReferenceLineAggregate ___aggregate;
		private string ___type;
		private OverlayPosition ___position;
		private string ___label;
		private object ___value;
		private DetailLevel ___detailLevel;
		private string ___axis;
		private object ___start;
		private object ___end;
		private string ___pointPath;
		private _StyleOption ___style;

		public _ReferenceLineOverlayOption () {
			this.position = OverlayPosition.Front;
			this.type = string.Empty;
			this.label = string.Empty;
			this.aggregate = ReferenceLineAggregate.Sum;
			this.pointPath = string.Empty;
			this.start = null;
			this.end = null;
			this.axis = string.Empty;
			this.detailLevel = DetailLevel.Group;
			this.value = null;
			this.style = new _StyleOption ();
		}

		/// <summary>
		/// Runs the default constructor first, then copies only label, position, style and type, so
		/// the other members keep their defaults. Because those setters skip null, a null label,
		/// type or style in the source leaves the default in place. The style object is shared with
		/// the source rather than copied, so later edits to it affect both.
		/// </summary>
		internal _ReferenceLineOverlayOption ( IOverlayOption option ) : this() {
			this.label = option.label;
			this.position = option.position;
			this.style = option.style;
			this.type = option.type;
		}

		public ReferenceLineAggregate aggregate { //参考线
			get {
				return ___aggregate;
			}

			set {
				if (value != ___aggregate) {
					this.___aggregate = value;
				}
			}
		}

		public string type {//叠加层类型
			get {
				return ___type;
			}
			set {
				if (value != null && value != ___type) {
					this.___type = value;
				}
			}
		}
		public OverlayPosition position {//叠加层在图表中的显示位置
			get {
				return ___position;
			}
			set {
				if (value != ___position) {
					this.___position = value;
				}
			}
		}
		public string label {//叠加层的标签
			get {
				return ___label;
			}
			set {
				if (value != null && value != ___label) {
					this.___label = value;
				}
			}
		}
		public object value {//参考线的数值
			get {
				return ___value;
			}
			set {
				// For object members the != test compares references, so a boxed number equal to
				// the current one, such as a second 5, is still stored. A null value is never
				// stored.
				if (value != null && value != this.___value) {
					this.___value = value;
				}
			}
		}
		public DetailLevel detailLevel {//叠加层的明细元素
			get {
				return ___detailLevel;
			}
			set {
				if (value != ___detailLevel) {
					this.___detailLevel = value;
				}
			}
		}
		public string axis {//叠加层基础的坐标轴
			get {
				return ___axis;
			}
			set {
				if (value != null && ___axis != value) {
					this.___axis = value;
				}
			}
		}
		public object start {//图表顶部位置，用于Line,Band,Point类型的叠加层
			get {
				return ___start;
			}
			set {
				if (value != null && ___start != value) {
					this.___start = value;
				}
			}
		}
		public object end {//图表底部位置，用于Line,Band,Point类型的叠加层
			get {
				return ___end;
			}
			set {
				if (value != null && value != ___end) {
					this.___end = value;
				}
			}
		}
		public string pointPath {//Point类型的路径，支持PolyLine, Text, Symbol
			get {
				return ___pointPath;
			}
			set {
				if (value != null && ___pointPath != value) {
					this.___pointPath = value;
				}
			}
		}
		public _StyleOption style {
			get {
				return ___style;
			}
			set {
				if (value != null && this.___style != value) {
					this.___style = value;
				}
			}
		}
	}
}
