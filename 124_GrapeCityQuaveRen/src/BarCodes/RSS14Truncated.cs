/*
 * Creates an InnerRSS14Truncated with ASCII encoding, copying the GS1CompositeType held by the
 * base class; there is no options object.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSS14Truncated : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerRSS = new InnerRSS14Truncated();
			innerRSS.GS1CompositeType = GS1CompositeType;
			innerRSS.Encoding = Encoding.ASCII;
			return innerRSS;
		}
	}
}
