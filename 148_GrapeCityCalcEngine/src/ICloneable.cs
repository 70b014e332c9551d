/*
 * A generic clone that returns the copy already typed as T, so callers need no cast from object.
 */
using System;

namespace GrapeCity.CalcEngine
{
    public interface ICloneable<T>
    {
        T Clone();
    }
}
