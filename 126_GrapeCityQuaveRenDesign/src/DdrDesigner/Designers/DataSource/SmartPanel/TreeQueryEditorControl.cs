/*
 * Shows a schema tree taken from a view model in a WinForms control and keeps the tree's selection
 * and check marks in step with that model. Assigning ViewModel subscribes to the model's State and
 * SelectedPath. State changes switch between a wait panel and the tree, and the Ready state
 * rebuilds the tree from Fields. Selecting, double-clicking and checking nodes are passed back to
 * the model, and callers are told through the OnAfterSelect, OnAfterCheck and OnError delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.Model;
using ApdModel = GrapeCity.QuaveRen.Design.Win.Internal.apd;
using SchemaModel = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.DataSchema;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal class TreeQueryEditorControl : UserControl
	{
		private TreeQueryEditorViewModel _viewModel;

		public TreeQueryEditorControl()
		{
			InitializeComponent();

			_waitPicture.Image = GrapeCity.QuaveRen.Design.Resources.CommonResources.WaitNotification;
			Font = Viewer.Win.DefaultFontFactory.DefaultWinFormsFont;
			jsonTree.Font = Viewer.Win.DefaultFontFactory.DefaultWinFormsFont;

			ViewModel = new TreeQueryEditorViewModel();
		}

		private readonly List<IDisposable> _disposables = new List<IDisposable>();
		/// <summary>
		/// Set on every MouseDown to whether the click count exceeded one; the BeforeExpand and
		/// BeforeCollapse handlers read it.
		/// </summary>
		private bool _dblClick;
		/// <summary>
		/// Raised by BeforeCollapse so that the next AfterSelect is ignored once and then cleared.
		/// </summary>
		private bool _afterCollapse;
		public Action<Exception> OnError;
		internal Action<TreeNode> OnAfterCheck;
		internal Action<TreeViewEventArgs> OnAfterSelect;

		public string SelectedQuery
		{
			get => _viewModel.SelectedPath;
			set => _viewModel.SetPath(value);
		}

		public List<string> SelectedQueries => _viewModel.SelectedPaths.ToList();

		/// <summary>
		/// Both overloads only forward to the model; the tree is filled later, when the model's
		/// State becomes Ready.
		/// </summary>
		public Task LoadSchemaAsync(Func<ApdModel> getSchema) => _viewModel.LoadSchemaAsync(getSchema);

		public void LoadSchemaAsync(Func<SchemaModel> getSchema) => _viewModel.LoadSchemaAsync(getSchema);

		internal bool SelectedNodeCheked
		{
			get => jsonTree?.SelectedNode?.Checked ?? false;
			set
			{
				if (jsonTree != null && jsonTree.SelectedNode != null)
				{
					jsonTree.SelectedNode.Checked = value;
				}
			}
		}

		internal TreeQueryEditorViewModel ViewModel
		{
			get => _viewModel;
			set
			{
				// Returning for the same instance keeps the subscriptions from being doubled.
				if (ReferenceEquals(_viewModel, value))
					return;

				// Disposing the old subscriptions stops the previous model from driving this
				// control.
				if (_viewModel != null)
				{
					foreach (var disposable in _disposables)
						disposable.Dispose();
					_disposables.Clear();
				}

				_viewModel = value;

				if (_viewModel != null)
				{
					_disposables.AddRange(new IDisposable[]
					{
						_viewModel.Listen(x => x.State, () => StateChanged(_viewModel.State)),
						_viewModel.Listen(x => x.SelectedPath, () => SetPath(_viewModel.SelectedPath))
					});

					jsonTree.CheckBoxes = _viewModel.MultipleQueriesEnabled;
					// The current state and path are applied at once, so the control shows the new
					// model without waiting for a change.
					StateChanged(_viewModel.State);
					SetPath(_viewModel.SelectedPath);
				}
			}
		}

		private void StateChanged(TreeQueryEditorViewModel.ModelState state)
		{
			switch (state)
			{
				// Error hides both the tree and the wait panel and returns before the tree is
				// re-enabled.
				case TreeQueryEditorViewModel.Error error:
					jsonTree.Visible = false;
					_waitPanel.Visible = false;
					OnError?.Invoke(error.Exception);
					return;
				case TreeQueryEditorViewModel.Preparing _:
					jsonTree.Visible = false;
					_waitPanel.Visible = true;
					_messageLabel.Text = "";
					return;
				case TreeQueryEditorViewModel.Loading _:
					jsonTree.Visible = false;
					_waitPanel.Visible = true;
					_messageLabel.Text = Design.Resources.CommonResources.Retrieving_JSON_Schema;
					return;
				// Only Ready breaks out of the switch. It clears and rebuilds the whole tree,
				// expands it, then re-enables it and restores the selection by path.
				case TreeQueryEditorViewModel.Ready _:
					_waitPanel.Visible = false;
					jsonTree.Visible = true;
					jsonTree.Nodes.Clear();
					PopulateTree(jsonTree.Nodes, _viewModel.Fields);
					jsonTree.ExpandAll();
					break;
				default:
					return;
			}
			jsonTree.Enabled = true;
			this.Cursor = Cursors.Default;
			SetPath(SelectedQuery);
		}

		/// <summary>
		/// Works depth-first. Each node's Name is the item's Path so that Nodes.Find can locate it,
		/// and Tag holds the item that the event handlers cast back.
		/// </summary>
		private void PopulateTree(TreeNodeCollection parent, IEnumerable<SchemaItemViewModel> fields)
		{
			foreach (var item in fields)
			{
				var newNode = new TreeNode(item.Name)
				{
					Name = item.Path,
					Tag = item
				};
				PopulateTree(newNode.Nodes, item.Children);
				parent.Add(newNode);
			}
		}

		private void jsonTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (_afterCollapse)
			{
				_afterCollapse = false;
				return;
			}

			_viewModel.SetSelectedNode((SchemaItemViewModel)e.Node.Tag);

			OnAfterSelect?.Invoke(e);
		}

		private void SetPath(string value)
		{
			// The handler is detached while the selection is set in code, so this selection is not
			// sent back to the model. The lookup uses the model's SelectedPath across all levels;
			// if nothing matches, the selection is left unchanged.
			jsonTree.AfterSelect -= jsonTree_AfterSelect;
			var node = string.IsNullOrEmpty(SelectedQuery) ?
				null :
				jsonTree.Nodes.Find(SelectedQuery, true).FirstOrDefault();
			if (node != null)
				jsonTree.SelectedNode = node;
			jsonTree.AfterSelect += jsonTree_AfterSelect;

			// For this literal value the selection is cleared and the first root node is scrolled
			// into view.
			if (value == "=\"\"")
			{
				jsonTree.SelectedNode = null;
				if (jsonTree.Nodes?.Count > 0)
					jsonTree.Nodes[0].EnsureVisible();
			}

			jsonTree.Select();
		}

		private void jsonTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			_viewModel.SetSelectedNode((SchemaItemViewModel)e.Node.Tag);
			OnMouseDoubleClick(e);
		}

		private void jsonTree_MouseDown(object sender, MouseEventArgs e)
		{
			_dblClick = e.Clicks > 1;
		}

		/// <summary>
		/// Only an expand started by the user is cancelled, and only while the last mouse-down was
		/// a double click.
		/// </summary>
		private void jsonTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if (_dblClick)
			{
				if (e.Action == TreeViewAction.Expand)
				{
					e.Cancel = true; // don't expand on double click on parent nodes
				}
			}
		}

		private void jsonTree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			// The skip flag is set whether or not the collapse is cancelled.
			if (!_dblClick)
			{
				_afterCollapse = true;
				return;
			}
			if (e.Action == TreeViewAction.Collapse)
			{
				e.Cancel = true; // don't collapse on double click on parent nodes
			}
			_afterCollapse = true;
		}

		private void jsonTree_AfterCheck(object sender, TreeViewEventArgs e)
		{
			_viewModel.SetNodeCheckedState((SchemaItemViewModel)e.Node.Tag, e.Node.Checked);
			OnAfterCheck?.Invoke(e.Node);
		}

		/// <summary>
		/// Keeps the model's flag and the tree's checkbox display in step.
		/// </summary>
		public bool MultiDatasetsEnabled
		{
			get => _viewModel.MultipleQueriesEnabled;
			set
			{
				_viewModel.MultipleQueriesEnabled = value;
				this.jsonTree.CheckBoxes = value;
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

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private PictureBox _waitPicture;
		private System.Windows.Forms.TableLayoutPanel _waitPanel;
		private Label _messageLabel;
		private TreeView jsonTree;

		private void InitializeComponent()
		{
			this.jsonTree = new System.Windows.Forms.TreeView();
			this._messageLabel = new System.Windows.Forms.Label();
			this._waitPanel = new System.Windows.Forms.TableLayoutPanel();
			this._waitPicture = new System.Windows.Forms.PictureBox();
			this._waitPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._waitPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// jsonTree
			// 
			this.jsonTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.jsonTree.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.jsonTree.Location = new System.Drawing.Point(0, 0);
			this.jsonTree.Margin = new System.Windows.Forms.Padding(0);
			this.jsonTree.Name = "jsonTree";
			this.jsonTree.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.jsonTree.Size = new System.Drawing.Size(799, 655);
			this.jsonTree.TabIndex = 0;
			this.jsonTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.jsonTree_AfterCheck);
			this.jsonTree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.jsonTree_BeforeCollapse);
			this.jsonTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.jsonTree_BeforeExpand);
			this.jsonTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.jsonTree_AfterSelect);
			this.jsonTree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.jsonTree_NodeMouseDoubleClick);
			this.jsonTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jsonTree_MouseDown);
			// 
			// _messageLabel
			// 
			this._messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._messageLabel.Font = new System.Drawing.Font("Segoe UI", 12F);
			this._messageLabel.Location = new System.Drawing.Point(3, 327);
			this._messageLabel.Name = "_messageLabel";
			this._messageLabel.Size = new System.Drawing.Size(793, 328);
			this._messageLabel.TabIndex = 1;
			this._messageLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// _waitPanel
			// 
			this._waitPanel.BackColor = System.Drawing.Color.White;
			this._waitPanel.ColumnCount = 1;
			this._waitPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._waitPanel.Controls.Add(this._messageLabel, 0, 1);
			this._waitPanel.Controls.Add(this._waitPicture, 0, 0);
			this._waitPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._waitPanel.Location = new System.Drawing.Point(0, 0);
			this._waitPanel.Name = "_waitPanel";
			this._waitPanel.RowCount = 2;
			this._waitPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._waitPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._waitPanel.Size = new System.Drawing.Size(799, 655);
			this._waitPanel.TabIndex = 2;
			// 
			// _waitPicture
			// 
			this._waitPicture.Dock = System.Windows.Forms.DockStyle.Top;
			this._waitPicture.Location = new System.Drawing.Point(3, 139);
			this._waitPicture.Name = "_waitPicture";
			this._waitPicture.Size = new System.Drawing.Size(793, 185);
			this._waitPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this._waitPicture.TabIndex = 2;
			this._waitPicture.TabStop = false;
			// 
			// TreeQueryEditorControl
			// 
			this.Controls.Add(this._waitPanel);
			this.Controls.Add(this.jsonTree);
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.MaximumSize = new System.Drawing.Size(2869, 2431);
			this.MinimumSize = new System.Drawing.Size(100, 100);
			this.Name = "TreeQueryEditorControl";
			this.Size = new System.Drawing.Size(799, 655);
			this._waitPanel.ResumeLayout(false);
			this._waitPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._waitPicture)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
