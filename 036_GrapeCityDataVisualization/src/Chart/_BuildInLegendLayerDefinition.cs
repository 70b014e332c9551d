/*
 * Default legend layer definition that pairs a front view builder with a back view builder. Both
 * are created once in the constructor and then only read. A fresh legend view builder is handed
 * out on each request.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInLegendLayerDefinition : ILegendLayerDefinition {
		public _BuildInLegendLayerDefinition() {
		    _frontLegendLayerViewBuilder = new _DefaultLegendLayerViewBuilder();
            _backLegendLayerViewBuilder = new _DefaultBackLegendLayerViewBuilder();
		}

		private ILegendLayerViewBuilder _frontLegendLayerViewBuilderField;
		public ILegendLayerViewBuilder _frontLegendLayerViewBuilder {
			get {
				return this._frontLegendLayerViewBuilderField;
			}
			// The private setter means only this class can replace a builder, and only the
			// constructor does so, so a given definition keeps the same builders.
			private set {
                this._frontLegendLayerViewBuilderField = value;
            }
		}

		private ILegendLayerViewBuilder _backLegendLayerViewBuilderField;
		public ILegendLayerViewBuilder _backLegendLayerViewBuilder
		{
			get {
				return this._backLegendLayerViewBuilderField;
			}
			private set {
                this._backLegendLayerViewBuilderField = value;
            }
		}

		/// <summary>
		/// Overridable; no instance is cached, so every call returns a new
		/// _DefaultLegendViewBuilder.
		/// </summary>
		public virtual ILegendViewBuilder _getLegendViewBuilder() {
			return new _DefaultLegendViewBuilder();
		}
	}
}
