/*
 * Creates an InnerRSS14StackedOmnidirectional on each rebuild with ASCII encoding and the base
 * class's GS1CompositeType; Options stays null.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSS14StackedOmnidirectional : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerRSS = new InnerRSS14StackedOmnidirectional();
			innerRSS.GS1CompositeType = GS1CompositeType;
			innerRSS.Encoding = Encoding.ASCII;
			return innerRSS;
		}
	}
}
