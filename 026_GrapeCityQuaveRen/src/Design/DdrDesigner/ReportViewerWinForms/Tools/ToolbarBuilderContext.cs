/*
 * Holds the shared state gathered while toolbars are built: buttons by name, groups, menus,
 * context menus, shortcut keys by name, a tree of command placements, and command-bar context
 * menus keyed by command. It also keeps the image, command and string resolvers that go with this
 * state. GetContextMenu serves the ICommandBarManager lookup from that table, and Dispose empties
 * the collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools
{
    internal sealed class ToolbarBuilderContext : ICommandBarManager, IDisposable
    {
        internal ToolbarBuilderContext(IImageResolver imageResolver, ICommandResolver commandResolver,
            IStringResolver stringResolver)
        {
            ContextMenus = new List<ToolbarBuilder.Menu>();
            Buttons = new Dictionary<string, ToolbarBuilder.Button>();
            Groups = new List<ToolbarBuilder.Group>();
            Menus = new List<ToolbarBuilder.Menu>();
            // The root is named "root"; Search on it matches this node itself before looking at
            // any children.
            CommandPlacements = new TreeNode("root");
            Keys = new Dictionary<string, System.Windows.Forms.Keys>();
            CommandBarContextMenus = new Hashtable();
            ImageResolver = imageResolver;
            CommandResolver = commandResolver;
            StringResolver = stringResolver;
        }

        internal IImageResolver ImageResolver { get; private set; }

        internal ICommandResolver CommandResolver { get; private set; }

        internal IStringResolver StringResolver { get; private set; }

        internal IDictionary<string, System.Windows.Forms.Keys> Keys { get; private set; }

        internal TreeNode CommandPlacements { get; private set; }

        internal IList<ToolbarBuilder.Menu> Menus { get; private set; }

        internal IList<ToolbarBuilder.Group> Groups { get; private set; }

        internal IDictionary<string, ToolbarBuilder.Button> Buttons { get; private set; }

        internal IList<ToolbarBuilder.Menu> ContextMenus { get; private set; }

        internal Hashtable CommandBarContextMenus { get; private set; }

        /// <summary>
        /// The Hashtable indexer gives null for a missing key, and the cast gives null for an entry
        /// that is not a list of CommandBarItem, so callers get null in both cases.
        /// </summary>
        public IList<CommandBarItem> GetContextMenu(CommandID commandId)
        {
            return CommandBarContextMenus[commandId] as IList<CommandBarItem>;
        }

        private bool isDisposed;

        /// <summary>
        /// Runs once; later calls do nothing. CommandPlacements and the resolvers are not cleared.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed) return;
            Menus.Clear();
            CommandBarContextMenus.Clear();
            ContextMenus.Clear();
            Groups.Clear();
            Buttons.Clear();
            Keys.Clear();
            isDisposed = true;
        }
    }
}
