using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Expressions;
using Extensibility = GrapeCity.QuaveRen.Extensibility;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	/// <summary>
	/// Represents a layer of the map.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class MapLayer : Extensibility.Rendering.Components.Map.IMapLayer
	{
		private readonly Lazy<double> _minZoom;
		private readonly Lazy<double> _maxZoom;
		private readonly Lazy<double> _transparency;
		private readonly Lazy<Extensibility.Rendering.Components.Map.MapVisibilityMode> _visibilityMode;

		/// <summary>
		/// Initializes a new instance of the <see cref="MapLayer"/> class.
		/// </summary>
		/// <param name="definition">A layer model from which the layer instance should be built.</param>
		/// <param name="layerScope">An instance of <see cref="GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService">IExpressionEvaluatorService</see> to evaluate expressions.</param>
		protected MapLayer(PageReportModel.MapLayer definition, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService layerScope)
		{
			// Both arguments are checked at construction because the lazy settings below use them
			// later.
			if (definition == null)
			{
				throw new ArgumentNullException(nameof(definition));
			}
			if (layerScope == null)
			{
				throw new ArgumentNullException(nameof(layerScope));
			}

			// The name is read eagerly and is the key used, without regard to case, to find this
			// layer by name.
			Name = definition.Name;
			// Default zoom range is 50 to 200 when the expressions give no value; a zoom-based
			// layer is only visible inside this range.
			_minZoom = new Lazy<double>(() => layerScope.Evaluate(definition.MinimumZoom, 50d));
			_maxZoom = new Lazy<double>(() => layerScope.Evaluate(definition.MaximumZoom, 200d));
			// Transparency defaults to 0 when the expression gives no value.
			_transparency = new Lazy<double>(() => layerScope.Evaluate(definition.Transparency, 0d));
			// A layer with no visibility expression value is always visible, whatever the zoom.
			_visibilityMode = new Lazy<Extensibility.Rendering.Components.Map.MapVisibilityMode>(() => layerScope.Evaluate(definition.VisibilityMode, Extensibility.Rendering.Components.Map.MapVisibilityMode.Visible));
		}

		/// <summary>
		/// Gets a <see cref="Lazy{T}">Lazy</see> that represents transparency of the layer.
		/// </summary>
		/// <value>A <see cref="Lazy{T}">Lazy</see> that represents transparency of the layer.</value>
		protected Lazy<double> Transparency => _transparency;

		/// <inheritdoc/>
		public string Name { get; }

		/// <inheritdoc/>
		public double MinZoom => _minZoom.Value;

		/// <inheritdoc/>
		public double MaxZoom => _maxZoom.Value;

		/// <summary>
		/// Explicit interface member; it unwraps the protected Lazy so derived classes can read the
		/// same value without forcing evaluation.
		/// </summary>
		double Extensibility.Rendering.Components.Map.IMapLayer.Transparency => Transparency.Value;

		/// <inheritdoc/>
		public Extensibility.Rendering.Components.Map.MapVisibilityMode VisibilityMode => _visibilityMode.Value;
	}
}
