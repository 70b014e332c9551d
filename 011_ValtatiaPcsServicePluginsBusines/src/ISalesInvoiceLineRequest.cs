/*
 * Contract exposing the settable document number of a sales invoice line.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISalesInvoiceLineRequest
    {
        string DocumentNo { get; set; }
    }
}
