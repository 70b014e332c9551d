using Ns.Common;
using Ns.Common.Interface;

namespace Ns.Controls.DB.UI.Search.LabourStdSearch.Model
{
    /// <summary>
    /// 労働基準監督署取得 マスタモデル
    /// </summary>

    public class MasterModel
    {
        /// <summary>
        /// 都道府県コード
        /// </summary>
        public string 都道府県コード { get; set; }
    }
}
