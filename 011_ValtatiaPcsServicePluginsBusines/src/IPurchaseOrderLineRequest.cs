/*
 * Contract exposing the settable document number of a purchase order line.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IPurchaseOrderLineRequest
    {
        string DocumentNo { get; set; }
    }
}
