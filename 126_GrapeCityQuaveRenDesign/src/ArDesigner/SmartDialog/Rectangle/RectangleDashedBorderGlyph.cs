using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
    /// <summary>
    ///     Represents rectangle's dashed border.
    /// </summary>
    internal sealed class RectangleDashedBorderGlyph : BorderGlyph
    {
        /// <summary>
        ///     Constructor for the rectangle's border glyph.
        /// </summary>
        /// <param name="behaviorService">Smart panel behavior service.</param>
        /// <param name="roundingsController">Rectangle roundings controller.</param>
        public RectangleDashedBorderGlyph(SmartPanelBehaviorService behaviorService,
            RectangleRoundingsController roundingsController) : base(behaviorService, roundingsController)
        {
            // Subscribes to RoundingChanging, which is raised on every drag move, so this dashed
            // outline follows the corners live during a drag.
            roundingsController.RoundingChanging += RoundingChanging;
        }

        private void RoundingChanging(RoundingChangedEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            SetRoundings(args.RectangleRoundings);
        }

        /// <summary>
        ///     Paints dashed border.
        /// </summary>
        /// <param name="pe">Dashed painting event argument.</param>
        public override void Paint(PaintEventArgs pe)
        {
            var path = CreateBorderPath();
            using (var borderPen = new Pen(Color.Black))
            {
                borderPen.DashStyle = DashStyle.Dash;
                // Dash and gap lengths are multiples of the pen width, so 5 and 5 give 5-pixel
                // dashes with 5-pixel gaps for this 1-wide pen.
                borderPen.DashPattern = new[] { 5F, 5F };
                pe.Graphics.DrawPath(borderPen, path);
            }
        }
    }
}
