/*
 * Lets the user enter a start row and choose how the first row is handled. On OK it stores both in
 * public properties, sets FormCloseType to 1 and closes the hosting form, so callers read the
 * properties after the form closes. ShowControl must be awaited to fill the dropdown before use.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ns.Common;
using Galvetix.Controls.DB.UI;

namespace Ns.Controls.DB.UI
{
    public partial class ucImportSettings : UserControl
    {
        public int formCloseType = 0;

        public ucImportSettings()
        {
            InitializeComponent();
        }

        public int importStartRow = 1;
        public int ImportStartRow
        {
            get { return importStartRow; }
            set { importStartRow = value; }
        }

        public int startRowHandling = 1;
        public int StartRowHandling
        {
            get { return startRowHandling; }
            set
            {
                startRowHandling = value;
                // Setting the value also moves the dropdown selection, so the two stay in step.
                ddlStartRowHandling.SelectIndex = startRowHandling;
            }
        }

        public int FormCloseType
        {
            get { return formCloseType; }
            set { formCloseType = value; }
        }

        /// <summary>
        /// 管轄する画面オブジェクトの表示を行います。
        /// </summary>
        public async Task ShowControl()
        {
            // 読込開始行
            txtImportStartRow.InputValue = 1;
            // 先頭行の扱い
            ddlStartRowHandling.ShowControl(await CodeCommon.GetTargetItem("8"));
            ddlStartRowHandling.SelectIndex = 0;
        }

        // 送信
        private void btnSend_Click(object sender, EventArgs e)
        {
            // Converts the 1-based row entered into a 0-based index: 5 becomes 4, while 0 or a
            // negative value is kept as is.
            ImportStartRow = NsConvert.toInt(txtImportStartRow.InputValue) >= 1 ? NsConvert.toInt(txtImportStartRow.InputValue) - 1 : NsConvert.toInt(txtImportStartRow.InputValue);
            StartRowHandling = ddlStartRowHandling.SelectIndex;

            // Set before closing so the caller can tell an OK close from any other close, which
            // leaves it at 0.
            FormCloseType = 1;
            this.FindForm()?.Close();
        }
    }
}
