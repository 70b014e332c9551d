/*
 * Resizes the selected report controls when one of their resize handles on a section surface is
 * dragged. Mouse down on a handle of a selected control records the start state, begins a move on
 * the container surface and captures the behaviors group. Each mouse move computes a delta in
 * report coordinates, lets the container surface constrain or snap it, and redraws the outline
 * decorations and ruler highlights. Mouse up applies the last accepted delta to the controls in
 * one designer transaction, while Escape ends the gesture without applying anything; Cleanup runs
 * in both cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    internal sealed class ResizeBehavior : SectionBehaviorBase
    {
        private IDecorationLayer _decorationLayer;
        /// <summary>
        /// True from an accepted mouse down until Cleanup; while it is set, mouse and key events
        /// belong to this behavior.
        /// </summary>
        private bool _captured;
        private IControlItem _primaryControl;

        private HitTestPoints _hitTestPoints;

        /// <summary>
        /// Last delta accepted by the container surface; mouse up applies this value, not the raw
        /// pointer delta.
        /// </summary>
        private SizeF _delta;

        private PointF _startPoint;
        private bool _dragging;

        /// <summary>
        /// Drag-delay area around the press point; resizing starts only once the pointer leaves it,
        /// so a plain click does not resize.
        /// </summary>
        private Rectangle _dragBoxFromMouseDown;

        private IList<IControlItem> _updatedControls;
        private IDesignSurface _surfaceConstraints;

        public ResizeBehavior(SectionSurface surface)
            : base(surface)
        {
        }

        public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
        {
            if (e.Handled)
                return;
            // Nothing can be resized while the root report designer has LockControls set.
            if (((ReportDesigner.ReportDesigner) DesignerHost.GetDesigner(DesignerHost.RootComponent)).LockControls)
                return;

            var sectionSurface = (SectionSurface)SurfaceItem;
            var hitTest = sectionSurface.GetHitTest(new Point(e.X, e.Y));            
            var selected = HostControl.SelectionService.IsSelected(hitTest.ControlItem);

            if (e.Button == MouseButtons.Left && selected && BehaviorsImpl.IsResize(hitTest.HitPoint))
            {
                _decorationLayer = HostControl.CreateDecorationLayer();
                _primaryControl = hitTest.ControlItem;
                _hitTestPoints = hitTest.HitPoint;
                _delta = SizeF.Empty;
                _dragging = false;
                _dragBoxFromMouseDown = BehaviorsImpl.GetDragDelayRect(e.Location);
                _startPoint = sectionSurface.LocalToReport(new Point(e.X, e.Y));
                // Only controls implementing IResizableControl take part; this list decides which
                // controls get decorations and a final bounds update.
                _updatedControls = BehaviorsImpl.PrepareSelectionList(DesignerHost, HostControl.SelectionService, hitTest.ControlItem, true).Where(ctrl => ctrl is IResizableControl).ToList();

                _surfaceConstraints = HostControl.ContainerSurface;

                // Draws the first outlines with a zero delta, before any movement.
                RefreshDecorationBounds(_delta);

                var controlViews = _updatedControls
                .SelectMany(controlItem => HostControl.GetControlViews(controlItem), (controlItem, view) => view).ToList();
                _surfaceConstraints.BeginMove(controlViews, _hitTestPoints);

                Group.Capture(this, true);
                _captured = true;
                e.Handled = true;
            }
        }

        public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
        {
            if (e.Handled)
                return;
            if (((ReportDesigner.ReportDesigner)DesignerHost.GetDesigner(DesignerHost.RootComponent)).LockControls)
                return;

            if (_captured)
            {
                if (!_dragging)
                {
                    // An empty delay rectangle keeps _dragging false, so no resize can start;
                    // until the pointer leaves the rectangle, moves are swallowed.
                    _dragging = _dragBoxFromMouseDown != Rectangle.Empty && !_dragBoxFromMouseDown.Contains(e.Location);
                    if (!_dragging)
                    {
                        e.Handled = true;
                        return;
                    }
                }

                var newPoint = SurfaceItem.LocalToReport(e.Location);
                _delta = new SizeF(newPoint) - new SizeF(_startPoint);
                // Edge handles are held to one axis; for example, a raw delta of (12,5) on the
                // right edge becomes (12,0).
                _delta = Normalize(_delta, _hitTestPoints);
                // Holding Alt turns off snapping for this move.
                var moveControlOptions = (Control.ModifierKeys & Keys.Alt) == Keys.Alt ? MoveControlsOptions.NoSnap : MoveControlsOptions.None;

                // The surface returns the delta it allows, which may differ from the one asked
                // for; outlines, rulers and the stored delta all use it, so the preview matches
                // what mouse up applies.
                var minDelta = _surfaceConstraints.MoveControls(_delta, moveControlOptions);

                RefreshDecorationBounds(minDelta);

                _surfaceConstraints.PaintDecoration(minDelta, moveControlOptions);

                e.Handled = true;

                _delta = minDelta;

                return;
            }

            var sectionSurface = (SectionSurface)SurfaceItem;
            var hitTest = sectionSurface.GetHitTest(new Point(e.X, e.Y));

            // Without capture, hovering over a handle of a selected control only switches the
            // cursor to that handle's resize cursor.
            if (HostControl.SelectionService.IsSelected(hitTest.ControlItem) &&
                BehaviorsImpl.IsResize(hitTest.HitPoint))
            {
                if (hitTest.ControlItemView != null)
                    sectionSurface.DesignSurfaceView.Cursor = hitTest.ControlItemView.GetCursor(hitTest.HitPoint);
                e.Handled = true;
            }
        }

        public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
        {
            if (!_captured)
                return;

            // A press released without dragging still commits, with a zero delta.
            PerformResizeControls(_updatedControls, _hitTestPoints, _delta);

            Cleanup();

            e.Handled = true;
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            if (!_captured)
                return;

            // Every key is swallowed during the gesture; Escape cancels by cleaning up without
            // calling PerformResizeControls.
            if (e.KeyCode == Keys.Escape)
                Cleanup();
            e.Handled = true;
        }

        public override void OnKeyUp(KeyEventArgs e)
        {
            if (_captured)
                e.Handled = true;
        }

        /// <summary>
        /// Each step checks its own state first, so Cleanup can run after a partial start or a
        /// second time without releasing anything twice.
        /// </summary>
        private void Cleanup()
        {
            if (_decorationLayer != null)
            {
                HostControl.RemoveDecorationLayer(_decorationLayer);
                _decorationLayer = null;
            }

            BehaviorsImpl.HideRulersHighlight(HostControl);

            if (_surfaceConstraints != null)
            {
                _surfaceConstraints.EndMove();
                _surfaceConstraints = null;
            }

            if (_captured)
            {
                Group.Release(this);
                _captured = false;
            }
        }

        private void PerformResizeControls(IEnumerable<IControlItem> controls, HitTestPoints hitPoint, SizeF delta)
        {
            // Invalidating both before and after the transaction repaints the old and the new
            // areas of the controls.
            HostControl.Invalidate(controls);

            BehaviorsImpl.DoTransaction(DesignerHost, CommonResources.ControlResized,
                _ =>
                {
                    foreach (var control in controls)
                    {
                        // Controls whose report item is null or has no site are skipped.
                        if (control.ReportItem != null && ((System.ComponentModel.IComponent)control.ReportItem).Site != null)
                            control.UpdateBounds(hitPoint, delta);
                    }

                });

            HostControl.Invalidate(controls);
        }

        private void RefreshDecorationBounds(SizeF delta)
        {
            // The layer is rebuilt from scratch on each call. The first control in the list gets
            // all decorations and the rest get only their boundaries, and each view is looked up
            // on its own section surface, since the controls may belong to different sections.
            _decorationLayer.Clear();

            var decorations = _updatedControls
                .Select(control => new { control, first=_updatedControls.First() })
                .Select(b =>
                                    new
                                    {
                                        b.control,
                                        decorationViewOptions =
                                            (b.first == b.control
                                            ? DecorationViewOptions.All
                                            : DecorationViewOptions.Boundaries)
                                    })
                .Select(b =>
                                    new
                                    {
                                        b.control,
                                        controlView =
                                            HostControl.GetSectionSurface(b.control.Section).GetControlView(b.control),
                                        b.decorationViewOptions
                                    })

                .SelectMany(b => b.controlView.GetDecorations(_hitTestPoints, delta, b.decorationViewOptions),
                    (b, decoration) => decoration);

            foreach (var decoration in decorations)
                _decorationLayer.Add(decoration);

            // Ruler highlights follow only the primary control, the one whose handle was grabbed.
            var movedBounds = _primaryControl.AdjustNewBounds(_hitTestPoints, delta);
            BehaviorsImpl.ShowRulersHighlight((SectionSurface)SurfaceItem, movedBounds);
        }

        /// <summary>
        /// Corner handles fall through both tests and keep both components of the delta.
        /// </summary>
        private static SizeF Normalize(SizeF delta, HitTestPoints hitTestPoints)
        {
            var result = delta;

            if (hitTestPoints == HitTestPoints.HitLeft || hitTestPoints == HitTestPoints.HitRight)
                result = new SizeF(delta.Width, 0);
            else if (hitTestPoints == HitTestPoints.HitTop || hitTestPoints == HitTestPoints.HitBottom)
                result = new SizeF(0, delta.Height);

            return result;
        }

        /// <summary>
        /// Applies a resize to the given report controls of this section without mouse input,
        /// capture or decorations, through the same transaction path as a real drag.
        /// </summary>
        internal void Simulate(IEnumerable<GrapeCity.QuaveRen.SectionReportModel.ARControl> controls, HitTestPoints hitPoint, SizeF delta)
        {
            var section = (SectionSurface)SurfaceItem;
            var controlItems = controls.Select(control => section.GetControlItem(control)).ToList();
            PerformResizeControls(controlItems, hitPoint, delta);
        }
    }
}
