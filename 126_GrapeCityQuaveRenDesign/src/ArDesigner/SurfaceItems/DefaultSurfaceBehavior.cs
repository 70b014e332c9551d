/*
 * Handles mouse input on the design surface when no other behavior has handled it: it restores the
 * default cursor, selects the report on a left press, and runs the surface's default action for
 * the root component on a left double-click. OnMouseDown saves the pressed button so that
 * OnDoubleClick can check it later.
 */
using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Extensions;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
    internal sealed class DefaultSurfaceBehavior : BehaviorBase
    {
        private readonly DesignSurfaceView _designSurfaceView;
        private MouseButtons _buttonPressed;

        public DefaultSurfaceBehavior(DesignSurfaceView surfaceView, BehaviorsGroup group)
            : base(group)
        {
            if (surfaceView != null)
                _designSurfaceView = surfaceView;
            else
                throw new ArgumentNullException(nameof(surfaceView));
        }

        public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
        {
            if (!e.Handled)
            {
                _designSurfaceView.Cursor = Cursors.Default;
            }
        }

        public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
        {
            // The button is saved before the handled check, so OnDoubleClick sees the latest press
            // even if another behavior handled it.
            _buttonPressed = e.Button;
            base.OnMouseDown(glyph, e);
            if (e.Handled)
                return;
            // Replaces the whole selection with the report alone; other buttons leave the
            // selection unchanged.
            if (e.Button == MouseButtons.Left)
                ((ISelectionService)_designSurfaceView.DesignerHost.GetService(typeof(ISelectionService))).SetSelectedComponents(new object[] { _designSurfaceView.Report }, SelectionTypes.Replace);
        }

        public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
        {
            if (!e.Handled)
            {
                // Uses the button saved by OnMouseDown.
                if (_buttonPressed == MouseButtons.Left)
                {
                    var host = _designSurfaceView.DesignerHost;
                    _designSurfaceView.DoDefaultAction(host.RootComponent);
                }
            }
        }
    }
}
