/*
 * Lets the user build an expression string by picking entries from a tree of constants and adding
 * them to a multiline text box. Initialize fills the tree with one node per constant, each node's
 * Tag holding its display text, and disables the three buttons. Selecting a node with a non-empty
 * tag stores that text in _nodeInfo and enables Replace, Insert and Append, which all read that
 * shared field. The Expression property reads and writes the text box and falls back to "=" for
 * null or empty input.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors
{
    [ToolboxItem(false)]
    public class DVExpressionEditor : UserControl
    {
        private readonly IServiceProvider _serviceProvider;
        private const string RichTextBoxNewLine = "\n";
        private const string DefaultExpressionText = "=";
        /// <summary>
        /// Tag text of the most recently selected or double-clicked node, used by AppendText,
        /// InsertText and ReplaceText.
        /// </summary>
        private string _nodeInfo;

        private SplitContainer splitContainer;
        private TreeView tvFields;
        private Panel pnlTop;
        private Panel pnlButtonbar;
        private TextBoxEx tbExpression;
        private Label lblField;
        private Label lblExpression;
        private ButtonEx btnReplace;
        private ButtonEx btnAppend;
        private ButtonEx btnInsert;
        private readonly GrapeCity.QuaveRen.PageReportModel.Container components;

        public string Expression
        {
            get => tbExpression.Text;
            set
            {
                // When the default "=" is used, the caret is then placed at index 1, just after
                // it, so typing continues the expression.
                if (string.IsNullOrEmpty(value))
                    value = DefaultExpressionText;
                tbExpression.Text = ReplaceNewLineSymbols(value);
                if (value != DefaultExpressionText) return;
                tbExpression.SelectionStart = 1;
            }
        }

        /// <summary>
        /// Converts bare "\n" breaks only when the string holds no Environment.NewLine at all;
        /// where that is "\r\n", "a\nb" becomes "a\r\nb", while text already containing "\r\n" is
        /// returned unchanged.
        /// </summary>
        private static string ReplaceNewLineSymbols(string val)
        {
            if (!val.Contains(Environment.NewLine))
            {
                if (val.Contains(RichTextBoxNewLine))
                    return val.Replace(RichTextBoxNewLine, Environment.NewLine);
            }

            return val;
        }
        public DVExpressionEditor(IServiceProvider serviceProvider)
		{
            _serviceProvider = serviceProvider;
            InitializeComponent();
            // Goes through the property rather than the text box so the caret lands after "=".
            Expression = DefaultExpressionText;
        }

        public void Initialize(ICollection constants)
        {
            FillConstantsNode(constants);
            // Buttons stay disabled until a node with a non-empty tag is selected.
            EnableExpressionButtons(false);
        }

        private void InitializeComponent()
        {
            splitContainer = new SplitContainer();
            tvFields = new TreeView();
            pnlTop = new PanelEx();
            lblExpression = new Label();
            lblField = new Label();
            pnlButtonbar = new PanelEx();
            btnInsert = new ButtonEx(_serviceProvider, null);
            btnAppend = new ButtonEx(_serviceProvider, null);
            btnReplace = new ButtonEx(_serviceProvider, null);
            tbExpression = new TextBoxEx(_serviceProvider, null);
            ((ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();
            pnlTop.SuspendLayout();
            pnlButtonbar.SuspendLayout();
            SuspendLayout();

            // splitContainer
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Location = new Point(0, 0);
            splitContainer.Name = "splitContainer";
            splitContainer.Orientation = Orientation.Horizontal;
            splitContainer.Panel1.Controls.Add(tbExpression);
            splitContainer.Panel1.Controls.Add(pnlTop);
            splitContainer.Panel1.Controls.Add(pnlButtonbar);
            splitContainer.Panel1.Controls.Add(tvFields);
            splitContainer.Size = new Size(608, 405);
            splitContainer.SplitterDistance = 290;
            splitContainer.SplitterWidth = 1;
            splitContainer.TabIndex = 0;

            // tvFields
            tvFields.HideSelection = false;
            tvFields.ImageIndex = -1;
            tvFields.Location = new Point(1, 32);
            tvFields.Name = "tvFields";
            tvFields.SelectedImageIndex = -1;
            tvFields.Size = new Size(199, 257);
            tvFields.TabIndex = 1;
            tvFields.AfterSelect += new TreeViewEventHandler(tvFields_AfterSelect);
            tvFields.DoubleClick += new EventHandler(tvFields_DoubleClick);

            // pnlTop
            pnlTop.Controls.Add(lblField);
            pnlTop.Controls.Add(lblExpression);
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Location = new Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(608, 32);
            pnlTop.TabIndex = 2;

            // lblExpression
            lblExpression.AutoSize = true;
            lblExpression.Location = new Point(320, 8);
            lblExpression.Name = "lblExpression";
            lblExpression.Size = new Size(200, 16);
            lblExpression.TabIndex = 1;
            lblExpression.Text = CommonResources.ExpressionEditorExpressionText;

            // lblField
            lblField.AutoSize = true;
            lblField.Location = new Point(8, 8);
            lblField.Name = "lblField";
            lblField.Size = new Size(38, 16);
            lblField.TabIndex = 0;
            lblField.Text = CommonResources.ExpressionEditorFieldsText;

            // pnlButtonbar
            pnlButtonbar.Controls.Add(btnInsert);
            pnlButtonbar.Controls.Add(btnAppend);
            pnlButtonbar.Controls.Add(btnReplace);
            pnlButtonbar.Location = new Point(200, 32);
            pnlButtonbar.Name = "pnlButtonbar";
            pnlButtonbar.Size = new Size(120, 257);
            pnlButtonbar.TabIndex = 3;

            // btnInsert
            btnInsert.Location = new Point(8, 48);
            btnInsert.Name = "btnInsert";
            btnInsert.Width = 100;
            btnInsert.TabIndex = 1;
            btnInsert.Text = CommonResources.ExpressionEditorInsertButtonText;
            btnInsert.Click += new EventHandler(btnInsert_Click);

            // btnAppend
            btnAppend.Location = new Point(8, 80);
            btnAppend.Name = "btnAppend";
            btnAppend.Width = 100;
            btnAppend.TabIndex = 2;
            btnAppend.Text = CommonResources.ExpressionEditorAppendButtonText;
            btnAppend.Click += new EventHandler(btnAppend_Click);

            // btnReplace
            btnReplace.Location = new Point(8, 16);
            btnReplace.Name = "btnReplace";
            btnReplace.Width = 100;
            btnReplace.TabIndex = 0;
            btnReplace.Text = CommonResources.ExpressionEditorReplaceButtonText;
            btnReplace.Click += new EventHandler(btnReplace_Click);

            // tbExpression
            tbExpression.Location = new Point(320, 32);
            tbExpression.Multiline = true;
            tbExpression.Name = "tbExpression";
            tbExpression.Size = new Size(288, 257);
            tbExpression.TabIndex = 4;
            tbExpression.Text = "";

            // DVExpressionEditor
            Controls.Add(splitContainer);
            Name = "DVExpressionEditor";
            Size = new Size(608, 405);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel1.PerformLayout();
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.Panel2.PerformLayout();
            ((ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            pnlTop.ResumeLayout(false);
            pnlButtonbar.PerformLayout();
            ResumeLayout(false);
            ResumeLayout(false);
        }

        private void tvFields_AfterSelect(object sender, TreeViewEventArgs e)
        {
            bool enableButtons = false;
            // A node without a Tag disables the buttons but leaves _nodeInfo holding the previous
            // text.
            if (e.Node.Tag != null)
            {
                _nodeInfo = (string) e.Node.Tag;
                enableButtons = _nodeInfo.Length > 0;
            }
            EnableExpressionButtons(enableButtons);
        }

        private void tvFields_DoubleClick(object sender, EventArgs e)
        {
            TreeNode node = tvFields.SelectedNode;
            if (node?.Tag == null) return;
            _nodeInfo = (string)node.Tag;
            // Double-click applies the same checks as selection, then appends.
            if (_nodeInfo.Length <= 0) return;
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

        private void EnableExpressionButtons(bool enabled)
        {
            btnAppend.Enabled = btnInsert.Enabled = btnReplace.Enabled = enabled;
        }

        private void AppendText()
        {
            tbExpression.AppendText(_nodeInfo);
            tbExpression.SelectionStart = tbExpression.Text.Length;
            tbExpression.Focus();
        }

        private void InsertText()
        {
            // Pads with spaces on both sides; with text "=A", caret at 2 and node "B", the result
            // is "=A B " with the caret at 2 + 3 = 5.
            var selText = $" {_nodeInfo} ";
            var selPos = tbExpression.SelectionStart;
            var editTxt = tbExpression.Text.Insert(selPos, selText);
            tbExpression.Text = editTxt;
            tbExpression.SelectionStart = selPos + selText.Length;
            tbExpression.Focus();
        }

        private void ReplaceText()
        {
            // Discards the whole current text, leaving only "=" followed by the node text.
            tbExpression.Text = DefaultExpressionText + _nodeInfo;
            tbExpression.SelectionStart = tbExpression.Text.Length;
            tbExpression.Focus();
        }

        private void FillConstantsNode(ICollection constants)
        {
            // A null or empty collection leaves the tree as it is.
            if (constants == null || constants.Count == 0) 
                return;
            foreach (var constant in constants)
            {
                // Display text and tag both come from ToString, so the text added is exactly what
                // the tree shows.
                var info = constant.ToString();
                var node = new TreeNode(info)
                {
                    Tag = info
                };
                tvFields.Nodes.Add(node);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
