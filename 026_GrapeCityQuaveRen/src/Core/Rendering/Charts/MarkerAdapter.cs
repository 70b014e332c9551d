/*
 * Adapts a report-model Marker to the rendering IMarker interface. Type is cast directly from the
 * model's enum, and Size is passed straight through. Style is built once by the style evaluator
 * factory from the marker's style and the expression evaluator, and is then cached in _style.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components;
using MarkerType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class MarkerAdapter : IMarker
	{
		private readonly Marker _marker;

		private readonly IExpressionEvaluatorService _expressionEvaluator;

		private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

		/// <summary>
		/// Stays null until Style is first read; after that, every read returns this same
		/// evaluator.
		/// </summary>
		private IStyle _style;

		public MarkerType Type => (MarkerType)_marker.Type;

		public IStyle Style => _style = (_style ?? _styleEvaluatorFactory.CreateStyleEvaluator(_marker.Style, _expressionEvaluator));

		public Length Size => _marker.Size;

		public MarkerAdapter(Marker marker, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
		{
			if (marker == null)
			{
				throw new ArgumentNullException("marker");
			}
			if (expressionEvaluator == null)
			{
				throw new ArgumentNullException("expressionEvaluator");
			}
			_marker = marker;
			_expressionEvaluator = expressionEvaluator;
			_styleEvaluatorFactory = styleEvaluatorFactory;
		}
	}
}
