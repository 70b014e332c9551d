/*
 * Collection of list contents, enumerable as a typed sequence or as ICollection, and indexed by
 * position only.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IListContentCollection : IEnumerable<IListContent>, ICollection
    {
        IListContent this[int index] { get; }
    }
}
