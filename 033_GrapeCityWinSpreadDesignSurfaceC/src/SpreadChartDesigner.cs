/*
 * Provides design-time behavior for a SpreadChart. Initialize subscribes to the host's component
 * change, selection and transaction events, and the handlers keep the chart, its owning
 * SheetView's Charts collection and its context menu strip consistent as components are added,
 * renamed, changed or removed. After a chart rename, the old name is kept, and once the
 * transaction closes the user is asked whether to rename a strip named after the old chart name.
 * When the outermost committed transaction closes, a chart attached to no sheet is destroyed, and
 * the subscriptions are dropped once the designer has no component. While the chart is the primary
 * selection, Copy, Paste and Cut are disabled.
 */
namespace GrapeCity.Win.Spread.Design.Surface.Core
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Diagnostics.CodeAnalysis;
	using System.Reflection;
	using FarPoint.Win.Spread.Chart;
	using FarPoint.Win.Spread.DesignTime;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using System.ComponentModel.Design.Serialization;
	using System.Collections.ObjectModel;
	using FarPoint.Win.Spread;
	using FarPoint.Win.Spread.DrawingSpace;
	using Microsoft.DotNet.DesignTools.Designers;
	using Microsoft.DotNet.DesignTools.Designers.Actions;
	using Microsoft.DotNet.DesignTools.Undo;
	using ComponentDesigner = Microsoft.DotNet.DesignTools.Designers.ComponentDesigner;
	using DesignerActionListCollection = Microsoft.DotNet.DesignTools.Designers.Actions.DesignerActionListCollection;
	using UndoEngine = Microsoft.DotNet.DesignTools.Undo.UndoEngine;

	/// <summary>
	/// This class handles all the design-time tasks for chart.
	/// </summary>
	[Obfuscation(Exclude = true)]
	internal class SpreadChartDesigner : ComponentDesigner
	{
		/// <summary>
		/// Name the chart had before a rename made inside a transaction. It is set by
		/// componentChangeService_ComponentRename and read by host_TransactionClosed to build the
		/// pattern that matches the strip name.
		/// </summary>
		string oldComponentName;
        /// <summary>
        /// Command IDs for Copy, Paste and Cut. The list is built on the first selection change and
        /// reused after that.
        /// </summary>
        List<System.ComponentModel.Design.CommandID> disableCommands;
        IComponentChangeService componentChangeService;
        ISelectionService selectionService;
        IDesignerHost designerHost;
        IMenuCommandService commandService;
        /// <summary>
        /// Commands this designer actually switched from enabled to disabled, so that
        /// RestoreDisableMenuCommands re-enables only those and leaves commands that were already
        /// disabled untouched.
        /// </summary>
        private List<MenuCommand> removedCommands;

        /// <summary>
        /// When the chart has a context menu strip, returns the base components plus that strip so
        /// the host treats the strip as belonging with the chart. Otherwise the base set is
        /// returned unchanged.
        /// </summary>
        public override System.Collections.Generic.IReadOnlyCollection<IComponent> AssociatedComponents
        {
            get
            {
                SpreadChart chart = (SpreadChart)this.Component;
                if (chart != null && chart.ContextMenuStrip != null)
                {
                    // A new collection is filled because the base value is a read-only collection.
                    Collection<IComponent> components = new Collection<IComponent>();
                    foreach (var component in base.AssociatedComponents)
                    {
                        components.Add(component);
                    }
                    components.Add(chart.ContextMenuStrip);
                    return components;
                }
                return base.AssociatedComponents;
            }
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // The action list is added only on the first read, so repeated reads never add
                // duplicates.
                if (base.ActionLists.Count == 0) 
                {
                    base.ActionLists.Add(new SpreadChartActionList((SpreadChart)this.Component));
                }

                return base.ActionLists;
            }
        }

        /// <summary>
        /// Caches the four host services and hooks the handlers. Each service is null-checked, so a
        /// missing service only turns off the behavior that depends on it. The handlers are removed
        /// again in designerHost_TransactionClosing once Component is null.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            componentChangeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
            designerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
            commandService = GetService(typeof(IMenuCommandService)) as IMenuCommandService;

            if (componentChangeService != null)
            {
                componentChangeService.ComponentRemoving += new ComponentEventHandler(componentChangeService_ComponentRemoving);
                componentChangeService.ComponentRemoved += new ComponentEventHandler(this.OnComponentRemoved);
                componentChangeService.ComponentAdding += new ComponentEventHandler(componentChangeService_ComponentAdding);
                componentChangeService.ComponentAdded += new ComponentEventHandler(componentChangeService_ComponentAdded);
                componentChangeService.ComponentChanging += new ComponentChangingEventHandler(componentChangeService_ComponentChanging);
                componentChangeService.ComponentChanged += new ComponentChangedEventHandler(componentChangeService_ComponentChanged);
                componentChangeService.ComponentRename += new ComponentRenameEventHandler(componentChangeService_ComponentRename);
            }

            if (selectionService != null)
            { 
                selectionService.SelectionChanged += new EventHandler(this.OnSelectionChanged); 
            }

            if (designerHost != null)
            { 
                // This subscription drives both the destruction of orphaned charts and the later
                // removal of every handler hooked here.
                designerHost.TransactionClosing += new DesignerTransactionCloseEventHandler(designerHost_TransactionClosing); 
            }
        }

        /// <summary>
        /// Acts only on renames of this designer's own chart. Inside a transaction, it stores the
        /// old name and defers the strip rename until the transaction closes, except for
        /// transactions with one of the four listed descriptions, which get no prompt. Outside a
        /// transaction, it runs the strip rename right away.
        /// </summary>
        void componentChangeService_ComponentRename(object sender, ComponentRenameEventArgs e)
        {
            if (e.Component == this.Component && this.Component is SpreadChart)
            {
                IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host != null && host.InTransaction)
                {
                    oldComponentName = e.OldName;
                    if (host.TransactionDescription != "RenameSheetViews" 
                        && host.TransactionDescription != "RenameSpreadCharts" && host.TransactionDescription != "wizardRestorSpread"
                        && host.TransactionDescription != "SpreadDesigner_Applying")
                    {
                        // Deferring to TransactionClosed means chart.Site.Name already holds the
                        // new name when the strip name is rebuilt. host_TransactionClosed unhooks
                        // itself, using the host passed as sender.
                        host.TransactionClosed += new DesignerTransactionCloseEventHandler(host_TransactionClosed);
                        return;
                    }
                }
                else
                {
                    // With a null sender, host_TransactionClosed neither unhooks anything nor
                    // creates a transaction for the strip rename.
                    this.host_TransactionClosed(null, null);
                }
            }
        }

        /// <summary>
        /// Returns true only when all of these hold: the chart is attached to a sheet, its strip is
        /// a SpreadChartContextMenuStrip, no undo is running, the chart is sited in a container,
        /// and no other component in that container uses the same strip. A strip shared with
        /// another chart or control is therefore never renamed after this chart.
        /// </summary>
        public static bool CanChangeContextMenuName(SpreadChart chart, UndoEngine undoEngine)
        {
            if (chart.GetSheetView() != null && chart.ContextMenuStrip is SpreadChartContextMenuStrip)
            {
                if (undoEngine == null || !undoEngine.UndoInProgress)
                {
                    if (chart.Site != null && chart.Site.Container != null)
                    {
                        bool exists = false;
                        foreach (IComponent component in chart.Site.Container.Components)
                        {
                            // Other charts are compared through their ContextMenuStrip. Every
                            // remaining component is checked only if it is a Control.
                            if (component is SpreadChart && component != chart)
                            {
                                if (((SpreadChart)component).ContextMenuStrip != chart.ContextMenuStrip)
                                    continue;

                                exists = true;
                                break;
                            }
                            else
                            {
                                Control c = component as Control;
                                if (c != null && c.ContextMenuStrip == chart.ContextMenuStrip)
                                {
                                    exists = true;
                                    break;
                                }
                            }
                        }
                        if (!exists)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Renames the strip without a prompt or a transaction. The case-insensitive pattern is not
        /// anchored, so it can match anywhere in the strip name. Example: old name "chart1", strip
        /// "chart1_Menu", chart now named "sales" gives "sales_Menu". If the name service rejects
        /// the result, a generated name for SpreadChartContextMenuStrip is used instead.
        /// </summary>
        public static void ChangeContextMenuName(SpreadChart chart, string oldChartName, INameCreationService ncs)
        {
            Regex r = new Regex(oldChartName + "_(?<name>.+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            // A strip without a site has no name to rewrite, so nothing happens.
            if (chart.ContextMenuStrip.Site != null)
            {
                Match m = r.Match(chart.ContextMenuStrip.Site.Name);
                if (m.Success)
                {
                    string newmenuname = chart.Site.Name + "_" + m.Groups["name"].Value;
                    if (ncs != null && !ncs.IsValidName(newmenuname)) 
                        newmenuname = ncs.CreateName(chart.Site.Container, typeof(SpreadChartContextMenuStrip));
                    chart.ContextMenuStrip.Site.Name = newmenuname;
                }
            }
        }

        /// <summary>
        /// Unhooks itself first, so it runs once for each deferred rename. If the strip qualifies
        /// and its name matches "oldName_rest", the user is asked with a Yes/No box. On Yes, the
        /// strip is renamed to the chart's current name plus "_rest", inside a "RenameSpreadCharts"
        /// transaction when a host was passed in. That description is one the rename handler skips.
        /// </summary>
        private void host_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            IDesignerHost host = sender as IDesignerHost;
            if (host != null)
            {
                host.TransactionClosed -= new DesignerTransactionCloseEventHandler(host_TransactionClosed);
            }
            // If the designer no longer has a component, there is nothing left to rename.
            if (this.Component == null)
                return;

            SpreadChart _chart = (SpreadChart)this.Component;
            if (CanChangeContextMenuName(_chart, (UndoEngine)GetService(typeof(UndoEngine))))
            {
                // The strip's Name comes from its site, so a strip with no site is left as it is.
                if (_chart.ContextMenuStrip == null || _chart.ContextMenuStrip.Site == null)
                    return;
                Regex r = new Regex(oldComponentName + "_(?<name>.+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                Match m = r.Match(_chart.ContextMenuStrip.Site.Name);
                if (m.Success)
                {
                    string prompt = Description.SpreadChartDesigner_QueryRenameContextMenuStrip;
                    string title = Description.SpreadChartDesigner_RenameContextMenuStrip;
                    if (MessageBox.Show(prompt, title, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // The transaction stays null on a direct call with a null sender, and the
                        // rename then runs outside any transaction.
                        DesignerTransaction transaction = null;
                        try
                        {
                            if (host != null)
                            {
                                transaction = host.CreateTransaction("RenameSpreadCharts");
                            }

                            // Same naming rule as ChangeContextMenuName: a name the service
                            // rejects is replaced by a generated one.
                            INameCreationService ncs = GetService(typeof(INameCreationService)) as INameCreationService;

                            string newmenuname = _chart.Site.Name + "_" + m.Groups["name"].Value;
                            if (ncs != null && !ncs.IsValidName(newmenuname))
                                newmenuname = ncs.CreateName(_chart.Site.Container, typeof(SpreadChartContextMenuStrip));

                            _chart.ContextMenuStrip.Site.Name = newmenuname;

                            if (transaction != null)
                            {
                                transaction.Commit();
                            }
                        }
                        catch
                        {
                            // Any exception is swallowed here, and the transaction, if one was
                            // created, is cancelled instead of committed.
                            if (transaction != null)
                            {
                                transaction.Cancel();
                            }
                        }
                    }
                }

            }


        }

        /// <summary>
        /// Works only when the outermost transaction closes committed and the host is not loading.
        /// A chart with no sheet and no IgnoreDestroyInDesignMode flag is kept if some SheetView,
        /// whose site name equals chart.SheetName, still lists it in Charts. Otherwise the chart is
        /// destroyed. After that, every subscription is removed if the designer has lost its
        /// component.
        /// </summary>
        private void designerHost_TransactionClosing(object sender, DesignerTransactionCloseEventArgs e)
        {
            if (e.LastTransaction && e.TransactionCommitted)
            {
                IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host != null && !host.Loading && this.Component is SpreadChart)
                {
                    SpreadChart chart = (SpreadChart)this.Component;

                    if (chart.GetSheetView() == null && !chart.IgnoreDestroyInDesignMode)
                    {
                        foreach (IComponent com in chart.Site.Container.Components)
                        {
                            if (com is SheetView && com.Site.Name == chart.SheetName)
                            {
                                SheetView sheet = (SheetView)com;
                                if (sheet.Charts.Contains(chart))
                                {
                                    return;
                                }
                            }
                        }
                        // Unhooked before destroying, since this chart will not need the handler
                        // again.
                        host.TransactionClosing -= new DesignerTransactionCloseEventHandler(designerHost_TransactionClosing);
                        IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                        SheetView sheetview = chart.GetSheetView();

                        // Raises changing and changed with no member, so listeners of the change
                        // service see the chart as modified before it is destroyed.
                        changeService.OnComponentChanging(chart, null);
                        changeService.OnComponentChanged(chart, null, null, null);

                        host.DestroyComponent(chart);
                    }
                }
                // With no component left, every handler hooked in Initialize is removed so the
                // services stop calling into this designer.
                if (this.Component == null)
                {
                    if (componentChangeService != null)
                    {
                        componentChangeService.ComponentRemoving -= new ComponentEventHandler(componentChangeService_ComponentRemoving);
                        componentChangeService.ComponentRemoved -= new ComponentEventHandler(this.OnComponentRemoved);
                        componentChangeService.ComponentAdding -= new ComponentEventHandler(componentChangeService_ComponentAdding);
                        componentChangeService.ComponentAdded -= new ComponentEventHandler(componentChangeService_ComponentAdded);
                        componentChangeService.ComponentChanging -= new ComponentChangingEventHandler(componentChangeService_ComponentChanging);
                        componentChangeService.ComponentChanged -= new ComponentChangedEventHandler(componentChangeService_ComponentChanged);
                        componentChangeService.ComponentRename -= new ComponentRenameEventHandler(componentChangeService_ComponentRename);
                    }

                    if (selectionService != null)
                    {
                        selectionService.SelectionChanged -= new EventHandler(this.OnSelectionChanged);
                    }

                    if (host != null) 
                    { 
                        host.TransactionClosing -= new DesignerTransactionCloseEventHandler(designerHost_TransactionClosing); 
                    }
                }
            }
        }

        /// <summary>
        /// Handles two cases. The first is a SpreadChart whose SheetName changed: the container
        /// component with the new name is looked up, and the chart is added to that sheet's Charts
        /// unless Charts already holds it or the sheet's DrawingContainer already has an object
        /// with the chart's name. A missing name gives a null sheet and no change.
        /// </summary>
        private void componentChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
        {

            if (e.Component is SpreadChart)
            {
                SpreadChart chart = (SpreadChart)e.Component;

                if (e.Member != null && e.Member.Name == "SheetName")
                {
                    SheetView sheet = (SheetView)chart.Site.Container.Components[chart.SheetName];
                    if (sheet != null &&
                                    sheet.Charts.IndexOf(chart) == -1 &&
                                    sheet.DrawingContainer.ContainedObjects.Find(chart.Name) == null)
                    {
                        sheet.Charts.Add(chart);
                        return;
                    }
                }
                return;
            }

            // The second case is a RalraNo whose DataSource changed. Each chart with no sheet is
            // destroyed, and each sheet drops any listed chart that reports no sheet. This applies
            // to every chart in the container, not only this designer's chart.
            if (e.Component is RalraNo)
            {
                if (e.Member != null && e.Member.Name == "DataSource")
                {
                    // the data source has been set,  ensure the chart no longer has items from the sheets
                    RalraNo ralraNo = (RalraNo)e.Component;
                    if (ralraNo.Site != null && ralraNo.Site.Container is IDesignerHost)
                    {
                        // The components are copied to an array first, because DestroyComponent
                        // changes the container while the loop runs.
                        int count = ralraNo.Site.Container.Components.Count;
                        IComponent[] aComp = new IComponent[count];
                        ralraNo.Site.Container.Components.CopyTo(aComp, 0);

                        IDesignerHost host = (IDesignerHost)ralraNo.Site.Container;
                        for (int i = 0; i < count;i++)
                        {
                            if (aComp[i] is SpreadChart)
                            {
                                SpreadChart chart = (SpreadChart)aComp[i];
                                if (chart.GetSheetView() == null)
                                {
                                    host.DestroyComponent(chart);
                                }
                            }
                            else if (aComp[i] is SheetView)
                            {
                                SheetView sv = (SheetView)aComp[i];
                                // Walks backward so RemoveInternal does not shift entries still to
                                // visit. Example: with Charts [a,b,c], removing b at j=1 leaves a
                                // at index 0 still to be checked.
                                for (int j = sv.Charts.Count - 1; j >= 0; j--)
                                {
                                    SpreadChart chart = sv.Charts[j];
                                    if (chart.GetSheetView() == null)
                                    {
                                        sv.Charts.RemoveInternal(chart);
                                    }
                                }
                            }
                        }
                    }
                }
                return;
            }
        }
        private void componentChangeService_ComponentChanging(object sender, ComponentChangingEventArgs e)
        { 
        }
        /// <summary>
        /// When a SheetView is added, every chart whose SheetName equals the new sheet's site name
        /// (an ordinal, case-sensitive match) and that is not yet attached is added to that sheet.
        /// This covers charts that entered the container before their sheet, with the same
        /// duplicate checks as the SheetName case.
        /// </summary>
        private void componentChangeService_ComponentAdded(object sender, ComponentEventArgs e)
        {
            if (e.Component is SheetView)
            {
                SheetView sheetView = (SheetView)e.Component;
                if (sheetView.Site != null)
                {
                    foreach (IComponent component in sheetView.Site.Container.Components)
                    {
                        if (component is SpreadChart)
                        {
                            SpreadChart chart = (SpreadChart)component;
                            if (chart.GetSheetView() == null && !string.IsNullOrEmpty(chart.SheetName)
                                 && chart.SheetName.Equals(sheetView.Site.Name)
                                 && sheetView != null &&
                                     sheetView.Charts.IndexOf(chart) == -1 &&
                                     sheetView.DrawingContainer.ContainedObjects.Find(chart.Name) == null)
                            {
                                sheetView.Charts.Add(chart);
                            }
                        }

                    }
                }
            }
        }
        private void componentChangeService_ComponentAdding(object sender, ComponentEventArgs e)
        { 
        }
        private void componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
        }
        /// <summary>
        /// Has two jobs. First, if this chart alone is selected and belongs to a sheet other than
        /// its parent's ActiveSheet, that sheet becomes active. Second, the clipboard commands are
        /// toggled depending on whether this chart is the primary selection.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            SpreadChart chart = (SpreadChart)this.Component;
            // The chart's parent is cast to RalraNo only when the chart is attached to a sheet.
            RalraNo ralraNo = (chart == null || chart.GetSheetView() == null) ? null : (RalraNo)chart.Parent;

            ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));

            if (selectionService != null &&
                ralraNo != null &&
                selectionService.SelectionCount == 1 && selectionService.GetComponentSelected(chart) &&
                chart.GetSheetView() != null && chart.GetSheetView() != ralraNo.ActiveSheet)
            {
                ralraNo.ActiveSheet  = chart.GetSheetView();
            }

            if (commandService != null)
            {
                if (disableCommands == null)
                {
                    disableCommands = new List<System.ComponentModel.Design.CommandID>();
                    disableCommands.Add(StandardCommands.Copy);
                    disableCommands.Add(StandardCommands.Paste);
                    disableCommands.Add(StandardCommands.Cut);
                }

                // Every chart designer sees every selection change. So once selection moves off
                // this chart, the commands it disabled are re-enabled, even if another designer
                // then disables them again.
                if (selectionService.PrimarySelection == this.Component)
                {
                    this.RemoveDisableMenuCommands(commandService);
                }
                else
                {
                    this.RestoreDisableMenuCommands(commandService);
                }
            }
        }
        /// <summary>
        /// For any removed SpreadChart, it detaches the chart from its sheet and destroys strips
        /// nothing uses anymore. For a removed ContextMenuStrip that this chart uses, it clears the
        /// chart's property, wrapped in changing and changed notifications that carry the old strip
        /// and null.
        /// </summary>
        private void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            if (e.Component is SpreadChart)
            {
                SpreadChart chart = (SpreadChart)((SpreadChart)e.Component);
                SheetView sheetView = chart.GetSheetView();
                // A sheet already flagged IgnoreRemoveChartFromSheetView is skipped, so a removal
                // the sheet is already running is not repeated.
                if (sheetView != null && !sheetView.IgnoreRemoveChartFromSheetView)
                {
                    // The previous flag value is saved and restored, rather than simply reset to
                    // false, so any outer setting survives the Charts.Remove call.
                    bool value = sheetView.IgnoreRemoveChartFromSheetView;
                    sheetView.IgnoreRemoveChartFromSheetView = true;
                    sheetView.Charts.Remove(chart);
                    sheetView.IgnoreRemoveChartFromSheetView = value;
                }
                ClearUnusedSpreadChartContextMenuStrip(chart, true);
            }
            else if (e.Component is ContextMenuStrip && this.Component != null)
            {
                SpreadChart chart = (SpreadChart)this.Component;
                if (chart.ContextMenuStrip == e.Component)
                {
                    PropertyDescriptor propDesc = TypeDescriptor.GetProperties(typeof(SpreadChart))["ContextMenuStrip"];
                    IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                    changeService.OnComponentChanging(chart, propDesc);
                    chart.ContextMenuStrip = null;
                    changeService.OnComponentChanged(chart, propDesc, e.Component, null);
                }
            }
        }

        /// <summary>
        /// Runs only in design mode, where the chart has a site. It collects every
        /// SpreadChartContextMenuStrip, plus every Control or SpreadChart in the host container.
        /// Then it destroys each strip that no Control or chart references. When
        /// includeCurrentChart is false, the given chart's own reference does not count, so its
        /// strip is destroyed unless something else holds it.
        /// </summary>
        internal static void ClearUnusedSpreadChartContextMenuStrip(SpreadChart chart, bool includeCurrentChart)
        {
            if (chart.DesignMode)
            {
                IDesignerHost host = (IDesignerHost)chart.Site.GetService(typeof(IDesignerHost));
                if (host == null)
                {
                    return;
                }

                // While a new chart strip is being created, the chart's own reference always
                // counts, so the strip that was just assigned is kept.
                if (host.InTransaction && host.TransactionDescription == "Create New Chart Context Menu Strip")
                {
                    includeCurrentChart = true;
                }
                List<IComponent> components = new List<IComponent>();
                List<SpreadChartContextMenuStrip> ctxStrips = new List<SpreadChartContextMenuStrip>();
                foreach (IComponent component in host.Container.Components)
                {
                    if (component is SpreadChartContextMenuStrip)
                    {
                        ctxStrips.Add((SpreadChartContextMenuStrip)component);
                    }
                    else if (component is Control || component is SpreadChart)
                    {
                        components.Add(component);
                    }
                }
                for (int index = ctxStrips.Count - 1; index >= 0; index--)
                {
                    bool remove = true;
                    foreach (IComponent component in components)
                    {
                        // Example: strip S is used only by chart C, and C is passed with
                        // includeCurrentChart false. No component keeps S, so S is destroyed.
                        if ((component is Control && ((Control)component).ContextMenuStrip == ctxStrips[index])
                            || (component is SpreadChart && (includeCurrentChart || component != chart) && ((SpreadChart)component).ContextMenuStrip == ctxStrips[index]))
                        {
                            remove = false;
                            break;
                        }
                    }
                    if (remove)
                    {
                        host.DestroyComponent(ctxStrips[index]);
                    }
                }
            }
        }
        /// <summary>
        /// Disables each listed command that is currently enabled and records it. Commands found
        /// already disabled are not recorded, and repeated calls do not add duplicates, because
        /// recorded commands are then disabled. An exception from FindCommand or from setting
        /// Enabled skips only that command.
        /// </summary>
        private void RemoveDisableMenuCommands(IMenuCommandService commandService)
        {
            if (commandService == null || disableCommands == null || disableCommands.Count == 0)
            {
                return;
            }

            MenuCommand command = null;
            // The same SyncRoot lock is taken by RestoreDisableMenuCommands, so disabling and
            // restoring never interleave on the shared list.
            lock (SpreadChart.SyncRoot)
            {
                foreach (CommandID commandID in disableCommands)
                {
                    if (removedCommands == null)
                    {
                        removedCommands = new List<MenuCommand>();
                    }

                    try
                    {
                        command = commandService.FindCommand(commandID);
                        if (command != null && command.Enabled)
                        {
                            command.Enabled = false;
                            removedCommands.Add(command);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Re-enables the recorded commands in the order they were disabled, emptying the list as
        /// it goes, so a second call does nothing until RemoveDisableMenuCommands records commands
        /// again.
        /// </summary>
        private void RestoreDisableMenuCommands(IMenuCommandService commandService)
        {
            if (commandService != null && removedCommands != null && removedCommands.Count > 0)
            {
                lock (SpreadChart.SyncRoot)
                {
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
