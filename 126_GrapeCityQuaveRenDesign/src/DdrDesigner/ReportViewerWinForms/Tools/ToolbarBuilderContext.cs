/*
 * Holds the shared state that a toolbar builder fills in: buttons keyed by id, groups, menus,
 * context menus, keyboard shortcuts by name and a tree of command placements. It also keeps the
 * image, command and string resolvers passed in at construction. The Set methods replace or extend
 * these collections, FindGroups queries groups by parent id, and GetContextMenu serves context
 * menus by CommandID through ICommandBarManager. TreeNode is the node type of the placement tree,
 * which is searched depth-first by name.
 */
#region using
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools
{
    using System.Diagnostics;
    using System.Windows.Forms;

    /// <summary>
    /// Starts with empty collections and a lone "root" placement node. Dispose empties the
    /// collections but leaves the resolvers and the placement tree as they are.
    /// </summary>
    internal sealed class ToolbarBuilderContext : ICommandBarManager, IDisposable
    {
        bool isDisposed;

        internal ToolbarBuilderContext(
            IImageResolver imageResolver,
            ICommandResolver commandResolver,
            IStringResolver stringResolver)
        {
            ContextMenus = new List<ToolbarBuilder.Menu>();

            Buttons = new Dictionary<string, ToolbarBuilder.Button>();
            Groups = new List<ToolbarBuilder.Group>();
            Menus = new List<ToolbarBuilder.Menu>();
            CommandPlacements = new TreeNode("root");
            Keys = new Dictionary<string, Keys>();
            CommandBarContextMenus = new Hashtable();

            ImageResolver = imageResolver;
            CommandResolver = commandResolver;
            StringResolver = stringResolver;
        }

        /// <summary>
        /// Gets an image resolver.
        /// </summary>
        internal IImageResolver ImageResolver { get; private set; }

        /// <summary>
        /// Gets a command resolver.
        /// </summary>
        internal ICommandResolver CommandResolver { get; private set; }

        /// <summary>
        /// Gets a string resolver.
        /// </summary>
        internal IStringResolver StringResolver { get; private set; }

        /// <summary>
        /// Gets keys gesture.
        /// </summary>
        internal IDictionary<string, Keys> Keys { get; private set; }


        /// <summary>
        /// Gets a root tree node that represents placement information of all commands presented in the toolbar.
        /// </summary>
        internal TreeNode CommandPlacements { get; private set; }

        /// <summary>
        /// Gets a list of Menu objects.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA2227:CollectionPropertiesShouldBeReadOnly",
            Justification = "Legacy code.")]
        internal IList<ToolbarBuilder.Menu> Menus { get; private set; }

        /// <summary>
        /// Gets a list of Group objects.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA2227:CollectionPropertiesShouldBeReadOnly",
            Justification = "Legacy code.")]
        internal IList<ToolbarBuilder.Group> Groups { get; private set; }

        /// <summary>
        /// Gets an array of Button objects.
        /// Accessed via string identifier.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA2227:CollectionPropertiesShouldBeReadOnly",
            Justification = "Legacy code.")]
        internal IDictionary<string, ToolbarBuilder.Button> Buttons { get; private set; }

        /// <summary>
        /// Gets a list of context menu objects.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA2227:CollectionPropertiesShouldBeReadOnly",
            Justification = "Legacy code.")]
        internal IList<ToolbarBuilder.Menu> ContextMenus { get; private set; }

        internal Hashtable CommandBarContextMenus { get; private set; }

        public IList<CommandBarItem> GetContextMenu(CommandID commandId)
        {
            // Returns null when the Hashtable has no entry for the id, or when the stored value is
            // not an IList<CommandBarItem>, because the as cast yields null on a type mismatch.
            return CommandBarContextMenus[commandId] as IList<CommandBarItem>;
        }

        public void Dispose()
        {
            // This member may be called more than once.
            if (isDisposed)
            {
                return;
            }

            Menus.Clear();
            CommandBarContextMenus.Clear();
            ContextMenus.Clear();
            Groups.Clear();
            Buttons.Clear();
            Keys.Clear();
            // The flag is set only after every Clear has run.
            isDisposed = true;
        }

        public void SetGroups(List<ToolbarBuilder.Group> groups)
        {
            // Stores the caller's list reference instead of copying it, so later changes to that
            // list show up here. The list created in the constructor is dropped.
            Groups = groups;
        }

        public List<ToolbarBuilder.IdPriority> FindGroups(string parentId)
        {
            // ParentId is matched with string equality, which is case-sensitive, and a null
            // parentId finds groups whose ParentId is null. The result keeps the order of Groups
            // and is a new list on each call.
            return Groups.Where(g => g.ParentId == parentId).Select(g => new ToolbarBuilder.IdPriority(g.Id, g.Priority)).ToList();
        }

        public void SetButtons(List<ToolbarBuilder.Button> buttons)
        {
            foreach (var item in buttons)
            {
                // Dictionary.Add throws on a repeated id, whether the repeat is within this list
                // or was added by an earlier call.
                Buttons.Add(item.Id, item);
            }
        }

        public void SetCommandPlacements(TreeNode node)
        {
            // Replaces the whole tree, including the initial "root" node.
            CommandPlacements = node;
        }
    }

    /// <summary>
    /// The debugger shows the node's name and child count. Nodes starts empty, and Parent and Value
    /// are null when the one-argument constructor is used.
    /// </summary>
    [DebuggerDisplay("Name: {Name}, Nodes count: {Nodes.Count}")]
    internal sealed class TreeNode : IComparable
    {
        internal TreeNode(string name) : this(name, null, null)
        {
        }

        internal TreeNode(string name, TreeNode parentNode, object value)
        {
            Name = name;
            Nodes = new List<TreeNode>();
            Parent = parentNode;
            Value = value;
        }

        [SuppressMessage(
            "Microsoft.Usage",
            "CA2227:CollectionPropertiesShouldBeReadOnly",
            Justification = "Legacy code.")]
        internal IList<TreeNode> Nodes { get; private set; }

        internal string Name { get; private set; }

        internal TreeNode Parent { get; private set; }

        internal object Value { get; private set; }

        public int CompareTo(object obj)
        {
            // Anything that is not a TreeNode, null included, makes this node compare as larger.
            // Otherwise names are compared with the culture-sensitive string.CompareTo.
            if (!(obj is TreeNode))
            {
                return 1;
            }

            return Name.CompareTo(((TreeNode)obj).Name);
        }

        internal TreeNode Search(string name)
        {
            if (Name == name)
            {
                return this;
            }

            return Search(name, this);
        }

        private static TreeNode Search(string name, TreeNode node)
        {
            if (node == null)
            {
                return null;
            }

            // Searches preorder and depth-first: each child's name is tested before its subtree,
            // and the first match wins. For a root with children A (which has child C) and B, a
            // search for "B" tests A, then C, then B.
            foreach (TreeNode childNode in node.Nodes)
            {
                if (childNode.Name == name)
                {
                    return childNode;
                }

                TreeNode result = Search(name, childNode);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
