using Newtonsoft.Json;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model
{
    /// <summary>
    /// 体形グループマスタモデルを保持するモデルクラス
    /// </summary>
    public class TaikeiGroupModel : TaikeiGroupBaseModel
    {
    }
}
