/// <summary>
/// Maps an index key to an array string: a null array counts as empty, the absolute value of f is
/// used, and an out-of-range index wraps when enabled or else gives an empty string.
/// </summary>
internal class ArrayStringTranslator : StringListBase {
    private string[] items;
    private bool wrap;
    public ArrayStringTranslator(string[] items) : this(items, false) {
    }
    public ArrayStringTranslator(string[] items, bool wrap) {
        this.items = items == null ? new string[0] : items;
        this.wrap = wrap;
    }
    public override string GetItemAt(IndexKey input) {
        int index = System.Math.Abs(input.f);
        // With three items and wrap on, index 7 becomes 1; the length check stops a modulo by
        // zero.
        if (index >= items.Length && this.wrap && items.Length != 0) {
            index %= items.Length;
        }
        if (index < items.Length) {
            return items[index];
        }
        return string.Empty;
    }
}
