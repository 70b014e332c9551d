/*
 * Builds a MicroPdf417Barcode engine for a column count fixed at construction, using ASCII
 * encoding. A GS1CompositeOptions object is registered so that its changes mark the engine dirty.
 */
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class GS1CompositeColumnRenderer : BarCodeRendererBase
	{
        public GS1CompositeColumnRenderer(int column)
        {
            m_Column = column;
            BarCodeOptionsBase option = new GS1CompositeOptions();
            option.SetNotify(this);
            this.barCodeOptions = option;
        }
        
        /// <summary>
        /// Set once in the constructor and passed to every engine built.
        /// </summary>
        readonly int m_Column;

		protected override BarcodeBase CreateEngine()
		{
			return new MicroPdf417Barcode(m_Column)
			{
				Encoding = System.Text.Encoding.ASCII
			};
		}
	}
}
