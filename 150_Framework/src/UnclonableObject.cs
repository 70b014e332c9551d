/*
 * A FontBase whose Clone always throws, so instances cannot be copied.
 */
using System;

internal sealed class UnclonableObject : FontBase
{
    public UnclonableObject()
    {
    }

    public override object Clone()
    {
        throw new Exception("The method or operation is not implemented.");
    }
}
