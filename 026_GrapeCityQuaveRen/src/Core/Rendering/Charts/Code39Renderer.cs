/*
 * Supplies the base renderer with a Code93Barcode engine using ASCII encoding. No options object
 * is created, so Options stays null.
 */
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class Code39Renderer : BarCodeRendererBase
	{
		protected override BarcodeBase CreateEngine()
		{
			return new Code93Barcode()
			{
                Encoding = System.Text.Encoding.ASCII
			};
		}
	}
}
