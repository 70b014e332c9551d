/*
 * Lets the user build an expression from a set of constants. Initialize adds one tree node per
 * constant, with the constant's text as both label and tag, and disables the action buttons.
 * Selecting a node with a non-empty tag enables them and stores its text in _nodeInfo. The buttons
 * then insert that text at the caret padded with spaces, append it at the end, or replace the
 * whole expression with "=" plus the text; a double-click appends. The Expression property reads
 * and writes the text box and falls back to "=".
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors
{
    [ToolboxItem(false)]
    public class DVExpressionEditor : UserControl
    {
        /// <summary>
        /// Empty or null input becomes this text, with the caret placed after it.
        /// </summary>
        const string DefaultExpressionText = "=";
        /// <summary>
        /// A bare line feed, which is converted to Environment.NewLine when no proper newline is
        /// present.
        /// </summary>
        const string RichTextBoxNewLine = "\n";
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.TreeView tvFields;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlButtonbar;
        private GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.TextBoxEx tbExpression;
        private System.Windows.Forms.Label lblField;
        private System.Windows.Forms.Label lblExpression;
        private GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx btnReplace;
        private GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx btnAppend;
        private GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx btnInsert;
        /// <summary>
        /// Text of the last tagged node selected. Selecting an untagged node leaves the old value
        /// here, but the buttons are disabled then.
        /// </summary>
        private string _nodeInfo;
        private readonly IServiceProvider _serviceProvider;
        private readonly PageReportModel.Container components;

        public DVExpressionEditor(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            InitializeComponent();
            // Assigned after InitializeComponent because the setter writes to the text box.
            Expression = DefaultExpressionText;
        }

        /// <summary>
        /// FillConstantsNode adds nodes without clearing the tree, so calling this twice duplicates
        /// the constants.
        /// </summary>
        public void Initialize(ICollection constants)
        {
            FillConstantsNode(constants);
            EnableExpressionButtons(false);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) 
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.tvFields = new System.Windows.Forms.TreeView();
            this.pnlTop = new PanelEx();
            this.lblExpression = new System.Windows.Forms.Label();
            this.lblField = new System.Windows.Forms.Label();
            this.pnlButtonbar = new PanelEx();
            this.btnInsert = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx(_serviceProvider, null);
            this.btnAppend = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx(_serviceProvider, null);
            this.btnReplace = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx(_serviceProvider, null);
            this.tbExpression = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.TextBoxEx(_serviceProvider, null);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.pnlButtonbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.tbExpression);
            this.splitContainer.Panel1.Controls.Add(this.pnlTop);
            this.splitContainer.Panel1.Controls.Add(this.pnlButtonbar);
            this.splitContainer.Panel1.Controls.Add(this.tvFields);
            this.splitContainer.Size = new System.Drawing.Size(608, 405);
            this.splitContainer.SplitterDistance = 290;
            this.splitContainer.SplitterWidth = 1;
            this.splitContainer.TabIndex = 0;
            // 
            // tvFields
            // 
            this.tvFields.HideSelection = false;
            this.tvFields.ImageIndex = -1;
            this.tvFields.Location = new System.Drawing.Point(1, 32);
            this.tvFields.Name = "tvFields";
            this.tvFields.SelectedImageIndex = -1;
            this.tvFields.Size = new System.Drawing.Size(199, 257);
            this.tvFields.TabIndex = 1;
            this.tvFields.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvFields_AfterSelect);
            this.tvFields.DoubleClick += new System.EventHandler(this.tvFields_DoubleClick);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lblField);
            this.pnlTop.Controls.Add(this.lblExpression);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(608, 32);
            this.pnlTop.TabIndex = 2; 
            // 
            // lblExpression
            // 
            this.lblExpression.AutoSize = true;
            this.lblExpression.Location = new System.Drawing.Point(320, 8);
            this.lblExpression.Name = "lblExpression";
            this.lblExpression.Size = new System.Drawing.Size(200, 16);
            this.lblExpression.TabIndex = 1;
            this.lblExpression.Text = CommonResources.ExpressionEditorExpressionText;
            // 
            // lblField
            // 
            this.lblField.AutoSize = true;
            this.lblField.Location = new System.Drawing.Point(8, 8);
            this.lblField.Name = "lblField";
            this.lblField.Size = new System.Drawing.Size(38, 16);
            this.lblField.TabIndex = 0;
            this.lblField.Text = CommonResources.ExpressionEditorFieldsText;
            // 
            // pnlButtonbar
            // 
            this.pnlButtonbar.Controls.Add(this.btnInsert);
            this.pnlButtonbar.Controls.Add(this.btnAppend);
            this.pnlButtonbar.Controls.Add(this.btnReplace);
            this.pnlButtonbar.Location = new System.Drawing.Point(200, 32);
            this.pnlButtonbar.Name = "pnlButtonbar";
            this.pnlButtonbar.Size = new System.Drawing.Size(120, 257);
            this.pnlButtonbar.TabIndex = 3; 
            // 
            // btnInsert
            // 
            this.btnInsert.Location = new System.Drawing.Point(8, 48);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Width = 100;
            this.btnInsert.TabIndex = 1;
            this.btnInsert.Text = CommonResources.ExpressionEditorInsertButtonText;
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // btnAppend
            // 
            this.btnAppend.Location = new System.Drawing.Point(8, 80);
            this.btnAppend.Name = "btnAppend";
            this.btnAppend.Width = 100;
            this.btnAppend.TabIndex = 2;
            this.btnAppend.Text = CommonResources.ExpressionEditorAppendButtonText;
            this.btnAppend.Click += new System.EventHandler(this.btnAppend_Click);
            // 
            // btnReplace
            // 
            this.btnReplace.Location = new System.Drawing.Point(8, 16);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Width = 100;
            this.btnReplace.TabIndex = 0;
            this.btnReplace.Text = CommonResources.ExpressionEditorReplaceButtonText;
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // tbExpression
            //
            this.tbExpression.Location = new System.Drawing.Point(320, 32);
			this.tbExpression.Multiline = true;
            this.tbExpression.Name = "tbExpression";
            this.tbExpression.Size = new System.Drawing.Size(288, 257);
            this.tbExpression.TabIndex = 4;
            this.tbExpression.Text = "";
            
            // 
            // DVExpressionEditor
            // 
            this.Controls.Add(this.splitContainer);
            this.Name = "DVExpressionEditor";
            this.Size = new System.Drawing.Size(608, 405);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlButtonbar.PerformLayout();
            this.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Buttons are enabled only for a node whose tag is a non-empty string; untagged nodes
        /// disable them.
        /// </summary>
        private void tvFields_AfterSelect(object sender, TreeViewEventArgs e)
        {
            bool enabled = false;
            if (e.Node.Tag != null)
            {
                _nodeInfo = (string)e.Node.Tag;
                enabled = _nodeInfo.Length > 0;
            }
            EnableExpressionButtons(enabled);
        }

        /// <summary>
        /// Reads the selected node itself rather than relying on AfterSelect, and appends only when
        /// the tag is non-empty.
        /// </summary>
        private void tvFields_DoubleClick(object sender, EventArgs e)
        {
            TreeNode currentNode = tvFields.SelectedNode;
            if (currentNode == null || currentNode.Tag == null)
                return;

            _nodeInfo = (string)currentNode.Tag;
            if (_nodeInfo.Length > 0)
                AppendText();
        }

        private void btnReplace_Click(object sender, EventArgs e)
        {
            ReplaceText();
        }

        private void btnInsert_Click(object sender, EventArgs e)
        {
            InsertText();
        }

        private void btnAppend_Click(object sender, EventArgs e)
        {
            AppendText();
        }

        public string Expression
        {
            get
            {
                return tbExpression.Text;
            }
            set
            {
                // Null and empty values both become "=", and the caret is then put at 1 so that
                // typing follows the equals sign.
                if (string.IsNullOrEmpty(value))
                    value = DefaultExpressionText;
                tbExpression.Text = ReplaceNewLineSymbols(value);
                if (value == DefaultExpressionText)
                    tbExpression.SelectionStart = 1;
            }
        }

        /// <summary>
        /// Converts only when no Environment.NewLine is present. On Windows, "a\nb" becomes
        /// "a\r\nb", while "a\r\nb\nc" is left as it is because it already contains "\r\n".
        /// </summary>
        private static string ReplaceNewLineSymbols(string val)
        {
            return (!val.Contains(Environment.NewLine) && val.Contains(RichTextBoxNewLine)) ? 
                val.Replace(RichTextBoxNewLine, Environment.NewLine) : val;
        }

        private void EnableExpressionButtons(bool enabled)
        {
            btnAppend.Enabled = enabled;
            btnInsert.Enabled = enabled;
            btnReplace.Enabled = enabled;
        }

        private void AppendText()
        {
            tbExpression.AppendText(_nodeInfo);
            tbExpression.SelectionStart = tbExpression.Text.Length;
            tbExpression.Focus();
        }

        /// <summary>
        /// Inserts at SelectionStart without removing any selected text. With "=A+", the caret at 3
        /// and node text "B", the result is "=A+ B " with the caret at 6.
        /// </summary>
        private void InsertText()
        {
            var infoText = string.Format(" {0} ", _nodeInfo);
            var pos = tbExpression.SelectionStart;
            var qExpr = tbExpression.Text.Insert(pos, infoText);
            tbExpression.Text = qExpr;
            tbExpression.SelectionStart = pos + infoText.Length;
            tbExpression.Focus();
        }

        /// <summary>
        /// Always discards the current text and starts the expression with "=".
        /// </summary>
        private void ReplaceText()
        {
            tbExpression.Text = "=" + _nodeInfo;
            tbExpression.SelectionStart = tbExpression.Text.Length;
            tbExpression.Focus();
        }

        /// <summary>
        /// A null or empty collection leaves the tree untouched; otherwise each item's ToString is
        /// used for both the label and the tag.
        /// </summary>
        private void FillConstantsNode(ICollection constants)
        {
            if (constants == null || constants.Count == 0)
                return;
            
            var enumerator = constants.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current.ToString();
                var node = new TreeNode(item);
                node.Tag = item;
                tvFields.Nodes.Add(node);
            }
        }
    }
}
