/*
 * Creates an InnerRSS14Stacked on each rebuild, passing the GS1CompositeType set on the base class
 * and ASCII encoding.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSS14Stacked : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerRSS = new InnerRSS14Stacked();
			innerRSS.GS1CompositeType = GS1CompositeType;
			innerRSS.Encoding = Encoding.ASCII;
			return innerRSS;
		}
	}
}
