namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// k is read according to percentileType; for ku it is k*N/256.
    /// </summary>
    public interface IReferenceLineOverlayArgumentsOption : IOption
    {
        //k*N/256 when percentileType is ku
        //part beginning when percentileType is fl
        double k { get; set; }

        PercentileType percentileType { get; set; }
    }
}
