using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// A push button face (the calendar's scroll buttons outside the system theme) with a one-pixel
    /// frame around it; the frame is left off where the button is drawn inside a client offset.
    /// </summary>
    internal class FramedButtonRenderer : ButtonRender
    {
        private readonly bool _drawFrame;

        public FramedButtonRenderer(Theme theme, ComponentState state, bool focused, bool drawFrame)
            : base(theme, state, focused, false)
        {
            _drawFrame = drawFrame;
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            base.Draw(graphics, bounds);
            if (!_drawFrame || bounds.Width < 2 || bounds.Height < 2)
                return;
            using (Pen pen = new Pen(State == ComponentState.Disabled ? SystemColors.ControlDark : SystemColors.ControlDarkDark))
                graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }
    }

    /// <summary>How the input controls' parts are drawn on this system.</summary>
    internal static class AppearanceHelper
    {
        /// <summary>
        /// Whether a button drawn without visual styles needs its bounds one pixel smaller: the classic
        /// 3D edge is drawn on the last row and column, which the neighbouring part paints over.
        /// </summary>
        public static bool IsNeedButtonRenderClientOffset()
        {
            return !Application.RenderWithVisualStyles;
        }
    }
}
