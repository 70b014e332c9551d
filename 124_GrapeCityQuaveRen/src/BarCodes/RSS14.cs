/*
 * Creates an InnerRSS14 with ASCII encoding and the base class's GS1CompositeType; no options
 * object is attached.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSS14 : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerRSS = new InnerRSS14();
			innerRSS.GS1CompositeType = GS1CompositeType;
			innerRSS.Encoding = Encoding.ASCII;
			return innerRSS;
		}
	}
}
