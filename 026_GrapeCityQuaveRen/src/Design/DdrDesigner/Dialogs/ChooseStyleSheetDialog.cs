using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs
{
    internal partial class ChooseStyleSheetDialog : Form
    {
        private readonly List<EmbeddedStyleSheet> _styleSheets;
        private readonly bool _allowTextInput;

        public string Message
        {
            get
            {
                return lText.Text;
            }
            set
            {
                lText.Text = value;
            }
        }

        public string StyleSheetName
        {
            get;
            private set;
        }

        public ChooseStyleSheetDialog(List<EmbeddedStyleSheet> styleSheets, bool allowTextInput)
        {
            InitializeComponent();
            this._styleSheets = styleSheets;
            this._allowTextInput = allowTextInput;
            // DropDown lets the user type a name that is not in the list; DropDownList limits the
            // text to the listed names.
            cbStyleSheetName.DropDownStyle = allowTextInput ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }

        private void CheckStyleSheetName()
        {
            var styleSheetName = cbStyleSheetName.Text;
            var errorMessage = string.Empty;

            if (string.IsNullOrEmpty(styleSheetName))
            {
                errorMessage = StyleSheetResources.ErrorEmptyStyleSheetName;
            }
            else if (string.IsNullOrEmpty(styleSheetName.Trim()))
            {
                errorMessage = string.Format(StyleSheetResources.ErrorInvalidStyleSheetName, styleSheetName);
            }

            // OK is enabled only when neither test set a message; passing an empty string to
            // SetError clears the error icon.
            bOk.Enabled = errorMessage == string.Empty;
            errorProvider.SetError(cbStyleSheetName, errorMessage);
        }

        private void ChooseStyleSheetDialog_Load(object sender, EventArgs e)
        {
            if (_styleSheets != null && _styleSheets.Count > 0)
            {
                foreach (var styleSheet in _styleSheets)
                {
                    cbStyleSheetName.Items.Add(styleSheet.Name);
                }
                // A DropDownList has no text until an item is selected, so the first name is
                // selected for it. With text input the box starts empty, and the check below
                // disables OK.
                if (!_allowTextInput)
                {
                    cbStyleSheetName.SelectedIndex = 0;
                }
            }
            // This runs even when no names were added. With no style sheets and no text input the
            // text stays empty, so OK cannot be pressed.
            CheckStyleSheetName();
        }

        private void bOk_Click(object sender, EventArgs e)
        {
            StyleSheetName = cbStyleSheetName.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cbStyleSheetName_TextChanged(object sender, EventArgs e)
        {
            CheckStyleSheetName();
        }
    }
}
