using Newtonsoft.Json;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model
{
    /// <summary>
    /// 健保組合マスタモデルを保持するモデルクラス
    /// </summary>
    public class KenpoUnionMstModel : KenpoUnionMstBaseModel
    {
    }
}
