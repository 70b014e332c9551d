/// <summary>
/// An element named g carrying only its inherited attributes.
/// </summary>
internal sealed class SimpleGroupElement : AttributedElement
{
    public SimpleGroupElement(string id)
        : base(id)
    {
    }

    public override string Name
    {
        get { return "g"; }
    }
}
