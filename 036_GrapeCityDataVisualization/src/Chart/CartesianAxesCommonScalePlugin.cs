/*
 * Copies dimensions from other axis views into one axis so that axes of a chosen type share a
 * scale. apply does nothing without plugin arguments. It reads the arguments as common-scale
 * arguments, wrapping a raw option and carrying its strict mode over when the option supports one.
 * Only when the argument type equals this axis's type does it feed every dimension of each other
 * axis view into this axis.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class CartesianAxesCommonScalePlugin : IAxisAddtionalPolicy
	{
		public static readonly CartesianAxesCommonScalePlugin _defaultPlugin = new CartesianAxesCommonScalePlugin();

		public CartesianAxesCommonScalePlugin()
		{
			name = "cartesianAxesCommonScale";
			type = "cartesian";
			priority = 1;
		}

		public string name { get; private set; }
		public string type { get; private set; }

		public double priority { get; private set; }

		public void apply(IAxisView axisView, List<IAxisView> axisViews, IConfigPluginOption pluginOption)
		{
			if (pluginOption != null && pluginOption.arguments != null)
			{
				var option = pluginOption.arguments;
				var strictMode = (option is IOptionStrictMode) ?
					(bool?)(((IOptionStrictMode)option)._strictMode) : null;

				var cOption = (pluginOption.arguments is IAxesCommonScaleArgumentsOption) ?
					((IAxesCommonScaleArgumentsOption)option) :
					new _AxesCommonScaleArgumentsOption(option.option(), strictMode);

				if (cOption.type == axisView.axisType)
				{
					foreach (var item in axisViews)
					{
						// The reference comparison skips the axis itself, so its own dimensions
						// are not applied a second time.
						if (item != axisView)
						{
							foreach (var dimension in item._getDimensions())
							{
								axisView._applyDimension(dimension);
							}
						}
					}
				}
			}
		}

		public IQueryInterface queryInterface(string name)
		{
			if (name == "IAxisAddtionalPolicy" || name == "IPlugin")
			{
				return this;
			}

			return null;
		}
	}
}
