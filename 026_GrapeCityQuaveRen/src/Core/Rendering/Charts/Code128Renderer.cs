/*
 * Builds a GS1 Code128 engine from the Code128Options. A resolution and module size are used only
 * when both are set; otherwise a 96-dpi automatic layout is used.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class Code128Renderer : BarCodeRendererBase
	{
		public Code128Renderer()
		{
			BarCodeOptionsBase option = new Code128Options();
            option.SetNotify(this);
			this.barCodeOptions = option;
		}

		protected override BarcodeBase CreateEngine()
		{
            Code128Options option = (Code128Options)Options;
			Gs1Code128 ret = new Gs1Code128();
			// If either value is zero, the 96-dpi defaults apply and BarAdjust is ignored. For
			// example, Dpi=300 with ModuleSize=0 still renders at 96 dpi with module size -1.
			if (option.Dpi == 0 || option.ModuleSize == 0)
			{
				ret.DpiX = ret.DpiY = 96;
				ret.InnerModuleSize = -1;
				ret.BarAdjustX = 0;
			}
			else
			{
                ret.DpiX = ret.DpiY = option.Dpi;
				ret.InnerModuleSize = option.ModuleSize;
				ret.BarAdjustX = option.BarAdjust;
			}
			ret.MinHeight = -1;
            ret.Encoding = System.Text.Encoding.ASCII;
			return ret;
		}


	}
}
