/*
 * Builds an InnerEAN128FNC1 from Code128Options, with ASCII encoding and MinHeight fixed at -1.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class EAN128FNC1 : BarCodeBase
	{
		public EAN128FNC1()
		{
			var code128Options = new Code128Options();
			code128Options.SetNotify(this);
			m_Options = code128Options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var code = (Code128Options) Options;
			var innerFNC1 = new InnerEAN128FNC1();
			// Dpi, ModuleSize and BarAdjust are used only when Dpi and ModuleSize are both
			// nonzero; if either is 0, 96 DPI, module size -1 and bar adjust 0 apply.
			if (code.Dpi != 0 && code.ModuleSize != 0)
			{
				innerFNC1.DpiX = innerFNC1.DpiY = code.Dpi;
				innerFNC1.InnerModuleSize = code.ModuleSize;
				innerFNC1.BarAdjustX = code.BarAdjust;
			}
			else
			{
				innerFNC1.DpiX = innerFNC1.DpiY = 96;
				innerFNC1.InnerModuleSize = -1.0;
				innerFNC1.BarAdjustX = 0;
			}
			innerFNC1.MinHeight = -1.0;
			innerFNC1.Encoding = Encoding.ASCII;
			return innerFNC1;
		}
	}
}
