/*
 * Lets a user build a report expression: a tree of insertable items on the left, an expression
 * text box on the right, and a three-row syntax/description/example help grid below. One of the
 * Initialize overloads or InitializeDvChartEditor fills the tree from the ExpressionFields
 * resource XML and from the report model (parameters, slicers, fields, datasets, theme constants,
 * report part properties). Each selectable tree node carries an ExpressionNodeInfo in its Tag.
 * Selecting a node stores that info in _nodeInfo and enables the Insert, Append and Replace
 * buttons, which splice its Value into the text box. UpdateExpressionHelper reads the rows that
 * PopulateExpressionHelper creates, so the host- and context-based initializers build the help
 * table after filling the tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Globalization;
using System.Xml.Linq;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Model;
using GrapeCity.QuaveRen.Rdl.Themes;
using GrapeCity.QuaveRen.Viewer.Win;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors
{
	/// <summary>
	/// Expression editor dialog.
	/// </summary>
	internal sealed partial class ExpressionEditor : UserControl
	{
		/// <summary>
		/// Text used when the expression is null or empty; the Expression setter then puts the
		/// caret after it.
		/// </summary>
		private const string DefaultExpressionText = "=";
		/// <summary>
		/// A bare line feed; ReplaceNewLineSymbols turns it into Environment.NewLine when the text
		/// has no full newline.
		/// </summary>
		private const string RichTextBoxNewLine = "\n";
		/// <summary>
		/// Height of the help grid at 96 DPI; OnPaint scales it to the current DPI before sizing
		/// the split.
		/// </summary>
		private const int defaultExprHelpHeightAt96Dpi = 70;

		/// <summary>
		/// Info of the last selected or double-clicked node that had a Tag; the text-splicing
		/// methods read its Value.
		/// </summary>
		private ExpressionNodeInfo _nodeInfo;
		private PageReport _report;
		private IDataSet _dataSet;
		private readonly IServiceProvider _serviceProvider;
		private readonly IControlRendering _controlRendering;
		/// <summary>
		/// Three-row table (syntax, description, example) bound to exprHelp; rows are addressed by
		/// index 0, 1 and 2.
		/// </summary>
		private DataTable _exprHelperTable;
		/// <summary>
		/// String-valued resources of this control, keyed by resource name, used for the help row
		/// headers and texts.
		/// </summary>
		private Dictionary<string, string> _resources;
		private readonly Container components;
		/// <summary>
		/// Designer of the report; only its SlicersEnabled flag is read, to decide whether a
		/// Slicers node is shown.
		/// </summary>
		private ReportDesigner _reportDesigner;

		#region Controls

		private SplitContainer splitContainer;
		private TableLayoutPanel tableLayoutPanel;
		private FlowLayoutPanel pnlButtonbar;
		private DataGridView exprHelp;
		private TreeView tvFields;
		private TextBoxEx tbExpression;
		private Label lblField;
		private Label lblExpression;
		private ButtonEx btnReplace;
		private ButtonEx btnAppend;
		private ButtonEx btnInsert;

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public ExpressionEditor(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;
			// Created before InitializeComponent because that method uses it for the label font
			// and the DPI-scaled button size.
			_controlRendering = new ControlRendering(serviceProvider);

			InitializeComponent();
			Font = DefaultFontFactory.DefaultWinFormsFont;
			Paint += OnPaint;
			// Set after InitializeComponent, since the setter writes to tbExpression, which is
			// created there.
			Expression = DefaultExpressionText;
		}

		/// <summary>
		/// Runs on the first paint only, because it unsubscribes itself, and then gives the bottom
		/// panel a DPI-scaled height. For example, if the scaling turns 70 into 105, a 400-pixel
		/// split container with a 4-pixel splitter gets a distance of 400 - 4 - 105 = 291.
		/// </summary>
		private void OnPaint(object sender, PaintEventArgs e)
		{
			Paint -= OnPaint;

			// this must be called inside Paint event handler because some UI automation issues
			OnPaint(e);

			splitContainer.SplitterDistance = splitContainer.Height - splitContainer.SplitterWidth
			                                  - _controlRendering.ScaleToCurrentDpiY(defaultExprHelpHeightAt96Dpi);
		}

		/// <summary>
		/// Removes the node that DesignerHelpers.FindByText returns for the given text from its
		/// parent's collection; nothing happens when no node is found.
		/// </summary>
		internal void RemoveNode(string name)
		{
			var treeNode = DesignerHelpers.FindByText(tvFields.Nodes, name);
			if (treeNode != null)
			{
				treeNode.Parent.Nodes.Remove(treeNode);
			}
		}

		/// <summary>
		/// Initialize expression editor dialog.
		/// </summary>
		/// <param name="context">Type descriptor context.</param>
		public void InitializeDvChartEditor(ITypeDescriptorContext context, IDesignerHost host)
		{
			// The converter type chooses the tree content: template tokens for chart templates,
			// otherwise the Chart, Operations and Parameters nodes.
			var converter = context.PropertyDescriptor.Converter;

			_report = host.RootComponent as PageReport;

			if (converter.GetType() == typeof(DvChartTemplateConverter))
			{
				var rootElement = XDocument.Parse(CommonResources.ExpressionFields).Root;

				tvFields.Nodes.Add(CreateExpressionNode(rootElement, "Chart Template Tokens"));

				var texts = new List<string>();
				// Tokens come from the text encodings of the parent plot: label-text targets for a
				// plot-labels designer, tooltip-text targets for a plot designer. Only the caption
				// of the first field item is used, so a caption "Sales" yields the token
				// "{Sales}".
				if (context.Instance is Designers.DvChart.PlotLabelsDesigner plotLabelsDesigner)
					texts = plotLabelsDesigner.Parent.Encodings.Texts.Where(x => x.Target == DV.TextEncodingTarget.LabelText).Select(x => "{" + x.Field.Items[0].Caption + "}").ToList();
				else if (context.Instance is Designers.DvChart.PlotDesigner plotDesigner)
					texts = plotDesigner.Component.Encodings.Texts.Where(x => x.Target == DV.TextEncodingTarget.ToolTipText).Select(x => "{" + x.Field.Items[0].Caption + "}").ToList();

				// The "Text Encoding Fields" node is added only when at least one token was found.
				if (texts.Count > 0)
				{
					var textsNode = new TreeNode("Text Encoding Fields");
					foreach (var text in texts)
					{
						var textNode = new TreeNode(text);
						textNode.Tag = new ExpressionNodeInfo(text);
						textsNode.Nodes.Add(textNode);
					}
					tvFields.Nodes.Add(textsNode);
				}
			}
			else
			{
				var rootElement = XDocument.Parse(CommonResources.ExpressionFields).Root;

				var createExpressionNode = CreateExpressionNode(rootElement, "Chart");
				tvFields.Nodes.Add(createExpressionNode);
				tvFields.Nodes.Add(CreateExpressionNode(rootElement, "Operations"));
				tvFields.Nodes.Add(FillParametersNode());
			}

			// Buttons stay disabled until a node with a non-empty value is selected.
			PopulateExpressionHelper();

			EnableExpressionButtons(false);
		}

		/// <summary>
		/// Initialize expression editor dialog.
		/// </summary>
		/// <param name="designerHost">Designer host for current report.</param>
		/// <param name="constants">Collection of constant expressions.</param>
		public void Initialize(IDesignerHost designerHost, ICollection constants, string[] expressionNodeFilter = null)
		{
			// Returns early without a host or selection service, leaving the tree empty and the
			// help table unbuilt.
			if (designerHost == null)
				return;

			_report = designerHost.RootComponent as PageReport;
			_reportDesigner = designerHost.GetDesigner(_report.Report) as ReportDesigner;
			var selectionService = designerHost.GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
				return;
			// The report item is the primary selection, or the parent of a selected child element.
			var reportItem = selectionService.PrimarySelection as ReportItem;
			if (reportItem == null)
			{
				var rptItemChild = selectionService.PrimarySelection as IReportItemChild;
				if (rptItemChild != null)
					reportItem = rptItemChild.Parent;
			}
			PopulateFieldsTree(reportItem, constants, expressionNodeFilter);
			
			PopulateExpressionHelper();

			EnableExpressionButtons(false);
		}

		/// <summary>
		/// Initialize expression editor dialog.
		/// </summary>
		/// <param name="context">Type descriptor context.</param>
		public void Initialize(ITypeDescriptorContext context)
		{
			// The property descriptor supplies both the node filter attribute and the constants.
			if (context == null)
				throw new ArgumentNullException("context");
			PropertyDescriptor descriptor = context.PropertyDescriptor;
			var expressionNodeFilter = descriptor?.Attributes[typeof(ExpressionNodeFilterAttribute)] as ExpressionNodeFilterAttribute;

			ICollection constants = null;
			descriptor = context.PropertyDescriptor;
			// Constants are taken only when the converter offers standard values and the editor
			// attribute is absent or allows FillConstants. Each value is converted to its string
			// form, which FillConstantsNode then parses.
			if (descriptor != null && descriptor.Converter.GetStandardValuesSupported(context))
			{
				ExpressionEditorAttribute attr = descriptor.Attributes[typeof(ExpressionEditorAttribute)] as ExpressionEditorAttribute;
				if (attr == null || attr.FillConstants)
					constants = descriptor.Converter.GetStandardValues(context);

				if (constants != null)
					constants = constants.Cast<object>().Select(x => descriptor.Converter.ConvertToString(context, x)).ToArray();
			}
			// The report item is the instance itself, or else the parent of a child element. A
			// custom edited element overrides that with its custom report item.
			var reportItem = context.Instance as ReportItem;
			if (reportItem == null)
			{
				var reportItemChild = context.Instance as IReportItemChild;
				if (reportItemChild != null)
					reportItem = reportItemChild.Parent;
				var customEditedElement = context.Instance as CustomEditedElement;
			if (customEditedElement != null)
					reportItem = customEditedElement.CustomReportItem;
			}

			var designerHost = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
			if (designerHost == null)
				return;
			_report = designerHost.RootComponent as PageReport;
			_reportDesigner = designerHost.GetDesigner(_report.Report) as ReportDesigner;

			PopulateFieldsTree(reportItem, constants, expressionNodeFilter?.Nodes);

			PopulateExpressionHelper();

			EnableExpressionButtons(false);
		}

		/// <summary>
		/// Initialize expression editor
		/// </summary>
		internal void Initialize()
		{
			// Builds only the tree; no help table is created by this overload.
			PopulateFieldsTree();
		}

		/// <summary>
		/// Initialize expression editor
		/// </summary>
		/// <param name="dataSet">Data set whose fields are listed.</param>
		internal void Initialize(IDataSet dataSet)
		{
			// Set before building the tree so FillFieldsNode lists this dataset instead of looking
			// one up from the report.
			_dataSet = dataSet;
			Initialize();
		}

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
		/// Lays out a horizontal split container: the top half is a three-column table with the
		/// tree (50%), an auto-sized column of Insert, Append and Replace buttons, and the
		/// expression box (50%); the bottom half holds the read-only help grid. Buttons are 100 by
		/// 24 scaled to the current DPI, and the text box accepts up to 1,000,000 characters. The
		/// chained assignment on the cell style font also sets this control's Font, which the
		/// constructor afterwards replaces with the default WinForms font.
		/// </summary>
		private void InitializeComponent()
		{
			var controlInfo = _controlRendering.ControlInfo(typeof(LabelEx));

			var dataGridViewCellStyle = new DataGridViewCellStyle();

			splitContainer = new SplitContainer();
			tableLayoutPanel = new TableLayoutPanel();
			pnlButtonbar = new FlowLayoutPanel();
			tvFields = new TreeView();
			lblExpression = new LabelEx(_serviceProvider);
			lblField = new LabelEx(_serviceProvider);
			btnInsert = new ButtonEx(_serviceProvider);
			btnAppend = new ButtonEx(_serviceProvider);
			btnReplace = new ButtonEx(_serviceProvider);
			tbExpression = new TextBoxEx(_serviceProvider);
			exprHelp = new DataGridView();
			((System.ComponentModel.ISupportInitialize)(exprHelp)).BeginInit();
			this.SuspendLayout();

			// 
			// lblExpression
			// 
			lblExpression.AutoSize = true;
			lblExpression.Name = "lblExpression";
			lblExpression.TabIndex = 1;
			lblExpression.Text = ExpressionEditorResources.ExpressionEditorExpressionText;
			lblExpression.Dock = DockStyle.Top;
			// 
			// lblField
			// 
			lblField.AutoSize = true;
			lblField.Name = "lblField";
			lblField.TabIndex = 0;
			lblField.Text = ExpressionEditorResources.ExpressionEditorFieldsText;
			lblField.Dock = DockStyle.Top;
			// 
			// tvFields
			// 
			tvFields.Dock = DockStyle.Fill;
			tvFields.Font = controlInfo.Font;
			tvFields.HideSelection = false;
			tvFields.ImageIndex = -1;
			tvFields.Name = "tvFields";
			tvFields.SelectedImageIndex = -1;
			tvFields.TabIndex = 1;
			tvFields.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvFields_AfterSelect);
			tvFields.DoubleClick += new System.EventHandler(tvFields_DoubleClick);
			// 
			// tbExpression
			// 
			tbExpression.Dock = DockStyle.Fill;
			tbExpression.Multiline = true;
			tbExpression.Name = "tbExpression";
			tbExpression.TabIndex = 4;
			tbExpression.Text = "";
			tbExpression.MaxLength = 1000000;
			// 
			// btnInsert
			// 
			var buttonSize = new Size(_controlRendering.ScaleToCurrentDpiX(100), _controlRendering.ScaleToCurrentDpiY(24));
			btnInsert.Name = "btnInsert";
			btnInsert.Width = buttonSize.Width;
			btnInsert.Height = buttonSize.Height;
			btnInsert.TabIndex = 1;
			btnInsert.Text = ExpressionEditorResources.ExpressionEditorInsertButtonText;
			btnInsert.Click += new System.EventHandler(btnInsert_Click);
			// 
			// btnAppend
			// 
			btnAppend.Name = "btnAppend";
			btnAppend.Width = buttonSize.Width;
			btnAppend.Height = buttonSize.Height;
			btnAppend.TabIndex = 2;
			btnAppend.Text = ExpressionEditorResources.ExpressionEditorAppendButtonText;
			btnAppend.Click += new System.EventHandler(btnAppend_Click);
			// 
			// btnReplace
			// 
			btnReplace.Name = "btnReplace";
			btnReplace.Width = buttonSize.Width;
			btnReplace.Height = buttonSize.Height;
			btnReplace.TabIndex = 0;
			btnReplace.Text = ExpressionEditorResources.ExpressionEditorReplaceButtonText;
			btnReplace.Click += new System.EventHandler(btnReplace_Click);
			// 
			// pnlButtonbar
			// 
			pnlButtonbar.AutoSize = true;
			pnlButtonbar.Dock = DockStyle.Top;
			pnlButtonbar.FlowDirection = FlowDirection.TopDown;
			pnlButtonbar.Padding = new Padding() { Top = 8 };
			pnlButtonbar.AccessibleName = nameof(pnlButtonbar);
			pnlButtonbar.Controls.AddRange(new ButtonEx[] { btnInsert, btnAppend, btnReplace});
			// 
			// tableLayoutPanel
			// 
			tableLayoutPanel.Dock = DockStyle.Fill;
			tableLayoutPanel.Name = nameof(tableLayoutPanel);
			tableLayoutPanel.ColumnCount = 3;
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tableLayoutPanel.RowCount = 2;
			tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel.Controls.Add(lblField, 0, 0);
			tableLayoutPanel.Controls.Add(tvFields, 0, 1);
			tableLayoutPanel.Controls.Add(pnlButtonbar, 1, 1);
			tableLayoutPanel.Controls.Add(lblExpression, 2, 0);
			tableLayoutPanel.Controls.Add(tbExpression, 2, 1);
			// 
			// exprHelp
			// 
			exprHelp.AllowUserToAddRows = false;
			exprHelp.AllowUserToDeleteRows = false;
			exprHelp.AllowUserToResizeColumns = false;
			exprHelp.AllowUserToResizeRows = false;
			exprHelp.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			exprHelp.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			exprHelp.BackgroundColor = System.Drawing.SystemColors.Control;
			exprHelp.BorderStyle = BorderStyle.None;
			exprHelp.CellBorderStyle = DataGridViewCellBorderStyle.None;
			exprHelp.ColumnHeadersVisible = false;
			dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle.Font = this.Font = controlInfo.Font;
			dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle.WrapMode = DataGridViewTriState.False;
			exprHelp.DefaultCellStyle = dataGridViewCellStyle;
			exprHelp.Dock = DockStyle.Fill;
			exprHelp.Enabled = false;
			exprHelp.Name = "exprHelp";
			exprHelp.RowHeadersVisible = false;
			exprHelp.ScrollBars = ScrollBars.None;
			exprHelp.SelectionMode = DataGridViewSelectionMode.CellSelect;
			exprHelp.ShowEditingIcon = false;
			exprHelp.TabIndex = 0;
			// 
			// splitContainer
			// 
			splitContainer.Dock = DockStyle.Fill;
			splitContainer.Name = "splitContainer";
			splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			splitContainer.Panel1.Controls.Add(tableLayoutPanel);
			splitContainer.Panel2.Controls.Add(exprHelp);
			// 
			// ExpressionEditor
			// 
			Controls.Add(splitContainer);
			Name = "ExpressionEditor";
			((System.ComponentModel.ISupportInitialize)(exprHelp)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Nodes without a Tag, such as plain category nodes, disable the buttons and leave
		/// _nodeInfo unchanged. A tagged node with an empty Value also disables them.
		/// </summary>
		private void tvFields_AfterSelect(object sender, TreeViewEventArgs e)
		{
			bool bEnabled = false;

			if (e.Node.Tag != null)
			{
				_nodeInfo = (ExpressionNodeInfo)e.Node.Tag;
				bEnabled = (_nodeInfo.Value.Length > 0);
			}

			EnableExpressionButtons(bEnabled);

			UpdateExpressionHelper();
		}

		/// <summary>
		/// Double-clicking a tagged node with a non-empty value has the same effect as the Append
		/// button.
		/// </summary>
		private void tvFields_DoubleClick(object sender, EventArgs e)
		{
			TreeNode curNode = tvFields.SelectedNode;

			if (curNode == null || curNode.Tag == null)
				return;

			_nodeInfo = (ExpressionNodeInfo)curNode.Tag;
			if (_nodeInfo.Value.Length > 0)
			{
				AppendText();
			}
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

		/// <summary>
		/// Gets or sets the expression.
		/// </summary>
		public string Expression
		{
			get => tbExpression.Text;
			set
			{
				value = string.IsNullOrEmpty(value) ? DefaultExpressionText : value;
				tbExpression.Text = ReplaceNewLineSymbols(value);

				if (value == DefaultExpressionText)
				{
					tbExpression.SelectionStart = 1;
				}
			}
		}

		/// <summary>
		/// Text that already contains Environment.NewLine is returned unchanged; otherwise each
		/// bare line feed is replaced, so "=A\n+B" becomes "=A\r\n+B" where the platform newline is
		/// CRLF.
		/// </summary>
		private static string ReplaceNewLineSymbols(string val)
		{
			if (val.Contains(Environment.NewLine))
				return val;
			if (val.Contains(RichTextBoxNewLine))
				return val.Replace(RichTextBoxNewLine, Environment.NewLine);
			return val;
		}

		private void EnableExpressionButtons(bool enabled)
		{
			btnAppend.Enabled
                = btnInsert.Enabled
			    = btnReplace.Enabled
                = enabled;
		}

		/// <summary>
		/// Adds the value at the end with no separator, then moves the caret to the end and focuses
		/// the box.
		/// </summary>
		private void AppendText()
		{
			tbExpression.AppendText(_nodeInfo.Value);
			tbExpression.SelectionStart = tbExpression.Text.Length;
			tbExpression.Focus();
		}

		/// <summary>
		/// Pads the value with one space on each side and inserts it at SelectionStart without
		/// removing any selected text. For example, with text "=A", the caret at 2 and value "+",
		/// the result is "=A + " with the caret at 5.
		/// </summary>
		private void InsertText()
		{
			string insertString = String.Format(" {0} ", _nodeInfo.Value);
			int position = tbExpression.SelectionStart;
			tbExpression.Text = tbExpression.Text.Insert(position, insertString);
			tbExpression.SelectionStart = position + insertString.Length;
			tbExpression.Focus();
		}

		/// <summary>
		/// Discards the current text and writes "=" followed by the node value.
		/// </summary>
		private void ReplaceText()
		{
			tbExpression.Text = "=" + _nodeInfo.Value;
			tbExpression.SelectionStart = tbExpression.Text.Length;
			tbExpression.Focus();
		}

		/// <summary>
		/// Top-level order: Constants, Globals, Parameters, Slicers (only when enabled), Fields,
		/// Datasets, Operations, Common Functions, Document Map, Theme. The filter removes matching
		/// child nodes of Common Functions and Document Map by text, and leaves out the whole
		/// Document Map node when it contains "Document Map".
		/// </summary>
		private void PopulateFieldsTree(ReportItem reportItem, ICollection constants, string[] filter = null)
		{
			var rootElement = XDocument.Parse(CommonResources.ExpressionFields).Root;
			tvFields.Nodes.Add(FillConstantsNode(constants));
			tvFields.Nodes.Add(CreateExpressionNode(rootElement, "Globals", ExpressionEditorResources.ExpressionEditorCommonValues));
			tvFields.Nodes.Add(FillParametersNode());
			if (_reportDesigner?.SlicersEnabled ?? false)
				tvFields.Nodes.Add(FillSlicersNode());
			tvFields.Nodes.Add(FillFieldsNode(reportItem));
			tvFields.Nodes.Add(FillDatasetsNode());
			tvFields.Nodes.Add(CreateExpressionNode(rootElement, "Operations"));
			tvFields.Nodes.Add(CreateExpressionNode(rootElement, "Common Functions", null, filter));
			if (filter == null || !filter.Contains("Document Map"))
				tvFields.Nodes.Add(CreateExpressionNode(rootElement, "Document Map", ExpressionEditorResources.ExpressionEditorDocumentMap, filter));
			var theme = FillThemeConstantsNode();
			if (theme != null)
				tvFields.Nodes.Add(theme);

			if (reportItem == null)
				return;

			// A report part whose ReportItemName equals the item's name adds a Report Part
			// Properties node.
			var parts = _report.Report.ReportParts;
			ReportPart reportPart = null;
			if (parts != null)
				reportPart = parts.FirstOrDefault(x => x.ReportItemName == reportItem.Name);

			if (reportPart != null)
			{
				tvFields.Nodes.Add(FillReportPartProperties(reportPart));
			}
		}

		private void PopulateFieldsTree()
		{
			XElement rootElement = XDocument.Parse(CommonResources.ExpressionFields).Root;
			tvFields.Nodes.Add(CreateExpressionNode(rootElement, "Globals", ExpressionEditorResources.ExpressionEditorCommonValues));
			// The null report item makes FillFieldsNode rely on _dataSet.
			if (_dataSet != null)
				tvFields.Nodes.Add(FillFieldsNode((ReportItem)null));
			tvFields.Nodes.Add(CreateExpressionNode(rootElement, "Operations"));
			tvFields.Nodes.Add(CreateExpressionNode(rootElement, "Common Functions"));
		}

		/// <summary>
		/// Each constant's string serves as both label and value unless it matches
		/// constantFieldRegex. For "=Fields!Amount.Value" the label becomes "Amount" and the value
		/// "Fields!Amount.Value", without the leading "=". With null constants an empty node is
		/// returned.
		/// </summary>
		private TreeNode FillConstantsNode(ICollection constants)
		{
			var constantsNode = new TreeNode(ExpressionEditorResources.ExpressionEditorConstants);

			if (constants != null)
			{
					foreach (var item in constants)
					{
						var label = item.ToString();
						var val = label;

						// All mappings will use the field name in the label, but the field expression
						// for the value so we'll swap them out if needed.
						System.Text.RegularExpressions.Match m = constantFieldRegex.Match(label);
						if (m.Success)
						{
							val = m.Groups["FieldExpression"].Value;
							label = m.Groups["FieldName"].Value;
						}

						var node = new TreeNode(label);
						var info = new ExpressionNodeInfo(val);
						node.Tag = info;
						constantsNode.Nodes.Add(node);
					}
			}
			return constantsNode;
		}

		/// <summary>
		/// Each parameter inserts "Parameters!Name.Value"; for a parameter Region that is
		/// "Parameters!Region.Value".
		/// </summary>
		private TreeNode FillParametersNode()
		{
			var node = new TreeNode(CommonResources.Parameters);

			if (_report.Report.ReportParameters.Count == 0)
				return node;

			foreach (var unit in _report.Report.ReportParameters)
			{
				var unitNode = new TreeNode(unit.Name);
				var info = new ExpressionNodeInfo(String.Format(CultureInfo.InvariantCulture, "Parameters!{0}.Value", unit.Name));
				unitNode.Tag = info;
				node.Nodes.Add(unitNode);
			}

			return node;
		}

		/// <summary>
		/// For a slicer named Year this yields "Slicers!Year.Value", formatted with the invariant
		/// culture.
		/// </summary>
		internal static string BuildSlicerExpression(string slicerName) => string.Format(CultureInfo.InvariantCulture, "Slicers!{0}.Value", slicerName);

		private TreeNode FillSlicersNode()
		{
			TreeNode slicersNode = new TreeNode(CommonResources.Slicers);
			int countSlicers = _report.Report.ReportSlicers.Count;
			if (countSlicers == 0)
				return slicersNode;
			slicersNode.Nodes.AddRange(_report.Report.ReportSlicers.Select(slicer =>
				new TreeNode(slicer.Name){Tag = new ExpressionNodeInfo(BuildSlicerExpression(slicer.Name))}).ToArray());
			return slicersNode;
		}

		/// <summary>
		/// Uses _dataSet when set, else the dataset bound to the report item. The header reads
		/// "Fields (Name)", or just "Fields" with no children when no dataset is found.
		/// </summary>
		private TreeNode FillFieldsNode(ReportItem reportItem)
		{
			IDataSet dataSet = _dataSet;
			if (dataSet == null)
				dataSet = GetDataSetFromReport(reportItem);

			string text = CommonResources.Fields;
			if (dataSet == null)
				return new TreeNode(text);
			text = $"{text} ({dataSet.Name})";

			var node = new TreeNode(text);

			foreach (var field in DesignerHelpers.GetVisibleDataSetFields(_report.Report, dataSet))
			{
				var fieldNode = new TreeNode(field.Name);
				var info = new ExpressionNodeInfo(String.Format(CultureInfo.InvariantCulture, "{0}", DesignerHelpers.GenerateFieldValueExpression(field.Name)));
				fieldNode.Tag = info;
				node.Nodes.Add(fieldNode);
			}

			return node;
		}

		/// <summary>
		/// Each part property inserts "PartProperties!Name.Value" and shows its own description
		/// with a shared example text.
		/// </summary>
		private TreeNode FillReportPartProperties(ReportPart reportPart)
		{
			var reportPartPropertyNode = new TreeNode(ExpressionEditorResources.ReportPartProperties);
			reportPartPropertyNode.Nodes.AddRange(reportPart.Properties.Select(x =>
			   new TreeNode(x.Name)
			   {
				   Tag = new ExpressionNodeInfo(string.Format(CultureInfo.InvariantCulture, "PartProperties!{0}.Value", x.Name),
				   x.Description, ExpressionEditorResources.ReportPartExpressionExample)
			   }).ToArray());
			return reportPartPropertyNode;
		}

		/// <summary>
		/// A data region, or a custom item that is a data region, is its own container; any other
		/// item uses its parent, and a null item gives a null container. Without a bound name, the
		/// single dataset is used only when the report has exactly one, so two unbound datasets
		/// give null.
		/// </summary>
		private IDataSet GetDataSetFromReport(ReportItem reportItem)
		{
			IReportComponentContainer container;
			switch (reportItem)
			{
				case DataRegion _:
				{
					container = reportItem as IReportComponentContainer;
					break;
				}
				case CustomReportItem customReportItem when customReportItem.IsDataRegion:
				{
					container = reportItem as IReportComponentContainer;
					break;
				}
				default:
					container = reportItem?.Parent;
					break;
			}

			string dataSetName = DesignerHelpers.GetBoundDataSetName(container);
			if (string.IsNullOrEmpty(dataSetName))
			{
				if (_report.Report.DataSets.Count != 1)
					return null;
				dataSetName = _report.Report.DataSets[0].Name;
			}

			return _report.Report.DataSets.Cast<DataSet>().FirstOrDefault(ds => ds.Name == dataSetName);
		}

		/// <summary>
		/// Adds one node per dataset with aggregate entries for its fields. The loop returns the
		/// nodes built so far at the first dataset that has neither a shared dataset nor a
		/// resolvable data source.
		/// </summary>
		private TreeNode FillDatasetsNode()
		{
			TreeNode datasetsNode = new TreeNode(ExpressionEditorResources.ExpressionEditorDatasets);
			foreach (DataSet dataset in _report.Report.DataSets)
			{
				if (dataset.SharedDataSet == null && GetDataSource(dataset) == null)
				{
					return datasetsNode;
				}

				TreeNode datasetNode = new TreeNode(dataset.Name);
				FillFieldsNodeImpl(datasetNode, dataset, DatasetsNode);
				datasetsNode.Nodes.Add(datasetNode);
			}
			return datasetsNode;
		}

		/// <summary>
		/// Adds one child per visible field, built by the convert delegate with the dataset name.
		/// </summary>
		private void FillFieldsNodeImpl(TreeNode treeNode, DataSet dataSet, Func<PageReportModel.Field, string, TreeNode> convert)
		{
			foreach(var fld in DesignerHelpers.GetVisibleDataSetFields(_report.Report, dataSet))
			{
				treeNode.Nodes.Add(convert(fld, dataSet.Name));
			}
		}

		/// <summary>
		/// For a numeric field Amount in dataset Orders the label is "Sum(Amount)" and the value is
		/// "Sum(&lt;field expression&gt;, \"Orders\")"; non-numeric fields use First.
		/// </summary>
		private TreeNode DatasetsNode(PageReportModel.Field field, string datasetName)
		{
			string fieldPrefix = GetDataSetFieldPrefix(field);
			string label =
				String.Format(CultureInfo.InvariantCulture, "{0}({1})",
				                 fieldPrefix, field.Name);
			string value =
				String.Format(CultureInfo.InvariantCulture, "{0}({1}, \"{2}\")",
				                 fieldPrefix, DesignerHelpers.GenerateFieldValueExpression(field.Name), datasetName);

			return new TreeNode(label)
			{
				Tag = new ExpressionNodeInfo(value, string.Empty)
			};
		}

		/// <summary>
		/// Returns null when no theme service exists, no theme is attached, or the theme has no
		/// constants. Otherwise it builds Theme &gt; Constants, where each key inserts
		/// Theme.Constants("Key") and shows the constant's description.
		/// </summary>
		private TreeNode FillThemeConstantsNode()
		{
			ITheme theme = _report.Site.GetService(typeof(ITheme)) as ITheme;
			if (theme == null)
			{
				return null;
			}
			if (theme.ThemeAttached)
			{
				Theme t = theme.Theme;
				if (t != null && t.ConstantsDictionary.Count > 0)
				{
					TreeNode themeNode = new TreeNode(ExpressionEditorResources.ExpressionEditorTheme);
					TreeNode constants = new TreeNode(ExpressionEditorResources.ExpressionEditorConstants);
					themeNode.Nodes.Add(constants);
					foreach (var constant in t.ConstantsDictionary)
					{
						var formula = string.Format(CultureInfo.InvariantCulture, "Theme.Constants(\"{0}\")", constant.Key);
						TreeNode constantNode = new TreeNode(constant.Key);
						constantNode.Tag = new ExpressionNodeInfo(
							formula, constant.Value.Description);
						constants.Nodes.Add(constantNode);
					}
					return themeNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Picks the first expressionNode element whose name attribute equals name and builds its
		/// subtree.
		/// </summary>
		private static TreeNode CreateExpressionNode(XContainer root, string name, string label = null, string[] childNodefilter = null)
		{
			XElement expressionNode = root
				.Elements("expressionNode")
				.FirstOrDefault(x => (string)x.Attribute("name") == name);
			return CreateNode(expressionNode, label, childNodefilter);
		}

		/// <summary>
		/// The label comes from the argument or the caption attribute, and the Tag holds the value
		/// and description elements (empty when absent). The name attribute becomes TreeNode.Name,
		/// which UpdateExpressionHelper uses to look up help resources. Children come recursively
		/// from the nodes element, and the filter drops any child whose text it contains at every
		/// level.
		/// </summary>
		private static TreeNode CreateNode(XElement node, string label, string[] nodefilter = null)
		{
			string nodeLabel = string.IsNullOrEmpty(label) ? (string)node.Attribute("caption") : label;
			string value = (string)node.Element("value");
			string description = (string)node.Element("description");
			TreeNode rootNode = new TreeNode(nodeLabel)
			{
				Tag = new ExpressionNodeInfo(value ?? string.Empty, description ?? string.Empty),
				Name = (string)node.Attribute("name"),
			};
			XElement nodes = node.Element("nodes");
			if (nodes != null)
			{
				foreach(var n in nodes.Elements().Select(e => CreateNode(e, null, nodefilter)))
				{
					if (nodefilter == null || !nodefilter.Contains(n.Text))
						rootNode.Nodes.Add(n);
				}				
			}

			return rootNode;
		}

		/// <summary>
		/// Builds a new table on each call from the resource set for the current UI culture,
		/// including parent cultures, keeping only string entries. The header and default keys are
		/// read with the dictionary indexer, so a missing key throws KeyNotFoundException. Column 0
		/// is bold and right-aligned, while column 1 wraps and fills the remaining width.
		/// </summary>
		private void PopulateExpressionHelper()
		{
			_exprHelperTable = new DataTable("Helpers");

			var resources = new ComponentResourceManager(typeof(ExpressionEditor))
							.GetResourceSet(System.Threading.Thread.CurrentThread.CurrentUICulture, true, true);

			//get only string type resources
			_resources = resources.Cast<DictionaryEntry>().Where(de => de.Key is string && de.Value is string).ToDictionary(de => (string)de.Key, de => (string)de.Value);

			DataColumn dcHeader = new DataColumn("Header", Type.GetType("System.String"));
			DataColumn dcValue = new DataColumn("Value", Type.GetType("System.String"));
			_exprHelperTable.Columns.Add(dcHeader);
			_exprHelperTable.Columns.Add(dcValue);

			DataRow drSyntax = _exprHelperTable.NewRow();
			DataRow drDescription = _exprHelperTable.NewRow();
			DataRow drExample = _exprHelperTable.NewRow();

			_exprHelperTable.Rows.Add(drSyntax);
			_exprHelperTable.Rows.Add(drDescription);
			_exprHelperTable.Rows.Add(drExample);

			exprHelp.DataSource = _exprHelperTable;

			drSyntax["Header"] = _resources["TextOfSyntaxRowHeader"];
			drDescription["Header"] = _resources["TextOfDescriptionRowHeader"];
			drExample["Header"] = _resources["TextOfExampleRowHeader"];

			PutRowValue(0, _resources["DefaultHelperValue"]);
			PutRowValue(1, _resources["DefaultHelperValue"]);
			PutRowValue(2, _resources["DefaultHelperValue"]);

			exprHelp.Columns[0].DefaultCellStyle.Font = new Font(exprHelp.Font, FontStyle.Bold);
			exprHelp.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopRight;
			exprHelp.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
			exprHelp.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
			exprHelp.Columns[1].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			exprHelp.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			exprHelp.Refresh();
		}

		/// <summary>
		/// The node Name with whitespace and parentheses removed and lowercased selects resources
		/// whose lowercase key contains ":name:syntax", ":name:description" or ":name:example". For
		/// example, "Foo (Bar)" becomes "foobar", and the concatenation "+" node maps to "add".
		/// Values carried by the node take precedence; the example row follows the description
		/// test, so a node with its own description shows its own Example.
		/// </summary>
		private void UpdateExpressionHelper()
		{
			string functionName;
			DataRow drSyntax = _exprHelperTable.Rows[0];
			DataRow drDescription = _exprHelperTable.Rows[1];
			DataRow drExample = _exprHelperTable.Rows[2];

			if (tvFields.SelectedNode != null)
			{
				TreeNode selectedNode = tvFields.SelectedNode;
				functionName = Regex.Replace(selectedNode.Name, @"(\s+|\(|\))", "");
				functionName = functionName.ToLower();
				if (selectedNode.FullPath == @"Operations\Concatenation\+")
				{
					functionName = "add";
				}
			}
			else
			{
				PutRowValue(0, _resources["DefaultHelperValue"]);
				PutRowValue(1, _resources["DefaultHelperValue"]);
				PutRowValue(2, _resources["DefaultHelperValue"]);
				return;
			}

			// An untagged node gives a null info, so every help row falls back to a resource
			// lookup.
			var nodeInfo = (ExpressionNodeInfo?)tvFields.SelectedNode.Tag;
			var syntax = string.IsNullOrEmpty(nodeInfo?.Syntax)
				? _resources.FirstOrDefault(p => p.Key.ToLower().Contains(":" + functionName + ":syntax")).Value
				: nodeInfo?.Syntax;
			var description = string.IsNullOrEmpty(nodeInfo?.Description)
				? _resources.FirstOrDefault(p => p.Key.ToLower().Contains(":" + functionName + ":description")).Value
				: nodeInfo?.Description;
			var example = string.IsNullOrEmpty(nodeInfo?.Description)
				? _resources.FirstOrDefault(p => p.Key.ToLower().Contains(":" + functionName + ":example")).Value
				: nodeInfo?.Example;

			PutRowValue(0, syntax);
			PutRowValue(1, description);
			PutRowValue(2, example);

			exprHelp.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
			exprHelp.Refresh();
		}

		/// <summary>
		/// Currency and numeric fields are summed; every other result type uses First.
		/// </summary>
		private static string GetDataSetFieldPrefix(PageReportModel.Field field)
		{
			switch (field.Value.ResultType)
			{
				case Enterprise.Data.Expressions.ExpressionResultType.Currency: // fallthrough
				case Enterprise.Data.Expressions.ExpressionResultType.Numeric:
					return "Sum";
				default:
					return "First";
			}
		}

		/// <summary>
		/// A nested dataset is first resolved to its root dataset; the result is the report data
		/// source whose name matches the query's, or null.
		/// </summary>
		private DataSource GetDataSource(IDataSet dataSet)
		{
			if (dataSet.IsNested())
			{
				dataSet = DataSetUtils.FindRootDataSet(dataSet, _report.Report.DataSets);
			}

			string dataSourceName = dataSet?.Query.DataSourceName;
			return _report.Report.DataSources.FirstOrDefault(dataSource => dataSource.Name == dataSourceName);
		}

		/// <summary>
		/// Matches "=Fields!Name.Value" anywhere in the string, ignoring case. FieldName is \w+, so
		/// names containing spaces or punctuation do not match.
		/// </summary>
		public static Regex constantFieldRegex = new Regex(@"=(?<FieldExpression>Fields\!(?<FieldName>\w+)\.Value)",
			RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

		/// <summary>
		/// Immutable help and insert data for a tree node. The constructor turns each null argument
		/// into an empty string; its parameter order is value, description, example, syntax.
		/// </summary>
		internal struct ExpressionNodeInfo
		{
			private readonly string _value;
			private readonly string _description;
			private readonly string _syntax;
			private readonly string _example;

			public ExpressionNodeInfo(string value, string description = null, string example = null, string syntax = null)
			{
				_value = value ?? string.Empty;
				_description = description ?? string.Empty;
				_syntax = syntax ?? string.Empty;
				_example = example ?? string.Empty;
			}

			public string Value => _value;
			public string Description => _description;
			public string Syntax => _syntax;
			public string Example => _example;
		}
	}
}
