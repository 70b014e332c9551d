/*
 * Handles mouse input on the design surface that no other behavior has handled. Moving the mouse
 * resets the cursor, and a left-button press selects the report component. A double-click runs the
 * view's default action on the host's root component, but only if OnMouseDown last recorded a
 * left-button press.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
    internal sealed class DefaultSurfaceBehavior : BehaviorBase
    {
        #region Fields

        private readonly DesignSurfaceView _designSurfaceView;

        /// <summary>
        /// Set on every press before the base call, even when the press is later handled elsewhere;
        /// it is MouseButtons.None until the first press.
        /// </summary>
        private MouseButtons _buttonPressed;

        #endregion

        #region Constructors

        public DefaultSurfaceBehavior(DesignSurfaceView surfaceView, BehaviorsGroup group)
            : base(group)
        {
            if(surfaceView == null)
            {
                throw new ArgumentNullException("surfaceView");
            }
            _designSurfaceView = surfaceView;
        }

        #endregion

        #region Methods

        public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
        {
            if(!e.Handled)
            {
                _designSurfaceView.Cursor = Cursors.Default;
            }
        }

        public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
        {
            _buttonPressed = e.Button;
            // The base behavior runs first and may mark the event handled, in which case the
            // report selection is skipped.
            base.OnMouseDown(glyph, e);
            if(e.Handled)
            {
                return;
            }
            if(e.Button == MouseButtons.Left)
            {
                // To select report we need direct select its component.
                var selectionService = (ISelectionService)_designSurfaceView.DesignerHost.GetService(typeof(ISelectionService));
                selectionService.SetSelectedComponents(new object[] { _designSurfaceView.Report }, SelectionTypes.Replace);
            }
        }

        public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
        {
            if(!e.Handled && _buttonPressed == MouseButtons.Left)
            {
                IDesignerHost host = _designSurfaceView.DesignerHost;
                _designSurfaceView.DoDefaultAction(host.RootComponent);
            }
        }

        #endregion
    }
}
