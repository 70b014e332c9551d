/*
 * Resizes the selected annotations when the left mouse button drags one of the eight edge or
 * corner handles. A press over a handle records the start point in page units and the handle,
 * keeps the bounds of every selected annotation, and captures the host so later events reach this
 * behavior first. Each move takes the offset from that start point and resizes every item from the
 * bounds it had at the press, so moves never add up. All items share one offset, reduced to fit
 * the most constrained item so that none passes the page edges or a zero size; release clears the
 * state and frees the capture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DrawingRect = System.Drawing.Rectangle;
using ViewerRect = GrapeCity.Viewer.Common.Rect;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal class AnnotationsResizeBehavior : BehaviorBase
    {
        /// <summary>
        /// Called on each use, so the layer view model current at that moment is hit-tested.
        /// </summary>
        private readonly Func<AnnotationLayerViewModel> _annotationsLayer;
        private readonly Func<bool> _canActivate;
        private readonly GrapeCity.Viewer.Common.Model.ViewerModel _viewer;
        /// <summary>
        /// True from a press on a resize handle until the next mouse up; while true, moves resize
        /// instead of only updating the cursor.
        /// </summary>
        private bool _active;
        private PointF _startPointInPage;
        private AdornerHandleType _activeHandle;
        private readonly BehavioralView _view;
        private readonly IBehaviorsHost _host;
        /// <summary>
        /// Each selected annotation paired with the bounds it had at mouse down; every move resizes
        /// from these, not from the bounds left by the last move.
        /// </summary>
        private readonly List<AnnotationBounds> _affectedControls = new List<AnnotationBounds>();

        public AnnotationsResizeBehavior(Func<bool> canActivate, Func<AnnotationLayerViewModel> annotationLayerViewModel, Action<Action<GrapeCity.Viewer.Common.Model.ViewerModel, GrapeCity.Viewer.Common.Model.ReportPaneModel>> getModels, BehavioralView view, IBehaviorsHost host)
        {
            if (canActivate == null)
            {
                throw new ArgumentNullException(nameof(canActivate));
            }
            if (annotationLayerViewModel == null)
            {
                throw new ArgumentNullException(nameof(annotationLayerViewModel));
            }
            if (getModels == null)
            {
                throw new ArgumentNullException(nameof(getModels));
            }
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            if (host == null)
            {
                throw new ArgumentNullException(nameof(host));
            }

            _canActivate = canActivate;
            _annotationsLayer = annotationLayerViewModel;
            _view = view;
            _host = host;

            // The callback must hand over the models during this call; if it does not, viewer
            // stays null and the constructor throws.
            GrapeCity.Viewer.Common.Model.ViewerModel viewer = null;
            getModels((vm, rpvm) => viewer = vm);
            _viewer = viewer;
            if (_viewer == null)
            {
                throw new ArgumentNullException("viewerModel");
            }
        }

        #region IBehaviorBase overrides

        public override void OnMouseDown(BehaviorMouseEventArgs e)
        {
            // Only an unhandled left press may start a resize, and only while the activation
            // predicate allows it.
            if (e.Handled || !_canActivate() || e.Button != MouseButtons.Left) return;
            var hitTest = _view.HitTest(e.X, e.Y);
            if (hitTest.IsEmpty) return;
            // Null asks whether any behavior holds the capture, so a drag owned by another
            // behavior keeps this one from starting.
            if (_host.IsCaptured(null)) return;
            var pagePoint = PagePointFromView(hitTest.Point);
            AnnotationLayerViewModel layerViewModel = _annotationsLayer();
            // The layer hit test works in page units and reports which adorner handle, if any,
            // lies under the point.
            var annotationTest = layerViewModel.HitTest(pagePoint.X, pagePoint.Y); 
            if (annotationTest.IsEmpty || !AdornerTypeAcceptable(annotationTest.Handle)) return;
            _startPointInPage = pagePoint;
            _activeHandle = annotationTest.Handle;

            _affectedControls.Clear();
            // Every selected annotation is resized, not only the one whose handle was hit.
            _affectedControls.AddRange(_viewer.Annotations.Selection.Items.Select(item => new AnnotationBounds(item)));
            _active = true;
            e.Handled = true;
            e.CursorUpdated = true;
            _view.Cursor = GetCursor(_activeHandle);
            // After capture the host sends later events to this behavior first, until Release in
            // OnMouseUp.
            _host.Capture(this, true);
        }

        public override void OnMouseMove(BehaviorMouseEventArgs e)
        {
            if (e.Handled) return;
            if (_active)
            {
                e.CursorUpdated = true;
                var hitTest = _view.HitTest(e.X, e.Y);
                if (!hitTest.IsEmpty)
                {
                    var pt = PagePointFromView(hitTest.Point);
                    // Offset in page units from the press point; a press at (1, 1) with the
                    // pointer now at (1.5, 0.8) gives (0.5, -0.2).
                    var delta = new GrapeCity.Viewer.Common.Size(pt.X - _startPointInPage.X, pt.Y - _startPointInPage.Y);
                    DoResize(_affectedControls, Normalize(delta, _activeHandle), _view.PageSizeInInches, _activeHandle);
                }
                // A move where the view hit test is empty resizes nothing, but the event is still
                // marked handled so no other behavior reacts to it mid-drag.
                e.Handled = true;
                return;
            }

            // Hover path: with no drag under way, the cursor shows what a press at this point
            // would do.
            if (_canActivate())
            {
                var hitTest = _view.HitTest(e.X, e.Y);
                var pagePoint = PagePointFromView(hitTest.Point);
                var layerViewModel = _annotationsLayer();
                var annotationTest = layerViewModel.HitTest(pagePoint.X, pagePoint.Y); 
                if (AdornerTypeAcceptable(annotationTest.Handle))
                {
                    _view.Cursor = GetCursor(annotationTest.Handle);
                    e.CursorUpdated = true;
                }
                else
                {
                    // Any other handle gets the arrow cursor, and the cursor update is left
                    // unclaimed for later behaviors.
                    _view.Cursor = GetCursor(AdornerHandleType.None);
                }
            }
        }

        public override void OnMouseUp(BehaviorMouseEventArgs e)
        {
            if (_active)
            {
                e.Handled = true;
                _active = false;
                // The button is not checked, so a release of any button ends the drag.
                _startPointInPage = PointF.Empty;
                _activeHandle = AdornerHandleType.None;
                _affectedControls.Clear();
                _host.Release(this);
                e.CursorUpdated = true;
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Each item's bounds are tried with the full delta, and CalcDelta returns how much of it
        /// that item allows on each axis. Aggregate keeps, per axis, the allowed value closest to
        /// zero, starting from the requested delta, and then applies it to every item. If the
        /// request is +2 in width and one item may grow only 0.5 before reaching the page edge,
        /// every item grows by 0.5.
        /// </summary>
        private static void DoResize(
            List<AnnotationBounds> affectedItems,
            GrapeCity.Viewer.Common.Size delta,
            GrapeCity.Viewer.Common.Size pageSize,
            AdornerHandleType resizeKind)
        {
            GrapeCity.Viewer.Common.Size effectiveDelta = affectedItems.
                Select(pair => pair.Bounds).
                Select(bounds => CalcDelta(CalcNewBounds(bounds, delta, resizeKind), delta, pageSize)).
                Aggregate(delta,
                    (old, current) => new GrapeCity.Viewer.Common.Size(
                        AbsMin(old.Width, current.Width),
                        AbsMin(old.Height, current.Height)));
            affectedItems.ForEach(pair => pair.Annotation.Bounds = CalcNewBounds(pair.Bounds, effectiveDelta, resizeKind));
        }
        /// <summary>
        /// Returns the argument with the smaller magnitude and keeps its sign, returning b on a
        /// tie; AbsMin(-3, 2) is 2.
        /// </summary>
        private static double AbsMin(double a, double b) => (Math.Abs(a) < Math.Abs(b)) ? a : b;
        /// <summary>
        /// The returned rectangle only carries the allowed delta in Width and Height. Checks run in
        /// order: a zero or negative width or height, a left or top below zero, then a right or
        /// bottom past the page size. With width 3 and delta -5 on BottomRight, the tried width is
        /// -2, so the delta drops by 2 to -3 and the width ends at 0.
        /// </summary>
        private static ViewerRect CalcDelta(ViewerRect possibleFuture, GrapeCity.Viewer.Common.Size delta, GrapeCity.Viewer.Common.Size pageSize)
        {
            double w = AdjustDelta(possibleFuture.Width, 0, delta.Width);
            double h = AdjustDelta(possibleFuture.Height, 0, delta.Height);
            w = AdjustDelta(possibleFuture.Left, 0, w);
            h = AdjustDelta(possibleFuture.Top, 0, h);
            w = AdjustDelta(pageSize.Width, possibleFuture.Right, w);
            h = AdjustDelta(pageSize.Height, possibleFuture.Bottom, h);
            return new ViewerRect(possibleFuture.X, possibleFuture.Y, w, h);
        }

        /// <summary>
        /// When current is at or below minSize, the delta's magnitude drops by the overshoot
        /// minSize - current; otherwise the delta stays. Called as (page width, Right), it acts
        /// once Right reaches the page edge: page 8.5, right 9 and delta 1 give 0.5.
        /// </summary>
        private static double AdjustDelta(double current, double minSize, double delta)
            => (current <= minSize) ? ReduceByAbs(delta, minSize - current) : delta;

        /// <summary>
        /// Moves sourceValue toward zero by byValue; a zero sourceValue stays zero because its sign
        /// is 0. (-5, 2) gives -3.
        /// </summary>
        private static double ReduceByAbs(double sourceValue, double byValue)
            => sourceValue - System.Math.Sign(sourceValue) * byValue;

        /// <summary>
        /// Only the eight edge and corner handles start a resize; Move, Rotate, the two buttons and
        /// None are rejected.
        /// </summary>
        private static bool AdornerTypeAcceptable(AdornerHandleType handle)
        {
            switch (handle)
            {
                case AdornerHandleType.TopLeft:
                case AdornerHandleType.TopCenter:
                case AdornerHandleType.TopRight:
                case AdornerHandleType.MiddleLeft:
                case AdornerHandleType.MiddleRight:
                case AdornerHandleType.BottomLeft:
                case AdornerHandleType.BottomCenter:
                case AdornerHandleType.BottomRight:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Right and bottom handles keep the top-left corner and add the delta to width and height.
        /// Top and left handles move the top-left corner and keep the bottom-right one, and
        /// TopRight and BottomLeft each mix both. Center handles change one axis only because the
        /// delta was normalized first; any other handle throws.
        /// </summary>
        private static ViewerRect CalcNewBounds(ViewerRect oldBounds, GrapeCity.Viewer.Common.Size delta, AdornerHandleType resizeKind)
        {
            switch (resizeKind)
            {
                case AdornerHandleType.MiddleRight:
                case AdornerHandleType.BottomCenter:
                case AdornerHandleType.BottomRight:
                    return new GrapeCity.Viewer.Common.Rect(oldBounds.X, oldBounds.Y, oldBounds.Width + delta.Width, oldBounds.Height + delta.Height);
                case AdornerHandleType.TopLeft:
                case AdornerHandleType.TopCenter:
                case AdornerHandleType.MiddleLeft:
                    return GrapeCity.Viewer.Common.Rect.FromLTRB(
                        oldBounds.X + delta.Width,
                        oldBounds.Y + delta.Height,
                        oldBounds.Right, oldBounds.Bottom);
                case AdornerHandleType.TopRight:
                    return GrapeCity.Viewer.Common.Rect.FromLTRB(
                        oldBounds.X,
                        oldBounds.Y + delta.Height,
                        oldBounds.Right + delta.Width, oldBounds.Bottom);
                case AdornerHandleType.BottomLeft:
                    return GrapeCity.Viewer.Common.Rect.FromLTRB(
                        oldBounds.X + delta.Width,
                        oldBounds.Top,
                        oldBounds.Right, oldBounds.Bottom + delta.Height);
                default:
                    throw new ArgumentOutOfRangeException("no bounds calculation for " + resizeKind.ToString());
            }
        }

        /// <summary>
        /// Top and bottom center handles drop the horizontal part and middle handles drop the
        /// vertical part, so a TopCenter delta of (0.4, -0.3) becomes (0, -0.3); corner handles
        /// keep both parts.
        /// </summary>
        private static GrapeCity.Viewer.Common.Size Normalize(GrapeCity.Viewer.Common.Size delta, AdornerHandleType hitTestPoints)
        {
            var result = delta;
            switch (hitTestPoints)
            {
                case AdornerHandleType.TopCenter:
                case AdornerHandleType.BottomCenter:
                    result = new GrapeCity.Viewer.Common.Size(0, delta.Height);
                    break;
                case AdornerHandleType.MiddleLeft:
                case AdornerHandleType.MiddleRight:
                    result = new GrapeCity.Viewer.Common.Size(delta.Width, 0);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps each handle to the cursor for its drag direction; any value not listed throws.
        /// </summary>
        private static Cursor GetCursor(AdornerHandleType type)
        {
            switch (type)
            {
                case AdornerHandleType.None:
                case AdornerHandleType.Rotate:
                case AdornerHandleType.PropertiesButton:
                case AdornerHandleType.RemoveButton:
                    return Cursors.Arrow;
                case AdornerHandleType.Move:
                    return Cursors.SizeAll;
                case AdornerHandleType.TopLeft:
                case AdornerHandleType.BottomRight:
                    return Cursors.SizeNWSE;
                case AdornerHandleType.TopCenter:
                case AdornerHandleType.BottomCenter:
                    return Cursors.SizeNS;
                case AdornerHandleType.TopRight:
                case AdornerHandleType.BottomLeft:
                    return Cursors.SizeNESW;
                case AdornerHandleType.MiddleLeft:
                case AdornerHandleType.MiddleRight:
                    return Cursors.SizeWE;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        #endregion Helpers

        /// <summary>
        /// Pairs an annotation with the bounds it had when the drag started.
        /// </summary>
        private class AnnotationBounds
        {
            public readonly AnnotationItem Annotation;
            public readonly ViewerRect Bounds;

            public AnnotationBounds(AnnotationItem item)
            {
                Annotation = item;
                Bounds = item.Bounds;
            }
        }
    }
}
