/*
 * Integrates the report designer into Visual Studio as a package. It registers an editor factory
 * for report files, four tool windows and a set of menu and combo-box commands, and keeps all of
 * them pointed at whichever report designer has focus. On every idle tick it reads the DTE active
 * document and builds an ActiveDocumentDescription. Only when that description differs from the
 * stored one does it rebuild the toolbox categories and pass the description to each pane's
 * Update. Command handlers go through ExecuteAction and the Query helpers, which prefer the active
 * designer service and fall back to the section report designer's command processor. Designer
 * hosts register through IPackageService so that debugger mode changes and build starts can be
 * broadcast to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EnvDTE;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.GroupEditor;
using GrapeCity.QuaveRen.Design.ReportExplorer;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.VisualStudio.Converter;
using GrapeCity.QuaveRen.VisualStudio.Properties;
using GrapeCity.QuaveRen.Web.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using VSLangProj;
using VSProject = VSLangProj.VSProject;

namespace GrapeCity.QuaveRen.VisualStudio
{
	/// <summary>
	/// Visual Studio package for QuaveRen.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true)]
	[DefaultRegistryRoot(@"Software\Microsoft\VisualStudio\11.0")]
	[ProvideMenuResource(1000, 1)]
	[ProvideToolWindow(typeof(ReportExplorerWindowPane))]
	[ProvideToolWindow(typeof(LayerListWindowPane))]
	[ProvideToolWindow(typeof(GroupEditorWindowPane))]
	[ProvideToolWindow(typeof(ReportsLibraryWindowPane))]
	[ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}")]
	[ProvideEditorLogicalView(typeof(Editor.EditorFactory), VSConstants.LOGVIEWID.Code_string)]
	[ProvideEditorLogicalView(typeof(Editor.EditorFactory), VSConstants.LOGVIEWID.Designer_string)]
	[ProvideEditorFactory(typeof(Editor.EditorFactory), 108, TrustLevel = __VSEDITORTRUSTLEVEL.ETL_AlwaysTrusted)]
	[ProvideEditorExtension(typeof(Editor.EditorFactory), ".rpx", EditorPriority)]
	[ProvideEditorExtension(typeof(Editor.EditorFactory), ".rdlx", EditorPriority)]
	[ProvideEditorExtension(typeof(Editor.EditorFactory), ".rdlx-master", EditorPriority)]
	[InstalledProductRegistration(true,"QuaveRen","", "13.0.16604.0", IconResourceID = 400)]
	[Guid("1FFEC0FF-D9D1-4A9F-80CF-D3C10D4BF219")]
	public partial class ArVsPackage : Package, IVsInstalledProduct, IVsDebuggerEvents, IVsUpdateSolutionEvents, IPackageService, IPackageServiceInternal
	{
        /// <summary>
        /// Used as a set of designer hosts: only the keys matter and every value is null. AddHost
        /// and RemoveHost maintain it, and OnModeChange and UpdateSolution_Begin walk its keys to
        /// notify each host.
        /// </summary>
        private readonly Hashtable _designerHosts = new Hashtable();
        /// <summary>
        /// Shared by the three ProvideEditorExtension attributes above, so .rpx, .rdlx and
        /// .rdlx-master files all get the same priority for the report editor factory.
        /// </summary>
        internal const int EditorPriority = 272; // editor priority should be less than resource editor priority
        /// <summary>
        /// Guards LoadAssembly so the AssemblyResolve handler is attached at most once.
        /// </summary>
        private static bool HaveResolver;
        /// <summary>
        /// Set when Initialize finds no DTE and returns before creating panes, the editor factory
        /// or event subscriptions; Dispose then skips all of its own teardown.
        /// </summary>
        private bool _nothingToDispose;

        /// <summary>
        /// Result of classifying the focused document. PageXml and SectionXml mean the document is
        /// open in this package's editor pane with a page or section report root. SectionCode means
        /// another window pane exposes a designer host whose root is a SectionReport. NotOurs
        /// covers everything else, including no document at all.
        /// </summary>
        internal enum ActiveDocumentKind
        {
            NotOurs,
            SectionXml,
            SectionCode,
            PageXml
        }

		/// <summary>
		/// Cache of assemblies loaded by the resolver, keyed by simple assembly name. It is also
		/// the lock object, so concurrent resolve requests for one name all get the same Assembly
		/// instance.
		/// </summary>
		private static readonly IDictionary<string, Assembly> _assemblies = new Dictionary<string, Assembly>();

        /// <summary>
        /// A static constructor runs once before the type is first used, so the resolver is
        /// attached before any package instance exists.
        /// </summary>
        static ArVsPackage()
        {
            LoadAssembly();
        }

        //wrapper for installPath - helper for assemblyResolve
	    private static void LoadAssembly()
	    {
	        // Once the flag is set, later calls return immediately and the handler is not attached
	        // a second time.
	        if (HaveResolver) return;
	        HaveResolver = true;
	        // The install directory is read once and captured by the lambda, so a registry change
	        // after this point is not seen. When it is null the handler answers every request with
	        // null.
	        var installPath = GetAssemblyDir();
	        AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => LoadAssemblyFromInstallPath(installPath, args);
	    }

        private static string GetAssemblyDir()
        {
            // Checks the native registry view first and then the Wow6432Node view. The result is
            // the AssemblyDir string value, or null when neither key exists or the value is not a
            // string.
            var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\GrapeCity\\QuaveRen\\v13")
                      ?? Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\GrapeCity\\QuaveRen\\v13");
            return key == null ? null : key.GetValue("AssemblyDir") as string;
        }

        /// <summary>
        /// Resolves a failed assembly load by looking for "&lt;simple name&gt;.dll" in the install
        /// directory. It returns null when the directory is unknown or the file is absent, which
        /// leaves the load to fail as it would without this handler.
        /// </summary>
        private static Assembly LoadAssemblyFromInstallPath(string installPath, ResolveEventArgs args)
        {
            if (installPath == null) return null;
            string name = args.Name.Split(',')[0];
            var gcName = name;

	        Assembly assembly;
	        var file = Path.Combine(installPath, gcName + ".dll");
	        IDictionary<string, Assembly> syncRoot = _assemblies;
            // This Monitor.Enter pattern with a lockTaken flag is what a lock statement expands
            // to: the finally block releases the monitor only if it was actually acquired.
            var lockTaken = false;
	        try
	        {
	            Monitor.Enter(syncRoot, ref lockTaken);
	            // The cache check, existence check and load all happen under the lock, so two
	            // threads cannot load the same file twice.
	            if (_assemblies.TryGetValue(gcName, out assembly)) return assembly;
	            // A missing file is not cached, so a later request for the same name looks on disk
	            // again.
	            if (!File.Exists(file)) return null;
	            // LoadFile loads from this exact path without probing next to it, so the
	            // assembly's own dependencies come back through this handler.
	            assembly = Assembly.LoadFile(file);
	            _assemblies[gcName] = assembly;
	        }
	        finally
	        {
	            if (lockTaken)
	            {
                    Monitor.Exit(syncRoot);
                }
	        }
	        return assembly;
	    }

        /// <summary>
        /// The description last pushed to the tool windows. It starts as Empty, is compared against
        /// a freshly built one on every idle tick, is read by all command handlers, and is reset to
        /// Empty on Dispose.
        /// </summary>
        private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

        /// <summary>
        /// Represents active document description.
        /// 'Active document' it's a document which has currently focus in VS IDE and therefore corespondent Report Explorer, Layer List 
        /// and Group Editor should represent elements and structures of the document.
        /// </summary>
        private sealed class ActiveDocumentDescription
        {
            public readonly Document Document;
            public readonly IComponent Component;
            public readonly IVsPackageIntegration PackageIntegrationService;
            public readonly IARDesignerService ARDesignerService;
            public readonly IDesignerHost DesignerHost;
            public readonly IDesigner ComponentDesigner;
            public readonly ActiveDocumentKind Kind;
            public readonly Designer XmlBasedReportDesigner;
            private readonly ArVsPackage _package;

            /// <summary>
            /// With a null document every member stays null and Kind stays NotOurs; this is how
            /// Empty is built, and then the package may be null. Otherwise the constructor finds
            /// the document's designer-view frame, takes its DocView, derives the designer host,
            /// root component, services and root designer from it, and then sets Kind from the view
            /// type and root component type.
            /// </summary>
            public ActiveDocumentDescription(ArVsPackage package, Document document)
            {
                Kind = ActiveDocumentKind.NotOurs;
                Document = document;
                if (document == null) return;
                // The package is required only for a real document, because
                // GetDesignerDocumentView passes it to VsShellUtilities as the service provider.
                if (package == null) throw new ArgumentException("package can't be null");
                _package = package;

                object docView = GetDesignerDocumentView(document);
                // Set only when the document view itself is a Designer. Report Explorer, Layer
                // List and Group Editor bind to this object.
                XmlBasedReportDesigner = docView as Designer;

                DesignerHost = GetReportDesignerHost(docView);
                Component = DesignerHost.GetSafe(h => h.RootComponent);
                // The services and root designer are looked up only when a root component exists,
                // so views without a supported designer host keep them null.
                if (Component != null)
                {
                    PackageIntegrationService = GetService<IVsPackageIntegration>(DesignerHost);
                    ARDesignerService = GetService<IARDesignerService>(DesignerHost);
                    ComponentDesigner = DesignerHost.GetDesigner(Component);
                }

                if (docView is Editor.EditorPane)
                {
                    // If our editor pane hosts a root that is neither a PageReport nor a
                    // SectionReport, Kind stays NotOurs.
                    if (Component is PageReport)
                        Kind = ActiveDocumentKind.PageXml;
                    if (Component is SectionReport)
                        Kind = ActiveDocumentKind.SectionXml;
                }
                else if (docView is IVsWindowPane && docView is IServiceProvider && Component is SectionReport)
                {
                    Kind = ActiveDocumentKind.SectionCode;
                }
            }

            /// <summary>
            /// A shared sentinel. Fields start from it so that Equals is never called on null, and
            /// Dispose resets to it.
            /// </summary>
            public static readonly ActiveDocumentDescription Empty = new ActiveDocumentDescription(null, null);

            public T GetService<T>() where T : class
            {
                return GetService<T>(DesignerHost);
            }

            private IComponent[] GetComponents()
            {
                return Kind == ActiveDocumentKind.NotOurs
                           ? new IComponent[0]
                           : Component.Site.Container.Components.Cast<IComponent>().ToArray();
            }

            /// <summary>
            /// Returns null when there is no host, or when the host does not supply the service or
            /// supplies an object of another type.
            /// </summary>
            private static T GetService<T>(IDesignerHost designHost) where T : class
            {
                return designHost == null ? default(T) : (designHost.GetService(typeof(T)) as T);
            }

            // Tries to find document window frame for the given document and gets it's IDesignerHost component.
            private object GetDesignerDocumentView(Document document)
            {
                // Documents with an empty FullName are skipped, and the result for them is a null
                // view.
                if (!string.IsNullOrEmpty(document.FullName))
                {
                    IVsUIHierarchy hierarchy;
                    uint itemid;
                    IVsWindowFrame frame;
                    try
                    {
                        // Asks the shell whether the file is open in the designer logical view.
                        // Any exception is treated as "not open" and leaves the frame null.
                        VsShellUtilities.IsDocumentOpen(_package, document.FullName, new Guid(VSConstants.LOGVIEWID.Designer_string),
                            out hierarchy, out itemid, out frame);
                    }
                    catch
                    {
                        frame = null;
                    }

                    if (frame != null)
                    {
                        object docView;
                        // The returned HRESULT is ignored; docView holds whatever the frame
                        // reports, possibly null.
                        frame.GetProperty((int) __VSFPROPID.VSFPROPID_DocView, out docView);
                        return docView;
                    }
                }

                return null;
            }

            /// <summary>
            /// Our editor pane exposes its host directly. Any other pane is accepted only when it
            /// supplies an IDesignerHost whose root is a SectionReport, which is the code-based
            /// designer case; other views give null.
            /// </summary>
            private static IDesignerHost GetReportDesignerHost(object docView)
            {
                if (docView is Editor.EditorPane) return ((Editor.EditorPane) docView).DesignerHost;

                if (docView is IVsWindowPane && docView is IServiceProvider)
                {
                    var host = ((IServiceProvider) docView).GetService(typeof (IDesignerHost)) as IDesignerHost;
                    if (host != null && host.RootComponent is SectionReport) return host;
                }

                return null;
            }

            /// <summary>
            /// Equal when the objects are the same reference or all public fields match by
            /// reference; the package field is not compared. Two descriptions built on successive
            /// idle ticks for an unchanged focused document compare equal as long as Visual Studio
            /// returns the same objects, which is what lets the update cascade be skipped.
            /// </summary>
            public override bool Equals(object obj)
            {
                return base.Equals(obj) || (obj is ActiveDocumentDescription && InnerEquals(this, (ActiveDocumentDescription) obj));
            }

            private static bool InnerEquals(ActiveDocumentDescription desc1, ActiveDocumentDescription desc2)
            {
                return desc1.Document == desc2.Document && desc1.Kind == desc2.Kind &&
                       desc1.ARDesignerService == desc2.ARDesignerService &&
                       desc1.Component == desc2.Component && desc1.ComponentDesigner == desc2.ComponentDesigner &&
                       desc1.DesignerHost == desc2.DesignerHost &&
                       desc1.PackageIntegrationService == desc2.PackageIntegrationService &&
                       desc1.XmlBasedReportDesigner == desc2.XmlBasedReportDesigner;
            }
        }

        /// <summary>
        /// Order matters: the service must be registered before the tool windows are created,
        /// because each pane's OnToolWindowCreated asks the package for IPackageService. Idle
        /// monitoring starts last, once the panes it updates exist. Without a DTE nothing is set up
        /// and the package is marked as having nothing to dispose.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            DTE dte = GetService(typeof(DTE)) as DTE;
            if (dte == null)
            {
                _nothingToDispose = true;
                return;
            }
            ((IServiceContainer)this).AddService(typeof(IPackageService), this, true);
            var mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // Without a menu command service the method stops here: no commands, tool windows,
            // editor factory or event subscriptions are created.
            if (mcs == null) return;
            AddCommands(mcs);

            // Creates the tool windows.
            _reportExplorerWindowPane = CreateToolWindow<ReportExplorerWindowPane>();
            _layerListWindowPane = CreateToolWindow<LayerListWindowPane>();
            _groupEditorWindowPane = CreateToolWindow<GroupEditorWindowPane>();
            _reportsLibraryWindowPane = CreateToolWindow<ReportsLibraryWindowPane>();

            // The factory opens .rpx, .rdlx and .rdlx-master files in the report editor pane, as
            // declared by the registration attributes on the class.
            _editorFactory = new Editor.EditorFactory(this);
            RegisterEditorFactory(_editorFactory);

            Global.ThemeManager.AddControl(ColorableToolStrip.Instance); 

            SubscribeToVisualStudioEvents();
            StartMonitoringActiveDocumentChange();
        }

        private void StartMonitoringActiveDocumentChange()
        {
            // Application.Idle fires on the UI thread each time the message queue empties. Thanks
            // to the Equals check this polling stays cheap. Exceptions are swallowed so that a
            // failing probe never escapes into the WinForms idle loop. The handler is never
            // removed.
            Application.Idle += (sender, args) =>
                                    {
                                        try
                                        {
                                            UpdateActiveDocumentDescription();
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    };
        }

        /// <summary>
        /// Rebuilds the active document description and, only when it changed, resets the toolbox
        /// categories for the new designer and pushes the description into every created tool
        /// window.
        /// </summary>
        private void UpdateActiveDocumentDescription(DTE dte)
        {
            if (dte == null) return;
            //there are few cases [Windows (dynamic)] in which AD is directory and not a file
            Document activeDocument;
            try
            {
                // Reading ActiveDocument can throw ArgumentException; that case is treated as
                // having no active document.
                activeDocument = dte.ActiveDocument;
            }
            catch (ArgumentException)
            {
                activeDocument = null;
            }
            var activeDocumentDesc = new ActiveDocumentDescription(this, activeDocument);
            // Stops here when nothing changed, so the toolbox and panes are only touched on a real
            // focus change.
            if (_activeDocumentDesc.Equals(activeDocumentDesc)) return;
            _activeDocumentDesc = activeDocumentDesc;

            if (_activeDocumentDesc.ARDesignerService != null)
            {
                // Only the MyToolboxService variant is reset. The three package categories are
                // removed first and then refilled by the newly active designer, so tools from the
                // previously focused report do not remain.
                if (_activeDocumentDesc.GetService<IToolboxService>() is MyToolboxService visualStudio11ToolboxService)
                {
                    foreach (var category in ToolboxCategories)
                        visualStudio11ToolboxService.RemoveCategory(category);
                    _activeDocumentDesc.ARDesignerService.InitToolbox();
                }
            }

            // Each helper skips a pane whose field is null because it was never created or has
            // been disposed.
            UpdateReportExplorer(_activeDocumentDesc);
            UpdateLayerList(_activeDocumentDesc);
            UpdateGroupEditor(_activeDocumentDesc);
            UpdateReportsLibrary(_activeDocumentDesc);
        }

        /// <summary>
        /// Parameterless overload used by the idle handler and by RefreshToolWindows; it does
        /// nothing when the DTE service is unavailable.
        /// </summary>
        private void UpdateActiveDocumentDescription()
        {
            var dte = GetService(typeof (DTE)) as DTE;
            if (dte == null) return;
            UpdateActiveDocumentDescription(dte);
        }

        private void UpdateReportExplorer(ActiveDocumentDescription activeDocumentDescription)
        {
            if (_reportExplorerWindowPane == null) return;
            _reportExplorerWindowPane.Update(activeDocumentDescription);
        }

        private void UpdateLayerList(ActiveDocumentDescription activeDocumentDescription)
        {
            if (_layerListWindowPane == null) return;
            _layerListWindowPane.Update(activeDocumentDescription);
        }

        private void UpdateGroupEditor(ActiveDocumentDescription activeDocumentDescription)
        {
            if (_groupEditorWindowPane == null) return;
            _groupEditorWindowPane.Update(activeDocumentDescription);
        }

        private void UpdateReportsLibrary(ActiveDocumentDescription activeDocumentDescription)
        {
            if (_reportsLibraryWindowPane == null) return;
            _reportsLibraryWindowPane.Update(activeDocumentDescription);
        }

        /// <summary>
        /// Cookies returned by the Advise calls and needed by the Unadvise calls in Dispose. They
        /// stay zero when a subscription did not happen.
        /// </summary>
        private uint _debuggerEventsCookie;
        private uint _solutionEventsCookie;

        /// <summary>
        /// Subscribes to debugger mode changes and solution build events, then applies the current
        /// debugger mode once so that panes and hosts start in the right state instead of waiting
        /// for the next mode change.
        /// </summary>
        private void SubscribeToVisualStudioEvents()
        {
            var svd = GetService(typeof(IVsDebugger)) as IVsDebugger;
            if (svd != null)
                svd.AdviseDebuggerEvents(this, out this._debuggerEventsCookie);
            // GetMode fills a caller-supplied array, so a one-element array holds its single
            // result.
            DBGMODE[] dbgmodeArr = new DBGMODE[1];
            try
            {
                // If the call fails or throws, the element keeps its default enum value, and that
                // value is still passed to OnModeChange below.
                ErrorHandler.ThrowOnFailure(svd.GetMode(dbgmodeArr));
            }
            catch (Exception)
            {
                //exception is thrown when debugger is not loaded yet - nothing bad happen - we can just ignore it.
            }
            ((IVsDebuggerEvents)this).OnModeChange(dbgmodeArr[0]);

            var svsBuildManager = GetService(typeof(IVsSolutionBuildManager)) as IVsSolutionBuildManager;
            // Build events are only advised when the build manager service exists; otherwise the
            // cookie stays zero.
            svsBuildManager?.AdviseUpdateSolutionEvents(this, out this._solutionEventsCookie);
        }

        /// <summary>
        /// Uses the cookies saved by SubscribeToVisualStudioEvents; each service is fetched again
        /// and skipped when unavailable.
        /// </summary>
        private void UnsubscribeFromVisualStudioEvents()
        {
            var svd = GetService(typeof(IVsDebugger)) as IVsDebugger;
            svd?.UnadviseDebuggerEvents(_debuggerEventsCookie);
            var solutionBuildManager = GetService(typeof(IVsSolutionBuildManager)) as IVsSolutionBuildManager;
            solutionBuildManager?.UnadviseUpdateSolutionEvents(_solutionEventsCookie);
        }

        /// <summary>
        /// Teardown runs only for an explicit dispose of a package whose Initialize got past the
        /// DTE check. Each pane and the editor factory are disposed and their fields set to null,
        /// so idle ticks and event callbacks that still arrive skip them. The stored description
        /// goes back to Empty.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!_nothingToDispose)
                {
                    if (Global.ThemeManager != null)
                        Global.ThemeManager.RemoveControl(GrapeCity.QuaveRen.Viewer.Win.Theming.ColorableToolStrip.Instance);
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
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads a string from the package's own resources using the package GUID from its Guid
        /// attribute. It throws InvalidOperationException when the resource manager service is
        /// missing, and ThrowOnFailure turns a failing HRESULT into an exception.
        /// </summary>
        internal string GetResourceString(string resourceName)
        {
            var resourceManager = (IVsResourceManager)GetService(typeof(SVsResourceManager));
            if (resourceManager == null)
                throw new InvalidOperationException("VsPkg.cs in package; Could not get SVsResourceManager service. Make sure the package is Sited before calling this method");
            string str;

            Guid packageGuid = this.GetType().GUID;
            int hr = resourceManager.LoadResourceString(ref packageGuid, -1, resourceName, out str);
            ErrorHandler.ThrowOnFailure(hr);
            return str;
        }

        /// <summary>
        /// Creates instance 0 of a tool window. It returns null when the UI shell service is
        /// missing, when the shell reports no dialog owner window, or when creation throws, so
        /// callers must handle null.
        /// </summary>
        private T CreateToolWindow<T>() where T : ToolWindowPane
        {
            try
            {
                var uiShell = GetService(typeof(SVsUIShell)) as IVsUIShell;
                if (uiShell == null)
                    return default(T);
                IntPtr ownerHandle;
                uiShell.GetDialogOwnerHwnd(out ownerHandle);
                if (ownerHandle == IntPtr.Zero)
                    return default(T);
                return (T)CreateToolWindow(typeof(T), 0);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        #region IVsInstalledProduct Members

        public int IdBmpSplash(out uint pIdBmp)
        {
            // The bitmap resource ID the shell asks for; it is returned with S_OK (0), as are all
            // these product-information members.
            pIdBmp = 402;
            return 0;
        }

        public int ProductDetails(out string pbstrProductDetails)
        {
            pbstrProductDetails = Resources.ProductDetails;
            return 0;
        }

        public int IdIcoLogoForAboutbox(out uint pIdIco)
        {
            // Must match the IconResourceID given in the InstalledProductRegistration attribute on
            // the class.
            pIdIco = 400;
            return 0;
        }

        public int ProductID(out string pbstrPID)
        {
            // Repeats the version string in the InstalledProductRegistration attribute; the two
            // must be changed together.
            pbstrPID = "13.0.16604.0";
            return 0;
        }

        public int OfficialName(out string pbstrName)
        {
            pbstrName = Resources.OfficialName;
            return 0;
        }

        #endregion

        #region IVsDebuggerEvents Members

        /// <summary>
        /// Maps the shell's debugger mode onto the designer's DebugMode, treating any mode other
        /// than Run and Break as Design. It then tells every registered host, and enables the tool
        /// windows only in Design mode so report structure cannot be edited while debugging.
        /// </summary>
        int IVsDebuggerEvents.OnModeChange(DBGMODE dbgmodeNew)
        {
            DebugMode debugModeNew;
            switch (dbgmodeNew)
            {
                case DBGMODE.DBGMODE_Design:
                    debugModeNew = DebugMode.Design;
                    break;
                case DBGMODE.DBGMODE_Run:
                    debugModeNew = DebugMode.Run;
                    break;
                case DBGMODE.DBGMODE_Break:
                    debugModeNew = DebugMode.Break;
                    break;
                default:
                    debugModeNew = DebugMode.Design;
                    break;
            }

            // Hosts reach this set through IPackageService.AddHost; a host without an
            // IVsPackageIntegration service is skipped.
            foreach (IDesignerHost dh in _designerHosts.Keys)
            {
                var svc = dh.GetService(typeof(IVsPackageIntegration)) as IVsPackageIntegration;
                if (svc != null)
                    svc.OnDebugModeChanged(debugModeNew);
            }

            if (_reportExplorerWindowPane != null)
                _reportExplorerWindowPane.Enabled = debugModeNew == DebugMode.Design;
            if (_layerListWindowPane != null)
                _layerListWindowPane.Enabled = debugModeNew == DebugMode.Design;
            if (_groupEditorWindowPane != null)
                _groupEditorWindowPane.Enabled = debugModeNew == DebugMode.Design;
            if (_reportsLibraryWindowPane != null)
                _reportsLibraryWindowPane.Enabled = debugModeNew == DebugMode.Design;

            return 0;
        }

        #endregion

        #region IVsUpdateSolutionEvents Members

        int IVsUpdateSolutionEvents.OnActiveProjectCfgChange(IVsHierarchy pIVsHierarchy)
        {
            // Returns S_OK and takes no action; the same holds for every IVsUpdateSolutionEvents
            // member except UpdateSolution_Begin.
            return 0;
        }

        int IVsUpdateSolutionEvents.UpdateSolution_Begin(ref int pfCancelUpdate)
        {
            // Tells each registered designer that a solution build is starting. pfCancelUpdate is
            // never set here, so this handler never cancels a build.
            foreach (IDesignerHost dh in _designerHosts.Keys)
            {
                var svc = dh.GetService(typeof(IVsPackageIntegration)) as IVsPackageIntegration;
                if (svc != null)
                    svc.OnSolutionBuilding();
            }
            return 0;
        }

        int IVsUpdateSolutionEvents.UpdateSolution_Cancel()
        {
            return 0;
        }

        int IVsUpdateSolutionEvents.UpdateSolution_Done(int fSucceeded, int fModified, int fCancelCommand)
        {
            return 0;
        }

        int IVsUpdateSolutionEvents.UpdateSolution_StartUpdate(ref int pfCancelUpdate)
        {
            return 0;
        }

        #endregion

		#region Commands handling

        /// <summary>
        /// Every CommandID uses the package command set GUID, and the numbers must match the
        /// command table in the menu resource registered by ProvideMenuResource. Each combo box is
        /// a pair: its main ID gets or sets the displayed value, and a separate fill ID supplies
        /// the dropdown list. The combos start disabled and are enabled per query.
        /// </summary>
        private void AddCommands(OleMenuCommandService mcs)
        {
            // Command ID representing the command "Report Explorer Toolbar" button on the toolbar
            var commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 1335);
            var command = new OleMenuCommand(OnShowReportExplorerToolWindow, commandID);
            mcs.AddCommand(command);

            // Command ID representing the command "Layer List Toolbar" button on the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 1336);
            command = new OleMenuCommand(OnShowLayerListToolWindow, commandID);
            mcs.AddCommand(command);

            // Command ID representing the command "Group Editor Toolbar" button on the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 1337);
            command = new OleMenuCommand(OnShowGroupEditorToolWindow, commandID);
            mcs.AddCommand(command);

            // Command ID representing the command "Report Library Toolbar" button on the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 1338);
            command = new OleMenuCommand(OnShowReportsLibraryToolWindow, commandID);
            mcs.AddCommand(command);

            // Command ID representing the command "Report Explorer" button on the View|Other Windows menu
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 120);
            command = new OleMenuCommand(OnToogleExplorerToolWindow, commandID);
            mcs.AddCommand(command);

            // Command ID representing the command "Layer List" button on the View|Other Windows menu
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 121);
            command = new OleMenuCommand(OnToogleLayerListToolWindow, commandID);
            mcs.AddCommand(command);

            // Command ID representing the command "Group Editor" button on the View|Other Windows menu
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 128);
            command = new OleMenuCommand(OnToggleGroupEditorToolWindow, commandID);
            mcs.AddCommand(command);

            // Command ID representing the command "Reports Library" button on the View|Other Windows menu
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 129);
            command = new OleMenuCommand(OnToggleReportsLibraryToolWindow, commandID);
            mcs.AddCommand(command);

            // Runs the report conversion for the current solution; see OnConvertReport.
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 2052);
            command = new OleMenuCommand(OnConvertReport, commandID);
            mcs.AddCommand(command);

            // Command ID representing the command "Font name combobox" on the Format|Font submenu
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 116);
            command = new OleMenuCommand(OnFontCombo, commandID);
            command.BeforeQueryStatus += new EventHandler(OnFontComboQueryStatus);
            // Disabled until BeforeQueryStatus enables it from the active designer's state, so the
            // combo stays inactive while no report designer has focus.
            command.Enabled = false;
            mcs.AddCommand(command);

            // Command ID representing the command "Font name combobox" init on the Format|Font submenu
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 117);
            command = new OleMenuCommand(OnFontComboFill, commandID);
            mcs.AddCommand(command);

            // Command ID representing the command "Font size combobox" on the Format|Font submenu
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 118);
            command = new OleMenuCommand(OnSizeCombo, commandID);
            command.BeforeQueryStatus += new EventHandler(OnSizeComboQueryStatus);
            command.Enabled = false;
            mcs.AddCommand(command);

            // Command ID representing the command "Font size combobox" init on the Format|Font submenu
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 119);
            command = new OleMenuCommand(OnSizeComboFill, commandID);
            mcs.AddCommand(command);

            // Command ID representing the command "Font style combobox" on the Format|Font submenu
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 114);
            command = new OleMenuCommand(OnStyleCombo, commandID);
            command.BeforeQueryStatus += new EventHandler(OnStyleComboQueryStatus);
            command.Enabled = false;
            mcs.AddCommand(command);

            // Command ID representing the command "Font style combobox" init on the Format|Font submenu
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 115);
            command = new OleMenuCommand(OnStyleComboFill, commandID);
            mcs.AddCommand(command);

            // The zoom combo follows the same pair pattern as the font combos: 57 gets or sets the
            // zoom level and 58 fills its list.
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 57);
            command = new OleMenuCommand(OnZoomCombo, commandID);
            command.BeforeQueryStatus += new EventHandler(OnZoomComboBeforeQueryStatus);
            command.Enabled = false;
            mcs.AddCommand(command);

            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, 58);
            command = new OleMenuCommand(OnZoomComboFill, commandID);
            mcs.AddCommand(command);

			AddSimpleCommands(mcs);
        }

        /// <summary>
        /// Binds fixed command IDs to designer actions. The checked-state variant is used for the
        /// toolbox tool commands so the menu shows which tool is currently selected.
        /// </summary>
        private void AddSimpleCommands(OleMenuCommandService mcs)
        {
            // Page setup
            AddCommandWithoutCheckedState(mcs, 44, DesignerAction.PageSetup);

            // Zoom commands
            AddCommandWithoutCheckedState(mcs, 1792, DesignerAction.ZoomIn);
            AddCommandWithoutCheckedState(mcs, 1793, DesignerAction.ZoomOut);

            // Insert commands
            AddCommandWithCheckedState(mcs, 52, DesignerAction.ToolBoxArDataDynamics);
            AddCommandWithCheckedState(mcs, 25, DesignerAction.ToolBoxArDataDynamicsCDE);
            AddCommandWithCheckedState(mcs, 26, DesignerAction.ToolBoxArDataDynamicsRDL);
            AddCommandWithoutCheckedState(mcs, 1809, DesignerAction.ToolBoxArDataDynamics_SimpleTable);
            AddCommandWithoutCheckedState(mcs, 1810, DesignerAction.ToolBoxArDataDynamics_Map);
            AddCommandWithCheckedState(mcs, 27, DesignerAction.ToolBoxPointer);
            AddCommandWithCheckedState(mcs, 28, DesignerAction.ToolBoxLabel);
            AddCommandWithCheckedState(mcs, 29, DesignerAction.ToolBoxLine);
            AddCommandWithCheckedState(mcs, 30, DesignerAction.ToolBoxRect);
            AddCommandWithCheckedState(mcs, 31, DesignerAction.ToolBoxPicture);
            AddCommandWithoutCheckedState(mcs, 113, DesignerAction.ToolBoxMore);
            AddCommandWithoutCheckedState(mcs, 32, DesignerAction.ToolBoxReset);

            // Edit commands
            AddVsCommand(mcs, 5, DesignerAction.Edit_Redo);
            AddVsCommand(mcs, 3, DesignerAction.Edit_Copy);
            AddVsCommand(mcs, 4, DesignerAction.Edit_Cut);
            AddVsCommand(mcs, 6, DesignerAction.Edit_Paste);
            AddVsCommand(mcs, 2, DesignerAction.Edit_SelectAll);
            AddVsCommand(mcs, 1, DesignerAction.Edit_Undo);

            // format commands
            AddVsCommand(mcs, 37, DesignerAction.Format_HAlignCenter);
            AddVsCommand(mcs, 36, DesignerAction.Format_HAlignLeft);
            AddVsCommand(mcs, 35, DesignerAction.Format_HAlignRight);
            AddVsCommand(mcs, 39, DesignerAction.AlignToGrid);

            AddVsCommand(mcs, 24, DesignerAction.Format_Border_Full);
            AddVsCommand(mcs, 23, DesignerAction.Format_Border_Bottom);
            AddVsCommand(mcs, 22, DesignerAction.Format_Border_Top);
            AddVsCommand(mcs, 21, DesignerAction.Format_Border_None);

            AddVsCommand(mcs, 49, DesignerAction.Format_VAlignBottom);
            AddVsCommand(mcs, 48, DesignerAction.Format_VAlignMiddle);
            AddVsCommand(mcs, 47, DesignerAction.Format_VAlignTop);

            AddVsCommand(mcs, 46, DesignerAction.Format_BackColor);
            AddVsCommand(mcs, 11, DesignerAction.Format_Border_Right);
            AddVsCommand(mcs, 33, DesignerAction.Format_Border_Left);
        }

        private void AddVsCommand(OleMenuCommandService mcs, uint commandID, DesignerAction action)
        {
            
        }

        /// <summary>
        /// The command executes its action with a null value. Before each status query, Visual
        /// Studio gets its enabled state from the active designer, and any exception during the
        /// query disables the command rather than escaping to the shell.
        /// </summary>
        private void AddCommandWithoutCheckedState(OleMenuCommandService mcs, uint commandID, DesignerAction action)
        {
            // get Command ID 
            CommandID commandId = new CommandID(GuidList.guidARVsPackageCmdSet, (int)commandID);
            var mc = new OleMenuCommand(delegate(object sender, EventArgs e)
                                        {
                                            ExecuteAction(action, null);
                                        }, commandId);
            mc.BeforeQueryStatus += delegate(object sender, EventArgs e)
                                    {
                                        try
                                        {
                                            ((MenuCommand)sender).Enabled = QueryActionEnabled(action);
                                        }
                                        catch (Exception)
                                        {
                                            ((MenuCommand)sender).Enabled = false;
                                        }
                                    };
            mc.Enabled = false;
            mcs.AddCommand(mc);
        }

        /// <summary>
        /// Same as AddCommandWithoutCheckedState, but the status query also sets Checked from
        /// QueryActionChecked; on an exception both flags are cleared.
        /// </summary>
        private void AddCommandWithCheckedState(OleMenuCommandService mcs, uint commandID, DesignerAction action)
        {
            // get Command ID 
            CommandID commandId = new CommandID(GuidList.guidARVsPackageCmdSet, (int)commandID);
            var mc = new OleMenuCommand(delegate(object sender, EventArgs e)
                                        {
                                            ExecuteAction(action, null);
                                        }, commandId);
            mc.BeforeQueryStatus += delegate(object sender, EventArgs e)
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
                                    };
            mc.Enabled = false;
        	mcs.AddCommand(mc);
        }

        /// <summary>
        /// The field is reassigned because ShowToolWindow creates the pane when eager creation in
        /// Initialize left it null.
        /// </summary>
        private void OnShowReportExplorerToolWindow(object sender, EventArgs e)
        {
            _reportExplorerWindowPane = ShowToolWindow(_reportExplorerWindowPane);
        }

        private void OnShowLayerListToolWindow(object sender, EventArgs e)
        {
            _layerListWindowPane = ShowToolWindow(_layerListWindowPane);
        }

        private void OnShowGroupEditorToolWindow(object sender, EventArgs e)
        {
            _groupEditorWindowPane = ShowToolWindow(_groupEditorWindowPane);
        }

        private void OnShowReportsLibraryToolWindow(object sender, EventArgs e)
        {
            _reportsLibraryWindowPane = ShowToolWindow(_reportsLibraryWindowPane);
            // The Reports Library is given the current description right after it is shown, so its
            // report-type filter and first load follow the focused document without waiting for a
            // focus change.
            _reportsLibraryWindowPane.Update(_activeDocumentDesc);
        }

        private void OnToogleExplorerToolWindow(object sender, EventArgs e)
        {
            // The field is reassigned for the same reason as in the Show handlers: a hidden or
            // never-created pane is shown, and created if needed, through ShowToolWindow.
            _reportExplorerWindowPane = ToggleToolWindow(_reportExplorerWindowPane);
        }

        private void OnToogleLayerListToolWindow(object sender, EventArgs e)
        {
            _layerListWindowPane = ToggleToolWindow(_layerListWindowPane);
        }

        private void OnToggleGroupEditorToolWindow(object sender, EventArgs e)
        {
            _groupEditorWindowPane = ToggleToolWindow(_groupEditorWindowPane);
        }

        private void OnToggleReportsLibraryToolWindow(object sender, EventArgs e)
        {
            _reportsLibraryWindowPane = ToggleToolWindow(_reportsLibraryWindowPane);
            _reportsLibraryWindowPane.Update(_activeDocumentDesc);
        }

        /// <summary>
        /// Uses the given pane, or finds instance 0 with create set to true when it is null. It
        /// throws when no pane can be obtained, and a failing Show HRESULT also becomes an
        /// exception.
        /// </summary>
        private T ShowToolWindow<T>(T toolWindow) where T : ToolWindowPane
        {
            // Get the instance number 0 of this tool window. 
            // The last flag is set to true so that if the tool window does not exists it will be created
            if (toolWindow == null)
                toolWindow = (T)FindToolWindow(typeof(T), 0, true);

            if (toolWindow == null)
                throw new Exception("Failed to create tool window ");

            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)toolWindow.Frame).Show());
            return toolWindow;
        }

        private T ToggleToolWindow<T>(T toolWindow)where T: ToolWindowPane
        {
            // IVsWindowFrame.IsVisible returns S_OK (0) when the frame is visible. So a visible
            // pane is hidden, and a hidden or missing pane is shown, being created if necessary.
            if (toolWindow != null && ((IVsWindowFrame)toolWindow.Frame).IsVisible() == 0)
            {
                ((IVsWindowFrame)toolWindow.Frame).Hide();
                return toolWindow;
            }

            return ShowToolWindow(toolWindow);
        }

        /// <summary>
        /// Does nothing when the DTE or IUIService is unavailable.
        /// </summary>
        private void OnConvertReport(object sender, EventArgs e)
        {
            var dte = GetService(typeof(DTE)) as DTE;
            if (dte == null)
                return;
            var uiService = GetService(typeof(IUIService)) as IUIService;
            if (uiService == null)
                return;
            ConvertReport(dte, uiService);
        }

        /// <summary>
        /// The converter is disposed right after the run. The description is then rebuilt at once
        /// instead of on the next idle tick, so the panes reflect any documents the conversion
        /// changed.
        /// </summary>
        private void ConvertReport(DTE dte, IUIService uiService)
        {
            using (var converterSurrogate = new ConverterSurrogate(dte, uiService, ProcessingMode.MinAr6Update))
            {
                converterSurrogate.RunConverter();
            }
            UpdateActiveDocumentDescription(dte);
        }

        /// <summary>
        /// Follows the shell's combo protocol: a non-null InValue carries the value the user
        /// picked, and a non-zero OutValue asks for the value to display. A pick is applied only
        /// when it differs from the cached name. For example, with "Tahoma" cached, choosing
        /// "Arial" runs Format_FontFamily with "Arial", and choosing "Arial" again does nothing.
        /// </summary>
        private void OnFontCombo(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs != null)
            {
                // input/output on command execution
                object inputArg = eventArgs.InValue;
                if (inputArg != null)
                {
                    string arg = eventArgs.InValue as string;
                    if (arg != null && arg != _selectedFontName)
                    {
                        _selectedFontName = arg;
                        ExecuteAction(DesignerAction.Format_FontFamily, _selectedFontName);
                    }
                }
                if (eventArgs.OutValue != IntPtr.Zero)
                {
                    // The display request refreshes the cache from the designer, which may give
                    // null when no designer is active, and writes it as a VARIANT to the pointer
                    // supplied by the shell.
                    _selectedFontName = (string)QueryActionValue(DesignerAction.Format_FontFamily);
                    Marshal.GetNativeVariantForObject(_selectedFontName, eventArgs.OutValue);
                }
            }
        }

        private void OnFontComboQueryStatus(object sender, EventArgs e)
        {
            ((MenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.Format_FontFamily);
        }

        /// <summary>
        /// Supplies the dropdown items by writing the string array as a VARIANT into OutValue; when
        /// the list is null, OutValue is left untouched. The list is a static property, so this
        /// handler does not depend on the active document.
        /// </summary>
        private static void OnFontComboFill(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs != null)
            {
                string[] fontNames = Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.FontNames;
                if (fontNames != null)
                    Marshal.GetNativeVariantForObject(fontNames, eventArgs.OutValue);
            }
        }

        /// <summary>
        /// Same protocol as OnFontCombo, with _selectedFontSize as the cache and Format_FontSize as
        /// the action.
        /// </summary>
        private void OnSizeCombo(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs != null)
            {
                // input/output on command execution
                object inputArg = eventArgs.InValue;
                if (inputArg != null)
                {
                    string arg = eventArgs.InValue as string;
                    if (arg != null && arg != _selectedFontSize)
                    {
                        _selectedFontSize = arg;
                        ExecuteAction(DesignerAction.Format_FontSize, _selectedFontSize);
                    }
                }
                if (eventArgs.OutValue != IntPtr.Zero)
                {
                    _selectedFontSize = (string)QueryActionValue(DesignerAction.Format_FontSize);
                    Marshal.GetNativeVariantForObject(_selectedFontSize, eventArgs.OutValue);
                }
            }
        }

        private void OnSizeComboQueryStatus(object sender, EventArgs e)
        {
            ((MenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.Format_FontFamily);
        }

        /// <summary>
        /// Writes the static font size list into OutValue; a null list leaves it untouched.
        /// </summary>
        private static void OnSizeComboFill(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs != null)
            {
                string[] fontArray = Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.FontSizeArray;
                if (fontArray != null)
                    Marshal.GetNativeVariantForObject(fontArray, eventArgs.OutValue);
            }
        }

        /// <summary>
        /// Same protocol as OnFontCombo, with _selectedStyle as the cache and Format_FontStyle as
        /// the action.
        /// </summary>
        private void OnStyleCombo(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs != null)
            {
                // input/output on command execution
                object inputArg = eventArgs.InValue;
                if (inputArg != null)
                {
                    string arg = eventArgs.InValue as string;
                    if (arg != null && arg != _selectedStyle)
                    {
                        _selectedStyle = arg;
                        ExecuteAction(DesignerAction.Format_FontStyle, _selectedStyle);
                    }
                }
                if (eventArgs.OutValue != IntPtr.Zero)
                {
                    _selectedStyle = (string)QueryActionValue(DesignerAction.Format_FontStyle);
                    Marshal.GetNativeVariantForObject(_selectedStyle, eventArgs.OutValue);
                }
            }
        }

        private void OnStyleComboQueryStatus(object sender, EventArgs e)
        {
            ((MenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.Format_FontStyle);
        }

        /// <summary>
        /// Unlike the other fill handlers, the list comes from the active document's style sheets,
        /// so nothing is written when no integration service is active.
        /// </summary>
        private void OnStyleComboFill(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs != null)
            {
                if (_activeDocumentDesc.PackageIntegrationService == null) return;
                string[] fontArray = _activeDocumentDesc.PackageIntegrationService.GetStyleSheets();
                if (fontArray != null)
                    Marshal.GetNativeVariantForObject(fontArray, eventArgs.OutValue);
            }
        }

        /// <summary>
        /// Writes the static zoom level list into OutValue; a null list leaves it untouched.
        /// </summary>
        private static void OnZoomComboFill(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs != null)
            {
                string[] inputArray = Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.ZoomLevels;
                if (inputArray != null)
                    Marshal.GetNativeVariantForObject(inputArray, eventArgs.OutValue);
            }
        }

        /// <summary>
        /// Same protocol as OnFontCombo, with _selectedZoomLevel as the cache and ZoomLevels as the
        /// action.
        /// </summary>
        private void OnZoomCombo(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs != null)
            {
                // input/output on command execution
                object inputArg = eventArgs.InValue;
                if (inputArg != null)
                {
                    string arg = eventArgs.InValue as string;
                    if (arg != null && arg != _selectedZoomLevel)
                    {
                        _selectedZoomLevel = arg;
                        ExecuteAction(DesignerAction.ZoomLevels, _selectedZoomLevel);
                    }
                }
                if (eventArgs.OutValue != IntPtr.Zero)
                {
                    _selectedZoomLevel = (string)QueryActionValue(DesignerAction.ZoomLevels);
                    Marshal.GetNativeVariantForObject(_selectedZoomLevel, eventArgs.OutValue);
                }
            }
        }

        private void OnZoomComboBeforeQueryStatus(object sender, EventArgs e)
        {
            ((MenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.ZoomLevels);
        }

        /// <summary>
        /// The fallback command route: non-null only when the root designer of the active document
        /// is the section ReportDesigner.
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            get
            {
                var reportDesigner = _activeDocumentDesc.ComponentDesigner as GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportDesigner;
                return reportDesigner == null ? null : reportDesigner.CommandProcessor;
            }
        }

        /// <summary>
        /// Prefers the active designer service. Otherwise it maps the action to the command
        /// processor's menu command, passing the value as a single-element argument array. With
        /// neither available the call does nothing.
        /// </summary>
        private void ExecuteAction(DesignerAction action, object value)
        {
            if (_activeDocumentDesc.ARDesignerService != null)
            {
                _activeDocumentDesc.ARDesignerService.ExecuteAction(action, value);
                return;
            }
            var commandProcessor = CommandProcessor;
            if (commandProcessor != null)
                commandProcessor.ProcessMenuCommand(Designer.Map(action), new object[] { value });
        }

        /// <summary>
        /// Same routing as ExecuteAction; false when no designer is active.
        /// </summary>
        private bool QueryActionEnabled(DesignerAction action)
        {
            if (_activeDocumentDesc.ARDesignerService != null)
                return _activeDocumentDesc.ARDesignerService.QueryActionEnabled(action);
            var commandProcessor = CommandProcessor;
            if (commandProcessor != null)
                return commandProcessor.GetCommandState(Designer.Map(action)).Enabled;
            return false;
        }

        /// <summary>
        /// Same routing; null when no designer is active.
        /// </summary>
        private object QueryActionValue(DesignerAction action)
        {
            if (_activeDocumentDesc.ARDesignerService != null)
                return _activeDocumentDesc.ARDesignerService.QueryActionValue(action);
            var commandProcessor = CommandProcessor;
            if (commandProcessor == null)
                return null;
            return commandProcessor.GetCommandState(Designer.Map(action)).Value;
        }

        /// <summary>
        /// The command processor's state value is converted with Convert.ToBoolean. For example,
        /// true or 1 gives checked, while 0, null or no processor gives unchecked, and an
        /// InvalidCastException also yields false.
        /// </summary>
        private bool QueryActionChecked(DesignerAction action)
        {
            if (_activeDocumentDesc.ARDesignerService != null)
                return _activeDocumentDesc.ARDesignerService.QueryActionChecked(action);
            var commandProcessor = CommandProcessor;
            object value = commandProcessor == null ? null : commandProcessor.GetCommandState(Designer.Map(action)).Value;
            try
            {
                return value != null && Convert.ToBoolean(value);
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

		#endregion

        private ReportExplorerWindowPane _reportExplorerWindowPane;
        private LayerListWindowPane _layerListWindowPane;
        private GroupEditorWindowPane _groupEditorWindowPane;
        private ReportsLibraryWindowPane _reportsLibraryWindowPane;
        private Editor.EditorFactory _editorFactory;
        /// <summary>
        /// These four fields cache the last value each combo showed or applied; the Exec handlers
        /// compare against them to avoid re-running an action for an unchanged pick.
        /// </summary>
        private string _selectedFontName;
        private string _selectedStyle;
        private string _selectedFontSize;
        private string _selectedZoomLevel;

        /// <summary>
        /// The toolbox tabs removed before the newly active designer rebuilds its toolbox in
        /// UpdateActiveDocumentDescription.
        /// </summary>
        internal static readonly string[] ToolboxCategories = {
            CommonResources.QuaveRenTabName,
            CommonResources.DataDynamicsReportsTabName,
            CommonResources.RdlReportsTabName };

        /// <summary>
        /// Drops components whose exact runtime type is in the filter list; subclasses are kept
        /// because the test compares GetType() with each type. For example, from {a PageReport, a
        /// Body, a textbox}, a non-FPL report keeps the Body and textbox, while an FPL report keeps
        /// only the textbox.
        /// </summary>
        public IComponent[] FilterSelectableComponents(IEnumerable<IComponent> allComponents, bool isFPL)
        {
            var typesToFilter = isFPL ? 
                new[] { typeof(GrapeCity.QuaveRen.PageReportModel.Body), typeof(GrapeCity.QuaveRen.PageReportModel.FixedPage), typeof(PageReport) } : 
                new[] { typeof(PageReport) };

            return allComponents.Where(component => !Array.Exists(typesToFilter, (type) => ((object)component).GetType() == type)).ToArray();
        }

        bool IPackageServiceInternal.ActiveDocumentIsCodeBasedReport()
        {
            // True only when the focused document is a code-based section report.
            return _activeDocumentDesc.Kind == ActiveDocumentKind.SectionCode;
        }

        /// <summary>
        /// Tool window hosting the reports library control. It loads the library once, on the first
        /// Update that sees one of our documents while its frame is visible, and filters the
        /// library by the active report type.
        /// </summary>
        [Guid("13B0DBEE-D3B8-4F9B-9B3D-22F2EBB1DC36")]
        private sealed class ReportsLibraryWindowPane : ToolWindowPane
        {
            private readonly ReportsLibrary _reportsLibraryControl;
            ITrackSelection _trackSelection;
            IPackageService _packageService;
            /// <summary>
            /// Shared with the control, which reads from it, while LoadReports fills it on a
            /// thread-pool thread.
            /// </summary>
            readonly ReportsLibraryService _reportsLibraryService = new ReportsLibraryService(null);
            /// <summary>
            /// Cleared at the start of LoadReports, so the library loads at most once for the
            /// pane's lifetime.
            /// </summary>
            private bool _needReportsLoad = true;

            public ReportsLibraryWindowPane() : base(null)
            {
                _reportsLibraryControl = new ReportsLibrary
                                       {
                                           Name = "_reportsLibrary",
                                           Size = new Size(800, 200),
                                           ReportDesigner = null,
                                           Dock = DockStyle.Fill,
                                           Location = new System.Drawing.Point(0, 0),
                                           TabIndex = 0,
                                           ReportsLibraryService = _reportsLibraryService,
                                       };
                GrapeCity.QuaveRen.VisualStudio.Global.ThemeManager.AddControl(_reportsLibraryControl);
            }

            public override IWin32Window Window
            {
                get
                {
                    return _reportsLibraryControl;
                }
            }

            /// <summary>
            /// Picks up the package service and selection tracker, then asks the package to
            /// refresh. That refresh reaches this pane's Update only if the active description has
            /// changed since the last idle tick, because UpdateActiveDocumentDescription returns
            /// early when the descriptions are equal.
            /// </summary>
            public override void OnToolWindowCreated()
            {
                if (base.Package is IPackageService package)
                {
                    _packageService = package;
                    _trackSelection = GetService(typeof(STrackSelection)) as ITrackSelection;
                }

                Caption = Resources.ReportsLibraryCaption;
                base.OnToolWindowCreated();

                _packageService.RefreshToolWindows();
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
                // The load waits until the pane is visible (IsVisible returns 0) and one of our
                // documents is focused, so a hidden pane never scans the reports folder.
                if (_needReportsLoad && activeDocumentDescription.Kind != ActiveDocumentKind.NotOurs && (Frame is IVsWindowFrame frame && frame.IsVisible() == 0))
                    LoadReports();
                // A new container is built on each call with the active designer host as its
                // parent; for a NotOurs description that parent is null.
                var serviceContainer = new ServiceContainer(activeDocumentDescription.DesignerHost);
                switch (activeDocumentDescription.Kind)
                {
                    case ActiveDocumentKind.NotOurs:
                        _reportsLibraryControl.ReportDesigner = null;
                        _reportsLibraryControl.SetReportTypeFilter(null);
                        break;
                    case ActiveDocumentKind.SectionXml:
                    case ActiveDocumentKind.SectionCode:
                        // Code and XML section reports share the Section filter; page reports get
                        // the Page filter.
                        _reportsLibraryControl.SetReportTypeFilter(DesignerReportType.Section);
                        _reportsLibraryControl.ServiceProvider = serviceContainer;
                        break;
                    case ActiveDocumentKind.PageXml:
                        _reportsLibraryControl.SetReportTypeFilter(DesignerReportType.Page);
                        _reportsLibraryControl.ServiceProvider = serviceContainer;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Uses the configured ReportPartsDirectory when it is non-empty, and the default
            /// reports path otherwise. It clears the service and then loads the folder on a
            /// thread-pool thread so the UI is not blocked.
            /// </summary>
            private void LoadReports()
            {
                var reportsFolder = ReportsLibraryService.DefaultReportsPath;
                var configurationManager = new ReportingConfiguration( new ConfigurationProvider() );
                var rportPartsFolder = configurationManager.Settings["ReportPartsDirectory"];

                if (!string.IsNullOrEmpty(rportPartsFolder))
                    reportsFolder = rportPartsFolder;
                _needReportsLoad = false;

                _reportsLibraryService.Clear();
                System.Threading.ThreadPool.QueueUserWorkItem((state) => { _reportsLibraryService.LoadFromFolder((string)state); }, reportsFolder);
            }

            /// <summary>
            /// Removes the control from the theme manager that the constructor added it to.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_reportsLibraryControl != null)
                        GrapeCity.QuaveRen.VisualStudio.Global.ThemeManager.RemoveControl(_reportsLibraryControl);
                }

                base.Dispose(disposing);
            }
        }

        [Guid("123F23DB-ECDB-4E13-8421-D7441E0077CD")]
        private sealed partial class GroupEditorWindowPane : ToolWindowPane
        {
            /// <summary>
            /// The group editor control hosted by this pane; it works only with the designer of a
            /// page report.
            /// </summary>
            private readonly GroupEditor _groupEditor;
            ITrackSelection _trackSelection;
            IPackageService _packageService;
            private SelectionContainer _selectionContainer;

            private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

            public GroupEditorWindowPane() : base(null)
            {
                _groupEditor = new GroupEditor
                                       {
                                           Name = "_groupEditor",
                                           Size = new Size(800, 200),
                                           ReportDesigner = null,
                                           Dock = DockStyle.Fill,
                                           Location = new System.Drawing.Point(0, 0),
                                           TabIndex = 0,
                                       };
                // Unsubscribed again in OnClose.
                _groupEditor.SelectionChanged += OnSelectionChanged;
                GrapeCity.QuaveRen.VisualStudio.Global.ThemeManager.AddControl(_groupEditor);
            }

            public override IWin32Window Window
            {
                get
                {
                    return _groupEditor;
                }
            }

            public override void OnToolWindowCreated()
            {
                if (base.Package is IPackageService package)
                {
                    _packageService = package;
                    _trackSelection = GetService(typeof(STrackSelection)) as ITrackSelection;
                }

                Caption = Resources.GroupEditorCaption;
                base.OnToolWindowCreated();

                _packageService.RefreshToolWindows();
            }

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
            /// Only page reports are bound to the group editor; for section reports and foreign
            /// documents its designer is cleared.
            /// </summary>
            public void Update(ActiveDocumentDescription activeDocumentDescription)
            {
                this._activeDocumentDesc = activeDocumentDescription;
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

            SelectionContainer SelectionContainer
            {
                get
                {
                    // Created on first use and then reused for this pane's lifetime.
                    return _selectionContainer ?? (_selectionContainer = new SelectionContainer(false, false));
                }
            }
        
            /// <summary>
            /// Empty for every kind except PageXml, where the group editor's own selectable
            /// components are returned.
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
                        {
                            if (_groupEditor == null)
                                return new IComponent[0];
                            return _groupEditor.SelectableComponents;
                        }
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Removes the control from the theme manager that the constructor added it to.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_groupEditor != null) 
                        GrapeCity.QuaveRen.VisualStudio.Global.ThemeManager.RemoveControl(_groupEditor);
                }
                base.Dispose(disposing);
            }
        }

        [Guid("0376D73F-D135-4554-BBAD-9E7852F37E7F")]
        private sealed partial class LayerListWindowPane : ToolWindowPane
        {
            /// <summary>
            /// The layer list control hosted by this pane; like the group editor, it binds only to
            /// page report designers.
            /// </summary>
            readonly LayerList _layerList;
            ITrackSelection _trackSelection;
            IPackageService _packageService;
            private SelectionContainer _selectionContainer;
            private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

            public LayerListWindowPane() : base(null)
            {
                _layerList = new LayerList(Global.ThemeManager)
                                       {
                                           Name = "_layerList",
                                           Size = new Size(1125, 728),
                                           ReportDesigner = null,
                                           Dock = DockStyle.Fill,
                                           Location = new System.Drawing.Point(0, 0),
                                           TabIndex = 0,
                                       };
                _layerList.SelectionChanged += OnLayerListSelectionChanged;
                // Both handlers are removed again in OnClose.
                _layerList.ClientSizeChanged += OnLayerListClientSizeChanged;
                GrapeCity.QuaveRen.VisualStudio.Global.ThemeManager.AddControl(_layerList);
            }

            /// <summary>
            /// Keeps the layer grid sized to the control whenever its client area changes.
            /// </summary>
            private void OnLayerListClientSizeChanged(object sender, EventArgs eventArgs)
            {
                _layerList.UpdateSizeOfDataGrid();
            }

            public override IWin32Window Window
            {
                get
                {
                    return _layerList;
                }
            }

            public override void OnToolWindowCreated()
            {
                if (base.Package is IPackageService package)
                {
                    _packageService = package;
                    _trackSelection = GetService(typeof(STrackSelection)) as ITrackSelection;
                }

                Caption = Resources.LayerListCaption;
                base.OnToolWindowCreated();

                _packageService.RefreshToolWindows();
            }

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
            /// Only page reports are bound to the layer list; for other kinds its designer is
            /// cleared.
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

            SelectionContainer SelectionContainer
            {
                get
                {
                    // Created on first use and then reused for this pane's lifetime.
                    return _selectionContainer ?? (_selectionContainer = new SelectionContainer(false, false));
                }
            }
        
            /// <summary>
            /// For page reports, the selectable components are the layers from the root
            /// ReportDefinitionDesigner's report designer, or an empty array when that designer is
            /// missing; every other kind gives an empty array.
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
                    {
                        var designer = description.ComponentDesigner as ReportDefinitionDesigner;
                        var reportDesigner = designer?.ReportDesigner;
                        if (reportDesigner == null)
                            return new IComponent[0];
                        return reportDesigner.DesignerProperties.Layers.Cast<IComponent>().ToArray();
                    }
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Removes the control from the theme manager that the constructor added it to.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_layerList != null) 
                        GrapeCity.QuaveRen.VisualStudio.Global.ThemeManager.RemoveControl(_layerList);
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Tool window hosting the report explorer tree. It serves both page and section reports,
        /// including code-based section reports, and publishes the explorer's selection to the
        /// Properties window through the selection tracker.
        /// </summary>
        [Guid("E7D7CE61-7030-466C-8FF7-9E2F99EA6E66")]
        private sealed class ReportExplorerWindowPane : ToolWindowPane
        {
            ITrackSelection _trackSelection;
            readonly ReportExplorer _reportExplorer;
            IPackageService _packageService;
            private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

            public ReportExplorerWindowPane()
                : base(null)
            {
                _reportExplorer = new ReportExplorer
                                       {
                                           Dock = DockStyle.Fill,
                                           Location = new System.Drawing.Point(0, 0),
                                           Name = "_reportExplorer",
                                           TabIndex = 0,
                                           ReportDesigner = null,
                                           Size = new Size(1125, 728),
                                       };
                _reportExplorer.SelectionChanged += OnExplorerSelectionChanged;
                GrapeCity.QuaveRen.VisualStudio.Global.ThemeManager.AddControl(_reportExplorer);
            }

            public override void OnToolWindowCreated()
            {
                if (base.Package is IPackageService package)
                {
                    _packageService = package;
                    _trackSelection = GetService(typeof(STrackSelection)) as ITrackSelection;
                }

                Caption = Resources.ReportExplorerCaption;
                base.OnToolWindowCreated();

                _packageService.RefreshToolWindows();
            }

            protected override void OnClose()
            {
                _reportExplorer.SelectionChanged -= OnExplorerSelectionChanged;
                base.OnClose();
            }

            public override IWin32Window Window
            {
                get
                {
                    return _reportExplorer;
                }
            }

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
            /// For NotOurs it clears the explorer and publishes an empty selection container, so
            /// the Properties window stops showing objects from the previous report. XML reports
            /// bind through their Designer. A code-based section report has no such designer, so
            /// the report object itself is given to the explorer.
            /// </summary>
            public void Update(ActiveDocumentDescription activeDocumentDescription)
            {
                _activeDocumentDesc = activeDocumentDescription;
                switch (activeDocumentDescription.Kind)
                {
                    case ActiveDocumentKind.NotOurs:
                        _reportExplorer.ReportDesigner = null;
                        _reportExplorer.Report = null;
                        _trackSelection.OnSelectChange(new SelectionContainer());
                        break;
                    case ActiveDocumentKind.SectionXml:
                    case ActiveDocumentKind.PageXml:
                        _reportExplorer.ReportDesigner = activeDocumentDescription.XmlBasedReportDesigner;
                        break;
                    case ActiveDocumentKind.SectionCode:
                        _reportExplorer.Report = (SectionReport) activeDocumentDescription.Component;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Computes the selectable components for the active document and keeps from the
            /// selection service only those that are selectable. It stores both sets in the
            /// selection container and hands that container to the tracker, posting the call to the
            /// UI thread when this event arrives on another thread.
            /// </summary>
            private void OnExplorerSelectionChanged()
            {
                var selectableComponents = GetFilteredComponents(_activeDocumentDesc);

                var iss = _activeDocumentDesc.GetService<ISelectionService>();
                // When the active document has no selection service, the selected objects are set
                // to null.
                var components = iss == null ? null : iss.GetSelectedComponents().Cast<IComponent>()
                                                         .Where(component => selectableComponents.Contains(component)).ToArray();
                SelectionContainer selectionContainer = this.SelectionContainer;
                if (selectionContainer != null)
                {
                    selectionContainer.SelectableObjects = selectableComponents;
                    selectionContainer.SelectedObjects = components;
                }

                if (_reportExplorer != null && _reportExplorer.InvokeRequired)
                {
                    _reportExplorer.BeginInvoke(new MethodInvoker(
                                                    () => _trackSelection.OnSelectChange(selectionContainer)));
                    return;
                }
                _trackSelection.OnSelectChange(selectionContainer);
            }

            /// <summary>
            /// Returns the editor pane's own container when the designer is our editor pane, so the
            /// Properties window and the editor share one selection. Otherwise each read creates a
            /// new empty container.
            /// </summary>
            SelectionContainer SelectionContainer
            {
                get
                {
                    var designer = (object)_activeDocumentDesc.XmlBasedReportDesigner as Editor.EditorPane;
                    return designer == null ? new SelectionContainer(false, false) : designer.SelectionContainer;
                }
            }

            /// <summary>
            /// Section reports expose every component in the host's container. Page reports have
            /// the same list filtered by FilterSelectableComponents, which also drops Body and
            /// FixedPage for FPL reports. NotOurs gives an empty array.
            /// </summary>
            private IComponent[] GetFilteredComponents(ActiveDocumentDescription description)
            {
                switch (description.Kind)
                {
                    case ActiveDocumentKind.NotOurs:
                        return new IComponent[0];
                    case ActiveDocumentKind.SectionXml:
                    case ActiveDocumentKind.SectionCode:
                        return description.DesignerHost.Container.Components.Cast<IComponent>().ToArray();
                    case ActiveDocumentKind.PageXml:
                        {
                            var components = description.DesignerHost.Container.Components.Cast<IComponent>().ToArray();

                            var isFplReport = PageReportExtensions.IsFplReport((PageReport) description.Component);

                            return _packageService.FilterSelectableComponents(components, isFplReport);
                        }
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_reportExplorer != null)
                        GrapeCity.QuaveRen.VisualStudio.Global.ThemeManager.RemoveControl(_reportExplorer);
                }
                base.Dispose(disposing);
            }
        }

        #region IPackageService Members

        /// <summary>
        /// Ignores null and duplicate hosts, so repeated registration keeps a single entry.
        /// </summary>
        void IPackageService.AddHost(IDesignerHost host)
        {
            if (host == null) return;
            if (_designerHosts.Contains(host)) return;
            _designerHosts.Add(host, null);
        }

        /// <summary>
        /// Ignores null and hosts that were never added.
        /// </summary>
        void IPackageService.RemoveHost(IDesignerHost host)
        {
            if (host == null) return;
            if (!_designerHosts.Contains(host)) return;
            _designerHosts.Remove(host);
        }

        /// <summary>
        /// Passing 1 asks the shell to refresh command state immediately; 0 lets it refresh at the
        /// next idle time.
        /// </summary>
        void IPackageService.UpdateCommandUI(bool immediateUpdate)
        {
            IVsUIShell shell = GetService(typeof(IVsUIShell)) as IVsUIShell;
            shell?.UpdateCommandUI(immediateUpdate ? 1 : 0);
        }

        /// <summary>
        /// Adds the type's assembly to the project behind the host: by strong name when it is in
        /// the GAC, falling back to its file path, and by path otherwise, swallowing any failure.
        /// It then adds each directly referenced assembly whose simple name is not yet a project
        /// reference. Only one level of references is followed.
        /// </summary>
        void IPackageService.AddReference(IDesignerHost host, Type type)
        {
            Assembly ta = type.Assembly;
            ProjectItem pi = host.GetService(typeof(ProjectItem)) as ProjectItem;
            if (pi == null) return;
            if (pi.ContainingProject == null) return;
            VSProject vs = pi.ContainingProject.Object as VSProject;
            if (vs == null) return;
            AssemblyName[] all = ta.GetReferencedAssemblies();
            try
            {
                // EscapedCodeBase is a file URI, and Uri.LocalPath turns it into a plain file
                // system path.
                string path = new Uri(ta.EscapedCodeBase).LocalPath;
                if (ta.GlobalAssemblyCache)
                {
                    // if in Global Assembly Cache, add full strongly-named assembly name, not the path.
                    try
                    {
                        vs.References.Add(ta.FullName);
                    }
                    catch
                    {
                        vs.References.Add(path);
                    }
                }
                else
                {
                    // add path to assembly location.
                    vs.References.Add(path);
                }
            }
            catch
            {
            }

            ArrayList referencesToAdd = new ArrayList();
            foreach (AssemblyName an in all)
            {
                bool found = false;
                foreach (VSLangProj.Reference re in vs.References)
                {
                    // Matches by simple name with a case-sensitive, culture-aware comparison;
                    // versions are not compared.
                    if (an.Name.CompareTo(re.Name) == 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    referencesToAdd.Add(an);
                }
            }
            foreach (AssemblyName an in referencesToAdd)
            {
                Assembly ra; // referenced assembly
                try
                {
                    // Referenced assemblies that cannot be loaded are skipped without being added.
                    ra = Assembly.Load(an);
                }
                catch
                {
                    continue;
                }
                try
                {
                    vs.References.Add(ra.FullName);
                }
                catch
                {
                    string path = new Uri(ra.EscapedCodeBase).LocalPath;
                    vs.References.Add(path);
                }
            }
        }

        /// <summary>
        /// Adds a reference by name to the first active solution project, but only when the project
        /// has none with that name yet. The DTE comes from the host when it has one, and from the
        /// package otherwise.
        /// </summary>
        void IPackageService.AddReference(IDesignerHost host, string name)
        {
            // When TemplateWizard.ProjectFinishedGenerating event is raised, there is no ProjectItem in DesignerHost yet
            // as item is added after this event occurs (otherwise there can't be a parent-child project relationships),
            // so we can't get active project via DesignerHost. Using DTE in this case.
            DTE dte = host.GetService(typeof(DTE)) as DTE;
            if (dte == null) dte = GetService(typeof(DTE)) as DTE;
            if (dte != null)
            {
                Array activeSolutionProjects = dte.ActiveSolutionProjects as Array;
                if (activeSolutionProjects != null)
                {
                    Project proj = activeSolutionProjects.GetValue(0) as Project;
                    if (proj != null)
                    {
                        VSProject vs = proj.Object as VSProject;
                        if (vs != null)
                        {
                            if (vs.References.Find(name) == null)
                                vs.AddReference(name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works only through the host's DTE, with no fallback to the package. On the first active
        /// solution project it makes sure a web.config exists, edits it, and then makes sure the
        /// service exists, in that order.
        /// </summary>
        void IPackageService.AddWebReference(IDesignerHost host, string name)
        {
            DTE dte = host.GetService(typeof(DTE)) as DTE;
            if (dte == null) return;
            Array activeSolutionProjects = dte.ActiveSolutionProjects as Array;
            if (activeSolutionProjects == null) return;
            Project proj = activeSolutionProjects.GetValue(0) as Project;
            if (proj == null) return;

            proj.GetOrAddNewWebConfig();

            WebConfigEditor.EditConfig(proj);
            ServiceInjector.EnsureServiceExists(proj);
        }

        /// <summary>
        /// Saves all open documents first so the build sees unsaved designer edits. The build is
        /// skipped while one is already in progress; otherwise the active configuration is
        /// activated and built, with the call waiting for the build to finish.
        /// </summary>
        void IPackageService.BuildProject()
        {
            DTE dte = GetService(typeof(DTE)) as DTE;
            if (dte == null) return;
            dte.Documents.SaveAll();
            SolutionBuild sb = dte.Solution.SolutionBuild;
            if (sb == null) return;
            if (sb.BuildState != vsBuildState.vsBuildStateInProgress)
            {
                sb.ActiveConfiguration.Activate();
                sb.Build(true);
            }
        }

        bool IPackageService.IsWebProject(IDesignerHost host)
        {
            return ProjectReferenceHelper.IsWebSiteProject(host);
        }

        /// <summary>
        /// The DTE version string, or an empty string when the DTE service is unavailable.
        /// </summary>
        string IPackageService.Version
        {
            get
            {
                DTE dte = GetService(typeof(DTE)) as DTE;
                if (dte == null) return String.Empty;
                return dte.Version;
            }
        }

        /// <summary>
        /// Writes every error followed by CRLF to the currently active Output window pane in a
        /// single call. Nothing is written when there is no such pane, and every exception is
        /// swallowed.
        /// </summary>
        void IPackageService.OutputWindow(System.Collections.ArrayList errors)
        {
            try
            {
                // Output pane
                var dte = GetService(typeof(DTE)) as DTE;
                if (dte == null)
                    return;

                OutputWindowPane owp = null;
                var win = dte.Windows.Item(EnvDTE.Constants.vsWindowKindOutput);
                if (win != null)
                {
                    var ow = win.Object as OutputWindow;
                    owp = ow?.ActivePane;
                }

                if (owp != null)
                {
                    var sb = new StringBuilder();
                    foreach (string error in errors)
                        sb.Append(error + "\r\n");
                    owp.OutputString(sb.ToString());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs a named Visual Studio command with empty arguments; a missing DTE or a failing
        /// command is ignored.
        /// </summary>
        void IPackageService.ExecuteCommand(string command)
        {
            try
            {
                var dte = GetService(typeof(DTE)) as DTE;
                dte?.ExecuteCommand(command, String.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tool windows call this after creation; it rebuilds the description, which reaches the
        /// panes only when it changed.
        /// </summary>
        void IPackageService.RefreshToolWindows()
        {
            UpdateActiveDocumentDescription();
        }

        /// <summary>
        /// contains a reference to colors
        /// </summary>
        IThemeManager IPackageService.ThemeManager => GrapeCity.QuaveRen.VisualStudio.Global.ThemeManager;

        #endregion
    }
}
