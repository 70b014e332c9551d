/*
 * Builds a CompositeBarcodeRenderer engine with ASCII encoding and a minimum height of 1. The row
 * count comes from RssExpandedStackedOptions, and the composite type from the base property.
 */
using GrapeCity.QuaveRen.BarCodes;
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class RssExpandedStackedRenderer : BarCodeRendererBase
	{
		public RssExpandedStackedRenderer()
		{
			BarCodeOptionsBase option = new RssExpandedStackedOptions();
            option.SetNotify(this);
			this.barCodeOptions = option;
		}

		protected override BarcodeBase CreateEngine()
		{
            RssExpandedStackedOptions option = (RssExpandedStackedOptions)Options;
			// Changes to either RowCount or GS1CompositeType mark the engine dirty, so both are
			// picked up on the next rebuild.
			return new CompositeBarcodeRenderer()
			{
                GS1CompositeType = GS1CompositeType,
				MinHeight = 1,
                Encoding = System.Text.Encoding.ASCII,
                RowCount = option.RowCount
			};
		}	
	}
}
