/*
 * Holds the result type for model changes and the handler that carries out viewer actions.
 * DefaultActionHandler.ProcessAction checks the action's runtime type. A bookmark moves the pane,
 * a hyperlink goes to the supplied callback, and a drillthrough goes to the root handler's
 * Drillthrough, so a chain that wraps this handler gets the first chance at it. The default
 * Drillthrough swaps in the target report and either runs it or opens its parameters.
 */
using System;

namespace GrapeCity.Viewer.Common.Model.Interactivity
{
    public class ChangeResult
    {
        public ChangeResult(ChangeType changeType, IAction action)
        {
            ChangeType = changeType;
            Action = action;
        }

        public ChangeType ChangeType { get; private set; }

        public IAction Action { get; private set; }

        private class NullAction : IAction
        {
        }

        /// <summary>
        /// A private NullAction keeps Action non-null on the empty result.
        /// </summary>
        public static readonly ChangeResult Empty = new ChangeResult(ChangeType.None, new NullAction());
    }

    public sealed class DefaultActionHandler : IActionHandler
    {
        public DefaultActionHandler(ViewerModel viewer,
            ReportPaneModel pane, Action<string> openHyperlink,
            Func<IActionHandler> rootHandler)
        {
            if (viewer == null) throw new ArgumentNullException("viewer");
            if (pane == null) throw new ArgumentNullException("pane");
            if (openHyperlink == null) throw new ArgumentNullException("openHyperlink");

            _viewer = viewer;
            _pane = pane;
            _openHyperlink = openHyperlink;
            // With no root supplier, drillthroughs are routed back to this same handler.
            _rootHandler = rootHandler ?? (() => this);
        }

        public bool ProcessAction(IAction action)
        {
            var bookmarkAction = action as BookmarkAction;
            if (bookmarkAction != null)
            {
                // The page is set before the scroll area, so the area applies to the target page.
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

            var drill_action = action as DrillthroughAction;
            if (drill_action != null)
            {
                // The root handler is resolved when the action arrives, so the supplier can return
                // a chain that was built after this handler.
                return _rootHandler().Drillthrough(drill_action);
            }

            return false;
        }

        /// <summary>
        /// The current report is pushed before Report is replaced. The target gets the calling
        /// thread's SynchronizationContext. It is run at once if Run can execute; otherwise, if it
        /// has parameters, the sidebar opens on the Parameters tab. The method reports the action
        /// as handled in every case.
        /// </summary>
        public bool Drillthrough(DrillthroughAction drillAction)
        {
            _viewer.PushCurrentReport();

            var targetReport = drillAction.TargetReport;
            targetReport.SetupExecutionContext(System.Threading.SynchronizationContext.Current, _viewer);

            _viewer.Report = drillAction.TargetReport;

            if (targetReport.Run.CanExecute(null))
            {
                targetReport.Run.Execute(null);
            }
            else if (targetReport.HasParameters)
            {
                _viewer.ActiveSidebarPane = SidebarTabs.Parameters;
                _viewer.IsSidebarVisible = true;
            }

            return true;
        }

        private readonly ReportPaneModel _pane;
        private readonly Action<string> _openHyperlink;
        private readonly Func<IActionHandler> _rootHandler;
        private readonly ViewerModel _viewer;
    }
}
