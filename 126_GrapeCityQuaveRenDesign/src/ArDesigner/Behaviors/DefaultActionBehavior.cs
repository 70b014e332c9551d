using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    /// <summary>
    /// Represents a default action behavior for sections.
    /// </summary>
    internal class DefaultActionBehavior : SectionBehaviorBase
    {
        /// <summary>
        /// Filled on mouse down and read on double click, because the double-click event arguments
        /// carry no pointer position.
        /// </summary>
        private HitTestInfo _hitTest;
        /// <summary>
        /// Initializes the <see cref="DefaultActionBehavior"/> instance.
        /// </summary>
        /// <param name="surface">The current <see cref="SectionSurface"/> instance.</param>
        public DefaultActionBehavior(SectionSurface surface) : base(surface)
        {
        }

        /// <summary>
        /// Stores the hit test result on section mouse down event.
        /// </summary>
        /// <param name="glyph">A <see cref="Glyph"/> instance.</param>
        /// <param name="e">A <see cref="BehaviorMouseEventArgs"/> instance.</param>
        public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
        {
            var sSurface = (SectionSurface)SurfaceItem;
            // The pointer position is recorded at press time so that the later double click can
            // decide between inline editing and the default action.
            _hitTest = sSurface.GetHitTest(new Point(e.X, e.Y));
        }

        /// <summary>
        /// Performs an actions on section double click event.
        /// </summary>
        /// <param name="glyph">A <see cref="Glyph"/> instance.</param>
        /// <param name="e">A <see cref="BehaviorEventArgs"/> instance.</param>
        public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
        {
            // Once another behavior has handled the double click, it is left alone. Marking it
            // handled stops other behaviors from acting on it again.
            if (e.Handled)
                return;
            e.Handled = true;
            var sSurface = (SectionSurface)SurfaceItem;
            var view = HostControl;
            // Inline editing applies only when the press landed on a control item; otherwise the
            // section's default action runs instead.
            if (_hitTest.HitPoint != HitPoint.NoPoint && _hitTest.ControlItem != null)
            {
                var designer =
                    DesignerHost.GetDesigner(DesignerHost.RootComponent) as ReportDesigner.ReportDesigner;
                designer?.OpenEditMode(_hitTest.ControlItem);
                return;
            }
            try
            {
                // A disabled section gets no default action.
                if (!sSurface.IsDisabled)
                    view.DoDefaultAction(sSurface.Section);
            }
            catch (Exception)
            {
            }
        }
    }
}
