/// <summary>
/// Declares ItemLinkResult, a link outcome where 0 means no error and 1 to 3 mark a missing child,
/// a missing parent or multiple selections. It also declares ItemLinkType, the string codes "0" to
/// "8" for link kinds. ItemLinkType's last four names repeat ConnectType's, but as the strings "5"
/// to "8" rather than negative integers.
/// </summary>
public enum ItemLinkResult
{
    ErrorNone = 0,
    /// <summary>入力コントロールが設定されていない</summary>
    ErrorChild = 1,
    /// <summary>表示コントロールが設定されていない</summary>
    ErrorParent = 2,
    /// <summary>複数指定された</summary>
    ErrorMulti = 3
}
namespace Galvetix.Controls.DB.UI
{
    /// <summary>
    /// リンクの設定で使用するタイプ
    /// </summary>
    public static class ItemLinkType
    {
        /// <summary>リンクFlg判定用（リンクしない場合）</summary>
        public const string TYPE_NONE = "0";
        /// <summary>連動リンク処理用（分類）</summary>
        public const string TYPE_CLASSIFICATION = "1";
        /// <summary>入力チェック用（必須）</summary>
        public const string TYPE_MANDATORY = "2";
        /// <summary>リンク先処理用（親）</summary>
        public const string TYPE_PARENT = "3";
        /// <summary>リンク先処理用（子）</summary>
        public const string TYPE_CHILD = "4";
        /// <summary>リンク先処理用（顧問先）</summary>
        public const string TYPE_ADD = "5";
        /// <summary>リンク先処理用（社長）</summary>
        public const string TYPE_SUBSTRACT = "6";
        /// <summary>リンク先処理用（直指導率）</summary>
        public const string TYPE_ITEMCONNECT = "7";
        /// <summary>リンク先処理用（巡回経費）</summary>
        public const string TYPE_ITEMADD = "8";
    }
}
