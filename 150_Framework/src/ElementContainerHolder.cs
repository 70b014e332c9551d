/*
 * Holds the IElementContainer passed to the constructor and exposes it read-only through
 * Container; it is never null-checked here.
 */
using GrapeCity.Framework.Views;

internal abstract class ElementContainerHolder
{
    private IElementContainer container;
    public ElementContainerHolder(IElementContainer avElementFrame)
    {
        this.container = avElementFrame;

    }
    public IElementContainer Container
    {
        get { return this.container; }
    }
}
