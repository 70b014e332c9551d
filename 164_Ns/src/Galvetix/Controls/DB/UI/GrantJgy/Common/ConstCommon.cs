using Ns.Common;
using Galvetix.Controls.DB.UI.GrantJgy.Model;
using Galvetix.Utility;
using System.Reflection.Emit;

namespace Galvetix.Controls.DB.UI.GrantJgy.Common
{
    /// <summary>
    /// 定数クラス
    /// </summary>
    public static class ConstCommon
    {
        // ==============================================================================
        // 処理区分

        /// <summary>
        /// 処理区分 : １ (使用者設定モード)
        /// </summary>
        public const string PROC_TYPE_SETTING_MODE_USER = "1";

        /// <summary>
        /// 処理区分 : ２ (事業者設定モード)
        /// </summary>
        public const string PROC_TYPE_SETTING_MODE_JGY = "2";


        // ==============================================================================
        // 比較実行区分

        /// <summary>
        /// 比較実行区分 : １ (比較後データで実行)
        /// </summary>
        public const string DIFF_NEED_TYPE_AFTER = "1";

        /// <summary>
        /// 比較実行区分 : ２ (比較前データで実行)
        /// </summary>
        public const string DIFF_NEED_TYPE_BEFORE = "2";

    }
}
