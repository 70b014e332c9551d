/// <summary>
/// A list that gives the text for an index (WrappingStringList: a list of names read by index).
/// </summary>
internal abstract class StringListBase {
    /// <summary>
    /// Returns the text for the index the key holds.
    /// </summary>
    public abstract string GetItemAt(IndexKey key);
}

/// <summary>
/// An index into a StringListBase; f is the index (negative values are read by their size).
/// </summary>
internal struct IndexKey {
    internal int f;

    public IndexKey(int index) {
        this.f = index;
    }
}
