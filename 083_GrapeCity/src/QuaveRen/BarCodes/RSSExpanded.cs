/*
 * Makes an expanded RSS encoder that carries the shared composite type and uses ASCII.
 */
using System;
using System.Text;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSSExpanded : BarCodeBase
	{
		protected override GC.InnerBarCodeBase OnCreateBarCode()
		{
			var barcode = new GC.InnerRSSExpanded();
			barcode.GS1CompositeType = GS1CompositeType;
			barcode.Encoding = Encoding.ASCII;
			return barcode;
		}
	}
}
