using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.PageReportModel;
using Xunit;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The page report expression editor as the property grid opens it: a text box's Value on a report opened
	/// in the designer host (behind the Designer's licence check, as PageDesignerJobTests).
	/// </summary>
	public class ExpressionEditorJobTests : IDisposable
	{
		private readonly PageDesignerJobTests _behindLicence = new PageDesignerJobTests();

		public void Dispose() => _behindLicence.Dispose();

		/// <summary>
		/// The property grid's row of the edited property: its drop-down lists the editor's actions (the expression
		/// dialog first, picked), and its dialog service hands the dialog to the test instead of a modal loop.
		/// </summary>
		private sealed class GridRow : ITypeDescriptorContext, IWindowsFormsEditorService, IUIService
		{
			private readonly IDesignerHost _host;
			public Func<Form, DialogResult> Dialog;
			public GridRow(IDesignerHost host, object instance, string property)
			{
				_host = host; Instance = instance; PropertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
			}
			public IContainer Container => _host.Container;
			public object Instance { get; }
			public PropertyDescriptor PropertyDescriptor { get; }
			public bool OnComponentChanging() => true;
			public void OnComponentChanged() { }
			public object GetService(Type t) => t == typeof(IWindowsFormsEditorService) || t == typeof(IUIService) ? this : _host.GetService(t);
			public void DropDownControl(Control control) => ((ListBox)control).SelectedIndex = 0;
			public void CloseDropDown() { }
			public DialogResult ShowDialog(Form dialog) => Dialog(dialog);
			public System.Collections.IDictionary Styles => new System.Collections.Hashtable();
			public bool CanShowComponentEditor(object component) => false;
			public IWin32Window GetDialogOwnerWindow() => null;
			public void SetUIDirty() { }
			public bool ShowComponentEditor(object component, IWin32Window parent) => false;
			public void ShowError(string message) => throw new InvalidOperationException(message);
			public void ShowError(Exception ex) => throw ex;
			public void ShowError(Exception ex, string message) => throw ex;
			public void ShowMessage(string message) { }
			public void ShowMessage(string message, string caption) { }
			public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons) => DialogResult.OK;
			public bool ShowToolWindow(Guid toolWindow) => false;
		}

		private static TreeNode Node(TreeView tree, params string[] path)
		{
			var nodes = tree.Nodes;
			TreeNode node = null;
			foreach (var text in path)
				nodes = (node = nodes.Cast<TreeNode>().Single(n => n.Text == text)).Nodes;
			return node;
		}

		/// <summary>
		/// A text box's Value edited through the property grid's editor: the expression dialog's tree lists the
		/// report's parameter, the fields of the item's data set and the common functions; a category keeps the
		/// buttons off, a picked function replaces the expression, a field is inserted at the caret, an operator
		/// appended and a parameter double-clicked; OK gives the report item that expression. Cancel keeps the value.
		/// </summary>
		[Fact]
		public void TreeListsFieldsParametersAndFunctionsAndPickedOnesMakeTheExpression()
		{
			var host = PageDesignerJobTests.NewReport(out _);
			PageDesignerJobTests.AddDataSet(host, "Customer", "Amount");
			((PageReport)host.RootComponent).Report.ReportParameters.Add(new ReportParameter { Name = "Region" });
			var textBox = PageDesignerJobTests.AddToBody<TextBox>(host);
			PageDesignerJobTests.Select(host, textBox);
			var row = new GridRow(host, textBox, "Value");
			var typeEditor = (UITypeEditor)row.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
			const string expected = "=Sum( Fields!Amount.Value )&Parameters!Region.Value";

			row.Dialog = form =>
			{
				var editor = PageDesignerJobTests.Get(form, "expressionEditor");
				var tree = (TreeView)PageDesignerJobTests.Get(editor, "tvFields");
				// Not modal (a modal loop can't be driven here); it must open, its tree taking its first node on focus.
				form.Show();
				Application.DoEvents();
				Assert.True(form.Visible);
				var text = (System.Windows.Forms.TextBox)PageDesignerJobTests.Get(editor, "tbExpression");
				void Click(string button) => ((Button)PageDesignerJobTests.Get(editor, button)).PerformClick();
				Assert.Equal(new[] { "Region" }, Node(tree, "Parameters").Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.Equal(new[] { "Customer", "Amount" }, Node(tree, "Fields (Sales)").Nodes.Cast<TreeNode>().Select(n => n.Text));

				tree.SelectedNode = Node(tree, "Common Functions", "Aggregate");
				Assert.False(((Control)PageDesignerJobTests.Get(editor, "btnReplace")).Enabled);
				tree.SelectedNode = Node(tree, "Common Functions", "Aggregate", "Sum");
				Assert.True(((Control)PageDesignerJobTests.Get(editor, "btnReplace")).Enabled);
				// No help text ships for it (README), so the help grid hides all its rows.
				Assert.DoesNotContain(((DataGridView)PageDesignerJobTests.Get(editor, "exprHelp")).Rows.Cast<DataGridViewRow>(), r => r.Visible);
				Click("btnReplace");
				Assert.Equal("=Sum()", text.Text);
				text.SelectionStart = 5;
				tree.SelectedNode = Node(tree, "Fields (Sales)", "Amount");
				Click("btnInsert");
				tree.SelectedNode = Node(tree, "Operations", "Concatenation", "&");
				Click("btnAppend");
				tree.SelectedNode = Node(tree, "Parameters", "Region");
				PageDesignerJobTests.Call(editor, "tvFields_DoubleClick", null, EventArgs.Empty);
				Assert.Equal(expected, form.GetType().GetProperty("Expression").GetValue(form));
				form.Hide();
				return DialogResult.OK;
			};
			var value = typeEditor.EditValue(row, row, textBox.Value);
			row.PropertyDescriptor.SetValue(textBox, value);
			Assert.Equal(expected, textBox.Value.ToString());

			row.Dialog = form =>
			{
				form.GetType().GetProperty("Expression").SetValue(form, "=Globals!PageNumber");
				return DialogResult.Cancel;
			};
			Assert.Same(value, typeEditor.EditValue(row, row, value));
		}

		/// <summary>
		/// The expression editors (page report and data visualizer), resized with their dialog, lay out again: their
		/// docked panes fill them.
		/// </summary>
		[Theory]
		[InlineData("ExpressionEditor")]
		[InlineData("DVExpressionEditor")]
		public void ExpressionEditorFillsItsNewSize(string editorName)
		{
			var editorType = typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.DVExpressionEditor).Assembly.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Editors." + editorName, true);
			using (var editor = (Control)Activator.CreateInstance(editorType, new ServiceContainer()))
			{
				editor.Size = new System.Drawing.Size(640, 480);
				Assert.Equal(editor.ClientSize, editor.Controls.OfType<SplitContainer>().Single().Size);
			}
		}

		/// <summary>
		/// The data set's expression editor (no report behind it): a picked node updates the help grid without failing.
		/// </summary>
		[Fact]
		public void DataSetExpressionEditorShowsHelpOfAPickedNode()
		{
			using (var form = (Form)Activator.CreateInstance(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ExpressionForm), true))
			{
				var editor = PageDesignerJobTests.Get(form, "expressionEditor");
				var tree = (TreeView)PageDesignerJobTests.Get(editor, "tvFields");
				tree.SelectedNode = Node(tree, "Common Functions", "Aggregate", "Sum");
				PageDesignerJobTests.Call(editor, "tvFields_AfterSelect", tree, new TreeViewEventArgs(tree.SelectedNode));
				Assert.DoesNotContain(((DataGridView)PageDesignerJobTests.Get(editor, "exprHelp")).Rows.Cast<DataGridViewRow>(), r => r.Visible);
			}
		}
	}
}
