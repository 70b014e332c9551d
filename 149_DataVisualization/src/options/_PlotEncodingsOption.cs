/*
 * Lists which data fields drive each visual channel of a plot: values, category, details, colour,
 * size, shape, text, tooltip and layout. Channels that take several fields are lists, while
 * single-field channels are one option object. The constructor creates an empty list or a fresh
 * object for each, so a new instance can be read without null checks.
 */
using System.Collections.Generic;
using DataVisualization.core;

namespace DataVisualization.options {
	public class _PlotEncodingsOption : ___Option, IPlotEncodingsOption {
		private List<_ValueAggregateEncodingOption> ___values;
		private _CategoryEncodingOption ___category;
		private List<_DetailEncodingOption> ___details;
		private _ColorEncodingOption ___color;
		private _SizeEncodingOption ___size;
		private _ShapeEncodingOption ___shape;
		private List<_AggregateEncodingOption> ___text;
		private List<_AggregateEncodingOption> ___tooltip;
		private _LayoutEncodingOption ___layout;

		public _PlotEncodingsOption () {
			// Each instance gets its own lists, so adding to one plot's values never touches
			// another's.
			this.values = new List<_ValueAggregateEncodingOption> ();
			this.category= new _CategoryEncodingOption ();
			this.details= new List<_DetailEncodingOption> ();
			this.color= new _ColorEncodingOption ();
			this.size= new _SizeEncodingOption ();
			this.shape = new _ShapeEncodingOption ();
			// text and tooltip share the _AggregateEncodingOption element type, while values uses
			// _ValueAggregateEncodingOption.
			this.text= new List<_AggregateEncodingOption> ();
			this.tooltip= new List<_AggregateEncodingOption> ();
			this.layout = new _LayoutEncodingOption ();

		}
		public List<_ValueAggregateEncodingOption> values {
			get {
				return ___values;
			}
			set {
				// Every setter in this class stores any value it receives, null included. The
				// comparison only skips storing the same reference again, so a null assigned here
				// replaces the default list.
				if (this.___values == null || this.___values != value) {
					this.___values = value;
				}
			}
		}

		public _CategoryEncodingOption category {
			get {
				return ___category;
			}
			set {
				if (this.___category == null || this.___category != value) {
					this.___category = value;
				}
			}
		}

		public List<_DetailEncodingOption> details {
			get {
				return ___details;
			}
			set {
				if (this.___details == null || this.___details != value) {
					this.___details = value;
				}
			}
		}

		public _ColorEncodingOption color {
			get {
				return ___color;
			}
			set {
				if (this.___color == null || this.___color != value) {
					this.___color = value;
				}
			}
		}

		public _SizeEncodingOption size {
			get {
				return ___size;
			}
			set {
				if (this.___size == null || this.___size != value) {
					this.___size = value;
				}
			}
		}

		public _ShapeEncodingOption shape {
			get {
				return ___shape;
			}
			set {
				if (this.___shape == null || this.___shape != value) {
					this.___shape = value;
				}
			}
		}

		public List<_AggregateEncodingOption> text {
			get {
				return ___text;
			}
			set {
				if (this.___text == null || this.___text != value) {
					this.___text = value;
				}
			}
		}

		public List<_AggregateEncodingOption> tooltip {
			get {
				return ___tooltip;
			}
			set {
				if (this.___tooltip == null || this.___tooltip != value) {
					this.___tooltip = value;
				}
			}
		}

		/// <summary>
		/// No setter reads another property, so the order of the constructor's assignments does not
		/// matter.
		/// </summary>
		public _LayoutEncodingOption layout {
			get {
				return ___layout;
			}
			set {
				if (this.___layout == null || this.___layout != value) {
					this.___layout = value;
				}
			}
		}
	}
}
