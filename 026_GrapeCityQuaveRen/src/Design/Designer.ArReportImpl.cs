/*
 * Adapts a host-neutral DesignerAction API to two kinds of report designer. ArReportImpl handles
 * tab switching and the chart-wizard toggle itself. It forwards every other action through a
 * lazily built static action-to-CommandID dictionary to the report designer's command processor,
 * but only when that command reports enabled. DdrReportImpl binds to a designer host in
 * AttachHost: root designer, services, command processor and dispatcher, undo manager and view
 * events. DetachHost unwinds that binding in the same shape. Its Load overloads all end in a
 * HostingDesignerLoader, and each SaveReport overload ends edit mode before saving. Most
 * DdrReportImpl members depend on state that AttachHost sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.Licenses;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using ResourceLocator = GrapeCity.QuaveRen.ResourceLocator;

namespace GrapeCity.QuaveRen.Design
{
	public partial class Designer : UserControl, IUIService, ArDesigner.IARDesignerService
	{
		private sealed partial class ArReportImpl : IReportDesignerImpl
		{
			#region IReportDesignerImpl Members

			/// <summary>
			/// Does nothing unless both the report designer and its main view exist. Tab actions
			/// switch tab and return; when their condition fails they break out without reaching
			/// the command map. Other actions run only if they are mapped and their command state
			/// is non-null and enabled, so unmapped or disabled actions are silently ignored.
			/// </summary>
			public void ExecuteAction(DesignerAction action, object parameter)
			{
				var reportDesigner = ReportDesigner;
				var reportDesignerMain = ReportDesignerMain;
				if (reportDesigner == null || reportDesignerMain == null)
					return;

				switch (action)
				{
					case DesignerAction.EditScript:
						// With scripting disabled, EditScript does nothing at all.
						if (_designer.EnableScripting)
						{ 
							reportDesignerMain.SelectedDesignerTab = DesignerTab.Script;
							reportDesignerMain.ScriptEditor.Focus();
							return;
						}
						break;
					case DesignerAction.EditDesigner:
						// Selecting the designer tab only happens when it is not already active.
						if (!reportDesigner.DesignerTabActive)
						{
							reportDesignerMain.SelectedDesignerTab = DesignerTab.Designer;
							return;
						}
						break;
					case DesignerAction.EditPreview:
						if (!reportDesigner.PreviewTabActive)
						{
							// Preview is selected only when it is not already active and preview
							// is enabled on the owning Designer.
							if (_designer.EnablePreview)
							{
								reportDesignerMain.SelectedDesignerTab = DesignerTab.Preview;
								return;
							}
						}
						break;
					case DesignerAction.EnableChartWizard:
						// The setter persists the new value and may leave it false if persisting
						// fails, so the toggle is not guaranteed to flip.
						EnableChartWizard = !EnableChartWizard;
						break;
					case DesignerAction.OpenOutputFormatDialog:
						// Calls through the interface so the enable rule for this dialog,
						// CanOpenOutputFormatDialog, is kept in one place.
						if (((IReportDesignerImpl)this).QueryActionEnabled(action))
						{
							reportDesigner.OpenOutputFormatDialog();
							return;
						}
						break;
					default:
						CommandID cmd;
						if (GetActionMap().TryGetValue(action, out cmd))
						{
							var cmdstate = reportDesigner.CommandProcessor.GetCommandState(cmd);
							if (cmdstate != null && cmdstate.Enabled)
							{
								// The parameter is always wrapped in a one-element array, even
								// when it is null.
								reportDesigner.CommandProcessor.ProcessMenuCommand(cmd, new object[] {parameter});
							}
						}
						break;
				}
			}

			/// <summary>
			/// Tab actions report which tab is active. Mapped commands count as checked only when
			/// their state Value is a boolean true. Unmapped actions, null states or a missing
			/// designer give false.
			/// </summary>
			public bool QueryActionChecked(DesignerAction action)
			{
				if (ReportDesigner == null)
					return false;

				switch (action)
				{
					case DesignerAction.EditDesigner:
						return ReportDesigner.DesignerTabActive;
					case DesignerAction.EditScript:
						return ReportDesigner.ScriptTabActive;
					case DesignerAction.EditPreview:
						return ReportDesigner.PreviewTabActive;
					case DesignerAction.EnableChartWizard:
						return EnableChartWizard;
					default:
						CommandID cmdID;
						if (GetActionMap().TryGetValue(action, out cmdID))
						{
							var cmd = ReportDesigner.CommandProcessor.GetCommandState(cmdID);
							// Commands whose Value holds non-boolean data report unchecked here;
							// QueryActionValue returns that data instead.
							if (cmd != null && cmd.Value is bool)
							{
								return (bool)cmd.Value;
							}
						}
						return false;
				}
			}

			/// <summary>
			/// Everything is disabled when no report designer exists. Tab and line-format actions
			/// are unconditionally enabled here. Mapped commands report their command state's
			/// Enabled flag.
			/// </summary>
			public bool QueryActionEnabled(DesignerAction action)
			{
				if (ReportDesigner == null)
					return false;

				switch (action)
				{
					// The chart wizard item is always enabled, since Execute toggles it on
					// and off.
					case DesignerAction.EnableChartWizard:
						return true;
					case DesignerAction.EditScript:
						return true;
					case DesignerAction.EditPreview:
						return true;
					case DesignerAction.EditDesigner:
						return true;
					case DesignerAction.OpenOutputFormatDialog:
						return ReportDesigner.CanOpenOutputFormatDialog();
					case DesignerAction.FormatLineStyle:
					case DesignerAction.FormatLineColor:
						return true;
					default:
						CommandID cmdID;
						if (GetActionMap().TryGetValue(action, out cmdID))
						{
							var cmdstate = ReportDesigner.CommandProcessor.GetCommandState(cmdID);
							// A mapped action whose command state is null reports disabled, the
							// same as an unmapped action.
							if (cmdstate != null)
								return cmdstate.Enabled;
						}
						return false;
				}
			}

			/// <summary>
			/// Needs no designer. ConvertToMaster is the only hidden action; every other action,
			/// mapped or not, reports visible.
			/// </summary>
			public bool QueryActionVisible(DesignerAction action)
			{
				switch (action)
				{
					case DesignerAction.ConvertToMaster:
						return false;

					default:
						return true;
				}
			}

			/// <summary>
			/// Returns the raw command state Value for mapped actions. Tab and chart-wizard actions
			/// are not in the map, so they yield null, as do a missing designer or a null state.
			/// </summary>
			public object QueryActionValue(DesignerAction action)
			{
				if (ReportDesigner == null)
					return null;

				CommandID cmdID;
				if (GetActionMap().TryGetValue(action, out cmdID))
				{
					var cmd = ReportDesigner.CommandProcessor.GetCommandState(cmdID);
					if (cmd != null)
						return cmd.Value;
				}
				return null;
			}


			/// <summary>
			/// Reads as the Designer tab when the main view is missing; setting is ignored in that
			/// case.
			/// </summary>
			public DesignerTab ActiveTab
			{
				get
				{
					return ReportDesignerMain == null
						? DesignerTab.Designer
						:  ReportDesignerMain.SelectedDesignerTab;
				}
				set
				{
					if (ReportDesignerMain != null)
						ReportDesignerMain.SelectedDesignerTab = value;
				}
			}

			/// <summary>
			/// Subscriptions are forwarded to the tab controller's SelectionChanged. If the main
			/// view is missing at subscribe time, the handler is not stored anywhere and will not
			/// be raised later.
			/// </summary>
			public event EventHandler ActiveTabChanged
			{
				add
				{
					if (ReportDesignerMain != null)
						ReportDesignerMain.DesignerTabController.SelectionChanged += value;
				}
				remove
				{
					if (ReportDesignerMain != null)
						ReportDesignerMain.DesignerTabController.SelectionChanged -= value;
				}
			}

			public bool IsDirty
			{
				get { return _report.IsDirty; }
				set { _report.IsDirty = value; }
			}

			/// <summary>
			/// Flushes the owning designer's loader first, then raises OnDesignerTabChanged with
			/// the tab now active, read back through ActiveTab.
			/// </summary>
			void TabControl_SelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
			{
				_designer._loader.Flush();
				DesignerTabChangedEventArgs eventArgs = new DesignerTabChangedEventArgs(((IReportDesignerImpl)this).ActiveTab);
				((IARDesignerService)_designer).OnDesignerTabChanged(eventArgs);
			}

			private void OnReportChanged(object sender, EventArgs e)
			{
				// Passing true invalidates child controls as well as the designer itself.
				_designer.Invalidate(true);
			}
			#endregion

			#region Map commands

			/// <summary>
			/// Built on the first call and cached in the static field for all later calls. Each
			/// listed DesignerAction maps to exactly one CommandID; callers treat any action not
			/// listed as unmapped.
			/// </summary>
			private static Dictionary<DesignerAction, CommandID> GetActionMap()
			{
				if (__actionsMap != null)
					return __actionsMap;
				__actionsMap = new Dictionary<DesignerAction, CommandID>
				{
					{ DesignerAction.InsertGroupHF, ARMenuCommands.InsertGroupHF },
					{ DesignerAction.InsertReportHF, ARMenuCommands.InsertReportHF },
					{ DesignerAction.InsertPageHF, ARMenuCommands.InsertPageHF },
					{ DesignerAction.EditPaste, StandardCommands.Paste },
					{ DesignerAction.EditCut, StandardCommands.Cut },
					{ DesignerAction.EditCopy, StandardCommands.Copy },
					{ DesignerAction.EditDelete, StandardCommands.Delete },
					{ DesignerAction.SelectAll, StandardCommands.SelectAll },
					{ DesignerAction.FormatBorder, ARMenuCommands.FormatBorder },
					{ DesignerAction.EditOleObject, ARMenuCommands.EditOle },
					{ DesignerAction.InsertRTFField, ARMenuCommands.InsertField },

					{ DesignerAction.FormatTextAlignLeft, ARMenuCommands.LeftJustify },
					{ DesignerAction.FormatTextAlignRight, ARMenuCommands.RightJustify },
					{ DesignerAction.FormatTextAlignCenter, ARMenuCommands.CenterJustify },
					{ DesignerAction.FormatTextAlignJustify, ARMenuCommands.FullJustify },
					{ DesignerAction.FormatTextAlignTop, ARMenuCommands.TopJustify },
					{ DesignerAction.FormatTextAlignBottom, ARMenuCommands.BottomJustify },
					{ DesignerAction.FormatTextAlignMiddle, ARMenuCommands.MiddleJustify },

					{ DesignerAction.ToggleSnapToGrid, ARMenuCommands.ToggleSnapToGrid },
					{ DesignerAction.ToggleSnapToLines, ARMenuCommands.ToggleSnapToLines },
					{ DesignerAction.ToggleViewGrid, ARMenuCommands.ToggleViewGrid },
					{ DesignerAction.GridMode, ARMenuCommands.GridMode },
					{ DesignerAction.ToggleDimensionLines, ARMenuCommands.ToggleDimensionLines },

					{ DesignerAction.FormatOrderBringToFront, StandardCommands.BringToFront },
					{ DesignerAction.FormatOrderSendToBack, StandardCommands.SendToBack },
					{ DesignerAction.ReorderGroups, ARMenuCommands.ReorderGroups },

					{ DesignerAction.EditUndo, StandardCommands.Undo },
					{ DesignerAction.EditRedo, StandardCommands.Redo },

					{ DesignerAction.FormatRTFBullets, ARMenuCommands.Bullets },
					{ DesignerAction.FormatRTFIndent, ARMenuCommands.Indent },
					{ DesignerAction.FormatRTFOutdent, ARMenuCommands.Outdent },

					{ DesignerAction.FormatAlignLeft, StandardCommands.AlignLeft },
					{ DesignerAction.FormatAlignRight, StandardCommands.AlignRight },
					{ DesignerAction.FormatAlignTop, StandardCommands.AlignTop },
					{ DesignerAction.FormatAlignBottom, StandardCommands.AlignBottom },
					{ DesignerAction.FormatAlignCenter, StandardCommands.AlignVerticalCenters },
					{ DesignerAction.FormatAlignMiddle, StandardCommands.AlignHorizontalCenters },

					{ DesignerAction.FormatSizeBoth, StandardCommands.SizeToControl },
					{ DesignerAction.FormatSizeSameHeight, StandardCommands.SizeToControlHeight },
					{ DesignerAction.FormatSizeSameWidth, StandardCommands.SizeToControlWidth },

					{ DesignerAction.FormatSpaceDecreaseHorizontal, StandardCommands.HorizSpaceDecrease },
					{ DesignerAction.FormatSpaceDecreaseVertical, StandardCommands.VertSpaceDecrease },
					{ DesignerAction.FormatSpaceIncreaseHorizontal, StandardCommands.HorizSpaceIncrease },
					{ DesignerAction.FormatSpaceIncreaseVertical, StandardCommands.VertSpaceIncrease },
					{ DesignerAction.FormatSpaceRemoveHorizontal, StandardCommands.HorizSpaceConcatenate },
					{ DesignerAction.FormatSpaceRemoveVertical, StandardCommands.VertSpaceConcatenate },
					{ DesignerAction.FormatSpaceEquallyHorizontal, StandardCommands.HorizSpaceMakeEqual },
					{ DesignerAction.FormatSpaceEquallyVertical, StandardCommands.VertSpaceMakeEqual },

					{ DesignerAction.FormatCenterHorizontally, StandardCommands.CenterHorizontally },
					{ DesignerAction.FormatCenterVertically, StandardCommands.CenterVertically },

					{ DesignerAction.FormatAlignToGrid, StandardCommands.AlignToGrid },
					{ DesignerAction.FormatSizeToGrid, StandardCommands.SizeToGrid },

					{ DesignerAction.FormatFontBold, ARMenuCommands.Bold },
					{ DesignerAction.FormatFontItalic, ARMenuCommands.Italic },
					{ DesignerAction.FormatFontUnderline, ARMenuCommands.Underline },

					{ DesignerAction.DataSourceSetup, ARMenuCommands.ReportEditDataSource },
					{ DesignerAction.FileOpen, ARMenuCommands.ReportLoadLayout },
					{ DesignerAction.FileSave, ARMenuCommands.ReportSaveLayout },
					{ DesignerAction.ReportSettings, ARMenuCommands.ReportEditSettings },

					{ DesignerAction.FormatLockControls, StandardCommands.LockControls },

					{ DesignerAction.FormatForeColor, ARMenuCommands.ForeColor },
					{ DesignerAction.FormatBackColor, ARMenuCommands.BackColor },

					{ DesignerAction.FormatFontSize, ARMenuCommands.FontSize },
					{ DesignerAction.FormatFontName, ARMenuCommands.FontName },

					{ DesignerAction.FormatStyle, ARMenuCommands.ClassName },

					{ DesignerAction.ZoomIn, ARMenuCommands.ZoomIn },
					{ DesignerAction.ZoomOut, ARMenuCommands.ZoomOut },
					{ DesignerAction.ZoomActual, ARMenuCommands.ZoomActual },
					{ DesignerAction.ZoomValue, ARMenuCommands.ZoomValue },

					{ DesignerAction.MouseModeSelect, ARMenuCommands.MouseModeSelect },
					{ DesignerAction.MouseModePan, ARMenuCommands.MouseModePan },

					{ DesignerAction.ForeColorDlg, ARMenuCommands.ForeColorDlg},
					{ DesignerAction.BackColorDlg, ARMenuCommands.BackColorDlg},
				};
				return __actionsMap;
			}

			/// <summary>
			/// Returns null for an action with no entry rather than throwing.
			/// </summary>
			internal static CommandID Map(DesignerAction action)
			{
				CommandID cmd;
				if (!GetActionMap().TryGetValue(action, out cmd))
					return null;
				return cmd;
			}

			/// <summary>
			/// Returns null when the command is not among the mapped values.
			/// </summary>
			internal static DesignerAction? ReverseMap(CommandID commandId)
			{
				InitReverseActionsMap();
				DesignerAction action;
				if (__reverseActionsMap.TryGetValue(commandId, out action))
					return action;
				return null;
			}

			/// <summary>
			/// Inverts the forward map once and caches it. Indexer assignment means a CommandID
			/// appearing twice would keep the later pair instead of throwing.
			/// </summary>
			private static void InitReverseActionsMap()
			{
				if (__reverseActionsMap != null)
					return;
				// Ensures __actionsMap is populated before it is enumerated directly.
				GetActionMap();
				__reverseActionsMap = new Dictionary<CommandID, DesignerAction>();
				foreach (var pair in __actionsMap)
					__reverseActionsMap[pair.Value] = pair.Key;
			}

			#endregion

			/// <summary>
			/// Only external setting is possible; the getter is private. On a change, AutoRunWizard
			/// is written as 1 or 0 under the current user's registry key, and the field is updated
			/// only after the write succeeds.
			/// </summary>
			internal bool EnableChartWizard
			{
				private get { return _enableChartWizard; }
				set
				{
					if (_enableChartWizard != value)
					{
						try
						{
							// OpenSubKey with write access returns null when the key does not
							// exist, so the ?? falls back to creating it.
							using (var regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GrapeCity\QuaveRen\v14\Windows", true)
								?? Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\GrapeCity\QuaveRen\v14\Windows"))
								regKey.SetValue("AutoRunWizard", value ? 1 : 0);
							_enableChartWizard = value;
						}
						catch (Exception)
						{
							// Any failure, even while enabling, leaves the wizard disabled.
							_enableChartWizard = false;
						}
					}
				}
			}

			public string ReportDisplayName
			{
				get
				{
					return _reportDisplayName;
				}
			}
		}

		internal sealed partial class DdrReportImpl : IReportDesignerImpl
		{
			/// <summary>
			/// The owning control; supplies the hosting service container, the enable flags and the
			/// notification callbacks.
			/// </summary>
			private readonly Designer _designer;
			private ICommandTarget _commandTarget;
			private ReportDefinitionDesigner _rootDesigner;
			private IPackageService _packageService;
			private IMasterContentService _masterContentService;
			private MenuCommandDispatcherBase _commandDispatcher;
			private ICommandProcessor _commandProcessor;
			/// <summary>
			/// Created once and reused across attaches, so re-attaching does not build a second
			/// Properties command.
			/// </summary>
			private MenuCommand _menuCmdProperties;
			/// <summary>
			/// Set by the stream-based Load paths before the loader is created.
			/// </summary>
			private string _docPath;
			private readonly IDesignerSettings _designerSettings;

			#region get properties from child components

			public ReportDefinitionDesigner RootDesigner
			{
				get { return _rootDesigner; }
			}

			/// <summary>
			/// AttachHost overwrites this with a new processor, so a replacement only sticks when
			/// set after attaching.
			/// </summary>
			internal ICommandProcessor FOR_TEST_ONLY_CommandProcessor
			{
				get { return _commandProcessor; }
				set { _commandProcessor = value; }
			}

			#region Map commands

			private static IDictionary<DesignerAction, CommandID> __actionsMap;

			private static IDictionary<CommandID, DesignerAction> __reverseActionsMap;

			#endregion

			#endregion

			/// <summary>
			/// Only stores its dependencies; nothing host-related is usable until AttachHost runs.
			/// </summary>
			public DdrReportImpl(Designer designer, IDesignerSettings designerSettings)
			{
				_designer = designer;
				_designerSettings = designerSettings;
			}

			#region External API processing

			/// <summary>
			/// Copies the owning Designer's three visibility flags onto the root view.
			/// </summary>
			private void SetTabButtonsVisibility()
			{
				SetReportTabsVisible(_designer.ReportTabsVisible);
				SetEnablePreview(_designer.EnablePreview);
				SetEnableScripting(_designer.EnableScripting);
			}

			/// <summary>
			/// These view setters are no-ops while the root view is unavailable.
			/// </summary>
			public void SetEnablePreview(bool value)
			{
				if (RootDesignerView != null)
					RootDesignerView.PreviewTabVisible = value;
			}

			public void SetEnableScripting(bool value)
			{
				if (RootDesignerView != null)
					RootDesignerView.ScriptTabVisible = value;
			}

			public void SetReportTabsVisible(bool value)
			{
				if (RootDesignerView != null)
					RootDesignerView.ReportTabsVisible = value;
			}

			public void SetReportTabsPanelVisible(bool value)
			{
				if (RootDesignerView != null)
					RootDesignerView.ReportTabsPanelVisible = value;
			}

			/// <summary>
			/// Null before AttachHost and after DetachHost.
			/// </summary>
			public object Report
			{
				get { return _rootDesigner?.PageReport; }
			}

			/// <summary>
			/// The getter guards only _rootDesigner. The setter rejects null and requires an
			/// attached root designer. It also re-registers the locator as a host service when a
			/// host exists; removing any existing registration first avoids adding a second one for
			/// the same type.
			/// </summary>
			public ResourceLocator ResourceLocator
			{
				get { return _rootDesigner?.PageReport.ResourceLocator; }
				set
				{
					if (value == null)
						throw new ArgumentNullException();
					_rootDesigner.PageReport.ResourceLocator = value;
					if (_rootDesigner.DesignerHost == null)
						return;
					if (_rootDesigner.DesignerHost.GetService(typeof(ResourceLocator)) != null)
						((IServiceContainer)_rootDesigner.DesignerHost).RemoveService(typeof(ResourceLocator));
					((IServiceContainer)_rootDesigner.DesignerHost).AddService(typeof(ResourceLocator), value);
				}
			}

			/// <summary>
			/// Created in AttachHost and cleared in DetachHost.
			/// </summary>
			public UndoManager UndoManager { get; private set; }

			public void UpdateToolbox()
			{
				RootDesignerView.UpdateToolbox();
			}

			#endregion

            #region report events

            /// <summary>
            /// Order matters. The root designer and services are read first, and the command
            /// processor is created before the dispatcher that forwards to it. The undo manager and
            /// view events are wired before UpdateCommandsState runs. Package and master-content
            /// services are optional here.
            /// </summary>
            public void AttachHost(IDesignerHost host)
			{
				_rootDesigner = (ReportDefinitionDesigner) host.GetDesigner(host.RootComponent);
				_masterContentService = host.GetService(typeof(IMasterContentService)) as IMasterContentService;
				_packageService = host.GetService(typeof(IPackageService)) as IPackageService;
				_commandProcessor = new DdrReportImplCommandProcessor(this);
				// The lambda reads _commandProcessor each time it runs, so a later replacement of
				// that field is picked up.
				_commandDispatcher =
					new DdrReportImplCommandDispatcher(host.GetService(typeof(IMenuCommandService)) as IMenuCommandService,
						(CommandID menuCommand) => { _commandProcessor.ProcessMenuCommand(menuCommand); });
				IMenuCommandService menuCommandService = (IMenuCommandService)host.GetService(typeof(IMenuCommandService));
				if (this._menuCmdProperties == null)
				{
					this._menuCmdProperties = new MenuCommand(new EventHandler(this._designer.OnProperties), StandardCommands.Properties);
				}
				// Added only when absent, so attaching again to the same menu service does not
				// register the command twice.
				if (menuCommandService.FindCommand(this._menuCmdProperties.CommandID) == null)
				{
					menuCommandService.AddCommand(this._menuCmdProperties);
				}

				this.UndoManager = new UndoManager(new DdrUndoEngineImpl(host));
				this.UndoManager.Changed += OnUndoManagerChanged;

				RootDesignerView.LocateDataSource += _designer.OnLocateDataSource;
				RootDesignerView.LocateCredentials += _designer.OnLocateCredentials;
				RootDesignerView.RefreshReportEvent += _designer.OnRefreshReport;
				RootDesignerView.SelectedPageChanging += FplTabController_SelectedPageChanging;
				RootDesignerView.SelectedPageChanged += FplTabController_SelectedPageChanged;
				RootDesignerView.SelectedTabChanged += TabControl_SelectedTabChanged;
				UpdateCommandsState();

				// Scale notifications are optional; without this service the scale hook is simply
				// not installed.
				var coreNotSvc = host.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
				if (coreNotSvc != null)
				{
					coreNotSvc.ScaleChanged += OnScaleChanged;
				}
				this._designer.LayoutChanged += OnLayoutChanged;
			}

			/// <summary>
			/// Only report-load layout changes are forwarded as a report change; a null argument
			/// makes the ?. comparison false.
			/// </summary>
			private void OnLayoutChanged(object sender, LayoutChangedArgs e)
			{
				if (e?.Type == LayoutChangeType.ReportLoad)
				{
					this._designer.OnReportChanged(Report, EventArgs.Empty);
				}
			}

			/// <summary>
			/// Refreshes the package's command UI on every scale change when that service exists.
			/// </summary>
			private void OnScaleChanged(object sender, EventArgs e)
			{
				if (this._packageService != null)
				{
					this._packageService.UpdateCommandUI(true);
				}
			}

			/// <summary>
			/// Every undo-stack change is treated as a report change. Command status is then
			/// invalidated so undo and redo availability is re-evaluated.
			/// </summary>
			private void OnUndoManagerChanged(object sender, EventArgs e)
			{
				_designer.OnReportChanged(Report, EventArgs.Empty);
				var service = (Services.ICommandsStatusService)_designer.DesignerHost.GetService(typeof(Services.ICommandsStatusService));
				if (service != null)
				{
					service.InvalidateCommandsState();
				}
			}

			/// <summary>
			/// Mirrors AttachHost, removing the same handlers and clearing references. It assumes
			/// AttachHost has run, since the dispatcher and undo manager are used without null
			/// checks. The notification service is looked up through the owning designer's host,
			/// and the owner is told about the unload last.
			/// </summary>
			public void DetachHost()
			{
				var coreNotSvc = _designer.DesignerHost.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
				if (coreNotSvc != null)
				{
					coreNotSvc.ScaleChanged -= OnScaleChanged;
				}
				this._designer.LayoutChanged -= OnLayoutChanged;
				RootDesignerView.LocateDataSource -= _designer.OnLocateDataSource;
				RootDesignerView.LocateCredentials -= _designer.OnLocateCredentials;
				RootDesignerView.RefreshReportEvent -= _designer.OnRefreshReport;
				RootDesignerView.SelectedPageChanging -= FplTabController_SelectedPageChanging;
				RootDesignerView.SelectedPageChanged -= FplTabController_SelectedPageChanged;
				RootDesignerView.SelectedTabChanged -= TabControl_SelectedTabChanged;

				_commandTarget = null;
				_rootDesigner = null;
				_masterContentService = null;
				_commandDispatcher.Dispose();
				_commandDispatcher = null;
				_commandProcessor = null;
				this.UndoManager.Changed -= OnUndoManagerChanged;
				this.UndoManager.Dispose();
				this.UndoManager = null;
				this._designer.OnDesignerHostUnload();
			}

			#endregion

			#region API implementation

			/// <summary>
			/// Only Page and Rdl are accepted. Page becomes the Fpl report type and Rdl becomes
			/// Normal, loaded under the default title with an empty path.
			/// </summary>
			public void NewReport(DesignerReportType reportType)
			{
				if (reportType != DesignerReportType.Page && reportType != DesignerReportType.Rdl)
				{
					throw new ArgumentException("Specified report type not supported");
				}
				var reportType1 = DesignerReportType.Page == reportType ? DdrDesigner.ReportType.Fpl : DdrDesigner.ReportType.Normal;
				var loader = new HostingDesignerLoader(_designer._hostingServiceContainer, Resources.CommonResources.PageReportDefaultTitle, reportType1, string.Empty);
				Load(loader);
			}

			public void Load(string fileName)
			{
				// The display name is the file name without its directory; for example
				// "reports/Sales.rdlx" gives "Sales.rdlx".
				var loader = new HostingDesignerLoader(_designer._hostingServiceContainer, new FileInfo(fileName).Name, fileName);
				Load(loader);
			}

			public void Load(Stream stream)
			{
				// An empty docPath selects the loader constructor that takes no path.
				Load(stream, string.Empty);
			}

			public string ReportDisplayName { get; private set; }

			/// <summary>
			/// ReportDisplayName keeps the given name even when null, while the loader falls back
			/// to the default title.
			/// </summary>
			private void Load(Stream stream, string docPath, string reportName = null)
			{
				_docPath = docPath;
				ReportDisplayName = reportName;
				var name = string.IsNullOrEmpty(reportName) ? Resources.CommonResources.PageReportDefaultTitle : reportName;
				var loader = string.IsNullOrEmpty(docPath)
					? new HostingDesignerLoader(_designer._hostingServiceContainer, name, stream)
					: new HostingDesignerLoader(_designer._hostingServiceContainer, name, stream, docPath);
				Load(loader);
			}

			public void Load(XmlReader reader, string docPath)
			{
				Load(reader, docPath, null);
			}

			/// <summary>
			/// Copies the XML into a memory stream with whitespace preserved. Position is rewound
			/// to 0 so the loader reads from the start.
			/// </summary>
			public void Load(XmlReader reader, string docPath, string reportName)
			{
				var document = new XmlDocument { PreserveWhitespace = true };
				document.Load(reader);
				var stream = new MemoryStream();
				document.Save(stream);
				stream.Position = 0;
				Load(stream, docPath, reportName);
			}

			public void SaveReport(string fileName)
			{
				// Ends the root designer's edit mode before the loader writes the file.
				_rootDesigner.ExitEditModeImmediately();
				this.Loader.Save(fileName);
			}

			public void SaveReport(Stream stream)
			{
				// The null check runs before edit mode is exited, so a bad argument changes no
				// designer state.
				if (stream == null)
					throw new ArgumentNullException(nameof(stream));
				_rootDesigner.ExitEditModeImmediately();
				this.Loader.Save(stream);
			}

			/// <summary>
			/// Saves into memory, rewinds, then re-parses with whitespace preserved and writes the
			/// document to the given writer. The false argument turns off byte-order-mark encoding
			/// detection.
			/// </summary>
			public void SaveReport(XmlWriter writer)
			{
				if (writer == null)
					throw new ArgumentNullException(nameof(writer));
				var stream = new MemoryStream();
				SaveReport(stream);
				stream.Position = 0;
				var document = new XmlDocument { PreserveWhitespace = true };
				document.Load(new StreamReader(stream, false));
				document.Save(writer);
			}

			/// <summary>
			/// Loader may be absent, in which case only edit mode is exited; the root designer must
			/// still be attached.
			/// </summary>
			public void ExitEditModeImmediately()
			{
				if (Loader != null)
				{
					Loader.ForceFlushBeforeVsSave();
				}
				_rootDesigner.ExitEditModeImmediately();
			}

			#endregion
		}
	}
}
