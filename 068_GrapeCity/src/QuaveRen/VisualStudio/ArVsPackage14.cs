/*
 * Hosts a set of report designers inside Visual Studio as an async package. It registers an editor
 * factory for three report file extensions, four tool windows and a set of menu and combo-box
 * commands, and offers itself to designers as IPackageService. After InitializeAsync gathers shell
 * services on the main thread, an Application.Idle handler rebuilds an ActiveDocumentDescription
 * for the DTE's active document on every idle tick. When that snapshot differs from the stored
 * one, it replaces it, rebuilds the command processor, reloads the toolbox and pushes the snapshot
 * into each tool window. Commands route through ExecuteAction and the Query* methods, to the
 * active document's IARDesignerService when present and to the CommandProcessor otherwise.
 * Designer hosts registered through AddHost receive debugger-mode and solution-build
 * notifications.
 */
#region Using directives
using EnvDTE;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Common;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.GroupEditor;
using GrapeCity.QuaveRen.Design.LayerListEditing;
using GrapeCity.QuaveRen.Design.ReportExplorer;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.VisualStudio.Converter;
using GrapeCity.QuaveRen.VisualStudio.Editor;
using GrapeCity.QuaveRen.VisualStudio.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Web.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;
using Microsoft.VisualStudio.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using VSLangProj;
using Task = System.Threading.Tasks.Task;
#endregion

