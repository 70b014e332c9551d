/*
 * Contract exposing the settable document number of a sales credit line.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISalesCreditLineRequest
    {
        string DocumentNo {get; set;}
    }
}
