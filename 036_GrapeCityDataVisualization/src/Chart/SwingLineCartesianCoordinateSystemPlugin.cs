/*
 * Builds the swing-line Cartesian coordinate-system definition for a plot layout, returning null
 * for any other request. A definition is built only when the requested type is the swing-line
 * type, some plot swaps its axes, and some plot's category field names more than one
 * comma-separated field. The shared default instance answers interface queries under its own name
 * or the builder interface name.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
	public class SwingLineCartesianCoordinateSystemPlugin : ICoordinateSystemDefinitionBuilder, IQueryInterface, IPlugin {
		public static readonly SwingLineCartesianCoordinateSystemPlugin defaultPlugin = new SwingLineCartesianCoordinateSystemPlugin();

		public SwingLineCartesianCoordinateSystemPlugin() {
			this.name = "swingLineCartesianCoordinateSystem";
		}

		public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, Options.HAlign? hAlign, Options.VAlign? vAlign) {
			if (type == "swingLineCartesianCoordinateSystem") {
				// Each check scans all plot options on its own, so the axis swap and the
				// multi-field category may come from different plots.
				if (ArrayExtension.some<Options.IPlotOption>(layoutDefinition._plotOptions, a => a.config.swapAxes)) {
					// A category field "region,product" splits into two parts and passes; "region"
					// alone gives one part and fails.
					if (ArrayExtension.some<Options.IPlotOption>(layoutDefinition._plotOptions, a => StringExtension.split(a.encodings.category.field, ",").Count > 1)) {
						return new _SwingCoordinateSystemDefinition(layoutDefinition, hAlign, vAlign);
					}
				}
			}
			return null;
		}

		private string name_;
		public string name {
			get {
				return this.name_;
			}
			private set {
				this.name_ = value;
			}
		}

		private string type_;
		public string type {
			get {
				return this.type_;
			}
			private set {
				this.type_ = value;
			}
		}

		private double priority_;
		public double priority {
			get {
				return this.priority_;
			}
			private set {
				this.priority_ = value;
			}
		}

		public IQueryInterface queryInterface(string name) {
			if (name == "swingLineCartesianCoordinateSystem" || name == "ICoordinateSystemDefinitionBuilder") {
				return this;
			}
			return null;
		}
	}
}
