/*
 * Collection of banded list groups that can be enumerated as a typed sequence or as a non-generic
 * ICollection, and indexed by group name or by position.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

    public interface IBandedListGroupCollection : IEnumerable<IBandedListGroup>, ICollection
    {
        IBandedListGroup this[string name] { get; }

        IBandedListGroup this[int index] { get; }
    }
}
