/*
 * Top-level description of one plot: a name and a type string, plus its encodings and
 * configuration. The constructor builds a fresh encodings and config tree, so a new plot carries
 * every default from those classes.
 */
using DataVisualization.core;

namespace DataVisualization.options {
	public class _PlotOption : ___Option, IPlotOption {
		private string ___name;
		private string ___type;
		private _PlotEncodingsOption ___encodings;
		private _PlotConfigOption ___config;

		public _PlotOption () {
			this.name = string.Empty;
			this.type = string.Empty;
			this.encodings = new _PlotEncodingsOption ();
			this.config = new _PlotConfigOption ();

		}

		public string name {
			get {
				return ___name;
			}
			set {
				if (___name != value) {
					this.___name = value;
				}
			}
		}

		public string type {
			get {
				return ___type;
			}
			set {
				// name and type both start empty and accept any string, null included.
				if (___type != value) {
					___type = value;
				}
			}
		}

		public _PlotEncodingsOption encodings {
			get {
				return ___encodings;
			}
			set {
				if (this.___encodings == null || this.___encodings != value) {
					this.___encodings = value;
				}
			}
		}

		public _PlotConfigOption config {
			get {
				return ___config;
			}
			set {
				if (this.___config == null || this.___config != value) {
					this.___config = value;
				}
			}
		}
	}
}
