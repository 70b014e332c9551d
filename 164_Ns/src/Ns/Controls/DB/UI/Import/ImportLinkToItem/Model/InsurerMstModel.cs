using Newtonsoft.Json;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model
{
    /// <summary>
    /// 保険者マスタモデルを保持するモデルクラス
    /// </summary>
    public class InsurerMstModel : InsurerMstBaseModel
    {
    }
}
