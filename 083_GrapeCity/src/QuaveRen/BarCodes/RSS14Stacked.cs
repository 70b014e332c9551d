/*
 * Makes a stacked RSS-14 encoder that carries the shared composite type and always uses ASCII
 * text.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.Common;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSS14Stacked : BarCodeBase
	{
		protected override GC.InnerBarCodeBase OnCreateBarCode()
		{
			GC.InnerRSS14Stacked barcode = new GC.InnerRSS14Stacked();
			barcode.GS1CompositeType = GS1CompositeType;
			barcode.Encoding = Encoding.ASCII;
			return barcode;
		}
	}
}
