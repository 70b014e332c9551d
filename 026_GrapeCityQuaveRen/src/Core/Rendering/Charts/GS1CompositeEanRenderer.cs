/*
 * Supplies an Rss14Barcode engine that takes the base GS1CompositeType and uses ASCII encoding. No
 * options object is created.
 */
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class GS1CompositeEanRenderer : BarCodeRendererBase
	{
		protected override BarcodeBase CreateEngine()
		{
			return new Rss14Barcode()
			{
                GS1CompositeType = GS1CompositeType,
                Encoding = System.Text.Encoding.ASCII
			};
		}
	}
}
