/*
 * Contract exposing a settable sales invoice number string, No.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISalesInvoiceResponse
    {
        string No { get; set; }
    }
}
