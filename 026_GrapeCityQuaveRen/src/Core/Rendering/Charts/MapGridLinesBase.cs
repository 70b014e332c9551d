/*
 * Supplies a map's grid-line settings from a report definition and evaluates each expression only
 * when its property is first read. The constructor captures the definition, evaluator and style
 * factory in closures, so they must stay usable until every property has been read. After that,
 * each value is cached for the life of the instance.
 */
using System;
using GrapeCity.QuaveRen.Expressions;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class MapGridLinesBase : Extensibility.Rendering.Components.Map.IMapGridLines
	{
		private readonly Lazy<Extensibility.Rendering.Components.IStyle> _styleProducer;
		private readonly Lazy<bool> _hiddenProducer;
		private readonly Lazy<double> _intervalProducer;
		private readonly Lazy<bool> _showLabelsProducer;
		private readonly Lazy<Extensibility.Rendering.Components.Map.MapLabelPositionType> _labelPositionProducer;

		/// <summary>
		/// Nothing is evaluated here. A failing expression throws from the getter that first reads
		/// it, and in Lazy's default mode the same exception is rethrown on later reads.
		/// </summary>
		protected MapGridLinesBase(PageReportModel.MapGridLines definition, IExpressionEvaluatorService evaluator, GrapeCity.QuaveRen.Rendering.Components.Map.IStyleFactory styleFactory)
		{
			_styleProducer = new Lazy<Extensibility.Rendering.Components.IStyle>(() => styleFactory.Create(definition.Style, evaluator));
			_hiddenProducer = new Lazy<bool>(() => evaluator.Evaluate<bool>(definition.Hidden));
			_intervalProducer = new Lazy<double>(() => evaluator.Evaluate<double>(definition.Interval));
			_showLabelsProducer = new Lazy<bool>(() => evaluator.Evaluate<bool>(definition.ShowLabels));
			_labelPositionProducer = new Lazy<Extensibility.Rendering.Components.Map.MapLabelPositionType>(() =>
				evaluator.Evaluate<Extensibility.Rendering.Components.Map.MapLabelPositionType>(definition.LabelPosition));
		}

		/// <inheritdoc />
		public Extensibility.Rendering.Components.IStyle Style => _styleProducer.Value;

		/// <inheritdoc />
		public bool Hidden => _hiddenProducer.Value;

		/// <inheritdoc />
		public double Interval => _intervalProducer.Value;

		/// <inheritdoc />
		public bool ShowLabels => _showLabelsProducer.Value;

		/// <inheritdoc />
		public Extensibility.Rendering.Components.Map.MapLabelPositionType LabelPosition => _labelPositionProducer.Value;
	}
}
