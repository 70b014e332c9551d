using GrapeCity.Framework.Views;

/// <summary>
/// Base of the tips an element raises about itself (OverflowTipPopup: the full text of a clipped
/// editor): holds the element the tip belongs to.
/// </summary>
internal abstract class ElementTipBase
{
    private readonly IElement owner;

    protected ElementTipBase(IElement owner)
    {
        this.owner = owner;
    }

    public IElement Owner
    {
        get { return owner; }
    }
}
