/*
 * Turns mouse presses on report pages into annotation selection changes and drags. A press over an
 * annotation's Move area selects it, and Ctrl or Shift adds it to or removes it from the
 * selection. A press on empty space clears the selection, while a press on resize, rotate or
 * button handles changes nothing. The move behavior owns a selection behavior and lets it process
 * each press first; a left press on a selected item's Move area then captures the host and builds
 * a per-drag pipeline. Each later move passes the page point through a jitter threshold, a
 * page-bounds clamp and one reaction per annotation, until release drops the pipeline and releases
 * capture.
 */
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{

    internal class AnnotationSingleSelectionBehavior : BehaviorBase
    {
        /// <summary>
        /// Holds both the key codes and the modifier flags for Ctrl and Shift. OnMouseDown compares
        /// e.ModifierKeys against them as a whole value, so Ctrl and Shift held together match
        /// nothing and act as a plain click.
        /// </summary>
        private static readonly Keys[] AppendKeys = { Keys.ControlKey, Keys.Control, Keys.ShiftKey, Keys.Shift };

        private readonly Func<bool> _canActivate;
        /// <summary>
        /// Captured once at construction from the getModels callback and reused for every later
        /// event.
        /// </summary>
        private ViewerModel _viewerModel;
        private BehavioralView _view;
        private ViewTypeViewModel _vm;

        public AnnotationSingleSelectionBehavior(
            Func<bool> canActivate, BehavioralView view,
            Action<Action<ViewerModel, ReportPaneModel>> getModels, ViewTypeViewModel vm)
        {
            if (getModels == null) throw new ArgumentNullException("getModels");
            this._canActivate = canActivate;
            _view = view;
            _vm = vm;

            getModels(
                (model, paneModel) =>
                    {
                        this._viewerModel = model;
                    });
        }

        public override void OnMouseDown(BehaviorMouseEventArgs e)
        {
            if (e.Handled || !this._canActivate() || (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right))
                return;
            var hostHitTestInfo = this._view.HitTest(e.X, e.Y);
            if (hostHitTestInfo.IsEmpty)
                return;
            var reportPoint = PagePointFromView(hostHitTestInfo.Point);
            var reportHitTestInfo = _vm.AnnotationLayer.HitTest(reportPoint.X, reportPoint.Y);

            AnnotationItem annotationUnderMouse = null;
            // A resize, rotate or button handle ends the method without touching the selection or
            // e.Handled. Only Move picks the item; None, or an empty hit, leaves
            // annotationUnderMouse null, which clears the selection below.
            if (!reportHitTestInfo.IsEmpty)
            {
                switch (reportHitTestInfo.Handle)
                {
                    case AdornerHandleType.Rotate:
                    case AdornerHandleType.TopLeft:
                    case AdornerHandleType.TopCenter:
                    case AdornerHandleType.TopRight:
                    case AdornerHandleType.MiddleLeft:
                    case AdornerHandleType.MiddleRight:
                    case AdornerHandleType.BottomLeft:
                    case AdornerHandleType.BottomCenter:
                    case AdornerHandleType.BottomRight:
                    case AdornerHandleType.PropertiesButton:
                    case AdornerHandleType.RemoveButton:
                        return;
                    case AdornerHandleType.None:
                        annotationUnderMouse = null;
                        break;
                    case AdornerHandleType.Move:
                        annotationUnderMouse = reportHitTestInfo.Item;
                        break;
                    default:
                        break;
                }
            }
            if (annotationUnderMouse == null)
            {
                _viewerModel.Annotations.ClearSelection();
                return;
            }

            e.Handled = true;
            var annotationIsSelected = _viewerModel.Annotations.Selection.Items.Contains(annotationUnderMouse);
            // Example: with {A} selected, Ctrl+left on B gives {A,B}, and Ctrl+left on A then
            // gives {B}. Ctrl+right on an already selected item leaves the selection as it is.
            if (AppendKeys.Contains(e.ModifierKeys))
            {
                if (!annotationIsSelected)
                {
                    _viewerModel.Annotations.ReplaceSelection(hostHitTestInfo.PageIndex, _viewerModel.Annotations.Selection.Items.Union(new[] { annotationUnderMouse }));
                }
                else if (e.Button == MouseButtons.Left)
                {
                    _viewerModel.Annotations.ReplaceSelection(
                        hostHitTestInfo.PageIndex,
                        _viewerModel.Annotations.Selection.Items.Where(item => item != annotationUnderMouse).ToArray());
                }
                return;
            }
            // A plain click on an already selected item keeps the whole multi-selection, so a
            // group stays selected. Clicking an unselected item replaces the selection with that
            // item alone.
            if (!annotationIsSelected)
            {
                _viewerModel.Annotations.ReplaceSelection(hostHitTestInfo.PageIndex, annotationUnderMouse);
            }
        }

        public override void OnMouseMove(BehaviorMouseEventArgs e)
        {
            if (e.Handled || !this._canActivate())
                return;

            // Shows the SizeAll cursor over any annotation on the hovered page whose bounds
            // contain the point, selected or not.
            var hostHitTestInfo = this._view.HitTest(e.X, e.Y);
            if (!hostHitTestInfo.IsEmpty)
            {
                var pointInDocument = PagePointFromView(hostHitTestInfo.Point);
                var annotations = _viewerModel.Annotations.GetPageSafe(hostHitTestInfo.PageIndex).Items.Where(item => item.Bounds.Contains(pointInDocument.X, pointInDocument.Y));
                if (annotations != null && annotations.Count() > 0)
                {
                    e.Handled = true;
                    e.CursorUpdated = true;
                    _view.Cursor = Cursors.SizeAll;
                }
            }
        }
    }

    internal class AnnotationsMoveBehavior: BehaviorBase
    {

        #region Fields

        /// <summary>
        /// Threshold in screen pixels; CreateAccidentalMovementDetector divides it by
        /// ScreenResolution.X to get page units. For example, at 96 dpi that is 4/96 ≈ 0.042.
        /// </summary>
        private const int UserAccidentalMoveBarrier = 4;

        private readonly Func<bool> _canActivate;
        private readonly Func<IEnumerable<AnnotationItem>> _selectedAnnotationsProvider;
        private readonly BehavioralView _view;
        private readonly IBehaviorsHost _host;
        private readonly Func<AnnotationLayerViewModel> _annotationsLayer;
        private readonly AnnotationSingleSelectionBehavior _selectionBehavior;

        private bool _activated;
        /// <summary>
        /// Per-drag closure built on a qualifying left press and cleared on release; it is non-null
        /// only while _activated is true.
        /// </summary>
        private Action<PointF> _mouseMoveProcessor;

        #endregion Fields

        #region Behavior

        #region Ctor

        public AnnotationsMoveBehavior(
            Func<bool> canActivate,
            Func<AnnotationLayerViewModel> annotationLayerProvider,
            Func<IEnumerable<AnnotationItem>> selectedAnnotationsProvider,
            BehavioralView view,
            Action<Action<ViewerModel, ReportPaneModel>> getModels,
            IBehaviorsHost host,
            ViewTypeViewModel vm)
        {
            if (canActivate == null) throw new ArgumentNullException("canActivate");
            if (selectedAnnotationsProvider == null) throw new ArgumentNullException("selectedAnnotationsProvider");
            if (view == null) throw new ArgumentNullException("view");
            if (host == null) throw new ArgumentNullException("host");
            if (annotationLayerProvider == null) throw new ArgumentNullException("annotationLayerProvider");

            _selectedAnnotationsProvider = selectedAnnotationsProvider;
            _annotationsLayer = annotationLayerProvider;
            this._canActivate = canActivate;
            _view = view;
            _host = host;
            _selectionBehavior = new AnnotationSingleSelectionBehavior(_canActivate, view, getModels, vm);
        }

        #endregion Ctor

        #region Interaction

        public override void OnMouseDown(BehaviorMouseEventArgs e)
        {
            if (e.Handled || (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right))
                return;

            if (this._host.IsCaptured(null))
                return;

            // Selection updates run before the drag check, even for right presses, and may set
            // e.Handled. The drag logic below does not recheck e.Handled.
            _selectionBehavior.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            var hostHitTestInfo = this._view.HitTest(e.X, e.Y);
            var reportPoint = PagePointFromView(hostHitTestInfo.Point);
            var reportHitTestInfo = _annotationsLayer().HitTest(reportPoint.X, reportPoint.Y);
            if (this._canActivate() && reportHitTestInfo.Handle == AdornerHandleType.Move)
            {
                // Snapshots the provided selection, so the drag moves a fixed set even if the
                // selection changes mid-drag; a Move hit on an item outside that set starts
                // nothing.
                var annotationsToMove = _selectedAnnotationsProvider().ToList();
                if (!annotationsToMove.Contains(reportHitTestInfo.Item))
                    return;
                var startPoint = reportPoint;

                // Each factory captures startPoint and its own state, so the threshold latch and
                // the clamp limits are fixed for this drag. Each move runs threshold, then clamp,
                // then the reactions, in that order.
                var isNonAccidentalMove = CreateAccidentalMovementDetector(startPoint);
                var pageBoundsGuardian = CreatePageBoundsGuardian(startPoint, annotationsToMove, _view.PageSizeInInches);
                var reactions = CreateReactions(startPoint, annotationsToMove);

                _mouseMoveProcessor = point =>
                {
                    if (isNonAccidentalMove(point))
                    {
                        var guardedPoint = pageBoundsGuardian(point);
                        reactions.ForEach(reaction => reaction(guardedPoint));
                    }
                };

                e.Handled = true;
                _activated = true;
                // Capture plus _activated route later moves into _mouseMoveProcessor until
                // OnMouseUp clears both.
                this._host.Capture(this, data: true);
            }
        }

        public override void OnMouseUp(BehaviorMouseEventArgs e)
        {
            if (!_activated)
                return;
            _activated = false;
            e.Handled = true;
            _mouseMoveProcessor = null;
            _view.Cursor = Cursors.Default;
            this._host.Release(this);
        }

        public override void OnMouseMove(BehaviorMouseEventArgs e)
        {
            if (e.Handled)
                return;
            var hostHitTestInfo = this._view.HitTest(e.X, e.Y);

            var reportPoint = PagePointFromView(hostHitTestInfo.Point);
            var reportHitTestInfo = _annotationsLayer().HitTest(reportPoint.X, reportPoint.Y);

            // While dragging, the cursor is always forced to SizeAll. Otherwise it is set only
            // over a Move handle, when no earlier handler has already updated the cursor and
            // activation is allowed.
            if (_activated || !e.CursorUpdated && reportHitTestInfo.Handle == AdornerHandleType.Move && _canActivate())
            {
                _view.Cursor = Cursors.SizeAll;
                e.CursorUpdated = true;
            }

            if (_activated)
            {
                _mouseMoveProcessor(reportPoint);
                e.Handled = true;
            }
        }

        #endregion Interaction

        #endregion Behavior

        #region Utils

        /// <summary>
        /// Each annotation keeps its offset from the press point. Example: a press at (2.0,3.0) on
        /// an item with left 1.5 and top 2.5 gives offsets (0.5,0.5); the mouse at (2.4,3.1) then
        /// puts the item at (1.9,2.6) with its size unchanged. Bounds are assigned only when the
        /// rectangle actually differs.
        /// </summary>
        private static List<Action<PointF>> CreateReactions(PointF startPoint, IEnumerable<AnnotationItem> annotationsToMove)
        {
            return annotationsToMove.Select(
                a =>
                {
                    var xOffset = startPoint.X - a.Bounds.Left;
                    var yOffset = startPoint.Y - a.Bounds.Top;
                    return new Action<PointF>(
                        point =>
                        {
                            var p = new Rect(
                                point.X - xOffset,
                                point.Y - yOffset,
                                a.Bounds.Width,
                                a.Bounds.Height);
                            if (!p.Equals(a.Bounds))
                            {
                                a.Bounds = p;
                            }
                        });
                }).ToList();
        }

        private static Func<PointF, bool> CreateAccidentalMovementDetector(PointF startPoint)
        {
            // The flag latches: once the pointer leaves the square of half-width moveBarrier
            // around the start, it stays true even if the pointer returns. Smaller jitter before
            // that produces no movement, and the comparisons are strict, so exactly moveBarrier
            // does not count.
            var moveBarrier = UserAccidentalMoveBarrier / Rendering.GraphicsPageView.ScreenResolution.X;
            var accidentalMovementBarrierBreached = false;

            return (mousePos) =>
                       {
                           var xDelta = mousePos.X - startPoint.X;
                           var yDelta = mousePos.Y - startPoint.Y;
                           accidentalMovementBarrierBreached |= Math.Abs(xDelta) > moveBarrier ||
                                                                Math.Abs(yDelta) > moveBarrier;
                           return accidentalMovementBarrierBreached;
                       };
        }

        private static Func<PointF, PointF> CreatePageBoundsGuardian(PointF startPoint, IEnumerable<AnnotationItem> annotationsToProtect, GrapeCity.Viewer.Common.Size pageSizeInInches)
        {
            // Limits come from the union of all moved bounds, so the group moves as one unit and
            // no item crosses a page edge at 0 or the page size. Example: union left 0.5 and right
            // 7.0 on an 8.5-wide page give maxLeftDelta 0.5 and maxRightDelta 1.5. With the start
            // at x 3.0, a mouse at x 1.0 clamps to 2.5 and one at x 5.0 clamps to 4.5. Vertical
            // limits work the same way using top, bottom and page height.
            var maxMoveArea = annotationsToProtect.Select(a=>a.Bounds).Aggregate(Rect.Empty, MyUnion);
            var maxLeftDelta = (float)maxMoveArea.Left;
            var maxRightDelta = (float)(pageSizeInInches.Width - maxMoveArea.Right);
            var maxUpDelta = (float)maxMoveArea.Top;
            var maxDownDelta = (float)(pageSizeInInches.Height - maxMoveArea.Bottom);

            return (mousePos) =>
            {
                var testDeltaX = mousePos.X - startPoint.X;
                var testDeltaY = mousePos.Y - startPoint.Y;
                var x = mousePos.X;
                var y = mousePos.Y;

                if (testDeltaX < 0)
                {
                    if (Math.Abs(testDeltaX) > maxLeftDelta)
                    {
                        x = startPoint.X - maxLeftDelta;
                    }
                }
                else if (testDeltaX > maxRightDelta)
                {
                    x = startPoint.X + maxRightDelta;
                }
                if (testDeltaY < 0)
                {
                    if (Math.Abs(testDeltaY) > maxUpDelta)
                    {
                        y = startPoint.Y - maxUpDelta;
                    }
                }
                else if (testDeltaY > maxDownDelta)
                {
                    y = startPoint.Y + maxDownDelta;
                }

                return new PointF(x, y);
            };
        }

        /// <summary>
        /// Treats Rect.Empty as the identity, so the Empty seed of the Aggregate never contributes
        /// to the union. With no items, the result stays Empty.
        /// </summary>
        private static Rect MyUnion(Rect a, Rect b)
        {
            if (a.IsEmpty)
            {
                return b;
            }
            if (b.IsEmpty)
            {
                return a;
            }
            return Rect.Union(a, b);
        }

        #endregion
    }
}
