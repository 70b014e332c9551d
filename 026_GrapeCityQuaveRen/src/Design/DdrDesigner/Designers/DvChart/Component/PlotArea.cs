/*
 * Wraps a chart's plot area, turning its model axes and legends into read-only lists of
 * design-time wrappers. ItemCollection holds a list built once. AxisCollection and
 * LegendCollection project each model item into an Axis or Legend that shares the evaluator.
 * Because the lists are materialized with ToList at construction, later additions or removals in
 * the model collections are not reflected.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.Expressions;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class PlotArea : IPlotArea
	{
		public PlotArea(GrapeCity.QuaveRen.PageReportModel.DV.PlotArea chartPlotArea, IExpressionEvaluatorService expressionEvaluatorService)
		{
			Style = new DesignStyle(chartPlotArea.Style, expressionEvaluatorService);
			Axes = new AxisCollection(chartPlotArea.Axes, expressionEvaluatorService);
			Legends = new LegendCollection(chartPlotArea.Legends, expressionEvaluatorService);
		}

		public IItemCollection<IAxis> Axes { get; }

		public IItemCollection<ILegendOption> Legends { get; }

		public IStyle Style { get; }
	}

	internal class AxisCollection : ItemCollection<IAxis>
	{
		/// <summary>
		/// One Axis wrapper is created per model axis, in the model's order.
		/// </summary>
		public AxisCollection(System.Collections.ObjectModel.Collection<GrapeCity.QuaveRen.PageReportModel.DV.Axis> axes, IExpressionEvaluatorService evaluator) : base(axes.Select(x => (IAxis)(new Axis(x, evaluator))).ToList())
		{
		}
	}

	/// <summary>
	/// Read-only base collection offering Count, an indexer and enumeration over the list passed
	/// in. It has no add or remove members.
	/// </summary>
	internal abstract class ItemCollection<T> : IItemCollection<T>
	{
		private System.Collections.Generic.List<T> _items;

		protected ItemCollection(System.Collections.Generic.List<T> items)
		{
			_items = items;
		}

		public System.Collections.Generic.IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count => _items.Count;

		/// <summary>
		/// Delegates to List indexing, so an index outside 0 to Count-1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public T this[int index] => _items[index];

	}

	internal class LegendCollection : ItemCollection<ILegendOption>
	{
		/// <summary>
		/// One Legend wrapper is created per model legend, in the model's order.
		/// </summary>
		public LegendCollection(System.Collections.ObjectModel.Collection<GrapeCity.QuaveRen.PageReportModel.DV.LegendOption> axes, IExpressionEvaluatorService expressionEvaluatorService) : base(axes.Select(x => (ILegendOption)(new Legend(x, expressionEvaluatorService))).ToList())
		{
		}
	}
}
