/*
 * Makes the overflow name, read-only through IOverflowItem, settable on data regions.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IDataRegionOverflow : IDataRegion
    {
        string OverflowName { get; set; }
    }
}
