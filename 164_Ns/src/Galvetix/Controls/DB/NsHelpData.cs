/*
 * Loads the current help rows through HelpDataController and stores them in the shared HelpData
 * holder. Because Initialize is async void, it returns to its caller at the first await, before
 * the data is stored.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Ns.Common;
using Ns.Common.Data;
using Galvetix.Utility;

using Galvetix.Controls.DB.HelpData;

namespace Galvetix.Controls.DB
{
    public static class NsHelpData
    {

        public async static void Initialize() // ヘルプデータを初期化
        {
            DataTable dt = new DataTable();

            HelpDataController controller = new HelpDataController();

            Ns.Common.Data.HelpData.SetHelpData(await controller.GetHelpMasterList());
        }

    }
}
