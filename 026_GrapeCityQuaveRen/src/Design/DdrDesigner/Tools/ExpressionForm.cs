/*
 * Provides a modal dialog that wraps an ExpressionEditor with OK and Cancel buttons and exposes
 * the edited text through Expression. Each constructor stores its service provider before building
 * the controls, then sets up the editor from a context, a host with optional constants, or a data
 * set. When a type descriptor context and an expression evaluator service are present, closing
 * with OK first checks the text with the property's converter. ExpressionInfoUITypeEditor opens
 * the dialog from a drop-down action and converts the result back. The FixedLayout converter and
 * editor expose and create the page's fixed layout settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor;
using GrapeCity.QuaveRen.Design.DesignerHost;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using Button = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.PropertyItemProvider;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
		///  This is the designer for the Expression Form.
		/// </summary>
	public class ExpressionForm : System.Windows.Forms.Form
	{
		#region Controls and Private Fields

		private Panel pnlBottomButtons;
		private Button btnOk;
		private Button btnCancel;
		private ExpressionEditor expressionEditor;

		/// <summary>
		/// Must be set before InitializeComponent, which passes it to the editor and both buttons.
		/// </summary>
		private readonly System.IServiceProvider serviceProvider;
		/// <summary>
		/// Stays null for the host-only, parameterless and data-set constructors, so OnClosing
		/// skips validation for them.
		/// </summary>
		private readonly ITypeDescriptorContext context;

		#endregion Controls and Private Fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		System.ComponentModel.Container components;

		/// <summary>
		///  The basic constructor of the form.
		/// </summary>
		public ExpressionForm(ITypeDescriptorContext context, IServiceProvider provider)
		{
			// Both fields are assigned before InitializeComponent so the controls are built with
			// this provider.
			this.context = context;
			serviceProvider = provider;

			InitializeComponent();

			expressionEditor.Initialize(context);

			// Lets the form receive key events before the focused child control does.
			this.KeyPreview = true;
		}

		/// <summary>
		///  The basic constructor of the form.
		/// </summary> 
		public ExpressionForm(IDesignerHost host)
		{
			// The host serves as the service provider, and no context is kept.
			serviceProvider = host;
			InitializeComponent();
			expressionEditor.Initialize(host, null);

			this.KeyPreview = true;
		}

		public ExpressionForm(IDesignerHost host, ICollection constants)
		{
			serviceProvider = host;
			InitializeComponent();
			// The constants list is handed to the editor; it may be null.
			expressionEditor.Initialize(host, constants);

			this.KeyPreview = true;
		}

		internal ExpressionForm(IDesignerHost host, ITypeDescriptorContext context)
		{
			// Must come before GetConstants, which reads this field when converting values to
			// strings.
			this.context = context;
			serviceProvider = host;
			InitializeComponent();
			expressionEditor.Initialize(host, GetConstants(context));
			// For parameter objects, the MapPoint node is removed from the editor.
			if (context.Instance is DesignParameterValue || context.Instance is DesignReportParameter)
			{
				expressionEditor.RemoveNode("MapPoint");
			}

			this.KeyPreview = true;
		}

		internal ExpressionForm()
		{
			// With no host supplied, a new DesignerHost acts as the service provider.
			serviceProvider = new GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost();
			InitializeComponent();
			expressionEditor.Initialize();

			this.KeyPreview = true;
		}

		internal ExpressionForm(IDataSet dataSet)
		{
			serviceProvider = new GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost();
			InitializeComponent();
			expressionEditor.Initialize(dataSet);

			this.KeyPreview = true;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Validation runs only when a context exists and it can supply an expression evaluator
			// service.
			if (context != null && Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) is IExpressionEvaluatorService evaluatorService)
			{
				try
				{
					// PropertyDescriptor is assumed non-null here; only its Converter is checked.
					if (context.PropertyDescriptor.Converter != null)
					{
						// The converted result is thrown away; the call only tests whether the
						// text converts without an exception.
						context.PropertyDescriptor.Converter.ConvertFromString(context, Expression);
					}
				}
				catch (Exception ex)
				{
					// A failed conversion keeps the form open only on OK; on Cancel or any other
					// result the form closes without a message.
					if (DialogResult == DialogResult.OK)
					{
						e.Cancel = true;
						System.Windows.Forms.MessageBox.Show(this, ex.Message, CommonResources.ErrorString,
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			base.OnClosing(e);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			expressionEditor = new ExpressionEditor(serviceProvider);
			pnlBottomButtons = new PanelEx();
			btnCancel = new ButtonEx(serviceProvider);
			btnOk = new ButtonEx(serviceProvider);
			pnlBottomButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// expressionEditor
			// 
			expressionEditor.Dock = DockStyle.Fill;
			expressionEditor.Expression = "";
			expressionEditor.Location = new System.Drawing.Point(0, 0);
			expressionEditor.Name = "expressionEditor";
			expressionEditor.Size = new System.Drawing.Size(608, 405);
			expressionEditor.TabIndex = 0;
			// 
			// BottomPanel
			// 
			pnlBottomButtons.Controls.Add(btnCancel);
			pnlBottomButtons.Controls.Add(btnOk);
			pnlBottomButtons.Dock = DockStyle.Bottom;
			pnlBottomButtons.Location = new System.Drawing.Point(0, 405);
			pnlBottomButtons.Name = "pnlBottomButtons";
			pnlBottomButtons.Size = new System.Drawing.Size(608, 40);
			pnlBottomButtons.TabIndex = 1;
			// 
			// BtnCancel
			// 
			btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(520, 8);
			btnCancel.Name = "btnCancel";
			btnCancel.TabIndex = 1;
			btnCancel.Text = CommonResources.ExpressionEditorFormCancelButtonText;
			// 
			// BtnOk
			// 
			btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			btnOk.Location = new System.Drawing.Point(440, 8);
			btnOk.Name = "btnOk";
			btnOk.TabIndex = 0;
			btnOk.Text = CommonResources.ExpressionEditorFormOKButtonText;
			// 
			// ExpressionForm
			// 
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(609, 405);
			this.Controls.Add(expressionEditor);
			this.Controls.Add(pnlBottomButtons);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ExpressionForm";
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = CommonResources.ExpressionEditorFormTitle;
			ShowInTaskbar = false;
			pnlBottomButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion Windows Form Designer generated code

		/// <summary>
		/// Gets Expression value.
		/// </summary>
		public string Expression
		{
			get
			{
				return expressionEditor.Expression;
			}
			set
			{
				expressionEditor.Expression = value;
			}
		}

		[System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Escape closes the form even when focus is inside the editor; base processing still
			// runs afterwards.
			if (keyData == Keys.Escape)
			{
				this.Close();
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Returns the converter's standard values as strings, or null when there is no descriptor,
		/// standard values are not supported, or an ExpressionEditorAttribute has FillConstants set
		/// to false.
		/// </summary>
		private ICollection GetConstants(ITypeDescriptorContext propertyContext)
		{
			ICollection standardValues = null;
			PropertyDescriptor propertyDescriptor = propertyContext.PropertyDescriptor;
			// Assumes the descriptor's Converter is non-null.
			if (propertyDescriptor != null && propertyDescriptor.Converter.GetStandardValuesSupported(propertyContext))
			{
				var attribubute = propertyDescriptor.Attributes[typeof(ExpressionEditorAttribute)] as ExpressionEditorAttribute;
				if (attribubute == null || attribubute.FillConstants)
					standardValues = propertyDescriptor.Converter.GetStandardValues(propertyContext);
				if (standardValues != null)
					standardValues = standardValues.Cast<object>().Select(x => propertyDescriptor.Converter.ConvertToString(context, x)).ToArray();
			}
			return standardValues;
		}
	}

	public class ExpressionInfoUITypeEditor : ActionDropDownTypeEditor
	{
		protected override IEnumerable<TypeEditorAction> GetActions(ITypeDescriptorContext context, IServiceProvider provider)
		{
			return new[]
			{
				new SimpleTypeEditorAction(CommonResources.ValueExpression, ShowExpressionForm),
			};
		}

		/// <summary>
		/// Returns the original value unchanged when there is no converter, no IUIService, the
		/// dialog is cancelled, or the text is unchanged and the value is a default.
		/// </summary>
		private object ShowExpressionForm(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var converter = context.PropertyDescriptor.Converter;
			if (converter == null) return value;
			// Report items and their children use the context-and-provider constructor; other
			// instances use the host with the property's standard values as constants.
			var expressionForm = context.Instance != null && (context.Instance is ReportItem || context.Instance is IReportItemChild) ? new ExpressionForm(context, provider) : new ExpressionForm(context.GetService<IDesignerHost>(), context);
			// A null value starts the editor with empty text.
			var oldExpression = value == null ? string.Empty : converter.ConvertToString(context, value);
			expressionForm.Expression = oldExpression;
			var uiService = context.GetService<IUIService>();
			if (uiService == null) return value;

			var dialogResult = uiService.ShowDialog(expressionForm);

			if (dialogResult == DialogResult.Cancel)
				return value;

			// For example, opening a default value and pressing OK without edits returns the same
			// object, so it stays default instead of being replaced by a converted copy.
			if ((expressionForm.Expression ?? string.Empty).Equals(oldExpression) && IsDefaultValue(value))
				return value;

			// Any other OK result is parsed back into the property type by the same converter.
			return converter.ConvertFromString(context, expressionForm.Expression);
		}
	}

	/// <summary>
	/// Types converter of FixedLayout.
	/// </summary>
	internal sealed class FixedLayoutRootConverter : BaseExpandableConverter
	{
		private const string DataSetName = "DataSetName";
		private const string Grouping = "Grouping";

		/// <summary>
		/// Not convertible from or to text; the property is edited only by expanding it.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}

		/// <summary>
		/// Shows an empty string as the collapsed display text.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Only the DataSetName and Grouping sub-properties are shown.
			return base.GetProperties(context, value, attributes, new[] { DataSetName, Grouping });
		}

		/// <summary>
		/// Builds a new DesignFixedLayout from the two edited values whenever a sub-property
		/// changes; the owner is context.Instance cast to IComponent, or null.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var dataSetName = (string)propertyValues[DataSetName];
			var grouping = (Grouping)propertyValues[Grouping];
			return new DesignFixedLayout(context.Instance as System.ComponentModel.IComponent, dataSetName, grouping);
		}
	}

	/// <summary>
	/// An editor of the FixedLayout property type.
	/// </summary>
	internal sealed class FixedLayoutUITypeEditor : UITypeEditor
	{

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Only PageDescriptor instances are handled; any other instance falls back to the base
			// editor.
			if (context.Instance == null || !(context.Instance is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage.PageDescriptor))
				return base.EditValue(context, provider, value);
			var pageDescriptor = context.Instance as GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage.PageDescriptor;
			// Runs the Properties command on the page's parent with index 0; its output is
			// discarded.
			PropertyItemProvider.Create(pageDescriptor.Parent).ExecuteCommand(DdrCommands.Properties, new[] { 0 }, out _);
			// Returns the page's current FixedLayout after the command has run.
			return pageDescriptor.FixedLayout;
		}
	}
}
