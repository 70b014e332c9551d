/*
 * Turns mouse input over a document viewer's scroll host into document interactions: a press over
 * a hit-test result that accepts events starts a capture, and the matching release is run as a
 * click through the document. Hit testing maps the mouse position into page coordinates, undoing
 * zoom and right-to-left flow, and then into inches for the document's own hit test. The click
 * result decides the next step: the host is re-measured, the report is re-run with page, offset
 * and history restored, or an action is dispatched. Actions go first to the viewer's OnAction
 * command and then to a handler chain that is built at initialization and ends in an error
 * handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Wpf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using Point = System.Windows.Point;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
  /// <summary>
  /// Adds support for document events
  /// </summary>
  public class DocumentBehavior : ScrollBehavior
  {
    /// <summary>
    /// Chain built in OnInitilalize; it stays null until a non-null view model is passed there.
    /// </summary>
    private IActionHandler _handler;
    /// <summary>
    /// Set on a press over interactive content and cleared on release; while set, moves keep the
    /// hand cursor and the release is treated as a click.
    /// </summary>
    private bool _active;

    protected override void Attach(ScrollViewer host)
    {
      base.Attach(host);
      // Preview events let these handlers see input before the scroll host's own handlers do; each
      // handler returns early on input already marked handled.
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
      if (viewModel == null)
        return;

      // The viewer's handler, or a null handler, comes first, then DefaultActionHandler, then
      // ErrorActionHandler, which reports any action that reaches it. The lambda reads _handler
      // when it is called, which gives the default handler the finished chain even though _handler
      // is not yet assigned while the chain is being built.
      _handler = (viewModel.ActionHandler ?? HandlerExtensions.Null)
          .Chain(new DefaultActionHandler(ViewerModel, PaneViewModel, HyperlinkHandler, (() => _handler)))
          .Chain(new ErrorActionHandler(ViewerModel));
    }

    private static void HyperlinkHandler(string url)
    {
      // UseShellExecute makes the shell open the URL with its associated program instead of
      // starting it as an executable file.
      Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
    }

    private void HostOnPreviewMouseMove(object sender, MouseEventArgs e)
    {
      if (e.Handled) return;

      var htd = HitTest();
      if (htd == null) return;

      // The hand cursor shows over interactive content, and also anywhere while a press is active.
      if (htd.AcceptsEvents || _active)
      {
        HostObject.Cursor = Cursors.Hand;
        e.Handled = true;
      }
    }

    private void HostOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.Handled) return;

      var htd = HitTest();
      if (htd == null || !htd.AcceptsEvents) return;

      e.Handled = true;

      _active = true;
      // Capture keeps the release coming to this host even if the pointer leaves it, so _active is
      // cleared.
      HostObject.CaptureMouse();
    }

    private void HostOnPreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
      var htd = HitTest();

      if (e.Handled)
        return;

      if (!_active)
        return;

      // Converts the WPF button to the WinForms enum by name; Left, Middle, Right, XButton1 and
      // XButton2 exist in both enums, so Left maps to MouseButtons.Left.
      var button = (System.Windows.Forms.MouseButtons)Enum.Parse(typeof(System.Windows.Forms.MouseButtons), e.ChangedButton.ToString());

      // The hit test is taken at the release point, which can differ from the press point;
      // ProcessOnClick returns at once if that result does not accept events.
      ProcessOnClick(HostObject, _handler, ViewerModel, button, htd);

      e.Handled = true;

      _active = false;
      HostObject.ReleaseMouseCapture();
    }

    internal static void ProcessOnClick(
        ScrollViewer hostObject,
        IActionHandler handler,
        ViewerModel viewerModel,
        System.Windows.Forms.MouseButtons mouseButtons,
        HitTestInfoBase htd)
    {
      if (!htd.AcceptsEvents) return;

      // Stays Empty when the document throws a ReportException, so the error is reported and
      // nothing else happens.
      var result = ChangeResult.Empty;

      try
      {
        var documentModel = (IInteractiveDocument)viewerModel.Document;
        result = documentModel.ProcessOnClick(htd, viewerModel);
      }
      catch (ReportException e)
      {
        viewerModel.HandleError(e);
      }

      if (result == ChangeResult.Empty) return;

      switch (result.ChangeType)
      {
        case ChangeType.Refresh:
          hostObject.InvalidateMeasure();
          break;

        case ChangeType.Content:
          {
            // A Content change re-runs the report, so the page index, scroll offset and history
            // are saved before the document is cleared.
            var tmpCurrentPageIndex = viewerModel.CurrentPane.CurrentPageIndex;
            var pageOffset = viewerModel.CurrentPane.PageOffset;
            var tmpHistory = SaveNavigationHistory(viewerModel.CurrentPane.History);

            viewerModel.Document = DocumentModel.NullInstance;

            var parameters = new RunOptions
            {
              ForceDataRefresh = false,
              LoadCompleteCallback = RestoreViewState,
            };

            var runCommand = viewerModel.Report.Run;
            var cancelCommand = viewerModel.Report.Cancel;

            // When the run command cannot execute but cancel can, cancelling first gives the
            // second CanExecute check a chance to pass.
            if (!runCommand.CanExecute(parameters) && cancelCommand.CanExecute(null))
            {
              cancelCommand.Execute(null);
            }

            if (runCommand.CanExecute(parameters))
              runCommand.Execute(parameters);

            // Runs as LoadCompleteCallback after the new document loads, using the values captured
            // before the re-run.
            void RestoreViewState()
            {
              viewerModel.CurrentPane.History.Clear();
              // Popping the saved stack re-adds the page indexes in the reverse of the order
              // GetPageIndexes returned them.
              while (tmpHistory.Count > 0)
              {
                var i = tmpHistory.Pop();
                viewerModel.CurrentPane.History.Add(i);
              }

              int? currentPageIndex = null;
              if (tmpCurrentPageIndex.HasValue && viewerModel.Document.PageCount.HasValue)
                currentPageIndex = Math.Min(tmpCurrentPageIndex.Value, viewerModel.Document.PageCount.Value - 1);

              // The page is set only while the pane still shows page 0 and the restored index is
              // not 0; a null index also passes the first test and is assigned.
              if (currentPageIndex != 0 && viewerModel.CurrentPane.CurrentPageIndex == 0)
                viewerModel.CurrentPane.CurrentPageIndex = currentPageIndex;

              viewerModel.CurrentPane.PageOffset = pageOffset;

              // Only ApplyParametersAction results are dispatched after the re-run; any other
              // action on a Content change is not passed on.
              if (result.Action is ApplyParametersAction reportAction)
                OnAction(mouseButtons, reportAction, handler, viewerModel);
            }
          }
          break;

        case ChangeType.Action:
          OnAction(mouseButtons, result.Action, handler, viewerModel);
          break;
      }
    }

    public static Stack<int> SaveNavigationHistory(HistoryService history)
    {
      // The Stack constructor pushes in enumeration order, so the last index returned ends up on
      // top.
      return new Stack<int>(history.GetPageIndexes());
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public virtual HitTestInfoBase HitTest(Func<UIElement, Point> getMousePosition = null)
    {
      return HitTestImpl(getMousePosition, HostObject, Model);
    }

    internal static HitTestInfoBase HitTestImpl(Func<UIElement, Point> getMousePosition, ScrollViewer HostObject, ViewTypeViewModel Model)
    {
      Point hitTestPoint = new Point(0.0, 0.0);
      // Stays -1 when no page is found, which fails the final range check so Empty is returned.
      int pageIndex = -1;
      switch (Model.ViewType)
      {
        case ViewType.SinglePage:
          UIElement pageElement = ScrollBehavior.FindPageUiElement(HostObject);
          if (pageElement != null)
          {
            var pos = getMousePosition != null ? getMousePosition(pageElement) : Mouse.GetPosition(pageElement);
            if (pos.X < 0 || pos.X > HostObject.ExtentWidth || pos.Y < 0 || pos.Y > HostObject.ExtentHeight)
              return HitTestInfoBase.Empty;
            var mousePos = pos;
            var renderSize = pageElement.RenderSize;
            var pageWidth = renderSize.Width;
            renderSize = pageElement.RenderSize;
            var pageHeight = renderSize.Height;
            if (pageElement is FrameworkElement transformableElement &&
                transformableElement.FlowDirection == FlowDirection.RightToLeft)
            {
              // Mirrors X so it is measured from the page's left edge; with width 800, a position
              // of 100 becomes 700.
              mousePos.X = pageWidth - mousePos.X;
            }
            if (mousePos.X < 0 || mousePos.X > pageWidth || mousePos.Y < 0 || mousePos.Y > pageHeight)
              return HitTestInfoBase.Empty;
            pageIndex = Model.CurrentPageIndex;
            // Dividing by zoom gives unzoomed units; at zoom 2, x 300 becomes 150.
            hitTestPoint = new Point(mousePos.X / Model.Zoom, mousePos.Y / Model.Zoom);
          }
          else
          {
            return HitTestInfoBase.Empty;
          }
          break;
        default:
          {
            // Other view types expect a VirtualViewsControl as content; otherwise pageIndex stays
            // -1.
            VirtualViewsControl container = HostObject.Content as VirtualViewsControl;
            if (container != null)
            {
              var mousePos = getMousePosition != null ? getMousePosition(container) : Mouse.GetPosition(container);

              if (mousePos.X < 0 || mousePos.X > HostObject.ExtentWidth || mousePos.Y < 0 || mousePos.Y > HostObject.ExtentHeight)
                return HitTestInfoBase.Empty;

              // GetLocationInPage picks the page under the point, sets pageIndex, and returns the
              // point relative to that page.
              var locationInPage = container.GetLocationInPage(mousePos, out pageIndex);

              hitTestPoint = new Point(locationInPage.X / Model.Zoom, locationInPage.Y / Model.Zoom);
            }
          }
          break;
      }

      if (!(Model.Document is IInteractiveDocument document))
        return HitTestInfoBase.Empty;

      // PageCount is nullable; comparing with null is false, so an unknown page count gives Empty.
      if (pageIndex >= 0 && pageIndex < Model.Document.PageCount)
      {
        // Dividing by 96 turns device-independent units into inches; 150 becomes 1.5625.
        return document.HitTest(pageIndex, (float)(hitTestPoint.X / 96d), (float)(hitTestPoint.Y / 96d));
      }

      return HitTestInfoBase.Empty;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public virtual Point GetPosition(MouseEventArgs e, IInputElement element)
    {
      return e.MouseDevice.GetPosition(element);
    }

    private static void OnAction(
        System.Windows.Forms.MouseButtons button,
        IAction action,
        IActionHandler handler,
        ViewerModel viewerModel)
    {
      try
      {
        // The viewer's OnAction command sees the action first. Handled and Action are read back
        // from args afterwards, and either one can stop dispatch to the chain.
        var onAction = viewerModel.OnAction;

        var args = new GenericActionEventArgs(button, action);

        // ReSharper disable once PossibleNullReferenceException
        if (onAction.CanExecute(args))
          onAction.Execute(args);

        if (args.Handled)
          return;

        if (args.Action == null)
          return;

        handler.ProcessAction(args.Action);
      }
      catch (Exception e)
      {
        // Any exception from the command or the chain is wrapped with a localized message and sent
        // to the viewer's error handling instead of escaping the input event.
        viewerModel.HandleError(new Exception(WpfResources.Error_FailedToProcessAction, e));
      }
    }

    /// <summary>
    /// Last link of the chain: it reports every action and drillthrough that reaches it as an error
    /// and returns true.
    /// </summary>
    private sealed class ErrorActionHandler : IActionHandler
    {
      readonly IErrorHandler _errHandler;

      public ErrorActionHandler(IErrorHandler errHandler)
      {
        _errHandler = errHandler;
      }

      public bool ProcessAction(IAction action)
      {
        _errHandler.HandleError(new Exception($"Unhandled/unsupported Action {action.GetType()}"));
        return true;
      }

      public bool Drillthrough(DrillthroughAction action)
      {
        _errHandler.HandleError(new Exception($"Unhandled Drillthrough action"));
        return true;
      }
    }
  }
}
