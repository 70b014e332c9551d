/*
 * Concrete model for one 事業所マスタ row, adding nothing to the fields of JgyMasterBaseModel.
 */
using Galvetix.Controls.DB.UI.GrantJgy.Model.@base;
using Newtonsoft.Json;

namespace Galvetix.Controls.DB.UI.GrantJgy.Model
{
    public class JgyMasterModel : JgyMasterBaseModel
    {
        #region コンストラクタ
        public JgyMasterModel() : base()
        {
        }
        #endregion

    }
}
