/*
 * Shows a TocViewModel's bookmark tree in a TreeView and reports the user's selection back to the
 * model. Each time AllBookmarks changes, the whole tree is rebuilt from the root's Kids, with
 * every TreeNode's Tag holding its TocTreeNode. The model's Expanded flag expands or collapses all
 * nodes, both after a rebuild and whenever the flag changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    internal sealed class TocView : TreeView
    {
        /// <summary>
        /// Set in Dispose so a binding callback that arrives after disposal does not touch the
        /// released control.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Creates a document map that is connected to a specified view model.
        /// </summary>
        /// <param name="model">An object of TocViewModel type.</param>
        public TocView(TocViewModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            model.Bind(m => m.AllBookmarks, this, (tree, tocRoot) =>
            {
                if (_disposed)
                {
                    return;
                }
                // BeginUpdate/EndUpdate stop repainting while nodes are cleared, added and
                // expanded.
                tree.BeginUpdate();
                tree.Nodes.Clear();
                if (tocRoot != null)
                {
                    PopulateBookmarks(tree.Nodes, tocRoot.Kids);
                }

                // New nodes start collapsed, so the model's Expanded state is applied again after
                // every rebuild.
                CheckExpanding(model, tree);
                if (tree.Nodes.Count > 0)
                {
                    // Scrolls the first top-level node into view, so the tree shows its top after
                    // a rebuild or ExpandAll.
                    tree.Nodes[0].EnsureVisible();
                }

                tree.EndUpdate();
            });

            model.Bind(m => m.Expanded, this, (tree, expanded) =>
            {
                CheckExpanding(model, tree);
            });

            // Copies the control's current menu into the model first, so the binding below starts
            // from that value.
            model.ContextMenu = ContextMenuStrip;
            model.Bind(m => m.ContextMenu, this, (tree, menu) => tree.ContextMenuStrip = menu as ContextMenuStrip);
            model.Bind(m => m.Text, this, (tree, text) => tree.Text = text);

            AfterSelect += (sender, e) =>
            {
                if (e.Node != null)
                {
                    // The Tag set in PopulateBookmarks gives back the TocTreeNode behind the
                    // clicked node.
                    model.SelectedBookmark = (TocTreeNode)e.Node.Tag;
                }
            };
        }

        /// <summary>
        /// Releases the unmanaged resources used by the TocView and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds one TreeNode per bookmark, depth first, and recurses into Kids for each bookmark
        /// that is not a leaf.
        /// </summary>
        private static void PopulateBookmarks(TreeNodeCollection collection, IEnumerable<TocTreeNode> tocList)
        {
            foreach (var toc in tocList)
            {
                // Tabs in bookmark names are turned into spaces before the name is used as the
                // node text.
                var node = new TreeNode(toc.Name.Replace("\t", " ")) { Tag = toc };
                collection.Add(node);
                if (toc.IsLeaf) continue;
                PopulateBookmarks(node.Nodes, toc.Kids);
            }
        }

        private static void CheckExpanding(TocViewModel model, TocView view)
        {
            if (model.Expanded)
            {
                view.ExpandAll();
            }
            else
            {
                view.CollapseAll();
            }
        }

        /// <summary>
        /// Sets the table of contents mode.
        /// </summary>
        /// <param name="mode">The theme mode.</param>
        public void SetMode(UITheme mode)
        {
            if (mode == UITheme.Modern)
            {
                BorderStyle = BorderStyle.None;
            }
            else
            {
                BorderStyle = BorderStyle.Fixed3D;
            }
        }
    }
}
