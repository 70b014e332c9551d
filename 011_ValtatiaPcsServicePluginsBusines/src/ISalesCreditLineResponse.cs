/*
 * Contract exposing a settable numeric line number as a long.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISalesCreditLineResponse
    {
        long LineNumber {get; set;}
    }
}
