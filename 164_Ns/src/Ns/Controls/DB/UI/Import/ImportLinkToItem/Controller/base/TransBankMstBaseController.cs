using Ns.Utility.Provider.Common;
using System.Data.SqlTypes;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model;
using static Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.TransBankMstModel;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base
{
    /// <summary>
    ///振込先銀行マスタベースコントローラ
    /// </summary>
    public class TransBankMstBaseController
    {
    }
}
