using GrapeCity.QuaveRen.Drawing;
using GrapeCity.DataVisualization.Chart;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	/// <summary>
	/// Represents a chart render-engine plugin that draws on a drawing canvas.
	/// </summary>
	internal class ChartRenderEnginePlugin
	   : IRenderEnginePlugin
	{
		/// <summary>
		/// Represents the graphics object.
		/// </summary>
		private readonly IDrawingCanvas _canvas;

		/// <summary>
		/// Represents the metrics provider.
		/// </summary>
		private readonly ITextMetricsProvider _metricsProvider;

		/// <summary>
		/// Represents the render area.
		/// </summary>
		private readonly RectangleF _area;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartRenderEnginePlugin"/> class.
		/// </summary>
		/// <param name="canvas">An instance of a <see cref="IDrawingCanvas"/> object.</param>
		/// <param name="metricsProvider">An instance of a <see cref="ITextMetricsProvider"/> object.</param>
		/// <param name="area">An instance of a <see cref="RectangleF"/> object that represents a render area.</param>
		public ChartRenderEnginePlugin(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, RectangleF area)
		{
			// The area is copied by value, so later changes to the caller's rectangle do not move
			// the chart.
			this._area = area;
			this._canvas = canvas;
			this._metricsProvider = metricsProvider;
		}

		/// <summary>
		/// Creates an instance of a <see cref="IRenderEngine"/> object.
		/// </summary>
		/// <returns>Returns an instance of a <see cref="IRenderEngine"/> object.</returns>
		public IRenderEngine create()
		{
			// Each call builds a new engine over the same canvas, metrics provider and area given
			// at construction.
			return new ChartRenderEngine(this._canvas, this._metricsProvider, this._area);
		}

		/// <summary>
		/// Creating text metrics is not supported by this plugin.
		/// </summary>
		/// <returns>Never returns.</returns>
		/// <exception cref="NotSupportedException">Always.</exception>
		public ITextMetrics createTextMetrics()
		{
			// Text measurement goes through the metrics provider passed to the engine, so callers
			// must not ask this plugin for text metrics.
			throw new NotSupportedException();
		}
	}
}
