/*
 * Contract exposing a settable numeric line number as a long.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IPurchaseOrderLineResponse
    {
        long LineNumber { get; set; }
    }
}
