/*
 * A design-time page for a GcTextBoxCellType's auto-complete settings. Two combo boxes sit in a
 * two-column table at the top, each registered with the base page under the property name
 * AutoCompleteSource or AutoCompleteMode. An AutoCompleteEditor, anchored on all four sides, fills
 * the space below the table and grows with the page. LoadComponent overrides a hook of the base
 * page and passes the cell type's AutoComplete object to that editor.
 */
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class TextBoxCellTypeAutoCompletePage : CellTypePropertyPageBase
    {

        private System.Windows.Forms.ComboBox cmbAutoCompleteSource;
        private System.Windows.Forms.ComboBox cmbAutoCompleteMode;
        private System.Windows.Forms.Label lblAutoCompleteMode;
        private Common.Editors.AutoCompleteEditor autoCompleteEditor;
        /// <summary>
        /// Two columns of 50% each, with a 15-pixel label row above a 28-pixel combo box row.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblAutoCompleteSource;

        public TextBoxCellTypeAutoCompletePage()
        {
            InitializeComponent();

            this.Dock = DockStyle.Fill;
        }

        private void InitializeComponent()
        {
            this.cmbAutoCompleteSource = new System.Windows.Forms.ComboBox();
            this.cmbAutoCompleteMode = new System.Windows.Forms.ComboBox();
            this.lblAutoCompleteMode = new System.Windows.Forms.Label();
            this.lblAutoCompleteSource = new System.Windows.Forms.Label();
            this.autoCompleteEditor = new GrapeCity.Win.Spread.InputMan.CellType.Design.Common.Editors.AutoCompleteEditor();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // cmbAutoCompleteSource
            // 
            this.cmbAutoCompleteSource.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbAutoCompleteSource.FormattingEnabled = true;
            this.cmbAutoCompleteSource.Location = new System.Drawing.Point(3, 18);
            this.cmbAutoCompleteSource.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.cmbAutoCompleteSource.Name = "cmbAutoCompleteSource";
            this.SetSelectedPropertyName(cmbAutoCompleteSource, "AutoCompleteSource");
            this.cmbAutoCompleteSource.Size = new System.Drawing.Size(255, 21);
            this.cmbAutoCompleteSource.TabIndex = 1;
            // 
            // cmbAutoCompleteMode
            // 
            this.cmbAutoCompleteMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbAutoCompleteMode.FormattingEnabled = true;
            this.cmbAutoCompleteMode.Location = new System.Drawing.Point(277, 18);
            this.cmbAutoCompleteMode.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.cmbAutoCompleteMode.Name = "cmbAutoCompleteMode";
            this.SetSelectedPropertyName(cmbAutoCompleteMode, "AutoCompleteMode");
            this.cmbAutoCompleteMode.Size = new System.Drawing.Size(256, 21);
            this.cmbAutoCompleteMode.TabIndex = 3;
            // 
            // lblAutoCompleteMode
            // 
            this.lblAutoCompleteMode.AutoSize = true;
            this.lblAutoCompleteMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.SetLocalizable(lblAutoCompleteMode, true);
            this.lblAutoCompleteMode.Location = new System.Drawing.Point(277, 0);
            this.lblAutoCompleteMode.Name = "lblAutoCompleteMode";
            this.lblAutoCompleteMode.Size = new System.Drawing.Size(269, 13);
            this.lblAutoCompleteMode.TabIndex = 2;
            this.lblAutoCompleteMode.Text = "AutoCompleteMode";
            // 
            // lblAutoCompleteSource
            // 
            this.lblAutoCompleteSource.AutoSize = true;
            this.lblAutoCompleteSource.Dock = System.Windows.Forms.DockStyle.Top;
            this.SetLocalizable(lblAutoCompleteSource, true);
            this.lblAutoCompleteSource.Location = new System.Drawing.Point(3, 0);
            this.lblAutoCompleteSource.Name = "lblAutoCompleteSource";
            this.lblAutoCompleteSource.Size = new System.Drawing.Size(268, 13);
            this.lblAutoCompleteSource.TabIndex = 0;
            this.lblAutoCompleteSource.Text = "AutoCompleteSource";
            // 
            // autoCompleteEditor
            // 
            this.autoCompleteEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.autoCompleteEditor.EditAutoComplete = null;
            this.autoCompleteEditor.Location = new System.Drawing.Point(0, 56);
            this.autoCompleteEditor.Name = "autoCompleteEditor";
            this.autoCompleteEditor.Size = new System.Drawing.Size(549, 324);
            this.autoCompleteEditor.TabIndex = 1;
            this.autoCompleteEditor.CandidateListItemFontChanged += new System.EventHandler(this.autoCompleteEditor_CandidateListItemFontChanged);
            this.autoCompleteEditor.HighlightMatchedTextChanged += new System.EventHandler(this.autoCompleteEditor_HighlightMatchedTextChanged);
            this.autoCompleteEditor.HighlightStyleForeColorChanged += new System.EventHandler(this.autoCompleteEditor_HighlightStyleForeColorChanged);
            this.autoCompleteEditor.HighlightStyleBackColorChanged += new System.EventHandler(this.autoCompleteEditor_HighlightStyleBackColorChanged);
            this.autoCompleteEditor.MatchingModeChanged += new System.EventHandler(this.autoCompleteEditor_MatchingModeChanged);
            this.autoCompleteEditor.HighlightStyleFontChanged += new System.EventHandler(this.autoCompleteEditor_HighlightStyleFontChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblAutoCompleteSource, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cmbAutoCompleteSource, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cmbAutoCompleteMode, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblAutoCompleteMode, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(549, 50);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // TextBoxCellTypeAutoCompletePage
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.autoCompleteEditor);
            this.Name = "TextBoxCellTypeAutoCompletePage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        protected override void LoadComponent()
        {
            // The base page's loading runs first, and the editor is bound only after it.
            base.LoadComponent();

            // If EditComponent is not a GcTextBoxCellType, EditAutoComplete keeps the null that
            // InitializeComponent gave it.
            var editComponent = this.EditComponent as GcTextBoxCellType;
            if (editComponent != null)
            {
                autoCompleteEditor.EditAutoComplete = editComponent.AutoComplete;
            }
        }

        private void autoCompleteEditor_MatchingModeChanged(object sender, System.EventArgs e)
        {
        }

        private void autoCompleteEditor_HighlightMatchedTextChanged(object sender, System.EventArgs e)
        {
        }

        private void autoCompleteEditor_CandidateListItemFontChanged(object sender, System.EventArgs e)
        {
        }

        private void autoCompleteEditor_HighlightStyleBackColorChanged(object sender, System.EventArgs e)
        {
        }

        private void autoCompleteEditor_HighlightStyleFontChanged(object sender, System.EventArgs e)
        {
        }

        private void autoCompleteEditor_HighlightStyleForeColorChanged(object sender, System.EventArgs e)
        {
        }
    }
}
