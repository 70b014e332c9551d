/*
 * Base class for one undoable designer change on a single component. The constructor captures the
 * designer host, a fresh default name from UndoService, and the component's site name and display
 * name. For reports that Utils.IsFplReport accepts, it also records the names of the enclosing
 * FixedPage and of its active page. NavigateToComponentPage uses those names to switch the tab
 * back before a subclass's Swap runs. Subclasses supply Swap, CompleteComponent and ActionName,
 * and they find components again by site name through GetComponentFromDesigner.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal abstract class TransactedChange : ITransactedChange, IDisposable
    {
        private readonly IDesignerHost _host;
        private readonly bool _isFplReport;
        private readonly string _fixedPageName;
        private readonly string _pageName;

        protected TransactedChange(UndoService undoService, IComponent component)
        {
            // All later designer lookups go through this host; without one the change cannot be
            // built.
            _host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (_host == null)
                throw new InvalidOperationException("TransactedChange ctor");

            _isFplReport = Utils.IsFplReport(component);

            if (_isFplReport)
            {
                // GetFixedPage walks Parent links upward, so the component may be the FixedPage
                // itself or nested at any depth below it.
                var fixedPage = GetFixedPage(component as IReportComponent);
                _fixedPageName = fixedPage?.Name;
                // Only names are stored; the FixedPage and its page are found again by name when
                // navigating.
                _pageName = GetPageName(fixedPage);
            }

            if (undoService == null)
                throw new ArgumentNullException(nameof(undoService));

            if (component.Site == null)
                throw new ArgumentNullException(nameof(component));

            UndoService = undoService;
            _component = component;
            // Name is a new default name from UndoService, separate from ComponentName, the site
            // name used for later lookups.
            Name = UndoService.GetNewDefaultName();
            ComponentName = component.Site.Name;
            ComponentDisplayName = UndoService.GetDisplayNameForComponent(component);
        }

        private IComponent _component;
        private bool _isDisposed;

        public virtual IComponent Component
        {
            get { return _component; }
        }

        /// <summary>
        /// Subclasses clear or replace the tracked component as it is deleted or recreated;
        /// Component returns whatever was set last.
        /// </summary>
        protected void SetComponent(IComponent component)
        {
            _component = component;
        }

        protected IDesignerHost DesignerHost
        {
            get { return _host; }
        }

        public virtual void OnChangeComplete()
        {
        }

        /// <summary>
        /// Rollback applies Swap once, reversing whichever state the subclass is currently in.
        /// </summary>
        public virtual void OnChangeRollback()
        {
            Swap();
        }

        public abstract void Swap();

        protected UndoService UndoService { get; private set; }

        public string Name { get; set; }

        internal string ComponentName { get; set; }

        protected string ComponentDisplayName { get; set; }

        private FixedPage GetFixedPage(IReportComponent reportItem)
        {
            if (reportItem == null)
                return null;

            if (reportItem is FixedPage page)
                return page;

            // Recursion ends at a FixedPage, or returns null when a null parent is reached without
            // finding one.
            return GetFixedPage(reportItem.Parent);
        }

        private string GetPageName(FixedPage fixedPage)
        {
            if (fixedPage == null)
                return null;

            var designer = _host.GetDesigner(fixedPage) as FixedPageDesigner;
            if (designer == null)
                return null;

            // The page shown by the FixedPage designer at capture time is the one
            // NavigateToComponentPage later reselects.
            var descriptor = designer.ActivePageDescriptor;
            if (descriptor.Site == null)
                return null;

            return descriptor.Site.Name;
        }

        protected void NavigateToComponentPage()
        {
            // Navigation stops quietly at each missing piece, such as no recorded page, FixedPage,
            // site, tab service, designer or matching descriptor, and the current tab stays
            // selected.
            if (!_isFplReport || string.IsNullOrEmpty(_pageName))
                return;

            var fixedPage = GetComponentFromDesigner(_fixedPageName) as FixedPage;

            if (fixedPage == null)
                return;

            if (fixedPage.Site == null)
                return;

            var pagesService = fixedPage.Site.GetService(typeof(ITabPagesService)) as ITabPagesService;
            if (pagesService == null)
                return;

            var designer = _host.GetDesigner(fixedPage) as FixedPageDesigner;
            if (designer == null)
                return;

            var pageDescriptor = designer.PageDescriptors.FirstOrDefault(x => x.Site != null && x.Site.Name == _pageName);

            if (pageDescriptor == null || pageDescriptor.Page == null)
                return;

            // The tab index is the page's position in fixedPage.Pages. Example: a page at index 2
            // while tab 0 is selected calls SelectTab(2); if tab 2 were already selected, nothing
            // changes.
            var pageIndex = fixedPage.Pages.IndexOf(pageDescriptor.Page);
            if (pageIndex < 0 || pageIndex == pagesService.SelectedTabIndex)
                return;

            pagesService.SelectTab(pageIndex);
        }

        #region Dispose

        public void Dispose()
        {
            // Repeated calls are ignored, so Dispose(bool) runs at most once.
            if (_isDisposed)
                return;

            Dispose(true);
            _isDisposed = true;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion

        public abstract bool CompleteComponent { get; }
        public abstract string ActionName { get; }

        protected static bool IsContained(IComponent component, IComponent container)
        {
            if (component == null || container == null || component.Site == null || container.Site == null)
                return false;

            var host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host == null)
                return false;
            // The identity check comes after the host lookup, so a component counts as containing
            // itself only when both are sited and a designer host is found.
            if (component == container)
                return true;

            if (!(host.GetDesigner(component) is ReportComponentDesigner componentDesigner))
                return false;
            if (!(host.GetDesigner(container) is ReportComponentDesigner containerDesigner))
                return false;

            // Otherwise containment is decided on the designer hierarchy through Utils.IsParentOf.
            return Utils.IsParentOf(containerDesigner, componentDesigner);
        }

        internal IComponent GetComponentFromDesigner(string name)
        {
            // Searches every component in the host's container by site name and returns the first
            // match, or null when none matches.
            return UndoService.DesignerHost.Container.Components.Cast<IComponent>().FirstOrDefault(x => x.Site.Name == name);
        }
    }
}
