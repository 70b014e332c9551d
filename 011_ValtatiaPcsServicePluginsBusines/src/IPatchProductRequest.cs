/*
 * Contract exposing a settable product number string, No.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IPatchProductRequest
    {
        string No { get; set; }
    }
}
