/*
 * Turns the model's plot collection into a fixed list of Plot wrappers, one per model plot in the
 * same order, all sharing the evaluator. The list is a snapshot taken at construction.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.Expressions;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class PlotCollection : ItemCollection<IPlot>
	{
		public PlotCollection(System.Collections.ObjectModel.Collection<GrapeCity.QuaveRen.PageReportModel.DV.Plot> plots, IExpressionEvaluatorService evaluator) : base(plots.Select(x => (IPlot)(new Plot(x, evaluator))).ToList())
		{
		}
	}
}
