/*
 * Lets the user pick an embedded style sheet by name, either from a fixed list or, when text input
 * is allowed, by typing any name into the same combo box. The constructor stores the list and sets
 * the combo style. The Load handler then fills in the names and validates. Every text change
 * validates again, so the OK button is enabled only for a non-blank name. The chosen text is
 * copied to StyleSheetName only when OK is clicked, so after Cancel it stays null.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Viewer.Win;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs
{
    /// <summary>
    /// Choose style sheet dialog class.
    /// </summary>
    internal class ChooseStyleSheetDialog : Form
    {
        private readonly List<EmbeddedStyleSheet> _styleSheets;
        private readonly bool _allowTextInput;

        private IContainer components;
        private Label lText;
        private ComboBox cbStyleSheetName;
        private Button bCancel;
        private Button bOk;
        private ErrorProvider errorProvider;

        /// <summary>
        /// Gets and sets dialog text.
        /// </summary>
        public string Message
        {
            get { return lText.Text; }
            set { lText.Text = value; }
        }

        /// <summary>
        /// Gets style sheet name.
        /// </summary>
        public string StyleSheetName
        {
            get;
            private set;
        }

        /// <summary>
        /// Create dialog instance.
        /// </summary>
        /// <param name="styleSheets">List of embedded style sheets for select.</param>
        /// <param name="allowTextInput">Does a text input allowed.</param>
        public ChooseStyleSheetDialog(List<EmbeddedStyleSheet> styleSheets, bool allowTextInput)
        {
            InitializeComponent();
            Font = DefaultFontFactory.DefaultWinFormsFont;

            _styleSheets = styleSheets;
            _allowTextInput = allowTextInput;
            // DropDown accepts free text, while DropDownList limits the choice to the listed
            // names.
            cbStyleSheetName.DropDownStyle = allowTextInput ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Empty text and whitespace-only text get different error messages. Any other text passes,
        /// including a name that is not in the list. Passing an empty message to SetError clears
        /// the error icon.
        /// </summary>
        private void CheckStyleSheetName()
        {
            var styleSheetName = cbStyleSheetName.Text;
            var message = String.Empty;

            if (String.IsNullOrEmpty(styleSheetName))
            {
                message = Resources.StyleSheetResources.ErrorEmptyStyleSheetName;
            }
            else if (String.IsNullOrEmpty(styleSheetName.Trim()))
            {
                message = String.Format(Resources.StyleSheetResources.ErrorInvalidStyleSheetName, styleSheetName);
            }

            bOk.Enabled = message == String.Empty;
            errorProvider.SetError(cbStyleSheetName, message);
        }

        private void ChooseStyleSheetDialog_Load(object sender, EventArgs e)
        {
            // Fill data
            if (_styleSheets != null && _styleSheets.Count > 0)
            {
                foreach (var styleSheet in _styleSheets)
                {
                    cbStyleSheetName.Items.Add(styleSheet.Name);
                }

                // For DropDownList by default in Windows Forms can be selected first item
                if (!_allowTextInput)
                {
                    // Selecting the first name fills in the text, so the dialog opens with OK
                    // enabled. In text-input mode nothing is preselected, and OK stays disabled
                    // until a name is typed.
                    cbStyleSheetName.SelectedIndex = 0;
                }
            }

            // This runs even when no names were added, so an empty list in list mode leaves OK
            // disabled.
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(ChooseStyleSheetDialog));
            lText = new Label();
            cbStyleSheetName = new ComboBox();
            bCancel = new Button();
            bOk = new Button();
            errorProvider = new ErrorProvider(components);
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // lText
            // 
            resources.ApplyResources(lText, "lText");
            lText.Name = "lText";
            // 
            // cbStyleSheetName
            // 
            resources.ApplyResources(cbStyleSheetName, "cbStyleSheetName");
            cbStyleSheetName.FormattingEnabled = true;
            cbStyleSheetName.Name = "cbStyleSheetName";
            cbStyleSheetName.TextChanged += cbStyleSheetName_TextChanged;
            // 
            // bCancel
            // 
            resources.ApplyResources(bCancel, "bCancel");
            bCancel.DialogResult = DialogResult.Cancel;
            bCancel.Name = "bCancel";
            // 
            // bOk
            // 
            resources.ApplyResources(bOk, "bOk");
            bOk.Name = "bOk";
            bOk.Click += bOk_Click;
            // 
            // errorProvider
            // 
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            errorProvider.ContainerControl = this;
            // 
            // ChooseStyleSheetDialog
            // 
            AcceptButton = bOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = bCancel;
            Controls.Add(bCancel);
            Controls.Add(bOk);
            Controls.Add(cbStyleSheetName);
            Controls.Add(lText);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ChooseStyleSheetDialog";
            ShowInTaskbar = false;
            Load += ChooseStyleSheetDialog_Load;
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
