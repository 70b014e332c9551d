/*
 * Renders through a Pdf417Encoder2 engine using ASCII encoding. The engine takes the grouping flag
 * and group number from Code49Options, whose changes mark the engine dirty.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class Code49Renderer : BarCodeRendererBase
	{

		public Code49Renderer()
		{
			BarCodeOptionsBase option = new BarCodes.Code49Options();
            option.SetNotify(this);
			this.barCodeOptions = option;
		}

		protected override BarcodeBase CreateEngine()
		{
			// Group is 0 whenever Grouping is false, because the Code49Options setters reset it.
			return new Pdf417Encoder2()
			{
                Grouping = ((BarCodes.Code49Options)Options).Grouping,
                GroupNo = ((BarCodes.Code49Options)Options).Group,
                Encoding = System.Text.Encoding.ASCII
			};
		}
	}
}
