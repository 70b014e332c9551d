/*
 * Makes a limited RSS encoder that carries the shared composite type and always uses ASCII text.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSSLimited : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var barcode = new InnerRSSLimited();
			barcode.GS1CompositeType = GS1CompositeType;
			barcode.Encoding = Encoding.ASCII;
			return barcode;
		}
	}
}
