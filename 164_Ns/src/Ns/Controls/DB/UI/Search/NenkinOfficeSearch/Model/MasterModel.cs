using Ns.Common;
using Ns.Common.Interface;

namespace Ns.Controls.DB.UI.Search.NenkinOfficeSearch.Model
{
    /// <summary>
    /// 年金事務所取得 マスタモデル
    /// </summary>

    public class MasterModel
    {
        /// <summary>
        /// 都道府県コード
        /// </summary>
        public string 都道府県コード { get; set; }
    }
}
