/*
 * Lets the user pick one operation from a button list: SetImportItemConnectionSettings enables the
 * buttons whose codes "5" to "8" appear in the settings, and each click stores its code in Process
 * and then closes the hosting form. The caller reads Process once the form has closed, and Cancel
 * stores "0".
 */
using System;
using System.Windows.Forms;

namespace Galvetix.Controls.DB.UI
{
    public partial class ucImportItemConnectionSettings : UserControl
    {
        /// <summary>
        /// Starts empty, so if the form closes without a button click, Process stays an empty
        /// string.
        /// </summary>
        public string process = string.Empty;

        public ucImportItemConnectionSettings()
        {
            InitializeComponent();
        }

        public string Process { get => process; set => process = value; }


        /// <summary>
        /// The designer creates these four buttons disabled, so only the codes listed here turn
        /// them on; other values are ignored and duplicates do nothing more. Cancel is always
        /// enabled.
        /// </summary>
        public void SetImportItemConnectionSettings(int targetRow, string[] settings)
        {

            Control control = new Control();

            foreach (var item in settings)
            {
                switch (item)
                {
                    case "5":
                        btnAdd.Enabled = true;
                        break;
                    case "6":
                        btnSubtract.Enabled = true;
                        break;
                    case "7":
                        btnItemConnect.Enabled = true;
                        break;
                    case "8":
                        btnItemAdd.Enabled = true;
                        break;
                }
            }

            for (int row = 0; row <= lpnIButtonList.RowCount - 1; row++)
            {
                if (lpnIButtonList.GetControlFromPosition(0, row) != null)
                {
                    control = lpnIButtonList.GetControlFromPosition(0, row);
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            this.Process = "5";
            ThisClose();
        }

        private void btnSubtract_Click(object sender, EventArgs e)
        {
            this.Process = "6";
            ThisClose();
        }

        private void btnItemConnect_Click(object sender, EventArgs e)
        {
            this.Process = "7";
            ThisClose();
        }

        private void btnItemAdd_Click(object sender, EventArgs e)
        {
            this.Process = "8";
            ThisClose();

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Process = "0";
            ThisClose();
        }
        /// <summary>
        /// FindForm gives null when the control has no hosting form; the close is then skipped, but
        /// Process is still set.
        /// </summary>
        private void ThisClose()
        {
            var f = this.FindForm();
            f?.Close();
        }
    }
}
