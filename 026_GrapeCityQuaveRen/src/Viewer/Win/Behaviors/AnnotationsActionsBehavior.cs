/*
 * Handles clicks on an annotation adorner's properties and remove buttons, plus the Delete key,
 * for a behavior host. A left press on either button captures the host for this behavior and
 * records the handle. The matching left release opens the subclass dialog or removes the
 * selection, then releases capture and resets the handle. A right press on any handle attaches the
 * subclass context menu, and every right release detaches it. The annotation book is fetched anew
 * through the getModels callback each time it is needed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal abstract class AnnotationsActionsBehavior : BehaviorBase
    {
        private readonly BehavioralView _view;
        private readonly Action<Action<GrapeCity.Viewer.Common.Model.ViewerModel, GrapeCity.Viewer.Common.Model.ReportPaneModel>> _getModels;
        private readonly Func<bool> _canActivatePredicate;
        private readonly IBehaviorsHost _behaviorHost;
        private readonly ViewTypeViewModel _vm;
        /// <summary>
        /// Button pressed by a left click; None means no press is in progress, which OnMouseMove
        /// and OnMouseUp both test.
        /// </summary>
        private AdornerHandleType _activeHandle = AdornerHandleType.None;
        
        protected abstract void ShowDialog(AnnotationBook model, Control view);

        protected abstract void AttachContextMenu(Control view);

        protected abstract void DetachContextMenu(Control view);

        public AnnotationsActionsBehavior(BehavioralView view, Action<Action<GrapeCity.Viewer.Common.Model.ViewerModel, GrapeCity.Viewer.Common.Model.ReportPaneModel>> getModels, Func<bool> activatePredicate, ViewTypeViewModel vm, IBehaviorsHost behavior)
        {
            if (view == null) throw new ArgumentNullException("view");
            if (getModels == null) throw new ArgumentNullException("getModels");
            if (activatePredicate == null) throw new ArgumentNullException("activatePredicate");
            if (behavior == null) throw new ArgumentNullException("behavior");

            this._view = view;
            this._getModels = getModels;
            this._canActivatePredicate = activatePredicate;
            this._vm = vm;
            this._behaviorHost = behavior;
        }

        public override void OnMouseDown(BehaviorMouseEventArgs e)
        {
            if (e.Handled || !this._canActivatePredicate() ||
                (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right))
                return;
            var hitTestInfo = this.HitTest(e);

            if (e.Button == MouseButtons.Left &&
                (hitTestInfo.Handle == AdornerHandleType.PropertiesButton ||
                 hitTestInfo.Handle == AdornerHandleType.RemoveButton))
            {
                // When the host's IsCaptured(null) check is true, the press is ignored: no capture
                // is taken and _activeHandle stays None.
                if (this._behaviorHost.IsCaptured(null))
                    return;
                e.Handled = true;
                this._behaviorHost.Capture(this, data: true);
                this._activeHandle = hitTestInfo.Handle;
            }
            else if (e.Button == MouseButtons.Right && hitTestInfo.Handle != AdornerHandleType.None)
            {
                this.AttachContextMenu(this._view);
            }
        }

        public override void OnMouseMove(BehaviorMouseEventArgs e)
        {
            if (e.Handled)
                return;
            if (this._behaviorHost.IsCaptured(this))
                e.Handled = true;
            // Hovering a button while nothing is pressed sets the arrow cursor and marks both the
            // cursor and the event as handled.
            if (this._activeHandle == AdornerHandleType.None)
            {
                var hitTestInfo = this.HitTest(e);
                if (hitTestInfo.Handle == AdornerHandleType.PropertiesButton ||
                    hitTestInfo.Handle == AdornerHandleType.RemoveButton)
                {
                    this._view.Cursor = Cursors.Arrow;
                    e.CursorUpdated = true;
                    e.Handled = true;
                }
            }
        }

        public override void OnMouseUp(BehaviorMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.DetachContextMenu(this._view);
            }
            // Only a left release that follows a recorded button press continues; any other
            // release leaves capture untouched.
            if (this._activeHandle == AdornerHandleType.None || e.Button != MouseButtons.Left)
                return;
            var hitTestInfo = this.HitTest(e);
            var annotationsModel = this.GetModel();
            // The action fires only when the release lands on the same button that was pressed;
            // releasing elsewhere cancels the action but still releases capture below.
            if (this._activeHandle == hitTestInfo.Handle && hitTestInfo.Handle == AdornerHandleType.PropertiesButton)
            {
                this.ShowDialog(annotationsModel, this._view);
            }
            else if (this._activeHandle == hitTestInfo.Handle && hitTestInfo.Handle == AdornerHandleType.RemoveButton)
            {
                AnnotationsActionsBehavior.RemoveSelectedItems(annotationsModel);
            }
            e.Handled = true;
            this._behaviorHost.Release(this);
            this._activeHandle = AdornerHandleType.None;
        }

        /// <summary>
        /// Converts view coordinates to page coordinates before asking the annotation layer; an
        /// empty host hit yields an empty HitTestInfo whose handle the callers compare against the
        /// buttons.
        /// </summary>
        AnnotationLayerViewModel.HitTestInfo HitTest(MouseEventArgs e)
        {
            var hostHitTestInfo = this._view.HitTest(e.X, e.Y);
            if (hostHitTestInfo.IsEmpty)
                return AnnotationLayerViewModel.HitTestInfo.CreateEmpty();
            var reportPoint = PagePointFromView(hostHitTestInfo.Point);
            return this._vm.AnnotationLayer.HitTest(reportPoint.X, reportPoint.Y);   
        }

        public override void ProcessCmdKey(BehaviorKeyboardEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            var model = GetModel();
            // Delete removes the whole selection only when something is selected; other keys, or
            // Delete with nothing selected, stay unhandled.
            if (model.Selection.Items.Any() && e.Keys == Keys.Delete)
            {
                RemoveSelectedItems(model);
                e.Handled = true;
            }
        }

        protected static void RemoveSelectedItems(AnnotationBook model)
        {
            // Snapshots the selection with ToArray so the loop does not enumerate it while the
            // page collection changes; items are removed only from the page at
            // Selection.PageIndex.
            var itemsInSelection = model.Selection.Items.ToArray();
            var itemsCollection = model.Pages[model.Selection.PageIndex].Items;
            foreach (var item in itemsInSelection)
            {
                itemsCollection.Remove(item);
            }
            model.ClearSelection();
        }

        protected AnnotationBook GetModel()
        {
            // Starts from AnnotationBook.NullInstance so a callback that never invokes the inner
            // action still returns a book; otherwise the viewer model's Annotations is returned.
            AnnotationBook model = AnnotationBook.NullInstance;
            _getModels(
                (viewer, _) =>
                    {
                        model = viewer.Annotations;
                    });
            return model;
        }
    }
}
