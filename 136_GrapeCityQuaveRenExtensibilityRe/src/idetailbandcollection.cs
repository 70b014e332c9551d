/*
 * Collection of detail bands that can be enumerated generically or as ICollection, and indexed by
 * name or by position.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IDetailBandCollection : IEnumerable<IBand>, ICollection
    {
        IBand this[string name] { get;}

        IBand this[int index] { get; }
    }
}
