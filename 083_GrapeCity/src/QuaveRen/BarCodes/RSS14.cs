/*
 * RSS-14 wrapper without options. Each rebuild copies the base GS1CompositeType into a new
 * InnerRSS14 with ASCII encoding.
 */
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Options;
using System.Text;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSS14 : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			InnerRSS14 bc = new InnerRSS14();
			bc.GS1CompositeType = GS1CompositeType;
			bc.Encoding = Encoding.ASCII;
			return bc;
		}
	}
}
