/// <summary>
/// Empty abstract layer over BoundsHelper that only subclasses can construct.
/// </summary>
internal abstract class ScrollBarElementBase : BoundsHelper
{
    protected ScrollBarElementBase()
    {
    }
}
