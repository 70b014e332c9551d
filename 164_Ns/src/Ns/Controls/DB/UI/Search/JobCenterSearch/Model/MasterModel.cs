using Ns.Common;
using Ns.Common.Interface;

namespace Ns.Controls.DB.UI.Search.JobCenterSearch.Model
{
    /// <summary>
    /// ハローワーク取得 マスタモデル
    /// </summary>

    public class MasterModel
    {
        /// <summary>
        /// 都道府県コード
        /// </summary>
        public string 都道府県コード { get; set; }
    }
}
