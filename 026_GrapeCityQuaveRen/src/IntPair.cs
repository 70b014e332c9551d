/// <summary>
/// Holds two plain integers with no constraints between them.
/// </summary>
internal struct IntPair
{
    public int FirstValue;
    public int SecondValue;
}
