/*
 * Supplies a GS1CompositeLinearEngine that takes the base GS1CompositeType and uses ASCII
 * encoding. Changing that type marks the engine dirty.
 */
using GrapeCity.QuaveRen.BarCodes;
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class GS1CompositeLinearRenderer : BarCodeRendererBase
	{
		protected override BarcodeBase CreateEngine()
		{
			return new GS1CompositeLinearEngine()
			{
                GS1CompositeType = GS1CompositeType,
                Encoding = System.Text.Encoding.ASCII
			};
		}
	}
}
