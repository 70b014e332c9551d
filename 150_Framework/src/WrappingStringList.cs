/// <summary>
/// Maps an index key to a string from a fixed array, using the key's absolute value, wrapping it
/// modulo the array length when looping is enabled, and returning an empty string for indexes still
/// out of range.
/// </summary>
internal class WrappingStringList : StringListBase {
    /// <summary>名前を格納するリスト。</summary>
    private string[] names;

    /// <summary>インデックスオーバーフローチェック用フラグ。</summary>
    private bool loop;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="names">名前を格納する列挙。</param>
    public WrappingStringList(string[] names) : this(names, false) {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="names">名前を格納する列挙。</param>
    /// <param name="loop">インデックスオーバーフローチェック用フラグ。</param>
    public WrappingStringList(string[] names, bool loop) {
        // A null array becomes empty, so every lookup then returns an empty string.
        this.names = names == null ? new string[0] : names;
        this.loop = loop;
    }

    /// <summary>
    /// 指定したインデックスの値を文字列にして返す。
    /// </summary>
    /// <param name="key">文字列に変換する値。</param>
    /// <returns>文字列</returns>
    public override string GetItemAt(IndexKey key) {
        int index = System.Math.Abs(key.f);
        // The nonzero-length check keeps the modulo from dividing by zero; for example, length 3
        // and f = -7 give 7 % 3 = 1.
        if (index >= names.Length && this.loop && names.Length != 0) {
            index %= names.Length;
        }
        if (index < names.Length) {
            return names[index];
        }
        return string.Empty;
    }
}
