/*
 * Contract exposing a settable purchase order number string, No.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IPurchaseOrderResponse
    {
        string No { get; set; }
    }
}
