using Newtonsoft.Json;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model
{
    /// <summary>
    /// 振込銀行マスタモデルを保持するモデルクラス
    /// </summary>
    public class TransBankMstModel : TransBankMstBaseModel
    {
    }
}
