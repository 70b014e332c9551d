using Ns.Common;
using Ns.Common.Interface;

namespace Ns.Controls.DB.UI.Search.PostNoSearch.Model
{
    /// <summary>
    /// 郵便番号検索 マスタモデル
    /// </summary>

    public class MasterModel
    {
        /// <summary>
        /// 都道府県コード
        /// </summary>
        public string 都道府県コード { get; set; }
    }

    /// <summary>
    /// 郵便番号検索を保持するモデルクラス
    /// </summary>
    public class PostNumberSearchModel
    {
        /// <summary>
        /// 郵便番号SEQ
        /// </summary>
        public int 郵便番号SEQ { get; set; }

        /// <summary>
        /// 郵便番号
        /// </summary>
        public string 郵便番号 { get; set; }

        /// <summary>
        /// 都道府県名
        /// </summary>
        public string 都道府県名 { get; set; }

        /// <summary>
        /// 都道府県カナ名
        /// </summary>
        public string 都道府県カナ名 { get; set; }

        /// <summary>
        /// 都道府県コード
        /// </summary>
        public string 都道府県コード { get; set; }

        /// <summary>
        /// 住所1
        /// </summary>
        public string 住所1 { get; set; }

        /// <summary>
        /// 住所2
        /// </summary>
        public string 住所2 { get; set; }

        /// <summary>
        /// 住所
        /// </summary>
        public string 住所 { get; set; }

        /// <summary>
        /// 住所カナ1
        /// </summary>
        public string 住所カナ1 { get; set; }

        /// <summary>
        /// 住所カナ2
        /// </summary>
        public string 住所カナ2 { get; set; }

        /// <summary>
        /// 住所カナ
        /// </summary>
        public string 住所カナ { get; set; }
        
        /// <summary>
        /// 団体コード
        /// </summary>
        public string 団体コード { get; set; }
    }
}
