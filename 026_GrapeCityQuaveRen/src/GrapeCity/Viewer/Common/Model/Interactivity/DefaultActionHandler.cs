/*
 * Carries out the viewer's interactive actions. Bookmarks move the report pane to a page and area,
 * hyperlinks go to the supplied opener, and drillthroughs are routed through the root handler. A
 * drillthrough saves the current report, installs the target report with the same galley mode, and
 * then either runs it or opens the parameters sidebar.
 */
using System;

namespace GrapeCity.Viewer.Common.Model.Interactivity
{
    public sealed class DefaultActionHandler : IActionHandler
    {
        private readonly ReportPaneModel _pane;
        private readonly Action<string> _openHyperlink;
        private readonly System.Func<IActionHandler> _rootHandler;
        private readonly ViewerModel _viewer;

        public DefaultActionHandler(ViewerModel viewer, ReportPaneModel pane, Action<string> openHyperlink, System.Func<IActionHandler> rootHandler)
        {
            if (viewer == null)
            {
                throw new System.ArgumentNullException("viewer");
            }

            if (pane == null)
            {
                throw new System.ArgumentNullException("pane");
            }
            if (openHyperlink == null)
            {
                throw new System.ArgumentNullException("openHyperlink");
            }

            _viewer = viewer;
            _pane = pane;
            _openHyperlink = openHyperlink;
            // Without a root handler this instance is the root, so drillthroughs come back to its
            // own Drillthrough; a chained root lets other handlers claim them first.
            _rootHandler = rootHandler ?? (() => this);
        }

        public bool ProcessAction(IAction action)
        {
            var bookmarkAction = action as BookmarkAction;
            if (bookmarkAction != null)
            {
                _pane.CurrentPageIndex = bookmarkAction.TargetPage;
                _pane.ScrollArea = bookmarkAction.TargetArea;
                return true;
            }

            var hyperlinkAction = action as HyperlinkAction;
            if (hyperlinkAction != null)
            {
                _openHyperlink(hyperlinkAction.Url);
                return true;
            }

            var drillAction = action as DrillthroughAction;
            // An action of any other type, or a drillthrough the root declines, returns false so a
            // chained handler can try it.
            return drillAction != null && _rootHandler().Drillthrough(drillAction);
        }

        public bool Drillthrough(DrillthroughAction drillAction)
        {
            // Galley mode is read before the switch, so the new report opens in the same mode as
            // the report it replaces.
            var initialGalleyMode = _viewer.Report.GalleyMode;

            _viewer.PushCurrentReport();
            var newReport = drillAction.TargetReport;
            newReport.SetupExecutionContext(System.Threading.SynchronizationContext.Current, _viewer);
            _viewer.Report = drillAction.TargetReport;
            _viewer.Report.GalleyMode = initialGalleyMode;
            if (newReport.Run.CanExecute(null))
            {
                newReport.Run.Execute(null);
            }
            else if (newReport.HasParameters)
            {
                _viewer.ActiveSidebarPane = SidebarTabs.Parameters;
                _viewer.IsSidebarVisible = true;
            }

            return true;
        }
    }
}
