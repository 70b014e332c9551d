/*
 * Unit system for paper sizes: US or metric.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public enum PaperSizeUnit
    {
        US,
        Metric
    }
}
