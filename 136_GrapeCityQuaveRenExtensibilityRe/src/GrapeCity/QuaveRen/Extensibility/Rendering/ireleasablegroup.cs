/*
 * Declares one method through which a table group is handed over to be released.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    public interface IReleasableGroup
    {
        void ReleaseGroup(ITableGroup tableGroup);
    }
}
