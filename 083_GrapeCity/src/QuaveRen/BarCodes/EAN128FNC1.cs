/*
 * Wrapper backed by Code128Options. Each rebuild creates an InnerEAN128FNC1 and fills its
 * resolution and module settings from those options.
 */
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using System.Text;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class EAN128FNC1 : BarCodeBase
	{
        public EAN128FNC1()
		{
			m_Options = new Code128Options();

            var options = (Code128Options)this.Options;
            options.SetNotify(this);
        }

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			Code128Options co = (Code128Options)this.Options;
			InnerEAN128FNC1 bc = new InnerEAN128FNC1();

			// The options are used only when Dpi and ModuleSize are both nonzero. If either is 0,
			// fixed values are used: 96 dpi, module size -1 and bar adjust 0.
			if (co.Dpi != 0 && co.ModuleSize != 0)
			{
				bc.DpiX = bc.DpiY = co.Dpi;
				bc.InnerModuleSize = co.ModuleSize;
				bc.BarAdjustX = co.BarAdjust;
			}
			else
			{
				bc.DpiX = bc.DpiY = 96;
				bc.InnerModuleSize = -1;
				bc.BarAdjustX = 0;
			}

			bc.MinHeight = -1;
			bc.Encoding = Encoding.ASCII;
			return bc;
		}
	}
}
