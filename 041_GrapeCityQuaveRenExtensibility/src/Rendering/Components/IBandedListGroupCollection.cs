using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates BandedList Group Collection.
    /// </summary>
    public interface IBandedListGroupCollection : IEnumerable<IBandedListGroup>, ICollection
    {
        /// <summary>
        /// Gets band.
        /// </summary>
        IBandedListGroup this[string name] { get; }
        /// <summary>
        /// Gets band.
        /// </summary>
        IBandedListGroup this[int index] { get; }
    }
}
