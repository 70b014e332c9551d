/*
 * Draws the rectangle's border as a solid black outline that follows only committed roundings. It
 * listens to RoundingChanged, which the grab handle behavior raises on mouse release, so this
 * outline keeps the last committed shape during a drag.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
    internal sealed class RectangleSolidBorderGlyph : BorderGlyph
    {
        public RectangleSolidBorderGlyph(SmartPanelBehaviorService behaviorService,
            RectangleRoundingsController roundingsController) : base(behaviorService, roundingsController)
        {
            roundingsController.RoundingChanged += RoundingChanged;
        }

        /// <summary>
        /// Null arguments are ignored, and the current roundings stay unchanged.
        /// </summary>
        private void RoundingChanged(RoundingChangedEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            SetRoundings(args.RectangleRoundings);
        }

        public override void Paint(PaintEventArgs pe)
        {
            var path = CreateBorderPath();
            using (var borderPen = new Pen(Color.Black))
            {
                pe.Graphics.DrawPath(borderPen, path);
            }
        }
    }
}
