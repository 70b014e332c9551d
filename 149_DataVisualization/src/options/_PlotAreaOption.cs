/*
 * Holds the settings for one plot area: its grid row and column, the axis and legend lists, and
 * the border, background, padding and styles. The constructor gives every property a default, so a
 * fresh instance has no null members. Each setter simply stores the value it is given.
 */
using System.Collections.Generic;

namespace DataVisualization.options {
	public class _PlotAreaOption : ___Option, IPlotAreaOption {
		private double ___row;
		private double ___column;
		private List<_AxisOption> ___axes;
		private _GlobalLegendOption ___legend;
		private List<_LegendOption> ___legends;
		private _LineStyleOption ___borderStyle;
		private string ___backgroundColor;
		private _PaddingOption ___padding;
		private _StyleOption ___style;
		private _TextStyleOption ___textStyle;

		/// <summary>
		/// Row and column start as NaN, which marks them as unset. Every reference property gets
		/// its own new object or empty list, so no two instances share a default.
		/// </summary>
		public _PlotAreaOption () {
			this.row = double.NaN;
			this.column = double.NaN;
			this.axes = new List<_AxisOption> ();
			this.legend = new _GlobalLegendOption ();
			this.legends = new List<_LegendOption> ();
			this.borderStyle = new _LineStyleOption ();
			this.backgroundColor = string.Empty;
			this.padding = new _PaddingOption ();
			this.style = new _StyleOption ();
			this.textStyle = new _TextStyleOption ();
		}
		/// <summary>
		/// The guard only skips storing an equal number. A NaN field, or any different value
		/// including NaN, is stored, because NaN never equals itself.
		/// </summary>
		public double row { //所在行，1为第一行，以此类推
			get {
				return this.___row;
			}
			set {
				if (double.IsNaN(___row) || ___row != value) {
					this.___row = value;
				}
			}
		}
		public double column {//所在列，1为第一列，以此类推
			get {
				return this.___column;
			}
			set {
				if (double.IsNaN(___column) || ___column != value) {
					this.___column = value;
				}
			}
		}
		public List<_AxisOption> axes { //坐标配置
			get {
				return ___axes;
			}
			set {
				// As in the other reference setters, the check only avoids storing the same list
				// again. Null is accepted, so code that reads axes must cope with null after such
				// an assignment.
				if (this.___axes == null || this.___axes != value) {
					this.___axes = value;
				}
			}
		}
		public _GlobalLegendOption legend {
			get {
				return this.___legend;
			}
			set {
				if (this.___legend == null || this.___legend != value) {
					this.___legend = value;
				}
			}
		}
		public List<_LegendOption> legends {
			get {
				return this.___legends;
			}
			set {
				if (this.___legends == null || this.___legends != value) {
					this.___legends = value;
				}
			}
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
		public string backgroundColor {//背景颜色
			get {
				return ___backgroundColor;
			}
			set {
				if (this.___backgroundColor == null || ___backgroundColor != value) {
					this.___backgroundColor = value;
				}
			}
		}
		public _PaddingOption padding { //内边距
			get {
				return this.___padding;
			}
			set {
				if (this.___padding == null || this.___padding != value) {
					this.___padding = value;
				}
			}
		}
		public _StyleOption style {
			get {
				return this.___style;
			}
			set {
				if (this.___style == null || this.___style != value) {
					this.___style = value;
				}
			}
		}
		public _TextStyleOption textStyle {
			get {
				return this.___textStyle;
			}
			set {
				// This setter has no null test, but the result is the same as in the others: any
				// value, null included, is stored.
				if (this.___textStyle != value) {
					this.___textStyle = value;
				}
			}
		}
	}
}
