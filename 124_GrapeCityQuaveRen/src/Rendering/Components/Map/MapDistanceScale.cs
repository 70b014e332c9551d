/*
 * Describes a map distance scale that can be docked. Its fill and border colors are expressions
 * evaluated on first use, with named color defaults, and then cached. The scale factor is read
 * from the shared map viewport on every request. Docking, style, action and shadow handling are
 * passed to the MapDockableSubItem base.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal class MapDistanceScale : MapDockableSubItem, IMapDistanceScale
	{
		private readonly Lazy<IMapViewport> _viewport;
		private readonly Lazy<Color> _scaleColor;
		private readonly Lazy<Color> _scaleBorderColor;

		/// <summary>
		/// The viewport is received already lazy, so constructing the scale does not force the
		/// viewport to be built.
		/// </summary>
		public MapDistanceScale(PageReportModel.MapDistanceScale scale, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory, IActionFactory actionFactory, Lazy<IMapViewport> viewport, Lazy<double> shadowIntensity) : base(scale, evaluator, styleFactory, actionFactory, shadowIntensity)
		{
			// The expression yields a color name, "White" by default, which ColorExtension.ToColor
			// converts to a Color.
			_scaleColor = new Lazy<Color>(() => ColorExtension.ToColor(evaluator.Evaluate(scale.ScaleColor, "White")));
			_scaleBorderColor = new Lazy<Color>(() => ColorExtension.ToColor(evaluator.Evaluate(scale.ScaleBorderColor, "DarkGray")));
			_viewport = viewport;
		}

		private IMapViewport Viewport => _viewport.Value;
		
		public Color ScaleColor => _scaleColor.Value;
		public Color ScaleBorderColor => _scaleBorderColor.Value;
		/// <summary>
		/// Not cached here, so each read reflects the viewport's current ScaleFactor.
		/// </summary>
		public double ScaleFactor => Viewport.ScaleFactor;
	}
}
