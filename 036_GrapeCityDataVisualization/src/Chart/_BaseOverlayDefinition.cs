/*
 * Base for overlay definitions that keeps an overlay's option and display together with settings
 * copied from the owning plot definition. These are the global and plot config options, the plugin
 * collection and the image provider. All are set once in the constructor and have private setters.
 * By default no overlay view is built and a generic legend items builder is returned.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _BaseOverlayDefinition<TOption> : IOverlayDefinition where TOption : IOption
	{
		public TOption _option { get; private set; }
		public IConfigOption _dvConfigOption { get; private set; }
		public IPlotConfigOption _plotConfigOption { get; private set; }
		public PluginCollection _pluginCollection { get; private set; }
		public IImageProvider _imageProvider { get; private set; }
		public OverlayDisplay _display { get; private set; }

		/// <summary>
		/// Reads the settings from plotDefinition at construction, so later changes to those
		/// properties on plotDefinition are not seen here.
		/// </summary>
		public _BaseOverlayDefinition(IPlotDefinition plotDefinition, TOption option, OverlayDisplay display)
		{			
			this._dvConfigOption = plotDefinition._dvConfigOption;
			this._pluginCollection = plotDefinition._pluginCollection;
			this._display = display;
			this._option = option;
			this._imageProvider = plotDefinition._imageProvider;
			this._plotConfigOption = plotDefinition._plotConfigOption;
		}

		public IOption _getOption()
		{
			return this._option;
		}

		public virtual IOverlayView _buildOverlayView(IPlotView plotView)
		{
			// Null by default; subclasses that render something override this.
			return null;
		}

		public virtual IOverlayLegendItemsBuilder _getLegendItemsBuilder()
		{
			// Builds a new builder on every call.
			return new _OverlayLegendItemsBuilder();
		}		
	}
}
