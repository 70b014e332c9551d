/*
 * Exposes which children of a TreeView's first root node are checked, as a list of their texts,
 * for two-way binding. Any check change rebuilds the whole list and reports it. Setting a list
 * unchecks every such child and then checks the ones whose text matches. Only the direct children
 * of Nodes[0] take part, so deeper nodes and any other roots are ignored, and the tree needs at
 * least one root node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    /// <summary>
    /// Adapts <see cref="TreeView"/> checked state to adhere to the generic <see cref="IControlAdapter{T}"/> 
    /// interface.<br/>
    /// This adapter is required to use the
    /// <see cref="ControlsBindExtensions.TwoWayBind{TViewModel}"/>
    /// method to bind <see cref="TreeView"/> to the view-model.
    /// </summary>
    internal sealed class TreeViewStateAdapter : ControlAdapter<List<string>>
    {
        private readonly TreeView _treeView;
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        /// <param name="treeView">The <see cref="TreeView"/> to adapt.</param>
        /// <exception cref="ArgumentNullException"><paramref name="treeView"/> is null.</exception>
        public TreeViewStateAdapter(TreeView treeView)
        {
            if (treeView == null)
            {
                throw new ArgumentNullException(nameof(treeView));
            }
            _treeView = treeView;

            _treeView.AfterCheck += OnSelectionChanged;
            _disposables.Add(() => _treeView.AfterCheck -= OnSelectionChanged);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Example: for children A, B and C with B and C checked, the reported list is B, C, in
            // tree order.
            List<string> listString = new List<string>();
            foreach (TreeNode node in _treeView.Nodes[0].Nodes)
            {
                if (node.Checked)
                    listString.Add(node.Text);
            }
            OnContentChanged(listString);
        }

        protected override void SetValueImpl(List<string> nodes)
        {
            TreeNodeCollection topLevelNodes = _treeView.Nodes[0].Nodes;
            foreach (TreeNode node in topLevelNodes)
            {
                // Clearing first makes the checked set match the given list exactly. Each Checked
                // assignment raises AfterCheck, so OnSelectionChanged also runs for every node
                // changed here.
                node.Checked = false;
            }
            foreach (var nodeName in nodes)
            {
                // Every child whose text equals the name gets checked, so children with the same
                // text are all checked. Names with no matching child are skipped. The list itself
                // must not be null.
                foreach (TreeNode node in topLevelNodes)
                {
                    if (node.Text == nodeName)
                        node.Checked = true;
                }
            }
        }

        public override void Dispose()
        {
            _disposables.Dispose();
        }
    }
}
