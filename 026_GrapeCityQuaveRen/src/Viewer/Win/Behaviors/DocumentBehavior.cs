/*
 * Handles mouse input over an interactive report document: tooltips, cursor changes and clicks.
 * OnMouseDown takes the host's capture when the point under the mouse accepts events. OnMouseMove
 * updates the tooltip and cursor. OnMouseUp, only after such a press, asks the document to process
 * the click and applies the result as a repaint, a full re-run that restores page history and
 * position, or an action. An action goes first to the viewer's OnAction command and then to a
 * handler chain. HitTest converts view coordinates to page coordinates before querying the
 * document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using Point = GrapeCity.Viewer.Common.Point;
using Size = System.Drawing.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	// The engine's own GrapeCity.QuaveRen.Resources would be found first.
	using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
	/// <summary>
	/// Behavior that facilitates client interactivity of the viewer document, all actions must be run by outer ActionHandler.
	/// </summary>
	internal class DocumentBehavior : BehaviorBase
	{
		private readonly BehavioralView _view;
		private readonly IActionHandler _handler;
		private readonly IBehaviorsHost _host;
		private readonly ViewerModel _viewer;
		private readonly ToolTip _toolTip = new ToolTip();
		/// <summary>
		/// Set when a mouse-down lands on an element that accepts events and capture is taken, and
		/// cleared on the matching mouse-up. While it is set, OnMouseMove keeps the hand cursor
		/// even off the element.
		/// </summary>
		private bool _active;

		public DocumentBehavior(BehavioralView view, IActionHandler handler, Action<Action<ViewerModel, ReportPaneModel>> picker, IBehaviorsHost host)
		{
			if (view == null)
				throw new ArgumentNullException(nameof(view));
			if (picker == null)
				throw new ArgumentNullException(nameof(picker));
			if (host == null)
				throw new ArgumentNullException(nameof(host));
			// The values are read right after picker returns, so only a callback made during that
			// call fills them; otherwise both stay null.
			ViewerModel viewer = null;
			ReportPaneModel pane = null;
			picker((model, paneModel) =>
			{
				viewer = model;
				pane = paneModel;
			});
			_view = view;
			_viewer = viewer;
			_host = host;
			// The caller's handler, or the null handler, is chained first, then the default
			// handler, then UnhandledActionHandler. The lambda is evaluated later, so the default
			// handler sees the finished chain even though _handler is not yet assigned at this
			// point.
			_handler = (handler ?? HandlerExtensions.Null)
				.Chain(new DefaultActionHandler(_viewer, pane, HyperlinkHandler, () => _handler))
				.Chain(new UnhandledActionHandler(_viewer));
		}

		private static void HyperlinkHandler(string url)
		{
			try
			{
				// Opens the URL through the shell. A Win32Exception from a failed launch is
				// swallowed, so a bad link does not break the click.
				Process.Start(new ProcessStartInfo()
				{
					FileName = url,
					UseShellExecute = true
				});
			}
			catch (Win32Exception) { }
		}

		public override void OnMouseMove(BehaviorMouseEventArgs e)
		{
			if (e.Handled) return;

			var hitTest = HitTest(e);
			if (hitTest.ShowTooltip)
			{
				var tooltip = ((IInteractiveDocument)_viewer.Document).GetTooltipText(hitTest);
				// Shows the tooltip only when its text changes, so repeated moves over the same
				// element do not re-show it.
				if (_toolTip.GetToolTip(_view) != tooltip)
				{
					_toolTip.Show(tooltip, _view);
				}
			}
			else
			{
				_toolTip.Hide(_view);
			}
			// Hand cursor over interactive elements or during an active press; arrow over
			// tooltip-only areas. Either way the event is marked handled, and CursorUpdated stops
			// a later behavior from overriding the cursor.
			if (hitTest.AcceptsEvents || _active)
			{
				if (!e.CursorUpdated)
				{
					_view.Cursor = Cursors.Hand;
					e.CursorUpdated = true;
				}
				e.Handled = true;
			}
			else if (hitTest.ShowTooltip)
			{
				if (!e.CursorUpdated)
				{
					_view.Cursor = Cursors.Arrow;
					e.CursorUpdated = true;
				}
				e.Handled = true;
			}
		}

		public override void OnMouseUp(BehaviorMouseEventArgs e)
		{
			var hitTest = HitTest(e);

			// Only the behavior that captured on mouse-down finishes the click; otherwise nothing
			// is reset or released.
			if (e.Handled || !_active) return;

			if (hitTest.AcceptsEvents)
			{
				var changes = ChangeResult.Empty;
				var document = (IInteractiveDocument)_viewer.Document;
				// ReportException and InvalidOperationException from click processing go to the
				// viewer's error handler, and changes stay Empty.
				try
				{
					changes = document.ProcessOnClick(hitTest, _viewer);
				}
				catch (ReportException ex)
				{
					_viewer.HandleError(ex);
				}
				catch (InvalidOperationException ex)
				{
					_viewer.HandleError(ex);
				}

				if (changes != ChangeResult.Empty)
				{
					switch (changes.ChangeType)
					{
						case ChangeType.Repaint:
							{
								_view.Invalidate();
								break;
							}
						case ChangeType.Relayout:
							{
								// Snapshots page index, offset and history before the document is
								// replaced, because the re-run rebuilds the pane state.
								var tmpCurrentPageIndex = _viewer.CurrentPane.CurrentPageIndex;
								var tmpHistory = new Stack<int>();
								var pageOffset = _viewer.CurrentPane.PageOffset;

								// Previous is read until HasPrevious is false, pushing each entry
								// onto a stack. Popping later re-adds them in reverse order of
								// reading: if Previous yields 5 then 3, the callback adds 3 then
								// 5.
								while (_viewer.CurrentPane.History.HasPrevious)
								{
									tmpHistory.Push(_viewer.CurrentPane.History.Previous);
								}

								_viewer.Document = DocumentModel.NullInstance;

								var runOptions = new RunOptions
								{
									ForceDataRefresh = false,
									LoadCompleteCallback = () =>
									{
										// restore history
										_viewer.CurrentPane.History.Clear();
										while (tmpHistory.Count > 0)
										{
											var item = tmpHistory.Pop();
											_viewer.CurrentPane.History.Add(item);
										}
										// Clamps the saved page to the new page count. For
										// example, saved index 9 with 6 pages gives 5. The result
										// is null if either value is unknown.
										var currentPageIndex = tmpCurrentPageIndex != null && _viewer.Document.PageCount != null
											? (int?)Math.Min(tmpCurrentPageIndex.Value, _viewer.Document.PageCount.Value - 1)
											: null;

										// The saved page is applied only when the re-run left the
										// pane on page 0 and the target is not page 0.
										if (currentPageIndex != 0 && _viewer.CurrentPane.CurrentPageIndex == 0)
										{
											_viewer.CurrentPane.CurrentPageIndex = currentPageIndex;
										}
										_viewer.CurrentPane.PageOffset = pageOffset;
									},
								};
								var run = _viewer.Report.Run;
								var cancel = _viewer.Report.Cancel;
								// If a run cannot start but cancel is available, the current run
								// is cancelled first and the re-run is then attempted.
								if (!run.CanExecute(runOptions) && cancel.CanExecute(null))
								{
									cancel.Execute(null);
								}
								if (run.CanExecute(runOptions))
								{
									run.Execute(runOptions);
								}
								break;
							}
						case ChangeType.Action:
							{
								// Skips the action when this touch mouse-up stopped inertial
								// scrolling; InertiaTouchBehavior.OnGestureNotify sets that flag.
								if (!_view.DisableActionOnInertiaStopping || !_view.IsMouseEventFromTouch)
								{
									try
									{
										var action = changes.Action;
										var command = _viewer.OnAction;
										var args = new GenericActionEventArgs(e.Button, action);
										if (command.CanExecute(args))
											command.Execute(args);

										// Falls through to the handler chain only if the OnAction
										// command left the args unhandled. Any exception is
										// wrapped with a resource message.
										if (!args.Handled)
											_handler.ProcessAction(action);
									}
									catch (Exception ex)
									{
										_viewer.HandleError(new Exception(Resources.Error_FailedToProcessAction, ex));
									}
								}
								break;
							}
						default:
							break;
					}
				}
			}
			// Resets press state and the inertia flag so the next tap acts normally, then releases
			// the capture taken in OnMouseDown.
			e.Handled = true;
			_active = false;
			_view.DisableActionOnInertiaStopping = false;
			_host.Release(this);
		}

		public override void OnMouseDown(BehaviorMouseEventArgs e)
		{
			if (e.Handled) return;

			// Null asks about a capture held by any behavior, as in NullBehaviorsHost.
			if (_host.IsCaptured(null))
				return;

			var hitTest = HitTest(e);
			if (hitTest != null && hitTest.AcceptsEvents)
			{
				e.Handled = true;
				_active = true;
				_host.Capture(this, true);
			}
		}

		/// <summary>
		/// Returns Empty when the document is not interactive or the point lies outside every page.
		/// </summary>
		private HitTestInfoBase HitTest(MouseEventArgs e)
		{
			var document = _viewer.Document as IInteractiveDocument;
			if (document != null)
			{
				var controlHitTest = _view.HitTest(e.X, e.Y);
				if (!controlHitTest.IsEmpty)
				{
					var pagePoint = PagePointFromView(controlHitTest.Point);
					return document.HitTest(controlHitTest.PageIndex, pagePoint.X, pagePoint.Y);
				}
			}
			return HitTestInfoBase.Empty;
		}

		/// <summary>
		/// Last link of the chain. It reports any action that reaches it as an error and returns
		/// true.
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
