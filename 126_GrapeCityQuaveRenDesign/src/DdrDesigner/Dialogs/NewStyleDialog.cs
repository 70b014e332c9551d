/*
 * Collects a name, a style type and an optional parent style for a new style in the given style
 * sheet. On load the parent list is reset to a single "(None)" entry. The type combo is then bound
 * to the label-to-type table, which refills the parents with the existing styles of the selected
 * type. Each edit of the name checks it again for blank input and for names already in the sheet,
 * and OK is enabled only when it passes. OK copies the name, the type and the looked-up parent
 * into read-only properties and closes with DialogResult.OK.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Viewer.Win;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs
{
    /// <summary>
    /// New style dialog class.
    /// </summary>
    internal class NewStyleDialog : Form
    {
        private readonly StyleSheet _styleSheet;
        /// <summary>
        /// Maps localized display labels to StyleType values, with keys compared ignoring case
        /// under the current culture. Values are stored as object, so readers unwrap the
        /// KeyValuePair and cast back to StyleType.
        /// </summary>
        private static readonly Dictionary<string, object> StyleTypeLabels = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase)
        {
            {Resources.StyleSheetResources.StyleTypeCommon, StyleType.Common},
            {Resources.StyleSheetResources.StyleTypeText, StyleType.Text},
            {Resources.StyleSheetResources.StyleTypeTableOfContent, StyleType.TableOfContent},
            {Resources.StyleSheetResources.StyleTypeTableOfContentLevel, StyleType.TableOfContentLevel},
        };

        private IContainer components;
        private Label lName;
        private Label lParent;
        private Label lType;
        private TextBox tbName;
        private ComboBox cbParent;
        private ComboBox cbType;
        private Button bCancel;
        private Button bOk;
        private ErrorProvider errorProvider;

        /// <summary>
        /// Gets style name.
        /// </summary>
        public string StyleName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets style type.
        /// </summary>
        public StyleType StyleType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets style parent style.
        /// </summary>
        public Style StyleParent
        {
            get;
            private set;
        }

        /// <summary>
        /// Create new instance of dialog.
        /// </summary>
        /// <param name="styleSheet">Report style sheet.</param>
        public NewStyleDialog(StyleSheet styleSheet)
        {
            InitializeComponent();
            LocalizeComponent();
            Font = DefaultFontFactory.DefaultWinFormsFont;

            _styleSheet = styleSheet;
        }

        private void LocalizeComponent()
        {
            lName.Text = Resources.CommonResources.LabelName;
            lType.Text = Resources.CommonResources.LabelType;
            lParent.Text = Resources.CommonResources.ParentLabel;
            Text = Resources.CommonResources.NewStyleDialogTitle;
            bOk.Text = Resources.CommonResources.OK;
            bCancel.Text = Resources.CommonResources.Cancel;
        }

        /// <summary>
        /// Always leaves "(None)" at index 0 and selected, which is why bOk_Click treats index 0 as
        /// no parent. With a null type the list stops there. Otherwise each style in the sheet
        /// whose Type equals the given type is appended by name.
        /// </summary>
        private void FillParents(StyleType? styleType)
        {
            // Reset
            cbParent.Items.Clear();
            cbParent.Items.Add("(None)");
            cbParent.SelectedIndex = 0;

            if (styleType == null)
            {
                return;
            }

            // Fill parents
            foreach (var style in _styleSheet.Where(style => style.Type == styleType.Value))
            {
                cbParent.Items.Add(style.Name);
            }
        }

        /// <summary>
        /// Checks run in order: empty text, then whitespace-only text, then a style with that name
        /// already in the sheet, and the first failure sets the message. An empty message both
        /// enables OK and clears the error icon.
        /// </summary>
        private void CheckStyleName()
        {
            var styleName = tbName.Text;
            var message = String.Empty;

            if (String.IsNullOrEmpty(styleName))
            {
                message = Resources.StyleSheetResources.ErrorEmptyStyleName;
            }
            else if (String.IsNullOrEmpty(styleName.Trim()))
            {
                message = String.Format(Resources.StyleSheetResources.ErrorInvalidStyleName, styleName);
            }
            else if (_styleSheet[styleName] != null)
            {
                message = Resources.StyleSheetResources.ErrorDuplicateStyleName;
            }

            bOk.Enabled = message == String.Empty;
            errorProvider.SetError(tbName, message);
        }

        private void NewStyleDialog_Load(object sender, EventArgs e)
        {
            // Fill parents
            FillParents(null);

            // Fill style types
            cbType.DataSource = new BindingSource(StyleTypeLabels, null);
            cbType.ValueMember = "Value";
            cbType.DisplayMember = "Key";
            // Selecting the first type raises SelectedIndexChanged, which refills the parent list
            // for that type.
            cbType.SelectedIndex = 0;

            CheckStyleName();
        }

        private void bOk_Click(object sender, EventArgs e)
        {
            var styleName = tbName.Text;

            // Index 0 is the "(None)" entry, so StyleParent stays null unless a real parent name
            // is chosen. A chosen name is resolved back to a Style through the sheet indexer.
            if (cbParent.SelectedIndex > 0)
            {
                StyleParent = _styleSheet[cbParent.Text];
            }

            StyleName = styleName;
            StyleType = (StyleType)((KeyValuePair<string, object>)cbType.SelectedItem).Value;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            CheckStyleName();
        }

        private void cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A SelectedIndex of -1 means no type is chosen, so the parent combo is disabled and
            // reset to just "(None)".
            cbParent.Enabled = cbType.SelectedIndex > -1;
            if (!cbParent.Enabled)
            {
                FillParents(null);
                return;
            }

            var itemValue = ((KeyValuePair<string, object>)cbType.SelectedItem).Value;
            var styleType = (StyleType)itemValue;
            FillParents(styleType);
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
            var resources = new ComponentResourceManager(typeof(NewStyleDialog));
            lName = new Label();
            lParent = new Label();
            lType = new Label();
            tbName = new TextBox();
            cbParent = new ComboBox();
            cbType = new ComboBox();
            bCancel = new Button();
            bOk = new Button();
            errorProvider = new ErrorProvider(components);
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // lName
            // 
            resources.ApplyResources(lName, "lName");
            lName.Name = "lName";
            // 
            // lParent
            // 
            resources.ApplyResources(lParent, "lParent");
            lParent.Name = "lParent";
            // 
            // lType
            // 
            resources.ApplyResources(lType, "lType");
            lType.Name = "lType";
            // 
            // tbName
            // 
            resources.ApplyResources(tbName, "tbName");
            tbName.Name = "tbName";
            tbName.TextChanged += tbName_TextChanged;
            // 
            // cbParent
            // 
            resources.ApplyResources(cbParent, "cbParent");
            cbParent.DropDownStyle = ComboBoxStyle.DropDownList;
            cbParent.FormattingEnabled = true;
            cbParent.Name = "cbParent";
            // 
            // cbType
            // 
            resources.ApplyResources(cbType, "cbType");
            cbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbType.FormattingEnabled = true;
            cbType.Name = "cbType";
            cbType.SelectedIndexChanged += cbType_SelectedIndexChanged;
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
            // NewStyleDialog
            // 
            AcceptButton = bOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = bCancel;
            Controls.Add(bCancel);
            Controls.Add(bOk);
            Controls.Add(cbType);
            Controls.Add(cbParent);
            Controls.Add(tbName);
            Controls.Add(lType);
            Controls.Add(lParent);
            Controls.Add(lName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NewStyleDialog";
            ShowInTaskbar = false;
            Load += NewStyleDialog_Load;
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
