/*
 * Handles mouse-driven resizing of selected report controls on a section surface. A left-button
 * press on a resize handle of a selected control captures the behavior group. It records the start
 * point and handle, builds the list of controls to resize, and starts a move on the container
 * surface. Once the pointer leaves a drag-delay area, each move computes a report-space delta,
 * keeps it on the handle's axis, lets the container surface adjust it, and redraws the previews
 * and ruler highlights. Mouse up applies the last delta inside a designer transaction, and both
 * mouse up and Escape end the session through Cleanup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    internal sealed class ResizeBehavior : SectionBehaviorBase
    {
        /// <summary>
        /// Created fresh on each qualifying mouse down; holds the preview outlines and is removed
        /// in Cleanup.
        /// </summary>
        private IDecorationLayer _decorationLayer;

        /// <summary>
        /// True from a qualifying mouse down until Cleanup; move, up and key handling all depend on
        /// it.
        /// </summary>
        private bool _captured;
        private IControlItem _primaryControl;
        private HitTestPoints _hitTestPoints;
        /// <summary>
        /// Last delta in report coordinates after axis normalization and surface adjustment; mouse
        /// up applies this value.
        /// </summary>
        private SizeF _delta;
        private PointF _startPoint;

        private bool _dragging;
        /// <summary>
        /// Area around the mouse-down point that the pointer must leave before resizing begins, so
        /// small jitters after a click do not resize.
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
            {
                return;
            }

            var designerHost = DesignerHost;
            // While the root designer locks controls, no resize session starts.
            if (((ReportDesigner.ReportDesigner)designerHost.GetDesigner(designerHost.RootComponent)!).LockControls)
            {
                return;
            }

            var surfaceItem = (SectionSurface)SurfaceItem;
            var hitPoint = surfaceItem.GetHitTest(new Point(e.X, e.Y));
            var selected = HostControl.SelectionService.IsSelected(hitPoint.ControlItem);
            // Only a left click on a resize handle of an already selected control starts a
            // session; any other press leaves e.Handled false so other behaviors can act.
            if (e.Button == MouseButtons.Left && selected && BehaviorsImpl.IsResize(hitPoint.HitPoint))
            {
                _decorationLayer = HostControl.CreateDecorationLayer();
                _primaryControl = hitPoint.ControlItem;
                _hitTestPoints = hitPoint.HitPoint;
                _delta = SizeF.Empty;
                _dragging = false;
                _dragBoxFromMouseDown = BehaviorsImpl.GetDragDelayRect(e.Location);
                _startPoint = surfaceItem.LocalToReport(new Point(e.X, e.Y));
                // The list of controls resized together is built from the current selection around
                // the clicked control; it drives the previews, the surface move and the final
                // update.
                _updatedControls = BehaviorsImpl.PrepareSelectionList(designerHost, HostControl.SelectionService, hitPoint.ControlItem, true).Where(ctrl => true).ToList();
                _surfaceConstraints = HostControl.ContainerSurface;
                // This must run after the decoration layer and control list are set, because it
                // reads both; an empty delta shows the outlines right at the press.
                RefreshDecorationBounds(_delta);
                // BeginMove receives every view of every control being resized, flattened into one
                // list, together with the grabbed handle.
                _surfaceConstraints.BeginMove(
                    _updatedControls.SelectMany(
                        controlItem => HostControl.GetControlViews(controlItem),
                        (controlItem, view) => view).ToList(),
                    _hitTestPoints);
                // Capture sends later mouse and key events to this behavior until Cleanup releases
                // it.
                Group.Capture(this, true);
                _captured = true;
                e.Handled = true;
            }
        }

        public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            var designerHost = DesignerHost;
            if (((ReportDesigner.ReportDesigner)designerHost.GetDesigner(designerHost.RootComponent)!).LockControls)
            {
                return;
            }

            if (_captured)
            {
                if (!_dragging)
                {
                    // Dragging starts only once the pointer leaves the drag-delay area, and an
                    // empty area never starts it; until then moves are consumed without resizing.
                    _dragging = _dragBoxFromMouseDown != Rectangle.Empty && !_dragBoxFromMouseDown.Contains(e.Location);
                    if (!_dragging)
                    {
                        e.Handled = true;
                        return;
                    }
                }

                var p = SurfaceItem.LocalToReport(e.Location);
                // The delta is cumulative from the mouse-down point. Example: a start of (100,50)
                // and a pointer at (130,40) give (30,-10); on the right-edge handle Normalize
                // turns this into (30,0).
                _delta = new SizeF(p) - new SizeF(_startPoint);
                _delta = Normalize(_delta, _hitTestPoints);
                // Holding Alt asks the container surface for TryResize mode.
                var moveMode = (Control.ModifierKeys & Keys.Alt) == Keys.Alt ? MoveControlsOptions.TryResize : MoveControlsOptions.None;
                // The surface may return a delta other than the one requested; the returned value
                // drives the previews and painting and becomes the stored delta.
                var newdelta = _surfaceConstraints.MoveControls(_delta, moveMode);
                RefreshDecorationBounds(newdelta);
                _surfaceConstraints.PaintDecoration(newdelta, moveMode);
                e.Handled = true;
                _delta = newdelta;
            }
            else
            {
                // Without a session this only gives hover feedback: over a resize handle of a
                // selected control it shows that handle's cursor.
                var surfaceItem = (SectionSurface)SurfaceItem;
                var hitTestInfo = surfaceItem.GetHitTest(new Point(e.X, e.Y));
                if (HostControl.SelectionService.IsSelected(hitTestInfo.ControlItem) && BehaviorsImpl.IsResize(hitTestInfo.HitPoint))
                {
                    if (hitTestInfo.ControlItemView != null)
                    {
                        surfaceItem.DesignSurfaceView.Cursor = hitTestInfo.ControlItemView.GetCursor(hitTestInfo.HitPoint);
                    }

                    e.Handled = true;
                }
            }
        }

        public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
        {
            if (!_captured)
            {
                return;
            }

            // Applies the last adjusted delta; if the pointer never left the drag-delay area, the
            // delta is still empty.
            PerformResizeControls(_updatedControls, _hitTestPoints, _delta);
            Cleanup();
            e.Handled = true;
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            // While a session is active every key is consumed; Escape ends the session without
            // applying any resize.
            if (_captured)
            {
                switch (e.KeyCode)
                {
                    case Keys.Escape:
                        Cleanup();
                        break;
                }

                e.Handled = true;
            }
        }

        public override void OnKeyUp(KeyEventArgs e)
        {
            if (_captured)
            {
                e.Handled = true;
            }
        }

        private void Cleanup()
        {
            // Each step checks or clears its own state, so the session can be ended from mouse up
            // or from Escape.
            if (_decorationLayer != null)
            {
                HostControl.RemoveDecorationLayer(_decorationLayer);
                _decorationLayer = null;
            }

            BehaviorsImpl.HideRulersHighlight(HostControl);

            _surfaceConstraints?.EndMove();
            _surfaceConstraints = null;

            if (_captured)
            {
                Group.Release(this);
            }

            _captured = false;
        }

        /// <summary>
        /// Repaints the controls before and after the change. The bounds updates run as one
        /// designer transaction named by the ControlResized resource, and controls whose report
        /// item has no site are skipped.
        /// </summary>
        private void PerformResizeControls(IEnumerable<IControlItem> controls, HitTestPoints hitPoint, SizeF delta)
        {
            HostControl.Invalidate(controls);

            void DoResizeControls(object sender)
            {
                foreach (var controlItem in controls)
                {
                    if (((IComponent)controlItem.ReportItem)?.Site is not null)
                    {
                        controlItem.UpdateBounds(hitPoint, delta);
                    }
                }
            }

            BehaviorsImpl.DoTransaction(DesignerHost, CommonResources.ControlResized, DoResizeControls);
            HostControl.Invalidate(controls);
        }

        private void RefreshDecorationBounds(SizeF delta)
        {
            _decorationLayer.Clear();

            // The first control in the list gets the resizing and system-moving options, and every
            // other control gets the moving option. Each view is looked up through its own
            // section's surface, so controls from other sections also get previews.
            foreach (var decoration in _updatedControls.Select(control => new { firstControl = _updatedControls.First(), control })
                .Select(a => new { control = a.control, controlView = HostControl.GetSectionSurface(a.control.Section).GetControlView(a.control), decorationViewOptions = a.firstControl == a.control ? DecorationViewOptions.SomeControlResizing | DecorationViewOptions.AllowSystemMoving : DecorationViewOptions.SomeControlMoving })
                .SelectMany(a => a.controlView.GetDecorations(_hitTestPoints, delta, a.decorationViewOptions))
                .ToList())
            {
                _decorationLayer.Add(decoration);
            }

            // The ruler highlight follows only the clicked control's adjusted bounds.
            var bounds = _primaryControl.AdjustNewBounds(_hitTestPoints, delta);
            BehaviorsImpl.ShowRulersHighlight((SectionSurface)SurfaceItem, bounds);
        }

        /// <summary>
        /// Edge handles keep only the delta along their axis: left and right keep width, top and
        /// bottom keep height. Any other handle keeps the full delta.
        /// </summary>
        private static SizeF Normalize(SizeF delta, HitTestPoints hitTestPoints)
        {
            return hitTestPoints switch
            {
                HitTestPoints.HitLeft => new SizeF(delta.Width, 0f),
                HitTestPoints.HitRight => new SizeF(delta.Width, 0.0f),
                HitTestPoints.HitTop => new SizeF(0.0f, delta.Height),
                HitTestPoints.HitBottom => new SizeF(0.0f, delta.Height),
                _ => delta,
            };
        }

        /// <summary>
        /// Applies a resize to the given model controls without mouse input by mapping each one to
        /// its control item on this section.
        /// </summary>
        internal void Simulate(IEnumerable<ARControl> controls, HitTestPoints hitPoint, SizeF delta)
        {
            var section = (SectionSurface)SurfaceItem;
            var updateControls = controls.Select(control => section.GetControlItem(control)).ToList();
            PerformResizeControls(updateControls, hitPoint, delta);
        }
    }
}
