/*
 * A list data region with a fixed size, its contents and a horizontal-growth flag. Its name
 * matches System.Collections.IList, so code that imports both namespaces must qualify it.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

    public interface IList : IDataRegion, IFixedSizeItem
    {
        IListContentCollection Contents { get; }

        bool CanGrowHorizontally { get; }
    }
}
