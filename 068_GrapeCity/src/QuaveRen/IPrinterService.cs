/*
 * Internal service that maps PageSettings to a PrinterPageSettings result.
 */
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen
{
  internal interface IPrinterService
  {
    PrinterPageSettings ApplyPrinterSettings(PageSettings pageSettings);
  }
}
