/*
 * Exposes one NewSection flag, shared by data regions and banded lists.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface ISectionRegion
    {
        bool NewSection { get; }
    }
}
