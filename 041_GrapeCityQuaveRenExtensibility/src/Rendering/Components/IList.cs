using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behavior of Rendering List Report item.
    /// </summary>
    public interface IList : IDataRegion, ISectionRegion, IFixedSizeItem
    {
        /// <summary>
        /// Gets list contents.
        /// </summary>
        IItemCollection<IListContent> Contents { get; }
        /// <summary>
        /// Gets a value indicating whether List can grow horizontally
        /// </summary>
        bool CanGrowHorizontally { get; }
    }
}
