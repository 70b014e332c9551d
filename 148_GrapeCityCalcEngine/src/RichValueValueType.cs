/*
 * A byte-sized tag: Rich is 0, then Array and Primitive.
 */
using System;

namespace GrapeCity.CalcEngine
{
    public enum RichValueValueType : byte
    {
        Rich,
        Array,
        Primitive,
    }
}
