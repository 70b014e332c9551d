/*
 * A location given by longitude and latitude plus an identify string.
 */
namespace DataVisualization.Map.models
{
    internal interface IGeographicalLocation
    {
        double longitude { get; }
        double latitude { get; }
        string identify { get; }
    }
}
