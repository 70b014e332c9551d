/*
 * Concrete model for one 事業所権限 row; its fields and JSON names come from JgyAuthorityBaseModel.
 */
using Galvetix.Controls.DB.UI.GrantJgy.Model.@base;
using Newtonsoft.Json;

namespace Galvetix.Controls.DB.UI.GrantJgy.Model
{
    public class JgyAuthorityModel : JgyAuthorityBaseModel
    {
        #region コンストラクタ
        public JgyAuthorityModel() : base()
        {
        }
        #endregion
    }
}