namespace GrapeCity.QuaveRen.VisualStudio
{
  [ProvideMenuResource(1000, 1)]
  [ProvideToolWindow(typeof(ReportExplorerWindowPane))]
  [ProvideToolWindow(typeof(GroupEditorWindowPane))]
  [ProvideToolWindow(typeof(ReportsLibraryWindowPane))]
  [ProvideToolWindow(typeof(LayerListWindowPane))]
  [ProvideEditorLogicalView(typeof(EditorFactory), VSConstants.LOGVIEWID.Code_string)]
  [ProvideEditorLogicalView(typeof(EditorFactory), VSConstants.LOGVIEWID.Designer_string)]
  [ProvideEditorExtension(typeof(EditorFactory), ".rdlx", EditorPriority)]
  [ProvideEditorExtension(typeof(EditorFactory), ".rpx", EditorPriority)]
  [ProvideEditorExtension(typeof(EditorFactory), ".rdlx-master", EditorPriority)]
  [ProvideEditorFactory(typeof(EditorFactory), 108, TrustLevel = __VSEDITORTRUSTLEVEL.ETL_AlwaysTrusted)]
  [ProvideAutoLoad("{10534154-102D-46E2-ABA8-A6BFA25BA0BE}", PackageAutoLoadFlags.BackgroundLoad)]
  [DefaultRegistryRoot(@"Software\Microsoft\VisualStudio\15.0")]
  [InstalledProductRegistration(true, "QuaveRen", "", "14.2.20743.0", IconResourceID = 400)]
  [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
  [Guid("ADFD35B1-F129-4B12-855A-90CDE00ED36B")]
  public partial class ArVsPackage14 : AsyncPackage, IVsInstalledProduct, IVsDebuggerEvents, IVsUpdateSolutionEvents, IPackageService, ICodeDomPackageService
  {
    /// <summary>
    /// Priority passed to every ProvideEditorExtension attribute below. Visual Studio weighs it
    /// against other factories that claim the same extension, so changing it can change which
    /// editor opens .rdlx, .rpx and .rdlx-master files by default.
    /// </summary>
    internal const int EditorPriority = 274;

    #region Command ids

    /// <summary>
    /// Each id is paired with GuidList.guidARVsPackageCmdSet in AddCommands or AddSimpleCommands to
    /// form a CommandID. The pair has to match an entry in the menu resource declared by
    /// ProvideMenuResource, or the handler is never invoked.
    /// </summary>
    private const int cmdidShowReportExplorerToolWindow = 1335;
    private const int cmdidShowLayerListToolWindow = 1336;
    private const int cmdidShowGroupEditorToolWindow = 1337;
    private const int cmdidShowReportsLibraryToolWindow = 1338;
    /// <summary>
    /// Toggle ids hide a visible window and show a hidden one through ToggleToolWindow, while the
    /// Show ids above only ever show it.
    /// </summary>
    private const int cmdidToggleReportExplorerToolWindow = 120;
    private const int cmdidToggleLayerListToolWindow = 121;
    private const int cmdidToggleGroupEditorWindow = 128;
    private const int cmdidToggleReportsLibraryToolWindow = 129;
    private const int cmdidConvertARFileCommand = 2052;
    /// <summary>
    /// Combo ids come in pairs: the plain id gets or sets the combo's current text, and the
    /// matching Fill id supplies the list of items VS shows in its drop-down.
    /// </summary>
    private const int cmdidFontCombo = 116;
    private const int cmdidFontComboFill = 117;
    private const int cmdidSizeCombo = 118;
    private const int cmdidSizeComboFill = 119;
    private const int cmdidStyleCombo = 114;
    private const int cmdidStyleComboFill = 115;
    private const int cmdidZoomCombo = 57;
    private const int cmdidZoomComboFill = 58;
    /// <summary>
    /// Formatting ids handed to AddCommandWithCheckedState or AddCommandWithoutCheckedState, which
    /// forward them to the active designer as DesignerAction values.
    /// </summary>
    private const int cmdidFormatFontBold = 52;
    private const int cmdidFormatFontItalic = 25;
    private const int cmdidFormatFontUnderline = 26;
    private const int cmdidFormatFontForeColor = 1809;
    private const int cmdidFormatFontBackColor = 1810;
    private const int cmdidFormatFontAlignLeft = 27;
    private const int cmdidFormatFontAlignCenter = 28;
    private const int cmdidFormatFontAlignRight = 29;
    private const int cmdidFormatFontAlignJustify = 30;
    private const int cmdidListStandardBulleted = 31;
    private const int cmdidListIndent = 113;
    private const int cmdidListOutdent = 32;

    #endregion

    #region Client Settings
    /// <summary>
    /// Read-only snapshot of the active document and the designer objects behind it.
    /// UpdateActiveDocumentDescription compares a new snapshot with the stored one field by field
    /// and does work only when they differ.
    /// </summary>
    private class ActiveDocumentDescription
    {
      /// <summary>
      /// Initial and reset value: null document, Kind NotOurs and every service null. It lets
      /// callers read Kind and call Equals without null checks on the description itself.
      /// </summary>
      public static readonly ActiveDocumentDescription Empty = new ActiveDocumentDescription(null, null);

      public readonly Design.Designer XmlBasedReportDesigner;
      public readonly Document Document;
      public readonly IComponent Component;
      /// <summary>
      /// Held as object because it can come either from the host's IVsPackageIntegration service or
      /// from a designer property. GetStyleSheets reaches it through CallMethod rather than a typed
      /// call.
      /// </summary>
      public readonly object PackageIntegrationService;
      public readonly IARDesignerService ARDesignerService;
      public readonly IDesignerHost DesignerHost;
      public readonly IDesigner ComponentDesigner;
      /// <summary>
      /// Starts as NotOurs and is raised only when the view and root component match one of the
      /// report kinds below.
      /// </summary>
      public readonly ActiveDocumentKind Kind;
      /// <summary>
      /// Set only when a document is given; GetDesignerDocumentView passes it to
      /// VsShellUtilities.IsDocumentOpen as the service provider.
      /// </summary>
      private readonly ArVsPackage14 _package;

      /// <summary>
      /// Classifies the document. An EditorPane whose host root is a PageReport becomes PageXml,
      /// and one whose root is a SectionReport becomes SectionXml. A plain window pane that is also
      /// a service provider, with a root class deriving from a type named SectionReport, becomes
      /// SectionCode. Anything else stays NotOurs.
      /// </summary>
      public ActiveDocumentDescription(ArVsPackage14 package, Document document)
      {
        this.Kind = ActiveDocumentKind.NotOurs;
        this.Document = document;
        if (document != null)
        {
          // A null package is accepted only with a null document, which is how Empty is built.
          if (package == null) throw new ArgumentException("package can't be null");
          // Must be assigned before GetDesignerDocumentView runs on the next line, which uses it
          // to look up the window frame.
          _package = package;

          object docView = GetDesignerDocumentView(document);
          XmlBasedReportDesigner = docView as Design.Designer;

          // DesignerHost and Component are null when the document has no open designer view, and
          // Kind then remains NotOurs.
          DesignerHost = GetReportDesignerHost(docView);
          Component = DesignerHost?.RootComponent;
          // determine type of designer for the current view
          if (docView is EditorPane)
          {
            // An EditorPane whose root is neither report type keeps Kind NotOurs.
            if (Component is PageReport)
              Kind = ActiveDocumentKind.PageXml;
            if (Component is SectionReport)
              Kind = ActiveDocumentKind.SectionXml;
          }
          else if (docView is IVsWindowPane && docView is IServiceProvider && Component != null && InheritsFrom(Component.GetType(), nameof(SectionReport)))
            Kind = ActiveDocumentKind.SectionCode;

          // Designer services are resolved only for recognised kinds. For NotOurs they stay null,
          // so ExecuteAction and the Query* methods fall back to the command processor.
          if (Component != null)
          {
            switch (Kind)
            {
              case ActiveDocumentKind.PageXml:
              case ActiveDocumentKind.SectionCode:
              case ActiveDocumentKind.SectionXml:
                ARDesignerService = GetService<IARDesignerService>(DesignerHost);
                ComponentDesigner = DesignerHost?.GetDesigner(Component);
                // Looks in the host's services first; if that yields null, reads the designer's
                // "IVsPackageIntegration" property instead.
                PackageIntegrationService = GetService<IVsPackageIntegration>(DesignerHost) ?? ComponentDesigner?.GetProperty<IDesigner>("IVsPackageIntegration");
                break;
            }
          }
        }
      }

      /// <summary>
      /// Returns null when there is no integration service or when its result is not a string
      /// array. OnStyleComboFill then leaves the combo list untouched.
      /// </summary>
      internal string[] GetStyleSheets()
      {
        return PackageIntegrationService?.CallMethod<object>("GrapeCity.QuaveRen.Design.IVsPackageIntegration.GetStyleSheets") as string[];
      }

      /// <summary>
      /// Ref type of section report generated by access or convertor.  Must inherit from SectionReport.
      /// </summary>
      private static bool InheritsFrom(Type type, string baseType)
      {
        // Walks the base-type chain comparing only the simple Name, so the namespace is not
        // checked. For a class MyReport : SectionReport, the first step compares "MyReport" and
        // the second matches.
        for (Type t = type; t != null; t = t.BaseType)
        {
          if (t.Name == baseType)
            return true;
        }
        return false;
      }

      /// <summary>
      /// Resolves services from this snapshot's host, so on Empty or any NotOurs document without a
      /// host it returns null.
      /// </summary>
      public T GetService<T>() where T : class
      {
        return GetService<T>(this.DesignerHost);
      }

      private static T GetService<T>(IDesignerHost designHost) where T : class
      {
        // Returns null when there is no host rather than throwing, so callers can chain with ?.
        if (designHost == null) return default(T);
        return designHost.GetService(typeof(T)) as T;
      }
      /// <summary>
      /// Finds the window frame that has the document open in the Designer logical view and returns
      /// that frame's DocView object. It returns null for a null document, an empty FullName, a
      /// document not open in that view, or any exception thrown by IsDocumentOpen.
      /// </summary>
      private object GetDesignerDocumentView(Document document)
      {
        if (document == null)
          return null;
        if (string.IsNullOrEmpty(document.FullName))
          return null;
        IVsWindowFrame frame;
        try
        {
          VsShellUtilities.IsDocumentOpen(_package, document.FullName, new Guid(VSConstants.LOGVIEWID.Designer_string), out _, out _, out frame);
        }
        catch
        {
          frame = null;
        }
        if (frame != null)
        {
          // The DocView is the object the editor factory created for the frame; the constructor
          // inspects its type to decide Kind.
          frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out var docView);
          return docView;
        }
        return null;
      }

      /// <summary>
      /// Report designers that implement IARDesignerService expose their host directly. Other
      /// window panes are asked for IDesignerHost as a service, and anything else yields null.
      /// </summary>
      private static IDesignerHost GetReportDesignerHost(object docView)
      {
        if (docView is IARDesignerService designer)
          return designer.DesignerHost;

        if (docView is IVsWindowPane && docView is IServiceProvider)
          return (docView as IServiceProvider).GetService(typeof(IDesignerHost)) as IDesignerHost;

        return null;
      }

      /// <summary>
      /// Equal when it is the same instance or when all public fields match by reference; _package
      /// is not compared.
      /// </summary>
      public override bool Equals(object obj)
      {
        return base.Equals(obj) || (obj is ActiveDocumentDescription && InnerEquals(this, (ActiveDocumentDescription)obj));
      }

      /// <summary>
      /// Any change in document, kind, host, root component, designer or services makes the
      /// snapshots unequal and triggers a full tool-window refresh.
      /// </summary>
      private static bool InnerEquals(ActiveDocumentDescription desc1, ActiveDocumentDescription desc2)
      {
        return desc1.Document == desc2.Document
          && desc1.Kind == desc2.Kind
          && desc1.ARDesignerService == desc2.ARDesignerService
          && desc1.Component == desc2.Component
          && desc1.ComponentDesigner == desc2.ComponentDesigner
          && desc1.DesignerHost == desc2.DesignerHost
          && desc1.PackageIntegrationService == desc2.PackageIntegrationService
          && desc1.XmlBasedReportDesigner == desc2.XmlBasedReportDesigner;
      }
    }

    /// <summary>
    /// Kind of the active document as seen by the package: NotOurs for anything not handled,
    /// XML-backed section or page reports, and section reports defined in code.
    /// </summary>
    internal enum ActiveDocumentKind
    {
      NotOurs,
      SectionXml,
      SectionCode,
      PageXml
    }
    #endregion

    #region Tool windows

    [Guid("AA084A8B-5A55-4B1B-B0EF-F548489D323C")]
    private sealed partial class GroupEditorWindowPane : ToolWindowPane
    {
      /// <summary>
      /// Group editor control shown by this pane; it receives a designer only for page reports.
      /// </summary>
      private readonly GroupEditor _groupEditor;
      private IPackageService _packageService;

      /// <summary>
      /// Parameterless constructor delegates with a null service provider.
      /// </summary>
      public GroupEditorWindowPane()
        : this(null)
      {
      }

      public GroupEditorWindowPane(IServiceProvider serviceProvider)
        : base(serviceProvider)
      {
        _groupEditor = new GroupEditor
        {
          Name = "_groupEditor",
          Size = new System.Drawing.Size(800, 200),
          ReportDesigner = null,
          Dock = DockStyle.Fill,
          Location = new System.Drawing.Point(0, 0),
          TabIndex = 0
        };
        // The handler is detached again in OnClose.
        _groupEditor.SelectionChanged += OnSelectionChanged;
        // Each pane registers its control with VsThemeManager here and removes it in Dispose, so
        // registrations stay paired.
        VsThemeManager.Instance.AddControl(_groupEditor);
      }

      public override IWin32Window Window
      {
        get { return _groupEditor; }
      }

      public override void OnToolWindowCreated()
      {
        // The owning package is cast to IPackageService; the cast throws if the package does not
        // implement it.
        if (Package != null)
          _packageService = (IPackageService)Package;
        base.OnToolWindowCreated();
        Caption = Resources.GroupEditorCaption;
      }

      protected override void OnClose()
      {
        _groupEditor.SelectionChanged -= OnSelectionChanged;
        base.OnClose();
      }

      public bool Enabled
      {
        get => _groupEditor.Enabled;
        set => _groupEditor.Enabled = value;
      }

      /// <summary>
      /// Only PageXml documents give the group editor a designer. Every other kind clears it, so
      /// the editor shows nothing for section reports.
      /// </summary>
      public void Update(ActiveDocumentDescription activeDocumentDescription)
      {
        _activeDocumentDesc = activeDocumentDescription;
        switch (activeDocumentDescription.Kind)
        {
          case ActiveDocumentKind.NotOurs:
          case ActiveDocumentKind.SectionCode:
          case ActiveDocumentKind.SectionXml:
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
      /// Kept so selection handling in the pane works against the document the pane last saw.
      /// </summary>
      ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

      /// <summary>
      /// Fetched lazily from the pane's services when first needed.
      /// </summary>
      private ITrackSelection _trackSelection;

      private SelectionContainer _selectionContainer;
      /// <summary>
      /// Created once on first access and reused afterwards.
      /// </summary>
      private SelectionContainer SelectionContainer => _selectionContainer ?? (_selectionContainer = new SelectionContainer(false, false));

      /// <summary>
      /// Components the property grid may show for this pane: none unless the document is PageXml,
      /// in which case the group editor's own selectable components are used.
      /// </summary>
      private IComponent[] GetFilteredComponents(ActiveDocumentDescription description)
      {
        switch (description.Kind)
        {
          case ActiveDocumentKind.NotOurs:
          case ActiveDocumentKind.SectionCode:
          case ActiveDocumentKind.SectionXml:
            return new IComponent[0];
          case ActiveDocumentKind.PageXml:
            return _groupEditor == null ? new IComponent[0] : _groupEditor.SelectableComponents;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }

      /// <summary>
      /// On disposal, unregisters the control from the theme manager before the base pane disposes.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
        if (disposing && _groupEditor != null)
        {
          VsThemeManager.Instance?.RemoveControl(_groupEditor);
        }
        base.Dispose(disposing);
      }
    }

    [Guid("6D52B182-CCB0-41F9-83FA-52FB2931E88C")]
    private sealed partial class LayerListWindowPane : ToolWindowPane
    {
      /// <summary>
      /// Layer list control; like the group editor it is bound only to page reports.
      /// </summary>
      private readonly LayerList _layerList;
      private IPackageService _packageService;

      public LayerListWindowPane()
        : this(null)
      {
      }

      public LayerListWindowPane(IServiceProvider serviceProvider)
        : base(serviceProvider)
      {
        // The theme manager is passed to the constructor as well as registered below.
        _layerList = new LayerList(VsThemeManager.Instance)
        {
          Name = "_layerList",
          Size = new System.Drawing.Size(1125, 728),
          ReportDesigner = null,
          Dock = DockStyle.Fill,
          Location = new System.Drawing.Point(0, 0),
          TabIndex = 0
        };
        _layerList.SelectionChanged += OnLayerListSelectionChanged;
        // Resizing the control makes the layer list resize its data grid; the handler is detached
        // in OnClose.
        _layerList.ClientSizeChanged += OnLayerListClientSizeChanged;
        VsThemeManager.Instance.AddControl(_layerList);
      }

      private void OnLayerListClientSizeChanged(object sender, EventArgs eventArgs)
      {
        _layerList.UpdateSizeOfDataGrid();
      }

      public override IWin32Window Window => _layerList;

      public override void OnToolWindowCreated()
      {
        if (Package != null)
          _packageService = (IPackageService)Package;
        base.OnToolWindowCreated();
        Caption = Resources.LayerListCaption;
      }

      protected override void OnClose()
      {
        _layerList.SelectionChanged -= OnLayerListSelectionChanged;
        _layerList.ClientSizeChanged -= OnLayerListClientSizeChanged;
        base.OnClose();
      }

      public bool Enabled
      {
        get => _layerList.Enabled;
        set => _layerList.Enabled = value;
      }

      /// <summary>
      /// Only PageXml binds the layer list to the report designer; all other kinds clear it.
      /// </summary>
      public void Update(ActiveDocumentDescription activeDocumentDescription)
      {
        _activeDocumentDesc = activeDocumentDescription;
        switch (activeDocumentDescription.Kind)
        {
          case ActiveDocumentKind.NotOurs:
          case ActiveDocumentKind.SectionCode:
          case ActiveDocumentKind.SectionXml:
            _layerList.ReportDesigner = null;
            break;
          case ActiveDocumentKind.PageXml:
            _layerList.ReportDesigner = activeDocumentDescription.XmlBasedReportDesigner;
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }

      ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

      private ITrackSelection _trackSelection;

      private SelectionContainer _selectionContainer;
      private SelectionContainer SelectionContainer => _selectionContainer ?? (_selectionContainer = new SelectionContainer(false, false));

      /// <summary>
      /// For PageXml, the selectable components are the layers of the ReportDefinitionDesigner.
      /// When the component designer is some other type, nothing is selectable.
      /// </summary>
      private IComponent[] GetFilteredComponents(ActiveDocumentDescription description)
      {
        switch (description.Kind)
        {
          case ActiveDocumentKind.NotOurs:
          case ActiveDocumentKind.SectionCode:
          case ActiveDocumentKind.SectionXml:
            return new IComponent[0];
          case ActiveDocumentKind.PageXml:
            var designer = description.ComponentDesigner as ReportDefinitionDesigner;
            if (designer == null)
              return new IComponent[0];
            return designer.Layers.ToArray<IComponent>();
          default:
            throw new ArgumentOutOfRangeException();
        }
      }

      protected override void Dispose(bool disposing)
      {
        if (disposing && _layerList != null)
        {
          VsThemeManager.Instance?.RemoveControl(_layerList);
        }
        base.Dispose(disposing);
      }
    }

    [Guid("A11731DE-4CB2-408F-801E-AE44F49F4F17")]
    private sealed class ReportExplorerWindowPane : ToolWindowPane
    {
      /// <summary>
      /// Report explorer control, used for all three report kinds.
      /// </summary>
      private readonly ReportExplorer _reportExplorer;
      private IPackageService _packageService;
      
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

        VsThemeManager.Instance.AddControl(_reportExplorer);
      }

      public override void OnToolWindowCreated()
      {
        if (Package != null)
          _packageService = (IPackageService)Package;
        base.OnToolWindowCreated();
        Caption = Resources.ReportExplorerCaption;
      }

      protected override void OnClose()
      {
        _reportExplorer.SelectionChanged -= OnExplorerSelectionChanged;
        base.OnClose();
      }

      public override System.Windows.Forms.IWin32Window Window
      {
        get { return _reportExplorer; }
      }

      public bool Enabled
      {
        get => _reportExplorer.Enabled;
        set => _reportExplorer.Enabled = value;
      }

      /// <summary>
      /// NotOurs clears both designer and report. The XML kinds bind the designer; SectionCode sets
      /// only Report, to the root component, since no XML designer exists there.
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

      ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

      /// <summary>
      /// Pushes the designer's current selection into the Properties window. It computes the
      /// selectable set for the active document, keeps only those selected components that are in
      /// it, stores both on the selection container and then calls ITrackSelection.OnSelectChange.
      /// When there is no ISelectionService, SelectedObjects is set to null.
      /// </summary>
      private void OnExplorerSelectionChanged()
      {
        var selectableComponents = GetFilteredComponents(_activeDocumentDesc);
        var selectedComponents =
          _activeDocumentDesc
            .GetService<ISelectionService>()
            ?.GetSelectedComponents()
            .Cast<IComponent>()
            .Where(component => selectableComponents.Contains(component))
            .ToArray();

        // The property below never returns null, but it may hand back a new container on each
        // read, so it is read once into a local.
        var selectionContainer = SelectionContainer;
        if (selectionContainer != null)
        {
          selectionContainer.SelectableObjects = selectableComponents;
          selectionContainer.SelectedObjects = selectedComponents;
        }

        // ITrackSelection is looked up once from the pane's services; if it still cannot be found,
        // the Properties window is not notified.
        if (_trackSelection == null)
          _trackSelection = GetService(typeof(ITrackSelection)) as ITrackSelection;
        if (_trackSelection == null)
          return;

        // When raised off the UI thread, the notification is queued to the control's thread with
        // BeginInvoke and this call returns without waiting.
        if (_reportExplorer?.InvokeRequired == true)
        {
          _reportExplorer.BeginInvoke(
            (MethodInvoker)delegate
            {
              _trackSelection.OnSelectChange(selectionContainer);
            });
          return;
        }
        _trackSelection.OnSelectChange(selectionContainer);
      }

      private ITrackSelection _trackSelection;

      /// <summary>
      /// Uses the selection container of the active EditorPane when there is one, so the explorer
      /// and the designer share it; otherwise a new empty container is made.
      /// </summary>
      private SelectionContainer SelectionContainer => (_activeDocumentDesc.XmlBasedReportDesigner as EditorPane)?.SelectionContainer
        ?? new SelectionContainer(false, false);

      /// <summary>
      /// Section kinds return every component in the host's container unfiltered. PageXml goes
      /// through the package's FilterSelectableComponents. For example, a fixed-page report with
      /// PageReport, Body, FixedPage and a TextBox leaves only the TextBox.
      /// </summary>
      private IComponent[] GetFilteredComponents(ActiveDocumentDescription description)
      {
        IComponent[] components;
        switch (description.Kind)
        {
          case ActiveDocumentKind.NotOurs:
            return new IComponent[0];
          case ActiveDocumentKind.SectionXml:
          case ActiveDocumentKind.SectionCode:
            return description.DesignerHost?.Container.Components.Cast<IComponent>().ToArray() ?? new IComponent[0];
          case ActiveDocumentKind.PageXml:
            components = description.DesignerHost?.Container.Components.Cast<IComponent>().ToArray() ?? new IComponent[0];
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
        // Reached only for PageXml; the root component is cast to PageReport so IsFpl can decide
        // which root types to hide.
        var isFpl = PropertyFilterImpl.IsFpl((PageReport)description.Component);
        return _packageService.FilterSelectableComponents(components, isFpl);
      }

      protected override void Dispose(bool disposing)
      {
        if (disposing && _reportExplorer != null)
        {
          VsThemeManager.Instance?.RemoveControl(_reportExplorer);
        }
        base.Dispose(disposing);
      }
    }

    [Guid("F1E87A4E-3A56-4B69-9336-188B187A57EF")]
    private sealed class ReportsLibraryWindowPane : ToolWindowPane
    {
      /// <summary>
      /// Reports library control; it shares _reportsLibraryService with LoadReports.
      /// </summary>
      private readonly ReportsLibrary _reportsLibraryControl;
      private IPackageService _packageService;
      /// <summary>
      /// Created with a null argument and filled later by LoadReports on a pool thread.
      /// </summary>
      private IReportsLibraryService _reportsLibraryService = new ReportsLibraryService(null);
      /// <summary>
      /// Cleared on the first update for one of our documents, so the library is loaded at most
      /// once through Update.
      /// </summary>
      private bool _needReportsLoad = true;

      public ReportsLibraryWindowPane()
        : this(null)
      {
      }

      public ReportsLibraryWindowPane(IServiceProvider serviceProvider)
        : base(serviceProvider)
      {
        _reportsLibraryControl = new ReportsLibrary
        {
          Name = "_reportsLibrary",
          Size = new System.Drawing.Size(800, 200),
          Dock = DockStyle.Fill,
          Location = new System.Drawing.Point(0, 0),
          TabIndex = 0,
          ReportDesigner = null,
          ReportsLibraryService = _reportsLibraryService,
        };

        VsThemeManager.Instance.AddControl(_reportsLibraryControl);
      }

      public override IWin32Window Window
      {
        get { return _reportsLibraryControl; }
      }

      public override void OnToolWindowCreated()
      {
        if (Package != null)
          _packageService = (IPackageService)Package;
        base.OnToolWindowCreated();
        Caption = Resources.ReportsLibraryCaption;
      }

      public bool Enabled
      {
        get => _reportsLibraryControl.Enabled;
        set => _reportsLibraryControl.Enabled = value;
      }

      /// <summary>
      /// The first non-NotOurs description clears the load flag. The library is loaded only if the
      /// frame reports visible at that moment (IsVisible returns 0, which is S_OK); if it is hidden
      /// then, Update does not try again.
      /// </summary>
      public void Update(ActiveDocumentDescription activeDocumentDescription)
      {
        if (_needReportsLoad && activeDocumentDescription.Kind != ActiveDocumentKind.NotOurs)
        {
          _needReportsLoad = false;
          if (Frame is IVsWindowFrame frame && frame.IsVisible() == 0)
            LoadReports();
        }

        // Wraps the designer host as parent, so the library control resolves designer services
        // through it; for NotOurs the parent is null.
        ServiceContainer serviceContainer = new ServiceContainer(activeDocumentDescription.DesignerHost);
        switch (activeDocumentDescription.Kind)
        {
          case ActiveDocumentKind.NotOurs:
            _reportsLibraryControl.ReportDesigner = null;
            // A null filter clears the report-type filter; ServiceProvider keeps its previous
            // value for NotOurs.
            _reportsLibraryControl.SetReportTypeFilter(null);
            break;
          case ActiveDocumentKind.SectionXml:
          case ActiveDocumentKind.SectionCode:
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
      /// Uses the "ReportPartsDirectory" setting when it is non-empty, otherwise the service's
      /// default folder. It clears the library and queues LoadFromFolder on the thread pool with
      /// the path as state, so loading does not block the UI thread.
      /// </summary>
      private void LoadReports()
      {
        string path = ReportsLibraryService.DefaultReportsPath;
        ReportingConfiguration configuration = new ReportingConfiguration(new DesignerConfigurationProvider());
        if (!string.IsNullOrEmpty(configuration.Settings["ReportPartsDirectory"]))
          path = configuration.Settings["ReportPartsDirectory"];

        _reportsLibraryService?.Clear();
        // The lambda reads the field when it runs, so if the pane was disposed first and the field
        // set to null, the load is skipped.
        ThreadPool.QueueUserWorkItem(state => _reportsLibraryService?.LoadFromFolder((string)state), path);
      }

      protected override void Dispose(bool disposing)
      {
        if (disposing)
        {
          if (_reportsLibraryControl != null)
            VsThemeManager.Instance?.RemoveControl(_reportsLibraryControl);
          // Nulling the service lets any still-queued load see null and do nothing.
          _reportsLibraryService = null;
        }
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Menu command service from InitializeAsync; when it is null, BackgroundThreadInitialization
    /// adds no commands at all.
    /// </summary>
    private OleMenuCommandService _mcs;
    #endregion

    #region GroupEditor, ReportExplorer, LayerList, ReportsLibrary tool windows

    /// <summary>
    /// Tool-window panes are created lazily by the Update* methods and by the Show/Toggle handlers,
    /// and are disposed and nulled in Dispose.
    /// </summary>
    private ReportExplorerWindowPane _reportExplorerWindowPane;
    private LayerListWindowPane _layerListWindowPane;
    private GroupEditorWindowPane _groupEditorWindowPane;
    private ReportsLibraryWindowPane _reportsLibraryWindowPane;
    private EditorFactory _editorFactory;
    private DTE _dte;
    /// <summary>
    /// Set when InitializeAsync finds no DTE; Dispose then skips all package cleanup.
    /// </summary>
    private bool _nothingToDispose;
    /// <summary>
    /// Enabled state applied to each tool window on every Update* call; OnModeChange sets it true
    /// only in design mode.
    /// </summary>
    private bool _toolWindowEnableDefault;
    private IVsDebugger _debugger;
    private IVsSolutionBuildManager _solutionBuildManager;
    private IVsUIShell _vsUiShell;
    private IUIService _uiService;
    private IComponentModel _componentModel;
    /// <summary>
    /// Cookies returned by the Advise calls in SubscribeToVisualStudioEvents;
    /// UnsubscribeFromVisualStudioEvents must pass the same values back.
    /// </summary>
    private uint _debuggerEventsCookie;
    private uint _solutionEventsCookie;
    /// <summary>
    /// Last snapshot seen; starts as Empty and is compared with each fresh snapshot on idle.
    /// </summary>
    private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;
    /// <summary>
    /// Used as a set of designer hosts: AddHost stores keys with null values, and the debugger and
    /// build events iterate the keys.
    /// </summary>
    private readonly Hashtable _designerHosts = new Hashtable();

    /// <summary>
    /// Toolbox tab names removed before each InitToolbox call, so the active designer can rebuild
    /// them without duplicates.
    /// </summary>
    internal static readonly string[] ToolboxCategories;

    #endregion

    #region Package members

    /// <summary>
    /// Runs once before any instance is created: fills the toolbox category names, injects embedded
    /// resources into the Resources type and installs an assembly resolver.
    /// </summary>
    static ArVsPackage14()
    {
      ToolboxCategories = new[]
      {
        Resources.QuaveRenTabName,
        Resources.DataDynamicsReportsTabName,
        Resources.RdlReportsTabName
      };

      EmbeddedResourceManager.InjectTo(typeof(Resources));

      AppDomain.CurrentDomain.AssemblyResolve += (o, args) =>
      {
        // If AssemblyResolve handler returns an assembly with a version
        // different from that requested, .NET Framework raises an exception about it.
        // To avoid this, return an assembly only if it's requested from an expected AssemblyFile.
        if (!args.Name.StartsWith("GrapeCity.QuaveRen.VisualStudio,"))
          return null;

        // Any requested version of this package's assembly name is answered with the already
        // loaded assembly; other names return null so other resolvers can run.
        return typeof(ArVsPackage14).Assembly;
      };
    }

    #endregion

    #region IVsInstalledProduct

    /// <summary>
    /// IVsInstalledProduct members return 0 (S_OK) and hand Visual Studio resource ids and strings
    /// for the splash screen and About box.
    /// </summary>
    public int IdBmpSplash(out uint pIdBmp)
    {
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
      // Same icon resource id as IconResourceID in the InstalledProductRegistration attribute.
      pIdIco = 400;
      return 0;
    }

    public int ProductID(out string pbstrPID)
    {
      // Same version string as the InstalledProductRegistration attribute; the two are kept in
      // sync by hand.
      pbstrPID = "14.2.20743.0";
      return 0;
    }

    public int OfficialName(out string pbstrName)
    {
      pbstrName = Resources.OfficialName;
      return 0;
    }

    #endregion

    #region IVsDebuggerEvents

    /// <summary>
    /// Maps the debugger mode to DebugMode, notifies every registered host that offers
    /// IVsPackageIntegration, then enables the tool windows only in design mode. A value that is
    /// not exactly one of the three cases, such as one with extra flag bits, is treated as Design.
    /// </summary>
    int IVsDebuggerEvents.OnModeChange(DBGMODE dbgmodeNew)
    {
      DebugMode mode = DebugMode.Design;
      switch (dbgmodeNew)
      {
        case DBGMODE.DBGMODE_Design: mode = DebugMode.Design; break;
        case DBGMODE.DBGMODE_Run: mode = DebugMode.Run; break;
        case DBGMODE.DBGMODE_Break: mode = DebugMode.Break; break;
      }

      foreach (IDesignerHost designerHost in _designerHosts.Keys)
      {
        if (designerHost.GetService(typeof(IVsPackageIntegration)) is IVsPackageIntegration packageIntegration)
        {
          packageIntegration.OnDebugModeChanged(mode);
        }
      }

      // Stored so that tool windows created later pick up the same state in UpdateReportExplorer
      // and its siblings.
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

    #endregion

    #region IVsUpdateSolutionEvents

    int IVsUpdateSolutionEvents.OnActiveProjectCfgChange(IVsHierarchy pIVsHierarchy)
    {
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Called when a solution build starts; every registered host offering IVsPackageIntegration is
    /// told via OnSolutionBuilding. pfCancelUpdate is never touched, so the build is not cancelled
    /// here.
    /// </summary>
    int IVsUpdateSolutionEvents.UpdateSolution_Begin(ref int pfCancelUpdate)
    {
      foreach (IDesignerHost designerHost in _designerHosts.Keys)
      {
        if (designerHost.GetService(typeof(IVsPackageIntegration)) is IVsPackageIntegration packageIntegration)
        {
          packageIntegration.OnSolutionBuilding();
        }
      }

      return VSConstants.S_OK;
    }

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

    #region Constructor

    /// <summary>
    /// Empty on purpose: all setup happens in InitializeAsync, once shell services can be fetched.
    /// </summary>
    public ArVsPackage14()
    {
    }
    #endregion

    #region Initialization

    /// <summary>
    /// Switches to the main thread first, because DTE and the shell services are COM objects used
    /// from the UI thread. Without a DTE the package marks itself as having nothing to dispose and
    /// stops, leaving commands, events and tool windows unregistered.
    /// </summary>
    protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
    {
      await this.JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);

      _dte = await GetServiceAsync(typeof(DTE)) as DTE;
      if (_dte == null)
      {
        _nothingToDispose = true;
        return;
      }

      // Any of these services may come back null; later code checks each before use, and a null
      // menu service stops BackgroundThreadInitialization entirely.
      _mcs = await GetServiceAsync(typeof(IMenuCommandService)) as Microsoft.VisualStudio.Shell.OleMenuCommandService;

      _debugger = await GetServiceAsync(typeof(IVsDebugger)) as IVsDebugger;
      _solutionBuildManager = await GetServiceAsync(typeof(IVsSolutionBuildManager)) as IVsSolutionBuildManager;
      _vsUiShell = await GetServiceAsync(typeof(SVsUIShell)) as IVsUIShell;
      _uiService = await GetServiceAsync(typeof(IUIService)) as IUIService;
      _componentModel = await GetServiceAsync(typeof(SComponentModel)) as IComponentModel;

      await InitializeAsyncImpl(this);
    }

    /// <summary>
    /// Despite the name, the setup runs synchronously on the current thread, which is the main
    /// thread after InitializeAsync switched to it.
    /// </summary>
    private static Task InitializeAsyncImpl(ArVsPackage14 package)
    {
      package.BackgroundThreadInitialization();
      return Task.CompletedTask;
    }


    /// <summary>
    /// The package service is registered before the editor factory, so editors created by the
    /// factory can resolve IPackageService. Event subscriptions come before idle monitoring, so the
    /// debug-mode state is set before the first tool-window update.
    /// </summary>
    private void BackgroundThreadInitialization()
    {
      if (_mcs == null)
        return;

      ((IServiceContainer)this).AddService(typeof(IPackageService), this, true);
      _editorFactory = new EditorFactory(this);
      RegisterEditorFactory(_editorFactory);
      AddCommands(_mcs);
      SubscribeToVisualStudioEvents();
      StartMonitoringActiveDocumentChange();
    }

    #endregion

    #region Initialize Document Description and Tracking Selection Changes

    /// <summary>
    /// The handler runs each time the WinForms message loop goes idle and swallows every exception,
    /// so a failing snapshot never reaches the message loop. It is never removed.
    /// </summary>
    private void StartMonitoringActiveDocumentChange()
    {
      Application.Idle += (a, b) =>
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
    /// Reading ActiveDocument can throw ArgumentException, which is treated as no active document.
    /// A new snapshot is built on every call, but everything after the Equals check runs only when
    /// the active document or its designer objects changed.
    /// </summary>
    private void UpdateActiveDocumentDescription(DTE dte)
    {
      if (dte == null)
        return;
      Document doc;
      try
      {
        doc = dte.ActiveDocument;
      }
      catch (ArgumentException)
      {
        doc = null;
      }
      var desc = new ActiveDocumentDescription(this, doc);
      if (_activeDocumentDesc.Equals(desc))
        return;

      _activeDocumentDesc = desc;
      // The command processor wraps the component designer's "CommandProcessor" property; with no
      // designer, a processor is still built around a null value.
      this._commandProcessor = new CommandProcessor(_activeDocumentDesc?.ComponentDesigner?.GetProperty<IDesigner>("CommandProcessor"));

      // For our designers with an IMiddleToolboxService, the three report tabs are removed and
      // InitToolbox is asked to fill them again for the newly active document.
      if (_activeDocumentDesc.ARDesignerService != null)
      {
        var toolboxService = _activeDocumentDesc.GetService<IToolboxService>() as IMiddleToolboxService;
        if (toolboxService != null)
        {
          foreach (string category in ToolboxCategories)
            toolboxService.RemoveCategory(category);
          _activeDocumentDesc.ARDesignerService.InitToolbox();
        }
      }
      // These calls also create each tool window on first use, so tool windows come into existence
      // on the first document change even before the user opens them.
      UpdateReportExplorer(_activeDocumentDesc);
      UpdateLayerList(_activeDocumentDesc);
      UpdateGroupEditor(_activeDocumentDesc);
      UpdateReportsLibrary(_activeDocumentDesc);
    }

    /// <summary>
    /// Creates the pane if needed, returns quietly if creation failed, reapplies the debug-mode
    /// enabled state, then hands it the snapshot. The three methods below follow the same steps for
    /// their panes.
    /// </summary>
    private void UpdateReportExplorer(ActiveDocumentDescription activeDocumentDescription)
    {
      if (_reportExplorerWindowPane == null)
        _reportExplorerWindowPane = CreateToolWindow<ReportExplorerWindowPane>();
      if (_reportExplorerWindowPane == null)
        return;
      _reportExplorerWindowPane.Enabled = _toolWindowEnableDefault;
      if (activeDocumentDescription == null)
        return;
      _reportExplorerWindowPane.Update(activeDocumentDescription);
    }

    private void UpdateLayerList(ActiveDocumentDescription activeDocumentDescription)
    {
      if (_layerListWindowPane == null)
        _layerListWindowPane = CreateToolWindow<LayerListWindowPane>();
      if (_layerListWindowPane == null)
        return;
      _layerListWindowPane.Enabled = _toolWindowEnableDefault;
      if (activeDocumentDescription == null)
        return;
      _layerListWindowPane.Update(activeDocumentDescription);
    }

    private void UpdateGroupEditor(ActiveDocumentDescription activeDocumentDescription)
    {
      if (_groupEditorWindowPane == null)
        _groupEditorWindowPane = CreateToolWindow<GroupEditorWindowPane>();
      if (_groupEditorWindowPane == null)
        return;
      _groupEditorWindowPane.Enabled = _toolWindowEnableDefault;
      if (activeDocumentDescription == null)
        return;
      _groupEditorWindowPane.Update(activeDocumentDescription);
    }

    private void UpdateReportsLibrary(ActiveDocumentDescription activeDocumentDescription)
    {
      if (_reportsLibraryWindowPane == null)
        _reportsLibraryWindowPane = CreateToolWindow<ReportsLibraryWindowPane>();
      if (_reportsLibraryWindowPane == null)
        return;
      _reportsLibraryWindowPane.Enabled = _toolWindowEnableDefault;
      if (activeDocumentDescription == null)
        return;
      _reportsLibraryWindowPane.Update(activeDocumentDescription);
    }

    #endregion

    #region VS event subscription

    /// <summary>
    /// Advises debugger and build events with this package as sink, then reads the current debugger
    /// mode and applies it via OnModeChange, so tool windows start in the right enabled state.
    /// </summary>
    private void SubscribeToVisualStudioEvents()
    {
      IVsDebugger dbg = _debugger;
      if (dbg != null)
      {
        int hr = _debugger.AdviseDebuggerEvents(this, out _debuggerEventsCookie);
      }

      // If GetMode fails, or _debugger is null and the call throws, the exception is swallowed and
      // mode[0] keeps its default value, which OnModeChange treats as Design.
      DBGMODE[] mode = new DBGMODE[1];
      try
      {
        ErrorHandler.ThrowOnFailure(_debugger.GetMode(mode));
      }
      catch (Exception)
      {
      }
      ((IVsDebuggerEvents)this).OnModeChange(mode[0]);

      if (_solutionBuildManager != null)
      {
        _solutionBuildManager.AdviseUpdateSolutionEvents(this, out _solutionEventsCookie);
      }
    }

    /// <summary>
    /// Passes back the cookies saved at subscription; skipped for any service that was never
    /// obtained.
    /// </summary>
    private void UnsubscribeFromVisualStudioEvents()
    {
      IVsDebugger dbg = _debugger;
      if (dbg != null)
      {
        _debugger.UnadviseDebuggerEvents(_debuggerEventsCookie);
      }

      if (_solutionBuildManager != null)
      {
        _solutionBuildManager.UnadviseUpdateSolutionEvents(_solutionEventsCookie);
      }
    }

    #endregion

    #region IDisposable

    /// <summary>
    /// When initialization bailed out, nothing here runs. Otherwise it removes the shared tool
    /// strip from the theme manager, disposes and nulls each tool window and the editor factory,
    /// unadvises events and resets the snapshot to Empty.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && !_nothingToDispose)
      {
        VsThemeManager.Instance?.RemoveControl(ColorableToolStrip.Instance);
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
    #endregion

    #region Tools

    /// <summary>
    /// Returns the existing pane if Visual Studio already has one, or creates it only once the
    /// shell reports a non-zero dialog-owner window. Any exception, missing shell or zero owner
    /// handle yields null, which the Update* callers treat as "skip for now" and retry on the next
    /// change.
    /// </summary>
    private T CreateToolWindow<T>() where T : ToolWindowPane
    {
      try
      {
        if (_vsUiShell == null)
          return default(T);

        // The DPI scope covers creation, so the pane's WinForms control is laid out as
        // system-aware.
        using (DpiAwareness.EnterDpiScope(DpiAwarenessContext.SystemAware))
        {
          T toolWindow = (T)FindToolWindow(typeof(T), 0, false);
          if (toolWindow != null)
            return toolWindow;

          _vsUiShell.GetDialogOwnerHwnd(out var owner);
          if (owner == IntPtr.Zero)
            return null;

          // The pane receives a service provider built from the DTE's COM service provider.
          toolWindow = (T)CreateToolWindow(typeof(T), 0, new Microsoft.VisualStudio.Shell.ServiceProvider(_dte as Microsoft.VisualStudio.OLE.Interop.IServiceProvider));
          return toolWindow;
        }
      }
      catch (Exception)
      {
      }
      return default(T);
    }
    #endregion

    #region Commands
    /// <summary>
    /// Registers the tool-window and conversion commands, then the four combos. Each combo starts
    /// disabled and is enabled in its BeforeQueryStatus handler; its Fill command needs no status
    /// handler.
    /// </summary>
    private void AddCommands(OleMenuCommandService mcs)
    {
      var cmd = new OleMenuCommand(OnShowReportExplorerToolWindow, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidShowReportExplorerToolWindow));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnShowLayerListToolWindow, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidShowLayerListToolWindow));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnShowGroupEditorToolWindow, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidShowGroupEditorToolWindow));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnShowReportsLibraryToolWindow, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidShowReportsLibraryToolWindow));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnToogleExplorerToolWindow, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidToggleReportExplorerToolWindow));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnToogleLayerListToolWindow, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidToggleLayerListToolWindow));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnToggleGroupEditorToolWindow, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidToggleGroupEditorWindow));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnToggleReportsLibraryToolWindow, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidToggleReportsLibraryToolWindow));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnConvertReport, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidConvertARFileCommand));
      mcs.AddCommand(cmd);

      cmd = new OleMenuCommand(OnFontCombo, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidFontCombo)) { Enabled = false };
      cmd.BeforeQueryStatus += OnFontComboQueryStatus;
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnFontComboFill, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidFontComboFill));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnSizeCombo, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidSizeCombo)) { Enabled = false };
      cmd.BeforeQueryStatus += OnSizeComboQueryStatus;
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnSizeComboFill, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidSizeComboFill));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnStyleCombo, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidStyleCombo)) { Enabled = false };
      cmd.BeforeQueryStatus += OnStyleComboQueryStatus;
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnStyleComboFill, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidStyleComboFill));
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnZoomCombo, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidZoomCombo)) { Enabled = false };
      cmd.BeforeQueryStatus += OnZoomComboBeforeQueryStatus;
      mcs.AddCommand(cmd);
      cmd = new OleMenuCommand(OnZoomComboFill, new CommandID(GuidList.guidARVsPackageCmdSet, cmdidZoomComboFill));
      mcs.AddCommand(cmd);

      AddSimpleCommands(mcs);
    }

    /// <summary>
    /// Each call binds a command id to a DesignerAction. The checked variant also reports a pressed
    /// state for toggles such as bold or alignment, while the other variant reports only enabled.
    /// </summary>
    private void AddSimpleCommands(OleMenuCommandService mcs)
    {
      AddCommandWithoutCheckedState(mcs, 44, (DesignerAction)12);
      AddCommandWithoutCheckedState(mcs, 1792, (DesignerAction)74);
      AddCommandWithoutCheckedState(mcs, 1793, (DesignerAction)73);
      AddCommandWithCheckedState(mcs, cmdidFormatFontBold, DesignerAction.FormatFontBold);
      AddCommandWithCheckedState(mcs, cmdidFormatFontItalic, DesignerAction.FormatFontItalic);
      AddCommandWithCheckedState(mcs, cmdidFormatFontUnderline, DesignerAction.FormatFontUnderline);
      AddCommandWithoutCheckedState(mcs, cmdidFormatFontForeColor, DesignerAction.ForeColorDlg);
      AddCommandWithoutCheckedState(mcs, cmdidFormatFontBackColor, DesignerAction.BackColorDlg);
      AddCommandWithCheckedState(mcs, cmdidFormatFontAlignLeft, DesignerAction.FormatTextAlignLeft);
      AddCommandWithCheckedState(mcs, cmdidFormatFontAlignCenter, DesignerAction.FormatTextAlignCenter);
      AddCommandWithCheckedState(mcs, cmdidFormatFontAlignRight, DesignerAction.FormatTextAlignRight);
      AddCommandWithCheckedState(mcs, cmdidFormatFontAlignJustify, DesignerAction.FormatTextAlignJustify);
      AddCommandWithCheckedState(mcs, cmdidListStandardBulleted, DesignerAction.FormatRTFBullets);
      AddCommandWithoutCheckedState(mcs, cmdidListIndent, DesignerAction.FormatRTFIndent);
      AddCommandWithoutCheckedState(mcs, cmdidListOutdent, DesignerAction.FormatRTFOutdent);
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
    /// The command runs the action with a null value. Before each menu or toolbar refresh, the
    /// enabled state is asked of the active designer; any exception during that query simply
    /// disables the command.
    /// </summary>
    private void AddCommandWithoutCheckedState(OleMenuCommandService mcs, uint commandID, DesignerAction action)
    {
      CommandID menuCmd = new CommandID(GuidList.guidARVsPackageCmdSet, (int)commandID);
      OleMenuCommand mc = new OleMenuCommand((s, a) => ExecuteAction(action, null), menuCmd)
      {
        Enabled = false
      };
      mc.BeforeQueryStatus += (s, a) =>
      {
        try
        {
          ((OleMenuCommand)s).Enabled = QueryActionEnabled(action);
        }
        catch (Exception)
        {
          ((OleMenuCommand)s).Enabled = false;
        }
      };
      mcs.AddCommand(mc);
    }

    /// <summary>
    /// Like AddCommandWithoutCheckedState, but the status handler also sets Checked from
    /// QueryActionChecked, and an exception clears both flags.
    /// </summary>
    private void AddCommandWithCheckedState(OleMenuCommandService mcs, uint commandID, DesignerAction action)
    {
      CommandID menuCmd = new CommandID(GuidList.guidARVsPackageCmdSet, (int)commandID);
      OleMenuCommand mc = new OleMenuCommand((s, a) => ExecuteAction(action, null), menuCmd)
      {
        Enabled = false
      };
      mc.BeforeQueryStatus += (s, a) =>
      {
        try
        {
          ((OleMenuCommand)s).Enabled = QueryActionEnabled(action);
          ((OleMenuCommand)s).Checked = QueryActionChecked(action);
        }
        catch (Exception)
        {
          ((OleMenuCommand)s).Enabled = false;
          ((OleMenuCommand)s).Checked = false;
        }
      };
      mcs.AddCommand(mc);
    }
    #endregion

    #region Commands handling

    #region Tool windows

    /// <summary>
    /// The pane is refreshed with the current snapshot before showing. The field is reassigned
    /// because ShowToolWindow may create the pane when it did not exist yet.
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
    /// A null pane is created via FindToolWindow with create set to true, and a failure throws.
    /// Show errors from the frame are turned into exceptions by ThrowOnFailure.
    /// </summary>
    private T ShowToolWindow<T>(T toolWindow) where T : ToolWindowPane
    {
      using (DpiAwareness.EnterDpiScope(DpiAwarenessContext.SystemAware))
      {
        if (toolWindow == null)
        {
          // Get the instance number 0 of this tool window. This window is single instance so this instance
          // is actually the only one.
          // The last flag is set to true so that if the tool window does not exist it will be created.
          toolWindow = (T)this.FindToolWindow(typeof(T), 0, true);
          if (toolWindow == null)
          {
            throw new Exception("Failed to create tool window ");
          }
        }
        ErrorHandler.ThrowOnFailure(((IVsWindowFrame)toolWindow.Frame).Show());
      }
      return toolWindow;
    }

    /// <summary>
    /// IsVisible returns 0 (S_OK) when the frame is visible, so a visible pane is hidden. A hidden
    /// or still-null pane goes through ShowToolWindow, which can create it.
    /// </summary>
    private T ToggleToolWindow<T>(T toolWindow) where T : ToolWindowPane
    {
      if (toolWindow != null && ((IVsWindowFrame)toolWindow.Frame).IsVisible() == 0)
        ((IVsWindowFrame)toolWindow.Frame).Hide();
      else
        return ShowToolWindow(toolWindow);
      return toolWindow;
    }

    #endregion

    #region Convert

    /// <summary>
    /// Needs both DTE and the UI service; the component model may be null and is passed through as
    /// is.
    /// </summary>
    private void OnConvertReport(object sender, EventArgs e)
    {
      if (_dte == null || _uiService == null)
        return;

#pragma warning disable CS0612 // Type or member is obsolete
      ConvertReport(_dte, _uiService, _componentModel);
#pragma warning restore CS0612 // Type or member is obsolete
    }

#pragma warning disable CS0612 // Type or member is obsolete
    /// <summary>
    /// The converter is disposed right after it runs. The snapshot is then refreshed at once
    /// instead of waiting for the next idle tick.
    /// </summary>
    internal void ConvertReport(DTE dte, IUIService uiService, IComponentModel componentModel)
#pragma warning restore CS0612 // Type or member is obsolete
    {
      using (ReportConverter convert = new ReportConverter(dte, uiService, componentModel, GrapeCity.QuaveRen.VisualStudio.Converter.ProcessingMode.MinAr6Update))
      {
        convert.RunConverter();
      }

      UpdateActiveDocumentDescription(dte);
    }
    #endregion

    #region Comboboxes

    /// <summary>
    /// Follows the VS combo protocol: a non-null InValue means the user picked or typed a value,
    /// and a non-zero OutValue asks for the current text. A new name runs FormatFontName; picking
    /// "Arial" while the cache already holds "Arial" does nothing. A query reads the designer's
    /// value into the cache and writes it as a VARIANT.
    /// </summary>
    private void OnFontCombo(object sender, EventArgs e)
    {
      OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
      if (eventArgs == null)
        return;

      if (eventArgs.InValue != null)
      {
        string value = eventArgs.InValue as string;
        if (value != null && value != _selectedFontName)
        {
          _selectedFontName = value;
          ExecuteAction(DesignerAction.FormatFontName, _selectedFontName);
        }
      }
      if (eventArgs.OutValue != IntPtr.Zero)
      {
        _selectedFontName = (string)QueryActionValue(DesignerAction.FormatFontName);
        Marshal.GetNativeVariantForObject(_selectedFontName, eventArgs.OutValue);
      }
    }

    private void OnFontComboQueryStatus(object sender, EventArgs e)
    {
      ((OleMenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.FormatFontName);
    }

    /// <summary>
    /// The item list comes from a static property shared by all designers, not from the active
    /// document; a null list leaves the output untouched.
    /// </summary>
    private static void OnFontComboFill(object sender, EventArgs e)
    {
      if (!(e is OleMenuCmdEventArgs eventArgs))
        return;
      string[] fonts = Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.FontNames;
      if (fonts != null)
        Marshal.GetNativeVariantForObject(fonts, eventArgs.OutValue);
    }

    /// <summary>
    /// Same get/set protocol as the font combo, cached in _selectedFontSize and applied through
    /// FormatFontSize.
    /// </summary>
    private void OnSizeCombo(object sender, EventArgs e)
    {
      OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
      if (eventArgs == null)
        return;

      if (eventArgs.InValue != null)
      {
        string value = eventArgs.InValue as string;
        if (value != null && value != _selectedFontSize)
        {
          _selectedFontSize = value;
          ExecuteAction(DesignerAction.FormatFontSize, _selectedFontSize);
        }
      }
      if (eventArgs.OutValue != IntPtr.Zero)
      {
        _selectedFontSize = (string)QueryActionValue(DesignerAction.FormatFontSize);
        Marshal.GetNativeVariantForObject(_selectedFontSize, eventArgs.OutValue);
      }
    }

    private void OnSizeComboQueryStatus(object sender, EventArgs e)
    {
      ((OleMenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.FormatFontName);
    }

    /// <summary>
    /// Font sizes also come from a static list shared by all designers.
    /// </summary>
    private static void OnSizeComboFill(object sender, EventArgs e)
    {
      if (!(e is OleMenuCmdEventArgs eventArgs))
        return;
      var sizes = Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.FontSizeArray;
      if (sizes != null)
        Marshal.GetNativeVariantForObject(sizes, eventArgs.OutValue);
    }

    /// <summary>
    /// Same protocol as the font combo, applied through FormatStyle.
    /// </summary>
    private void OnStyleCombo(object sender, EventArgs e)
    {
      OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
      if (eventArgs == null)
        return;

      if (eventArgs.InValue != null)
      {
        string value = eventArgs.InValue as string;
        if (value != null && value != _selectedStyle)
        {
          _selectedStyle = value;
          ExecuteAction(DesignerAction.FormatStyle, _selectedStyle);
        }
      }
      if (eventArgs.OutValue != IntPtr.Zero)
      {
        _selectedStyle = (string)QueryActionValue(DesignerAction.FormatStyle);
        Marshal.GetNativeVariantForObject(_selectedStyle, eventArgs.OutValue);
      }
    }

    private void OnStyleComboQueryStatus(object sender, EventArgs e)
    {
      ((OleMenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.FormatStyle);
    }

    /// <summary>
    /// Unlike the other Fill handlers, this one is per document: style sheets come from the active
    /// document's integration service, and nothing is written when there is none.
    /// </summary>
    private void OnStyleComboFill(object sender, EventArgs e)
    {
      if (!(e is OleMenuCmdEventArgs eventArgs) || _activeDocumentDesc.PackageIntegrationService == null)
        return;
      string[] styles = _activeDocumentDesc.GetStyleSheets();
      if (styles != null)
        Marshal.GetNativeVariantForObject(styles, eventArgs.OutValue);
    }

    private static void OnZoomComboFill(object sender, EventArgs e)
    {
      if (!(e is OleMenuCmdEventArgs eventArgs))
        return;
      string[] zoomLevels = Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.ZoomLevels;
      if (zoomLevels != null)
        Marshal.GetNativeVariantForObject(zoomLevels, eventArgs.OutValue);
    }

    /// <summary>
    /// Same protocol as the other combos, applied through ZoomValue.
    /// </summary>
    private void OnZoomCombo(object sender, EventArgs e)
    {
      OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
      if (eventArgs == null)
        return;

      if (eventArgs.InValue != null)
      {
        string value = eventArgs.InValue as string;
        if (value != null && value != _selectedZoomLevel)
        {
          _selectedZoomLevel = value;
          ExecuteAction(DesignerAction.ZoomValue, _selectedZoomLevel);
        }
      }
      if (eventArgs.OutValue != IntPtr.Zero)
      {
        _selectedZoomLevel = (string)QueryActionValue(DesignerAction.ZoomValue);
        Marshal.GetNativeVariantForObject(_selectedZoomLevel, eventArgs.OutValue);
      }
    }

    private void OnZoomComboBeforeQueryStatus(object sender, EventArgs e)
    {
      ((OleMenuCommand)sender).Enabled = QueryActionEnabled(DesignerAction.ZoomValue);
    }
    #endregion
    #endregion

    #region Service

    /// <summary>
    /// Last value each combo showed or applied. It lets a repeated pick of the same value skip the
    /// designer action, and is refreshed whenever VS queries the combo.
    /// </summary>
    private string _selectedFontName;
    private string _selectedStyle;
    private string _selectedFontSize;
    private string _selectedZoomLevel;

    /// <summary>
    /// Empty string when no DTE was obtained.
    /// </summary>
    string IPackageService.Version => _dte == null ? string.Empty : _dte.Version;

    /// <summary>
    /// Joins every message with a CRLF after each and writes the result to the Output window's
    /// active pane in one call. Nothing is written without a DTE or an active pane, and any
    /// exception, including a non-string entry in errors, is swallowed.
    /// </summary>
    void IPackageService.OutputWindow(ArrayList errors)
    {
      try
      {
        if (_dte == null)
          return;

        OutputWindowPane pane = null;
        EnvDTE.Window window = _dte.Windows.Item(EnvDTE.Constants.vsWindowKindOutput);
        EnvDTE.OutputWindow outputWindow = window?.Object as EnvDTE.OutputWindow;
        if (outputWindow != null)
          pane = outputWindow.ActivePane;

        if (pane != null)
        {
          StringBuilder sb = new StringBuilder();
          foreach (string message in errors)
          {
            sb.Append(message + "\r\n");
          }

          pane.OutputString(sb.ToString());
        }
      }
      catch { }
    }

    IThemeManager IPackageService.ThemeManager => VsThemeManager.Instance;

    /// <summary>
    /// Runs the callback inside a system-aware DPI scope, the same scope used when creating tool
    /// windows.
    /// </summary>
    void ICodeDomPackageService.RunInSystemAwareDpiScope(Action action)
    {
      using (DpiAwareness.EnterDpiScope(DpiAwarenessContext.SystemAware))
      {
        action();
      }
    }

    /// <summary>
    /// Null and already-registered hosts are ignored, so repeated calls for one host leave one
    /// entry.
    /// </summary>
    void IPackageService.AddHost(IDesignerHost host)
    {
      if (host == null)
        return;

      if (_designerHosts.Contains(host))
        return;

      _designerHosts.Add(host, null);
    }

    /// <summary>
    /// Unknown or null hosts are ignored; after removal the host gets no more debugger or build
    /// notifications.
    /// </summary>
    void IPackageService.RemoveHost(IDesignerHost host)
    {
      if (host == null)
        return;

      if (!_designerHosts.Contains(host))
        return;

      _designerHosts.Remove(host);
    }

    /// <summary>
    /// Asks the shell to refresh command status; passing 1 requests an immediate refresh instead of
    /// a deferred one.
    /// </summary>
    void IPackageService.UpdateCommandUI(bool immediateUpdate)
    {
      _vsUiShell?.UpdateCommandUI(immediateUpdate ? 1 : 0);
    }

    void IPackageService.AddReference(IDesignerHost host, string name)
    {
    }

    void IPackageService.AddWebReference(IDesignerHost host, string name)
    {
    }

    /// <summary>
    /// Adds the type's assembly, then its direct dependencies, to the project that owns the host's
    /// ProjectItem. GAC assemblies are added by full name, falling back to the file path; others by
    /// path. For example, a type in A.dll that references B and System, in a project already
    /// referencing System, adds A and B. Failures adding the main assembly are ignored.
    /// </summary>
    void ICodeDomPackageService.AddReference(IDesignerHost host, Type type)
    {
      Assembly assembly = type.Assembly;
      ProjectItem projectItem = host.GetService(typeof(ProjectItem)) as ProjectItem;
      if (projectItem == null)
        return;
      if (projectItem.ContainingProject == null)
        return;
      VSProject project = projectItem.ContainingProject.Object as VSProject;
      if (project == null)
        return;

      // Read before any reference is added, so only the direct references of this one assembly are
      // checked, not deeper dependencies.
      AssemblyName[] referencedAssemblies = assembly.GetReferencedAssemblies();
      try
      {
        string path = new Uri(assembly.EscapedCodeBase).LocalPath;
        if (assembly.GlobalAssemblyCache)
        {
          try
          {
            project.References.Add(assembly.FullName);
          }
          catch
          {
            project.References.Add(path);
          }
        }
        else
        {
          project.References.Add(path);
        }
      }
      catch { }

      ArrayList missingReferences = new ArrayList();
      foreach (AssemblyName assemblyName in referencedAssemblies)
      {
        bool found = false;
        foreach (Reference reference in project.References)
        {
          // Matches only the simple assembly name against existing references, so a reference with
          // another version still counts as found.
          if (assemblyName.Name.CompareTo(reference.Name) == 0)
          {
            found = true;
            break;
          }
        }
        if (!found)
          missingReferences.Add(assemblyName);
      }

      foreach (AssemblyName assemblyName in missingReferences)
      {
        Assembly referencedAssembly;
        try
        {
          // Dependencies that cannot be loaded are skipped; the rest are added by full name, or by
          // file path when that fails.
          referencedAssembly = Assembly.Load(assemblyName);
        }
        catch
        {
          continue;
        }
        try
        {
          project.References.Add(referencedAssembly.FullName);
        }
        catch
        {
          string path = new Uri(referencedAssembly.EscapedCodeBase).LocalPath;
          project.References.Add(path);
        }
      }
    }

    /// <summary>
    /// Saves all documents, returns if a build is already running, then builds each selected
    /// project with the active configuration. The final true waits for each build to finish, so the
    /// call blocks until all are done.
    /// </summary>
    void ICodeDomPackageService.BuildProject()
    {
      if (_dte == null)
        return;

      _dte.Documents.SaveAll();
      SolutionBuild solutionBuild = _dte.Solution.SolutionBuild;
      if (solutionBuild == null || solutionBuild.BuildState == vsBuildState.vsBuildStateInProgress)
        return;

      foreach (Project project in (Array)_dte.ActiveSolutionProjects)
      {
        solutionBuild.ActiveConfiguration.Activate();
        solutionBuild.BuildProject(solutionBuild.ActiveConfiguration.Name, project.UniqueName, true);
      }
    }

    /// <summary>
    /// The host argument is ignored; the path comes from ReferencePathHelper alone.
    /// </summary>
    string ICodeDomPackageService.GetBinPath(IDesignerHost host)
    {
      return ReferencePathHelper.GetReferencesPath();
    }

    bool ICodeDomPackageService.IsWebProject(IDesignerHost host)
    {
      return ProjectReferenceHelper.IsWebSiteProject(host);
    }
    #endregion

    void IPackageService.ExecuteCommand(string command)
    {
    }

    /// <summary>
    /// Fallback route for actions when the active document has no IARDesignerService; rebuilt on
    /// every snapshot change.
    /// </summary>
    private CommandProcessor _commandProcessor;

    /// <summary>
    /// Looks for the report definition service and invokes "action" via this service
    /// </summary>
    /// <param name="action"></param>
    /// <param name="value"></param>
    private void ExecuteAction(DesignerAction action, object value)
    {
      // Simple commands pass a null value; the combo handlers pass the chosen string.
      if (_activeDocumentDesc.ARDesignerService != null)
      {
        // Use reportdefinition service to determine type of report; then use correct report side to execute action.
        _activeDocumentDesc.ARDesignerService.ExecuteAction(action, value);
      }
      else
      {
        // The value is wrapped in a one-element array; with no processor, the action is silently
        // dropped.
        _commandProcessor?.ProcessMenuCommand(action, new[] { value });
      }
    }

    /// <summary>
    /// Looks for the report definition service and queries the state of "action" via this service
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    private bool QueryActionEnabled(DesignerAction action)
    {
      if (_activeDocumentDesc.ARDesignerService != null)
      {
        return _activeDocumentDesc.ARDesignerService.QueryActionEnabled(action);
      }

      // With neither a designer service nor a processor, every action reports disabled.
      return _commandProcessor?.GetCommandStateEnabled(action) ?? false;
    }

    /// <summary>
    /// Returns null when neither route is available; the combo handlers cast this result to string.
    /// </summary>
    private object QueryActionValue(DesignerAction action)
    {
      if (_activeDocumentDesc.ARDesignerService != null)
      {
        return _activeDocumentDesc.ARDesignerService.QueryActionValue(action);
      }

      return _commandProcessor?.GetCommandStateValue(action);
    }

    /// <summary>
    /// The fallback converts the processor's value with Convert.ToBoolean, so true or "True" gives
    /// true and null gives false. A value of a type that cannot convert throws
    /// InvalidCastException, which is reported as unchecked.
    /// </summary>
    private bool QueryActionChecked(DesignerAction action)
    {
      if (_activeDocumentDesc.ARDesignerService != null)
      {
        return _activeDocumentDesc.ARDesignerService.QueryActionChecked(action);
      }

      var value = _commandProcessor?.GetCommandStateValue(action);
      try
      {
        return value != null && Convert.ToBoolean(value);
      }
      catch (InvalidCastException)
      {
        return false;
      }
    }

    #region Filter selectable components

    /// <summary>
    /// Drops components whose exact runtime type is in the list, so subclasses stay in. For
    /// fixed-page reports, Body and FixedPage are hidden along with PageReport. Given {PageReport,
    /// Body, TextBox} with isFPL false, the result is {Body, TextBox}.
    /// </summary>
    public IComponent[] FilterSelectableComponents(IEnumerable<IComponent> allComponents, bool isFPL)
    {
      var typesToFilter = isFPL
        ? new[] { typeof(PageReport), typeof(Body), typeof(FixedPage) }
        : new[] { typeof(PageReport) };

      return allComponents
        .Where(component => !typesToFilter.Contains(component.GetType()))
        .ToArray();
    }
    #endregion
  }
}
