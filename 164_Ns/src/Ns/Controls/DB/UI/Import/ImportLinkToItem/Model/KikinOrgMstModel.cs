using Newtonsoft.Json;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model
{
    /// <summary>
    /// 基金組織マスタモデルを保持するモデルクラス
    /// </summary>
    public class KikinOrgMstModel : KikinOrgMstBaseModel
    {
    }
}
