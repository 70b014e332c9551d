/*
 * Supplies the legend initializer for empty color legends. The builder answers plugin interface
 * queries for its two interface names. When asked to build, it creates an
 * `_EmptyLegendInitializer` only for `_EmptyColorLegendDataModel` legends and returns null for any
 * other legend.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
	using Object = System.Object;
	using GrapeCity.DataVisualization.TypeScript;

	public class _EmptyLegendInitializerBuilder : ILegendInitializerBuilder, IPlugin
	{
		string _name;
		public string name { get { return _name; } private set { _name = value; } }

		string _type;
		public string type { get { return _type; } private set { _type = value; } }

		double _priority;
		public double priority { get { return _priority; } private set { _priority = value; } }

		public _EmptyLegendInitializerBuilder()
		{
			name = "";
			type = "";
			priority = 0;
		}

		public IQueryInterface queryInterface(string name)
		{
			// Any other interface name yields null.
			if (name == "ILegendInitializerBuilder" || name == "IPlugin") return this;
			return null;
		}

		public ILegendInitializer _buildLegendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend)
		{
			if (legend is _EmptyColorLegendDataModel)
			{
				var definition = ((legend as _EmptyColorLegendDataModel)._getDefinition());
				return new _EmptyLegendInitializer(plotAreaView, legend as _EmptyColorLegendDataModel, definition);
			}
			return null;
		}

		/// <summary>
		/// Shared instance with empty name and type and priority 0.
		/// </summary>
		public static readonly _EmptyLegendInitializerBuilder _defaultPlugin = new _EmptyLegendInitializerBuilder();
	}
}
