/*
 * Creates an InnerRSSExpanded on every rebuild with ASCII encoding and the base class's
 * GS1CompositeType.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSSExpanded : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerRSS = new InnerRSSExpanded();
			innerRSS.GS1CompositeType = GS1CompositeType;
			innerRSS.Encoding = Encoding.ASCII;
			return innerRSS;
		}
	}
}
