/*
 * A page view that exposes an optional orientation, which is null when none is set.
 */
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.Viewer.Common
{
    public interface IOrientedPageView
    {
        Orientation? Orientation { get; }
    }

}
