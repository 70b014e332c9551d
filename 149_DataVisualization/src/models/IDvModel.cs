/*
 * The top-level chart model, linking the FlexDV control and its config option with the header,
 * footer and plot areas.
 */
using System.Collections.Generic;
using DataVisualization.options;

namespace DataVisualization.models
{
	public interface IDvModel : IModel
	{
		IModel parent { get; }
		FlexDV control { get; }
		_ConfigOption option { get; }
		IHeaderFooterModel header { get; }
		IHeaderFooterModel footer { get; }
		List<IPlotAreaModel> plotAreas { get; }
	}
}
