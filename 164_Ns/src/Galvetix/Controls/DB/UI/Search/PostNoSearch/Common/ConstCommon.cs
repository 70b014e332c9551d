using Galvetix.Utility;
using System.Reflection.Emit;

namespace Galvetix.Controls.DB.UI.Search.PostNoSearch.Common
{
    /// <summary>
    /// 定数クラス
    /// </summary>
    public static class ConstCommon
    {
        // ==============================================================================
        // ラジオボタン名称

        /// <summary>
        /// ラジオボタン名称 : １ (郵便番号検索)
        /// </summary>
        public const string SELECT_SEARCH_METHOD_POST_NO = "1";

        /// <summary>
        /// ラジオボタン名称 : ２ (住所検索)
        /// </summary>
        public const string SELECT_SEARCH_METHOD_ADDRESS = "2";

        /// <summary>
        /// ラジオボタン名称 : ３ (住所読み検索)
        /// </summary>
        public const string SELECT_SEARCH_METHOD_ADDRESS_KANA = "3";

        /// <summary>
        /// ラジオボタン名称 : ４ (Ｘボタン)
        /// </summary>
        public const string SELECT_SEARCH_METHOD_CLOSE = "4";



        // ==============================================================================
        // ボタン区分

        /// <summary>
        /// ボタン区分 : １ (検索が押下された時)
        /// </summary>
        public const string NS_SEARCH_RESULT_BUTTON_KBN_DECISION = "1";

        /// <summary>
        /// ボタン区分 : ２ (キャンセルが押下された時)
        /// </summary>
        public const string NS_SEARCH_RESULT_BUTTON_KBN_CANCEL = "2";

        /// <summary>
        /// ボタン区分 : ３ (郵便番号検索が押下された時)
        /// </summary>
        public const string NS_SEARCH_RESULT_BUTTON_KBN_POST_NO = "3";

        /// <summary>
        /// ボタン区分 : ４ (住所検索が押下された時)
        /// </summary>
        public const string NS_SEARCH_RESULT_BUTTON_KBN_ADDRESS = "4";

        /// <summary>
        /// ボタン区分 : ５ (住所読み検索が押下された時)
        /// </summary>
        public const string NS_SEARCH_RESULT_BUTTON_KBN_ADDRESS_KANA = "5";



        // ==============================================================================
        // ボタン区分

        /// <summary>
        /// ボタン区分 : １ (検索ボタンが押下された時)
        /// </summary>
        public const string NS_SEARCH_BUTTON_KBN_DECISION = "1";

        /// <summary>
        /// ボタン区分 : ２ (キャンセルボタンが押下された時)
        /// </summary>
        public const string NS_SEARCH_BUTTON_KBN_CANCEL = "2";

    }
}
