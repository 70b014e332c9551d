/*
 * Builds a MaxiCodeEngine whose mode comes from MaxiCodeOptions.
 */
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class MaxiCodeRenderer : BarCodeRendererBase
	{
		public MaxiCodeRenderer()
		{
			BarCodeOptionsBase option = new BarCodes.MaxiCodeOptions();
            option.SetNotify(this);
			this.barCodeOptions = option;
		}

		/// <summary>
		/// No encoding is set here, unlike most renderers, so the engine keeps its own default.
		/// </summary>
		protected override BarcodeBase CreateEngine()
		{
            BarCodes.MaxiCodeOptions option = (BarCodes.MaxiCodeOptions)Options;
            return new MaxiCodeEngine()
            {
                Mode = option.Mode
            };
		}
	}
}
