/*
 * Builds a Pdf417Barcode engine for a column count fixed at construction, using ASCII encoding. A
 * GS1CompositeOptions object is registered as the options, with this renderer as its notifier.
 */
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class GS1CompositeFixedColumnRenderer : BarCodeRendererBase
	{
        public GS1CompositeFixedColumnRenderer(int column)
        {
            m_Column = column;
            BarCodeOptionsBase option = new GS1CompositeOptions();
            option.SetNotify(this);
            this.barCodeOptions = option;
        }

        /// <summary>
        /// Read-only, so a different column count needs a new renderer.
        /// </summary>
        readonly int m_Column;
		protected override BarcodeBase CreateEngine()
		{
			return new Pdf417Barcode(m_Column)
			{
                Encoding = System.Text.Encoding.ASCII
			};
		}
	}
}
