/*
 * Collects the per-plot rendering settings: layout flags such as radial and swapAxes, null
 * handling, offset and pie angles, rules, the data point, hover and text styles, tooltip, trellis,
 * animations, overlays and map settings. The constructor assigns every property through its
 * setter, so the offset and sweep clamps already apply to the defaults. Most setters store
 * whatever they receive. Offset and sweep normalise the value, and overlays and map refuse null.
 */
using System.Collections.Generic;

namespace DataVisualization.options {
	public class _PlotConfigOption : ___Option, IPlotConfigOption {
		private bool ___radial;
		private bool ___symbols;
		private bool ___swapAxes;
		private ClippingMode ___clippingMode;
		/// <summary>
		/// The initializer and the constructor both give Connected, so this default holds even
		/// before the constructor body runs.
		/// </summary>
		private ShowNulls ___showNulls = ShowNulls.Connected;
		private LineAspect ___lineAspect;
		private double ___offset;
		private double ___innerRadius;
		private double ___sweep;
		private double ___startAngle;
		private List<_RuleOption> ___rules;
		private bool ___barLines;
		private _DataPointStyleOption ___style;
		private _TextStyleOption ___textStyle;
		private _DataPointStyleOption ___hoverStyle;
		private _PlotConfigTextOption ___text;
		private _PlotConfigTooltipOption ___tooltip;
		private _PlotConfigTrellisOption ___trellis;
		private MultiType ___loadAnimation;
		private MultiType ___updateAnimation;
		private MultiType ___hoverAnimation;
		private List<_OverlayOption> ___overlays;
		private Map.options._MapConfigOption _map;


		public _PlotConfigOption () {
			this.radial = false;
			this.symbols = false;
			this.swapAxes = false;
			this.clippingMode = ClippingMode.None;
			this.showNulls = ShowNulls.Connected;
			this.lineAspect = LineAspect.Default;
			// NaN goes through the offset setter, which turns it into 0, so offset reads 0 after
			// construction. In the same way, sweep below ends at 360.
			this.offset = double.NaN;
			this.innerRadius = 0.0;
			this.sweep = double.NaN;
			this.startAngle = 0.0;
			this.rules = new List<_RuleOption> ();
			this.barLines = false;
			this.style = new _DataPointStyleOption ();
			this.textStyle = new _TextStyleOption ();
			this.hoverStyle = new _DataPointStyleOption ();
			this.text = new _PlotConfigTextOption ();
			this.tooltip = new _PlotConfigTooltipOption ();
			this.trellis = new _PlotConfigTrellisOption ();
			// Each animation defaults to its own MultiType wrapping false.
			this.loadAnimation = new MultiType (false); 
			this.hoverAnimation = new MultiType (false); 
			this.updateAnimation = new MultiType (false);
			this.overlays = new List<_OverlayOption> ();
			this.map = new Map.options._MapConfigOption ();

		}
		public bool radial { //当前图表为径向类型的图表，例如雷达图或者饼图。
			get {
				return ___radial;
			}
			set {
				if (this.___radial != value) {
					this.___radial = value;
				}
			}
		}
		public bool symbols { //渲染两点间的线条
			get {
				return ___symbols;
			}
			set {
				if (this.___symbols != value) {
					this.___symbols = value;
				}
			}
		}
		public bool swapAxes { //为true时X轴为值轴
			get {
				return ___swapAxes;
			}
			set {
				if (this.___swapAxes != value) {
					this.___swapAxes = value;
				}
			}
		}
		public ClippingMode clippingMode {//Clipping行为
			get {
				return ___clippingMode;
			}
			set {
				if (this.___clippingMode != value) {
					this.___clippingMode = value;
				}
			}
		}
		public ShowNulls showNulls {//空值显示的行为
			get {
				return ___showNulls;
			}
			set {
				if (this.___showNulls != value) {
					this.___showNulls = value;
				}
			}
		}
		public LineAspect lineAspect {//当LineData时，Y值是通过前一个点（horizontal）或者后一个点（vertical）来绘制。
			get {
				return ___lineAspect;
			}
			set {
				if (this.___lineAspect != value) {
					this.___lineAspect = value;
				}
			}
		}
		public double offset {//一定是-1到1之间，优先级SymbolOffset大于Offset
			get {
				return ___offset;
			}
			set {
				// The guard skips only an equal, non-NaN value. After storing, the value is forced
				// into [-1, 1] and NaN becomes 0, so the field is never NaN once set. For example,
				// 1.7 stores 1, -3 stores -1 and 0.4 stays 0.4.
				if (double.IsNaN(___offset) || ___offset != value) {
					this.___offset = value;
					if (double.IsNaN (___offset)) {
						___offset = 0;
					} else if (___offset > 1) {
						___offset = 1;
					} else if (___offset < -1) {
						___offset = -1;
					}
				}
			}
		}
		public double innerRadius { //内半径
			get {
				return ___innerRadius;
			}
			set {
				// There is no clamping here: negative or NaN radii are stored as given.
				if (double.IsNaN(___innerRadius) || ___innerRadius != value) {
					this.___innerRadius = value;
				}
			}
		}
		public double sweep { // 顺时针旋转的角度，0-360， 用于Pie图表,优先级SymbolSweep大于Sweep
			get {
				return ___sweep;
			}
			set {
				// Uses the same pattern as offset, with the range [0, 360], but NaN becomes 360
				// rather than 0. For example, 400 stores 360, -10 stores 0 and NaN stores 360.
				if (double.IsNaN(___sweep) || ___sweep != value) {
					this.___sweep = value;
					if (double.IsNaN (___sweep)) {
						___sweep = 360;
					} else if (___sweep > 360) {
						___sweep = 360;
					} else if (___sweep < 0) {
						___sweep = 0;
					}
				}
			}
		}
		public double startAngle {//起始角度， 用于Pie图表,优先级SymbolStartAngle大于StartAngle
			get {
				return ___startAngle;
			}
			set {
				// startAngle is also stored unclamped, so values outside 0 to 360 pass through.
				if (double.IsNaN(___startAngle) || ___startAngle != value) {
					this.___startAngle = value;
				}
			}
		}
		public List<_RuleOption> rules {//规范选项
			get {
				return ___rules;
			}
			set {
				// Unlike overlays, rules accepts null, so a reader cannot assume a list is
				// present.
				if (this.___rules == null || this.___rules != value) {
					this.___rules = value;
				}
			}
		}
		public bool barLines {//分类重叠时，另一边框线
			get {
				return ___barLines;
			}
			set {
				if (this.___barLines != value) {
					this.___barLines = value;
				}
			}
		}
		public _DataPointStyleOption style {//数据点样式
			get {
				return ___style;
			}
			set {
				if (this.___style == null || this.___style != value) {
					this.___style = value;
				}
			}
		}
		public _TextStyleOption textStyle {//数值轴的刻度标签文本样式
			get {
				return ___textStyle;
			}
			set {
				if (this.___textStyle == null || this.___textStyle != value) {
					this.___textStyle = value;
				}
			}
		}
		public _DataPointStyleOption hoverStyle {//鼠标悬停时的数据点样式
			get {
				return ___hoverStyle;
			}
			set {
				if (this.___hoverStyle == null || this.___hoverStyle != value) {
					this.___hoverStyle = value;
				}
			}
		}
		public _PlotConfigTextOption text { //数值轴上的标注样式
			get {
				return ___text;
			}
			set {
				if (this.___text == null || this.___text != value) {
					this.___text = value;
				}
			}
		}
		public _PlotConfigTooltipOption tooltip {//鼠标悬停时的提示样式
			get {
				return ___tooltip;
			}
			set {
				if (this.___tooltip == null || this.___tooltip != value) {
					this.___tooltip = value;
				}
			}
		}
		public _PlotConfigTrellisOption trellis {//网络图样式
			get {
				return ___trellis;
			}
			set {
				if (this.___trellis == null || this.___trellis != value) {
					this.___trellis = value;
				}
			}
		}

