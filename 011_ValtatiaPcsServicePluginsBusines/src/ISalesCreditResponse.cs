/*
 * Contract exposing a settable sales credit number string, No.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISalesCreditResponse
    {
        string No {get; set; }
    }
}
