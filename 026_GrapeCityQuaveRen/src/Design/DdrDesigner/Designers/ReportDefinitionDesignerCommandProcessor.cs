/*
 * Routes designer menu commands to a command target service and implements Tab-key cycling of the
 * selection. The constructor fetches the command target and selection tracking service from the
 * designer host, then registers one handler per command. Commands are either forwarded under their
 * own ID, forwarded with a fixed argument, or translated to another ID. Each one reaches
 * ExecuteCommand, which checks the target's status before running it. Tab handling builds a
 * sibling list for the primary selection, keeps active-layer items, selects the cyclic neighbour,
 * and focuses that neighbour's designer when it is a control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using ArR = GrapeCity.QuaveRen.Design.ArDesigner;
using DdrR = GrapeCity.QuaveRen.Design.DdrDesigner;
using Prm = GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using DdrD = GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using TableRow = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.TableRow;
    using TableColumn = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.TableColumn;
    using MatrixRow = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.MatrixRow;
    using MatrixColumn = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.MatrixColumn;
    /// <summary>
    /// Report definition designer command processor.
    /// </summary>
    internal sealed class ReportDefinitionDesignerCommandProcessor : StandardCommandProcessor
    {
        #region Static members

        /// <summary>
        /// Commands forwarded under their own ID with no arguments; the handler ignores whatever
        /// argument it receives.
        /// </summary>
        private static readonly IEnumerable<CommandID> _passThroughCommands
            = new[] {
                        StandardCommands.Cut,
                        StandardCommands.Copy,
                        StandardCommands.Paste,
                        StandardCommands.Delete,
                        StandardCommands.SelectAll,
                        StandardCommands.Undo,
                        StandardCommands.Redo
            };

        /// <summary>
        /// Commands forwarded with one fixed argument. InsertFixedPage is executed with true
        /// wrapped in a one-element array.
        /// </summary>
        private static readonly IDictionary<CommandID, object> _passThroughParametrizedCommands
            = new Dictionary<CommandID, object>
                        {
                            { DdrCommands.InsertFixedPage, true }
                        };

        /// <summary>
        /// Maps an incoming menu command ID to the ID that is actually executed. FullJustify maps
        /// to itself, so it is forwarded unchanged.
        /// </summary>
        private static readonly IDictionary<CommandID, CommandID> _translateCommands
            = new Dictionary<CommandID, CommandID>
            {
                { ArR::ReportDesigner.ARMenuCommands.ZoomIn, DdrCommands.ZoomIn },
                { ArR::ReportDesigner.ARMenuCommands.ZoomOut,  DdrCommands.ZoomOut },
                { ArR::ReportDesigner.ARMenuCommands.ZoomActual, DdrCommands.ZoomReset },
                { ArR::ReportDesigner.ARMenuCommands.Bold, DdrCommands.Bold },
                { ArR::ReportDesigner.ARMenuCommands.Italic, DdrCommands.Italic },
                { ArR::ReportDesigner.ARMenuCommands.Underline, DdrCommands.Underline },
                { ArR::ReportDesigner.ARMenuCommands.LeftJustify, DdrCommands.JustifyLeft },
                { ArR::ReportDesigner.ARMenuCommands.CenterJustify, DdrCommands.JustifyCenter },
                { ArR::ReportDesigner.ARMenuCommands.RightJustify, DdrCommands.JustifyRight },
                { ArR::ReportDesigner.ARMenuCommands.FullJustify, ArR::ReportDesigner.ARMenuCommands.FullJustify },
                { ArR::ReportDesigner.ARMenuCommands.TopJustify, DdrCommands.JustifyTop },
                { ArR::ReportDesigner.ARMenuCommands.MiddleJustify, DdrCommands.JustifyMiddle },
                { ArR::ReportDesigner.ARMenuCommands.BottomJustify, DdrCommands.JustifyBottom },

            };
        #endregion

        private readonly ReportDefinitionDesigner _designer;
        private readonly ICommandTarget _commandTarget;
        private readonly ICoreSelectionTrackService _selectionService;

        public ReportDefinitionDesignerCommandProcessor(ReportDefinitionDesigner designer)
        {
            _designer = designer;
            // Both services are resolved once here and reused by every handler for the processor's
            // lifetime.
            _commandTarget = designer.DesignerHost.GetService(typeof(ICommandTarget)) as ICommandTarget;
            _selectionService = designer.DesignerHost.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
            // Runs after the services are resolved because the registered lambdas call
            // ExecuteCommand and SwitchSelection, which use them.
            InitializeHandlersMap();
        }

        private void InitializeHandlersMap()
        {
            // The handler casts its argument to Keys, so this command must be invoked with a Keys
            // value.
            AddMenuCommandHandler(ArR::ReportDesigner.ARMenuCommands.ChangeSelection,
                obj => ChangeSelection((Keys)obj));

            _passThroughCommands.ForEach(cmd => AddMenuCommandHandler(cmd, _ => { ExecuteCommand(cmd); }));
            _passThroughParametrizedCommands.ForEach(
                pair => AddMenuCommandHandler(pair.Key, _ => { ExecuteCommand(pair.Key, new[] { pair.Value }); }));
            // The handler is registered under the incoming ID but executes the mapped ID, for
            // example ZoomActual runs ZoomReset.
            _translateCommands.ForEach(
                pair => AddMenuCommandHandler(pair.Key, _ => ExecuteCommand(pair.Value)));
        }

        private void ExecuteCommand(CommandID cmd)
        {
            ExecuteCommand(cmd, null);
        }

        /// <summary>
        /// Silently does nothing when the target reports the command unsupported or disabled; any
        /// output parameters from Execute are discarded.
        /// </summary>
        private void ExecuteCommand(CommandID cmd, ICollection paramsIn)
        {
            var status = _commandTarget.QueryStatus(cmd);
            if (!status.IsSupported || !status.IsEnabled) return;
            ICollection paramsOut;
            _commandTarget.Execute(cmd, paramsIn, out paramsOut);
        }

        private void ChangeSelection(Keys keyCode)
        {
            // Only bare Tab or Shift+Tab are acted on. Masking with Keys.KeyCode strips modifiers,
            // so Shift+Tab yields Tab as the key and the Shift bit makes the walk go backwards;
            // any Control or Alt bit cancels it.
            if ((keyCode & Keys.KeyCode) == Keys.Tab && (keyCode & (Keys.Control | Keys.Alt)) == 0)
            {
                SwitchSelection((keyCode & Keys.Shift) != 0);
            }
        }

        private void SwitchSelection(bool backwards)
        {
            var primarySelection = _selectionService.PrimarySelection;
            // A fixed page selection takes part in no cycling.
            if (primarySelection == null || primarySelection is Prm.FixedPage)
                return;

            IList<object> list;
            // Header, body and footer cycle only among themselves. Null sections are dropped, so a
            // report without a page header cycles between body and footer.
            if (primarySelection is Body || primarySelection is PageHeaderFooter)
            {
                // Cyclic switch between three root objects only
                var objects = new object[]
                    {
                        _designer.PageReport.Report.PageHeader,
                        _designer.PageReport.Report.Body,
                        _designer.PageReport.Report.PageFooter
                    };
                list = objects.Where(s => s != null && Utils.IsActiveLayerItem(s as ReportItem)).ToList();
            }
            else
            {
                // Any other selection cycles through its siblings as computed by GetSiblings,
                // restricted to active-layer items.
                list = GetSiblings(primarySelection, _designer.DesignerHost).Where(s => Utils.IsActiveLayerItem(s as ReportItem)).ToList();
            }
            // When the list has fewer than two items or lacks the selection, the selection itself
            // comes back and nothing changes.
            var nextSelection = GetCyclicNext(list, primarySelection, backwards);
            if (nextSelection != null && nextSelection != primarySelection)
            {
                if (!Utils.IsActiveLayerItem(nextSelection as ReportItem))
                    return;
                // The new selection replaces the whole current selection with the single next
                // object.
                _selectionService.SetSelectedComponents(new[] { nextSelection }, SelectionTypes.Replace);
                // Focus is moved only when the next object is a component whose designer is a
                // Control.
                if (nextSelection is IComponent && _designer.DesignerHost.GetDesigner((IComponent)nextSelection) is Control)
                {
                    ((Control)_designer.DesignerHost.GetDesigner((IComponent)nextSelection)).Focus();
                }
            }
        }

        /// <summary>
        /// Picks the sibling source by the kind of selection and returns an empty list when none
        /// applies. Bands come from their banded list, grid rows and columns come from one
        /// component per row height or column width index, and other report components come from
        /// the enclosing container located by GetParentItem.
        /// </summary>
        private static IList<object> GetSiblings(object selection, IDesignerHost host)
        {
            IEnumerable<object> siblings = new object[0];
            if (selection is BandDescriptor)
            {
                siblings = ((BandDescriptor)selection).BandedListDesigner.GetBandDescriptors().Cast<object>();
            }
            else if (selection is TableRow || selection is MatrixRow)
            {
                var designer = ((GridRowColumn)selection).Designer as IGridUIAdapter;
                if (designer != null)
                    siblings = Enumerable.Range(0, designer.RowHeights.Count).Select(designer.GetComponentForRow);
            }
            else if (selection is TableColumn || selection is MatrixColumn)
            {
                var designer = ((GridRowColumn)selection).Designer as IGridUIAdapter;
                if (designer != null)
                    siblings = Enumerable.Range(0, designer.ColumnWidths.Count).Select(designer.GetComponentForColumn);
            }
            else if (selection is IReportComponent)
            {
                var parent = GetParentItem(selection);
                if (parent != null)
                {
                    var bandedListDesigner = host.GetDesigner(parent) as BandedListDesigner;
                    if (bandedListDesigner != null)
                    {
                        // Only the active band's items are used, so Tab stays within the band
                        // currently shown.
                        siblings = bandedListDesigner.GetActiveBand().ReportItems.Cast<object>();
                    }
                    else if (parent is Prm.FixedPage)
                    {
                        var fixedPageDesigner = host.GetDesigner(parent) as FixedPageDesigner;
                        if (fixedPageDesigner != null)
                        {
                            // Only the active page's items are used, so cycling stays on the
                            // visible page.
                            siblings = fixedPageDesigner.ActivePage.ReportItems.Cast<object>();
                        }
                    }
                    else if (parent is Prm.Table || parent is Prm.Matrix)
                    {
                        var gridUIAdapter = host.GetDesigner(parent) as IGridUIAdapter;
                        if (gridUIAdapter != null)
                        {
                            // Siblings are the report items of every cell, in the adapter's cell
                            // order.
                            siblings = gridUIAdapter.Cells.Select(c => c.Designer.ReportItem).Cast<object>();
                        }
                    }
                    else
                    {
                        var container = parent as IReportComponentContainer;
                        if (container != null)
                        {
                            // Fallback for other parents: the container's component collection in
                            // its own order.
                            siblings = container.Components.Cast<object>();
                        }
                    }
                }
            }
            return siblings.ToList();
        }

        /// <summary>
        /// Returns the neighbour of item, wrapping at both ends. With [A, B, C], forward from C
        /// gives index 3, which wraps to 0 and returns A; backward from A gives -1, which wraps to
        /// 2 and returns C. A null list, a list of one or zero items, or an item not in the list
        /// returns item itself.
        /// </summary>
        private static T GetCyclicNext<T>(IList<T> list, T item, bool backwards)
        {
            if (list == null || list.Count <= 1) return item;
            int idx = list.IndexOf(item);
            if (idx < 0) return item;
            idx = backwards ? --idx : ++idx;
            if (idx < 0)
                idx = list.Count - 1;
            else if (idx >= list.Count)
                idx = 0;
            return list[idx];
        }

        /// <summary>
        /// Walks up Parent links until it reaches a ReportItem, Body, PageHeaderFooter or
        /// PageDescriptor, or until an object implements neither parent interface, which yields
        /// null. The loop always moves up at least once, so the selection itself is never returned.
        /// A stopping object that is not an IComponent also gives null.
        /// </summary>
        private static IComponent GetParentItem(object selection)
        {
            var parentItem = selection;
            do
            {
                // IReportItemChild is tested first, so an object implementing both interfaces is
                // followed through IReportItemChild.Parent.
                if (parentItem is IReportItemChild)
                {
                    parentItem = ((IReportItemChild)parentItem).Parent;
                }
                else if (parentItem is IReportComponent)
                {
                    parentItem = ((IReportComponent)parentItem).Parent;
                }
                else
                {
                    parentItem = null;
                }
            } while (parentItem != null && !(parentItem is ReportItem) && !(parentItem is Body)
            && !(parentItem is PageHeaderFooter) && !(parentItem is PageDescriptor));
            return parentItem as IComponent;
        }
    }
}