		/// <summary>
		/// The attribute makes Newtonsoft.Json read and write this property with
		/// MultiTypeAdaptiveConverter instead of its default handling. The same applies to the
		/// other two animation properties.
		/// </summary>
		[Newtonsoft.Json.JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType loadAnimation { //初始化时的动画效果 bool者boolean 枚举类：IChartAnimationEffectTypeEnumStr
			get {
				return ___loadAnimation;
			}
			set {
				if (this.___loadAnimation == null || this.___loadAnimation != value) {
					this.___loadAnimation = value;
				}
			}
		}

		[Newtonsoft.Json.JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType updateAnimation {//数据更新时的动画效果 bool者boolean 枚举类：IChartAnimationEffectTypeEnumStr
			get {
				return ___updateAnimation;
			}
			set {
				if (this.___updateAnimation == null || this.___updateAnimation != value) {
					this.___updateAnimation = value;
				}
			}
		}
		[Newtonsoft.Json.JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType hoverAnimation {//鼠标悬停时的动画效果 bool者boolean 枚举类：IChartAnimationEffectTypeEnumStr
			get {
				return ___hoverAnimation;
			}
			set {
				if (this.___hoverAnimation == null || this.___hoverAnimation != value) {
					this.___hoverAnimation = value;
				}
			}
		}
		public List<_OverlayOption> overlays {//叠加层
			get {
				return ___overlays;
			}
			set {
				// A null assignment is ignored and the previous list is kept, so overlays stays
				// non-null as long as it started non-null. The map setter below follows the same
				// rule.
				if (value != null) {
					this.___overlays = value;
				}
			}
		}

		public Map.options._MapConfigOption map {//地图
			get {
				return _map;
			}
			set {
				if (value != null) {
					_map = value;
				}
			}
		}


	}

}
