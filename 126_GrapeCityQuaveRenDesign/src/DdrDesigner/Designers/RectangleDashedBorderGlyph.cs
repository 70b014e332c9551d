/*
 * Draws a dashed preview of the rounded outline that follows the drag as it happens. Besides the
 * base-class update, it listens to RoundingChanging, which GrabHandleBehavior raises on every
 * mouse move, and refreshes only the radii, not the bounds, before asking the behavior service to
 * repaint.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    #region Class RectangleDashedBorderGlyph
    internal sealed class RectangleDashedBorderGlyph : BorderGlyph
    {
        public RectangleDashedBorderGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController)
            : base(behaviorService, roundingsController)
        {
            roundingsController.RoundingChanging += RoundingChanging;
        }

        private void RoundingChanging(RoundingChangedEventArgs args)
        {
            if (args != null)
            {
                SetRoundings(args.RectangleRoundings);
            }

            // Repaints even when the event carries no arguments; in that case the last radii are
            // redrawn.
            BehaviorService.Invalidate();
        }

        public override void Paint(PaintEventArgs pe)
        {
            GraphicsPath path = CreateBorderPath();

            using (Pen pen = new Pen(Color.Black))
            {
                pen.DashStyle = DashStyle.Dash;
                // Dash lengths are multiples of the pen width, and the pen here has the default
                // width of 1, so dashes and gaps are each 5 units long.
                pen.DashPattern = new[] { 5f, 5f };
                pe.Graphics.DrawPath(pen, path);
            }
        }

    }
    #endregion Class RectangleDashedBorderGlyph

}
