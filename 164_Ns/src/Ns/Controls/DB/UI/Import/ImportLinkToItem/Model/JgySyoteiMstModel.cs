using Newtonsoft.Json;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model
{
    /// <summary>
    /// 適用範囲対象事業場所定労働時間適用区分変更マスタモデルを保持するモデルクラス
    /// </summary>
    public class JgySyoteiMstModel : JgySyoteiMstBaseModel
    {
    }
}
