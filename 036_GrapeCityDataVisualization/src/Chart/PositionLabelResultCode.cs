using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Outcomes of positioning a label; the lowercase success is an alias with the same value as
    /// Success.
    /// </summary>
    public enum PositionLabelResultCode
    {
        Success, NoSpace, Overlap,
        BoundForceRear,
        LayoutFailed,
        LayoutFinished,
        success = Success
    }
}
