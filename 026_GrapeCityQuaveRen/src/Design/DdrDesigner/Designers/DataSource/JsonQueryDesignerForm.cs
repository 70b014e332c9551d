/*
 * Lets the user pick a JSON path from a tree built from the data source's schema. The constructor
 * starts a background worker that fetches the schema for the query "$" while a wait panel covers
 * the disabled tree. When the worker completes, the field names are split into path segments and
 * turned into nodes. Each node's Name holds its full path, and selecting, double-clicking or
 * checking a node copies that path into the read-only query box. With multi-dataset mode on, the
 * tree shows checkboxes, and OK gathers every checked path except the one in the query box into
 * Queryes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.Text;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource
{
    using BorderStyle = System.Windows.Forms.BorderStyle;
    internal partial class JsonQueryDesignerForm : Form
    {
        private readonly IDataSourceSchemaProvider _schemaProvider;
        /// <summary>
        /// Set in the worker's finally block even when GetSchema throws, so Shown can tell a
        /// finished load that produced no schema from one still running.
        /// </summary>
        private volatile bool _schemaLoaded;

        private volatile Panel _waitPanel;
        /// <summary>
        /// Written on the worker thread and read on the UI thread once the worker has completed or
        /// _schemaLoaded is true.
        /// </summary>
        private ISchemaView _schema;
        private readonly PageReportModel.DataSource _dataSource;
        private readonly Credentials _credentials;
        /// <summary>
        /// True while the current mouse press is part of a double click, so the expand or collapse
        /// that the double click would trigger is cancelled and the double-click handler closes the
        /// dialog instead.
        /// </summary>
        private bool _dblClick;
        /// <summary>
        /// Set when a collapse hides the selected node inside the collapsing branch; the next
        /// AfterSelect, which moves the selection to the collapsed node, is skipped so the query
        /// text is kept.
        /// </summary>
        private bool _afterCollapse;
        private System.IServiceProvider _serviceProvider;

        /// <summary>
        /// The setter goes through SetPath so the matching node is selected too; before the tree
        /// exists only the text is stored, and worker completion applies it again.
        /// </summary>
        public string Query
        {
            get { return query.Text; }
            set
            {
                SetPath(value);
            }
        }
        /// <summary>
        /// Extra checked paths collected by OK in multi-dataset mode, excluding the path shown in
        /// Query.
        /// </summary>
        public List<string> Queryes => _queryes;
        private List<string> _queryes = new List<string>();

        public JsonQueryDesignerForm(PageReportModel.DataSource dataSource, IDataSourceSchemaProvider schemaProvider, 
            Credentials credentials, System.IServiceProvider serviceProvider)
        {
            InitializeComponent();
            _serviceProvider = serviceProvider;
            jsonTree.Enabled = false;
            ShowWait();
            Cursor = Cursors.WaitCursor;
            _dataSource = dataSource;
            _schemaProvider = schemaProvider;
            _credentials = credentials;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                try
                {
                    // Passing "$" as the command text requests the schema of the whole document.
                    _schema = _schemaProvider.GetSchema(dataSource, new Query() { CommandText = "$" }, _credentials);
                }
                finally
                {
                    _schemaLoaded = true;
                }
            };
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Checked nodes in the order they were checked; the last one is reselected when another is
        /// unchecked.
        /// </summary>
        private List<TreeNode> nodes = new List<TreeNode>();

        /// <summary>
        /// Runs on the UI thread. An exception from GetSchema cancels the dialog after showing its
        /// message. A null schema shows a warning and cancels here only if the form was already
        /// visible; otherwise Shown cancels it, because _schemaLoaded is already set.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Visible = false;
                DialogResult = DialogResult.Cancel;
                ArMessageBox.Show(this, e.Error.Message, CommonResources.ErrorCaption,
                    CommonResources.ErrorCaption, MessageBoxIcon.Error);
                return;
            }
            if (_schema == null)
            {
                bool visible = false;
                if (Visible)
                {
                    Visible = false;
                    visible = true;
                }
                ArMessageBox.Show(this,
                    CommonResources.InvalidJsonSchemaAction,
                    String.Format(CommonResources.InvalidJsonSchemaReason, _dataSource.Name),
                    CommonResources.QueryBuilder,
                    MessageBoxIcon.Warning);
                if (visible)
                {
                    DialogResult = DialogResult.Cancel;
                    return;
                }
            }
            else
            {
                // The root is named "$" so CreateTree can find it and a query of "$" selects it.
                var root = new TreeNode("$")
                {
                    Name = "$"
                };
                jsonTree.Nodes.Add(root);
                CreateTree(_schema);
                jsonTree.Enabled = true;
                HideWait();
                Cursor = Cursors.Default;
                // Reapplies the text the Query setter stored before the tree existed, so that node
                // becomes selected.
                SetPath(this.Query);
            }
        }

        private void CreateTree(ISchemaView schema)
        {
            TreeNode rootNode = jsonTree.Nodes.Find("$", true).First();
            foreach (var field in schema.Fields)
            {
                TreeNodeInfo[] path = Utils.SmartSplit(field.Name);
                CreateSubtree(rootNode, path, 0);
            }
            // Expanding the root lays out every branch on load.
            rootNode.ExpandAll();
        }

        /// <summary>
        /// Recurses one level per path segment and reuses a node that already has the same full
        /// path, so fields sharing a prefix share branch nodes.
        /// </summary>
        private void CreateSubtree(TreeNode rootNode, TreeNodeInfo[] path, int index)
        {
            // The key is "$." plus each earlier segment's name and separator, then this segment's
            // name; for segments a (separator ".") and b at index 1 the key is "$.a.b".
            StringBuilder fullPath = new StringBuilder("$.");
            for (int i = 0; i < index; i++)
            {
                fullPath.Append(path[i].Name);
                fullPath.Append(path[i].Separator);
            }
            fullPath.Append(path[index].Name);
            // Find searches the whole tree by key, not only rootNode's children; FirstOrDefault(x
            // => true) takes the first match.
            TreeNode node = jsonTree.Nodes.Find(fullPath.ToString(), true).FirstOrDefault(x => true);
            if (node == null)
            {
                node = new TreeNode(path[index].Name) { Name = fullPath.ToString() };
                rootNode.Nodes.Add(node);
            }
            if (index < path.Length - 1)
                CreateSubtree(node, path, index + 1);
        }

        private void jsonTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (_afterCollapse)
            {
                _afterCollapse = false;
                return;
            }
            query.Text = e.Node.Name;
            // In multi-dataset mode a selection also checks the node, which runs
            // jsonTree_AfterCheck.
            if (jsonTree.CheckBoxes)
            {
                e.Node.Checked = true;
            }
        }

        private void SetPath(string value)
        {
            query.Text = value;

            // The handler is detached while selecting, so a programmatic selection neither
            // rewrites the query box nor checks the node.
            jsonTree.AfterSelect -= jsonTree_AfterSelect;
            TreeNode node = jsonTree.Nodes.Find(query.Text, true).FirstOrDefault(x => true);
            if (node != null)
            {
                jsonTree.SelectedNode = node;
            }
            jsonTree.AfterSelect += jsonTree_AfterSelect;
            // The value =\"\" stands for no path and clears the selection.
            if (value == "=\"\"") {
                jsonTree.SelectedNode = null;
            }
            jsonTree.Select();
        }

        private void JsonQueryDesignerForm_Shown(object sender, EventArgs e)
        {
            // Covers a load that finished with no schema before the form was shown.
            if (_schemaLoaded && _schema == null)
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The tree is walked from the root in pre-order; when checkboxes are off nothing is
            // collected.
            DialogResult = DialogResult.OK;
            if (jsonTree.Nodes.Count > 0)
            foreach (TreeNode node in TreeWalker.Walk(jsonTree.Nodes[0], n => n.Nodes.Cast<TreeNode>()))
            {
                if (jsonTree.CheckBoxes && node.Checked)
                    _queryes.Add(node.Name);
            }

            if (_queryes.Any())
            {
                // Except also drops duplicates, so Queryes holds each extra path once and never
                // the main one.
                _queryes = _queryes.Except(new string[] { query.Text }).ToList();
            }
        }

        private void ShowWait()
        {
            // The panel copies the tree's bounds and anchors so it stays over the tree when the
            // form resizes; BringToFront puts it above the tree.
            _waitPanel = new Panel();
            _waitPanel.Width = jsonTree.Width;
            _waitPanel.Height = jsonTree.Height;
            _waitPanel.Left = jsonTree.Left;
            _waitPanel.Top = jsonTree.Top;
            _waitPanel.BackColor = System.Drawing.Color.White;
            _waitPanel.BorderStyle = BorderStyle.Fixed3D;
            _waitPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(_waitPanel);

            System.Windows.Forms.PictureBox pictureBox = new System.Windows.Forms.PictureBox();
            pictureBox.Dock = DockStyle.Fill;
            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox.Image = Resources.CommonResources.WaitNotification;
            _waitPanel.Controls.Add(pictureBox);
            _waitPanel.BringToFront();
        }

        private void HideWait()
        {
            if (_waitPanel != null)
            {
                lock (_waitPanel)
                {
                    {
                        Controls.Remove(_waitPanel);
                        _waitPanel = null;
                    }
                }
            }
        }

        private void jsonTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            query.Text = e.Node.Name;
            // A double click accepts that node's path and closes the dialog with OK.
            DialogResult = DialogResult.OK;
        }

        private void jsonTree_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicks is greater than 1 on the second press of a double click.
            _dblClick = e.Clicks > 1;
        }

        private void jsonTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (_dblClick && e.Action == TreeViewAction.Expand)
            {
                e.Cancel = true;
            }
        }

        private void jsonTree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (_dblClick && e.Action == TreeViewAction.Collapse)
            {
                e.Cancel = true;
            }
            // Computed on every BeforeCollapse, including cancelled ones; Walk yields e.Node
            // itself, so the collapsing node is excluded explicitly.
            _afterCollapse = jsonTree.SelectedNode != null && jsonTree.SelectedNode != e.Node
                && TreeWalker.Walk(e.Node, n => n.Nodes.Cast<TreeNode>()).Contains(jsonTree.SelectedNode);
        }

        private void jsonTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Checking selects the node with AfterCheck detached, because selecting sets Checked
            // again in jsonTree_AfterSelect; the node's path then goes into the query box.
            if (e.Node.Checked)
            {
                jsonTree.AfterCheck -= this.jsonTree_AfterCheck;
                jsonTree.SelectedNode = e.Node;
                jsonTree.AfterCheck += this.jsonTree_AfterCheck;
                query.Text = e.Node.Name;
                nodes.Add(e.Node);
            }
            else
            {
                // Unchecking reselects the most recently checked node that is still checked, or
                // clears the path when none remain.
                if (nodes.Contains(e.Node))
                    nodes.Remove(e.Node);
                if (nodes.Count >= 1)
                {
                    jsonTree.AfterCheck -= this.jsonTree_AfterCheck;
                    jsonTree.SelectedNode = nodes.Last();
                    jsonTree.AfterCheck += this.jsonTree_AfterCheck;
                }
                else
                {
                    SetPath("=\"\"");
                }
            }
        }

        private void enableMultiDatasetsMode_CheckedChanged(object sender, EventArgs e)
        {
            // Toggles checkbox mode; leaving it discards collected paths, and both directions
            // reset the selection and the query text.
            bool enableMultiDatasetsMode = !jsonTree.CheckBoxes;
            if (!enableMultiDatasetsMode)
                _queryes.Clear();
            jsonTree.SelectedNode = null;
            query.Text = string.Empty;
            jsonTree.CheckBoxes = enableMultiDatasetsMode;
        }
    }
}
