/*
 * Makes a truncated RSS-14 encoder that carries the shared composite type and uses ASCII text.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSS14Truncated : BarCodeBase
	{
		protected override GC.InnerBarCodeBase OnCreateBarCode()
		{
			var barcode = new GC.InnerRSS14Truncated();
			barcode.GS1CompositeType = GS1CompositeType;
			barcode.Encoding = Encoding.ASCII;
			return barcode;
		}
	}
}
