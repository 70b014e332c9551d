/*
 * Represents a user-positioned map view whose center comes from the definition's CenterX and
 * CenterY expressions. Each is evaluated once on first read and cached, and the center is always
 * reported in percent units.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapCustomView : MapView, IMapView
	{
		private readonly Lazy<double> _centerX;
		private readonly Lazy<double> _centerY;
		public MapCustomView(PageReportModel.MapCustomView definition, IExpressionEvaluatorService evaluator)
			: base(definition, evaluator)
		{
			if (definition == null)
				throw new ArgumentNullException(nameof(definition));
			if (evaluator == null)
				throw new ArgumentNullException(nameof(evaluator));

			// 50 is supplied as the default value, which with percent units places the center at
			// the midpoint of the map.
			_centerX = new Lazy<double>(() => evaluator.Evaluate(definition.CenterX, 50d));
			_centerY = new Lazy<double>(() => evaluator.Evaluate(definition.CenterY, 50d));
		}

		public double CenterX => _centerX.Value;
		public double CenterY => _centerY.Value;
		/// <summary>
		/// Fixed whatever the definition says, so CenterX and CenterY are always interpreted as
		/// percentages.
		/// </summary>
		public MapViewCenterUnits CenterUnits => MapViewCenterUnits.Percents;
	}
}
