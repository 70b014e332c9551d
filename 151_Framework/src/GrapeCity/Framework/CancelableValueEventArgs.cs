/*
 * Event data with a read-only integer and a mutable Cancel flag that handlers may set.
 */
using System;

namespace GrapeCity.Framework;

internal class CancelableValueEventArgs : EventArgs
{
    public bool Cancel;

    public readonly int Value;

    public CancelableValueEventArgs(bool cancel, int value)
    {
        Cancel = cancel;
        Value = value;
    }
}
