/*
 * Builds an InnerRSSExpandedStacked whose row count comes from RssExpandedStackedOptions and whose
 * GS1CompositeType comes from the base class. MinHeight is fixed at 1.0 and the encoding at ASCII,
 * so neither can be changed through the options.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RSSExpandedStacked : BarCodeBase
	{
		public RSSExpandedStacked()
		{
			var rssExpandedStackedOptions = new RssExpandedStackedOptions();
			rssExpandedStackedOptions.SetNotify(this);
			m_Options = rssExpandedStackedOptions;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var expandedStackedOptions = (RssExpandedStackedOptions) Options;
			return new InnerRSSExpandedStacked
			{
				GS1CompositeType = GS1CompositeType,
				MinHeight = 1.0,
				Encoding = Encoding.ASCII,
				RowCount = expandedStackedOptions.RowCount
			};
		}
	}
}
