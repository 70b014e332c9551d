/*
 * Describes a named parameter that carries a sequence of object values.
 */
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
    public interface IParameter
    {
        string Name { get; }

        IEnumerable<object> Values { get; }
    }
}
