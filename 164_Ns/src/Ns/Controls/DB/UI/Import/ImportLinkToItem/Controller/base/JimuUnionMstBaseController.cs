using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model;
using Ns.Utility.Provider.Common;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base
{
    /// <summary>
    /// 事務組合マスタ
    /// </summary>
    public class JimuUnionMstBaseController
    {
        #region 共通メソッド

        #endregion 共通メソッド
    }
}
