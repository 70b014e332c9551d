/*
 * Hosts a WinForms editor for report expressions. It shows a tree of items that can be inserted on
 * the left, buttons and a text box that edit the expression, and a grid below that shows syntax,
 * description and example help for the selected item. One of the Initialize overloads fills the
 * tree and the help grid. It takes the report from the designer host, and the fields either from
 * the selected report item's dataset or from a dataset passed in directly. Each node that can be
 * inserted carries an ExpressionNodeInfo in its Tag. Selecting such a node stores it in _nodeInfo
 * and enables the buttons, whose Replace, Insert and Append actions write its Value into the text
 * box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Theme = GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Theme;
using ThemeConstant = GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.ThemeConstant;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
using DataRow = System.Data.DataRow;
using ITheme = GrapeCity.QuaveRen.Expressions.ITheme;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors
{
    /// <summary>
    /// A component that is suitable for designing SSRS-expressions.
    /// </summary>
    internal sealed class ExpressionEditor : UserControl
    {
        /// <summary>
        /// Used whenever Expression is set to null or empty, so the box never starts blank.
        /// </summary>
        private const string DefaultExpressionText = "=";
        /// <summary>
        /// A bare line feed; ReplaceNewLineSymbols turns it into Environment.NewLine when the text
        /// has no full newline sequence.
        /// </summary>
        private const string RichTextBoxNewLine = "\n";

        /// <summary>
        /// Payload stored in each tree node's Tag: Value is the text put into the expression and
        /// Description is extra text for the item.
        /// </summary>
        internal struct ExpressionNodeInfo
        {
            private readonly string _value;
            private readonly string _description;

            public ExpressionNodeInfo(string value, string description)
            {
                // Null arguments become empty strings, so callers can test Value.Length without a
                // null check; an empty Value marks a node that cannot be inserted.
                _value = value ?? string.Empty;
                _description = description ?? string.Empty;
            }

            public string Value => _value;

            public string Description => _description;
        }

        /// <summary>
        /// The info of the node last selected or double-clicked; the append, insert and replace
        /// actions read its Value.
        /// </summary>
        private ExpressionNodeInfo _nodeInfo;
        /// <summary>
        /// Set by the Initialize overloads that take a host or context; the parameter, dataset,
        /// field and theme lookups all read the report through it.
        /// </summary>
        private PageReport _report;
        /// <summary>
        /// When set, this dataset supplies the Fields node instead of the one found from the
        /// selected report item.
        /// </summary>
        private IDataSet _dataSet;
        private readonly IServiceProvider _serviceProvider;

        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.DataGridView exprHelp;
        private System.Windows.Forms.TreeView tvFields;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlButtonbar;
        private TextBoxEx tbExpression;
        private System.Windows.Forms.Label lblField;
        private System.Windows.Forms.Label lblExpression;
        private ButtonEx btnReplace;
        private ButtonEx btnAppend;
        private ButtonEx btnInsert;
        private readonly System.ComponentModel.Container components;

        public ExpressionEditor(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            InitializeComponent();

            Expression = DefaultExpressionText;
        }

        /// <summary>
        /// Looks the node up by its display text through Utils.FindByText and detaches it from its
        /// parent; call it only after the tree has been filled, otherwise nothing is found.
        /// </summary>
        internal void RemoveNode(string name)
        {
            var node = Utils.FindByText(tvFields.Nodes, name);
            if (node != null)
            {
                node.Parent.Nodes.Remove(node);
            }
        }

        /// <summary>
        /// The initializing method. It should be used within the report designer assembly.
        /// </summary>
        /// <param name="designerHost">A designer of the current active report.</param>
        /// <param name="constants">The constant values to list in the editor.</param>
        public void Initialize(IDesignerHost designerHost, ICollection constants)
        {
            // If the designer is gone, the editor is left with an empty tree and the buttons in
            // their initial state.
            IDesignerHost host = designerHost;
            if (host == null)
            {
                return; // designer unloaded
            }

            _report = host.RootComponent as PageReport;
            Debug.Assert(_report != null);

            ISelectionService selSvc = host.GetService(typeof(ISelectionService)) as ISelectionService;
            if (selSvc == null)
            {
                return; // designer unloaded
            }

            // A selected child object that is not a report item is mapped to its parent item, so a
            // child still shows the parent's dataset fields.
            ReportItem selection = selSvc.PrimarySelection as ReportItem;
            if (selection == null)
            {
                IReportItemChild reportItemChild = selSvc.PrimarySelection as IReportItemChild;
                if (reportItemChild != null)
                    selection = reportItemChild.Parent;

                // A missing selection is only traced; filling goes on, and the Fields node falls
                // back to the report's only dataset, if there is exactly one.
                if (selection == null)
                {
                    // design-time error
                    Trace.TraceWarning("No primary selection.");
                }
            }

            // The tree must be filled before the helper, and the buttons stay disabled until a
            // node with a non-empty Value is selected.
            PopulateFieldsTree(selection, constants);
            PopulateExpressionHelper();
            EnableExpressionButtons(false);
        }

        /// <summary>
        /// The initializing method. It should be used within the report designer assembly.
        /// </summary>
        /// <param name="context">The type descriptor context of the edited property.</param>
        public void Initialize(ITypeDescriptorContext context)
        {
            // Unlike the host overload, a null context is a caller error and throws instead of
            // returning quietly.
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            ICollection constants = null;
            PropertyDescriptor propDesc = context.PropertyDescriptor;
            // Constants are offered only when the property's converter lists standard values. A
            // missing ExpressionEditorAttribute counts the same as FillConstants being true.
            if (propDesc != null && propDesc.Converter.GetStandardValuesSupported(context))
            {
                ExpressionEditorAttribute attr = propDesc.Attributes[typeof(ExpressionEditorAttribute)] as ExpressionEditorAttribute;
                if (attr == null || attr.FillConstants)
                {
                    constants = propDesc.Converter.GetStandardValues(context);
                }

                if (constants != null)
                {
                    // Each standard value is turned into its display string through the same
                    // converter, so FillConstantsNode receives text rather than enum or object
                    // values.
                    constants = constants
                        .Cast<object>()
                        .Select(x => propDesc.Converter.ConvertToString(context, x))
                        .ToArray();
                }
            }

            // The selection comes from the edited instance, not from the selection service, with
            // the same fallback to the parent of a child object.
            ReportItem selection = context.Instance as ReportItem;
            if (selection == null)
            {
                IReportItemChild reportItemChild = context.Instance as IReportItemChild;
                if (reportItemChild != null)
                    selection = reportItemChild.Parent;

                if (selection == null)
                {
                    // design-time error
                    Trace.TraceWarning("No primary selection.");
                }
            }

            // The selection is resolved before the host is checked, but nothing is filled if the
            // host cannot be found.
            IDesignerHost host = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            if (host == null)
            {
                return; // designer unloaded
            }

            _report = host.RootComponent as PageReport;
            Debug.Assert(_report != null);

            PopulateFieldsTree(selection, constants);
            PopulateExpressionHelper();
            EnableExpressionButtons(false);
        }

        /// <summary>
        /// The initializing method for datasets expression editor.
        /// </summary>
        internal void Initialize()
        {
            PopulateFieldsTree();
            PopulateExpressionHelper();
        }

        /// <summary>
        /// _dataSet must be assigned before Initialize runs, because PopulateFieldsTree checks it
        /// to decide whether to add the Fields node.
        /// </summary>
        internal void Initialize(IDataSet dataSet)
        {
      _dataSet = dataSet;
            Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Lays out a split container with the label row, the fields tree, the button bar and the
        /// multiline expression box on top and the read-only help grid below. It also wires the
        /// tree selection, double-click and button click handlers.
        /// </summary>
        private void InitializeComponent()
        {
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
        this.splitContainer = new System.Windows.Forms.SplitContainer();
        this.tbExpression = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.TextBoxEx(this._serviceProvider, null);
        this.pnlTop = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.PanelEx();
        this.lblField = new System.Windows.Forms.Label();
        this.lblExpression = new System.Windows.Forms.Label();
        this.pnlButtonbar = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.PanelEx();
        this.btnInsert = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx(this._serviceProvider, null);
        this.btnAppend = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx(this._serviceProvider, null);
        this.btnReplace = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx(this._serviceProvider, null);
        this.tvFields = new System.Windows.Forms.TreeView();
        this.exprHelp = new System.Windows.Forms.DataGridView();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
        this.splitContainer.Panel1.SuspendLayout();
        this.splitContainer.Panel2.SuspendLayout();
        this.splitContainer.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.exprHelp)).BeginInit();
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
        // 
        // splitContainer.Panel2
        // 
        this.splitContainer.Panel2.Controls.Add(this.exprHelp);
        this.splitContainer.Size = new System.Drawing.Size(608, 405);
        this.splitContainer.SplitterDistance = 290;
        this.splitContainer.SplitterWidth = 1;
        this.splitContainer.TabIndex = 0;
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
        // lblField
        // 
        this.lblField.AutoSize = true;
        this.lblField.Location = new System.Drawing.Point(8, 8);
        this.lblField.Name = "lblField";
        this.lblField.Size = new System.Drawing.Size(38, 16);
        this.lblField.TabIndex = 0;
        this.lblField.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.ExpressionEditorFieldsText;
        // 
        // lblExpression
        // 
        this.lblExpression.AutoSize = true;
        this.lblExpression.Location = new System.Drawing.Point(320, 8);
        this.lblExpression.Name = "lblExpression";
        this.lblExpression.Size = new System.Drawing.Size(200, 16);
        this.lblExpression.TabIndex = 1;
        this.lblExpression.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.ExpressionEditorExpressionText;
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
        this.btnInsert.TabIndex = 1;
        this.btnInsert.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.ExpressionEditorInsertButtonText;
        this.btnInsert.Width = 100;
        this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
        // 
        // btnAppend
        // 
        this.btnAppend.Location = new System.Drawing.Point(8, 80);
        this.btnAppend.Name = "btnAppend";
        this.btnAppend.TabIndex = 2;
        this.btnAppend.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.ExpressionEditorAppendButtonText;
        this.btnAppend.Width = 100;
        this.btnAppend.Click += new System.EventHandler(this.btnAppend_Click);
        // 
        // btnReplace
        // 
        this.btnReplace.Location = new System.Drawing.Point(8, 16);
        this.btnReplace.Name = "btnReplace";
        this.btnReplace.TabIndex = 0;
        this.btnReplace.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.ExpressionEditorReplaceButtonText;
        this.btnReplace.Width = 100;
        this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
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
        // exprHelp
        // 
        this.exprHelp.AllowUserToAddRows = false;
        this.exprHelp.AllowUserToDeleteRows = false;
        this.exprHelp.AllowUserToResizeColumns = false;
        this.exprHelp.AllowUserToResizeRows = false;
        this.exprHelp.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
        this.exprHelp.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
        this.exprHelp.BackgroundColor = System.Drawing.SystemColors.Control;
        this.exprHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.exprHelp.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        this.exprHelp.ColumnHeadersVisible = false;
        dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
        dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
        dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
        dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
        dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.exprHelp.DefaultCellStyle = dataGridViewCellStyle1;
        this.exprHelp.Dock = System.Windows.Forms.DockStyle.Fill;
        this.exprHelp.Enabled = false;
        this.exprHelp.Location = new System.Drawing.Point(0, 0);
        this.exprHelp.Name = "exprHelp";
        this.exprHelp.RowHeadersVisible = false;
        this.exprHelp.ScrollBars = System.Windows.Forms.ScrollBars.None;
        this.exprHelp.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
        this.exprHelp.ShowEditingIcon = false;
        this.exprHelp.Size = new System.Drawing.Size(608, 114);
        this.exprHelp.TabIndex = 0;
        // 
        // ExpressionEditor
        // 
        this.Controls.Add(this.splitContainer);
        this.Name = "ExpressionEditor";
        this.Size = new System.Drawing.Size(608, 405);
        this.splitContainer.Panel1.ResumeLayout(false);
        this.splitContainer.Panel1.PerformLayout();
        this.splitContainer.Panel2.ResumeLayout(false);
        this.splitContainer.Panel2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
        this.splitContainer.ResumeLayout(false);
        this.pnlTop.ResumeLayout(false);
        this.pnlButtonbar.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.exprHelp)).EndInit();
        this.ResumeLayout(false);
        this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Nodes without a Tag, such as group headers, leave _nodeInfo unchanged and disable the
        /// buttons. Tagged nodes enable them only when their Value is non-empty.
        /// </summary>
        private void tvFields_AfterSelect(object sender, TreeViewEventArgs e)
        {
            bool selected = false;
            if (e.Node.Tag != null)
            {
                _nodeInfo = (ExpressionNodeInfo)e.Node.Tag;
                selected = _nodeInfo.Value.Length > 0;
            }
            EnableExpressionButtons(selected);
            // Help is refreshed for every selection, including nodes that cannot be inserted,
            // using the node's Name rather than its Tag.
            UpdateExpressionHelper();
        }

        /// <summary>
        /// Double-click is a shortcut for Append, but only for tagged nodes with a non-empty Value.
        /// </summary>
        private void tvFields_DoubleClick(object sender, EventArgs e)
        {
            TreeNode node = tvFields.SelectedNode;
            if (node == null || node.Tag == null)
                return;
            _nodeInfo = (ExpressionNodeInfo)node.Tag;
            if (_nodeInfo.Value.Length > 0)
            {
                AppendText();
            }
        }

        private void btnReplace_Click(object sender, EventArgs e)
        {
            ReplaceText();
        }

        private void btnInsert_Click(object sender, System.EventArgs e)
        {
            InsertText();
        }

        private void btnAppend_Click(object sender, System.EventArgs e)
        {
            AppendText();
        }

        /// <summary>
        /// The getter returns the text exactly as edited. The setter maps empty to "=" and
        /// normalizes bare line feeds.
        /// </summary>
        public string Expression
        {
            get { return tbExpression.Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    value = DefaultExpressionText; // "=" by default: because we want to be consistent with props in report explorer
                }

                tbExpression.Text = ReplaceNewLineSymbols(value);

                // For the default text the caret goes after the "=", so typing continues the
                // expression instead of replacing the sign.
                if (value == DefaultExpressionText)
                {
                    tbExpression.SelectionStart = 1; // we don't want default "=" to be selected
                }
            }
        }

        /// <summary>
        /// Converts only when the text has no full newline sequence and at least one bare line
        /// feed. For example, on Windows "=A\nB" becomes "=A\r\nB", while text that already
        /// contains "\r\n" anywhere is returned unchanged even if other lines use "\n".
        /// </summary>
        private static string ReplaceNewLineSymbols(string val)
        {
            if (!val.Contains(Environment.NewLine) && val.Contains(RichTextBoxNewLine))
            {
                return val.Replace(RichTextBoxNewLine, Environment.NewLine);
            }

            return val;
        }

        private void EnableExpressionButtons(bool enabled)
        {
            btnAppend.Enabled = enabled;
            btnInsert.Enabled = enabled;
            btnReplace.Enabled = enabled;
        }

        /// <summary>
        /// Adds the value directly after the current text with no separator and moves the caret to
        /// the end.
        /// </summary>
        private void AppendText()
        {
            tbExpression.AppendText(_nodeInfo.Value);
            tbExpression.SelectionStart = tbExpression.Text.Length;
            tbExpression.Focus();
        }

        /// <summary>
        /// Pads the value with a space on each side and inserts it at the caret. For example, with
        /// "=1+2", the caret at 2 and Value "X", the text becomes "=1 X +2" and the caret moves to
        /// 2 + 3 = 5, just after the padding.
        /// </summary>
        private void InsertText()
        {
            string newText = string.Format(" {0} ", _nodeInfo.Value);
            int selectionIndex = tbExpression.SelectionStart;
            string rs = tbExpression.Text.Insert(selectionIndex, newText);
            tbExpression.Text = rs;
            tbExpression.SelectionStart = selectionIndex + newText.Length;
            tbExpression.Focus();
        }

        /// <summary>
        /// Discards the whole expression and starts again from "=" followed by the node value.
        /// </summary>
        private void ReplaceText()
        {
            tbExpression.Text = "=" + _nodeInfo.Value;
            tbExpression.SelectionStart = tbExpression.Text.Length;
            tbExpression.Focus();
        }
        /// <summary>
        /// Nodes are added without clearing the tree, so a second Initialize call adds a second
        /// full set. The Globals, Operations, Common Functions and Document Map groups come from
        /// the ExpressionFields XML resource, parsed on each call.
        /// </summary>
        private void PopulateFieldsTree(ReportItem reportItem, ICollection constants)
        {
            XElement rootNode = XDocument.Parse(CommonResources.ExpressionFields).Root;
            tvFields.Nodes.Add(FillConstantsNode(constants));
            tvFields.Nodes.Add(CreateExpressionNode(rootNode, @"Globals", CommonResources.ExpressionEditorCommonValues));
            tvFields.Nodes.Add(FillParametersNode());
            tvFields.Nodes.Add(FillFieldsNode(reportItem));
            tvFields.Nodes.Add(FillDatasetsNode());
            tvFields.Nodes.Add(CreateExpressionNode(rootNode, @"Operations", null));
            tvFields.Nodes.Add(CreateExpressionNode(rootNode, @"Common Functions", null));
            tvFields.Nodes.Add(CreateExpressionNode(rootNode, @"Document Map", CommonResources.ExpressionEditorDocumentMap));
            // The theme group is optional; FillThemeConstantsNode returns null when no theme or no
            // theme constants are available.
            var themeNode = FillThemeConstantsNode();
            if (themeNode != null)
            {
                tvFields.Nodes.Add(themeNode);
            }
        }

        private void PopulateFieldsTree()
        {
            XElement rootNode = XDocument.Parse(CommonResources.ExpressionFields).Root;
            tvFields.Nodes.Add(CreateExpressionNode(rootNode, @"Globals", CommonResources.ExpressionEditorCommonValues));
            // The Fields node is shown only when a dataset was supplied, and it always reads
            // _dataSet, so the null report item passed here is never used.
            if (_dataSet != null)
            {
                tvFields.Nodes.Add(FillFieldsNode(null));
            }
            tvFields.Nodes.Add(CreateExpressionNode(rootNode, @"Operations", null));
            tvFields.Nodes.Add(CreateExpressionNode(rootNode, @"Common Functions", null));
        }

        /// <summary>
        /// Matches text in the form "=Fields!Name.Value", ignoring case, anywhere in the constant.
        /// For example, "=Fields!Amount.Value" yields FieldExpression "Fields!Amount.Value" and
        /// FieldName "Amount".
        /// </summary>
        public static Regex constantFieldRegex = new Regex(@"=(?<FieldExpression>Fields\!(?<FieldName>\w+)\.Value)",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled);

        /// <summary>
        /// An empty or null collection still returns the Constants header node, so the top-level
        /// order of the tree stays fixed.
        /// </summary>
        private TreeNode FillConstantsNode(ICollection constants)
        {
            var constantsNode = new TreeNode(CommonResources.ExpressionEditorConstants);
            if (constants == null || constants.Count == 0)
                return constantsNode;

            IEnumerator it = constants.GetEnumerator();
            while (it.MoveNext())
            {
                // field constant in format "=Fields!Name.Value"
                string constant = it.Current.ToString();
                string expression = constant;

                // A field-reference constant is shown by its field name, and its inserted value
                // drops the leading "=". Any other constant is shown and inserted as its full
                // text.
                var constantFieldMatch = constantFieldRegex.Match(constant);
                if (constantFieldMatch.Success)
                {
                    expression = constantFieldMatch.Groups["FieldExpression"].Value;
                    constant = constantFieldMatch.Groups["FieldName"].Value;
                }

                var constantNode = new TreeNode(constant);
                var constantInfo = new ExpressionNodeInfo(expression, string.Empty);
                constantNode.Tag = constantInfo;
                constantsNode.Nodes.Add(constantNode);
            }

            return constantsNode;
        }

        private TreeNode FillParametersNode()
        {
            var parametersNode = new TreeNode(CommonResources.Parameters);
            // The header node is always returned; with no report parameters it simply has no
            // children.
            if (_report.Report.ReportParameters.Count == 0)
                return parametersNode;

            foreach (ReportParameter param in _report.Report.ReportParameters)
            {
                var paramNode = new TreeNode(param.Name);
                // Each parameter is inserted as "Parameters!Name.Value", using the invariant
                // culture so the expression text does not depend on locale.
                var nodeInfo = new ExpressionNodeInfo(string.Format(CultureInfo.InvariantCulture, @"Parameters!{0}.Value",
                    param.Name), string.Empty);
                paramNode.Tag = nodeInfo;
                parametersNode.Nodes.Add(paramNode);
            }
            return parametersNode;
        }

        private TreeNode FillFieldsNode(ReportItem reportItem)
        {
            // A dataset passed to Initialize takes priority over the one found from the selected
            // report item.
            IDataSet dataSet = _dataSet ?? GetDataSetFromReport(reportItem);

            string fieldsNodeName = CommonResources.Fields;
            // With no dataset the node keeps the plain "Fields" label and has no children.
            // Otherwise the label names the dataset, as in "Fields (Sales)".
            if (dataSet == null)
            {
                return new TreeNode(fieldsNodeName);
            }
            fieldsNodeName = string.Format("{0} ({1})", fieldsNodeName, dataSet.Name);
            var fieldsNode = new TreeNode(fieldsNodeName);

            foreach (Field field in dataSet.Fields)
            {
                var fieldNode = new TreeNode(field.Name);
                var nodeInfo = new ExpressionNodeInfo(string.Format(CultureInfo.InvariantCulture, "{0}", Utils.GenerateFieldValueExpression(field.Name)), string.Empty);
                fieldNode.Tag = nodeInfo;
                fieldsNode.Nodes.Add(fieldNode);
            }
            return fieldsNode;
        }

        private IDataSet GetDataSetFromReport(ReportItem reportItem)
        {
            IReportComponentContainer parent;

            // Data regions, including custom items that act as data regions, are their own binding
            // container. Any other item uses its parent, and a null item gives a null container.
            if (reportItem is DataRegion)
                parent = reportItem as IReportComponentContainer;
            else if ((reportItem is CustomReportItem) && ((CustomReportItem)reportItem).IsDataRegion)
                parent = reportItem as IReportComponentContainer;
            else
                parent = reportItem == null ? null : reportItem.Parent;

            string dataSetName = Utils.GetBoundDataSetName(parent);
            // When no container binding is found, the report's dataset is used only if there is
            // exactly one. With zero or two or more datasets the result is null and the Fields
            // node stays empty.
            if (string.IsNullOrEmpty(dataSetName))
            {
                if (_report.Report.DataSets.Count != 1)
                {
                    return null; // no dataset to get fields from
                }

                dataSetName = _report.Report.DataSets[0].Name;
            }

            // get fields from the desired dataset
            return _report.Report.DataSets.Cast<DataSet>().FirstOrDefault(ds => ds.Name == dataSetName);
        }

        /// <summary>
        /// Lists every dataset's fields as aggregate expressions that name the dataset explicitly,
        /// so they can be used outside that dataset's scope.
        /// </summary>
        private TreeNode FillDatasetsNode()
        {
            var datasetsNode = new TreeNode(CommonResources.ExpressionEditorDatasets);

            foreach (DataSet dataSet in _report.Report.DataSets)
            {
                var isShared = dataSet.SharedDataSet != null;
                // The loop ends at the first dataset that is neither shared nor bound to a known
                // data source. The node is returned holding only the datasets listed before it.
                if ((GetDataSource(dataSet.Query.DataSourceName) == null) && !isShared)
                {
                    return datasetsNode;
                }

                var datasetNode = new TreeNode(dataSet.Name);
                FillFieldsNodeImpl(datasetNode, dataSet, DatasetsNode);
                datasetsNode.Nodes.Add(datasetNode);
            }

            return datasetsNode;
        }

        /// <summary>
        /// Builds one child per field through the supplied converter, which lets the same loop
        /// produce different node shapes.
        /// </summary>
        private void FillFieldsNodeImpl(TreeNode treeNode, DataSet dataSet, Func<Field, string, TreeNode> convert)
        {
            foreach (Field field in dataSet.Fields)
            {
                treeNode.Nodes.Add(convert(field, dataSet.Name));
            }
        }

        /// <summary>
        /// For a numeric field named Amount in dataset Sales, the label is "Sum(Amount)", and the
        /// value wraps the field expression as Sum(expression, "Sales").
        /// </summary>
        private TreeNode DatasetsNode(Field field, string datasetName)
        {
            string fieldPrefix = GetDataSetFieldPrefix(field);
            string label = string.Format(CultureInfo.InvariantCulture, "{0}({1})", fieldPrefix, field.Name);
            string value = string.Format(CultureInfo.InvariantCulture, "{0}({1}, \"{2}\")", fieldPrefix, Utils.GenerateFieldValueExpression(field.Name), datasetName);
            var node = new TreeNode(label);
            var nodeInfo = new ExpressionNodeInfo(value, string.Empty);
            node.Tag = nodeInfo;
            return node;
        }

        private TreeNode FieldsNode(Field field, string datasetname)
        {
            string label = field.Name;
            string value = string.Format(CultureInfo.InvariantCulture, "{0}", Utils.GenerateFieldValueExpression(field.Name));
            var node = new TreeNode(label);
            var nodeInfo = new ExpressionNodeInfo(value, string.Empty);
            node.Tag = nodeInfo;
            return node;
        }

        /// <summary>
        /// Returns null rather than an empty node when the report has no theme service, no attached
        /// theme or no theme constants, and the caller then skips the group.
        /// </summary>
        private TreeNode FillThemeConstantsNode()
        {
            ITheme themeService = _report.Site.GetService(typeof(ITheme)) as ITheme;
            if ((themeService == null) || !themeService.ThemeAttached)
            {
                return null;
            }

            Theme theme = themeService.Theme;
            if ((theme == null) || theme.ConstantsDictionary.Count == 0)
            {
                return null;
            }

            var themeNode = new TreeNode(CommonResources.ExpressionEditorTheme);
            var constantsNode = new TreeNode(CommonResources.ExpressionEditorConstants);
            themeNode.Nodes.Add(constantsNode);
            foreach (KeyValuePair<string, ThemeConstant> pair in theme.ConstantsDictionary)
            {
                // Constants are inserted by key as Theme.Constants("key"), and the constant's
                // description becomes the node's Description.
                string value = string.Format(CultureInfo.InvariantCulture, "Theme.Constants(\"{0}\")", pair.Key);
                var node = new TreeNode(pair.Key)
                {
                    Tag = new ExpressionNodeInfo(value, pair.Value.Description)
                };
                constantsNode.Nodes.Add(node);
            }

            return themeNode;
        }

        /// <summary>
        /// Picks the first expressionNode element whose name attribute equals the given name. A
        /// matching element must exist, because CreateNode reads attributes from it directly.
        /// </summary>
        private static TreeNode CreateExpressionNode(XContainer root, string name, string label)
        {
            return CreateNode(root.Elements("expressionNode").FirstOrDefault(x => (string)x.Attribute("name") == name), label);
        }

        private static TreeNode CreateNode(XElement node, string label)
        {
            // A non-empty label overrides the XML caption. Child nodes pass null, so they always
            // use their caption.
            string nodeLabel = string.IsNullOrEmpty(label) ? (string)node.Attribute("caption") : label;
            string nodeValue = (string)node.Element("value");
            string nodeDescription = (string)node.Element("description");

            var tn = new TreeNode(nodeLabel)
            {
                Tag = new ExpressionNodeInfo(nodeValue ?? string.Empty, nodeDescription ?? string.Empty),
                Name = (string)node.Attribute("name"),
            };

            XElement subNodes = node.Element("nodes");
            if (subNodes != null)
            {
                // Recurses into every child element of "nodes" whatever its element name, so the
                // XML nesting depth sets the tree depth.
                foreach (TreeNode treeNode in subNodes.Elements().Select(e => CreateNode(e, null)))
                {
                    tn.Nodes.Add(treeNode);
                }
            }
            return tn;
        }

        /// <summary>
        /// Must run before any selection change, because UpdateExpressionHelper and PutRowValue use
        /// the table and resource dictionary built here.
        /// </summary>
        private void PopulateExpressionHelper()
        {
            _exprHelperTable = new DataTable("Helpers");
            // Loads this class's resource set for the current UI culture, falling back to parent
            // cultures. Only entries whose key and value are both strings are kept.
            ResourceSet resources = ((ResourceManager)(new ComponentResourceManager(typeof(ExpressionEditor)))).GetResourceSet(System.Threading.Thread.CurrentThread.CurrentUICulture,
                true,
                true);

            _resources = resources.Cast<DictionaryEntry>()
                            .Where(de => de.Key is string && de.Value is string)
                            .ToDictionary(de => (string)de.Key, de => (string)de.Value);

            DataColumn headerColumn = new DataColumn("Header", Type.GetType("System.String"));
            DataColumn valueColumn = new DataColumn("Value", Type.GetType("System.String"));
            _exprHelperTable.Columns.Add(headerColumn);
            _exprHelperTable.Columns.Add(valueColumn);
            // The grid always has exactly three rows, in the fixed order syntax, description and
            // example; the rest of the code addresses them by index 0 to 2.
            DataRow row1 = _exprHelperTable.NewRow();
            DataRow row2 = _exprHelperTable.NewRow();
            DataRow row3 = _exprHelperTable.NewRow();
            _exprHelperTable.Rows.Add(row1);
            _exprHelperTable.Rows.Add(row2);
            _exprHelperTable.Rows.Add(row3);
            exprHelp.DataSource = _exprHelperTable;
            // The header and default resource keys must exist, because the dictionary indexer
            // throws on a missing key.
            row1["Header"] = _resources["TextOfSyntaxRowHeader"];
            row2["Header"] = _resources["TextOfDescriptionRowHeader"];
            row3["Header"] = _resources["TextOfExampleRowHeader"];
            PutRowValue(0, _resources["DefaultHelperValue"]);
            PutRowValue(1, _resources["DefaultHelperValue"]);
            PutRowValue(2, _resources["DefaultHelperValue"]);
            var font = exprHelp.Font;
            // Bold, right-aligned headers in the first column; the second column wraps and fills
            // the remaining width.
            exprHelp.Columns[0].DefaultCellStyle.Font = new System.Drawing.Font(font, System.Drawing.FontStyle.Bold);
            exprHelp.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopRight;
            exprHelp.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            exprHelp.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            exprHelp.Columns[1].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            exprHelp.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            exprHelp.Refresh();
        }

        private void UpdateExpressionHelper()
        {
            DataRow syntaxRow = _exprHelperTable.Rows[0];
            DataRow descriptionRow = _exprHelperTable.Rows[1];
            DataRow exampleRow = _exprHelperTable.Rows[2];
            TreeNode selectedNode = tvFields.SelectedNode;
            string functionName;
            if (selectedNode != null)
            {
                // Removes whitespace and parentheses and lowercases the name, so a node named "A
                // B(C)" gives "abc". Nodes built outside CreateNode have an empty Name and
                // therefore search for "::syntax".
                functionName = Regex.Replace(selectedNode.Name, @"(\s+|\(|\))", "").ToLower();
                // The "+" under Concatenation would otherwise have the same key as the arithmetic
                // "+", so it is mapped to a separate help entry.
                if (selectedNode.FullPath == @"Operations\Concatenation\+")
                {
                    functionName = @"add";
                }
            }
            else
            {
                PutRowValue(0, _resources["DefaultHelperValue"]);
                PutRowValue(1, _resources["DefaultHelperValue"]);
                PutRowValue(2, _resources["DefaultHelperValue"]);
                return;
            }

            // Takes the first resource whose lowercased key contains ":name:syntax", and likewise
            // for the description and example. When none matches, the default pair gives a null
            // value and PutRowValue hides that row.
            PutRowValue(0, _resources.FirstOrDefault(p => p.Key.ToLower().Contains(@":"+functionName+@":syntax")).Value);
            PutRowValue(1, _resources.FirstOrDefault(p => p.Key.ToLower().Contains(@":"+functionName+@":description")).Value);
            PutRowValue(2, _resources.FirstOrDefault(p => p.Key.ToLower().Contains(@":"+functionName+@":example")).Value);

            // Row heights are recomputed for the new text, ignoring header cells, before
            // repainting.
            exprHelp.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
            exprHelp.Refresh();
        }

        /// <summary>
        /// The grid's currency manager is suspended around each change because a bound row at the
        /// current position cannot be hidden while binding is active. An empty value still writes
        /// the default text to the cell, but the row is hidden, so lookups that find no help entry
        /// collapse the grid instead of showing blanks. Mono keeps the position while binding is
        /// suspended and refuses to hide the row there, so the position first moves to the next row.
        /// </summary>
        private void PutRowValue(int rowNumber, string value)
        {
            CurrencyManager cm = (CurrencyManager)exprHelp.BindingContext[exprHelp.DataSource];
            cm.SuspendBinding();
            _exprHelperTable.Rows[rowNumber]["Value"] = value;
            if (string.IsNullOrEmpty(value))
            {
                _exprHelperTable.Rows[rowNumber]["Value"] = _resources["DefaultHelperValue"];
                // The position moves one row ahead and wraps with the modulo. With three rows,
                // position 2 moves to 0 and position 0 moves to 1.
                if (cm.Position == rowNumber)
                    cm.Position = (rowNumber + 1) % cm.Count;
                exprHelp.Rows[rowNumber].Visible = false;
            }
            else
            {
                exprHelp.Rows[rowNumber].Visible = true;
            }
            cm.ResumeBinding();
        }

        private DataTable _exprHelperTable;

        /// <summary>
        /// Integer and float fields get Sum; every other result type gets First.
        /// </summary>
        private static string GetDataSetFieldPrefix(Field field)
        {
            switch (field.Value.ResultType)
            {
                case GrapeCity.Enterprise.Data.Expressions.ExpressionResultType.Integer:
                case GrapeCity.Enterprise.Data.Expressions.ExpressionResultType.Float:
                    return @"Sum";
            }

            return @"First";
        }

        /// <summary>
        /// Returns null when no data source has exactly this name; FillDatasetsNode treats that as
        /// an unbound dataset unless it is shared.
        /// </summary>
        private DataSource GetDataSource(string dataSourceName)
        {
            return _report.Report.DataSources.Cast<DataSource>().FirstOrDefault(dataSource => dataSource.Name == dataSourceName);
        }

        private Dictionary<string, string> _resources;
    }
}
