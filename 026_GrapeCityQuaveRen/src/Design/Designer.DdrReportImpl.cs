/*
 * Turns abstract DesignerAction requests into work on the page-report designer that the host has
 * loaded. ExecuteAction first offers the mapped CommandID to _commandProcessor. It then handles
 * tab switching, shadow-property toggles, file dialogs, mouse mode and control locking itself, and
 * passes any other action to the host's ICommandTarget. The Query methods answer checked, enabled,
 * visible and value questions from the same sources, translating actions through one lazily built
 * static dictionary that a reverse dictionary is derived from. Loader hooks, tab events and the
 * master-report conversion handlers keep dirty state, flushing and notifications to the outer
 * Designer in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using _DdrCommands = GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.DdrCommands;
using _MenuCommands = GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ARMenuCommands;
using Action = System.Action;


namespace GrapeCity.QuaveRen.Design
{
    public partial class Designer : System.Windows.Forms.UserControl, IUIService, IARDesignerService
    {
        internal sealed partial class DdrReportImpl : IReportDesignerImpl
        {
            /// <summary>
            /// Runs one designer action; parameter carries the action's argument (a GridMode, a
            /// Color, a font value and so on) or null.
            /// </summary>
            public void ExecuteAction(DesignerAction action, object parameter)
            {
                var rootView = RootDesignerView;

                // The command processor gets the first chance at the mapped command, and if it
                // reports the command handled nothing else runs. Actions missing from the map
                // arrive as _DdrCommands.Empty, so FileOpen, FileSave and similar fall through to
                // the switch.
                if (_commandProcessor.ProcessMenuCommand(Map(action), new object[] { parameter }))
                    return;

                switch (action)
                {
                    case DesignerAction.EditDesigner:
                        rootView.SelectedDesignerTab = DesignerTab.Designer;
                        break;
                    case DesignerAction.EditScript:
                        // The script tab is only selected when scripting is enabled, and the
                        // editor gets focus only when a script editor exists.
                        if (_designer.EnableScripting)
                        {
                            rootView.SelectedDesignerTab = DesignerTab.Script;
                            rootView.ScriptEditor?.CodeEditorView.Focus();
                        }
                        break;
                    case DesignerAction.EditPreview:
                        // With preview disabled the request is ignored and the current tab stays
                        // selected.
                        if (_designer.EnablePreview)
                            rootView.SelectedDesignerTab = DesignerTab.Preview;
                        break;
                    case DesignerAction.ToggleViewGrid:
                        // The toggle cases below flip a boolean shadow property of the report
                        // through ToggleShadowProperty rather than going through the command
                        // target.
                        ToggleShadowProperty("DrawGrid");
                        break;
                    case DesignerAction.GridMode:
                        // A null parameter flips between Dots and Lines; any other value must be a
                        // GridMode and is set directly.
                        SetGridMode(parameter);
                        break;
                    case DesignerAction.ToggleDimensionLines:
                        ToggleShadowProperty("DimensionLines");
                        break;
                    case DesignerAction.ToggleSnapToGrid:
                        ToggleShadowProperty("SnapToGrid");
                        break;
                    case DesignerAction.ToggleSnapToLines:
                        ToggleShadowProperty("SnapToLines");
                        break;
                    case DesignerAction.FileOpen:
                        // The open filter follows the kind of report now loaded: FPL page reports
                        // get the page-report filter, everything else the RDL filter.
                        var ofd = new OpenFileDialog
                        {
                            DefaultExt = Resources.CommonResources.PageReportDefaultExt,
                            FileName = string.Empty,
                            Filter = Utils.IsFplReport(_rootDesigner.PageReport) ? Resources.CommonResources.PageReportLoadFilter : Resources.CommonResources.RdlReportLoadFilter
                        };

                        // The ReportLoad layout notification below is raised whether or not the
                        // user confirmed the dialog.
                        if (ofd.ShowDialog(_designer) == DialogResult.OK)
                            Load(new FileInfo(ofd.FileName).FullName);

                        ((IARDesignerService)_designer).OnLayoutChanged(LayoutChangeType.ReportLoad);
                        break;
                    case DesignerAction.FileSave:
                        // Flushes pending designer changes into the loader before the dialog so
                        // that SaveReport writes the current state of the report.
                        Loader.Flush();
                        var isMaster = _masterContentService != null && _masterContentService.IsMaster;
                        var isPageReport = Utils.IsFplReport(_rootDesigner.PageReport);
                        // Filter choice: an FPL report gets the page-report save filter; otherwise
                        // a master report gets the master filter; any other RDL report gets the
                        // plain RDL filter.
                        var sfd = new SaveFileDialog
                        {
                            DefaultExt = Resources.CommonResources.PageReportDefaultExt,
                            FileName = string.Empty,
                            Filter = isPageReport ? Resources.CommonResources.SavePageReportFilter : isMaster ? Resources.CommonResources.SaveRdlReportMasterFilter : Resources.CommonResources.SaveRdlReportFilter
                        };

                        if (sfd.ShowDialog(_designer) == DialogResult.OK)
                            SaveReport(new FileInfo(sfd.FileName).FullName);
                        break;
                    case DesignerAction.MouseModeSelect:
                        _rootDesigner.BehaviorService.MouseMode = MouseMode.Select;
                        break;
                    case DesignerAction.MouseModePan:
                        _rootDesigner.BehaviorService.MouseMode = MouseMode.Pan;
                        break;
                    case DesignerAction.FormatLockControls:
                        // Lock state lives in the local designer settings, so it is toggled here
                        // and QueryActionEnabled always reports it enabled.
                        _designerSettings.LockControls = !_designerSettings.LockControls;
                        break;
                    default:
                        // Colour actions may receive a System.Drawing.Color, which is converted to
                        // the designer's colour form first; other parameter types pass through
                        // unchanged.
                        if (action == DesignerAction.FormatBackColor || action == DesignerAction.FormatForeColor)
                        {
                            if (parameter is Color)
                                parameter = Utils.ToDdrColor((Color)parameter);
                        }
                        ICollection paramsOut;
                        // The returned status and paramsOut are not used; with NullTarget in place
                        // the call does nothing.
                        CmdTarget.Execute(Map(action), new object[] { parameter }, out paramsOut);
                        break;
                }
            }

            /// <summary>
            /// Reports whether an action should appear checked: tab, grid, snap and mouse-mode
            /// states are read directly; everything else comes from the command target's IsSelected
            /// flag.
            /// </summary>
            public bool QueryActionChecked(DesignerAction action)
            {
                var rootView = RootDesignerView;
                switch (action)
                {
                    case DesignerAction.EditDesigner:
                        return rootView.SelectedDesignerTab == DesignerTab.Designer;
                    case DesignerAction.EditScript:
                        return rootView.SelectedDesignerTab == DesignerTab.Script;
                    case DesignerAction.EditPreview:
                        return rootView.SelectedDesignerTab == DesignerTab.Preview;
                    case DesignerAction.ToggleViewGrid:
                        return _rootDesigner.ReportDesigner.DrawGrid;
                    case DesignerAction.ToggleSnapToGrid:
                        return _rootDesigner.ReportDesigner.SnapToGrid;
                    case DesignerAction.ToggleSnapToLines:
                        return _rootDesigner.ReportDesigner.SnapToLines;
                    case DesignerAction.ToggleDimensionLines:
                        return _rootDesigner.ReportDesigner.DimensionLines;
                    case DesignerAction.MouseModeSelect:
                        return _rootDesigner.BehaviorService.MouseMode == MouseMode.Select;
                    case DesignerAction.MouseModePan:
                        return _rootDesigner.BehaviorService.MouseMode == MouseMode.Pan;
                    default:
                        // A missing command target reports unchecked instead of querying.
                        return CmdTarget != null && CmdTarget.QueryStatus(Map(action)).IsSelected;
                }
            }

            /// <summary>
            /// Reports whether an action can run; tab actions and lock-controls are always enabled,
            /// even when scripting or preview is turned off.
            /// </summary>
            public bool QueryActionEnabled(DesignerAction action)
            {
                if ((action == DesignerAction.EditDesigner) || (action == DesignerAction.EditScript)
                    || (action == DesignerAction.EditPreview) || (action == DesignerAction.FormatLockControls))
                    return true;

                // The two master-report commands take their state from the processor, whose state
                // handlers call ConversionStatusCheck; a missing state counts as disabled.
                if ((action == DesignerAction.ConvertToMaster) || (action == DesignerAction.SetMasterReport))
                {
                    var state = _commandProcessor.GetCommandState(Map(action));
                    return state != null && state.Enabled;
                }

                // All other actions are enabled only if a command target exists and reports the
                // mapped command enabled.
                return CmdTarget != null && CmdTarget.QueryStatus(Map(action)).IsEnabled;
            }

            /// <summary>
            /// Only ConvertToMaster can be hidden; every other action is always visible.
            /// </summary>
            public bool QueryActionVisible(DesignerAction action)
            {
                if (action == DesignerAction.ConvertToMaster)
                {
                    var state = _commandProcessor.GetCommandState( Map( action ) );
                    return state != null && state.Visible;
                }

                return true;
            }

            /// <summary>
            /// Reads an action's current value. Apart from GridMode, this executes the mapped
            /// command with null input and returns the first output element, e.g. FormatFontSize
            /// yields the first item of paramsOut, or null if there is none.
            /// </summary>
            public object QueryActionValue(DesignerAction action)
            {
                if (action == DesignerAction.GridMode)
                    return _rootDesigner.ReportDesigner.GridMode;

                if (CmdTarget == null)
                    return null;
                ICollection paramsOut;
                CmdTarget.Execute(Map(action), null, out paramsOut);
                if (action == DesignerAction.FormatBackColor || action == DesignerAction.FormatForeColor)
                {
                    // Colour commands return their value as a string, which is parsed back into a
                    // Color; an empty output gives the parse result of null.
                    if (paramsOut != null)
                        return Utils.ColorFromString(paramsOut.OfType<string>().FirstOrDefault());
                }
                return paramsOut?.Cast<object>().FirstOrDefault();
            }


            /// <summary>
            /// Without a root view the getter reports the Designer tab and the setter does nothing.
            /// </summary>
            public DesignerTab ActiveTab
            {
                get => RootDesignerView?.SelectedDesignerTab ?? DesignerTab.Designer;
                set
                {
                    if (RootDesignerView != null)
                        RootDesignerView.SelectedDesignerTab = value;
                }
            }

            /// <summary>
            /// Subscriptions go straight to the tab controller's SelectionChanged; when no root
            /// view exists yet, add and remove are no-ops and the handler is not kept.
            /// </summary>
            public event EventHandler ActiveTabChanged
            {
                add
                {
                    if (RootDesignerView != null)
                        RootDesignerView.DesignerTabController.SelectionChanged += value;
                }

                remove
                {
                    if (RootDesignerView != null)
                        RootDesignerView.DesignerTabController.SelectionChanged -= value;
                }
            }

            /// <summary>
            /// Raised after a master-report operation reports that it loaded a report.
            /// </summary>
            public event Action ReloadReportEvent;

            /// <summary>
            /// Dirty state lives in the loader. Setting true reports a change with empty event
            /// arguments; setting false has no effect, so the flag can't be cleared through this
            /// property.
            /// </summary>
            public bool IsDirty
            {
                get => Loader != null && Loader.IsDirty;
                set
                {
                    if (value && Loader != null)
                        Loader.OnDesignerChanged(this, new ComponentChangedEventArgs(null, null, null, null));
                }
            }

            /// <summary>
            /// The root view is the root designer's default view, or null when the root designer
            /// isn't an IRootDesigner or its view is of another type.
            /// </summary>
            private ReportDefinitionDesignerView RootDesignerView => (_rootDesigner as IRootDesigner)?.GetView(ViewTechnology.Default) as ReportDefinitionDesignerView;

            /// <summary>
            /// Resolved lazily from the designer host. A NullTarget placeholder is looked up again
            /// on every access, so the real target is picked up once the host provides it. While
            /// the host is null the field keeps its previous value.
            /// </summary>
            private ICommandTarget CmdTarget
            {
                get
                {
                    if (_commandTarget == null || _commandTarget is NullTarget)
                    {
                        var sp = _designer._host;
                        if (sp != null)
                            _commandTarget = (ICommandTarget)sp.GetService(typeof(ICommandTarget)) ?? NullTarget.Instance;
                    }
                    return _commandTarget;
                }
            }

            /// <summary>
            /// Casts the outer designer's loader; Load and the event handlers depend on it being a
            /// HostingDesignerLoader.
            /// </summary>
            private HostingDesignerLoader Loader => (HostingDesignerLoader)_designer._loader;

            #region Mapping
            /// <summary>
            /// Translates an action to its CommandID, returning _DdrCommands.Empty for actions with
            /// no entry.
            /// </summary>
            internal static CommandID Map(DesignerAction action)
            {
                InitActionsMap();
                CommandID cid;
                return __actionsMap.TryGetValue(action, out cid) ? cid : _DdrCommands.Empty;
            }

            /// <summary>
            /// Sets actions map
            /// </summary>
            private static void InitActionsMap()
            {
                // The table is built on first use and stored in a static field shared by all
                // instances.
                if (__actionsMap != null)
                    return;

                // Some entries share a CommandID: FormatBringToFront and FormatOrderBringToFront
                // both map to BringToFront, and the two send-to-back actions both map to
                // SendToBack.
                __actionsMap =
                    new Dictionary<DesignerAction, CommandID>
                {
                    { DesignerAction.EditCopy, StandardCommands.Copy },
                    { DesignerAction.EditCut, StandardCommands.Cut },
                    { DesignerAction.EditPaste, StandardCommands.Paste },
                    { DesignerAction.EditDelete, StandardCommands.Delete },
                    { DesignerAction.EditRedo, StandardCommands.Redo },
                    { DesignerAction.EditUndo, StandardCommands.Undo },
                    { DesignerAction.SelectAll, StandardCommands.SelectAll },

                    { DesignerAction.ZoomIn, _DdrCommands.ZoomIn },
                    { DesignerAction.ZoomOut, _DdrCommands.ZoomOut },
                    { DesignerAction.ZoomActual, _DdrCommands.ZoomReset },
                    { DesignerAction.ZoomValue, _DdrCommands.ZoomValue },

                    { DesignerAction.FormatAlignBottom, StandardCommands.AlignBottom },
                    { DesignerAction.FormatAlignCenter, StandardCommands.AlignVerticalCenters },
                    { DesignerAction.FormatAlignLeft, StandardCommands.AlignLeft },
                    { DesignerAction.FormatAlignMiddle, StandardCommands.AlignHorizontalCenters },
                    { DesignerAction.FormatAlignRight, StandardCommands.AlignRight },
                    { DesignerAction.FormatAlignTop, StandardCommands.AlignTop },
                    { DesignerAction.FormatSizeToGrid, StandardCommands.SizeToGrid },
                    { DesignerAction.FormatAlignToGrid, StandardCommands.AlignToGrid },
                    { DesignerAction.FormatSizeSameWidth, StandardCommands.SizeToControlWidth },
                    { DesignerAction.FormatSizeSameHeight, StandardCommands.SizeToControlHeight },
                    { DesignerAction.FormatSizeBoth, StandardCommands.SizeToControl },
                    { DesignerAction.FormatSpaceEquallyHorizontal, StandardCommands.HorizSpaceMakeEqual },
                    { DesignerAction.FormatSpaceIncreaseHorizontal, StandardCommands.HorizSpaceIncrease },
                    { DesignerAction.FormatSpaceDecreaseHorizontal, StandardCommands.HorizSpaceDecrease },
                    { DesignerAction.FormatSpaceRemoveHorizontal, StandardCommands.HorizSpaceConcatenate },
                    { DesignerAction.FormatSpaceEquallyVertical, StandardCommands.VertSpaceMakeEqual },
                    { DesignerAction.FormatSpaceIncreaseVertical, StandardCommands.VertSpaceIncrease },
                    { DesignerAction.FormatSpaceDecreaseVertical, StandardCommands.VertSpaceDecrease },
                    { DesignerAction.FormatSpaceRemoveVertical, StandardCommands.VertSpaceConcatenate },
                    { DesignerAction.FormatCenterHorizontally, StandardCommands.CenterHorizontally },
                    { DesignerAction.FormatCenterVertically, StandardCommands.CenterVertically },

                    { DesignerAction.FormatBringToFront, StandardCommands.BringToFront },
                    { DesignerAction.FormatOrderBringToFront, StandardCommands.BringToFront },
                    { DesignerAction.FormatSendToBack, StandardCommands.SendToBack },
                    { DesignerAction.FormatOrderSendToBack, StandardCommands.SendToBack },

                    { DesignerAction.FormatFontBold, _DdrCommands.Bold },
                    { DesignerAction.FormatFontItalic, _DdrCommands.Italic },
                    { DesignerAction.FormatFontUnderline, _DdrCommands.Underline },
                    { DesignerAction.FormatTextAlignLeft, _DdrCommands.JustifyLeft },
                    { DesignerAction.FormatTextAlignRight, _DdrCommands.JustifyRight },
                    { DesignerAction.FormatTextAlignCenter, _DdrCommands.JustifyCenter },
                    { DesignerAction.FormatTextAlignJustify, _MenuCommands.FullJustify },
                    { DesignerAction.FormatTextAlignTop, _DdrCommands.JustifyTop },
                    { DesignerAction.FormatTextAlignMiddle, _DdrCommands.JustifyMiddle },
                    { DesignerAction.FormatTextAlignBottom, _DdrCommands.JustifyBottom },
                    { DesignerAction.FormatStyle, _DdrCommands.StyleName },
                    { DesignerAction.FormatFontName, _DdrCommands.FontName },
                    { DesignerAction.FormatFontSize, _DdrCommands.FontSize },
                    { DesignerAction.FormatForeColor, _DdrCommands.ForeColor },
                    { DesignerAction.FormatBackColor, _DdrCommands.BackColor },

                    { DesignerAction.ReportParams, _DdrCommands.ReportParams },
                    { DesignerAction.ReportImages, _DdrCommands.ReportImages },
                    { DesignerAction.ReportProperties, _DdrCommands.ReportProperties },
                    { DesignerAction.StyleSheetEditor, _DdrCommands.StyleSheetEditor },
                    { DesignerAction.HeadingLevel, _DdrCommands.HeadingLevel },
                    { DesignerAction.ConvertToMaster, _DdrCommands.ConvertToMaster },
                    { DesignerAction.SetMasterReport, _DdrCommands.SetMasterReport },
                    { DesignerAction.PageHeader, _DdrCommands.PageHeader },
                    { DesignerAction.PageFooter, _DdrCommands.PageFooter },

                    { DesignerAction.EditDesigner, _DdrCommands.ViewLayout },
                    { DesignerAction.EditScript, _DdrCommands.ViewCode },
                    { DesignerAction.EditPreview, _DdrCommands.ViewPreview },
                    { DesignerAction.GridMode, _DdrCommands.GridMode },
                    { DesignerAction.ToggleViewGrid, _DdrCommands.ToggleViewGrid },
                    { DesignerAction.ToggleDimensionLines, _DdrCommands.ToggleDimensionLines },
                    { DesignerAction.ToggleSnapToGrid, _DdrCommands.ToggleSnapToGrid },
                    { DesignerAction.ToggleSnapToLines, _DdrCommands.ToggleSnapToLines },
                    { DesignerAction.MouseModeSelect, _DdrCommands.MouseModeSelect },
                    { DesignerAction.MouseModePan, _DdrCommands.MouseModePan },
                    { DesignerAction.ForeColorDlg, _MenuCommands.ForeColorDlg },
                    { DesignerAction.BackColorDlg, _MenuCommands.BackColorDlg },
                    { DesignerAction.AddLayer, _DdrCommands.AddLayer },
                    { DesignerAction.DeleteLayer, _DdrCommands.DeleteLayer },
                    { DesignerAction.LayerBringToFront, _DdrCommands.LayerBringToFront },
                    { DesignerAction.LayerSendToBack, _DdrCommands.LayerSendToBack },
                    { DesignerAction.LayerSetActive, _DdrCommands.LayerSetActive }
                };
            }

            /// <summary>
            /// Translates a CommandID back to an action, or null when no action maps to it.
            /// </summary>
            internal static DesignerAction? ReverseMap(CommandID commandId)
            {
                InitReverseActionsMap();
                DesignerAction action;
                return __reverseActionsMap.TryGetValue(commandId, out action) ? action : (DesignerAction?)null;
            }

            /// <summary>
            /// Derived from the forward map, so the forward map is built first.
            /// </summary>
            private static void InitReverseActionsMap()
            {
                if (__reverseActionsMap != null)
                    return;

                InitActionsMap();
                __reverseActionsMap = new Dictionary<CommandID, DesignerAction>();
                // When several actions share a CommandID, a later pair overwrites an earlier one,
                // so for example BringToFront reverses to just one of its two actions.
                foreach (var entry in __actionsMap)
                    __reverseActionsMap[entry.Value] = entry.Key;
            }
            #endregion

            /// <summary>
            /// Installs a new loader. Loader is read before CreateDesignerHost, so the dirty
            /// handler is removed from the loader in use at that moment and attached to the new
            /// one.
            /// </summary>
            private void Load(HostingDesignerLoader loader)
            {
                if (Loader != null)
                    Loader.IsDirtyChanged -= OnIsDirtyChanged;

                if (loader != null)
                    loader.IsDirtyChanged += OnIsDirtyChanged;

                _designer.CreateDesignerHost(loader);

                // After the host exists, an IInitializationService registered in its service
                // container is run.
                if (_designer._host.GetService(typeof(IServiceContainer)) is IServiceContainer container)
                {
                    if (container.GetService(typeof(IInitializationService)) is IInitializationService init)
                        init.Initialize();
                }

                // Tab button visibility is refreshed last, once the new host and its services are
                // ready.
                SetTabButtonsVisibility();
            }

            /// <summary>
            /// Forwards loader dirty changes to the outer designer as a report change, keeping the
            /// original sender.
            /// </summary>
            private void OnIsDirtyChanged(object sender, EventArgs eventArgs)
            {
                _designer.OnReportChanged(sender, EventArgs.Empty);
            }

            /// <summary>
            /// Refreshes every dispatched menu command, using the command processor as the source
            /// of each state.
            /// </summary>
            private void UpdateCommandsState()
            {
                _commandDispatcher.UpdateCommandState(menuCommand => _commandProcessor.GetCommandState(menuCommand));
            }

            /// <summary>
            /// FPL page switches are relayed to the loader, once before the switch and once after
            /// it.
            /// </summary>
            private void FplTabController_SelectedPageChanging(object sender, EventArgs e)
            {
                Loader.OnSelectedPageChanging();
            }

            private void FplTabController_SelectedPageChanged(object sender, EventArgs e)
            {
                Loader.OnSelectedPageChanged();
            }

            /// <summary>
            /// Flushes the loader before raising the tab-changed notification, so listeners see
            /// committed content; the event arguments carry the tab now active.
            /// </summary>
            private void TabControl_SelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
            {
                Loader.Flush();
                var ea = new DesignerTabChangedEventArgs(ActiveTab);
                ((IARDesignerService)_designer).OnDesignerTabChanged(ea);
            }

            #region "Convert report un Actions"
            /// <summary>
            /// Converts the loaded report in memory: it serialises the report to a string, passes
            /// it through the converter and reloads the result as a UTF-8 stream under the same
            /// document path. A null converter leaves everything unchanged.
            /// </summary>
            private void ConvertReport(System.Func<string, string> conveter)
            {
                if (conveter == null) { return; }

                string text = conveter.Invoke(ReportConverter.SaveToString(_rootDesigner.PageReport));

                using (var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)))
                    Load(stream, _docPath, null);

                // The converted report exists only in memory, so it is marked dirty; listeners
                // then get a ReportLoad layout notification.
                IsDirty = true;

                ((IARDesignerService)_designer).OnLayoutChanged(LayoutChangeType.ReportLoad);
            }

            /// <summary>
            /// True only for a non-FPL report that isn't itself a master. ConvertToMaster also
            /// needs an empty MasterReport, while SetMasterReport skips that test; e.g. an RDL
            /// report that already names a master can have its master changed but not be converted.
            /// </summary>
            private bool ConversionStatusCheck(CommandID commandID)
            {
                return !Utils.IsFplReport(_rootDesigner.PageReport)
                    && (_masterContentService == null || !_masterContentService.IsMaster)
                    && (commandID.ID == _DdrCommands.SetMasterReport.ID || string.IsNullOrEmpty(_rootDesigner.PageReport.Report.MasterReport));
            }

            /// <summary>
            /// Lets the master helper load a report through this Load; ReloadReportEvent fires only
            /// if it did. The report is marked dirty in every case, including when nothing was
            /// loaded.
            /// </summary>
            private void SetMasterReport()
            {
                bool isReportLoaded;
                SetMasterImpl.SetMasterReport(_rootDesigner, _designer, Load, out isReportLoaded);
                if (isReportLoaded && ReloadReportEvent != null)
                    ReloadReportEvent.Invoke();

                IsDirty = true;
            }

            /// <summary>
            /// Same flow as SetMasterReport, with the master report taken from the server helper.
            /// </summary>
            private void SetMasterReportFromServer()
            {
                bool isReportLoaded;
                SetMasterImpl.SetMasterReportFromServer(_rootDesigner, _designer, Load, out isReportLoaded);
                if (isReportLoaded && ReloadReportEvent != null)
                    ReloadReportEvent.Invoke();

                IsDirty = true;
            }

            #endregion

            #region Action's implementation

            /// <summary>
            /// Inverts a boolean shadow property on the designed report; a null value leaves it
            /// unchanged.
            /// </summary>
            private void ToggleShadowProperty(string shadowPropertyName)
            {
                var pd = _rootDesigner.ReportDesigner.ShadowProperties[shadowPropertyName];
                var value = pd.GetValue(_rootDesigner.ReportDesigner.Report);
                if (value == null)
                    return;

                pd.SetValue(_rootDesigner.ReportDesigner.Report , !(bool)value);
            }

            /// <summary>
            /// Sets the grid mode shadow property. Null toggles Dots and Lines and leaves any other
            /// current mode unchanged; a non-null argument is cast to GridMode.
            /// </summary>
            private void SetGridMode(object gridMode)
            {
                var pd = _rootDesigner.ReportDesigner.ShadowProperties["GridMode"];
                var report = _rootDesigner.ReportDesigner.Report;
                if (gridMode == null)
                {
                    var value = pd.GetValue(report);
                    if (!(value is GridMode gm)) { return; }

                    switch (gm)
                    {
                        case GridMode.Dots:
                            pd.SetValue(report, GridMode.Lines);
                            break;
                        case GridMode.Lines:
                            pd.SetValue(report, GridMode.Dots);
                            break;
                    }

                    return;
                }
                
                pd.SetValue(report, (GridMode)gridMode);
            }
            #endregion

            #region NullTarget -- Designer isn't activated, yet

            /// <summary>
            /// Placeholder command target used until the host supplies one. It reports every
            /// command unsupported, and Execute returns an empty output collection, so
            /// QueryActionValue gives null.
            /// </summary>
            private sealed class NullTarget : ICommandTarget
            {
                public static readonly ICommandTarget Instance = new NullTarget();

                public CommandStatus Execute(CommandID command, ICollection paramsIn, out ICollection paramsOut)
                {
                    paramsOut = new object[0];
                    return CommandStatus.UnsupportedCommand;
                }

                CommandStatus ICommandTarget.QueryStatus(CommandID command)
                {
                    return CommandStatus.UnsupportedCommand;
                }
            }
            #endregion

            #region Commands supported and communication with other parts of the application

            /// <summary>
            /// Command processor for the two master-report commands, wiring their execution and
            /// state to the owning DdrReportImpl.
            /// </summary>
            private sealed class DdrReportImplCommandProcessor : StandardCommandProcessor
            {
                private readonly DdrReportImpl _impl;

                public DdrReportImplCommandProcessor(DdrReportImpl ddrReportImpl)
                {
                    _impl = ddrReportImpl;
                    InitializeHandlersMap();
                }

                private void InitializeHandlersMap()
                {
                    // Registers a state handler for a command, using ConversionStatusCheck for its
                    // first two getters and a constant false for the third.
                    Action<CommandID> onSetMasterReport = commandId =>
                    {
                        Func<bool> conversionStatusCheck = () => _impl.ConversionStatusCheck(commandId);
                        AddStateHandler(commandId, conversionStatusCheck, conversionStatusCheck, ConstantGetter(false));
                    };

                    // ConvertToMaster runs the CPL-to-master converter on the current report; the
                    // menu parameter is ignored by both handlers.
                    AddMenuCommandHandler(_DdrCommands.ConvertToMaster, obj => _impl.ConvertReport(ReportConverter.ConvertCplToMaster));
                    AddMenuCommandHandler(_DdrCommands.SetMasterReport, obj => _impl.SetMasterReport());

                    onSetMasterReport(_DdrCommands.ConvertToMaster);
                    onSetMasterReport(_DdrCommands.SetMasterReport);
                }
            }

            private sealed partial class DdrReportImplCommandDispatcher : MenuCommandDispatcherBase
            {
                /// <summary>
                /// Binds the dispatcher to the menu command service and passes the callback to
                /// InitializeMenuCommandService.
                /// </summary>
                public DdrReportImplCommandDispatcher(IMenuCommandService menuCommandService, Action<CommandID> action)
                    : base(menuCommandService)
                {
                    InitializeMenuCommandService(action);
                }
            }
            #endregion
        }
    }
}
