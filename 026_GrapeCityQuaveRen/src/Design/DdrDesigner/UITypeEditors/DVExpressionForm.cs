/*
 * A modal dialog edits an expression string in a DVExpressionEditor above an OK/Cancel bar. The
 * constructor fills the editor with the property converter's standard values turned into strings,
 * and the Expression property reads and writes the editor's text. On closing, when an
 * IExpressionEvaluatorService is available, the text is test-converted through the property's
 * converter. A failure keeps the form open with the error shown if the result is OK.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors
{
	/// <summary>
	/// Form for editing an expression.
	/// </summary>
	public class DVExpressionForm : Form
	{
		#region Controls

		private Panel pnlBottomButtons;

		private ButtonEx btnOk;
		private ButtonEx btnCancel;

		private DVExpressionEditor expressionEditor;

		#endregion // Controls

		/// <summary>
		/// Private variables.
		/// </summary>
		private readonly IServiceProvider serviceProvider;
		private readonly ITypeDescriptorContext context;

		private readonly System.ComponentModel.Container components;

		/// <summary>
		/// InitializeComponent must run before Initialize, because it creates the editor that
		/// receives GetConstants' result.
		/// </summary>
		internal DVExpressionForm(IDesignerHost host, ITypeDescriptorContext context)
		{
			this.context = context;
			this.serviceProvider = host;
			InitializeComponent();
			expressionEditor.Initialize(GetConstants(context));
			KeyPreview = true;
		}

		/// <summary>
		/// The test conversion runs on every close, but a failure cancels the close only when
		/// DialogResult is OK, so a cancelled dialog still closes with invalid text.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (context != null)
			{
				if (Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) is IExpressionEvaluatorService evaluatorService)
				{
					try
					{
						this.context.PropertyDescriptor.Converter?.ConvertFromString(this.context, this.Expression);
					}
					catch (Exception exception)
					{
						if (DialogResult == DialogResult.OK)
						{
							e.Cancel = true;
							MessageBox.Show(this, exception.Message, CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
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
		/// <summary>
		/// The filling editor is added before the bottom-docked panel. WinForms docks later-added
		/// controls first, so the panel takes the bottom 40 pixels and the editor fills the rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.expressionEditor = new GrapeCity.QuaveRen.Design.DdrDesigner.Editors.DVExpressionEditor(this.serviceProvider);
			this.pnlBottomButtons = new PanelEx();
			this.btnCancel = new ButtonEx(this.serviceProvider, null);
			this.btnOk = new ButtonEx(this.serviceProvider, null);
			this.pnlBottomButtons.SuspendLayout();
			this.SuspendLayout();

			// 
			// expressionEditor
			// 
			this.expressionEditor.Dock = DockStyle.Fill;
			this.expressionEditor.Expression = "";
			this.expressionEditor.Location = new Point(0, 0);
			this.expressionEditor.Name = "expressionEditor";
			this.expressionEditor.Size = new Size(608, 300);
			this.expressionEditor.TabIndex = 0;

			// 
			// pnlBottomButtons
			// 
			this.pnlBottomButtons.Controls.Add(this.btnCancel);
			this.pnlBottomButtons.Controls.Add(this.btnOk);
			this.pnlBottomButtons.Dock = DockStyle.Bottom;
			this.pnlBottomButtons.Location = new Point(0, 300);
			this.pnlBottomButtons.Name = "pnlBottomButtons";
			this.pnlBottomButtons.Size = new Size(608, 40);
			this.pnlBottomButtons.TabIndex = 1;

			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(520, 10);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = CommonResources.ExpressionEditorFormCancelButtonText;

			// 
			// btnOk
			// 
			this.btnOk.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new Point(440, 10);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 0;
			this.btnOk.Text = CommonResources.ExpressionEditorFormOKButtonText;

			// 
			// ExpressionForm
			// 
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(609, 330);
			this.Controls.Add(this.expressionEditor);
			this.Controls.Add(this.pnlBottomButtons);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "ExpressionForm";
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = CommonResources.ExpressionEditorFormTitle;
			this.ShowInTaskbar = false;

			this.pnlBottomButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#region Properties

		public string Expression
		{
			get { return expressionEditor.Expression; }

			set { expressionEditor.Expression = value; }
		}

		#endregion // Properties

		#region Other Methods

		[UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Escape closes the form directly, and the key is still passed on to the base handler.
			if (keyData == Keys.Escape)
			{
				Close();
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Returns null when there is no property descriptor, the converter supports no standard
		/// values, or the value list is null; otherwise each value becomes its string form.
		/// </summary>
		private ICollection GetConstants(ITypeDescriptorContext propertyContext)
		{
			ICollection constants = null;
			var propertyDescriptor = propertyContext.PropertyDescriptor;
			if (propertyDescriptor != null && propertyDescriptor.Converter.GetStandardValuesSupported(propertyContext))
			{
				constants = propertyDescriptor.Converter.GetStandardValues(propertyContext);
				if (constants != null)
				{
					constants = constants.Cast<object>().Select(x => propertyDescriptor.Converter.ConvertToString(context, x)).ToArray();
				}
			}


			return constants;
		}

		#endregion // Other Methods
	}
}
