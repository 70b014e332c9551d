/*
 * Hosts the report designers inside Visual Studio. It registers an editor factory for three report
 * file extensions, four tool windows, and a set of toolbar and menu commands. Initialize collects
 * shell services. It then registers commands and the editor factory, subscribes to debugger and
 * build events, and starts polling the active document on every WinForms idle tick. Each poll
 * builds an immutable ActiveDocumentDescription snapshot. When the snapshot changes, the package
 * rebuilds the command-processor wrapper, refreshes the toolbox and pushes the snapshot into every
 * pane. Command handlers send their work to whichever designer that snapshot holds. Debugger mode
 * changes enable or disable the panes and notify every designer host registered through
 * IPackageService.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EnvDTE;
using EnvDTE80;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.GroupEditor;
using GrapeCity.QuaveRen.Design.ReportExplorer;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.VisualStudio.Converter;
using GrapeCity.QuaveRen.VisualStudio.Editor;
using GrapeCity.QuaveRen.VisualStudio.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IDebuggerEvents = Microsoft.VisualStudio.Shell.Interop.IVsDebuggerEvents;
using SelectionContainer = Microsoft.VisualStudio.Shell.SelectionContainer;

using MenuCommand = System.ComponentModel.Design.MenuCommand;

namespace GrapeCity.QuaveRen.VisualStudio
{
	/// <summary>
	///     This is the class that implements the package exposed by this assembly.
	/// </summary>
	/// <remarks>
	///     <para>
	///         The minimum requirement for a class to be considered a valid package for Visual
	///         Studio is to implement the IVsPackage interface and register itself with the shell.
	///         This package uses the helper classes defined inside the Managed Package Framework
	///         (MPF) to do it: it derives from the Package class that provides the implementation
	///         of the IVsPackage interface and uses the registration attributes defined in the
	///         framework to register itself and its components with the shell.
	///     </para>
	/// </remarks>
	[ProvideEditorLogicalView(typeof(EditorFactory), VSConstants.LOGVIEWID.Designer_string)]
	[ProvideEditorLogicalView(typeof(EditorFactory), VSConstants.LOGVIEWID.Code_string)]
	[PackageRegistration(UseManagedResourcesOnly = true)]
	[InstalledProductRegistration(true, "QuaveRen", "", "14.2.20743.0", IconResourceID = 400)]
	[ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}")]
	[ProvideEditorFactory(typeof(EditorFactory), 108,
		TrustLevel = __VSEDITORTRUSTLEVEL.ETL_AlwaysTrusted)]
    [ProvideEditorExtension(typeof(EditorFactory), ".rdlx-master", EditorPriority)]
    [ProvideEditorExtension(typeof(EditorFactory), ".rdlx", EditorPriority)]
    [ProvideEditorExtension(typeof(EditorFactory), ".rpx", EditorPriority)]
	[ProvideToolWindow(typeof(LayerListWindowPane))]
	[ProvideToolWindow(typeof(ReportExplorerWindowPane))]
	[ProvideToolWindow(typeof(GroupEditorWindowPane))]
	[ProvideToolWindow(typeof(ReportsLibraryWindowPane))]
	[DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\12.0")]
	[Guid("ADFD35B1-F129-4B12-855A-90CDE00ED36B")]
    [ProvideMenuResource(1000, 1)]
    public partial class ArVsPackage14 : Package, IVsInstalledProduct, IDebuggerEvents, IVsUpdateSolutionEvents, IPackageService, ICodeDomPackageService
	{
		/// <summary>
		/// Priority value shared by the three ProvideEditorExtension attributes, so .rdlx-master,
		/// .rdlx and .rpx files all get the same ranking for this editor factory.
		/// </summary>
		internal const int EditorPriority = 274;

		/// <summary>
		/// Result of classifying the active document in the ActiveDocumentDescription constructor.
		/// Every pane's Update and GetFilteredComponents switch over these four values and throw
		/// ArgumentOutOfRangeException for anything else, so a new member must be handled in each
		/// switch.
		/// </summary>
		internal enum ActiveDocumentKind
		{
			NotOurs,
			SectionXml,
			SectionCode,
			PageXml
		}

		/// <summary>
		/// Runs once, before the type is first used, so resources and the resolve hook exist before
		/// the shell calls Initialize.
		/// </summary>
		static ArVsPackage14()
		{
			GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(typeof (Resources));
			// The AssemblyResolve handler answers only for this package's own assembly name. The
			// trailing comma in the prefix requires the simple name to end right there, so a
			// display name that continues the prefix text with a dot and a further segment does
			// not match.
			AppDomain.CurrentDomain.AssemblyResolve += (o, args) =>
			{
				if (!args.Name.StartsWith("GrapeCity.QuaveRen.VisualStudio,"))
				{
					// Returning null leaves every other assembly to other handlers or to normal
					// probing.
					return null;
				}
				return typeof(ArVsPackage14).Assembly;
			};
		}

		#region Fields

		/// <summary>
		/// Set when Initialize could not get DTE and returned early. Dispose then skips all
		/// cleanup, because nothing was subscribed or created.
		/// </summary>
		private bool _nothingToDispose;

		private ReportExplorerWindowPane _reportExplorerWindowPane;
		private LayerListWindowPane _layerListWindowPane;
		private GroupEditorWindowPane _groupEditorWindowPane;
		private ReportsLibraryWindowPane _reportsLibraryWindowPane;
		private EditorFactory _editorFactory;

		/// <summary>
		/// Mirrors whether the debugger is in design mode. It is false until OnModeChange first
		/// runs, and each Update* method copies it onto its pane, so panes created later still get
		/// the right Enabled state.
		/// </summary>
		private bool _toolWindowEnableDefault;

		private DTE _dte;
		private OleMenuCommandService _mcs;
        private Microsoft.VisualStudio.Shell.Interop.IVsDebugger _debugger;
		private Microsoft.VisualStudio.Shell.Interop.IVsSolutionBuildManager _solutionBuildManager;
		private Microsoft.VisualStudio.Shell.Interop.IVsUIShell _vsUiShell;
		private IUIService _uiService;
		private IComponentModel _componentModel;

		/// <summary>
		/// Current snapshot of the active document. It starts as Empty so that the Equals call in
		/// UpdateActiveDocumentDescription always has a non-null receiver, and Dispose resets it to
		/// Empty.
		/// </summary>
		private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

		/// <summary>
		/// Last value each combo executed or showed. A combo compares the incoming value with this
		/// field to avoid running the same formatting action twice in a row.
		/// </summary>
		private string _selectedFontName;
		private string _selectedStyle;
		private string _selectedFontSize;
		private string _selectedZoomLevel;

		/// <summary>
		/// Fallback command target, used when the active designer exposes no IARDesignerService. It
		/// stays null until the first snapshot change and is rebuilt on every later change.
		/// </summary>
		private CommandProcessorWrapper _commandProcessor;

		/// <summary>
		/// Cookies returned by the Advise calls. UnsubscribeFromVisualStudioEvents hands them back
		/// to Unadvise.
		/// </summary>
		private uint _debuggerEventsCookie;
		private uint _solutionEventsCookie;
		#endregion Fields

		#region Overriden Package Implementation

		/// <summary>
		///     Default constructor of the package.
		///     Inside this method you can place any initialization code that does not require
		///     any Visual Studio service because at this point the package object is created but
		///     not sited yet inside Visual Studio environment. The place to do all the other
		///     initialization is the Initialize method.
		/// </summary>
		public ArVsPackage14()
		{

		}

		/// <summary>
		/// Toolbox tabs removed before InitToolbox repopulates the toolbox for a newly active
		/// report designer.
		/// </summary>
		internal static readonly string[] ToolboxCategories =
		{
			Resources.QuaveRenTabName,
			Resources.DataDynamicsReportsTabName,
			Resources.RdlReportsTabName
		};

		/// <summary>
		///     Initialization of the package; this method is called right after the package is sited, so this is the place
		///     where you can put all the initialization code that relies on services provided by Visual Studio.
		/// </summary>
		protected override void Initialize()
		{
			// The MPF base setup must run first so that GetService can resolve shell services for
			// this package.
			base.Initialize();

			_dte = GetService(typeof (DTE)) as DTE;
			// Without DTE the package does no further setup: no commands, no editor factory, no
			// event subscriptions and no idle polling.
			if (_dte == null)
			{
				_nothingToDispose = true;
				return;
			}

			// Each service is fetched with an as-cast and may be null. Most later users check for
			// null before calling.
			_mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
			_debugger = GetService(typeof (Microsoft.VisualStudio.Shell.Interop.IVsDebugger)) as Microsoft.VisualStudio.Shell.Interop.IVsDebugger;
			_solutionBuildManager = GetService(typeof(Microsoft.VisualStudio.Shell.Interop.IVsSolutionBuildManager)) as Microsoft.VisualStudio.Shell.Interop.IVsSolutionBuildManager;
			_vsUiShell = GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsUIShell)) as Microsoft.VisualStudio.Shell.Interop.IVsUIShell;
			_uiService = GetService(typeof (IUIService)) as IUIService;
			_componentModel = GetService(typeof (SComponentModel)) as IComponentModel;

			// Called directly, so it runs on the same thread as Initialize.
			BackgroundThreadInitialization();
		}

		private void BackgroundThreadInitialization()
		{
			// Without the menu command service nothing further is set up. That covers the
			// IPackageService registration, commands, editor factory, event sinks and idle
			// polling. The service registration just above is promoted to the parent container,
			// which lets designer hosts resolve IPackageService.
			if (_mcs == null)
			{
				return;
			}

			((IServiceContainer)this).AddService(typeof(IPackageService), this, true);

			// Commands are registered while _activeDocumentDesc is still Empty. Until the first
			// idle poll, their status queries find no designer and report disabled.
			AddCommands(_mcs);

			// The factory receives this package as its owner. Dispose disposes it.
			_editorFactory = new EditorFactory(this);
			RegisterEditorFactory(_editorFactory);

			SubscribeToVisualStudioEvents();

			// Idle polling starts last, once commands and event sinks exist for it to drive.
			StartMonitoringActiveDocumentChange();
		}

		private void StartMonitoringActiveDocumentChange()
		{
			// Application.Idle fires whenever the WinForms message loop runs dry, so the active
			// document is re-checked very often. The equality short-circuit keeps that cheap.
			// Every exception is swallowed, so a failing poll never reaches the message loop. The
			// handler is never removed.
			Application.Idle += (b, j) =>
			{
				try
				{
					UpdateActiveDocumentDescription(_dte);
				}
				catch (Exception)
				{
				}
			};
		}

		/// <summary>
		/// Builds a fresh snapshot for the DTE's active document. Only when the snapshot differs
		/// from the stored one does it rebuild the command processor, reset the toolbox and push
		/// the snapshot into all four panes. ConvertReport also calls it directly after a
		/// conversion.
		/// </summary>
		private void UpdateActiveDocumentDescription(DTE dte)
		{
			if (dte == null)
			{
				return;
			}

			EnvDTE.Document activeDocument;
			// An ArgumentException from reading ActiveDocument is treated the same as having no
			// active document, which yields a NotOurs snapshot.
			try
			{
				activeDocument = dte.ActiveDocument;
			}
			catch (ArgumentException)
			{
				activeDocument = null;
			}

			// A null document produces a snapshot with every field null and Kind NotOurs, equal to
			// Empty.
			var activeDocumentDescription = new ActiveDocumentDescription(this, activeDocument);

		    // Equals compares every field by reference. A snapshot rebuilt for the same open
		    // designer therefore equals the stored one, and idle ticks with the same report in
		    // front return here without doing anything.
		    if (_activeDocumentDesc.Equals(activeDocumentDescription))
		        return;

			_activeDocumentDesc = activeDocumentDescription;
            // The null-conditional chain hands the wrapper null when there is no component
            // designer. A wrapper is still created, so from the first change onward
            // _commandProcessor is non-null.
            _commandProcessor = new CommandProcessorWrapper(_activeDocumentDesc?.ComponentDesigner?.GetProperty("CommandProcessor"));

			// The toolbox is reset only for designers that expose IARDesignerService, and only
			// when the toolbox service is the Visual Studio-specific ToolBoxServiceVS. The three
			// tabs are removed first so that InitToolbox can add them back for this document.
			if (_activeDocumentDesc.ARDesignerService != null)
			{
				var toolboxService = _activeDocumentDesc.GetService<IToolboxService>() as ToolBoxServiceVS;
				if (toolboxService != null)
				{
					foreach (var category in ToolboxCategories)
					{
						toolboxService.RemoveCategory(category);
					}
					_activeDocumentDesc.ARDesignerService.InitToolbox();
				}
			}

			// Every pane is refreshed, including with a NotOurs snapshot, so each pane clears its
			// content when a non-report document becomes active.
			UpdateReportExplorer(_activeDocumentDesc);
			UpdateLayerList(_activeDocumentDesc);
			UpdateGroupEditor(_activeDocumentDesc);
			UpdateReportsLibrary(_activeDocumentDesc);
		}

		/// <summary>
		/// Finds or creates the pane, applies the current debug-mode enablement, then passes the
		/// snapshot. If CreateToolWindow returns null (no UI shell, no owner window, or an
		/// exception), nothing happens now and the next snapshot change tries again.
		/// </summary>
		private void UpdateReportExplorer(ActiveDocumentDescription activeDocumentDescription)
		{
		    if (_reportExplorerWindowPane == null)
		    {
                // ToolWindowPane is loaded on demand => if it's visible then it should be restored
		        _reportExplorerWindowPane = CreateToolWindow<ReportExplorerWindowPane>();
            }

			if (_reportExplorerWindowPane == null)
				return;
		    _reportExplorerWindowPane.Enabled = _toolWindowEnableDefault;
		    if (activeDocumentDescription == null)
		        return;
			_reportExplorerWindowPane.Update(activeDocumentDescription);
        }

		/// <summary>
		/// Same find-or-create, enable and update sequence as UpdateReportExplorer, applied to the
		/// layer list pane.
		/// </summary>
		private void UpdateLayerList(ActiveDocumentDescription activeDocumentDescription)
		{
		    if (_layerListWindowPane == null)
		    {
                // ToolWindowPane is loaded on demand => if it's visible then it should be restored
                _layerListWindowPane = CreateToolWindow<LayerListWindowPane>();
		    }
            
            if (_layerListWindowPane == null)
		        return;
		    _layerListWindowPane.Enabled = _toolWindowEnableDefault;
		    if (activeDocumentDescription == null)
		        return;
		    _layerListWindowPane.Update(activeDocumentDescription);
		}

		/// <summary>
		/// Same find-or-create, enable and update sequence, applied to the group editor pane.
		/// </summary>
		private void UpdateGroupEditor(ActiveDocumentDescription activeDocumentDescription)
		{
		    if (_groupEditorWindowPane == null)
		    {
		        // ToolWindowPane is loaded on demand => if it's visible then it should be restored
		        _groupEditorWindowPane = CreateToolWindow<GroupEditorWindowPane>();
            }
            
            if (_groupEditorWindowPane == null)
                return;
		    _groupEditorWindowPane.Enabled = _toolWindowEnableDefault;

            if (activeDocumentDescription == null)
		        return;
		    _groupEditorWindowPane.Update(activeDocumentDescription);
		}

		/// <summary>
		/// Same find-or-create, enable and update sequence, applied to the reports library pane.
		/// </summary>
		private void UpdateReportsLibrary(ActiveDocumentDescription activeDocumentDescription)
		{
			if (_reportsLibraryWindowPane == null)
			{
				// ToolWindowPane is loaded on demand => if it's visible then it should be restored
				_reportsLibraryWindowPane = CreateToolWindow<ReportsLibraryWindowPane>();
			}

			if (_reportsLibraryWindowPane == null)
				return;
			_reportsLibraryWindowPane.Enabled = _toolWindowEnableDefault;

			if (activeDocumentDescription == null)
				return;

            _reportsLibraryWindowPane.Update(activeDocumentDescription);
		}

		#region Event Subscriptions

		/// <summary>
		/// Registers this package as a debugger event sink and then queries the current mode at
		/// once. Panes and hosts get an initial state without waiting for the first real mode
		/// change.
		/// </summary>
		private void SubscribeToVisualStudioEvents()
		{
            if (_debugger != null)
			{
				_debugger.AdviseDebuggerEvents(this, out _debuggerEventsCookie);
				// Single-element out buffer for GetMode. If GetMode fails, the element keeps its
				// default value. OnModeChange maps any value outside its three cases to Design.
				var gotMode = new Microsoft.VisualStudio.Shell.Interop.DBGMODE[1];
				try
				{
					ErrorHandler.ThrowOnFailure(_debugger.GetMode(gotMode));
				}
				catch (Exception)
				{
					// it's pretty strange, we got the designer opened and queried current mode with out any problem,
					// but when we do it on package Initialize, it fails, there is no problem, we always can supose
					// that the mode is design mode on Initialize, and as soon we have any problem with GetMode
					// it's unfortunately, we should ignore any problems
				}
                ((IDebuggerEvents)this).OnModeChange(gotMode[0]);
            }

			if (_solutionBuildManager != null)
			{
				// The build-event sink exists so that UpdateSolution_Begin can notify designer
				// hosts before a build.
				_solutionBuildManager.AdviseUpdateSolutionEvents(this, out _solutionEventsCookie);
			}
		}

		/// <summary>
		/// Called only from Dispose. It hands back the cookies from SubscribeToVisualStudioEvents
		/// for each service that was present.
		/// </summary>
		private void UnsubscribeFromVisualStudioEvents()
		{
			if (_debugger != null)
				_debugger.UnadviseDebuggerEvents(_debuggerEventsCookie);
			if (_solutionBuildManager != null)
			{
				_solutionBuildManager.UnadviseUpdateSolutionEvents(_solutionEventsCookie);
			}
		}

		#endregion Event Subscriptions

		/// <summary>
		/// Skips all package-specific cleanup when Initialize returned early. Otherwise it removes
		/// the shared tool strip from theming, disposes and clears each pane and the editor
		/// factory, unadvises both event sinks and resets the snapshot. base.Dispose runs in every
		/// case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !_nothingToDispose)
			{
                if (ThemeManager.Instance != null) ThemeManager.Instance.RemoveControl(ColorableToolStrip.Instance);
				if (_reportExplorerWindowPane != null)
				{
					_reportExplorerWindowPane.Dispose();
					_reportExplorerWindowPane = null;
				}

				if (_layerListWindowPane != null)
				{
					_layerListWindowPane.Dispose();
					_layerListWindowPane = null;
				}

				if (_groupEditorWindowPane != null)
				{
					_groupEditorWindowPane.Dispose();
					_groupEditorWindowPane = null;
				}

				if (_reportsLibraryWindowPane != null)
				{
					_reportsLibraryWindowPane.Dispose();
					_reportsLibraryWindowPane = null;
				}

				if (_editorFactory != null)
				{
					_editorFactory.Dispose();
					_editorFactory = null;
				}

				UnsubscribeFromVisualStudioEvents();
				_activeDocumentDesc = ActiveDocumentDescription.Empty;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns a pane the shell already holds, for example one restored from the saved window
		/// layout. Otherwise it creates the pane only when the UI shell reports a dialog owner
		/// window. Any exception, or a missing shell or owner, yields null, and callers then retry
		/// on the next snapshot change.
		/// </summary>
		private T CreateToolWindow<T>() where T : ToolWindowPane
		{
			try
			{
				if (_vsUiShell == null)
				{
					return null;
				}

				// With create set to false, FindToolWindow only looks up an existing instance and
				// does not create one.
				var existingWindow = (T)FindToolWindow(typeof(T), 0, false);
				if (existingWindow != null)
				{
					return existingWindow;
				}

				IntPtr hWnd;
				// A zero owner handle means there is no main window to parent the pane to yet, so
				// creation is deferred.
				_vsUiShell.GetDialogOwnerHwnd(out hWnd);
				if (hWnd == IntPtr.Zero)
				{
					return null;
				}

			    T ret = null;
			    // Calls the base Package overload taking a Type and an instance id. The generic
			    // wrapper only casts its result.
			    ret = (T)CreateToolWindow(typeof(T), 0);
                return ret;
			}
			catch (Exception)
			{
			}
            return null;
        }
		#endregion Overriden Package Implementation

		#region Splash Screen

		/// <summary>
		/// The IVsInstalledProduct members supply resource ids and strings for the splash screen
		/// and About box. Resource id 400 matches IconResourceID in the
		/// InstalledProductRegistration attribute, and ProductID returns the same version text as
		/// that attribute.
		/// </summary>
		public int IdBmpSplash(out uint pIdBmp)
		{
			pIdBmp = 402;
			return VSConstants.S_OK;
		}

		public int ProductDetails(out string pbstrProductDetails)
		{
			pbstrProductDetails = Resources.ProductDetails;
			return VSConstants.S_OK;
		}

		public int IdIcoLogoForAboutbox(out uint pIdIco)
		{
			pIdIco = 400;
			return VSConstants.S_OK;
		}

		public int ProductID(out string pbstrPID)
		{
			pbstrPID = "14.2.20743.0";
			return VSConstants.S_OK;
		}

		public int OfficialName(out string pbstrName)
		{
			pbstrName = Resources.OfficialName;
			return VSConstants.S_OK;
		}
		#endregion Splash Screen

        #region IVsDebuggerEvents Implementation

		/// <summary>
		/// Maps the shell's debugger mode to DebugMode, defaulting to Design for any unlisted
		/// value. It notifies every registered host's IVsPackageIntegration, then stores the enable
		/// default and applies it to panes that already exist. For example, entering Run sets
		/// Enabled to false on all four panes, and a pane created later picks up the same value in
		/// its Update* method.
		/// </summary>
		int IDebuggerEvents.OnModeChange(Microsoft.VisualStudio.Shell.Interop.DBGMODE dbgmodeNew)
		{
			var mode = DebugMode.Design;
			switch (dbgmodeNew)
			{
				case Microsoft.VisualStudio.Shell.Interop.DBGMODE.DBGMODE_Design:
					mode = DebugMode.Design;
					break;
				case Microsoft.VisualStudio.Shell.Interop.DBGMODE.DBGMODE_Run:
					mode = DebugMode.Run;
					break;
				case Microsoft.VisualStudio.Shell.Interop.DBGMODE.DBGMODE_Break:
					mode = DebugMode.Break;
					break;
			}

			// The keys are the designer hosts added through IPackageService.AddHost. A host
			// without IVsPackageIntegration is skipped.
			foreach (IDesignerHost host in _designerHosts.Keys)
			{
				var integration = host.GetService(typeof(IVsPackageIntegration)) as IVsPackageIntegration;
				if (integration != null)
				{
					integration.OnDebugModeChanged(mode);
				}
			}

		    _toolWindowEnableDefault = mode == DebugMode.Design;

			if (_reportExplorerWindowPane != null)
				_reportExplorerWindowPane.Enabled = mode == DebugMode.Design;
			if (_layerListWindowPane != null)
				_layerListWindowPane.Enabled = mode == DebugMode.Design;
			if (_groupEditorWindowPane != null)
				_groupEditorWindowPane.Enabled = mode == DebugMode.Design;
			if (_reportsLibraryWindowPane != null)
				_reportsLibraryWindowPane.Enabled = mode == DebugMode.Design;

            return VSConstants.S_OK;
        }
		#endregion IVsDebuggerEvents Implementation

		#region IVsUpdateSolutionEvents Implementation

		int IVsUpdateSolutionEvents.OnActiveProjectCfgChange(Microsoft.VisualStudio.Shell.Interop.IVsHierarchy pIVsHierarchy)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// The only build event that does any work. Each registered host gets OnSolutionBuilding
		/// before the build starts, and pfCancelUpdate is left as is, so the build is never
		/// cancelled here.
		/// </summary>
		int IVsUpdateSolutionEvents.UpdateSolution_Begin(ref int pfCancelUpdate)
		{
			foreach (IDesignerHost host in _designerHosts.Keys)
			{
				var integration = host.GetService(typeof (IVsPackageIntegration)) as IVsPackageIntegration;
				if (integration != null)
				{
					integration.OnSolutionBuilding();
				}
			}
			return VSConstants.S_OK;
		}

		/// <summary>
		/// The remaining build callbacks only acknowledge with S_OK.
		/// </summary>
		int IVsUpdateSolutionEvents.UpdateSolution_Cancel()
		{
			return VSConstants.S_OK;
		}

		int IVsUpdateSolutionEvents.UpdateSolution_Done(int fSucceeded, int fModified, int fCancelCommand)
		{
			return VSConstants.S_OK;
		}

		int IVsUpdateSolutionEvents.UpdateSolution_StartUpdate(ref int pfCancelUpdate)
		{
			return VSConstants.S_OK;
		}
		#endregion

        #region Toolbar commands

		/// <summary>
		/// Every command uses the package's command-set GUID. Ids 1335–1338 always show a pane,
		/// 120, 121, 128 and 129 toggle one, and 2052 runs the report converter. Each toolbar combo
		/// uses two ids: one carries the current value in both directions, and the companion "fill"
		/// id supplies the drop-down item list, as Visual Studio dynamic combos require.
		/// </summary>
		private void AddCommands(OleMenuCommandService mcs)
		{
			#region ToolWindowCommands

			var explorerCmdId = new CommandID(GuidList.guidARVsPackageCmdSet, 1335);
			var explorerMenuItem = new OleMenuCommand(OnShowReportExplorerToolWindow, explorerCmdId);
			mcs.AddCommand(explorerMenuItem);

			var layerListCmdId = new CommandID(GuidList.guidARVsPackageCmdSet, 1336);
			var layerListMenuItem = new OleMenuCommand(OnShowLayerListToolWindow, layerListCmdId);
			mcs.AddCommand(layerListMenuItem);

			var groupEditorCmdId = new CommandID(GuidList.guidARVsPackageCmdSet, 1337);
			var groupEditorMenuItem = new OleMenuCommand(OnShowGroupEditorToolWindow, groupEditorCmdId);
			mcs.AddCommand(groupEditorMenuItem);

			var reportsLibraryCmdId = new CommandID(GuidList.guidARVsPackageCmdSet, 1338);
			var reportsLibraryMenuItem = new OleMenuCommand(OnShowReportsLibraryToolWindow, reportsLibraryCmdId);
			mcs.AddCommand(reportsLibraryMenuItem);

			var toggleExplorerCmdId = new CommandID(GuidList.guidARVsPackageCmdSet, 120);
			var toggleExplorerMenuItem = new OleMenuCommand(OnToogleExplorerToolWindow, toggleExplorerCmdId);
			mcs.AddCommand(toggleExplorerMenuItem);

			var toggleLayerListCmdId = new CommandID(GuidList.guidARVsPackageCmdSet, 121);
			var toggleLayerListMenuItem = new OleMenuCommand(OnToogleLayerListToolWindow, toggleLayerListCmdId);
			mcs.AddCommand(toggleLayerListMenuItem);

			var toogleGroupEditorCmdId = new CommandID(GuidList.guidARVsPackageCmdSet, 128);
			var toogleGroupEditorMenuItem = new OleMenuCommand(OnToggleGroupEditorToolWindow, toogleGroupEditorCmdId);
			mcs.AddCommand(toogleGroupEditorMenuItem);

			var toggleReportsLibraryCmdId = new CommandID(GuidList.guidARVsPackageCmdSet, 129);
			var toggleReportsLibraryMenuItem = new OleMenuCommand(OnToggleReportsLibraryToolWindow, toggleReportsLibraryCmdId);
			mcs.AddCommand(toggleReportsLibraryMenuItem);

			#endregion ToolWindowCommands

			var convertCmdId = new CommandID(GuidList.guidARVsPackageCmdSet, 2052);
			var convertMenuItem = new OleMenuCommand(OnConvertReport, convertCmdId);
			mcs.AddCommand(convertMenuItem);

			#region SpecifiedCommands
			var specifiedCmdId1 = new CommandID(GuidList.guidARVsPackageCmdSet, 116);
			var specifiedMenuItem1 = new OleMenuCommand(OnFontCombo, specifiedCmdId1);
			specifiedMenuItem1.BeforeQueryStatus += OnFontComboQueryStatus;
			// The value commands start disabled. Their BeforeQueryStatus handlers enable them only
			// when the active designer reports the matching action as available.
			specifiedMenuItem1.Enabled = false;
			mcs.AddCommand(specifiedMenuItem1);

			var specifiedCmdId2 = new CommandID(GuidList.guidARVsPackageCmdSet, 117);
			var specifiedMenuItem2 = new OleMenuCommand(OnFontComboFill, specifiedCmdId2);
			mcs.AddCommand(specifiedMenuItem2);

			var specifiedCmdId3 = new CommandID(GuidList.guidARVsPackageCmdSet, 118);
			var specifiedMenuItem3 = new OleMenuCommand(OnSizeCombo, specifiedCmdId3);
			specifiedMenuItem3.BeforeQueryStatus += OnSizeComboQueryStatus;
			specifiedMenuItem3.Enabled = false;
			mcs.AddCommand(specifiedMenuItem3);

			var specifiedCmdId4 = new CommandID(GuidList.guidARVsPackageCmdSet, 119);
			var specifiedMenuItem4 = new OleMenuCommand(OnSizeComboFill, specifiedCmdId4);
			mcs.AddCommand(specifiedMenuItem4);

			var specifiedCmdId5 = new CommandID(GuidList.guidARVsPackageCmdSet, 114);
			var specifiedMenuItem5 = new OleMenuCommand(OnStyleCombo, specifiedCmdId5);
			specifiedMenuItem5.BeforeQueryStatus += OnStyleComboQueryStatus;
			specifiedMenuItem5.Enabled = false;
			mcs.AddCommand(specifiedMenuItem5);

			var specifiedCmdId6 = new CommandID(GuidList.guidARVsPackageCmdSet, 115);
			var specifiedMenuItem6 = new OleMenuCommand(OnStyleComboFill, specifiedCmdId6);
			mcs.AddCommand(specifiedMenuItem6);

			var specifiedCmdId7 = new CommandID(GuidList.guidARVsPackageCmdSet, 57);
			var specifiedMenuItem7 = new OleMenuCommand(OnZoomCombo, specifiedCmdId7);
			specifiedMenuItem7.BeforeQueryStatus += OnZoomComboBeforeQueryStatus;
			specifiedMenuItem7.Enabled = false;
			mcs.AddCommand(specifiedMenuItem7);

			var specifiedCmdId8 = new CommandID(GuidList.guidARVsPackageCmdSet, 58);
			var specifiedMenuItem8 = new OleMenuCommand(OnZoomComboFill, specifiedCmdId8);
			mcs.AddCommand(specifiedMenuItem8);

			#endregion

			AddSimpleCommands(mcs);
		}

		/// <summary>
		/// Maps toolbar command ids to designer actions. The checked-state variant is used for
		/// toggle-style formatting such as bold, alignment and bullets, so the button also shows
		/// whether the format is on.
		/// </summary>
		private void AddSimpleCommands(OleMenuCommandService mcs)
		{
			AddCommandWithoutCheckedState(mcs, 44, DesignerAction.ReorderGroups);

			AddCommandWithoutCheckedState(mcs, 1792, DesignerAction.ZoomOut);
			AddCommandWithoutCheckedState(mcs, 1793, DesignerAction.ZoomIn);

			AddCommandWithCheckedState(mcs, 52, DesignerAction.FormatFontBold);
			AddCommandWithCheckedState(mcs, 25, DesignerAction.FormatFontItalic);
			AddCommandWithCheckedState(mcs, 26, DesignerAction.FormatFontUnderline);

			AddCommandWithoutCheckedState(mcs, 1809, DesignerAction.ForeColorDlg);
			AddCommandWithoutCheckedState(mcs, 1810, DesignerAction.BackColorDlg);

			AddCommandWithCheckedState(mcs, 27, DesignerAction.FormatTextAlignLeft);
			AddCommandWithCheckedState(mcs, 28, DesignerAction.FormatTextAlignCenter);
			AddCommandWithCheckedState(mcs, 29, DesignerAction.FormatTextAlignRight);
			AddCommandWithCheckedState(mcs, 30, DesignerAction.FormatTextAlignJustify);

			AddCommandWithCheckedState(mcs, 31, DesignerAction.FormatRTFBullets);
			AddCommandWithoutCheckedState(mcs, 113, DesignerAction.FormatRTFIndent);
			AddCommandWithoutCheckedState(mcs, 32, DesignerAction.FormatRTFOutdent);

			AddVsCommand(mcs, 5, DesignerAction.FormatAlignToGrid);
			AddVsCommand(mcs, 3, DesignerAction.FormatAlignLeft);
            AddVsCommand(mcs, 4, DesignerAction.FormatAlignRight);
            AddVsCommand(mcs, 6, DesignerAction.FormatAlignTop);
			AddVsCommand(mcs, 2, DesignerAction.FormatAlignMiddle);
            AddVsCommand(mcs, 1, DesignerAction.FormatAlignBottom);

			AddVsCommand(mcs, 37, DesignerAction.FormatSizeSameWidth);
            AddVsCommand(mcs, 36, DesignerAction.FormatSizeSameHeight);
			AddVsCommand(mcs, 35, DesignerAction.FormatSizeBoth);
			AddVsCommand(mcs, 39, DesignerAction.FormatSizeToGrid);

			AddVsCommand(mcs, 24, DesignerAction.FormatSpaceEquallyHorizontal);
			AddVsCommand(mcs, 23, DesignerAction.FormatSpaceIncreaseHorizontal);
			AddVsCommand(mcs, 22, DesignerAction.FormatSpaceDecreaseHorizontal);
			AddVsCommand(mcs, 21, DesignerAction.FormatSpaceRemoveHorizontal);
			
            AddVsCommand(mcs, 49, DesignerAction.FormatSpaceEquallyVertical);
			AddVsCommand(mcs, 48, DesignerAction.FormatSpaceIncreaseVertical);
			AddVsCommand(mcs, 47, DesignerAction.FormatSpaceDecreaseVertical);
			AddVsCommand(mcs, 46, DesignerAction.FormatSpaceRemoveVertical);

            AddVsCommand(mcs, 11, DesignerAction.FormatBringToFront);
			AddVsCommand(mcs, 33, DesignerAction.FormatSendToBack);
		}

		private void AddVsCommand(OleMenuCommandService mcs, uint commandID, DesignerAction action)
		{
		}

	    /// <summary>
	    /// Builds a command whose execution routes the action to the active designer with a null
	    /// argument. Its status is recomputed on every query, and an exception during the query
	    /// turns into Enabled false instead of reaching the shell.
	    /// </summary>
	    private void AddCommandWithoutCheckedState(OleMenuCommandService mcs, uint commandID, DesignerAction action)
	    {
	        var cmdid = new CommandID(GuidList.guidARVsPackageCmdSet, (int) commandID);
	        var item = new OleMenuCommand((sender, e) => ExecuteAction(action, null), cmdid);
	        item.BeforeQueryStatus +=
	            ((sender, e) =>
	             {
	                 try
	                 {
	                     ((MenuCommand)sender).Enabled = QueryActionEnabled(action);
	                 }
	                 catch (Exception)
	                 {
	                     ((MenuCommand)sender).Enabled = false;
	                 }
	             });
	        item.Enabled = false;
	        mcs.AddCommand(item);
        }

	    /// <summary>
	    /// Same as AddCommandWithoutCheckedState, but each query also sets Checked. On any
	    /// exception, both Enabled and Checked are set to false.
	    /// </summary>
	    private void AddCommandWithCheckedState(OleMenuCommandService mcs, uint commandID, DesignerAction action)
	    {
	        var cmdid = new CommandID(GuidList.guidARVsPackageCmdSet, (int)commandID);
	        var item = new OleMenuCommand((sender, e) => ExecuteAction(action, null), cmdid);
	        item.BeforeQueryStatus +=
	            ((sender, e) =>
	             {
                     try
                     {
                         ((MenuCommand)sender).Enabled = QueryActionEnabled(action);
                         ((MenuCommand)sender).Checked = QueryActionChecked(action);
                     }
                     catch (Exception)
                     {
                         ((MenuCommand)sender).Enabled = false;
                         ((MenuCommand)sender).Checked = false;
                     }
                 });
	        item.Enabled = false;
	        mcs.AddCommand(item);
	    }

	    /// <summary>
	    /// The pane is refreshed with the current snapshot before it is shown. The pane
	    /// ShowToolWindow returns, which may be newly created, is stored back into the field.
	    /// </summary>
	    private void OnShowReportExplorerToolWindow(object sender, EventArgs e)
	    {
	        UpdateReportExplorer(_activeDocumentDesc);
	        _reportExplorerWindowPane = ShowToolWindow(_reportExplorerWindowPane);
        }

	    private void OnShowLayerListToolWindow(object sender, EventArgs e)
	    {
	        UpdateLayerList(_activeDocumentDesc);
	        _layerListWindowPane = ShowToolWindow(_layerListWindowPane);
        }

	    private void OnShowGroupEditorToolWindow(object sender, EventArgs e)
	    {
	        UpdateGroupEditor(_activeDocumentDesc);
	        _groupEditorWindowPane = ShowToolWindow(_groupEditorWindowPane);
		}

		private void OnShowReportsLibraryToolWindow(object sender, EventArgs e)
		{
			UpdateReportsLibrary(_activeDocumentDesc);
			_reportsLibraryWindowPane = ShowToolWindow(_reportsLibraryWindowPane);
        }

		/// <summary>
		/// The toggle handlers refresh the pane the same way, then hide it if it is visible or show
		/// it otherwise.
		/// </summary>
		private void OnToogleExplorerToolWindow(object sender, EventArgs e)
		{
			UpdateReportExplorer(_activeDocumentDesc);
			_reportExplorerWindowPane = ToggleToolWindow(_reportExplorerWindowPane);
		}

		private void OnToogleLayerListToolWindow(object sender, EventArgs e)
		{
			UpdateLayerList(_activeDocumentDesc);
			_layerListWindowPane = ToggleToolWindow(_layerListWindowPane);
        }

		private void OnToggleGroupEditorToolWindow(object sender, EventArgs e)
		{
			UpdateGroupEditor(_activeDocumentDesc);
			_groupEditorWindowPane = ToggleToolWindow(_groupEditorWindowPane);
		}

		private void OnToggleReportsLibraryToolWindow(object sender, EventArgs e)
		{
			UpdateReportsLibrary(_activeDocumentDesc);
			_reportsLibraryWindowPane = ToggleToolWindow(_reportsLibraryWindowPane);
		}

		/// <summary>
		/// A null pane is created through FindToolWindow with create set to true, and an exception
		/// is thrown if even that fails. ThrowOnFailure turns a failing HRESULT from Show into an
		/// exception that propagates out of the command handler.
		/// </summary>
		private T ShowToolWindow<T>(T toolWindow) where T : ToolWindowPane
		{
			if (toolWindow == null)
			{
				toolWindow = (T)FindToolWindow(typeof (T), 0, true);
				if (toolWindow == null)
				{
					throw new Exception("Failed to create tool window ");
				}
			}

			ErrorHandler.ThrowOnFailure(((IVsWindowFrame)toolWindow.Frame).Show());

			return toolWindow;
		}

		/// <summary>
		/// IsVisible returns S_OK, which is 0, when the frame is visible. A visible pane is hidden
		/// and returned unchanged. A null or hidden pane goes through ShowToolWindow, which creates
		/// it if needed.
		/// </summary>
		private T ToggleToolWindow<T>(T toolWindow) where T : ToolWindowPane
		{
			// check to see if we have a pane and if it is visible
			// show the frame if it is not
			// hide the frame if it is
			if (toolWindow != null && ((IVsWindowFrame)toolWindow.Frame).IsVisible() == 0)
			{
				((IVsWindowFrame)toolWindow.Frame).Hide();
				return toolWindow;
			}

			return ShowToolWindow(toolWindow);
		}

		/// <summary>
		/// Conversion needs both DTE and the UI service. The component model is passed through even
		/// when it is null.
		/// </summary>
		private void OnConvertReport(object sender, EventArgs eventArgs)
		{
			if (_dte == null || _uiService == null)
			{
				return;
			}
			ConvertReport(_dte, _uiService, _componentModel);
		}

		/// <summary>
		/// The converter is disposed right after it runs. The snapshot is then recomputed at once
		/// rather than on the next idle tick, so the panes and commands reflect the document state
		/// after the conversion.
		/// </summary>
		internal void ConvertReport(DTE dte, IUIService uiService, IComponentModel componentModel)
		{
			using (var converter = new ARReportConverter(dte, uiService, componentModel, ProcessingMode.MinAr6Update))
			{
				converter.RunConverter();
			}
			UpdateActiveDocumentDescription(dte);
		}

		/// <summary>
		/// Follows the Visual Studio combo protocol. A non-null InValue carries the user's choice,
		/// and a non-zero OutValue asks for the text to display. A chosen name equal to
		/// _selectedFontName does not run the action again. The displayed value is always re-read
		/// from the designer and written into the caller's VARIANT.
		/// </summary>
		private void OnFontCombo(object sender, EventArgs e)
		{
			var args = e as OleMenuCmdEventArgs;
			if (args == null)
			{
				return;
			}

			if (args.InValue != null)
			{
				var fontName = args.InValue as string;
				if (fontName != null && fontName != _selectedFontName)
				{
					_selectedFontName = fontName;
					ExecuteAction(DesignerAction.FormatFontName, _selectedFontName);
				}
			}

			if (args.OutValue != IntPtr.Zero)
			{
				// The cast expects the designer to report a string or null for this action.
				_selectedFontName = (string)QueryActionValue(DesignerAction.FormatFontName);
				Marshal.GetNativeVariantForObject(_selectedFontName, args.OutValue);
			}
		}

		private void OnFontComboQueryStatus(object sender, EventArgs e)
		{
			((MenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.FormatFontName);
		}

		/// <summary>
		/// Supplies the drop-down list from a static array on the designer's integration type. If
		/// the list is null, OutValue is left untouched and the combo shows no items.
		/// </summary>
		private static void OnFontComboFill(object sender, EventArgs e)
		{
			var args = e as OleMenuCmdEventArgs;
			if (args == null)
			{
				return;
			}
			string[] list = Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.FontNames;
			if (list != null)
			{
				Marshal.GetNativeVariantForObject(list, args.OutValue);
			}
		}

		/// <summary>
		/// Same combo protocol as OnFontCombo, using FormatFontSize and _selectedFontSize.
		/// </summary>
		private void OnSizeCombo(object sender, EventArgs e)
		{
			var args = e as OleMenuCmdEventArgs;
			if (args == null)
			{
				return;
			}

			if (args.InValue != null)
			{
				var fontSize = args.InValue as string;
				if (fontSize != null && fontSize != _selectedFontSize)
				{
					_selectedFontSize = fontSize;
					ExecuteAction(DesignerAction.FormatFontSize, _selectedFontSize);
				}
			}

			if (args.OutValue != IntPtr.Zero)
			{
				_selectedFontSize = (string)QueryActionValue(DesignerAction.FormatFontSize);
				Marshal.GetNativeVariantForObject(_selectedFontSize, args.OutValue);
			}
		}

		private void OnSizeComboQueryStatus(object sender, EventArgs e)
		{
			((MenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.FormatFontName);
		}

		/// <summary>
		/// Supplies the font size list from the static array, under the same rules as
		/// OnFontComboFill.
		/// </summary>
		private static void OnSizeComboFill(object sender, EventArgs e)
		{
			var args = e as OleMenuCmdEventArgs;
			if (args == null)
			{
				return;
			}
			string[] list = Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.FontSizeArray;
			if (list != null)
			{
				Marshal.GetNativeVariantForObject(list, args.OutValue);
			}
		}

		/// <summary>
		/// Same combo protocol, using FormatStyle and _selectedStyle.
		/// </summary>
		private void OnStyleCombo(object sender, EventArgs e)
		{
			var args = e as OleMenuCmdEventArgs;
			if (args == null)
			{
				return;
			}

			if (args.InValue != null)
			{
				var style = args.InValue as string;
				if (style != null && style != _selectedStyle)
				{
					_selectedStyle = style;
					ExecuteAction(DesignerAction.FormatStyle, _selectedStyle);
				}
			}

			if (args.OutValue != IntPtr.Zero)
			{
				_selectedStyle = (string)QueryActionValue(DesignerAction.FormatStyle);
				Marshal.GetNativeVariantForObject(_selectedStyle, args.OutValue);
			}
		}

		private void OnStyleComboQueryStatus(object sender, EventArgs e)
		{
			((MenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.FormatStyle);
		}

		/// <summary>
		/// Unlike the other fill handlers, this one depends on the active document, because style
		/// sheets come from its integration service. Nothing is written when the snapshot has no
		/// such service or returns no list.
		/// </summary>
		private void OnStyleComboFill(object sender, EventArgs e)
		{
			var args = e as OleMenuCmdEventArgs;
			if (args == null || _activeDocumentDesc.PackageIntegrationService == null)
			{
				return;
			}
			var styles = _activeDocumentDesc.GetStyleSheets();
			if (styles != null)
			{
				Marshal.GetNativeVariantForObject(styles, args.OutValue);
			}
		}

		/// <summary>
		/// Supplies the zoom list from the static array, under the same rules as the other static
		/// fill handlers.
		/// </summary>
		private static void OnZoomComboFill(object sender, EventArgs e)
		{
			var args = e as OleMenuCmdEventArgs;
			if (args == null)
			{
				return;
			}
			string[] list = Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.ZoomLevels;
			if (list != null)
			{
				Marshal.GetNativeVariantForObject(list, args.OutValue);
			}
		}

		/// <summary>
		/// Same combo protocol, using ZoomValue and _selectedZoomLevel.
		/// </summary>
		private void OnZoomCombo(object sender, EventArgs e)
		{
			var args = e as OleMenuCmdEventArgs;
			if (args == null)
			{
				return;
			}

			if (args.InValue != null)
			{
				var zoomLevel = args.InValue as string;
				if (zoomLevel != null && zoomLevel != _selectedZoomLevel)
				{
					_selectedZoomLevel = zoomLevel;
					ExecuteAction(DesignerAction.ZoomValue, _selectedZoomLevel);
				}
			}

			if (args.OutValue != IntPtr.Zero)
			{
				_selectedZoomLevel = (string)QueryActionValue(DesignerAction.ZoomValue);
				Marshal.GetNativeVariantForObject(_selectedZoomLevel, args.OutValue);
			}
		}

		private void OnZoomComboBeforeQueryStatus(object sender, EventArgs e)
		{
			((MenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.ZoomValue);
		}

		/// <summary>
		/// Sends the action to the snapshot's IARDesignerService when there is one. Otherwise it
		/// goes to the command-processor wrapper with the value as a one-element argument array.
		/// Before the first snapshot change the wrapper is null and the call does nothing.
		/// </summary>
		private void ExecuteAction(DesignerAction action, object value)
		{
			if (_activeDocumentDesc.ARDesignerService != null)
			{
				_activeDocumentDesc.ARDesignerService.ExecuteAction(action, value);
			}
			else
			{
                _commandProcessor?.ProcessMenuCommand(action, new object[] { value });
			}
		}

        /// <summary>
        /// Uses the same routing as ExecuteAction. It reports false when neither target exists.
        /// </summary>
        private bool QueryActionEnabled(DesignerAction action)
		{
			if (_activeDocumentDesc.ARDesignerService != null)
			{
				return _activeDocumentDesc.ARDesignerService.QueryActionEnabled(action);
			}
            var states = _commandProcessor;
			return states?.GetCommandStateEnabled(action) ?? false;
		}

		/// <summary>
		/// Uses the same routing. The fallback returns null when no wrapper exists yet.
		/// </summary>
		private object QueryActionValue(DesignerAction action)
		{
			if (_activeDocumentDesc.ARDesignerService != null)
			{
				return _activeDocumentDesc.ARDesignerService.QueryActionValue(action);
			}
            var states = _commandProcessor;
			return states?.GetCommandStateValue(action);
		}

		/// <summary>
		/// The fallback path derives the checked state from the state value. A boxed true gives
		/// checked, null gives false, and a value that Convert.ToBoolean rejects with
		/// InvalidCastException also gives false.
		/// </summary>
		private bool QueryActionChecked(DesignerAction action)
		{
			if (_activeDocumentDesc.ARDesignerService != null)
			{
				return _activeDocumentDesc.ARDesignerService.QueryActionChecked(action);
			}
            var states = _commandProcessor;
			var value = states?.GetCommandStateValue(action);
			try
			{
				return value != null && Convert.ToBoolean(value);
			}
			catch (InvalidCastException)
			{
				return false;
			}
		}
        #endregion Toolbarcommands

		#region IPackageService

		/// <summary>
		/// _designerHosts is used as a set: the host is the key and the value is null. Null and
		/// duplicate hosts are ignored. Registered hosts receive the debug-mode and build
		/// notifications.
		/// </summary>
		void IPackageService.AddHost(IDesignerHost host)
		{
			if (host == null)
			{
				return;
			}

			if (_designerHosts.Contains(host))
			{
				return;
			}
			_designerHosts.Add(host, null);
		}

		/// <summary>
		/// Null hosts and hosts that were never added are ignored. A removed host stops receiving
		/// notifications.
		/// </summary>
		void IPackageService.RemoveHost(IDesignerHost host)
		{
			if (host == null)
			{
				return;
			}

			if (!_designerHosts.Contains(host))
			{
				return;
			}
			_designerHosts.Remove(host);
		}

		/// <summary>
		/// Asks the shell to refresh command status, immediately when requested. Nothing happens
		/// without a UI shell.
		/// </summary>
		void IPackageService.UpdateCommandUI(bool immediateUpdate)
		{
			_vsUiShell?.UpdateCommandUI(immediateUpdate ? 1 : 0);
		}

		// Obsolete and not implemented in the interface.
		void IPackageService.AddReference(IDesignerHost host, string name) { }
		void IPackageService.AddWebReference(IDesignerHost host, string name) { }
		void IPackageService.ExecuteCommand(string command) { }
		#endregion IPackageService

		#region ICodeDomPackageService

		/// <summary>
		/// Adds the type's assembly to the host's project, then adds each assembly it directly
		/// references that the project lacks by simple name. Transitive references are not
		/// followed. It returns silently when the host has no ProjectItem or containing project, or
		/// when that project is not a VSLangProj project.
		/// </summary>
		void ICodeDomPackageService.AddReference(IDesignerHost host, Type type)
		{
			System.Reflection.Assembly assembly = type.Assembly;

			var projectItem = host.GetService(typeof (ProjectItem)) as ProjectItem;
			if (projectItem == null)
			{
				return;
			}
			if (projectItem.ContainingProject == null)
			{
				return;
			}
			var project = projectItem.ContainingProject.Object as VSLangProj.VSProject;
			if (project == null)
			{
				return;
			}

			// The referenced-assembly list is read from the type's own assembly and drives the
			// second step.
			var refAssemblies = assembly.GetReferencedAssemblies();
			try
			{
				string localPath = new Uri(assembly.EscapedCodeBase).LocalPath;
				if (assembly.GlobalAssemblyCache)
				{
					try
					{
						project.References.Add(assembly.FullName);
					}
					catch
					{
                        project.References.Add(localPath);
                    }
				}
				else
				{
					project.References.Add(localPath);
				}
			}
			catch
			{
			}

			var neededAssemblies = new ArrayList();
			foreach (System.Reflection.AssemblyName assemblyName in refAssemblies)
			{
				bool found = false;
				foreach (VSLangProj.Reference reference in project.References)
				{
					// Matches by simple name only, with a culture-sensitive, case-sensitive
					// compare. A project reference with the same name but a different version
					// counts as already present.
					if (assemblyName.Name.CompareTo(reference.Name) == 0)
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					neededAssemblies.Add(assemblyName);
				}
			}

			// step2 add necessary reference to project references
			foreach (System.Reflection.AssemblyName assemblyName in neededAssemblies)
			{
				System.Reflection.Assembly refAssembly;
				try
				{
					// A dependency that cannot be loaded is skipped, and the remaining
					// dependencies are still processed.
					refAssembly = System.Reflection.Assembly.Load(assemblyName);
				}
				catch
				{
					continue;
				}

				try
				{
					// Dependencies are tried by full name first, falling back to their file path,
					// the same way as the GAC case above.
					project.References.Add(refAssembly.FullName);
				}
				catch
				{
					string localPath =
						new Uri(refAssembly.EscapedCodeBase).LocalPath;
					project.References.Add(localPath);
				}
			}
		}

	    /// <summary>
	    /// Saves every open document, then builds only if no build is in progress. Each project DTE
	    /// reports as active is built synchronously with the active configuration, which is
	    /// re-activated before each build.
	    /// </summary>
	    void ICodeDomPackageService.BuildProject()
		{
			if (_dte != null)
			{
				_dte.Documents.SaveAll();
				var build = _dte.Solution.SolutionBuild;
				if (build != null && build.BuildState != vsBuildState.vsBuildStateInProgress)
				{
					foreach (Project project in ((Array)_dte.ActiveSolutionProjects))
					{
					    build.ActiveConfiguration.Activate();
					    build.BuildProject(build.ActiveConfiguration.Name, project.UniqueName, true);
					}
				}
			}
		}

		/// <summary>
		/// Returns the same references path for every host. The host argument is not used.
		/// </summary>
		string ICodeDomPackageService.GetBinPath(IDesignerHost host)
		{
            return ProjectHelper.GetReferencesPath();
		}

		/// <summary>
		/// Delegates the check to the web project helper for the given host.
		/// </summary>
		bool ICodeDomPackageService.IsWebProject(IDesignerHost host)
		{
			return Web.Design.ProjectReferenceHelper.IsWebSiteProject(host);
		}

		/// <summary>
		/// Returns the Visual Studio version string, or an empty string when DTE was never
		/// obtained.
		/// </summary>
		string IPackageService.Version
		{
			get { return _dte == null ? string.Empty : _dte.Version; }
		}

        #endregion ICodeDomPackageService

		/// <summary>
		/// Joins the errors into one string, each followed by CRLF, and writes it to the Output
		/// window's active pane. It does nothing when DTE, the window or the active pane is
		/// missing. Every exception is swallowed, including one from a non-string element.
		/// </summary>
		void IPackageService.OutputWindow(System.Collections.ArrayList errors)
		{
			try
			{
				if (_dte == null)
				{
					return;
				}
				OutputWindowPane owPane = null;
				Window w = _dte.Windows.Item(EnvDTE.Constants.vsWindowKindOutput);
				if (w != null)
				{
					var ow = w.Object as OutputWindow;
					if (ow != null)
					{
						owPane = ow.ActivePane;
						if (owPane != null)
						{
							var texterrors = new System.Text.StringBuilder();
							foreach (string error in errors)
							{
								texterrors.Append(error + "\r\n");
							}
							owPane.OutputString(texterrors.ToString());
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns the shared ThemeManager singleton that the panes also register their controls
		/// with.
		/// </summary>
		IThemeManager IPackageService.ThemeManager
		{
			get
			{
				return ThemeManager.Instance;
			}
		}

        /// <summary>
        /// Removes components whose exact runtime type is in the list; subclasses are not matched.
        /// For FPL reports it drops Body, FixedPage and PageReport, otherwise only PageReport. For
        /// example, non-FPL {PageReport, TextBox, Body} gives {TextBox, Body}.
        /// </summary>
        public IComponent[] FilterSelectableComponents(IEnumerable<System.ComponentModel.IComponent> allComponents, bool isFPL)
        {
            var typesToFilter = isFPL
                ? new [] {typeof (GrapeCity.QuaveRen.PageReportModel.Body), typeof (GrapeCity.QuaveRen.PageReportModel.FixedPage), typeof (PageReport)}
                : new [] { typeof (PageReport)};
            return
                allComponents.Where(component => !typesToFilter.Contains(component.GetType())).ToArray();
        }

        /// <summary>
        /// Runs the action directly on the calling thread. No DPI scope is entered.
        /// </summary>
        void ICodeDomPackageService.RunInSystemAwareDpiScope(Action action)
		{
			action.Invoke();
		}

        #region Nested Types

        #region Fields

		/// <summary>
		/// Keyed by IDesignerHost with null values. It is read by OnModeChange and
		/// UpdateSolution_Begin.
		/// </summary>
		private readonly Hashtable _designerHosts = new Hashtable();

		#endregion Fields

		#region Nested Types

		/// <summary>
		/// Defines information about active document
		/// </summary>
		/// <remarks>
		/// We should use this one as immutable object, instead of scattered set of variables, that we have updated
		/// every time after active document has changed
		/// </remarks>
		private class ActiveDocumentDescription
        {
			/// <summary>
			/// .xml document or report .cs document
			/// </summary>
		    public readonly EnvDTE.Document Document;
			/// <summary>
			/// .xml or .cs report component
			/// </summary>
			public readonly System.ComponentModel.IComponent Component;

			/// <summary>
			/// Typed as object because it may come either from the host's IVsPackageIntegration
			/// service or from the designer's "IVsPackageIntegration" property. GetStyleSheets
			/// calls into it by method name.
			/// </summary>
			public readonly object PackageIntegrationService;
		    public readonly IARDesignerService ARDesignerService;

			/// <summary>
			/// Only if designer loaded
			/// </summary>
			public readonly IDesignerHost DesignerHost;
			/// <summary>
			/// Only if designer loaded and component valid
			/// </summary>
			public readonly IDesigner ComponentDesigner;

			/// <summary>
			/// NotOurs unless the constructor recognises the document view and its root component.
			/// </summary>
			public readonly ActiveDocumentKind Kind;
			/// <summary>
			/// The document view as a Design.Designer. It is null for code-file designers, so those
			/// panes clear their report designer.
			/// </summary>
			public readonly Design.Designer XmlBasedReportDesigner;

			/// <summary>
			/// Built with both arguments null. The constructor returns before the package check,
			/// giving Kind NotOurs with every field null.
			/// </summary>
			public static readonly ActiveDocumentDescription Empty = new ActiveDocumentDescription(null, null);

            private readonly ArVsPackage14 _package;

            /// <summary>
            /// Classifies the document. An EditorPane view with a PageReport root gives PageXml,
            /// and one with a SectionReport root gives SectionXml. A code designer pane that is
            /// both IVsWindowPane and IServiceProvider, whose root's base chain contains a class
            /// named SectionReport, gives SectionCode. A null package is accepted only together
            /// with a null document.
            /// </summary>
            public ActiveDocumentDescription(ArVsPackage14 package, EnvDTE.Document document)
			{
				Kind = ActiveDocumentKind.NotOurs;
				Document = document;
				if (document == null)
				{
					return;
				}

                if (package == null)
                {
                    throw new ArgumentException("package can't be null");
                }
                // The package must be stored before GetDesignerDocumentView, which uses it as the
                // service provider for IsDocumentOpen.
                _package = package;

				var docView = GetDesignerDocumentView(document);
				XmlBasedReportDesigner = docView as Design.Designer;
				DesignerHost = GetReportDesignerHost(docView);

				Component = DesignerHost?.RootComponent;

				if (docView is EditorPane)
				{
					// If the root of an EditorPane is neither report type, Kind stays NotOurs.
					if (Component is PageReport)
					{
						Kind = ActiveDocumentKind.PageXml;
					}
					if (Component is SectionReport)
					{
						Kind = ActiveDocumentKind.SectionXml;
					}
				}
				else if (docView is IVsWindowPane && docView is IServiceProvider && Component != null &&
						 InheritsFrom(Component.GetType(), "SectionReport"))
				{
					// The window pane is the designer associated with a code file.
					Kind = ActiveDocumentKind.SectionCode;
				}

				// Designer services are looked up only for recognised documents. The integration
				// service falls back to the designer's property when the host does not provide
				// one.
				if (Component != null && Kind != ActiveDocumentKind.NotOurs)
				{
					ARDesignerService = GetService<IARDesignerService>(DesignerHost);
					ComponentDesigner = DesignerHost?.GetDesigner(Component);
					PackageIntegrationService = GetService<IVsPackageIntegration>(DesignerHost) ??
					                            (object) ComponentDesigner?.GetProperty("IVsPackageIntegration");
				}
			}

		    /// <summary>
		    /// Calls the interface method by its fully qualified name, the form an explicit
		    /// interface implementation carries. It returns null when there is no integration
		    /// service or the result is not a string array.
		    /// </summary>
		    internal string[] GetStyleSheets()
		    {
		        return PackageIntegrationService?.CallMethod(typeof (IVsPackageIntegration).FullName + ".GetStyleSheets") as string[];
		    }

		    /// <summary>
		    /// Walks from the type itself up through its base types and compares simple names only,
		    /// ignoring namespaces. For example, a report class deriving from any class named
		    /// SectionReport returns true.
		    /// </summary>
		    private static bool InheritsFrom(Type type, string baseType)
			{
				for (Type tt = type; tt != null; tt = tt.BaseType)
				{
					if (tt.Name == baseType)
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Resolves the service from this snapshot's designer host. It returns null when no
			/// designer is loaded.
			/// </summary>
			public T GetService<T>() where T : class
			{
				return GetService<T>(DesignerHost);
			}

			private static T GetService<T>(IDesignerHost designHost) where T : class
			{
				return designHost?.GetService(typeof(T)) as T;
			}

			/// <summary>
			/// Asks the shell whether the document is open in the Designer logical view and reads
			/// the DocView from that frame. It returns null for unnamed documents, for documents
			/// not open in that view, or when the lookup throws.
			/// </summary>
			private object GetDesignerDocumentView(EnvDTE.Document document)
			{
				if (document == null || string.IsNullOrEmpty(document.FullName))
				{
					return null;
				}

				Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame windowFrame;
				try
				{
					Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy hierarchy;
					uint itemID;
					VsShellUtilities.IsDocumentOpen(_package, document.FullName, VSConstants.LOGVIEWID.Designer_guid, out hierarchy, out itemID, out windowFrame);
				}
				catch
				{
					windowFrame = null;
				}

				if (windowFrame != null)
				{
					object docView;
					windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out docView);
					return docView;
				}

				return null;
			}

			/// <summary>
			/// A report designer exposing IARDesignerService supplies its host directly. Otherwise
			/// a window pane that is also a service provider, such as a code-file designer, is
			/// asked for IDesignerHost.
			/// </summary>
			private static IDesignerHost GetReportDesignerHost(object docView)
			{
				var arDesignerService = docView as IARDesignerService;
				if (arDesignerService != null)
				{
					return arDesignerService.DesignerHost;
				}
				if (docView is IVsWindowPane && docView is IServiceProvider)
				{
					return ((IServiceProvider)docView).GetService(typeof(IDesignerHost)) as IDesignerHost;
				}
				return null;
			}

			/// <summary>
			/// Two snapshots are equal when they are the same instance or when every field refers
			/// to the same object. UpdateActiveDocumentDescription relies on this to skip idle
			/// ticks with no change.
			/// </summary>
			public override bool Equals(object obj)
			{
				return base.Equals(obj) ||
					   (obj is ActiveDocumentDescription && InnerEquals(this, (ActiveDocumentDescription)obj));
			}

			private static bool InnerEquals(ActiveDocumentDescription desc1, ActiveDocumentDescription desc2)
			{
				// The == on the object-typed integration service is also a reference comparison,
				// so every field is compared by identity.
				return
					ReferenceEquals(desc1.Document, desc2.Document) &&
					desc1.Kind == desc2.Kind &&
					ReferenceEquals(desc1.ARDesignerService, desc2.ARDesignerService) &&
					ReferenceEquals(desc1.Component, desc2.Component) &&
					ReferenceEquals(desc1.ComponentDesigner, desc2.ComponentDesigner) &&
					ReferenceEquals(desc1.DesignerHost, desc2.DesignerHost) &&
					desc1.PackageIntegrationService == desc2.PackageIntegrationService &&
					ReferenceEquals(desc1.XmlBasedReportDesigner, desc2.XmlBasedReportDesigner);
			}
		}
		#region Nested Types

		[Guid("AA084A8B-5A55-4B1B-B0EF-F548489D323C")]
		[Obfuscation(Feature = "renaming", Exclude = true)]
		private sealed partial class GroupEditorWindowPane : ToolWindowPane
		{
			/// <summary>
			/// The latest snapshot from Update. OnSelectionChanged uses it to decide which
			/// components are selectable.
			/// </summary>
			private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

			#region Fields

			private readonly GroupEditor _groupEditor;
			private IPackageService _packageService;

		    private SelectionContainer _selectionContainer;
            private Microsoft.VisualStudio.Shell.Interop.ITrackSelection _trackSelection;
            #endregion Fields

            #region Constructors

			public GroupEditorWindowPane()
				: this(null)
			{
			}

			public GroupEditorWindowPane(IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
				// The control starts with no report designer. Update assigns one only for page
				// reports.
				_groupEditor = new GroupEditor
					{
						Name = "_groupEditor",
						Size = new System.Drawing.Size(800, 200),
						ReportDesigner = null,
						Dock = DockStyle.Fill,
						Location = new System.Drawing.Point(0, 0),
						TabIndex = 0
					};

				_groupEditor.SelectionChanged += OnSelectionChanged;
				ThemeManager.Instance.AddControl(_groupEditor);
			}

			#endregion Constructors

			#region Properties

			public override System.Windows.Forms.IWin32Window Window => _groupEditor;

		    #endregion Properties

			#region Methods

			/// <summary>
			/// Package becomes available only after the shell creates the tool window. The cast
			/// holds because the owning package implements IPackageService.
			/// </summary>
			public override void OnToolWindowCreated()
			{
				base.OnToolWindowCreated();
			    _packageService = (IPackageService) Package;
			    Caption = Resources.GroupEditorCaption;
			}

			/// <summary>
			/// The selection handler is detached when the window closes, so a closed pane stops
			/// pushing selections.
			/// </summary>
			protected override void OnClose()
			{
				_groupEditor.SelectionChanged -= OnSelectionChanged;
				base.OnClose();
			}

			public bool Enabled
			{
				get
				{
					return _groupEditor.Enabled;
				}
				set
				{
					_groupEditor.Enabled = value;
				}
			}

			/// <summary>
			/// Only PageXml gets a designer. Every other kind clears it, so the editor stays empty
			/// for section reports.
			/// </summary>
			public void Update(ActiveDocumentDescription activeDocumentDescription)
			{
				_activeDocumentDesc = activeDocumentDescription;
				switch (activeDocumentDescription.Kind)
				{
					case ActiveDocumentKind.NotOurs:
					case ActiveDocumentKind.SectionXml:
					case ActiveDocumentKind.SectionCode:
						_groupEditor.ReportDesigner = null;
						break;
					case ActiveDocumentKind.PageXml:
						_groupEditor.ReportDesigner = activeDocumentDescription.XmlBasedReportDesigner;
						break;
				    default:
				        throw new ArgumentOutOfRangeException();
                }
			}

		    /// <summary>
		    /// A single container is created on first use and reused for every later selection
		    /// change.
		    /// </summary>
		    private SelectionContainer SelectionContainer
		    {
		        get
		        {
		            return _selectionContainer ?? (_selectionContainer = new SelectionContainer(false, false));
		        }
		    }

			/// <summary>
			/// The group picked in the editor goes to the Properties window, as the explorer's selection does.
			/// </summary>
			private void OnSelectionChanged(GenericGroupEditor.GroupSelectionChangedEventArgs e)
			{
				// The selectable set is assigned before the selected set. ITrackSelection is
				// looked up once and cached, and if it is unavailable the selection is not sent to
				// the Properties window.
				SelectionContainer.SelectableObjects = GetFilteredComponents(_activeDocumentDesc);
				SelectionContainer.SelectedObjects = e.SelectedMember == null ? new IComponent[0] : new[] { e.SelectedMember };
				_trackSelection = _trackSelection ?? GetService(typeof(Microsoft.VisualStudio.Shell.Interop.ITrackSelection)) as Microsoft.VisualStudio.Shell.Interop.ITrackSelection;
				_trackSelection?.OnSelectChange(SelectionContainer);
			}
            
			/// <summary>
			/// Only page reports have selectable members. They come from the group editor control
			/// itself.
			/// </summary>
			private IComponent[] GetFilteredComponents(ActiveDocumentDescription description)
			{
				switch (description.Kind)
				{
					case ActiveDocumentKind.NotOurs:
					case ActiveDocumentKind.SectionXml:
					case ActiveDocumentKind.SectionCode:
						return new IComponent[0];
					case ActiveDocumentKind.PageXml:
						if (_groupEditor == null)
						{
							return new IComponent[0];
						}
					    return _groupEditor.SelectableComponents;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
            
            protected override void Dispose(bool disposing)
            {
                if (!disposing && _groupEditor != null)
                    ThemeManager.Instance?.RemoveControl(_groupEditor);

                base.Dispose(disposing);
            }
            #endregion Methods
        }

		#endregion Nested Types

		#region Nested Types

		[Guid("6D52B182-CCB0-41F9-83FA-52FB2931E88C")]
		[Obfuscation(Feature = "renaming", Exclude = true)]
		private sealed partial class LayerListWindowPane : ToolWindowPane
		{
			/// <summary>
			/// The latest snapshot, used by OnLayerListSelectionChanged to build the selectable
			/// set.
			/// </summary>
			private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

			#region Fields

		    private readonly LayerList _layerList;
		    private IPackageService _packageService;

			private SelectionContainer _selectionContainer;
            private Microsoft.VisualStudio.Shell.Interop.ITrackSelection _trackSelection;
            #endregion Fields

		    #region Constructors

			public LayerListWindowPane()
				: this(null)
			{
			}

			public LayerListWindowPane(IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
				// This control receives the theme manager in its constructor and is also
				// registered with it below.
				_layerList = new LayerList(ThemeManager.Instance)
				{
					Name = "_layerList",
					Size = new System.Drawing.Size(1125, 728),
					ReportDesigner = null,
					Dock = DockStyle.Fill,
					Location = new System.Drawing.Point(0, 0),
					TabIndex = 0
				};

				_layerList.SelectionChanged += OnLayerListSelectionChanged;
			    _layerList.ClientSizeChanged += OnLayerListClientSizeChanged;
				ThemeManager.Instance.AddControl(_layerList);
			}

		    /// <summary>
		    /// Keeps the grid's dimensions in step with the control whenever its client area is
		    /// resized.
		    /// </summary>
		    private void OnLayerListClientSizeChanged(object sender, EventArgs eventArgs)
		    {
		        _layerList.UpdateSizeOfDataGrid();
		    }

		    #endregion Constructors

			#region Properties

			public override System.Windows.Forms.IWin32Window Window => _layerList;

		    #endregion Properties

			#region Methods

			public override void OnToolWindowCreated()
			{
				base.OnToolWindowCreated();
				_packageService = (IPackageService) Package;
				Caption = Resources.LayerListCaption;
			}

			/// <summary>
			/// Both handlers attached in the constructor are detached when the window closes.
			/// </summary>
			protected override void OnClose()
			{
				_layerList.SelectionChanged -= OnLayerListSelectionChanged;
			    _layerList.ClientSizeChanged -= OnLayerListClientSizeChanged;
				base.OnClose();
			}

			public bool Enabled
			{
				get
				{
					return _layerList.Enabled;
				}
				set
				{
					_layerList.Enabled = value;
				}
			}

			/// <summary>
			/// Only PageXml documents supply a designer. Every other kind clears the list.
			/// </summary>
			public void Update(ActiveDocumentDescription activeDocumentDescription)
			{
				_activeDocumentDesc = activeDocumentDescription;
				switch (activeDocumentDescription.Kind)
				{
					case ActiveDocumentKind.NotOurs:
					case ActiveDocumentKind.SectionXml:
					case ActiveDocumentKind.SectionCode:
						_layerList.ReportDesigner = null;
						break;
				    case ActiveDocumentKind.PageXml:
					    _layerList.ReportDesigner = activeDocumentDescription.XmlBasedReportDesigner;
					    break;
				    default:
				        throw new ArgumentOutOfRangeException();
                }
			}

			private SelectionContainer SelectionContainer
			{
				get
				{
					return _selectionContainer ?? (_selectionContainer = new SelectionContainer(false, false));
				}
			}

			/// <summary>
			/// The layer picked in the list goes to the Properties window, as the explorer's selection does.
			/// </summary>
			private void OnLayerListSelectionChanged(LayerSelectionChangedEventArgs e)
			{
				// Same pattern as the group editor: the selectable set comes first, then the
				// single chosen layer, or an empty selection when none is chosen.
				SelectionContainer.SelectableObjects = GetFilteredComponents(_activeDocumentDesc);
				SelectionContainer.SelectedObjects = e.SelectedLayer == null ? new IComponent[0] : new[] { e.SelectedLayer };
				_trackSelection = _trackSelection ?? GetService(typeof(Microsoft.VisualStudio.Shell.Interop.ITrackSelection)) as Microsoft.VisualStudio.Shell.Interop.ITrackSelection;
				_trackSelection?.OnSelectChange(SelectionContainer);
			}

			/// <summary>
			/// For page reports, the selectable objects are the layers of the
			/// ReportDefinitionDesigner. The result is empty when the component designer is of
			/// another type.
			/// </summary>
			private IComponent[] GetFilteredComponents(ActiveDocumentDescription description)
			{
				switch (description.Kind)
				{
					case ActiveDocumentKind.NotOurs:
					case ActiveDocumentKind.SectionXml:
					case ActiveDocumentKind.SectionCode:
						return new IComponent[0];
					case ActiveDocumentKind.PageXml:
						var designer = description.ComponentDesigner as ReportDefinitionDesigner;
						if (designer == null)
						{
							return new IComponent[0];
						}
					    return designer.Layers.ToArray();
                    default:
						throw new ArgumentOutOfRangeException();
				}
			}
            
            protected override void Dispose(bool disposing)
            {
                if (!disposing && _layerList != null)
                    ThemeManager.Instance?.RemoveControl(_layerList);

                base.Dispose(disposing);
            }
            #endregion Methods
        }

		#endregion Nested Types

		#region Nested Types

		[Guid("A11731DE-4CB2-408F-801E-AE44F49F4F17")]
		[Obfuscation(Feature = "renaming", Exclude = true)]
		private sealed class ReportExplorerWindowPane : ToolWindowPane
		{
			/// <summary>
			/// The latest snapshot. The selection handler reads its services, designer and kind.
			/// </summary>
			private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

			#region Fields

		    private readonly ReportExplorer _reportExplorer;
            private IPackageService _packageService;
			private Microsoft.VisualStudio.Shell.Interop.ITrackSelection _trackSelection;
            #endregion Fields

            #region Constructors

			public ReportExplorerWindowPane()
				: this(null)
			{
			}

			public ReportExplorerWindowPane(IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
				_reportExplorer = new ReportExplorer
					{				
						Dock = DockStyle.Fill,
						Location = new System.Drawing.Point(0, 0),
						Name = "_reportExplorer",
						ReportDesigner = null,
						Size = new System.Drawing.Size(1125, 728),
						TabIndex = 0
					};

				_reportExplorer.SelectionChanged += OnExplorerSelectionChanged;
			    ThemeManager.Instance.AddControl(_reportExplorer);
			}

			#endregion Constructors

			#region Methods

            public override void OnToolWindowCreated()
			{
				base.OnToolWindowCreated();
				_packageService = (IPackageService) Package;
				Caption = Resources.ReportExplorerCaption;
			}

			protected override void OnClose()
			{
				_reportExplorer.SelectionChanged -= OnExplorerSelectionChanged;
				base.OnClose();
			}

		    public override System.Windows.Forms.IWin32Window Window => _reportExplorer;

		    public bool Enabled
		    {
		        get
		        {
		            return _reportExplorer.Enabled;
		        }
		        set
		        {
		            _reportExplorer.Enabled = value;
		        }
		    }

		    /// <summary>
		    /// XML-based reports, section or page, go to the explorer through their designer.
		    /// Code-file section reports go through the root component. NotOurs clears both
		    /// properties.
		    /// </summary>
		    public void Update(ActiveDocumentDescription activeDocumentDescription)
			{
				_activeDocumentDesc = activeDocumentDescription;
				switch (activeDocumentDescription.Kind)
				{
					case ActiveDocumentKind.NotOurs:
						_reportExplorer.ReportDesigner = null;
						_reportExplorer.Report = null;
						break;
					case ActiveDocumentKind.SectionXml:
					case ActiveDocumentKind.PageXml:
						_reportExplorer.ReportDesigner = activeDocumentDescription.XmlBasedReportDesigner;
						break;
					case ActiveDocumentKind.SectionCode:
						_reportExplorer.Report = activeDocumentDescription.Component;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			/// <summary>
			/// Takes the designer's current selection, keeps only the components that are
			/// selectable, and publishes both sets to the Properties window. When the designer has
			/// no selection service, the selection is null. If the handler runs off the control's
			/// UI thread, the notification is posted back to that thread with BeginInvoke.
			/// </summary>
			private void OnExplorerSelectionChanged()
			{
				var selectionService = _activeDocumentDesc.GetService<ISelectionService>();
				IComponent[] selectableComponents = GetFilteredComponents(_activeDocumentDesc);
				IComponent[] selection = selectionService == null
					? null
					: selectionService.GetSelectedComponents().Cast<IComponent>()
						.Where(component => selectableComponents.Contains(component)).ToArray();

				var selectionContainer = SelectionContainer;
				if (selectionContainer != null)
				{
					selectionContainer.SelectableObjects = selectableComponents;
					selectionContainer.SelectedObjects = selection;
				}
				if (_trackSelection == null)
				{
					_trackSelection = GetService(typeof (Microsoft.VisualStudio.Shell.Interop.ITrackSelection)) as Microsoft.VisualStudio.Shell.Interop.ITrackSelection;
					if (_trackSelection == null)
					{
						return;
					}
				}
				if (_reportExplorer != null && _reportExplorer.InvokeRequired)
				{
					_reportExplorer.BeginInvoke(
						new MethodInvoker(() => _trackSelection.OnSelectChange(selectionContainer)));
					return;
				}
				_trackSelection.OnSelectChange(selectionContainer);
			}

			/// <summary>
			/// XML designers share their EditorPane's container, so the Properties window sees a
			/// single container for both the designer and the explorer. Other documents get a new,
			/// unshared container on each call.
			/// </summary>
			private SelectionContainer SelectionContainer
			{
				get
				{
					var designer = _activeDocumentDesc.XmlBasedReportDesigner as EditorPane;
					if (designer == null)
					{
						return new SelectionContainer(false, false);
					}
					return designer.SelectionContainer;
				}
			}

			/// <summary>
			/// Section reports expose every component in the host container. Page reports run the
			/// container's components through the package filter, with the FPL flag taken from the
			/// root. The PageReport cast holds because PageXml is assigned only when the root is a
			/// PageReport.
			/// </summary>
			private IComponent[] GetFilteredComponents(ActiveDocumentDescription description)
			{
				switch (description.Kind)
				{
					case ActiveDocumentKind.NotOurs:
						return new IComponent[0];
					case ActiveDocumentKind.SectionXml:
					case ActiveDocumentKind.SectionCode:
						return description.DesignerHost?.Container.Components.Cast<IComponent>().ToArray() ??
							   new IComponent[0];
					case ActiveDocumentKind.PageXml:
						var components = description.DesignerHost?.Container.Components.Cast<IComponent>().ToArray() ?? new IComponent[0];
                        var fpl = Design.DdrDesigner.PropertyFilterImpl.IsFpl((PageReport)description.Component);
						// _packageService is assigned in OnToolWindowCreated, which runs before
						// the pane can raise selection events.
						return _packageService.FilterSelectableComponents(components, fpl);
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

		    protected override void Dispose(bool disposing)
		    {
		        if (!disposing && _reportExplorer != null)
		            ThemeManager.Instance?.RemoveControl(_reportExplorer);

		        base.Dispose(disposing);
		    }
		    #endregion Methods
        }

		#endregion Nested Types

		#region Nested Types

		[Guid("F1E87A4E-3A56-4B69-9336-188B187A57EF")]
		[Obfuscation(Feature = "renaming", Exclude = true)]
		private sealed class ReportsLibraryWindowPane : ToolWindowPane
		{
			#region Fields

		    private readonly ReportsLibrary _reportsLibraryControl;
		    private IPackageService _packageService;
			/// <summary>
			/// The library service is created once per pane and shared with the control. Dispose
			/// sets it to null.
			/// </summary>
			private IReportsLibraryService _reportsLibraryService = new ReportsLibraryService(null);
			/// <summary>
			/// One-shot flag, so reports are loaded from disk at most once per pane.
			/// </summary>
			private bool _needReportsLoad = true;
			#endregion Fields

			#region Constructors

			public ReportsLibraryWindowPane()
				: this(null)
			{
			}

			public ReportsLibraryWindowPane(IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
				_reportsLibraryControl =
					new ReportsLibrary
					{
						Name = "_reportsLibrary",
						Size = new System.Drawing.Size(800, 200),
						Dock = DockStyle.Fill,
						Location = new System.Drawing.Point(0, 0),
						TabIndex = 0
					};
				_reportsLibraryControl.ReportDesigner = null;
				_reportsLibraryControl.ReportsLibraryService = _reportsLibraryService;
				ThemeManager.Instance.AddControl(_reportsLibraryControl);
			}

			#endregion Constructors

			public override System.Windows.Forms.IWin32Window Window => _reportsLibraryControl;

		    public override void OnToolWindowCreated()
			{
				base.OnToolWindowCreated();
                _packageService = (IPackageService) Package;
				Caption = Resources.ReportsLibraryCaption;
			}

			public bool Enabled
			{
				get
				{
					return _reportsLibraryControl.Enabled;
				}
				set
				{
					_reportsLibraryControl.Enabled = value;
				}
			}

            public void Update(ActiveDocumentDescription activeDocumentDescription)
			{
				// The first update for a recognised document clears the flag whether or not the
				// frame is visible. Reports are loaded only if the frame is visible at that
				// moment, since IsVisible returns 0 for visible.
				if (_needReportsLoad && activeDocumentDescription.Kind != ActiveDocumentKind.NotOurs)
				{
					_needReportsLoad = false;

					var vsWindowFrame = this.Frame as Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame;
					if (vsWindowFrame != null && vsWindowFrame.IsVisible() == 0)
						LoadReports();
				}
                // The designer host is the parent of this container, so the control can resolve
                // designer services through it.
                var sc = new ServiceContainer(activeDocumentDescription.DesignerHost);

				// Restricts the library to the report type of the active document. NotOurs removes
				// the filter and the designer.
				switch (activeDocumentDescription.Kind)
				{
					case ActiveDocumentKind.NotOurs:
						_reportsLibraryControl.ReportDesigner = null;
						_reportsLibraryControl.SetReportTypeFilter(null);
						break;
					case ActiveDocumentKind.SectionXml:
					case ActiveDocumentKind.SectionCode:
						_reportsLibraryControl.SetReportTypeFilter(DesignerReportType.Section);
						_reportsLibraryControl.ServiceProvider = sc;
						break;
					case ActiveDocumentKind.PageXml:
						_reportsLibraryControl.SetReportTypeFilter(DesignerReportType.Page);
						_reportsLibraryControl.ServiceProvider = sc;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			/// <summary>
			/// Uses the default library folder unless the configuration supplies a non-empty
			/// ReportPartsDirectory. It clears the service and then loads from the folder on a
			/// thread-pool thread, passing the path as the work item's state.
			/// </summary>
			private void LoadReports()
			{
				var reportsPath = ReportsLibraryService.DefaultReportsPath;

				var config = new Configuration.ReportingConfiguration(new DesignerConfigurationProvider());
				if (!string.IsNullOrEmpty(config.Settings["ReportPartsDirectory"]))
				{
					reportsPath = config.Settings["ReportPartsDirectory"];
				}

				_reportsLibraryService?.Clear();
				// The field is read when the work item runs, so a service set to null by Dispose
				// in the meantime skips the load.
				System.Threading.ThreadPool.QueueUserWorkItem(state => _reportsLibraryService?.LoadFromFolder((string) state), reportsPath);
			}

            protected override void Dispose(bool disposing)
			{
				if (!disposing && _reportsLibraryControl != null)
					ThemeManager.Instance?.RemoveControl(_reportsLibraryControl);

				// Dropping the service reference makes a queued LoadReports work item find null
				// and skip loading.
				_reportsLibraryService = null;
				base.Dispose(disposing);
			}
		}

		#endregion Nested Types

		#endregion Nested Types

		#endregion Nested Types
	}
}
