/*
 * Chooses how pending requests are treated: drop only expired ones, drop all, or drop expired ones
 * and restore pending character requests.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal enum ValueProcessOption
    {
        /// <summary>期限切れになった保留リクエストを削除し、保留中のリクエストはそのままの状態を保持する。</summary>
        Keep,
        /// <summary>保留中のリクエストはすべて削除される。</summary>
        Clear,
        /// <summary>期限切れになった保留リクエストを削除し、保留中の文字リクエストはすべて戻す。</summary>
        Restore,
    }
}
