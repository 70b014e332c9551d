using Newtonsoft.Json;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model
{
    /// <summary>
    /// 事業場マスタモデルを保持するモデルクラス
    /// </summary>
    public class JgyLocationMstModel : JgyLocationMstBaseModel
    {
    }
}
