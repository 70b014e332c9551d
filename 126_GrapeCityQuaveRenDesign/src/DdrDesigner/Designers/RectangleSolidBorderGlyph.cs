/*
 * Draws the committed rounded outline as a solid black line. Besides the base-class update, it
 * listens only to RoundingChanged, which is raised when a drag ends on its handle. So this outline
 * keeps its last committed shape while the dashed glyph follows the drag, and then takes on the
 * final radii.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    #region Class RectangleSolidBorderGlyph
    internal sealed class RectangleSolidBorderGlyph : BorderGlyph
    {
        public RectangleSolidBorderGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController)
            : base(behaviorService, roundingsController)
        {
            roundingsController.RoundingChanged += RoundingChanged;
        }

        private void RoundingChanged(RoundingChangedEventArgs args)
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

            // The default Pen constructor gives a width of 1 and a solid dash style.
            using (Pen pen = new Pen(Color.Black))
            {
                pe.Graphics.DrawPath(pen, path);
            }
        }
    }
    #endregion Class RectangleSolidBorderGlyph
}
