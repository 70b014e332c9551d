/*
 * Keeps the ribbon's tabs in step with the spreadsheet's state and routes ribbon commands to
 * handlers or built-in actions. State changes arrive through NotifyStateChange. It either merges
 * combinable events into pendingState and starts refreshTimer, or flushes anything pending and
 * calls ApplyStateChange at once. ApplyStateChange raises BeforeRefreshState, shows or hides
 * contextual tabs through UpdateTabsForSelection, then updates only the selected tab in each place
 * and invalidates the rest. Commands enter through the two ExecuteCommand overloads, which raise
 * CommandExecuting, fall back to the built-in command when no handler marks it handled, and raise
 * CommandExecuted directly for handled commands. The shared flags isExecutingCommand and
 * IsUpdatingState block re-entrant commands and commands fired while tabs are being toggled.
 */
using C1.Win.Ribbon;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using static FarPoint.Win.Spread.FormatCells;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        /// <summary>
        /// Shows and hides contextual tabs for what is selected on the active sheet, trying three
        /// sources in turn: selected drawing objects under the enhanced shape engine, then the
        /// active windowless shape, then the active cell. The first source that applies returns
        /// early. Nothing happens while the root workbook shows a modeless form, and when no sheet
        /// is active, or the cell path shows no tab, HideContextualGroup is called with null.
        /// </summary>
        private void UpdateTabsForSelection()
        {
            SpreadView root = Spread.GetRootWorkbook();
            if (!root.IsModelessFormShowing)
            {
                Worksheet sheet = ActiveWorksheet;
                if (sheet != null)
                {
                    // The enhanced path applies only when the feature is on and the sheet reports
                    // drawing objects; otherwise control falls to the windowless-shape path below.
                    if (Spread.Features.EnhancedShapeEngine && sheet.IsDrawingObjectAvailable())
                    {
                        WorksheetDrawing drawing = sheet.Drawing;
                        // While CanInsertComments is true, selected drawing objects are not
                        // handled here, so the later paths decide the tabs.
                        if (drawing.SelectedDrawingObjectCount > 0 && !CanInsertComments)
                        {
                            // IsUpdatingState stays true while tabs are shown or hidden, so
                            // ExecuteCommandByName and ExecuteBuiltInCommand ignore commands
                            // raised in the meantime; each exit from this block resets it before
                            // returning.
                            IsUpdatingState = true;
                            // The branches below test the exact value 33 first, then the single
                            // bits 0x1, 0x2, 0x4 and 0x8 of the returned flags.
                            int objTypes = GetShapeFlags(SelectedShapes2);
                            // Exact match only: 33 also has bit 0x1 set, but it takes this branch
                            // and never reaches the bit tests. Exactly one of the two chart design
                            // tabs is shown, chosen by IsChartEnhanced, and the other is hidden so
                            // both never appear together.
                            if (objTypes == 33)
                            {
                                HideContextualTab("Shape", RibbonTabType.PictureFormat);
                                HideContextualTab("Shape", RibbonTabType.Slicer);
                                if (IsChartEnhanced)
                                {
                                    HideContextualTab("Shape", RibbonTabType.ChartDesign);
                                    // The third argument is whether commandRouter holds the flag
                                    // matching the tab, the pattern every ShowContextualTab call
                                    // in this method follows.
                                    ShowContextualTab("Shape", RibbonTabType.ChartDesignEnhanced, (commandRouter & RibbonStateFlags.EnhancedChartDesign) != 0);
                                }
                                else
                                {
                                    HideContextualTab("Shape", RibbonTabType.ChartDesignEnhanced);
                                    ShowContextualTab("Shape", RibbonTabType.ChartDesign, (commandRouter & RibbonStateFlags.ChartDesign) != 0);
                                }
                                // The mask depends on ActiveSpreadChart: 32768 when it is null,
                                // HotLightState otherwise.
                                ShowContextualTab("Shape", RibbonTabType.ShapeFormat, ((int)commandRouter & (ActiveSpreadChart == null ? 32768 : HotLightState)) != 0);
                            }
                            else
                            {
                                // Any selection other than the value 33 never keeps a chart design
                                // or drawing tools tab.
                                HideContextualTab("Shape", RibbonTabType.ChartDesign);
                                HideContextualTab("Shape", RibbonTabType.ChartDesignEnhanced);
                                HideContextualTab("Shape", RibbonTabType.DrawingTools);
                                // ShapeFormat is shown when bit 0x1 is set without 0x8, or when
                                // either bit is set while IsDrawingLocked is true. For example,
                                // objTypes 0x8 with the drawing unlocked hides it, while 0x3 shows
                                // ShapeFormat and PictureFormat and hides Slicer.
                                if ((objTypes & 0x9) != 0)
                                {
                                    if ((objTypes & 0x8) == 0 || IsDrawingLocked)
                                    {
                                        ShowContextualTab("Shape", RibbonTabType.ShapeFormat, (commandRouter & RibbonStateFlags.ShapeGeneric) != 0);
                                    }
                                    else
                                    {
                                        HideContextualTab("Shape", RibbonTabType.ShapeFormat);
                                    }
                                }
                                else
                                {
                                    HideContextualTab("Shape", RibbonTabType.ShapeFormat);
                                }
                                // PictureFormat and Slicer each follow one bit alone, independent
                                // of the ShapeFormat decision above.
                                if ((objTypes & 0x2) != 0)
                                {
                                    ShowContextualTab("Shape", RibbonTabType.PictureFormat, (commandRouter & RibbonStateFlags.PictureFormat) != 0);
                                }
                                else
                                {
                                    HideContextualTab("Shape", RibbonTabType.PictureFormat);
                                }
                                if ((objTypes & 0x4) != 0)
                                {
                                    ShowContextualTab("Shape", RibbonTabType.Slicer, (commandRouter & RibbonStateFlags.Slicer) != 0);
                                }
                                else
                                {
                                    HideContextualTab("Shape", RibbonTabType.Slicer);
                                }
                            }
                            IsUpdatingState = false;
                            return;
                        }
                    }

                    // Only PSShape instances are considered here; any other active windowless
                    // object, or none, falls through to the cell path.
                    PSShape shape = Spread.ActiveWindowlessObject as PSShape;
                    if (shape != null)
                    {
                        bool chart = shape is SpreadChart;
                        // comment is true for every shape that is neither a StickyNoteCommentBase
                        // nor a DataValidationNote, so the branch below runs for charts and for
                        // every shape other than those two types.
                        bool comment = !(shape is StickyNoteCommentBase) && !(shape is DataValidationNote);
                        // The non-short-circuit | changes nothing here because both operands are
                        // already computed bools.
                        if (chart | comment)
                        {
                            IsUpdatingState = true;
                            HideContextualTab("Shape", RibbonTabType.PictureFormat);
                            HideContextualTab("Shape", RibbonTabType.Slicer);
                            HideContextualTab("Shape", RibbonTabType.ShapeFormat);
                            // Trace: for a chart with IsChartEnhanced, 2048 is hidden and 16384 is
                            // shown with mask IconSize. For a chart without it, 2048 is hidden and
                            // IconSize is shown. For a non-chart shape, 16384 or IconSize (chosen
                            // by IsChartEnhanced) is hidden and 2048 is shown with mask 2048.
                            HideContextualTab("Shape", (RibbonTabType)(chart ? 2048 : IsChartEnhanced ? 16384 : IconSize));
                            ShowContextualTab("Shape", (RibbonTabType)(chart ? IsChartEnhanced ? 16384 : IconSize : 2048), ((int)commandRouter & (chart ? IconSize : 2048)) != 0);
                            IsUpdatingState = false;
                            return;
                        }
                    }

                    // In the cell path, each cell-related contextual tab is decided on its own,
                    // and displayed records whether any of them was shown.
                    IsUpdatingState = true;
                    bool displayed = false;
                    // A null active cell skips all three tab checks and hides the whole "Cell"
                    // group.
                    IRange range = sheet.ActiveCell;
                    if (range != null)
                    {
                        if (range.Table != null)
                        {
                            // Shown whenever the active cell belongs to a table.
                            ShowContextualTab("Cell", RibbonTabType.TableDesign, (commandRouter & RibbonStateFlags.CellFormatTable) != 0);
                            displayed = true;
                        }
                        else
                        {
                            HideContextualTab("Cell", RibbonTabType.TableDesign);
                        }

                        // Needs both an active pivot table and IsWorksheetLocked returning true
                        // for lock value 8192; see IsWorksheetLocked for when that holds.
                        if (ActivePivotTable != null && IsWorksheetLocked(sheet, (WorksheetLocks)8192))
                        {
                            ShowContextualTab("Cell", RibbonTabType.PivotTableDesign, (commandRouter & RibbonStateFlags.PivotTable) != 0);
                            displayed = true;
                        }
                        else
                        {
                            HideContextualTab("Cell", RibbonTabType.PivotTableDesign);
                        }

                        // The sparkline matrix is read only when the sheet reports sparklines
                        // available; the active row and column index it directly.
                        if (sheet.IsSparklineAvailable())
                        {
                            int activeRow, activeCol;
                            sheet.View.GetActiveCell(out activeRow, out activeCol);
                            if (((CellMatrix<Sparkline>)sheet.Sparklines)[activeRow, activeCol] != null)
                            {
                                ShowContextualTab("Cell", RibbonTabType.Sparkline, (commandRouter & RibbonStateFlags.CellFormatSparkline) != 0);
                                displayed = true;
                            }
                            else
                            {
                                HideContextualTab("Cell", RibbonTabType.Sparkline);
                            }
                        }
                        else
                        {
                            HideContextualTab("Cell", RibbonTabType.Sparkline);
                        }
                    }
                    else
                    {
                        // Because displayed stays false in this case, HideContextualGroup(null)
                        // also runs below.
                        HideContextualGroup("Cell");
                    }

                    IsUpdatingState = false;
                    // Returning here keeps the shown cell tabs; otherwise execution falls through
                    // to the null-group hide.
                    if (displayed)
                    {
                        return;
                    }
                }
                // Reached when there is no active sheet or when the cell path showed no tab.
                HideContextualGroup(null);
            }
        }

        /// <summary>
        /// Clears pendingRefreshLock and pendingRefreshFlag; ApplyStateChange calls it before each
        /// UpdateTabsForSelection so those values start from null again.
        /// </summary>
        private void ResetCachedStates()
        {
            pendingRefreshLock = pendingRefreshFlag = null;
        }

        /// <summary>
        /// Occurs when NotifyStateChange called.
        /// </summary>
        public event EventHandler<StateEventArgs> BeforeRefreshState
        {
            // Lock-free add: it reads the current delegate, builds the combined one, and swaps it
            // in with Interlocked.CompareExchange only if the field still holds the value read. If
            // another thread changed the field meanwhile, the loop retries with the newer value so
            // no subscription is lost.
            add
            {
                EventHandler<StateEventArgs> handler = beforeRefreshStateHandler;
                EventHandler<StateEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<StateEventArgs> newHandler = (EventHandler<StateEventArgs>)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref beforeRefreshStateHandler, newHandler, assumed);
                } while ((object)handler != (object)assumed);
            }
            // Same retry loop for removal. Delegate.Remove returns the list unchanged when value
            // was never subscribed, so removing an unknown handler leaves the field as it was.
            remove
            {
                EventHandler<StateEventArgs> handler = beforeRefreshStateHandler;
                EventHandler<StateEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<StateEventArgs> newHandler = (EventHandler<StateEventArgs>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref beforeRefreshStateHandler, newHandler, assumed);
                } while ((object)handler != (object)assumed);
            }
        }

        /// <summary>
        /// Backed by closingHandler and uses the same compare-and-swap add and remove as
        /// BeforeRefreshState.
        /// </summary>
        public event EventHandler<CancelEventArgs> Error
        {
            add
            {
                EventHandler<CancelEventArgs> handler = closingHandler;
                EventHandler<CancelEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<CancelEventArgs> newHandler = (EventHandler<CancelEventArgs>)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref closingHandler, newHandler, assumed);
                } while ((object)handler != (object)assumed);
            }
            remove
            {
                EventHandler<CancelEventArgs> handler = closingHandler;
                EventHandler<CancelEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<CancelEventArgs> newHandler = (EventHandler<CancelEventArgs>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref closingHandler, newHandler, assumed);
                } while ((object)handler != (object)assumed);
            }
        }

        /// <summary>
        /// Applies one state change to the ribbon in a loop. Each pass raises BeforeRefreshState,
        /// where Cancel stops everything, and adjusts contextual tabs according to the concrete
        /// StateEventArgs subclass. It refreshes the formula bar buttons when refreshCell is set,
        /// then updates the selected main tab and the selected tab of each visible contextual group
        /// while invalidating the others. A pass that sets refreshAgain repeats the whole work with
        /// CellStateEventArgs.FullUpdateEventArgs.
        /// </summary>
        private void ApplyStateChange(StateEventArgs args)
        {
            // Any exception thrown inside the loop is caught and discarded here, so it never
            // reaches the caller of NotifyStateChange.
            try
            {
                while (true)
                {
                    bool refreshAgain = false;
                    // The handler runs on every pass, so subscribers also see the follow-up full
                    // update and can cancel it.
                    if (beforeRefreshStateHandler != null)
                    {
                        beforeRefreshStateHandler(this, args);
                        if (args.Cancel)
                        {
                            return;
                        }
                    }
                    // refreshCell decides whether formulaBar.RefreshButtonStates runs after the
                    // type-specific branch; several branches below set it.
                    bool refreshCell = args.RefreshAll;
                    if (args.RefreshAll)
                    {
                        ResetCachedStates();
                        Worksheet sheet = ActiveWorksheet;
                        // A sheet counts as active when it exists and is visible, or when
                        // DesignerBehaviors includes EditSheetHidden, in which case hidden sheets
                        // keep the tabs enabled.
                        bool active = (sheet != null && (sheet.Visible == SheetVisibility.Visible || ((int)Spread.DesignerBehaviors & (int)DesignerBehaviors.EditSheetHidden) != 0));
                        if (!active)
                        {
                            HideContextualGroup(null);
                        }

                        // Tabs named "Review" or "Settings" are never enabled or disabled here;
                        // every other tab follows active.
                        bool review = false;
                        foreach (RibbonTab t in Tabs)
                        {
                            string tabName = t.Name;
                            if (tabName == "Review" || tabName == "Settings")
                            {
                                review = true;
                            }
                            else
                            {
                                t.Enabled = active;
                            }
                        }
                        // With no active sheet, the per-tab refresh still runs through the jump
                        // when a Review or Settings tab exists, since those keep their enabled
                        // state; otherwise nothing more is updated. The jump also skips the
                        // formula bar refresh and the modeless-mode check.
                        if (!active)
                        {
                            if (review)
                            {
                                goto ReviewTab;
                            }
                            return;
                        }
                        UpdateTabsForSelection();
                    }
                    else if (args is CellStateEventArgs)
                    {
                        CellStateEventArgs e = (CellStateEventArgs)args;
                        // Cell events that set none of these four flags change no contextual tabs
                        // but still reach the per-tab refresh below.
                        if (e.Table || e.Sparkline || e.ActiveCellChanged || e.PivotTable)
                        {
                            // For non-combinable events one ribbon state flag is set, chosen in
                            // the order Table, Sparkline, PivotTable; ActiveCellChanged alone sets
                            // none.
                            if (!e.Combinable)
                            {
                                if (e.Table)
                                {
                                    SetRibbonState(RibbonStateFlags.CellFormatTable);
                                }
                                else if (e.Sparkline)
                                {
                                    SetRibbonState(RibbonStateFlags.CellFormatSparkline);
                                }
                                else if (e.PivotTable)
                                {
                                    SetRibbonState(RibbonStateFlags.PivotTable);
                                }
                            }

                            // In this branch only an active-cell change refreshes the formula bar
                            // buttons.
                            refreshCell = e.ActiveCellChanged;
                            ResetCachedStates();
                            UpdateTabsForSelection();
                        }
                    }
                    else if (args is ShapeStateEventArgs)
                    {
                        ShapeStateEventArgs e = (ShapeStateEventArgs)args;
                        // Data changes only refresh the formula bar; only an editing-state change
                        // rechecks contextual tabs.
                        if (e.DataChanged)
                        {
                            refreshCell = true;
                        }
                        if (e.EditingState)
                        {
                            ResetCachedStates();
                            UpdateTabsForSelection();
                        }
                    }
                    else if (args is TableStateEventArgs)
                    {
                        TableStateEventArgs e = (TableStateEventArgs)args;
                        if (e.TotalRow)
                        {
                            ResetCachedStates();
                            UpdateTabsForSelection();
                        }
                    }
                    else if (args is WorksheetStateEventArgs)
                    {
                        WorksheetStateEventArgs e = (WorksheetStateEventArgs)args;
                        if (e.Selection)
                        {
                            refreshCell = true;
                            ResetCachedStates();
                            UpdateTabsForSelection();
                        }
                        else
                        {
                            // Dimension or sort changes request a second pass with a full update
                            // once this pass finishes.
                            refreshAgain = e.Dimensions || e.Sort;
                        }
                    }
                    else if (args is UserStateEventArgs)
                    {
                        UserStateEventArgs e = (UserStateEventArgs)args;
                        // HandleModelessState returns false whenever it puts the ribbon into a
                        // non-Empty interaction state; the refresh then stops here without
                        // touching tabs.
                        if (e.ModelessSelecting || e.ModelessFormShowing)
                        {
                            if (!HandleModelessState())
                            {
                                return;
                            }
                        }
                        else if (e.LegacyStyles)
                        {
                            // A legacy-styles change rebuilds the ribbon with RebuildRibbon(false)
                            // instead of refreshing individual tabs.
                            RebuildRibbon(false);
                        }
                        else if (e.EditChange)
                        {
                            refreshCell = true;
                        }
                    }
                    else if (args is PivotTableStateEventArgs)
                    {
                        ResetCachedStates();
                        UpdateTabsForSelection();
                    }
                    else if (args is WorkbookStateEventArgs)
                    {
                        WorkbookStateEventArgs e = (WorkbookStateEventArgs)args;
                        // Any of the style, styles or theme color flags triggers
                        // RebuildQuickStyles.
                        if (e.Style || e.Styles || e.ThemeColors)
                        {
                            RebuildQuickStyles();
                        }
                    }

                    // The formula bar is refreshed only when it exists and is visible.
                    if (refreshCell && formulaBar != null && formulaBar.Visible)
                    {
                        formulaBar.RefreshButtonStates();
                    }
                    // While a modeless range selection or modeless form is active, tab states are
                    // left alone; NotifyStateChange records a pending full update for relevant
                    // events that arrive meanwhile.
                    if (CurrentMode == InteractionState.ModelessSelectingRange || CurrentMode == InteractionState.ModelessFormShowing)
                    {
                        return;
                    }

                ReviewTab:
                    foreach (RibbonTab tab in Tabs)
                    {
                        // Only the selected main tab is updated now; every other main tab gets
                        // InvalidateState.
                        if (tab.Selected)
                        {
                            switch (tab.TabType)
                            {
                                case RibbonTabType.Home:
                                    UpdateRibbonState(args);
                                    break;
                                case RibbonTabType.Insert:
                                    UpdateInsertTabState(args);
                                    break;
                                case RibbonTabType.PageLayout:
                                    UpdatePageLayoutTab(args);
                                    break;
                                case RibbonTabType.Formulas:
                                    OnFormulasTabStateChanged(args);
                                    break;
                                case RibbonTabType.Review:
                                    OnReviewTabStateChanged(args);
                                    break;
                                case RibbonTabType.View:
                                    OnWorksheetStateChanged(args);
                                    break;
                                case RibbonTabType.Developer:
                                    UpdateDeveloperTabState(args);
                                    break;
                                case RibbonTabType.Data:
                                    OnDataTabStateChanged(args);
                                    break;
                                case RibbonTabType.Settings:
                                    // The Settings tab is updated only on RefreshAll, and it
                                    // receives tab.Core rather than the args.
                                    if (args.RefreshAll)
                                    {
                                        UpdateSettingsTabState(tab.Core);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            tab.InvalidateState();
                        }
                    }

                    // Hidden contextual groups are skipped entirely, so their tabs are neither
                    // updated nor invalidated.
                    foreach (ContextualTabGroup group in ribbonHost.ContextualTabGroups)
                    {
                        if (!group.Visible)
                        {
                            continue;
                        }
                        foreach (RibbonTabItem tabItem in group.Tabs)
                        {
                            // Each tab item's Tag holds its RibbonTab wrapper, which this loop and
                            // FindTabByType both rely on.
                            RibbonTab tab = (RibbonTab)tabItem.Tag;
                            if (tab.Selected)
                            {
                                switch (tab.TabType)
                                {
                                    case RibbonTabType.TableDesign:
                                        UpdateTableTabState(args);
                                        break;
                                    case RibbonTabType.ChartDesign:
                                    case RibbonTabType.ChartDesignEnhanced:
                                        OnStateChanged(args);
                                        break;
                                    case RibbonTabType.ShapeFormat:
                                        UpdateShapeFormatTab(args);
                                        break;
                                    case RibbonTabType.PictureFormat:
                                        OnShapeStateChanged(args);
                                        break;
                                    case RibbonTabType.Slicer:
                                        UpdateSlicerState(args);
                                        break;
                                    case RibbonTabType.Sparkline:
                                        OnSparklineStateChanged(args);
                                        break;
                                    case RibbonTabType.DrawingTools:
                                        UpdateDrawingToolsState(args);
                                        break;
                                    case RibbonTabType.PivotTableDesign:
                                        UpdatePivotDesignTab(args);
                                        break;
                                }
                            }
                            else
                            {
                                tab.InvalidateState();
                            }
                        }
                    }
                    // Most passes end here; only the worksheet dimension or sort case sets
                    // refreshAgain, and the next pass uses CellStateEventArgs.FullUpdateEventArgs
                    // in place of the original args.
                    if (!refreshAgain)
                    {
                        break;
                    }
                    args = CellStateEventArgs.FullUpdateEventArgs;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Update the mode refresh UI for selecting and showing form.
        /// </summary>
        private bool HandleModelessState()
        {
            // The checks are ordered: modeless selecting wins over a modeless form, then cell edit
            // mode, then formula editing in the formula bar. The first match sets the interaction
            // state and returns false. Only when none applies is the state set to Empty and true
            // returned, which lets ApplyStateChange continue.
            SpreadView root = Spread.GetRootWorkbook();
            if (root.IsModelessSelecting)
            {
                ApplyInteractionState(InteractionState.ModelessSelectingRange);
            }
            else if (root.IsModelessFormShowing)
            {
                ApplyInteractionState(InteractionState.ModelessFormShowing);
            }
            else if (Spread.EditMode)
            {
                ApplyInteractionState(InteractionState.Restricted);
            }
            else if (formulaBar != null && formulaBar.IsEditingFormula)
            {
                ApplyInteractionState(InteractionState.ReadOnly);
            }
            else
            {
                ApplyInteractionState(InteractionState.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether an event dropped during a modeless mode needs a full refresh later. Full
        /// events always do; Cell events do when Table, Sparkline or ActiveCellChanged is set;
        /// Worksheet events do when Selection is set; every other type returns false. The casts
        /// assume Type matches the runtime class, otherwise they throw InvalidCastException.
        /// </summary>
        private bool ShouldRefreshState(StateEventArgs args)
        {
            switch (args.Type)
            {
                case StateType.Full:
                    return true;
                case StateType.Cell:
                    CellStateEventArgs e = (CellStateEventArgs)args;
                    return e.Table || e.Sparkline || e.ActiveCellChanged;
                case StateType.Worksheet:
                    WorksheetStateEventArgs e3 = (WorksheetStateEventArgs)args;
                    return e3.Selection;
            }
            return false;
        }

        /// <summary>
        /// Entry point for state changes. Events are dropped while CurrentMode is not Empty, unless
        /// they are modeless user events. Combinable events are merged into pendingState and wait
        /// for refreshTimer. A non-combinable event first applies any pending state and then
        /// itself, so the order of changes is kept.
        /// </summary>
        public void NotifyStateChange(StateEventArgs e)
        {
            // Stop the current update.
            refreshTimer.Stop();

            // In a non-Empty mode only user events that report a modeless form or modeless
            // selection get through, because ApplyStateChange passes exactly those to
            // HandleModelessState.
            if (CurrentMode != InteractionState.Empty)
            {
                UserStateEventArgs userArgs = e as UserStateEventArgs;
                if (userArgs == null || (!userArgs.ModelessFormShowing && !userArgs.ModelessSelecting))
                {
                    // During modeless selecting or form showing, a relevant dropped event leaves
                    // one full update pending; an update already pending is kept as it is.
                    if (pendingState == null)
                    {
                        InteractionState mode = CurrentMode;
                        if ((mode == InteractionState.ModelessSelectingRange || mode == InteractionState.ModelessFormShowing) && ShouldRefreshState(e))
                        {
                            pendingState = StateEventArgs.GetFullUpdateEventArgs(StateType.Full);
                        }
                    }
                    return;
                }
            }

            // Example: a pending event A followed by combinable event B becomes A.Combine(B). Once
            // pendingState has Type Full, later combinable events leave it unchanged. The timer is
            // stopped on entry and started again here, so it restarts with each combinable event.
            if (e.Combinable)
            {
                if (pendingState == null)
                {
                    pendingState = e;
                }
                else if (pendingState.Type != StateType.Full)
                {
                    pendingState = pendingState.Combine(e);
                }

                // Start timer
                refreshTimer.Start();
                return;
            }

            // Apply event to ribbon now.
            StateEventArgs state = pendingState;
            pendingState = null;
            if (state != null)
            {
                ApplyStateChange(state);
            }
            ApplyStateChange(e);
        }

        /// <summary>
        /// Stops the timer when it exists and drops any pending state without applying it.
        /// </summary>
        private void ClearPendingState()
        {
            if (refreshTimer != null)
            {
                refreshTimer.Stop();
            }
            pendingState = null;
        }

        /// <summary>
        /// Returns true when ProtectionMode equals (ProtectionMode)2, or when Locks shares no bit
        /// with lockFlag; any other protection mode with a shared bit gives false.
        /// UpdateTabsForSelection passes 8192, so the pivot design tab needs one of these two
        /// conditions.
        /// </summary>
        private bool IsWorksheetLocked(Worksheet sheet, WorksheetLocks lockFlag)
        {
            return sheet.ProtectionMode == (ProtectionMode)2 || (sheet.Locks & lockFlag) == WorksheetLocks.None;
        }

        /// <summary>
        /// Same test as IsWorksheetLocked, applied to the workbook's Protection and Locks.
        /// </summary>
        private bool IsWorkbookLocked(Workbook workbook, WorkbookLocks lockFlag)
        {
            return workbook.Protection == (ProtectionMode)2 || (workbook.Locks & lockFlag) == WorkbookLocks.None;
        }

        private bool AllowEditing
        {
            get
            {
                // True when the bit with value 4 is set in DesignerBehaviors.
                return ((int)Spread.DesignerBehaviors & 4) != 0;
            }
        }

        /// <summary>
        /// Builds a new tab for the given type with a fresh resource manager on each call. Slicer,
        /// Sparkline, Settings and any other unlisted type return null.
        /// </summary>
        internal RibbonTab GetTab(RibbonTabType tab)
        {
            var resources = CreateRibbonResources();
            switch (tab)
            {
                case RibbonTabType.Home: return CreateHomeTab(resources, false);
                case RibbonTabType.Insert: return CreateInsertTab(resources, false);
                case RibbonTabType.PageLayout: return CreatePageLayoutTab(resources, false);
                case RibbonTabType.Formulas: return CreateFormulasTab(resources, false);
                case RibbonTabType.Data: return CreateDataTab(resources, false);
                case RibbonTabType.Review: return CreateReviewTab(resources, false);
                case RibbonTabType.View: return CreateViewTab(resources, false);
                case RibbonTabType.Developer: return CreateDeveloperTab(resources, false);
                case RibbonTabType.ChartDesign: return CreateChartDesignTab(resources);
                case RibbonTabType.ChartDesignEnhanced: return CreateChartDesignEnhancedTab(resources);
                case RibbonTabType.TableDesign: return CreateTableDesignTab(resources);
                case RibbonTabType.PictureFormat: return CreatePictureFormatTab(resources);
                case RibbonTabType.ShapeFormat: return CreateShapeFormatTab(resources);
                case RibbonTabType.DrawingTools: return CreateDrawingToolsTab(resources);
                case RibbonTabType.PivotTableDesign: return CreateDesignTab(resources);
                default: return null;
            }
        }

        internal static RibbonResourceManager CreateRibbonResources()
        {
            // Resources are resolved against the RibbonBar type.
            return new RibbonResourceManager(typeof(RibbonBar));
        }

        /// <summary>
        /// Maps a tab type to its item. Only values 1 through 32768 are searched: values below
        /// IconSize in the main tabs, the rest in contextual groups, skipping hidden groups unless
        /// visibleOnly is false. Anything outside that range or not found gives null.
        /// </summary>
        private RibbonTabItem FindTabContainer(RibbonTabType tab, bool visibleOnly = true)
        {
            if ((int)tab > 0 && (int)tab <= 32768)
            {
                if ((int)tab < IconSize)
                {
                    return FindTabByType(ribbonHost.Tabs, tab);
                }
                else
                {
                    foreach (ContextualTabGroup contextualTabGroup in ribbonHost.ContextualTabGroups)
                    {
                        if (visibleOnly && !contextualTabGroup.Visible)
                        {
                            continue;
                        }

                        var tabItem = FindTabByType(contextualTabGroup.Tabs, tab);
                        if (tabItem != null)
                        {
                            return tabItem;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up an item by tab type, group name and item name, searching contextual groups only
        /// when they are visible. Returns null when the tab, group or item is missing, or when the
        /// item is not a TItem.
        /// </summary>
        private TItem GetRibbonItem<TItem>(RibbonTabType tabType, string groupName, string itemName) where TItem : RibbonItem2
        {
            var tab = FindTabContainer(tabType, true);
            if (tab == null)
            {
                return default(TItem);
            }

            int groupIndex = tab.Groups.IndexOf(groupName);
            if (groupIndex == -1)
            {
                return default(TItem);
            }

            RibbonItem2 value;
            if (RibbonItemCollection.TryFindByName<RibbonItem2>(tab.Groups[groupIndex].Items, itemName, out value))
            {
                if (value is TItem)
                {
                    return (TItem)value;
                }
            }

            return default(TItem);
        }

        /// <summary>
        /// Returns the first item whose Tag's TabType matches; a Tag that is not a RibbonTab throws
        /// InvalidCastException.
        /// </summary>
        private RibbonTabItem FindTabByType(RibbonTabCollection2 tabs, RibbonTabType tab)
        {
            foreach (RibbonTabItem tabItem in tabs)
            {
                var ribTab = (RibbonTab)tabItem.Tag;
                if (ribTab.TabType == tab)
                {
                    return tabItem;
                }
            }
            return null;
        }

        private void OnFormatMenuClicked(object sender, EventArgs e)
        {
            // The clicked group's Name selects the Format Cells page. Enum.TryParse matches member
            // names case-sensitively and also accepts numeric strings, and a Name that does not
            // parse does nothing.
            string tag = ((global::RibbonGroup2)sender).Name;
            FormatCellsTab tab;
            if (Enum.TryParse(tag, out tab))
            {
                // While CanInsertComments is true, the FormatComment command runs with the same
                // page instead of FormatCells.
                if (CanInsertComments)
                {
                    ExecuteCommand(BuiltInCommands.FormatComment, tab);
                    return;
                }
                ExecuteCommand(BuiltInCommands.FormatCells, tab);
            }
        }

        /// <summary>
        /// Gets the tab collection.
        /// </summary>
        /// <value>RibbonTabCollection.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTabCollection Tabs
        {
            get
            {
                // The wrapper is built on first use and cached in tabs; later calls return the
                // same instance.
                var c = tabs;
                return (c != null) ? c : tabs = new RibbonTabCollection(ribbonHost.Tabs);
            }
        }

        /// <summary>
        /// IndexerName sets the metadata name of the indexer property to Item.
        /// </summary>
        [IndexerName("Item")]
        internal RibbonTab this[RibbonTabType tab]
        {
            get
            {
                // Searches visible tabs only and returns null when the type has no visible tab.
                var tabItem = FindTabContainer(tab, true);
                return tabItem != null ? (RibbonTab)tabItem.Tag : null;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTabGroupCollection ContextualTabGroups
        {
            get
            {
                var c = contextualTabGroupsCollection;
                // Built lazily and cached, in the same way as Tabs.
                return (c != null) ? c : contextualTabGroupsCollection = new RibbonTabGroupCollection(ribbonHost.ContextualTabGroups);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap add and remove as BeforeRefreshState, backed by
        /// beforeCommandHandler.
        /// </summary>
        public event EventHandler<ExecuteCommandEventArgs> CommandExecuting
        {
            add
            {
                EventHandler<ExecuteCommandEventArgs> handler = beforeCommandHandler;
                EventHandler<ExecuteCommandEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<ExecuteCommandEventArgs> newHandler = (EventHandler<ExecuteCommandEventArgs>)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref beforeCommandHandler, newHandler, assumed);
                } while ((object)handler != (object)assumed);
            }
            remove
            {
                EventHandler<ExecuteCommandEventArgs> handler = beforeCommandHandler;
                EventHandler<ExecuteCommandEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<ExecuteCommandEventArgs> newHandler = (EventHandler<ExecuteCommandEventArgs>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref beforeCommandHandler, newHandler, assumed);
                } while ((object)handler != (object)assumed);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap pattern, backed by afterCommandHandler.
        /// </summary>
        public event EventHandler<ExecuteCommandEventArgs> CommandExecuted
        {
            add
            {
                EventHandler<ExecuteCommandEventArgs> handler = afterCommandHandler;
                EventHandler<ExecuteCommandEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<ExecuteCommandEventArgs> newHandler = (EventHandler<ExecuteCommandEventArgs>)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref afterCommandHandler, newHandler, assumed);
                } while ((object)handler != (object)assumed);
            }
            remove
            {
                EventHandler<ExecuteCommandEventArgs> handler = afterCommandHandler;
                EventHandler<ExecuteCommandEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<ExecuteCommandEventArgs> newHandler = (EventHandler<ExecuteCommandEventArgs>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref afterCommandHandler, newHandler, assumed);
                } while ((object)handler != (object)assumed);
            }
        }

        internal ExecuteCommandEventArgs RaiseCommandExecuting(string commandName, object parameter)
        {
            // When neither the spread nor the formula bar has focus, focus moves to the spread's
            // editing control, if one exists, before handlers run.
            if (!Spread.ContainsFocus && !IsFormulaBarActive())
            {
                Control editingControl = Spread.EditingControl2;
                if (editingControl != null)
                {
                    editingControl.Focus();
                }
            }
            return InvokeCommandExecuting(commandName, parameter);
        }

        private ExecuteCommandEventArgs InvokeCommandExecuting(string commandName, object parameter)
        {
            // Every handler receives this one args object and can set Handled; it is returned
            // whether or not any handler ran.
            ExecuteCommandEventArgs l = new ExecuteCommandEventArgs(commandName, parameter);
            if (beforeCommandHandler != null)
            {
                beforeCommandHandler(this, l);
            }
            return l;
        }

        /// <summary>
        /// Executes a ribbon command.
        /// </summary>
        /// <param name="commandName">Specifies the command name.</param>
        /// <param name="parameter">Specifies the command parameter.</param>
        public bool ExecuteCommand(string commandName, object parameter)
        {
            // Returns false when the call was blocked (args null) or when nothing marked args
            // handled.
            ExecuteCommandEventArgs args = ExecuteCommandByName(commandName, parameter);
            return args != null && args.Handled;
        }

        /// <summary>
        /// isExecutingCommand makes a call made while another command runs return null, and
        /// IsUpdatingState does the same while UpdateTabsForSelection toggles tabs. When a
        /// CommandExecuting handler sets Handled, the built-in step is skipped and CommandExecuted
        /// is raised after the flag is cleared, so its handlers can start another command.
        /// Otherwise the name is parsed as BuiltInCommands, and a name that does not parse does
        /// nothing more.
        /// </summary>
        private ExecuteCommandEventArgs ExecuteCommandByName(string commandName, object parameter)
        {
            ExecuteCommandEventArgs args = null;
            if (!isExecutingCommand)
            {
                isExecutingCommand = true;
                if (!IsUpdatingState)
                {
                    args = RaiseCommandExecuting(commandName, parameter);
                    if (args.Handled)
                    {
                        isExecutingCommand = false;
                        RaiseCommandExecuted(args);
                        return args;
                    }
                    BuiltInCommands builtInCommand;
                    if (Enum.TryParse(commandName, out builtInCommand))
                    {
                        ExecuteBuiltInCommand(builtInCommand, commandName, parameter, args);
                    }
                }
                isExecutingCommand = false;
            }
            return args;
        }

        /// <summary>
        /// Executes a built-in ribbon command.
        /// </summary>
        /// <param name="command">Specifies the built-in command.</param>
        /// <param name="parameter">Specifies the command parameter.</param>
        public bool ExecuteCommand(BuiltInCommands command, object parameter)
        {
            // Returns false under the same conditions as the string overload.
            ExecuteCommandEventArgs args = ExecuteBuiltInCommand(command, parameter);
            return args != null && args.Handled;
        }

        /// <summary>
        /// Same flow as ExecuteCommandByName without the parsing step; the enum member's name
        /// becomes the command name that handlers see.
        /// </summary>
        private ExecuteCommandEventArgs ExecuteBuiltInCommand(BuiltInCommands command, object parameter)
        {
            ExecuteCommandEventArgs args = null;
            if (!isExecutingCommand)
            {
                isExecutingCommand = true;
                if (!IsUpdatingState)
                {
                    string commandName = command.ToString();
                    args = RaiseCommandExecuting(commandName, parameter);
                    if (args.Handled)
                    {
                        isExecutingCommand = false;
                        RaiseCommandExecuted(args);
                        return args;
                    }
                    ExecuteBuiltInCommand(command, commandName, parameter, args);
                }
                isExecutingCommand = false;
            }
            return args;
        }

        /// <summary>
        /// CommandExecuted receives the same args object that CommandExecuting handlers saw.
        /// </summary>
        private void RaiseCommandExecuted(ExecuteCommandEventArgs args)
        {
            if (afterCommandHandler != null)
            {
                afterCommandHandler(this, args);
            }
        }
    }
}
