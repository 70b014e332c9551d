/// <summary>
/// Wraps one int in a readonly field of a reference-type object.
/// </summary>
internal sealed class IndexHolder
{
    internal readonly int Value;

    internal IndexHolder(int value)
    {
        this.Value = value;
    }
}
