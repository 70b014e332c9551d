/*
 * Lets the user drag a toolbox item onto a report section surface. On drag enter it deserializes
 * the item, builds a hidden preview control at the item's default size and starts a move of that
 * control's views on the container surface. Drag over moves the preview with the pointer, redraws
 * its decorations and ruler highlight, and records the target point. Drop invokes the toolbox item
 * at that point, and both leave and drop then call Cleanup. The state shared between these
 * handlers is valid only from enter until leave or drop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class DropFromToolboxBehavior : SectionBehaviorBase
	{
        public DropFromToolboxBehavior(SectionSurface surface)
            : base(surface)
        {
        }
        public override void OnDragEnter(BehaviorDragEventArgs e)
        {
            // Another behavior already took this drag, so none of the state below is set up.
            if (e.Handled)
                return;
            var host = DesignerHost;
            var surface = (SectionSurface)SurfaceItem;
            var toolbox = host.GetService(typeof(IToolboxService)) as IToolboxService;
            // Only toolbox data is accepted; any other drag is ignored and never captured.
            if (toolbox != null && toolbox.IsToolboxItem(e.Data, host))
            {
                e.Effect = DragDropEffects.Copy;
                _toolboxItem = toolbox.DeserializeToolboxItem(e.Data, host);
                var decorationLayerSite = HostControl as IDecorationLayerSite;
                // The decoration layer is required because drag over repaints move decorations
                // into it.
                if (decorationLayerSite == null)
                    throw new InvalidOperationException("Host control must implement IDecorationLayerSite");
                _decorationLayer = decorationLayerSite.CreateDecorationLayer();
                // The size is used both for the preview bounds and for the rectangle passed on
                // drop.
                _size = BehaviorsImpl.GetDefaultControlSize(_toolboxItem);
                if (_toolboxItem != null)
                {
                    var itemType = BehaviorsImpl.GetToolboxItemType(_toolboxItem, host);
                    // A rejected type returns before capture, so later drag over and drop events
                    // do nothing for this drag.
                    if (!BehaviorsImpl.AcceptItem(surface, itemType))
                        return;

                    if (itemType != null)
                    {
                        ARControl control;
                        // Types that are not report controls, such as WinForms controls, are
                        // previewed through a TextBox instance.
                        if (itemType.IsSubclassOf(typeof(ARControl)))
                        {
                            control = (ARControl)Activator.CreateInstance(itemType);
                        }
                        else
                            control = (ARControl)Activator.CreateInstance(typeof(GrapeCity.QuaveRen.SectionReportModel.TextBox));

                        // The control stays hidden; only the views created from its item are shown
                        // while dragging.
                        control.Visible = false;
                        control.Bounds = new RectangleF(PointF.Empty, _size);
                        _fakeControlItem = surface.GetControlItem(control);
                        _fakeControlView = surface.GetControlView(_fakeControlItem);
                        // A line's geometry comes from its endpoints, so it is spread across the
                        // size box. For example, a 100x20 size gives a line from (0,0) to
                        // (100,20).
                        if (control is Line line)
                        {
                            line.X1 = line.Y1 = 0;
                            line.X2 = _size.Width;
                            line.Y2 = _size.Height;
                        }
                        // Only the horizontal extent is set; the end point keeps its vertical
                        // coordinate.
                        if (control is CrossSectionBox cs)
                        {
                            cs.Start = PointF.Empty;
                            cs.End = new PointF(_size.Width, cs.End.Y);
                        }
                        // The dropped height follows the cross-section item's own bounds instead
                        // of the default size.
                        if (_fakeControlItem is CrossSectionControlItem)
                            _size.Height = _fakeControlItem.Bounds.Height;

                        HostControl.ContainerSurface.BeginMove(new List<IControlItemView>(HostControl.CreateControlViews(_fakeControlItem, surface)), HitTestPoints.HitMove);
                    }
                }
                // Capturing routes the following drag events to this behavior, which the _captured
                // flag reflects.
                Group.Capture(this, false);
                _captured = true;
                e.Handled = true;
            }
        }
        public override void OnDragOver(BehaviorDragEventArgs drgevent)
        {
            if (_captured)
            {
                drgevent.Effect = DragDropEffects.Copy;
                var surface = (SectionSurface)SurfaceItem;
                //snapping to grid side effect - controls within report page panel(outside the report section canvas) 
                //displayed in the right place on the surface but are kept within section canvas bounds
                var position = surface.LocalToReport(drgevent.Location + ControlOriginOffset);
                // Holding Alt passes the Alt option to the move; otherwise no option is passed.
                var modifierKeys = (MoveControlsOptions)((Control.ModifierKeys & Keys.Alt) == Keys.Alt ? MoveControlsOptions.Alt : 0);
                // The returned offset is the adjusted position, for example snapped, and it
                // becomes the drop point.
                var offset = HostControl.ContainerSurface.MoveControls(new SizeF(position), modifierKeys);
                _targetPoint = (PointF)offset;
                var movedRect = new RectangleF(_targetPoint, _size);
                // Clearing first stops decorations from earlier drag-over calls from piling up.
                _decorationLayer.Clear();
                if (_fakeControlView != null)
                {
                    foreach (var item in _fakeControlView.GetDecorations(HitTestPoints.HitMove, offset, DecorationViewOptions.All))
                    {
                        _decorationLayer.Add(item);
                    }
                }
                HostControl.ContainerSurface.PaintDecoration(offset, modifierKeys);
                BehaviorsImpl.ShowRulersHighlight(surface, movedRect);
                drgevent.Handled = true;
            }
        }
        public override void OnGiveFeedback(BehaviorGiveFeedbackEventArgs e)
        {
        }
        public override void OnDragLeave(BehaviorEventArgs e)
        {
            if (_captured)
            {
                Cleanup();
                e.Handled = true;
            }
        }
        public override void OnDragDrop(BehaviorDragEventArgs e)
        {
            if (!_captured)
                return;

            var host = HostControl;
            var surface = (SectionSurface)SurfaceItem;
            var designerHost = DesignerHost;

            if (_toolboxItem != null)
            {
                var itemType = BehaviorsImpl.GetToolboxItemType(_toolboxItem, designerHost);
                try
                {
                    // Re-resolves the type by its qualified name; if that yields null or throws,
                    // the type already found is kept.
                    itemType = itemType == null ? null : Type.GetType(itemType.AssemblyQualifiedName) ?? itemType;
                }
                catch
                {
                }
                // Focus is moved to the designer only when the item produces a control.
                var createdControl = itemType != null && (itemType.IsSubclassOf(typeof(Control)) || itemType.IsSubclassOf(typeof(ARControl)));
                RectangleF toolboxItemRect = new RectangleF(_targetPoint, _size);
                // The report-space rectangle is converted to local coordinates without rounding
                // before the item is created.
                surface.InvokeToolboxItem(_toolboxItem, SurfaceItem.ReportToLocalNoRound(toolboxItemRect));
                host.Parent.Invalidate();
                if (createdControl)
                {
                    designerHost.Activate();
                    host.Focus();
                }
            }
            Cleanup();
            e.Handled = true;
        }

        /// <summary>
        /// Ends the drag session. It is reached from leave and drop only while the drag is
        /// captured.
        /// </summary>
        void Cleanup()
        {
            if (_captured)
            {
                Group.Release(this);
                _captured = false;
                HostControl.RemoveDecorationLayer(_decorationLayer);
                BehaviorsImpl.HideRulersHighlight(HostControl);
            }
            // The move is ended even when the drag was not captured.
            HostControl.ContainerSurface.EndMove();

            // Only the toolbox item is cleared; the other fields are reset on the next drag enter.
            _toolboxItem = null;
        }

        private static readonly Size ControlOriginOffset = new Size(-8, -6);
        private ToolboxItem _toolboxItem;
        private bool _captured;
        private IDecorationLayer _decorationLayer;
        private PointF _targetPoint;
        private SizeF _size;
		private IControlItemView _fakeControlView;
		private IControlItem _fakeControlItem;
	}
}
