/*
 * Makes a stacked expanded RSS encoder from options that report changes back here, with ASCII text
 * and a row count taken from those options.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.Common;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSSExpandedStacked : BarCodeBase
	{
		public RSSExpandedStacked()
		{
			var options = new RssExpandedStackedOptions();
			options.SetNotify(this);
			m_Options = options;
		}

		protected override GC.InnerBarCodeBase OnCreateBarCode()
		{
			var optionsBase = (RssExpandedStackedOptions)Options;
			var barcode = new GC.InnerRSSExpandedStacked();
			barcode.GS1CompositeType = GS1CompositeType;
			// The minimum height is always 1 and is not taken from any option.
			barcode.MinHeight = 1;
			barcode.Encoding = Encoding.ASCII;
			barcode.RowCount = optionsBase.RowCount;
			return barcode;
		}
	}
}
