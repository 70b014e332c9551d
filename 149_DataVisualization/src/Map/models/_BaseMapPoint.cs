/*
 * A map data point. It holds the grouped rows passed to the base class, its owning plot and its
 * geographical location, and builds its style from the plot's configured style on first use.
 */
using System.Collections.Generic;

using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.Map.models
{
	class _BaseMapPoint : _PointData
	{
		_BaseMapPlot ___plot = null;
		IGeographicalLocation ___location = null;
		_DataPointStyleOption ___style;
		
		public _BaseMapPoint(_BaseMapPlot plot, IGeographicalLocation location, List<object>items):base(items)
		{
			___plot = plot;
			___location = location;
		}

		public _BaseMapPlot parent
		{
			get
			{
				return this._plot();
			}
		}

		public IGeographicalLocation location
		{
			get
			{
				return ___location;
			}
		}

		virtual public _BaseMapPlot _plot()
		{
			return ___plot;
		}

		override public DataVisualization.options.IDataPointStyleOption _style()
		{
			// The style is built once and cached. Later changes to the plot's style config do not
			// reach an existing point.
			if (___style == null)
			{
				___style = new _DataPointStyleOption(parent._option().config.style);
			}

			return ___style;
		}
	}
}
