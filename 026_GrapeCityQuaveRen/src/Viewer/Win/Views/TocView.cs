/*
 * Shows the model's bookmark hierarchy as a tree and writes the bookmark of the selected node back
 * to the model. Each change to Bookmarks clears and rebuilds all nodes between BeginUpdate and
 * EndUpdate. The rebuild reapplies the model's expanded or collapsed state and scrolls to the
 * first node. A disposed flag stops rebuilds that arrive after the control is disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	/// <summary>
	/// Represents the document outline based on <see cref="TreeView"/>.
	/// </summary>
	[SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "Our main namespace is 'GrapeCity.QuaveRen'; 'WinForms' was added for brevity.")]
	[SuppressMessage("ReSharper", "UnusedVariable", Justification = "Generated code -- cannot edit.")]
	[SuppressMessage("ReSharper", "CSharpWarnings::CS1591", Justification = "ReseXML documentation will be added.")]
	[Obfuscation(Exclude = true, Feature = "renaming")]
	internal sealed class TocView : TreeView
	{
		/// <summary>
		/// Set in Dispose and checked by the Bookmarks callback, so a model change after disposal
		/// does not touch the tree.
		/// </summary>
		private bool _disposed = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="TocView"/> class.
		/// </summary>
		/// <param name="model">The TocView view model.</param>
		[SuppressMessage("ReSharper", "VirtualMemberCallInContructor", Justification = "Bind - new VC pattern.")]
		[OutsideCodeCoverage]
		public TocView(TocViewModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			model.Bind(m => m.Bookmarks, this, (tree, tocRoot) =>
			{
				if (this._disposed)
					return;
				tree.BeginUpdate();

				// The tree is rebuilt from scratch each time; a null root leaves it empty.
				tree.Nodes.Clear();
				if (tocRoot != null)
					PopulateBookmarks(tree.Nodes, tocRoot.Nodes);
				CheckExpanding(model, tree);
				// Runs after expanding or collapsing, so the view scrolls to the top node.
				if (tree.Nodes.Count > 0) tree.Nodes[0].EnsureVisible();

				tree.EndUpdate();
			});
			// A change to Expanded only expands or collapses the existing nodes without rebuilding
			// them.
			model.Bind(m => m.Expanded, this, (tree, _) => CheckExpanding(model, tree));
			model.ContextMenu = ContextMenuStrip;
			model.Bind(m => m.ContextMenu, this, (tree, menu) => tree.ContextMenuStrip = menu as ContextMenuStrip);
			model.Bind(m => m.Text, this, (tree, text) => tree.Text = text);

			AfterSelect += (s, e) =>
				{
					// Every node's Tag is set to its Bookmark in PopulateBookmarks, which is why
					// this cast holds.
					if (e.Node != null)
						model.SelectedBookmark = (Bookmark)e.Node.Tag;
				};
		}

		[SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose")]
		protected override void Dispose(bool disposing)
		{
			_disposed = true;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds nodes depth-first, recursing only into non-leaf entries. Tabs in bookmark names
		/// become spaces in the node labels.
		/// </summary>
		private static void PopulateBookmarks(TreeNodeCollection collection, IEnumerable<TocTreeNode> tocList)
		{
			foreach (var toc in tocList)
			{
				var node = new TreeNode(toc.Bookmark.Name.Replace("\t", " ")) { Tag = toc.Bookmark };
				collection.Add(node);
				if (!toc.IsLeaf)
					PopulateBookmarks(node.Nodes, toc.Nodes);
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
