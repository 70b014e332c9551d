/*
 * Chooses the view layout policy for swing-line coordinate systems. Only an XY Cartesian view
 * whose layout type is "default" and whose definition type is the swing-line type gets the
 * mirrored layout policy; every other view gets null. The plugin option's arguments become the
 * policy's layout option, either used as they are or wrapped together with any strict-mode flag.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _SwingLineCartesianCoordinateSystemLayoutPlugin : ICoordinateSystemViewLayoutPolicyBuilder, IQueryInterface, IPlugin
	{
		public static readonly _SwingLineCartesianCoordinateSystemLayoutPlugin _defaultPlugin = new _SwingLineCartesianCoordinateSystemLayoutPlugin();

		public _SwingLineCartesianCoordinateSystemLayoutPlugin() {
			this.name = "_defaultLayoutPlugin";
		}

		public ICoordinateSystemViewLayoutPolicy _buildCoordinateSystemViewLayoutPolicy(ICoordinateSystemView view, Options.IConfigPluginOption option) {
			if (view is ICartesianCoordinateSystemView) {
				if (view is IXyCartesianCoordinateSystemView) {
					var v = view as IXyCartesianCoordinateSystemView;

					// Both string tests must match exactly: a view with another layout type is
					// left to other builders even if its definition is swing-line.
					if (v._getLayoutType() == "default") {
						if (v._getDefinition()._getType() == "swingLineCartesianCoordinateSystem") {
							// With a null option, arguments is null, strictMode stays null, and
							// the wrapper is built from a null option.
							Options.IOption arguments = option?.arguments;
							bool? strictMode = arguments is IOptionStrictMode strictModeOption ? strictModeOption._strictMode : default(bool?);
							// Arguments that already are a layout option are reused directly, so
							// their strict-mode flag is not copied a second time.
							Options.ICoordinateSystemLayoutOption option2 = arguments is Options.ICoordinateSystemLayoutOption layoutOption ? layoutOption : new Options._CoordinateSystemLayoutOption(arguments?.option(), strictMode);

							return new _EChartSwingMirrorXyCartesianCoordinateSystemViewLayoutPolicy(option2);
						}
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
			// The accepted name matches the one set in the constructor, so the plugin can be found
			// by its own name.
			if (name == "_defaultLayoutPlugin" || name == "ICoordinateSystemViewLayoutPolicyBuilder") {
				return this;
			}
			return null;
		}
	}
}
