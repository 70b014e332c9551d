/*
 * Spreadsheet control for dialog previews that records on every dialog key whether Escape may
 * close its host, exposed through CanClose. Escape pressed while a cell is being edited, or while
 * a windowless object or child control is active, sets the flag false; any other key, or Escape
 * with none of those active, sets it true.
 */
using FarPoint.Win.Spread;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Resources;
using System.Xml.Serialization;
using FarPoint.Excel;
using FarPoint.Win;



namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs
{
    [ToolboxItem(false)]
    internal class PreviewSpread : RalraNo
    {
        bool _canClose = true;
        public bool CanClose
        {
            get
            {
                return this._canClose;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Any one of these three states means Escape belongs to the control itself rather
                // than to the dialog.
                if (base.EditMode || this.ActiveWindowlessObject != null || this.ActiveChildControl != null)
                {
                    _canClose = false;
                }
                else
                    _canClose = true;
            }
            else
                _canClose = true;

            // The base handling runs in every case, after the flag is set.
            return base.ProcessDialogKey(keyData);
        }

        internal PreviewSpread(FarPoint.Win.Spread.LegacyBehaviors legacyBehaviors) : base(legacyBehaviors)
        {
        }
    }
}
