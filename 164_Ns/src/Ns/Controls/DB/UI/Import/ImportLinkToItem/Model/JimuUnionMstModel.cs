using Newtonsoft.Json;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model
{
    /// <summary>
    /// 労働組合コードマスタモデルを保持するモデルクラス
    /// </summary>
    public class JimuUnionMstModel : JimuUnionMstBaseModel
    {
    }
}
