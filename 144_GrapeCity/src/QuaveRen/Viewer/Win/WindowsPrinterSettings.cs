/*
 * Adapts System.Drawing printer settings to the viewer's PrinterSettings model, which is named
 * after the printer and lists its paper sizes in inches.
 */
using System.Linq;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	internal sealed class WindowsPrinterSettings : PrinterSettings
	{
		readonly System.Drawing.Printing.PrinterSettings _settings;

		public WindowsPrinterSettings( System.Drawing.Printing.PrinterSettings settings )
			: base( settings.PrinterName )
		{
			_settings = settings;
		}

		protected override System.Collections.Generic.IEnumerable<PaperSize> PopulatePaperSizes()
		{
			// Width and height come in hundredths of an inch, so 850 x 1100 becomes 8.5 x 11
			// inches.
			return from wps in _settings.PaperSizes.Cast<System.Drawing.Printing.PaperSize>()
				   select	new PaperSize(	wps.PaperName,
											PaperSizeUnit.US,
											new GrapeCity.Viewer.Common.Size( wps.Width, wps.Height ) * 0.01 );
		}
	}
}
