/*
 * Provides the design-time behaviour of a RalraNo spread control on a Windows Forms design
 * surface, keeping its sheets, charts, names and active sheet in step with the designer host.
 * Initialize subscribes to the host's component-change and selection services, and Dispose
 * unsubscribes the same handlers and destroys the control's non-inherited sheets. Verbs and the
 * action list open the external designer form, the skin editor and the reset command; the designer
 * form is created by reflection from a design assembly whose full name is built from the control
 * assembly's identity. While that form is open, undo may be switched off, its Applying and Applied
 * events bracket a host transaction, and a close callback restores state. Hit testing lets the
 * active chart take mouse input inside an 8-pixel margin, scaled in Dpi mode, and maps points to
 * resize edges or a move area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DesignTime;
using FarPoint.Win.Spread.DrawingSpace;

using EditorBrowsableState = System.ComponentModel.EditorBrowsableState;
using DesignerTransaction = System.ComponentModel.Design.DesignerTransaction;
using UndoEngine = Microsoft.DotNet.DesignTools.Undo.UndoEngine;
using DesignerActionListCollection = Microsoft.DotNet.DesignTools.Designers.Actions.DesignerActionListCollection;
using UIUtility = FarPoint.Win.Spread.Design.UIUtility;
using Microsoft.DotNet.DesignTools.Designers;
using Microsoft.DotNet.DesignTools.Designers.Actions;
using Microsoft.DotNet.DesignTools.Undo;
using Microsoft.DotNet.DesignTools.Runtime.Infrastructure;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    /// <summary>
    /// Designer for a RalraNo control; every member casts Component or Control to RalraNo, so it
    /// works only when attached to that type or a subclass of it.
    /// </summary>
    [Obfuscation(Exclude = true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class SpreadDesigner : Microsoft.DotNet.DesignTools.Designers.ControlDesigner
    {
        #region Initialize and dispose.
        /// <summary>
        /// Cached in Initialize so that Dispose can detach exactly the three handlers attached
        /// there; stays null when there is no host or no such service.
        /// </summary>
        private IComponentChangeService changeNotificationService;
        /// <summary>
        /// Cached in Initialize; OnSelectionChanged reads it without a null check, which holds
        /// because that handler is attached only when this field was non-null.
        /// </summary>
        private ISelectionService selectionService;
        /// <summary>
        /// Snapshot of the Sheets collection taken in designer_Applying; designer_Applied walks
        /// this array, not the live collection, so sheets the designer form removed can still be
        /// destroyed.
        /// </summary>
        private SheetView[] designerSheets;
        /// <summary>
        /// Opened in designer_Applying and committed in designer_Applied; the designer form's close
        /// callback cancels it if it is still uncommitted at that point.
        /// </summary>
        private DesignerTransaction transaction;
        private const string INPUTMAN_ASSEMBLY =
            "GrapeCity.Win.PluginInputMan, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457";

        /// <summary>
        /// AppContext switch name that OnResetControl turns off while its confirmation box is shown
        /// and turns back on afterwards when it was on before.
        /// </summary>
        private const string ACCESSIBLE_OBJECT_NO_CLIENT_NOTIFICATIONS =
            "Switch.System.Windows.Forms.AccessibleObject.NoClientNotifications";

        /// <summary>
        /// Re-entrancy guard: set while OnComponentRemoved runs, so removal events caused by its
        /// own Sheets.Remove call return at once; it is internal, so other code in the assembly can
        /// set it as well.
        /// </summary>
        internal bool ignoreComponentRemoved = false;
        /// <summary>
        /// Re-entrancy guard for ChangeNotificationService_ComponentRemoving, because raising
        /// change events from inside that handler could raise further removal notifications.
        /// </summary>
        private bool ignoreComponentRemoving = false;
        /// <summary>
        /// Built on the first read of ActionLists and returned unchanged on every later read.
        /// </summary>
        private DesignerActionListCollection actionLists;
        /// <summary>
        /// Result of RalraNo.HitTest at the most recent left-button-down message handled in
        /// WndProc.
        /// </summary>
        private HitTestInformation lastHitTest;
        /// <summary>
        /// Client coordinates of that same click, unpacked from the message's LParam.
        /// </summary>
        private Point lastClickPoint;


        /// <summary>
        /// Runs once when the designer is attached; on a fresh drop it also prepares a default
        /// control, and in every case it hooks the host services that the event handlers below
        /// depend on.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            // Called first so that GetService and Component work for the rest of the method.
            base.Initialize(component);
            // Without a designer host nothing is prepared or hooked, and the event handlers in
            // this class never run.
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                RalraNo ralraNo = this.Component as RalraNo;
                if (ralraNo != null && ralraNo.Site != null)
                {
                    // Copies the site name into the control's own Name so both names match from
                    // the start.
                    ralraNo.Name = ralraNo.Site.Name;
                }

                // Defaults are applied only to a control that is being created, not one being
                // loaded from code, and not when a CustomSpreadCodeDomSerializer service is
                // registered with the host.
                bool createDefault = !host.Loading && ((IServiceProvider)host).GetService(typeof(CustomSpreadCodeDomSerializer)) == null;
                if (createDefault)
                {
                    // The reset to no legacy behaviours applies only to the base RalraNo type,
                    // never to subclasses.
                    if (typeof(RalraNo) == ralraNo.GetType())
                    {
                        // Clearing LegacyBehaviors before Reset means the reset starts from no
                        // legacy flags at all.
                        ralraNo.LegacyBehaviors = LegacyBehaviors.None;
                        ralraNo.Reset();
                    }

                    // Guarantees at least one sheet, so a newly dropped control always has a sheet
                    // to show.
                    if (ralraNo.Sheets.Count == 0)
                    {
                        ralraNo.AddNewSheetView(-1, null, 500, 500, true, false);
                    }
                }

                // The three handlers attached here are the same ones Dispose detaches, so any
                // handler added here must also be removed there.
                this.changeNotificationService = (IComponentChangeService)((IServiceProvider)host).GetService(typeof(IComponentChangeService));
                if (this.changeNotificationService != null)
                {
                    // Fires before a component leaves the container and lets this designer mark
                    // the whole control as changed while its child still exists.
                    this.changeNotificationService.ComponentRemoving += new ComponentEventHandler(ChangeNotificationService_ComponentRemoving);
                    this.changeNotificationService.ComponentRemoved += new ComponentEventHandler(OnComponentRemoved);
                    this.changeNotificationService.ComponentRename += new ComponentRenameEventHandler(OnComponentRenamed);
                }

                // Selection drives the active sheet and clears the chart selection; see
                // OnSelectionChanged.
                this.selectionService = (ISelectionService)((IServiceProvider)host).GetService(typeof(ISelectionService));
                if (this.selectionService != null)
                {
                    this.selectionService.SelectionChanged += OnSelectionChanged;
                }
            }

            var typeResolutionService = (ITypeResolutionService)GetService(typeof(ITypeResolutionService));
        }
        #endregion

        #region ChangeNotificationService_ComponentRemoving
        /// <summary>
        /// Before a sheet or chart of this control is removed, raises a changing/changed pair with
        /// no member, so the host treats the whole control, including its workbook data, as
        /// modified. It does nothing when the NotRecalcCell legacy bit is set, while
        /// SerializingWorkbookData is true, or inside a reset or LegacyBehaviors transaction.
        /// </summary>
        private void ChangeNotificationService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
            if (ignoreComponentRemoving)
                return;
            ignoreComponentRemoving = true;
            RalraNo spread = null;
            // Only SheetView and SpreadChart components are considered; every other removed
            // component leaves spread null and the handler returns without action.
            SheetView sheetView = e.Component as SheetView;
            if (sheetView != null)
            {
                spread = sheetView.RalraNo;
            }
            else
            {
                SpreadChart chart = e.Component as SpreadChart;
                if (chart != null)
                {
                    // A chart that is not on any sheet yields null through the null-conditional
                    // and is ignored.
                    spread = chart.GetSheetView()?.RalraNo;
                }
            }
            if (spread != null)
            {
                RalraNo ralraNo = (RalraNo)Component;
                // The change service is shared by the whole host, so removals belonging to other
                // spread controls on the same form arrive here too and are filtered out by
                // comparing owners.
                if (spread == ralraNo && !ralraNo.SerializingWorkbookData && (((int)ralraNo.LegacyBehaviors & (int)LegacyBehaviors.NotRecalcCell) == 0))
                {
                    IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                    // Matches the transaction OnResetControl opens, for example "Reset_spread1"
                    // for a control sited as spread1, or any transaction whose description
                    // contains "LegacyBehaviors"; those operations record their own changes.
                    bool ignore = host != null && host.InTransaction && (host.TransactionDescription == "Reset_" + ((RalraNo)Component).Site.Name || host.TransactionDescription.Contains("LegacyBehaviors"));
                    if (!ignore)
                    {
                        // SerializingWorkbookData is true during the raise, so a nested removal
                        // triggered by it fails the test above and adds no second notification.
                        ralraNo.SerializingWorkbookData = true;
                        RaiseComponentChanging(null);
                        RaiseComponentChanged(null, null, null);
                        ralraNo.SerializingWorkbookData = false;
                    }
                }
            }
            // Released at the end so that the next removal is handled again.
            ignoreComponentRemoving = false;
        }

        /// <summary>
        /// True only when a host exists and has an open transaction; false when no host is
        /// available.
        /// </summary>
        internal bool InTransaction
        {
            get
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                return host != null && host.InTransaction;
            }
        }
        #endregion

        #region OnComponentRemoved
        /// <summary>
        /// After a component has been removed, clears a DataSource that pointed at it, or removes a
        /// removed sheet from this control's Sheets and selects a neighbouring sheet instead.
        /// </summary>
        private void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            if (ignoreComponentRemoved)
                return;
            ignoreComponentRemoved = true;

            RalraNo ralraNo = (RalraNo)Component;

            // Remove corresponding DataSource component if there is one
            if (e.Component == ralraNo.DataSource)
            {
                // Keeps the control from holding a reference to a component that is no longer in
                // the container.
                ralraNo.DataSource = null;
            }
            // Remove SheetView
            else if (e.Component is SheetView && ((IList)ralraNo.Sheets).Contains(e.Component))
            {
                System.ComponentModel.Component validSheetView = null;
                int index = ((IList)ralraNo.Sheets).IndexOf(e.Component);
                int count = ralraNo.Sheets.Count;
                // With only one sheet there is no neighbour, validSheetView stays null and the
                // selection is left alone.
                if (count > 1)
                {
                    // Chooses the sheet after the removed one, or the one before it when the last
                    // sheet was removed; with three sheets, removing index 2 picks index 1, and
                    // removing index 0 also picks index 1, which is the old second sheet.
                    if (index == count - 1)
                        index = count - 2;
                    else
                        index++;
                    validSheetView = ralraNo.Sheets[index];
                }

                // nrc is true when the NotRecalcCell bit is clear.
                bool nrc = (((int)ralraNo.LegacyBehaviors & (int)LegacyBehaviors.NotRecalcCell) == 0);

                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                // A removal that belongs to the reset transaction raises no Sheets change of its
                // own.
                bool ignore = host != null && host.InTransaction && host.TransactionDescription == "Reset_" + ((RalraNo)Component).Site.Name;
                // The Sheets pair here is raised only when the NotRecalcCell bit is set, which is
                // exactly the case the ComponentRemoving handler skips, so each removal produces
                // one kind of notification.
                if (!ignore && !nrc)
                    RaiseComponentChanging(TypeDescriptor.GetProperties(ralraNo)["Sheets"]);
                // With the guard set, removal events that this call raises are ignored by this
                // handler.
                ralraNo.Sheets.Remove(e.Component as SheetView);
                if (!ignore && !nrc)
                    RaiseComponentChanged(TypeDescriptor.GetProperties(ralraNo)["Sheets"], null, null);

                // Set Primary Selection
                if (validSheetView != null)
                {
                    // Selecting the neighbour makes OnSelectionChanged update ActiveSheetIndex to
                    // match it.
                    ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
                    if (selectionService != null)
                    {
                        selectionService.SetSelectedComponents(
                            new object[] { validSheetView }, SelectionTypes.Auto);
                    }
                    else
                    {
                        // Without a selection service the active index is set directly to the
                        // chosen position.
                        ralraNo.ActiveSheetIndex = index;
                    }
                }
            }
            // Cleared so the next removal is processed.
            ignoreComponentRemoved = false;
        }
        #endregion

        #region OnComponentRenamed
        /// <summary>
        /// Reacts only when the control itself is renamed; inside an open transaction the rename
        /// prompt waits until that transaction closes, otherwise it runs at once.
        /// </summary>
        private void OnComponentRenamed(object sender, ComponentRenameEventArgs e)
        {
            if (e.Component == Control)
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                if (host != null && host.InTransaction)
                {
                    // host_TransactionClosed detaches itself through the sender, so the prompt
                    // appears once per rename.
                    host.TransactionClosed += new DesignerTransactionCloseEventHandler(host_TransactionClosed);
                    return;
                }
                // Called directly with a null sender, so there is nothing to detach in that case.
                host_TransactionClosed(null, null);
            }
        }

        /// <summary>
        /// Asks whether the control's sheets, charts and chart context menus should take names
        /// derived from the control's new name, and renames them inside one host transaction when
        /// the answer is Yes.
        /// </summary>
        private void host_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            // Null when called directly from OnComponentRenamed.
            IDesignerHost host = sender as IDesignerHost;
            RalraNo spread = (RalraNo)Control;
            string query = null;
            bool hasCharts = false;
            bool hasContextMenus = false;
            // The scan only chooses the prompt text; it stops at the first chart whose
            // ContextMenuStrip is a SpreadChartContextMenuStrip, since no further check could
            // change the chosen text.
            foreach (SheetView sheet in spread.Sheets)
            {
                if (sheet.Charts.Count > 0)
                {
                    hasCharts = true;
                    foreach (SpreadChart chart in sheet.Charts)
                    {
                        if (chart.ContextMenuStrip is SpreadChartContextMenuStrip)
                        {
                            hasContextMenus = true;
                            break;
                        }
                    }
                    if (hasContextMenus)
                        break;
                }
            }
            // Three texts: sheets, charts and context menus; sheets and charts; or sheets only
            // when no sheet has a chart.
            if (hasCharts)
            {
                if (hasContextMenus)
                {
                    query = Description.SpreadDesigner_QueryRenameSheetsChartsContextMenuStrips;
                }
                else
                {
                    query = Description.SpreadDesigner_QueryRenameSheetsCharts;
                }
            }
            else
            {
                query = Description.SpreadDesigner_QueryRenameSheets;
            }
            string caption = Description.SpreadDesigner_RenameSheets;

            if (host != null)
            {
                // A new delegate instance removes the earlier one because delegate equality
                // compares target and method.
                host.TransactionClosed -= new DesignerTransactionCloseEventHandler(host_TransactionClosed);
            }

            // When the rename is being undone there is no prompt and no renaming.
            UndoEngine engine = (UndoEngine)GetService(typeof(UndoEngine));
            if (engine != null && engine.UndoInProgress)
                return;

            if (DialogResult.Yes == MessageBox.Show(null, query,
                caption, MessageBoxButtons.YesNo))
            {
                // When no name service exists, the derived names are used without a validity
                // check.
                INameCreationService ncs = (INameCreationService)GetService(typeof(INameCreationService));
                string newSheetName;
                string newChartName;
                DesignerTransaction dt = null;
                if (host != null)
                {
                    // All renames share the "RenameSheetViews" transaction, so the host sees them
                    // as one unit.
                    dt = host.CreateTransaction("RenameSheetViews");
                }
                // Uses the site name, which already holds the new name, and falls back to Name
                // when the control has no site.
                string newSpreadName = spread.Site != null ? spread.Site.Name : spread.Name;
                foreach (SheetView sheet in spread.Sheets)
                {
                    // For a control renamed grid and a sheet named Sheet1 this gives grid_Sheet1;
                    // when IsValidName rejects it, the name service generates a name for the
                    // SheetView type instead.
                    newSheetName = newSpreadName + "_" + sheet.SheetName;
                    if (ncs != null && !ncs.IsValidName(newSheetName))
                    {
                        newSheetName = ncs.CreateName(spread.Site.Container, typeof(SheetView));
                    }
                    sheet.Site.Name = newSheetName;
                    foreach (SpreadChart chart in sheet.Charts)
                    {
                        if (chart.Site != null)
                        {
                            // The old chart name is kept so the context menu rename below can work
                            // from it.
                            string originalChartName = chart.Site.Name;
                            // Continuing the example, a chart named Chart1 becomes
                            // grid_Sheet1_Chart1, again replaced by a generated name when it is
                            // not valid.
                            newChartName = newSheetName + "_" + chart.Name;
                            if (ncs != null && !ncs.IsValidName(newChartName))
                            {
                                newChartName = ncs.CreateName(spread.Site.Container, typeof(SpreadChart));
                            }
                            chart.Site.Name = newChartName;
                            // DesignName is kept equal to the site name.
                            chart.DesignName = newChartName;
                            // The context menu is renamed only when SpreadChartDesigner allows it
                            // for the current undo engine.
                            if (SpreadChartDesigner.CanChangeContextMenuName(chart, (UndoEngine)GetService(typeof(UndoEngine))))
                                SpreadChartDesigner.ChangeContextMenuName(chart, originalChartName, ncs);
                        }
                    }
                }
                if (dt != null)
                {
                    // Commit is reached only when every rename above ran without throwing.
                    dt.Commit();
                }
            }
        }
        #endregion

        #region OnSelectionChanged

        /// <summary>
        /// Keeps the control in step with the selection: cancels an unfinished chart move or
        /// resize, makes a selected sheet the active sheet, and clears the active chart once the
        /// selection is no longer that chart.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            RalraNo ralraNo = (RalraNo)Component;
            // A selection change in the middle of dragging a chart would otherwise leave the move
            // or resize half done, so any started or running move or resize is cancelled.
            if (ralraNo.ActiveWindowlessObject is SpreadChart
                && (((SpreadChart)ralraNo.ActiveWindowlessObject).IsMoving || ((SpreadChart)ralraNo.ActiveWindowlessObject).IsMovingStarted
                || ((SpreadChart)ralraNo.ActiveWindowlessObject).IsResizing || ((SpreadChart)ralraNo.ActiveWindowlessObject).IsResizingStarted))
            {
                ((SpreadChart)ralraNo.ActiveWindowlessObject).ChangingCancel();
            }
            // Only a SheetView that belongs to this control changes ActiveSheetIndex; sheets of
            // other controls are ignored.
            if(selectionService.PrimarySelection is SheetView)
            {
                SheetView sheetView = (SheetView)selectionService.PrimarySelection;
                if (ralraNo.Sheets.Contains(sheetView))
                {
                    int newIndex = ralraNo.Sheets.IndexOf(sheetView);
                    if (ralraNo.ActiveSheetIndex != newIndex)
                    {
                        int prevIndex = ralraNo.ActiveSheetIndex;
                        // Old and new index are passed to RaiseComponentChanged, so the host
                        // records the switch as a property change.
                        RaiseComponentChanging(TypeDescriptor.GetProperties(ralraNo)["ActiveSheetIndex"]);
                        ralraNo.ActiveSheetIndex = newIndex;
                        RaiseComponentChanged(TypeDescriptor.GetProperties(ralraNo)["ActiveSheetIndex"], prevIndex, newIndex);
                    }
                }
            }
            // Applies when nothing, several items or a non-chart is primary; the active chart is
            // dropped unless the control itself is selected or the primary selection is a Form.
            if(selectionService.SelectionCount == 0 || selectionService.SelectionCount > 1 ||
                !(selectionService.PrimarySelection is SpreadChart)) {
                if(ralraNo.ActiveWindowlessObject is SpreadChart && !selectionService.GetComponentSelected(ralraNo) &&
                    !(selectionService.PrimarySelection is Form))
                {
                    // Required to force painting and get rid of design time borders
                    // around selected charts
                    ralraNo.ActiveWindowlessObject = null;
                    // Invalidate repaints the control once ActiveWindowlessObject is null.
                    Control.Invalidate();
                }
        }
        }

        #endregion

        #region OnInitializeNewComponent
        /// <summary>
        /// For a newly created control, opens the designer form right away unless the stored
        /// AutoLaunchDesigner setting turns that off; with no stored setting the default is true.
        /// </summary>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            RalraNo ralraNo = (RalraNo)Component;
            // Reads the "True" or "False" text written by SetDesignerSetting; if the Startup key
            // exists but has no such value, GetDesignerSetting returns null and Convert.ToBoolean
            // turns that into false.
            bool autoLaunch = System.Convert.ToBoolean(GetDesignerSetting("Startup", "AutoLaunchDesigner", true));

            if (autoLaunch)
            {
                // Painting the control first means it is drawn on the surface before the modal
                // designer form opens.
                ralraNo.Invalidate();
                ralraNo.Update();
                this.ShowSpreadDesigner();
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// On disposing, destroys the control's non-inherited sheets through the host and detaches
        /// every handler attached in Initialize.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            RalraNo ralraNo = (RalraNo)Component;
            if (disposing)
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                if (host != null)
                {
                    if (ralraNo.Sheets.Count > 0)
                    {
                        // The sheets are copied to an array first, because destroying a component
                        // removes it from ralraNo.Sheets while the loop is running.
                        SheetView[] sheetViews = new SheetView[ralraNo.Sheets.Count];
                        // Sheets are copied before the loop; the comment above gives the reason.
                        ralraNo.Sheets.CopyTo(sheetViews, 0);
                        foreach (SheetView sheetView in sheetViews)
                        {
                            // Sheets that DesignerUtilities.IsInherited reports are not destroyed.
                            if (!DesignerUtilities.IsInherited(sheetView))
                            {
                                try
                                {
                                    host.DestroyComponent(sheetView);
                                }
                                catch (NullReferenceException)
                                {
                                    // Ignore exception:
                                    // InitializeComponent and Dispose can be called simultaneously
                                    // This can cause an exception.
                                }
                            }
                        }
                    }
                }

                // Detaching here pairs with Initialize; a handler left attached would keep this
                // designer reachable from the host's services.
                if (this.changeNotificationService != null)
                {
                    this.changeNotificationService.ComponentRemoving -= new ComponentEventHandler(ChangeNotificationService_ComponentRemoving);
                    this.changeNotificationService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
                    this.changeNotificationService.ComponentRename -= new ComponentRenameEventHandler(OnComponentRenamed);
                }

                if (this.selectionService != null)
                {
                    this.selectionService.SelectionChanged -= OnSelectionChanged;
                }

                // Called only on the disposing path.
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Verbs (Loosely Typed)
        /// <summary>
        /// Built anew on every read: the designer and reset verbs appear only for a control that is
        /// not inherited, and the skin editor verb always appears.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                DesignerVerbCollection verbs = new DesignerVerbCollection();
                if (!DesignerUtilities.IsInherited((RalraNo)Control))
                {
                    string designerText = "Spread Designer";
                    string resetText = "Reset Control";

                    // The localized strings from Description replace the English defaults assigned
                    // just above.
                    designerText = Description.SpreadDesigner_SpreadDesigner;
                    resetText = Description.SpreadDesigner_Reset;
                    
                    verbs.Add(new DesignerVerb(designerText, new EventHandler(this.OnSpreadDesigner)));
                    verbs.Add(new DesignerVerb(resetText, new EventHandler(this.OnResetControl)));
                }
                string spreadSkinText = Description.SpreadDesigner_SpreadSkinEditor;

                verbs.Add(new DesignerVerb(spreadSkinText, new EventHandler(this.OnRalraNoSkin)));

                return verbs;
            }
        }
        #endregion

        #region OnSpreadDesigner

        /// <summary>
        /// Verb handler that opens the designer form.
        /// </summary>
        private void OnSpreadDesigner(object sender, EventArgs e)
        {
            this.ShowSpreadDesigner();
        }

        
        /// <summary>
        /// Formats each byte as two lowercase hex digits; Convert.ToString with base 16 drops a
        /// leading zero, so it is added back. Example: bytes 0x0A and 0xFF give "0aff".
        /// </summary>
        private static string ConvertToHexString(byte[] bytes)
        {
            StringBuilder builder = new StringBuilder();
            foreach (byte num in bytes)
            {
                string linkStr = Convert.ToString(num, 0x10);
                if (linkStr.Length < 2)
                {
                    linkStr = "0" + linkStr;
                }
                builder.Append(linkStr);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Loads the design assembly that belongs to the control's assembly, using the same
        /// version, culture and public key token, with the name chosen by whether the control
        /// assembly's simple name ends in "J". Assembly.Load throws when no such assembly is found,
        /// and each caller catches that.
        /// </summary>
        private static System.Reflection.Assembly LoadDesignerAssembly()
        {
            System.Reflection.Assembly execAssembly = System.Reflection.Assembly.GetAssembly(typeof(RalraNo));
            System.Reflection.AssemblyName assemblyName = execAssembly.GetName();
            string fullName = execAssembly.FullName;
            string designerAssemblyName = assemblyName.Name.EndsWith("J") ? "FarPoint.Win.Spread.DesignJ" : "FarPoint.Win.Spread.Design";
            string version = assemblyName.Version.ToString();
            // The third comma-separated part of FullName looks like " Culture=neutral";
            // Substring(9) drops the leading space and "Culture=", leaving "neutral".
            string cultureStr = fullName.Split(new char[] { ',' }).GetValue(2).ToString().Substring(9);
            byte[] bytes = assemblyName.GetPublicKeyToken();
            // The token is written as the hex string form that a full assembly name uses.
            string linkStr = ConvertToHexString(bytes);
            string assemblyDescription = "{0}, Version={1}, Culture={2}, PublicKeyToken={3}";
            string assemblyInfo = String.Format(assemblyDescription,
                designerAssemblyName,
                version,
                cultureStr,
                linkStr);

            return Assembly.Load(assemblyInfo);
        }

        /// <summary>
        /// Reads one value from the current user's registry under the settings path plus category.
        /// The default is returned only when key or category is null or empty, or the category
        /// subkey is missing; when the subkey exists but holds no such value, GetValue yields null
        /// and that null is returned.
        /// </summary>
        internal static object GetDesignerSetting(string category, string key, object defaultIfNotFound)
        {

            // This key layout is the one the Visual Basic GetSetting and SaveSetting functions
            // use: settings path, then section, then value name.
            var registryKey = "Software\\VB and VBA Program Settings\\FarPoint.Win.Spread.Design\\";
            var loadedValue = (object)null;
            var keyFound = false;

            // An empty or null category or key skips the registry and falls through to the
            // default.
            if (key != null && key.Length > 0 && category != null && category.Length > 0)
            {
                registryKey += category;
                var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryKey);
                if (rk != null)
                {
                    loadedValue = rk.GetValue(key);
                    keyFound = true;
                    rk.Close();
                }
            }

            if (!keyFound)
            {
                loadedValue = defaultIfNotFound;
            }

            return loadedValue;
        }

        /// <summary>
        /// Writes one string value under the category subkey and returns false only when opening
        /// the subkey or writing the value throws. Invalid arguments or a missing subkey write
        /// nothing and still return true, because the subkey is never created here.
        /// </summary>
        internal static bool SetDesignerSetting(string category, string key, string setting)
        {
            string registryKey = "Software\\VB and VBA Program Settings\\FarPoint.Win.Spread.Design\\";
            if (key != null && key.Length > 0 && category != null && category.Length > 0 && setting != null)
            {
                registryKey += category;

                Microsoft.Win32.RegistryKey rk;

                try
                {
                    rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryKey, true);
                }
                catch
                {
                    // Opening for write can fail for lack of permission, which the caller reports
                    // as a failed save.
                    return false;
                }

                if (rk != null)
                {
                    try
                    {
                        rk.SetValue(key, setting);
                    }
                    catch
                    {
                        rk.Close();
                        return false;
                    }
                    rk.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Verb handler that flips the auto-launch preference and stores it; the verb's check mark
        /// changes only when the registry write succeeded, otherwise a localized message is shown.
        /// </summary>
        private void OnAutoLaunchDesigner(object sender, EventArgs e)
        {
            if (sender is System.ComponentModel.Design.DesignerVerb)
            {
                bool status = !((System.ComponentModel.Design.DesignerVerb)sender).Checked;
                RalraNo ralraNo = (RalraNo)this.Component;
                bool result = SetDesignerSetting("Startup", "AutoLaunchDesigner", (status ? "True" : "False"));
                if (result)
                {
                    ((System.ComponentModel.Design.DesignerVerb)sender).Checked = status;
                }
                else
                {
                    // Replaced right away by the localized text from Description.
                    string message = "Unable to set Auto-launch preference. You need write access to the registry to change this preference.";
                    message = Description.SpreadDesigner_UnabletoSaveAutoLaunch;
                    MessageBox.Show(message);
                }
            }
        }

        /// <summary>
        /// Gets the current project's file path by reading a private "_project" field from the
        /// host's ITypeDiscoveryService implementation and then that object's FileName property
        /// through TypeDescriptor. Any failure, such as a missing service or field, gives an empty
        /// string, as does a FileName that is not a string.
        /// </summary>
        private string GetCurrentProjectFile()
        {
            try
            {
                BindingFlags flag = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                var service = this.GetService(typeof(System.ComponentModel.Design.ITypeDiscoveryService));
                FieldInfo info = service.GetType().GetField("_project", flag);
                object val = info.GetValue(service);
                object strVal = TypeDescriptor.GetProperties(val)["FileName"]?.GetValue(val);
                return (strVal is string) ? (string)strVal : string.Empty;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Copies every file ending in ".dll" (case-sensitive) from the given folder into the
        /// folder holding the loaded design assembly, skipping files already present there. The
        /// design assembly is loaded again for each file, and the loop stops as soon as it cannot
        /// be loaded.
        /// </summary>
        private void CopyPluginDllToTempDir(string path)
        {
            DirectoryInfo info = new DirectoryInfo(path);
            if (info == null)
            {
                return;
            }
            FileInfo[] files = info.GetFiles();
            if (files != null)
            {
                for (int i = 0; i < files.Length; i++)
                {
                    Assembly assembly = null;
                    try
                    {
                        assembly = LoadDesignerAssembly();
                    }
                    catch
                    {
                    }
                    if (assembly == null)
                    {
                        break;
                    }
                    var fileLocation = assembly.Location;
                    // Keeps the directory part of the assembly location: a\b\c.dll becomes a\b.
                    int num3 = fileLocation.LastIndexOf(Path.DirectorySeparatorChar);
                    fileLocation = (num3 >= 0) ? fileLocation.Substring(0, num3) : fileLocation;

                    if (files[i].FullName.EndsWith(".dll"))
                    {
                        if (!File.Exists(fileLocation + Path.DirectorySeparatorChar + files[i].Name))
                        {
                            FileStream fs = null;
                            FileStream fs2 = null;
                            try
                            {
                                // Copies one byte at a time until ReadByte returns -1; copy errors
                                // are swallowed and both streams are closed in finally.
                                fs = new FileStream(files[i].FullName, FileMode.Open);
                                // OpenOrCreate is used here even though a file of that name was
                                // checked to be absent just above.
                                fs2 = new FileStream(fileLocation + Path.DirectorySeparatorChar + files[i].Name, FileMode.OpenOrCreate);
                                do
                                {
                                    num3 = fs.ReadByte();
                                    if (num3 != -1)
                                    {
                                        fs2.WriteByte((byte)num3);
                                    }
                                }
                                while (num3 != -1);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (fs != null)
                                {
                                    fs.Close();
                                }
                                if (fs2 != null)
                                {
                                    fs2.Close();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the project's output folder for the default configuration, copies plugin DLLs from
        /// it and loads the design configuration file from that folder. Null is returned when the
        /// project path is unknown, no PropertyGroup matches, or any step throws.
        /// </summary>
        private System.Configuration.ConfigXmlDocument GetConfigurationFile()
        {
            System.Configuration.ConfigXmlDocument doc = new System.Configuration.ConfigXmlDocument();
            try
            {
                string projectPath = GetCurrentProjectFile();
                if (projectPath.Equals(""))
                {
                    return null;
                }
                string outputDirectory = "";
                int startIndex = projectPath.LastIndexOf("\\");
                // The project's folder is the text before the last backslash; a path without one
                // is used whole.
                outputDirectory = (startIndex > 0) ? projectPath.Substring(0, startIndex) : projectPath;
                XmlDocument doc2 = new XmlDocument();
                doc2.Load(projectPath);
                XmlNodeList nodes = doc2.GetElementsByTagName("PropertyGroup");
                if (nodes == null)
                {
                    return null;
                }
                // The first PropertyGroup is read as the one naming the default Configuration and
                // Platform.
                XmlNode node = nodes[0];
                if (node == null)
                {
                    return null;
                }
                string configurationName = "";
                string configurationPlatform = "";
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode node2 = node.ChildNodes[i];
                    if (node2 != null)
                    {
                        if (node2.Name.Equals("Configuration"))
                        {
                            configurationName = node2.InnerText;
                        }
                        else if (node2.Name.Equals("Platform"))
                        {
                            configurationPlatform = node2.InnerText;
                        }
                    }
                }
                // For Configuration Debug and Platform AnyCPU this gives "Debug|AnyCPU", which is
                // then looked for as a substring of each later group's Condition attribute.
                string configurationStr = configurationName + "|" + configurationPlatform;
                // The loop starts at 1 because index 0 is the group just read for the defaults.
                for (int j = 1; j < nodes.Count; j++)
                {
                    XmlNode node3 = nodes[j];
                    if (node3 != null)
                    {
                        XmlAttribute conditionAttr = node3.Attributes["Condition"];
                        if (conditionAttr != null)
                        {
                            string condition = conditionAttr.Value;
                            if ((condition != null) && (condition.IndexOf(configurationStr) >= 0))
                            {
                                XmlNode node4 = node3["OutputPath"];
                                // With project folder P and OutputPath bin\Debug\ this gives
                                // P\bin\Debug\, and the configuration file name is appended
                                // straight after it on the next line.
                                outputDirectory = outputDirectory + "\\" + node4.InnerText;
                                CopyPluginDllToTempDir(outputDirectory);
                                doc.Load(outputDirectory + "FarPoint.Win.Spread.Design.dll.config");
                                return doc;
                            }
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Closes the RaiseComponentChanging opened in ShowSpreadDesigner with a matching changed
        /// event, then restores the Enabled value on whichever undo engine was switched off; with
        /// neither engine found, only the event is raised.
        /// </summary>
        private void RestoreUndoAfterDesigner(UndoEngine engine, object newUndoEngine, bool oldValue)
        {
            this.RaiseComponentChanged(null, null, null);
            if (engine != null)
            {
                engine.Enabled = oldValue;
            }
            else if (newUndoEngine != null)
            {
                newUndoEngine.GetType().GetProperty("Enabled").SetValue(newUndoEngine, oldValue);
            }
        }

        /// <summary>
        /// Opens the modal designer form for this control. Undo may be switched off first, a
        /// changing event is raised, inherited controls or sheets stop the process with a message,
        /// and every exit path raises the matching changed event and restores undo.
        /// </summary>
        internal void ShowSpreadDesigner()
        {
            Object mainForm;
            RalraNo ralraNo = (RalraNo)this.Component;
            UndoEngine engine = null;
            object newUndoEngine = null;
            bool oldValue = true;
            // Undo is switched off only when the control serializes itself as a resource;
            // otherwise oldValue stays true and neither engine is touched.
            if (ralraNo.ShouldSerializeAsResource())
            {
                engine = this.GetService(typeof(UndoEngine)) as UndoEngine;
                if (engine != null)
                {
                    oldValue = engine.Enabled;
                    engine.Enabled = false;
                }
                else
                {
                    // Fallback when no UndoEngine of the imported type is registered: the
                    // framework's UndoEngine type is looked up by name and its Enabled property is
                    // read and written through reflection.
                    Type undoEngineType = Type.GetType("System.ComponentModel.Design.UndoEngine, System.Windows.Forms.Design");
                    if (undoEngineType != null)
                    {
                        newUndoEngine = this.GetService(undoEngineType);
                        if (newUndoEngine != null)
                        {
                            oldValue = (bool)newUndoEngine
                                .GetType()
                                .GetProperty("Enabled")
                                .GetValue(newUndoEngine);
                            newUndoEngine
                                .GetType()
                                .GetProperty("Enabled")
                                .SetValue(newUndoEngine, false);
                        }
                    }
                }
            }

            // RaiseComponentChanging comes before the inherited checks, so the early returns below
            // raise the matching changed event and restore undo first.
            this.RaiseComponentChanging(null);
            // An inherited control cannot be edited here, so the message is shown and state is
            // restored before returning.
            if (DesignerUtilities.IsInherited(ralraNo))
            {
                MessageBox.Show(RalraNoResource.MessageStrings.GetString("RalraNo.SpreadDesignerNotAvailableForInheritedControl"));
                RestoreUndoAfterDesigner(engine, newUndoEngine, oldValue);
                return;
            }
            // One inherited sheet is enough to block the designer for the whole control.
            foreach (SheetView sheetView in ralraNo.Sheets)
            {
                if (DesignerUtilities.IsInherited(sheetView))
                {
                    MessageBox.Show(RalraNoResource.MessageStrings.GetString("RalraNo.SpreadDesignerNotAvailableForControlContainingInheritedSheet"));
                    RestoreUndoAfterDesigner(engine, newUndoEngine, oldValue);
                    return;
                }
            }

            System.Reflection.Assembly designerAssembly = null;
            try
            {
                // A load failure shows the exception text; designerAssembly then stays null and
                // the else branch restores state.
                designerAssembly = LoadDesignerAssembly();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            if (designerAssembly != null)
            {
                object[] args = new object[] { this.Component };
                // The form comes from a non-public static SpreadDesigner method on that type,
                // which receives this control as its only argument.
                Type designerType = designerAssembly.GetType("FarPoint.Win.Spread.Design.Designer");

                mainForm = null;
                // The design-time license context is in place only while the form is created and
                // is restored in finally even when Invoke throws.
                LicenseContext old = LicenseManager.CurrentContext;
                try
                {
                    LicenseManager.CurrentContext = new System.ComponentModel.Design.DesigntimeLicenseContext();
                    mainForm = designerType
                        .GetMethod("SpreadDesigner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                        .Invoke(null, args);
                }
                finally
                {
                    LicenseManager.CurrentContext = old;
                }
                try
                {
                    // Collects the AssemblyName attribute of each child of /configuration/Plugins
                    // and assigns that list to the form's PluginAssemblyNames; the list stays null
                    // when no child has the attribute, and any error in this block is ignored.
                    System.Configuration.ConfigXmlDocument doc = GetConfigurationFile();
                    if (doc != null)
                    {
                        XmlNode node = doc.DocumentElement.SelectSingleNode("/configuration/Plugins");
                        ArrayList arrayList = null;
                        if (node != null)
                        {
                            for (int i = 0; i < node.ChildNodes.Count; i++)
                            {
                                XmlNode node2 = node.ChildNodes[i];
                                XmlAttribute attribute = node2.Attributes["AssemblyName"];
                                if (attribute != null)
                                {
                                    string val = attribute.Value;
                                    if (arrayList == null)
                                    {
                                        arrayList = new ArrayList();
                                    }
                                    arrayList.Add(val);
                                }
                            }
                        }
                        PropertyInfo info = designerType.GetProperty("PluginAssemblyNames");
                        info.SetValue(mainForm, arrayList, new object[0]);
                    }
                }
                catch
                {
                }
                // Hooks the Applying and Applied events only when the form implements
                // IApplyEvents; the close callback unhooks them again.
                if (mainForm is IApplyEvents)
                {
                    ((IApplyEvents)mainForm).Applying += new EventHandler(designer_Applying);
                    ((IApplyEvents)mainForm).Applied += new EventHandler(designer_Applied);
                }

                // The callback passed to ShowModal does the cleanup: cancels an uncommitted
                // transaction, raises the changed event, unhooks and disposes the form, forces
                // collection and restores undo.
                UIUtility.Instance.ShowModal((Form)mainForm, ralraNo,
                    form =>
                    {
                        // A transaction still open here means Applying ran without a matching
                        // Applied, so its changes are rolled back.
                        if (transaction != null && !transaction.Committed)
                        {
                            transaction.Cancel();
                        }

                        // Pairs with the RaiseComponentChanging raised before the inherited
                        // checks.
                        this.RaiseComponentChanged(null, null, null);
                        if (mainForm is IApplyEvents)
                        {
                            ((IApplyEvents)mainForm).Applying -= new EventHandler(designer_Applying);
                            ((IApplyEvents)mainForm).Applied -= new EventHandler(designer_Applied);
                        }
                        ((Form)mainForm).Dispose();
                        mainForm = null;

                        // Collect, WaitForPendingFinalizers and Collect again first run the
                        // finalizers of the disposed form's objects and then reclaim what those
                        // finalizers released.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                        // Restores undo to the value saved before the form opened;
                        // designer_Applied may already have set it to true.
                        if (engine != null)
                        {
                            engine.Enabled = oldValue;
                        }
                        else if (newUndoEngine != null)
                        {
                            newUndoEngine
                                .GetType()
                                .GetProperty("Enabled")
                                .SetValue(newUndoEngine, oldValue);
                        }
                    });
            }
            else
            {
                // Reached when the design assembly could not be loaded.
                RestoreUndoAfterDesigner(engine, newUndoEngine, oldValue);
            }
        }

        /// <summary>
        /// Opens the wizard with step -1.
        /// </summary>
        internal void ShowSpreadWizard()
        {
            ShowSpreadWizard(-1);
        }

        /// <summary>
        /// Attaches a Wizard to the control at the given step, after rejecting inherited controls
        /// and sheets, a failed design assembly load, a control with no sheets, or one without an
        /// active sheet. Nothing happens while a debugger is attached.
        /// </summary>
        internal void ShowSpreadWizard(int step)
        {
            RalraNo ralraNo = (RalraNo)Component;
            if (Debugger.IsAttached)
                return;
            if (DesignerUtilities.IsInherited(ralraNo))
            {
                MessageBox.Show("Spread Wizard is not available for inherited controls.");
                return;
            }
            foreach (SheetView sheetView in ralraNo.Sheets)
            {
                if (DesignerUtilities.IsInherited(sheetView))
                {
                    MessageBox.Show("Spread Wizard is not available for controls which contain inherited sheets.");
                    return;
                }
            }

            System.Reflection.Assembly designerAssembly = null;
            try
            {
                designerAssembly = LoadDesignerAssembly();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            if (designerAssembly != null)
            {
                // Zero sheets and a null ActiveSheet are told apart, and each gets its own
                // message.
                if (ralraNo != null && ralraNo.Sheets.Count <= 0)
                {
                    MessageBox.Show("There are no sheets in the Spread control. Please add sheets first.", "Wizard", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else if (ralraNo != null && ralraNo.Sheets.Count > 0 && ralraNo.ActiveSheet == null)
                {
                    MessageBox.Show("There are no visible sheets in the Spread control. Please set at least one sheet as visible.", "Wizard", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                Wizard wizard = new Wizard();
                wizard.AttachSpread(ralraNo, step, UIUtility.Instance);
            }
        }

        /// <summary>
        /// Takes a snapshot of the sheets and opens a host transaction before the designer form
        /// applies its changes; nothing is done without a host.
        /// </summary>
        void designer_Applying(object sender, EventArgs e)
        {
            RalraNo ralraNo = (RalraNo)this.Component;
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                designerSheets = new SheetView[ralraNo.Sheets.Count];
                ralraNo.Sheets.CopyTo(designerSheets, 0);
                // designer_Applied commits this transaction; the form's close callback cancels it
                // if it is never committed.
                transaction = host.CreateTransaction("SpreadDesigner_Applying");
            }
        }

        /// <summary>
        /// Commits the transaction opened in designer_Applying, destroys snapshot sheets no longer
        /// shown in any view, attaches every snapshot sheet's drawing container to this control and
        /// turns undo on.
        /// </summary>
        void designer_Applied(object sender, EventArgs e)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));

            if (transaction != null)
            {
                // The field keeps the committed transaction; the close callback checks Committed
                // and leaves it alone.
                transaction.Commit();
            }
            if (host != null)
            {
                foreach (SheetView sheetView in designerSheets)
                {
                    // A sheet with no containing views was taken out by the designer form, so its
                    // component is destroyed unless it is inherited.
                    if (sheetView.ContainingViews.Length == 0 && !DesignerUtilities.IsInherited(sheetView))
                    {
                        host.DestroyComponent(sheetView);
                    }
                    // Runs for each sheet in the snapshot, including those just destroyed.
                    sheetView.DrawingContainer.Parent = (RalraNo)Component;
                }
            }

            UndoEngine engine = this.GetService(typeof(UndoEngine)) as UndoEngine;
            if (engine != null)
            {
                // Undo is turned on here no matter what it was before; ShowSpreadDesigner's close
                // callback later restores the saved value.
                engine.Enabled = true;
            }
        }
        #endregion

        #region OnSheetSkins
        /// <summary>
        /// Shows the sheet skins dialog; changing is raised before it opens and changed only when
        /// it closes with OK.
        /// </summary>
        private void OnSheetSkins(object sender, EventArgs e)
        {
            RalraNo ralraNo = (RalraNo)this.Component;
            SheetSkinsForm dlg = new SheetSkinsForm((RalraNo)this.Component);
            this.RaiseComponentChanging(null);
            DialogResult result;
            IUIService uiSvc = null;
            // The presence of an IUIService decides between UIUtility's dialog with a close
            // callback and a plain ShowDialog.
            if (this.Component.Site != null)
            {
                uiSvc = (IUIService)this.Component.Site.GetService(typeof(IUIService));
            }
            if (uiSvc != null)
            {
                result = UIUtility.Instance.ShowDialog(dlg, ralraNo, form =>
                {
                    if (form.DialogResult == DialogResult.OK)
                    {
                        this.RaiseComponentChanged(null, null, null);
                    }
                });
            }
            else
            {
                result = dlg.ShowDialog();
                if (DialogResult.OK == result)
                {
                    this.RaiseComponentChanged(null, null, null);
                }
            }
        }
        #endregion

        /// <summary>
        /// Verb handler for the control skin editor; it follows the same
        /// changing-then-changed-on-OK pattern as OnSheetSkins.
        /// </summary>
        private void OnRalraNoSkin(object sender, EventArgs e)
        {
            RalraNo ralraNo = (RalraNo)this.Component;
            SpreadSkinsForm dlg = new SpreadSkinsForm((RalraNo)this.Component);
            // The dialog gets the control's site so it can reach the same services.
            dlg.Site = this.Component.Site;
            this.RaiseComponentChanging(null);
            DialogResult result;
            IUIService uiSvc = null;
            if (this.Component.Site != null)
            {
                uiSvc = (IUIService)this.Component.Site.GetService(typeof(IUIService));
            }
            if (uiSvc != null)
            {
                result = UIUtility.Instance.ShowDialog(dlg, ralraNo, form =>
                {
                    if (form.DialogResult == DialogResult.OK)
                    {
                        this.RaiseComponentChanged(null, null, null);
                    }
                });
            }
            else
            {
                result = dlg.ShowDialog();
                if (DialogResult.OK == result)
                {
                    this.RaiseComponentChanged(null, null, null);
                }
            }
        }
        #region Get Designers
        /// <summary>
        /// Returns the sheet's designer from the host, or null when there is no host or the
        /// designer is not a SheetViewDesigner.
        /// </summary>
        private SheetViewDesigner GetSheetViewDesigner(SheetView sheet)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                return host.GetDesigner(sheet) as SheetViewDesigner;
            }
            return null;
        }
        #endregion

        #region OnResetControl
        /// <summary>
        /// After confirmation, resets the control inside a "Reset_" plus site name transaction:
        /// destroys every non-inherited sheet except the first one with a worksheet, calls Reset,
        /// then raises the changed events and commits.
        /// </summary>
        private void OnResetControl(object sender, EventArgs e)
        {
            RalraNo ralraNo = (RalraNo)Component;

            IDesignerHost host;

            DesignerTransaction transaction = null;
            string query = Description.SpreadDesigner_QueryReset;
            bool? accNoClientNotifications = null;
            // Records whether the switch was set and to what value.
            if (AppContext.TryGetSwitch(ACCESSIBLE_OBJECT_NO_CLIENT_NOTIFICATIONS, out bool boolValue))
            {
                accNoClientNotifications = boolValue;
            }

            // If the switch is unset or true, it is set to false while the box is shown; it is set
            // back to true only when it was explicitly true, so an unset switch stays false
            // afterwards.
            if (!accNoClientNotifications.HasValue || accNoClientNotifications.Value)
            {
                AppContext.SetSwitch(ACCESSIBLE_OBJECT_NO_CLIENT_NOTIFICATIONS, false);
            }

            DialogResult result = MessageBox.Show(query, Component.Site.Name, MessageBoxButtons.YesNo);

            if (accNoClientNotifications.HasValue && accNoClientNotifications.Value)
            {
                AppContext.SetSwitch(ACCESSIBLE_OBJECT_NO_CLIENT_NOTIFICATIONS, true);
            }

            // With Yes/No buttons only No stops the reset.
            if (DialogResult.No == result)
            {
                return;
            }

            host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                // The removal handlers compare against this exact description, so sheet removals
                // during the reset raise no notifications of their own.
                transaction = host.CreateTransaction("Reset_" + ralraNo.Site.Name);
            }
            RaiseComponentChanging(null);
            SheetViewDesigner sheetDesigner = null;

            // Example: with three sheets where only index 1 has a worksheet, sheetIndex becomes 1
            // and sheets 0 and 2 are destroyed; with no worksheet at all, sheetIndex stays -1 and
            // all non-inherited sheets are destroyed.
            int sheetIndex = -1;
            if (ralraNo.Sheets.Count > 0)
            {
                for (int i = 0; i < ralraNo.Sheets.Count; i++)
                {
                    SheetView sheet = ralraNo.Sheets[i];
                    if (sheet.AsWorksheet() != null)
                    {
                        sheetIndex = i;
                        sheetDesigner = GetSheetViewDesigner(ralraNo.Sheets[i]);
                        break;
                    }
                }
            }

            if (sheetDesigner != null)
            {
                // The kept sheet's designer is bracketed with its own changing and changed events.
                sheetDesigner.DoRaiseComponentChanging();
            }

            // Destroy sheets except first non-data sheet
            if (host != null && ralraNo.Sheets.Count > 1)
            {
                // Copied first because destroying a sheet removes it from the live collection.
                SheetView[] sheetViews = new SheetView[ralraNo.Sheets.Count];
                ralraNo.Sheets.CopyTo(sheetViews, 0);
                for (int i = 0; i < sheetViews.Length; i++)
                {
                    if (i != sheetIndex && !DesignerUtilities.IsInherited(sheetViews[i]))
                    {
                        try
                        {
                            host.DestroyComponent(sheetViews[i]);
                        }
                        catch
                        {
                            // Ignore exception if another designer has removed the sheet
                        }
                    }
                }
            }

            // Reset through control
            try
            {
                // Reset runs in try so that the changed events and the commit in finally happen
                // even when it throws.
                ralraNo.Reset();
            }
            finally
            {
                RaiseComponentChanged(null, null, null);
                if (sheetDesigner != null)
                {
                    sheetDesigner.DoRaiseComponentChanged();
                }
                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
        }
        #endregion

        #region OnOpenFile
        /// <summary>
        /// Opens a file chosen by the user: .xls and .xlsx go to OpenExcel, .xml and .ss6 go to
        /// Open, matched case-insensitively; any other extension changes nothing but still commits
        /// an empty transaction.
        /// </summary>
        private void OnOpenFile(object sender, EventArgs e)
        {
            RalraNo ralraNo = (RalraNo)this.Component;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = Description.OpenFileTitle;
            openFileDialog.Filter = Description.SpreadDesigner_OpenFileFilter;
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                DesignerTransaction transaction = null;
                if (host != null)
                {
                    transaction = host.CreateTransaction("OpenFile_" + ralraNo.Site.Name);
                }
                try
                {
                    if (openFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xls") ||
                        openFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xlsx"))
                    {
                        RaiseComponentChanging(null);
                        ralraNo.OpenExcel(openFileDialog.FileName, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet);
                        RaiseComponentChanged(null, null, null);
                    }
                    else if (openFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xml") ||
                        openFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".ss6"))
                    {
                        RaiseComponentChanging(null);
                        ralraNo.Open(openFileDialog.FileName);
                        RaiseComponentChanged(null, null, null);
                    }
                    if (transaction != null)
                    {
                        transaction.Commit();
                        // Nulling after commit leaves the finally block to cancel only when
                        // loading threw.
                        transaction = null;
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Cancel();
                    }
                }
            }
        }
        #endregion

        #region OnSaveFile
        /// <summary>
        /// Saves to a file chosen by the user; the 1-based FilterIndex picks Save with false, Save
        /// with true, or SaveExcel, and any other index saves nothing.
        /// </summary>
        private void OnSaveFile(object sender, EventArgs e)
        {
            RalraNo ralraNo = (RalraNo)this.Component;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "xml";
            saveFileDialog.Title = Description.SaveFileTitle;
            saveFileDialog.Filter = Description.SpreadDesigner_SaveFileFilter;
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.DefaultExt = "xml";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (saveFileDialog.FilterIndex == 1)
                {
                    ralraNo.Save(saveFileDialog.FileName, false);
                }
                else if (saveFileDialog.FilterIndex == 2)
                {
                    ralraNo.Save(saveFileDialog.FileName, true);
                }
                else if (saveFileDialog.FilterIndex == 3)
                {
                    ralraNo.SaveExcel(saveFileDialog.FileName, FarPoint.Excel.ExcelSaveFlags.NoFlagsSet);
                }
            }
        }
        #endregion

        /// <summary>
        /// Raises a changed event with no member, so the host treats the whole control as modified.
        /// </summary>
        internal void SetDirty()
        {
            RaiseComponentChanged(null, null, null);
        }

        #region AssociatedComponents
        /// <summary>
        /// While a drag is starting, detected by a method named DoBeginDrag on the call stack,
        /// returns the base collection; otherwise returns the control's sheets as its associated
        /// components.
        /// </summary>
        public override IReadOnlyCollection<IComponent> AssociatedComponents
        {
            get
            {
                // Since IReadOnlyCollection<IComponent> does not support Insert or Add, we need
                // hackish way to determine when this method is called during drag action.
                // Quick way to determine is to check that call stack has DoBeginDrag method.
                var stackTrace = new StackTrace();
                for (int i = 0; i < stackTrace.FrameCount; i++)
                {
                    // Each frame i is read with a new StackFrame that skips i frames from this
                    // method; the StackTrace object only supplies the frame count.
                    StackFrame frame = new StackFrame(i);
                    MethodBase method = frame.GetMethod();
                    if (method.Name.Equals("DoBeginDrag"))
                    {
                        return base.AssociatedComponents;
                    }
                }
                RalraNo ralraNo = (RalraNo)this.Component;
                return ralraNo.Sheets;
            }
        }
        #endregion

        #region ActionLists
        /// <summary>
        /// Holds a single SpreadActionList built on first use and bound to this designer.
        /// </summary>
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (this.actionLists == null)
                {
                    this.actionLists = new DesignerActionListCollection();
                    actionLists.Add(new SpreadActionList(base.Component, this));
                }
                return this.actionLists;
            }
        }
        #endregion

        #region HitTest
        /// <summary>
        /// When a chart is active, a point inside the chart's rectangle enlarged by an 8-pixel
        /// margin is handed to the control instead of the designer, so the chart can be moved or
        /// resized on the surface. In Dpi scale mode the margin is scaled: a factor of 1.5 gives 12
        /// pixels.
        /// </summary>
        protected override bool GetHitTest(Point point)
        {
            RalraNo ralraNo = (RalraNo)this.Component;
            if (ralraNo.ActiveWindowlessObject is SpreadChart)
            {
                SheetView sheet = ralraNo.ActiveSheet;
                // Shifts the point by the root workbook's first viewport origin so it is in the
                // same coordinates as the chart rectangle.
                point.Offset(-ralraNo.GetRootWorkbook().GetViewportX(0), -ralraNo.GetRootWorkbook().GetViewportY(0));
                SpreadChart chart = (SpreadChart)ralraNo.ActiveWindowlessObject;
                Rectangle rect = chart.Rectangle;
                float factor = 1.0f;
                if (ralraNo.SpreadScaleMode == ScaleMode.Dpi)
                {
                    factor = DPIUtils.ScaleFactor;
                }
                int margins = (int)(factor * 8f);
                rect.Inflate(margins, margins);
                if (rect.Contains(point))
                    return true;
            }
            return base.GetHitTest(point);
        }

        /// <summary>
        /// Maps a point to a non-client hit code for the active chart: corners, mid-edge handles,
        /// HTCAPTION for move elsewhere inside, and HTTRANSPARENT outside or when no chart is
        /// active. Example: rect 100,50,200,100 with margin 8 is enlarged to 92,42,216,116; (95,40)
        /// misses, (95,45) is HTTOPLEFT, (95,95) is HTLEFT and (95,60) is HTCAPTION.
        /// </summary>
        internal NativeMethods.NCHITTEST OnNonClientAreaHitTest(Point point)
        {
            RalraNo ralraNo = (RalraNo)this.Control;
            if (ralraNo.ActiveWindowlessObject is SpreadChart)
            {
                // The sheet's drawing container converts the point into viewport coordinates here,
                // not the workbook offset used in GetHitTest.
                point = ralraNo.ActiveSheet.DrawingContainer.AdjustPointForViewport(point);
                SpreadChart chart = (SpreadChart)ralraNo.ActiveWindowlessObject;
                float factor = 1.0f;
                if (ralraNo.SpreadScaleMode == ScaleMode.Dpi)
                {
                    factor = DPIUtils.ScaleFactor;
                }
                Rectangle rect = chart.Rectangle;

                // Area around control where user can start resizing the control
                int margins = (int)(factor * 8f);

                // Adjust rectangle with margins to include resizing area
                rect.Inflate(margins, margins);

                if (!rect.Contains(point))
                {
                    // Outside the enlarged rectangle the point is treated as transparent.
                    return NativeMethods.NCHITTEST.HTTRANSPARENT;
                }

                int x = point.X;
                int y = point.Y;
                int cuWidth = rect.X + rect.Width;
                int cuHeight = rect.Y + rect.Height;
                int cuWidthMinusMargins = cuWidth - margins;
                int cuHeightMinusMargins = cuHeight - margins;

                if (x < (rect.X + margins))
                {
                    if (y < (rect.Y + margins))
                    {
                        return NativeMethods.NCHITTEST.HTTOPLEFT;
                    }
                    else if (y >= cuHeightMinusMargins)
                    {
                        return NativeMethods.NCHITTEST.HTBOTTOMLEFT;
                    }
                    // The left handle is a band 2*margins tall centred on the edge; in the example
                    // it starts at 42 + ((115 - 16) >> 1) = 91 and covers y 91 to 106.
                    int sizeingBorderArea = (rect.Y + (((rect.Height - 1) - (margins * 2)) >> 1));
                    if ((y >= sizeingBorderArea) && (y < (sizeingBorderArea + (margins * 2))))
                    {
                        return NativeMethods.NCHITTEST.HTLEFT;
                    }
                    return NativeMethods.NCHITTEST.HTCAPTION;
                }
                else if (x >= cuWidthMinusMargins)
                {
                    if (y < (rect.Y + margins))
                    {
                        return NativeMethods.NCHITTEST.HTTOPRIGHT;
                    }
                    else if (y >= cuHeightMinusMargins)
                    {
                        return NativeMethods.NCHITTEST.HTBOTTOMRIGHT;
                    }
                    // Same centred band as the left edge, returned as HTRIGHT.
                    int sizeingBorderArea = (rect.Y + (((rect.Height - 1) - (margins * 2)) >> 1));
                    if ((y >= sizeingBorderArea) && (y < (sizeingBorderArea + (margins * 2))))
                    {
                        return NativeMethods.NCHITTEST.HTRIGHT;
                    }
                    return NativeMethods.NCHITTEST.HTCAPTION;
                }
                else
                {
                    if (y < (rect.Y + margins))
                    {
                        // Along the top and bottom strips the handle is a band 2*margins wide
                        // centred horizontally; the rest of each strip counts as a move area.
                        int sizeingBorderArea = (rect.X + (((rect.Width - 1) - (margins * 2)) >> 1));
                        if ((x >= sizeingBorderArea) && (x < (sizeingBorderArea + (margins * 2))))
                        {
                            return NativeMethods.NCHITTEST.HTTOP;
                        }
                        return NativeMethods.NCHITTEST.HTCAPTION;
                    }
                    else if (y >= cuHeightMinusMargins)
                    {
                        int sizeingBorderArea = (rect.X + (((rect.Width - 1) - (margins * 2)) >> 1));
                        if ((x >= sizeingBorderArea) && (x < (sizeingBorderArea + (margins * 2))))
                        {
                            return NativeMethods.NCHITTEST.HTBOTTOM;
                        }
                        return NativeMethods.NCHITTEST.HTCAPTION;
                    }
                    return NativeMethods.NCHITTEST.HTCAPTION;
                }
            }
            else
            {
                return NativeMethods.NCHITTEST.HTTRANSPARENT;
            }
        }
        #endregion

        /// <summary>
        /// For message 0x201 the click point is unpacked from the low and high words of LParam and
        /// hit-tested against the control, with the results kept in lastClickPoint and lastHitTest;
        /// every message is then passed on to the base WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool forceUpdate = false;
            switch (m.Msg)
            {
                case 0x201:
                    lastClickPoint = new Point(NativeMethods.Util.LOWORD((int)m.LParam),
                         NativeMethods.Util.HIWORD((int)m.LParam));
                    RalraNo ralraNo = (RalraNo)Control;
                    lastHitTest = ralraNo.HitTest(lastClickPoint.X, lastClickPoint.Y);
                    if (lastHitTest.Type == HitTestType.WindowlessObject)
                    {
                        SheetView sheet = ralraNo.ActiveSheet;
                    }

                    // forceUpdate is set to false at the top of this method, so the selection
                    // block below runs only if that assignment changes.
                    if (forceUpdate)
                    {
                        ISelectionService select = (ISelectionService)GetService(typeof(ISelectionService));
                        // Use view selection changes to determine if a form level component replacing current focus,
                        // in which case we cannot do drag and drop
                        bool viewSelectionChanged = false;
                        if (viewSelectionChanged &&
                           (Control.ModifierKeys & Keys.Control) != Keys.Control &&
                           (Control.ModifierKeys & Keys.Shift) != Keys.Shift)
                        {
                            selectionService.SetSelectedComponents(new IComponent[] { this.ParentComponent },
                                SelectionTypes.Replace);
                            selectionService.SetSelectedComponents(new IComponent[] { (IComponent)this.Component },
                                SelectionTypes.Replace);
                            this.Control.Invalidate();
                        }
                    }
                   break;

            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Overridden without a call to the base method, so the base class paints no adornments for
        /// this control.
        /// </summary>
        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            RalraNo ralraNo = (RalraNo)this.Control;
        }
    }
}
