/*
 * Makes an omnidirectional stacked RSS-14 encoder that carries the shared composite type and uses
 * ASCII.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.Common;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSS14StackedOmnidirectional : BarCodeBase
	{
		protected override GC.InnerBarCodeBase OnCreateBarCode()
		{
			var barcode = new GC.InnerRSS14StackedOmnidirectional();
			barcode.GS1CompositeType = GS1CompositeType;
			barcode.Encoding = Encoding.ASCII;
			return barcode;
		}
	}
}
