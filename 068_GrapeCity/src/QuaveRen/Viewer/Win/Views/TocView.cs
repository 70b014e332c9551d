/*
 * Tree view that mirrors the model's table-of-contents bookmarks. Each time Bookmarks changes it
 * rebuilds the tree, expands or collapses it to match the model's Expanded flag, and scrolls to
 * the first node. Selecting a node writes that node's Bookmark back to the model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
  internal sealed class TocView : TreeView
  {
    /// <summary>
    /// Set in Dispose so that a Bookmarks binding callback arriving afterwards leaves the tree
    /// alone.
    /// </summary>
    private bool _disposed;

    public TocView(TocViewModel model)
    {
      if (model == null)
        throw new ArgumentNullException(nameof(model));

      model.Bind(m => m.Bookmarks, this, (TocView tree, TocTreeNode tocRoot) =>
      {
        if (_disposed) return;
        // Redrawing is suspended while the whole tree is rebuilt.
        tree.BeginUpdate();
        tree.Nodes.Clear();
        if (tocRoot != null)
          PopulateBookmarks(tree.Nodes, tocRoot.Nodes);
        // Freshly added nodes start collapsed, so the model's expansion state is reapplied after
        // every rebuild.
        CheckExpanding(model, tree);
        if (tree.Nodes.Count > 0)
          tree.Nodes[0].EnsureVisible();
        tree.EndUpdate();
      });

      model.Bind(m => m.Expanded, this, (tree, _) => CheckExpanding(model, tree));

      model.ContextMenu = ContextMenuStrip;
      model.Bind(m => m.ContextMenu, this, (tree, menu) => tree.ContextMenuStrip = menu as ContextMenuStrip);
      model.Bind(m => m.Text, this, (tree, text) => tree.Text = text);

      AfterSelect += (sender, e) =>
      {
        // The Tag always holds the Bookmark stored by PopulateBookmarks.
        if (e.Node != null) model.SelectedBookmark = (Bookmark) e.Node.Tag;
      };
    }

    protected override void Dispose(bool disposing)
    {
      _disposed = true;
      base.Dispose(disposing);
    }

    private static void PopulateBookmarks(TreeNodeCollection collection, IEnumerable<TocTreeNode> tocList)
    {
      foreach (var item in tocList)
      {
        // Tabs in a bookmark name are shown as spaces.
        var node = new TreeNode(item.Bookmark.Name.Replace("\t", " ")) {Tag = item.Bookmark};
        collection.Add(node);
        if (!item.IsLeaf)
          PopulateBookmarks(node.Nodes, item.Nodes);
      }
    }

    private static void CheckExpanding(TocViewModel model, TocView view)
    {
      if (model.Expanded)
        view.ExpandAll();
      else
        view.CollapseAll();
    }
  }
}
