/*
 * A data region that adds a settable OverflowName alongside the read-only one inherited through
 * IOverflowItem.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IDataRegionOverflow : IDataRegion
    {
        string OverflowName { get; set; }
    }
}
