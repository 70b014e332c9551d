/*
 * Handles clicks on interactive parts of a document shown in a ScrollViewer. Preview mouse
 * handlers hit-test the pointer against the document, show a hand cursor over interactive areas
 * and capture the mouse on press. On release they pass the hit to the document's click processing,
 * whose result decides what follows. It may be a repaint, a re-run of the report that keeps the
 * page, history and offset, or an action. Actions go to the OnAction command and then to the
 * handler chain built in OnInitilalize. Press and release share the _active flag, which only a
 * press on an interactive hit sets.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.ViewModel;
using Point = System.Windows.Point;
using ArGenericActionEventArgs = GrapeCity.QuaveRen.Viewer.Win.GenericActionEventArgs;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    public class DocumentBehavior : ScrollBehavior
    {
        /// <summary>
        /// Holds the combined handler chain built in OnInitilalize. It stays null until a non-null
        /// view model has been initialized.
        /// </summary>
        private IActionHandler _handler;
        /// <summary>
        /// True from a press on an interactive hit until the next release. It keeps the hand cursor
        /// during the drag and lets the release be processed.
        /// </summary>
        private bool _active;

        protected override void Attach(ScrollViewer host)
        {
            base.Attach(host);

            host.PreviewMouseUp += HostOnPreviewMouseUp;
            host.PreviewMouseDown += HostOnPreviewMouseDown;
            host.PreviewMouseMove += HostOnPreviewMouseMove;
        }

        protected override void Detach(ScrollViewer host)
        {
            base.Detach(host);

            host.PreviewMouseUp -= HostOnPreviewMouseUp;
            host.PreviewMouseDown -= HostOnPreviewMouseDown;
            host.PreviewMouseMove -= HostOnPreviewMouseMove;
        }

        protected override void OnInitilalize(ViewTypeViewModel viewModel)
        {
            if (viewModel is null)
            {
                return;
            }

            // Handlers are chained in this order: the view model's own handler (or a null
            // handler), then the default handler, then a final handler that reports the action as
            // unhandled. The lambda reads _handler when it is called, so the default handler
            // reaches the whole chain assigned here.
            _handler =
                (viewModel.ActionHandler ?? HandlerExtensions.Null)
                .Chain(new DefaultActionHandler(ViewerModel, PaneViewModel, HyperlinkHandler, () => _handler))
                .Chain(new UnhandledActionHandler(ViewerModel));
        }

        private static void HyperlinkHandler(string url)
        {
            Uri uri;
            // Only absolute http, https and mailto URIs are opened. Empty, relative or
            // other-scheme links are ignored without any error.
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return;
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeMailto)
            {
                return;
            }
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
        }

        private void HostOnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Handled)
            {
                //do not react on handled mouse moves, prevents flicker
                return;
            }
            var hit = HitTest(e);
            // Once a press is active, the hand cursor stays even when the pointer leaves the
            // interactive area. Marking the event handled makes the early return above skip later
            // moves that are already handled.
            if (hit.AcceptsEvents || _active)
            {
                HostObject.Cursor = Cursors.Hand;
                e.Handled = true;
            }
        }

        private void HostOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            var hit = HitTest(e);
            if (hit is null || !hit.AcceptsEvents)
            {
                return;
            }
            // Marking the press handled and capturing the mouse means the release is delivered to
            // the host even if the pointer leaves it.
            e.Handled = true;
            _active = true;
            HostObject.CaptureMouse();
        }

        private void HostOnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var hit = HitTest(e);
            // A release is ignored unless an accepted press came first.
            if (e.Handled || !_active)
            {
                return;
            }
            // Releasing over a non-interactive area skips processing, but still falls through to
            // end the click and release capture.
            if (hit.AcceptsEvents)
            {
                ChangeResult result = ChangeResult.Empty;
                GrapeCity.Viewer.Common.Model.Interactivity.IInteractiveDocument interactiveDoc =
                    (GrapeCity.Viewer.Common.Model.Interactivity.IInteractiveDocument)ViewerModel.Document;
                try
                {
                    // A ReportException is reported through the viewer and leaves result Empty, so
                    // the switch below is skipped.
                    result = interactiveDoc.ProcessOnClick(hit, ViewerModel);
                }
                catch (ReportException reportEx)
                {
                    ViewerModel.HandleError(reportEx);
                }
                if (!ReferenceEquals(result, ChangeResult.Empty))
                {
                    switch (result.ChangeType)
                    {
                        case ChangeType.Repaint:
                            // A repaint needs only a new measure pass of the host.
                            HostObject.InvalidateMeasure();
                            break;
                        case ChangeType.Relayout:
                            // Relayout re-runs the report. The page index, back history and page
                            // offset are saved first because the document is replaced.
                            var tmpCurrentPageIndex = ViewerModel.CurrentPane.CurrentPageIndex;
                            var tmpHistory = new System.Collections.Generic.Stack<int>();
                            var pageOffset = ViewerModel.CurrentPane.PageOffset;
                            // Reads Previous until HasPrevious turns false. The stack reverses
                            // that order, so values read as 5, 3, 1 are added back as 1, 3, 5
                            // after the reload.
                            while (ViewerModel.CurrentPane.History.HasPrevious)
                            {
                                tmpHistory.Push(ViewerModel.CurrentPane.History.Previous);
                            }

                            ViewerModel.Document = DocumentModel.NullInstance;

                            var options = new RunOptions
                            {
                                ForceDataRefresh = false,
                                LoadCompleteCallback = () =>
                                {
                                    // Runs after the reload: it restores the saved history, then
                                    // the page and the offset.
                                    ViewerModel.CurrentPane.History.Clear();

                                    while (tmpHistory.Count > 0)
                                    {
                                        var pg = tmpHistory.Pop();
                                        ViewerModel.CurrentPane.History.Add(pg);
                                    }

                                    // The saved index is capped to the last page of the reloaded
                                    // document; for example, a saved index of 7 with 5 pages gives
                                    // 4.
                                    int? newPageIndex = null;
                                    if (tmpCurrentPageIndex != null && ViewerModel.Document.PageCount != null)
                                    {
                                        //Try to restore previous page index
                                        newPageIndex = Math.Min(tmpCurrentPageIndex.Value, ViewerModel.Document.PageCount.Value - 1);
                                    }
                                    // The pane is moved only when the target is not 0 and the
                                    // reload left it on page 0, so a page already changed during
                                    // loading is kept.
                                    if (newPageIndex != 0 || newPageIndex == null)
                                    {
                                        if (ViewerModel.CurrentPane.CurrentPageIndex == 0)
                                        {
                                            ViewerModel.CurrentPane.CurrentPageIndex = newPageIndex;
                                        }
                                    }
                                    ViewerModel.CurrentPane.PageOffset = pageOffset;
                                },
                            };
                            var runLogic = ViewerModel.Report.Run;
                            var cancelLogic = ViewerModel.Report.Cancel;

                            // If the run command is unavailable while cancel is possible, the
                            // current operation is cancelled first and the run is then tried
                            // again.
                            if (!runLogic.CanExecute(options) && cancelLogic.CanExecute(null))
                            {
                                cancelLogic.Execute(null);
                            }
                            if (runLogic.CanExecute(options))
                            {
                                runLogic.Execute(options);
                            }
                            break;
                        case ChangeType.Action:
                            try
                        {
                            var action = result.Action;

                            var actionCmd = ViewerModel.OnAction;
                            // The WPF button is converted to the Windows Forms MouseButtons member
                            // with the same name, for example MouseButton.Left to
                            // MouseButtons.Left.
                            var args = new ArGenericActionEventArgs(((System.Windows.Forms.MouseButtons)System.Enum.Parse(typeof(System.Windows.Forms.MouseButtons), e.ChangedButton.ToString())), action);
                            if (actionCmd.CanExecute(args))
                            {
                                actionCmd.Execute(args);
                            }

                            // The handler chain sees the action only if no OnAction subscriber
                            // marked it handled.
                            if (!args.Handled)
                            {
                                _handler.ProcessAction(args.Action);
                            }
                        }
                        catch (Exception exception)
                        {
                                // A failure while routing the action is wrapped in the resource
                                // error message and reported through the viewer, instead of
                                // leaving the mouse handler.
                                ViewerModel.HandleError(new System.Exception(GrapeCity.QuaveRen.Viewer.Wpf.WpfResources.Error_FailedToProcessAction, exception));
                        }
                            break;
                    }
                }
            }
            // Every release that follows an accepted press ends the click here, including releases
            // over non-interactive areas.
            e.Handled = true;
            _active = false;
            HostObject.ReleaseMouseCapture();
        }

        /// <summary>
        /// Returns Empty when the pointer is outside the viewport, when no page element or virtual
        /// view is found, when the page index is out of range or when the document is not
        /// interactive. Otherwise it asks the document, passing coordinates divided by zoom and by
        /// 96.
        /// </summary>
        private HitTestInfoBase HitTest(MouseEventArgs e)
        {
            Point point = new Point(0, 0);
            int pageIndex = -1;

            var pos = GetPosition(e, HostObject);
            if(pos.X < 0 || pos.X > HostObject.ViewportWidth || 
                pos.Y < 0 || pos.Y > HostObject.ViewportHeight)
            {
                return HitTestInfoBase.Empty;
            }

            if (Model.ViewType == ViewType.SinglePage)
            {
                var ui = FindPageUiElement();

                if (ui is null)
                {
                    return HitTestInfoBase.Empty;
                }
                point = GetPosition(e, ui);
                var size = ui.RenderSize;
                var width = size.Width;
                var height = ui.RenderSize.Height;
                var flowDirection = (ui as FrameworkElement)?.FlowDirection;
                // In right-to-left layout, X is mirrored across the page width; for example, width
                // 600 and X 100 becomes 500.
                if (flowDirection == FlowDirection.RightToLeft)
                {
                    point.X = width - point.X;
                }
                // Unlike the selection hit test, a point off the rendered page is rejected rather
                // than clamped.
                if(point.X < 0 || point.X > width || 
                    point.Y < 0 || point.Y > height)
                {
                    return HitTestInfoBase.Empty;
                }
                pageIndex = Model.CurrentPageIndex;
                // Dividing by zoom gives unzoomed WPF units, and dividing later by 96 gives
                // inches; for example, X 192 at zoom 2 becomes 96 and then 1.0.
                point = new Point(point.X / Model.Zoom, point.Y / Model.Zoom);
            }
            else
            {
                // In multi-page views, the virtual views control resolves both the page index and
                // the location on that page. Without that control, pageIndex stays -1 and the
                // result is Empty.
                var vview = HostObject.Content as VirtualViewsControl;
                if (vview != null)
                {
                    var position = GetPosition(e, vview);
                    var location = vview.GetLocationInPage(position, out pageIndex);
                    point = new Point(location.X / Model.Zoom, location.Y / Model.Zoom);
                }
            }

            IInteractiveDocument document = Model.Document as IInteractiveDocument;
            // PageCount is nullable, so an unknown page count makes the range check false and the
            // result Empty.
            if (document != null && pageIndex >= 0 && pageIndex < Model.Document.PageCount)
            {
                return document.HitTest(pageIndex, (float)(point.X / 96), (float)(point.Y / 96));
            }
            return HitTestInfoBase.Empty;
        }

        private Point GetPosition(MouseEventArgs e, IInputElement element)
        {
            return e.MouseDevice.GetPosition(element);
        }

        /// <summary>
        /// The last link of the chain takes every action and drillthrough by reporting an error and
        /// returning true.
        /// </summary>
        private sealed class UnhandledActionHandler : IActionHandler
        {
            private readonly IErrorHandler _errHandler;

            public UnhandledActionHandler(IErrorHandler errHandler)
            {
                _errHandler = errHandler;
            }

            public bool ProcessAction(IAction action)
            {
                _errHandler.HandleError(new System.Exception(string.Format("Unhandled/unsupported Action {0}", action.GetType())));
                return true;
            }

            public bool Drillthrough(DrillthroughAction action)
            {
                _errHandler.HandleError(new System.Exception(string.Format("Unhandled Drillthrough action")));
                return true;
            }
        }
    }
}
