/*
 * A modal designer dialog for choosing a data visualizer kind and editing it in a
 * DataVisualizerPanel, whose result is an expression string. Each constructor finds the report
 * item, either directly or through an IReportItemChild's Parent, and the expression evaluator
 * service, then InitializeForm builds the controls and fills the combo box. Setting Expression
 * parses a function call, selects the matching combo entry and hands the call's arguments to the
 * panel's selected visualizer. Reading Expression asks that visualizer to build the text. Escape
 * closes the form, and closing clears the panel's tooltips.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class DataVisualizerForm : Form
	{
		private readonly IExpressionEvaluatorService _expressionEvaluator;
		private readonly IServiceProvider _serviceProvider;
		private readonly ITypeDescriptorContext _context;
		private readonly IDesignerHost _host;

		private readonly ReportItem _reportItem;
		/// <summary>
		/// These strings are both the combo box entries and the name passed to the panel's
		/// SetVisualizer, so code that sets SelectedItem must use them exactly.
		/// </summary>
		private const string ColorScale = "Color Scale";
		private const string IconSet = "Icon Set";
		private const string RangeBar = "Range Bar";
		private const string DataBar = "Data Bar";
		private const string Gradient = "Gradient";
		private const string Hatch = "Hatch";

		private readonly IContainer components;
		private ComboBoxEx cbVisualizerType;
		private TableLayoutPanel tlpDialogButtons;
		private TableLayoutPanel tlpOuterControls;
		private LabelEx label1;
		private ButtonEx btnCancel;
		private ButtonEx btnOk;
		private DataVisualizerPanel _dataVisualizerPanel;

		/// <summary>
		/// Context-based construction: _host stays null, so PromptForExpressionInfo takes its
		/// context branch. _reportItem stays null when the instance is neither a ReportItem nor a
		/// child with a parent.
		/// </summary>
		internal DataVisualizerForm(ITypeDescriptorContext context, IServiceProvider provider, DataVisualizerReturnType returnTypes)
		{
			_context = context;
			_serviceProvider = provider;
			_expressionEvaluator = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
			_reportItem = context.Instance as ReportItem;
			if (_reportItem == null)
			{
				var child = context.Instance as IReportItemChild;
				if (child != null)
					_reportItem = child.Parent;
			}

			InitializeForm(returnTypes);
		}

		/// <summary>
		/// Host-based construction: _context stays null. A trace warning is written only when a
		/// selection service exists and the primary selection yields no report item.
		/// </summary>
		internal DataVisualizerForm(IDesignerHost host, DataVisualizerReturnType returnTypes)
		{
			_serviceProvider = host;
			_host = host;
			_expressionEvaluator = host.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
			var selection = host.GetService(typeof(ISelectionService)) as ISelectionService;

			if (selection != null)
			{
				_reportItem = selection.PrimarySelection as ReportItem;
				if (_reportItem == null)
				{
					var child = selection.PrimarySelection as IReportItemChild;
					if (child != null)
						_reportItem = child.Parent;
					if (_reportItem == null)
						Trace.TraceWarning("No primary selection.");
				}
			}

			InitializeForm(returnTypes);
		}

		/// <summary>
		/// This must run after the fields are assigned, because InitializeComponent passes
		/// _serviceProvider, _expressionEvaluator and _reportItem to the new controls and the
		/// panel.
		/// </summary>
		private void InitializeForm(DataVisualizerReturnType returnTypes)
		{
			InitializeComponent();
			cbVisualizerType.Items.Clear();
			// A colour (a value given as text) offers only Color Scale; an image gets the remaining
			// five types.
			if (returnTypes == DataVisualizerReturnType.Color)
			{
				cbVisualizerType.Items.Add(ColorScale);
			}
			else
			{
				cbVisualizerType.Items.Add(IconSet);
				cbVisualizerType.Items.Add(RangeBar);
				cbVisualizerType.Items.Add(DataBar);
				cbVisualizerType.Items.Add(Gradient);
				cbVisualizerType.Items.Add(Hatch);
			}

			// Selecting index 0 raises SelectedValueChanged, which loads the first visualizer into
			// the panel, so SelectedVisualizer exists before Expression is read or set.
			cbVisualizerType.SelectedIndex = 0;
			// With KeyPreview set, the form sees keys before its child controls do, which lets
			// ProcessDialogKey act on Escape.
			KeyPreview = true;
		}

		internal string SelectedItem
		{
			get => (string)this.cbVisualizerType.SelectedItem;
			set => cbVisualizerType.SelectedItem = value;
		}

		internal string Expression
		{
			get
			{
				if (_dataVisualizerPanel != null)
				{
					return _dataVisualizerPanel.SelectedVisualizer.GetExpression();
				}

				return string.Empty;
			}

			set
			{
				// Only spaces are trimmed. Input that does not parse to a function call, such as a
				// constant, leaves the form unchanged.
				if (!(ExpressionInfo.Parse(value.Trim(' ')) is FunctionExpressionInfo expressionInfo))
					return;
				InitFormData(expressionInfo.MethodName, expressionInfo.Arguments);
			}
		}

		/// <summary>
		/// The method name is matched case-insensitively, and the argument count must fit that
		/// variant or nothing happens. For example, ColorScale3 with 7 arguments selects Color
		/// Scale, while the same call with 6 arguments is ignored. The second argument to
		/// SetExpression is the function name for range bars, gradient and hatch, and null
		/// otherwise. This lets the single Range Bar visualizer tell rangebar from
		/// rangebarprogress.
		/// </summary>
		private void InitFormData(string method, ExpressionInfo[] arguments)
		{
			if (method.Equals("iconset", StringComparison.InvariantCultureIgnoreCase))
			{
				if (arguments.Length == 6)
				{
					this.cbVisualizerType.SelectedItem = IconSet;
					this._dataVisualizerPanel.SelectedVisualizer.SetExpression(arguments, null);
				}
			}
			else if (method.Equals("colorscale2", StringComparison.InvariantCultureIgnoreCase))
			{
				if (arguments.Length == 5)
				{
					this.cbVisualizerType.SelectedItem = ColorScale;
					this._dataVisualizerPanel.SelectedVisualizer.SetExpression(arguments, null);
				}
			}
			else if (method.Equals("colorscale3", StringComparison.InvariantCultureIgnoreCase))
			{
				if (arguments.Length == 7)
				{
					this.cbVisualizerType.SelectedItem = ColorScale;
					this._dataVisualizerPanel.SelectedVisualizer.SetExpression(arguments, null);
				}
			}
			else if (method.Equals("databar", StringComparison.InvariantCultureIgnoreCase))
			{
				if (arguments.Length >= 5 && arguments.Length <= 8)
				{
					this.cbVisualizerType.SelectedItem = DataBar;
					this._dataVisualizerPanel.SelectedVisualizer.SetExpression(arguments, null);
				}
			}
			else if (method.Equals("rangebar", StringComparison.InvariantCultureIgnoreCase))
			{
				if (arguments.Length == 7 || arguments.Length == 5)
				{
					this.cbVisualizerType.SelectedItem = RangeBar;
					this._dataVisualizerPanel.SelectedVisualizer.SetExpression(arguments, "rangebar");
				}
			}
			else if (method.Equals("rangebarprogress", StringComparison.InvariantCultureIgnoreCase))
			{
				if (arguments.Length == 7 || arguments.Length == 9)
				{
					this.cbVisualizerType.SelectedItem = RangeBar;
					this._dataVisualizerPanel.SelectedVisualizer.SetExpression(arguments, "rangebarprogress");
				}
			}
			else if (method.Equals("gradient", StringComparison.InvariantCultureIgnoreCase))
			{
				if (arguments.Length == 3)
				{
					this.cbVisualizerType.SelectedItem = Gradient;
					this._dataVisualizerPanel.SelectedVisualizer.SetExpression(arguments, "gradient");
				}
			}
			else if (method.Equals("hatch", StringComparison.InvariantCultureIgnoreCase))
			{
				if (arguments.Length == 3)
				{
					this.cbVisualizerType.SelectedItem = Hatch;
					this._dataVisualizerPanel.SelectedVisualizer.SetExpression(arguments, "hatch");
				}
			}
		}

		/// <summary>
		/// Constants lose their surrounding quotes, and anything else gains a leading "=". For
		/// example, "Red" in quotes becomes Red, while Fields!X.Value becomes =Fields!X.Value.
		/// </summary>
		private static string ConvertFromExpression(string expression)
		{
			if (ExpressionInfo.FromString("=" + expression).IsConstant)
			{
				return expression.Trim('"');
			}

			return "=" + expression;
		}

		/// <summary>
		/// The expression editor and the IUIService come from whichever source the constructor
		/// stored. Cancel returns the original unchanged, which may be null, and a null original is
		/// shown in the editor as empty text.
		/// </summary>
		private string PromptForExpressionInfo(string original)
		{
			ExpressionForm expressionForm;
			System.Windows.Forms.Design.IUIService uiService;
			if (this._context != null)
			{
				expressionForm = new ExpressionForm(this._context, this._serviceProvider);
				uiService = Utils.GetServiceFromTypeDescriptorContext(typeof(System.Windows.Forms.Design.IUIService), this._context) as System.Windows.Forms.Design.IUIService;
			}
			else
			{
				expressionForm = new ExpressionForm(this._host);
				uiService = this._host.GetService(typeof(System.Windows.Forms.Design.IUIService)) as System.Windows.Forms.Design.IUIService;
			}

			if (original == null)
			{
				expressionForm.Expression = string.Empty;
			}
			else
			{
				expressionForm.Expression = original;
			}

			if (uiService.ShowDialog(expressionForm) == DialogResult.Cancel)
			{
				return original;
			}

			return expressionForm.Expression;
		}

		/// <summary>
		/// Runs on SelectedValueChanged and replaces the panel's editor with the visualizer named
		/// by the selected entry.
		/// </summary>
		private void cbVisualizerType_SelectionChange(object sender, EventArgs e)
		{
			this._dataVisualizerPanel.SetVisualizer(cbVisualizerType.SelectedItem.ToString());
		}

		#region Disposal

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Tooltips are cleared before the base handler runs.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			_dataVisualizerPanel.ClearTooltips();
			base.OnFormClosed(e);
		}

		#region InitializeComponent
		/// <summary>
		/// The panel is built here by hand and placed in row 2, between the combo box in row 1 and
		/// the buttons in row 3. The DialogResult values on OK and Cancel close the dialog when it
		/// is shown modally.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataVisualizerForm));
			this.cbVisualizerType = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ComboBoxEx(_serviceProvider, null);
			this.tlpDialogButtons = new System.Windows.Forms.TableLayoutPanel();
			this.tlpOuterControls = new System.Windows.Forms.TableLayoutPanel();
			this.label1 = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx(_serviceProvider, null);
			this.btnCancel = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx(_serviceProvider, null);
			this.btnOk = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx(_serviceProvider, null);
			this.tlpOuterControls.SuspendLayout();
			this.tlpDialogButtons.SuspendLayout();
			this.SuspendLayout();
			//
			// cbVisualizerType
			//
			this.cbVisualizerType.AutoDropDownWidth = true;
			this.cbVisualizerType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.cbVisualizerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVisualizerType.Flat = true;
			resources.ApplyResources(this.cbVisualizerType, "cbVisualizerType");
			this.cbVisualizerType.FormattingEnabled = true;
			this.cbVisualizerType.ImageList = null;
			this.cbVisualizerType.Indentions = 0;
			this.cbVisualizerType.Name = "cbVisualizerType";
			this.cbVisualizerType.UseFirstImage = false;
			this.cbVisualizerType.SelectedValueChanged += new System.EventHandler(this.cbVisualizerType_SelectionChange);
			//
			// tlpDialogButtons
			//
			resources.ApplyResources(this.tlpDialogButtons, "tlpDialogButtons");
			this.tlpDialogButtons.Name = "tlpDialogButtons";
			this.tlpDialogButtons.Controls.Add(this.btnOk, 0, 0);
			this.tlpDialogButtons.Controls.Add(this.btnCancel, 1, 0);
			//
			// tlpOuterControls
			//
			resources.ApplyResources(this.tlpOuterControls, "tlpOuterControls");
			this.tlpOuterControls.Controls.Add(this.cbVisualizerType, 0, 1);
			this.tlpOuterControls.Controls.Add(this.label1, 0, 0);
			this.tlpOuterControls.Controls.Add(this.tlpDialogButtons, 0, 3);
			this.tlpOuterControls.Name = "tlpOuterControls";
			//
			// label1
			//
			resources.ApplyResources(this.label1, "label1");
			this.label1.BorderEdges = Design.DdrDesigner.ReportViewerWinForms.UI.Edges.All;
			this.label1.BorderEdgeStyle = Design.DdrDesigner.ReportViewerWinForms.UI.EdgeStyle.None;
			this.label1.Indentions = 0;
			this.label1.Name = "label1";
			this.label1.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.DataVisualizerFormHeadingLabel;
			//
			// btnCancel
			//
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Indentions = 0;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.DataVisualizerFormCancelButtonText;
			this.btnCancel.UseVisualStyleBackColor = true;
			//
			// btnOk
			//
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.BackColor = System.Drawing.Color.Transparent;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Indentions = 0;
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.DataVisualizerFormOKButtonText;
			this.btnOk.UseVisualStyleBackColor = true;

			this._dataVisualizerPanel = new Design.DdrDesigner.Tools.DataVisualizers.DataVisualizerPanel(_serviceProvider, _expressionEvaluator, _reportItem);
			this.tlpOuterControls.Controls.Add(_dataVisualizerPanel, 0, 2);
			//
			// DataVisualizerForm
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpOuterControls);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "DataVisualizerForm";
			this.ShowInTaskbar = false;
			this.tlpOuterControls.ResumeLayout(false);
			this.tlpOuterControls.PerformLayout();
			this.tlpDialogButtons.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Escape closes the form, and the key is still passed on to the base handler.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				Close();
			}

			return base.ProcessDialogKey(keyData);
		}
	}
}
