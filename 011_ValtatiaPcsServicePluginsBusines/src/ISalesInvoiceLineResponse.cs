/*
 * Contract exposing a settable numeric line number as a long.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISalesInvoiceLineResponse
    {
        long LineNumber { get; set; }
    }
}
