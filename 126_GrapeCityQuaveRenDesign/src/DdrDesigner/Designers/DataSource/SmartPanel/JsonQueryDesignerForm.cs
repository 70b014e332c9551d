/*
 * Shows a dialog where the user picks a JSON path query from a schema tree, and optionally several
 * paths at once. The constructor wraps the schema callback in a view model, builds the controls,
 * and starts loading the schema into the tree in the background. The read-only text box and the
 * tree are two-way bound to the view model's Query and EnableMultiDataSets. Tree select and check
 * events go through ProcessSelection, which stores the node's path as the query and, in
 * multi-dataset mode, updates the view model's set of queries. OK, and a double-click in single
 * mode, accept the dialog; an error from the tree closes it as cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal class JsonQueryDesignerForm : Form
	{
		/// <summary>
		/// Holds the query state that both the bindings and the event handlers read and write.
		/// </summary>
		private JsonQueryDesignerViewModel _viewModel;
		private IContainer components;
		private Panel panel2;
		private Panel _span;
		private Panel panel1;
		private Button okButton;
		private TreeQueryEditorControl jsonTree;
		private TextBox query;
		private Button cancelButton;
		internal CheckBox enableMultiDatasetsMode;

		/// <summary>
		/// Runs once before the first instance, so the resources are injected before
		/// SetupLocalization reads CommonResources strings.
		/// </summary>
		static JsonQueryDesignerForm()
		{
			EmbeddedResourceManager.InjectTo(typeof(CommonResources));
		}

		internal JsonQueryDesignerForm(Func<apd> getSchema, bool enableMultiDataSetsMode = false)
		{
			_viewModel = new JsonQueryDesignerViewModel(getSchema);
			// The controls must exist before LoadSchemaAsync runs, because it calls into jsonTree.
			InitializeComponents(enableMultiDataSetsMode);
			LoadSchemaAsync();
		}

		private void LoadSchemaAsync()
		{
			var oldCursor = Cursor;
			Cursor = Cursors.WaitCursor;
			// The continuation may run off the UI thread, so the cursor is restored through
			// Invoke. ContinueWith has no condition, so the cursor comes back whether loading
			// succeeded or failed.
			jsonTree.LoadSchemaAsync(_viewModel.GetSchemaImplementation).ContinueWith(x => Invoke(new Action(() => Cursor = oldCursor)));
		}

		/// <summary>
		/// Lists every collected query except the current one. For example, Queries {a, b, c} with
		/// Query c yields {a, b}; Except also removes duplicates.
		/// </summary>
		internal IEnumerable<string> Queries => _viewModel.Queries.Except(new[] { _viewModel.Query });

		internal string Query
		{
			get
			{
				return _viewModel.Query;
			}
			set
			{
				_viewModel.Query = value;
			}
		}
		/// <summary>
		/// Order matters: InitializeComponent creates the controls that localization, fonts,
		/// handlers and bindings all touch, and the mode checkbox state is set last.
		/// </summary>
		private void InitializeComponents(bool enableMultiDataSetsMode)
		{
			InitializeComponent();
			SetupLocalization();
			SetupFonts();
			InitializeHandlers();
			SubscribeOnModelChanges();
			SetStateMultiDataSetMode(enableMultiDataSetsMode);
		}

		private void SetStateMultiDataSetMode(bool state)
		{
			enableMultiDatasetsMode.Visible = state;
			enableMultiDatasetsMode.Enabled = state;
		}

		private void SetupFonts()
		{
			Font = _viewModel.GetFont();
			query.Font = _viewModel.GetFont();
			jsonTree.Font = _viewModel.GetFont(12);
		}

		private void SubscribeOnModelChanges()
		{
			void setQuery(JsonQueryDesignerViewModel model, string value)
			{
				model.Query = value;
				jsonTree.SelectedQuery = value;
			}
			// An update coming from the model side also moves the tree's selection to the same
			// query.
			_viewModel.TwoWayBind(query, m => m.Query, (m, v) => setQuery(m, v), new TextBoxAdapter(query, true));
			_viewModel.TwoWayBind(jsonTree, m => m.EnableMultiDataSets, (m, v) => m.EnableMultiDataSets = v, new TreeQueryEditorAdapter(jsonTree));
		}

		private void SetupLocalization()
		{
			Text = CommonResources.JsonQueryDesignerForm_Text;
			okButton.Text = CommonResources.OK;
			cancelButton.Text = CommonResources.Cancel;
			enableMultiDatasetsMode.Text = CommonResources.EnableMultiDatasetsMode;
		}

		private void InitializeHandlers()
		{
			jsonTree.MouseDoubleClick += JsonTreeOnMouseDoubleClick;
			jsonTree.OnError += OnError;
			jsonTree.OnAfterCheck += OnAfterCkeck;
			jsonTree.OnAfterSelect += OnAfterSelect;
		}

		/// <summary>
		/// The form is hidden and its result set to Cancel before the message box, so the caller
		/// sees a cancelled dialog.
		/// </summary>
		private void OnError(Exception e)
		{
			Visible = false;
			DialogResult = DialogResult.Cancel;
			ArMessageBox.Show(this, e.Message, CommonResources.ErrorCaption, CommonResources.ErrorCaption, MessageBoxIcon.Error);
		}

		private void OnAfterSelect(TreeViewEventArgs e)
		{
			// When a node has no SchemaItemViewModel tag, the query is only cleared. In
			// multi-dataset mode, selecting a node passes the inverse of its checked state and
			// asks ProcessSelection to write it back, so selecting a node toggles its check.
			if ((e.Node?.Tag as SchemaItemViewModel) is null)
			{
				_viewModel.Query = string.Empty;
				return;
			}
			ProcessSelection(e.Node?.Tag as SchemaItemViewModel, !jsonTree.SelectedNodeCheked, _viewModel.EnableMultiDataSets);
		}

		/// <summary>
		/// Check events count only in multi-dataset mode. A node without a SchemaItemViewModel tag
		/// clears the query.
		/// </summary>
		private void OnAfterCkeck(TreeNode e)
		{
			if (!_viewModel.EnableMultiDataSets)
				return;

			if ((e.Tag as SchemaItemViewModel) is null)
			{
				_viewModel.Query = string.Empty;
				return;
			}

			ProcessSelection(e.Tag as SchemaItemViewModel, e.Checked);
		}

		/// <summary>
		/// The item's path becomes the query. In multi mode, if ProcessQuery returns false, Query
		/// falls back to the last entry of Queries, or to empty when none remain.
		/// needUpdateCheckedState copies checkedState onto the tree's selected node.
		/// </summary>
		internal void ProcessSelection(SchemaItemViewModel schemaItemViewModel, bool checkedState, bool needUpdateCheckedState = false)
		{
			var query = schemaItemViewModel.Path;
			_viewModel.Query = query;
			if (!_viewModel.EnableMultiDataSets)
				return;
			if (!_viewModel.ProcessQuery(query, checkedState))
				_viewModel.Query = _viewModel.Queries.Count() > 0 ? _viewModel.Queries.Last() : string.Empty;
			if (needUpdateCheckedState)
				jsonTree.SelectedNodeCheked = checkedState;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// In multi-dataset mode clicks toggle checks, so a double-click accepts the dialog only in
		/// single mode.
		/// </summary>
		private void JsonTreeOnMouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (!_viewModel.EnableMultiDataSets)
			{
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Switching modes clears the collected queries, the tree selection and the text box, so no
		/// selection carries over into the other mode.
		/// </summary>
		private void enableMultiDatasetsMode_CheckedChanged(object sender, EventArgs e)
		{
			_viewModel.EnableMultiDataSets = enableMultiDatasetsMode.Checked;
			_viewModel.ResetQueries();
			jsonTree.SelectedQuery = null;
			query.Text = String.Empty;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The query box sits in panel2, docked to the bottom inside jsonTree. The buttons sit in
		/// panel1 at the form's bottom, with _span as the gap between OK and Cancel. The texts set
		/// here are replaced by SetupLocalization.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(JsonQueryDesignerForm));
			okButton = new Button();
			jsonTree = new TreeQueryEditorControl();
			panel2 = new Panel();
			query = new TextBox();
			cancelButton = new Button();
			panel1 = new Panel();
			_span = new Panel();
			enableMultiDatasetsMode = new CheckBox();
			jsonTree.SuspendLayout();
			panel2.SuspendLayout();
			panel1.SuspendLayout();
			SuspendLayout();
			// 
			// okButton
			// 
			okButton.DialogResult = DialogResult.OK;
			okButton.Dock = DockStyle.Right;
			okButton.Location = new Point(319, 5);
			okButton.Margin = new Padding(9, 3, 9, 3);
			okButton.Name = "okButton";
			okButton.Size = new Size(89, 28);
			okButton.TabIndex = 2;
			okButton.Text = "OK";
			okButton.UseVisualStyleBackColor = true;
			okButton.Click += okButton_Click;
			// 
			// jsonTree
			// 
			jsonTree.Controls.Add(panel2);
			jsonTree.Dock = DockStyle.Fill;
			jsonTree.Font = new Font("Segoe UI", 12f);
			jsonTree.Location = new Point(7, 22);
			jsonTree.MaximumSize = new Size(1913, 1580);
			jsonTree.MinimumSize = new Size(67, 65);
			jsonTree.MultiDatasetsEnabled = false;
			jsonTree.Name = "jsonTree";
			jsonTree.RightToLeft = RightToLeft.No;
			jsonTree.SelectedQuery = null;
			jsonTree.Size = new Size(513, 360);
			jsonTree.TabIndex = 0;
			// 
			// panel2
			// 
			panel2.Controls.Add(query);
			panel2.Dock = DockStyle.Bottom;
			panel2.Location = new Point(0, 328);
			panel2.Margin = new Padding(2);
			panel2.Name = "panel2";
			panel2.Padding = new Padding(0, 3, 0, 3);
			panel2.Size = new Size(513, 32);
			panel2.TabIndex = 3;
			// 
			// query
			// 
			query.BorderStyle = BorderStyle.FixedSingle;
			query.Dock = DockStyle.Fill;
			query.Location = new Point(0, 3);
			query.MinimumSize = new Size(2, 16);
			query.Name = "query";
			query.ReadOnly = true;
			query.Size = new Size(513, 29);
			query.TabIndex = 1;
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Dock = DockStyle.Right;
			cancelButton.Location = new Point(419, 5);
			cancelButton.Margin = new Padding(9, 3, 3, 3);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new Size(89, 28);
			cancelButton.TabIndex = 3;
			cancelButton.Text = "Cancel";
			cancelButton.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			panel1.Controls.Add(okButton);
			panel1.Controls.Add(_span);
			panel1.Controls.Add(cancelButton);
			panel1.Dock = DockStyle.Bottom;
			panel1.Location = new Point(7, 382);
			panel1.Margin = new Padding(2);
			panel1.Name = "panel1";
			panel1.Padding = new Padding(5);
			panel1.Size = new Size(513, 38);
			panel1.TabIndex = 4;
			// 
			// _span
			// 
			_span.Dock = DockStyle.Right;
			_span.Location = new Point(408, 5);
			_span.Margin = new Padding(2);
			_span.Name = "_span";
			_span.Size = new Size(11, 28);
			_span.TabIndex = 4;
			// 
			// enableMultiDatasetsMode
			// 
			enableMultiDatasetsMode.Dock = DockStyle.Top;
			enableMultiDatasetsMode.Location = new Point(7, 6);
			enableMultiDatasetsMode.Margin = new Padding(2);
			enableMultiDatasetsMode.Name = "enableMultiDatasetsMode";
			enableMultiDatasetsMode.Size = new Size(513, 16);
			enableMultiDatasetsMode.TabIndex = 5;
			enableMultiDatasetsMode.Text = "Allow to select multiple nodes and create separate dataset for each node.";
			enableMultiDatasetsMode.UseVisualStyleBackColor = true;
			enableMultiDatasetsMode.CheckedChanged += enableMultiDatasetsMode_CheckedChanged;
			// 
			// JsonQueryDesignerForm
			// 
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = cancelButton;
			ClientSize = new Size(527, 426);
			Controls.Add(jsonTree);
			Controls.Add(enableMultiDatasetsMode);
			Controls.Add(panel1);
			Icon = (Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MaximumSize = new Size(1918, 1594);
			MinimizeBox = false;
			MinimumSize = new Size(538, 404);
			Name = "JsonQueryDesignerForm";
			Padding = new Padding(7, 6, 7, 6);
			Text = "JSON Query Designer";
			jsonTree.ResumeLayout(false);
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			panel1.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
