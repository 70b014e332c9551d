/*
 * Hosts a report viewer that previews the page report being edited in the designer. Initialize
 * creates the viewer, applies theme and site services, and subscribes to a notification service
 * whose DataChanged event marks the preview stale. Reload rebuilds the preview only when it is
 * stale. LoadReport reads the document text into a new PageReport, sets up resources, fonts and
 * project connection strings, wraps the report in a PageDocument and gives it to the viewer. The
 * control's own events pass on the document's data-source and credential lookups. Initialize must
 * run first, because it creates the viewer and stores the service provider that other members use.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Interfaces;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Documents.Text;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Viewer.Common.Model;
using FontInfo = GrapeCity.QuaveRen.Drawing.FontInfo;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;
using FontWeight = GrapeCity.QuaveRen.Drawing.FontWeight;
using FontDecoration = GrapeCity.QuaveRen.Drawing.FontDecoration;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    /// <summary>
    /// Preview tool window that wraps the viewer control and exposes it to the designer through
    /// ICorePreview and IContextSelector.
    /// </summary>
    internal sealed class CorePreview : UserControl, ICorePreview, IContextSelector
    {
        private IServiceProvider _serviceProvider;
        private QuaveRen.Viewer.Win.Viewer _previewControl;
        private PageReport _pageReport;
        /// <summary>
        /// Set to true by Initialize and by each DataChanged notification. Only a LoadReport call
        /// that reaches LoadDocument clears it, so after a failed load the next Reload tries again.
        /// </summary>
        private bool outOfSync;
        private IThemeManager ThemeManager { get; set; }

        public void Initialize(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            InitializeComponent();
            _previewControl.RefreshReport += OnRefreshReport;
            // The package service's theme manager is the default. A theme manager registered
            // directly with the provider replaces it.
            QuaveRen.Viewer.Win.Theming.IThemeManager designerThemeManager = (serviceProvider?.GetService(typeof(IPackageService)) as IPackageService)?.ThemeManager;

            ThemeManager = designerThemeManager;
            if (serviceProvider?.GetService(typeof(QuaveRen.Viewer.Win.Theming.IThemeManager)) is QuaveRen.Viewer.Win.Theming.IThemeManager previewThemeManager)
            {
                ThemeManager = previewThemeManager;
            }
            // The proxy site lets the viewer resolve designer services through the same provider.
            _previewControl.Site = new PreviewSiteProxy(serviceProvider, _previewControl);
            _previewControl.AnnotationDropDownVisible = false;
            _previewControl.TouchModeButtonVisibility = TouchModeButtonVisibility.Visible;
            // Set to true only when either theme manager was found.
            _previewControl.RunningInsideVisualStudio = ThemeManager != null;
            _previewControl.AutoBackgroundColor = false;
            _previewControl.UITheme = UITheme.Light;
            ThemeManager?.AddControl(_previewControl);
            outOfSync = true;
            AttachEvents();
            DesignerHelpers.UpdateThemeSettings(this);

            // The scrolling mode is copied only when an AR designer service is available;
            // otherwise the viewer keeps its own setting.
            if (!(serviceProvider.GetService(typeof(IARDesignerService)) is IARDesignerService ardService))
                return;

            _previewControl.ScrollingMode = ardService.ScrollingMode;

        }

        #region Public Interface

        /// <summary>
        /// Skips the rebuild when nothing has changed since the last successful load, so showing
        /// the preview again is cheap.
        /// </summary>
        public void Reload()
        {
            if (outOfSync)
                LoadReport(true);

            return;
        }

        internal void Cancel() => this._previewControl.CancelRender();

        public event LocateDataSourceEventHandler LocateDataSource;

        public event LocateCredentialsEventHandler LocateCredentials;

        public event Action RefreshReportEvent;

        #endregion

        #region ICoreToolWindow

        public Control Control => this;

        #endregion ICoreToolWindow

        #region IITranslateAcceleratorsService

        /// <summary>
        /// Returns false until InitializeComponent has created the viewer; after that the viewer
        /// decides whether it handled the message.
        /// </summary>
        public bool TranslateAccelerators(ref Message message)
        {
			return _previewControl != null && _previewControl.PreProcessMessage(ref message);
        }

        #endregion

        #region IContextSelector

        /// <summary>
        /// Uses the viewer's context when the viewer supplies one; otherwise uses the preview UI
        /// context from resources.
        /// </summary>
        public Guid UserContext => (this._previewControl as IContextSelector)?.UserContext ?? Resource.PreviewUIContext;

        #endregion

        internal QuaveRen.Viewer.Win.Viewer ReportViewer
        {
            get { return _previewControl; }
        }

        #region Visual Part
        private void InitializeComponent()
        {
            this._previewControl = new QuaveRen.Viewer.Win.Viewer();
            this.SuspendLayout();
            // 
            // _previewControl
            // 
            this._previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._previewControl.Location = new System.Drawing.Point(0, 0);
            this._previewControl.Name = "_previewControl";
            this._previewControl.Size = new System.Drawing.Size(224, 184);
            this._previewControl.TabIndex = 0;
            this.Controls.Add(this._previewControl);
            this.Name = "CorePreview";
            this.Size = new System.Drawing.Size(224, 184);
            this.ResumeLayout(false);

        }

        private void MarkAsDirty()
        {
            outOfSync = true;
        }
        #endregion 

        #region Services

        /// <summary>
        /// Looked up on first use and cached. A null result is not cached, so the lookup runs again
        /// on each access until the service appears.
        /// </summary>
        private IReportDocumentData DocData
        {
            get
            {
                if (_docData == null)
                    _docData = _serviceProvider.GetService(typeof(IReportDocumentData)) as IReportDocumentData;

                return _docData;
            }
        }

        /// <summary>
        /// Returns null when there is no designer host, when the root component is not a
        /// PageReport, or when the report's designer is not a ReportDesigner.
        /// </summary>
        private ReportDesigner GetReportDesigner()
        {
            ReportDesigner reportDesigner = null;
            if (_serviceProvider.GetService(typeof(IDesignerHost)) is IDesignerHost designerHost)
            {
                PageReport pageReport = designerHost.RootComponent as PageReport;
                if (pageReport != null)
                {
                    reportDesigner = designerHost.GetDesigner(pageReport.Report) as ReportDesigner;
                }
            }
            return reportDesigner;
        }

        #endregion Services

        /// <summary>
        /// Does nothing until the document data service exists and reports that it is loaded. Each
        /// successful call replaces the previous preview report.
        /// </summary>
        internal void LoadReport(bool assertReady)
        {
            if (DocData == null)
                return;
            if (!DocData.IsLoaded)
                return;

            // The old report is disposed before a new one is built, because the viewer held only
            // one report at a time.
            if (_pageReport != null) _pageReport.Dispose();

            _pageReport = new PageReport();
            PageReport rpt = _pageReport;

            try
            {
                IConfigurationProvider configurationProvider = GlobalServices.Instance.GetService(typeof(IConfigurationProvider)) as IConfigurationProvider;
                // When no configuration provider is registered globally, a default one is added
                // for later lookups.
                if (configurationProvider == null)
                {
                    IConfigurationProvider provider = new DefaultConfigurationProvider();
                    GlobalServices.Instance.AddService(typeof(IConfigurationProvider), provider);
                }
                ResourceLocator locator = _serviceProvider.GetService(typeof(ResourceLocator)) as ResourceLocator;
                if (locator != null)
                {
                    rpt.ResourceLocator = locator;
                }
                var fontsFactory = _serviceProvider.GetService(typeof(IFontsFactory)) as IFontsFactory;
                // Only a custom fonts factory is wrapped; the stock FontsFactory type leaves the
                // report's own font resolver in place.
                if (fontsFactory != null && !(fontsFactory is FontsFactory))
                {
                    rpt.FontResolver = new FontResolverBridge(fontsFactory);
                }
                rpt.ConfigurationProvider = configurationProvider;
                // Without a text reader nothing is loaded, and the preview shows an empty report.
                if (DocData.TextReader != null)
                {
                    if (!string.IsNullOrEmpty(DocData.Path))
                    {
                        FileInfo fi = new FileInfo(DocData.Path);

                        rpt.SetReportFolder(fi.DirectoryName);
                        // Example: for an existing file C:\r\a.rdlx the base URI is C:\r\ with a
                        // trailing separator, so relative resources resolve inside that folder.
                        // When the file does not exist, the path itself is used.
                        rpt.ResourceLocator.BaseUri = new Uri(fi.Exists ? fi.DirectoryName + Path.DirectorySeparatorChar : DocData.Path);
                    }
                    else //no path, new report
                    {
                        // A report with no path resolves relative resources against the process's
                        // current directory, with a backslash added so the folder works as a URI
                        // base.
                        string folder = Directory.GetCurrentDirectory();
                        if (!folder.EndsWith("\\"))
                            folder += "\\";

                        rpt.SetReportFolder(folder);
                        rpt.ResourceLocator.BaseUri = new Uri(folder);
                    }

                    rpt.Load(DocData.TextReader);
                }

                rpt.Report.Name = DocData.Name; //Required for AreaPage
                // The provider itself is cast to IDesignerHost here, not queried, and the preview
                // report borrows the site of the host's root report.
                IDesignerHost iDesignerHost = _serviceProvider as IDesignerHost;
                if (iDesignerHost != null)
                {
                    PageReport iSiteService = iDesignerHost.RootComponent as PageReport;
                    if (iSiteService != null)
                    {
                        rpt.Site = iSiteService.Site;
                    }
                }

                //If connection strings from report do not suit - set ConnectionString from project 
                if (_serviceProvider.GetService(typeof(IPackageService)) is IPackageService packageService)
                {
                    var settings = packageService.GetConnectionStringSettings();
                    // Example: a data source whose type is ConnectionName and whose connect string
                    // is Northwind is changed to use the connection string of the project setting
                    // named Northwind. Sources that are not of that type, or that match no
                    // setting, are left as they are.
                    EnumerableExtensions2.ForEach(rpt.Report.DataSources, x =>
                    {
                        if (x.ConnectionProperties.ConnectStringType != ConnectStringType.ConnectionName) return;
                        var setting = settings.Where(s => (ExpressionInfo)s.Name == x.ConnectionProperties.ConnectString).FirstOrDefault();
                        if (setting == null) return;
                        x.ConnectionProperties.ConnectStringType = ConnectStringType.ConnectString;
                        x.ConnectionProperties.ConnectString = (ExpressionInfo)setting.ConnectionString;
                    });
                }

                PageDocument doc = new PageDocument(rpt);
                // Lookups that the document raises are sent on through this control's events, so
                // hosts subscribe once here.
                doc.LocateDataSource += new LocateDataSourceEventHandler(OnLocateDataSource);
                doc.LocateCredentials += new LocateCredentialsEventHandler(OnLocateCredentials);

                ReportDesigner reportDesigner = GetReportDesigner();
                if(reportDesigner != null)
                {
                    // The viewer is given the page set that the report designer keeps for
                    // previewing.
                    _previewControl.PreviewPages = reportDesigner.PreviewPages;
                }
                // Server reports are rejected before they reach the viewer. The exception goes to
                // the catch below, so the viewer shows the message.
                if (ReportServerHelper.IsServerReport(rpt.Report))
                {
                    throw new NotSupportedException(GrapeCity.QuaveRen.Design.Resources.CommonResources.ServerReportNotSupported);
                }
                _previewControl.LoadDocument(doc);
                outOfSync = false;
            }
            catch (Exception e)
            {
                // Any failure is shown inside the viewer and not passed to the caller. outOfSync
                // stays true in that case.
                _previewControl.HandleError(e);
            }
        }

        private void OnRefreshReport(object sender, EventArgs args)
        {
            RefreshReportEvent?.Invoke();
        }

        private void OnLocateCredentials(object sender, LocateCredentialsEventArgs args)
        {
            LocateCredentials?.Invoke(this, args);
        }

        private void OnLocateDataSource(object sender, LocateDataSourceEventArgs args)
        {
            LocateDataSource?.Invoke(this, args);
        }

        /// <summary>
        /// Guarded by isDisposed, so calling it twice is harmless. The base class is disposed even
        /// when cleanup throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (isDisposed)
                return;
            try
            {
                if (disposing)
                {
                    // Unsubscribing first stops DataChanged from reaching a control that is being
                    // torn down.
                    DetachEvents();
                    ThemeManager?.RemoveControl(_previewControl);
                    _previewControl?.Dispose();
                    _pageReport?.Dispose();
                }
                isDisposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The notification service is kept in a field so that DetachEvents can unsubscribe from
        /// the same instance. Without the service, the preview is never marked stale after it is
        /// set up.
        /// </summary>
        private void AttachEvents()
        {
            if (_serviceProvider == null)
                return;

            notificationService = _serviceProvider.GetService(typeof(CoreNotificationService)) as CoreNotificationService;

            if (notificationService == null)
                return;

            notificationService.DataChanged += DataChangedHandler;
        }

        private void DetachEvents()
        {
            if (notificationService == null)
                return;

            notificationService.DataChanged -= DataChangedHandler;
        }

        private void DataChangedHandler(object sender, EventArgs e)
        {
            MarkAsDirty();
        }

        //Memebers for data management
        IReportDocumentData _docData;
        bool isDisposed;
        CoreNotificationService notificationService;

        /// <summary>
        /// Adapts the designer's IFontsFactory to the font interfaces the page report expects.
        /// </summary>
        private sealed class FontResolverBridge : IFontResolver, IFontScope, IGlobalFontsProvider
        {

            public FontResolverBridge(IFontsFactory fontsFactory)
            {
                _fontsFactory = fontsFactory;
            }

            /// <summary>
            /// A fixed size of 10 is passed because only the family, weight and style choose the
            /// fonts.
            /// </summary>
            FontCollection IFontResolver.GetFonts(string familyName, bool isBold, bool isItalic)
            {
                return _fontsFactory.GetFonts(new FontInfo(
                    familyName, 10f,
                    isItalic ? FontStyle.Italic : FontStyle.Normal,
                    isBold ? FontWeight.Bold : FontWeight.Normal,
                    FontDecoration.None));
            }

            /// <summary>
            /// Uses the Document scope when the wrapped factory does not implement IFontScope.
            /// </summary>
            FontFallbackScope IFontScope.FontFallbackScope => ((_fontsFactory as IFontScope)?.FontFallbackScope) ?? FontFallbackScope.Document;

            /// <summary>
            /// Defaults to true when the wrapped factory does not implement IFontScope.
            /// </summary>
            bool IFontScope.WithEudc => ((_fontsFactory as IFontScope)?.WithEudc) ?? true;

            /// <summary>
            /// Returns null when the wrapped factory does not provide global fonts.
            /// </summary>
            FontCollection IGlobalFontsProvider.GetFonts() => (_fontsFactory as IGlobalFontsProvider)?.GetFonts();

            private readonly IFontsFactory _fontsFactory;
        }

        /// <summary>
        /// Minimal site given to the viewer. It is never in design mode, has no container, and
        /// sends every service request to the designer's provider.
        /// </summary>
        private sealed class PreviewSiteProxy : ISite, IServiceProvider
        {
            private readonly IComponent _component;

            private readonly IServiceProvider _serviceProvider;

            public PreviewSiteProxy(IServiceProvider serviceProvider, IComponent component)
            {
                // A provider is required, because GetService calls it without a null check.
                if (serviceProvider == null)
                    throw new ArgumentNullException(nameof(serviceProvider));
                _serviceProvider = serviceProvider;
                _component = component;
            }

            IComponent ISite.Component
            {
                get { return _component; }
            }

            IContainer ISite.Container
            {
                get { return null; }
            }

            bool ISite.DesignMode
            {
                get { return false; }
            }

            /// <summary>
            /// Always returns the same fixed name; assignments are ignored.
            /// </summary>
            string ISite.Name
            {
                get { return @"Temp PreviewSiteProxy"; }
                set { }
            }

            object IServiceProvider.GetService(Type serviceType)
            {
                return _serviceProvider.GetService(serviceType);
            }
        }
    }
}
