/*
 * Undo record pairing an opaque saved state with a string naming its action.
 */
using System;

namespace GrapeCity.Win.Text
{
    internal interface IMemento
    {
        object State { get; }

        string Action { get; }
    }
}
