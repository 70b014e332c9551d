/*
 * Disables the Copy, Paste and Cut menu commands while a spread chart is the primary selection,
 * and re-enables them once the selection moves elsewhere. Initialize subscribes to
 * SelectionChanged. Each change checks whether this designer's component is primary, records it in
 * a static field shared by all instances, and either disables the commands or restores the ones
 * this instance disabled. Disabled commands are remembered per instance, and a static lock object
 * serializes disabling and restoring across instances.
 */
using System;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Designers;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class SpreadChartProxyDesigner:ComponentProxyDesigner
    {
        /// <summary>
        /// Static, so every designer instance locks on the same object.
        /// </summary>
        private static readonly object SyncObj = new object();
        private ISelectionService selectionService;
        private IMenuCommandService commandService;
        private List<CommandID> disableCommands;
        private List<MenuCommand> removedCommands;
        /// <summary>
        /// The component of the designer that last became the primary selection, shared by all instances.
        /// </summary>
        private static object selectedChart;
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // Direct casts: a service of the wrong type throws, and a missing one gives null.
            // Without a selection service no handler is hooked, and commands are never touched.
            selectionService = (ISelectionService)GetService(typeof(ISelectionService));
            commandService = (IMenuCommandService)GetService(typeof(IMenuCommandService));
            if (selectionService != null)
            {
                selectionService.SelectionChanged += OnSelectionChanged;
            }
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (commandService != null)
            {
                // The command list is built lazily on the first change, and only when a command
                // service exists.
                if (disableCommands == null)
                {
                    disableCommands = new List<CommandID>();
                    disableCommands.Add(StandardCommands.Copy);
                    disableCommands.Add(StandardCommands.Paste);
                    disableCommands.Add(StandardCommands.Cut);
                }

                // There are three cases. If this component becomes primary, it is recorded and the
                // commands are disabled. If a component other than the recorded chart becomes
                // primary, this instance restores what it disabled. If the primary is the chart
                // recorded by another designer, nothing happens here, so that designer's disabling
                // stands.
                if (selectionService.PrimarySelection == this.Component)
                {
                    selectedChart = this.Component;
                    RemoveDisableMenuCommands(commandService);
                }
                else if (selectionService.PrimarySelection != selectedChart)
                {
                    RestoreDisableMenuCommands(commandService);
                }
            }
        }

        private void RemoveDisableMenuCommands(IMenuCommandService commandService)
        {
            // Returns early without a service or a command list.
            if (commandService == null || disableCommands == null || disableCommands.Count == 0)
            {
                return;
            }

            MenuCommand menuCommand = null;

            lock (SyncObj)
            {
                foreach (CommandID disableCommand in disableCommands)
                {
                    if (removedCommands == null)
                    {
                        removedCommands = new List<MenuCommand>();
                    }

                    // A lookup or Enabled change that throws is skipped, and the remaining
                    // commands are still processed.
                    try
                    {
                        menuCommand = commandService.FindCommand(disableCommand);

                        // Only commands that exist and are enabled are disabled and recorded, so a
                        // command someone else had already disabled is not re-enabled on restore.
                        if (menuCommand != null && menuCommand.Enabled)
                        {
                            menuCommand.Enabled = false;

                            removedCommands.Add(menuCommand);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void RestoreDisableMenuCommands(IMenuCommandService commandService)
        {
            // With nothing recorded, this returns without taking the lock.
            if (commandService != null && removedCommands != null && removedCommands.Count > 0)
            {
                lock (SyncObj)
                {
                    // Re-enables from the front and removes each entry, so the list ends empty and
                    // a second call does nothing.
                    while (removedCommands.Count > 0)
                    {
                        removedCommands[0].Enabled = true;
                        removedCommands.RemoveAt(0);
                    }
                }
            }
        }
    }
}
