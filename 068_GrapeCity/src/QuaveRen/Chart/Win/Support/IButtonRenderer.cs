/*
 * Draws a button into a rectangle according to its enabled, pressed and hot flags.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Win.Support {
	using Graphics = System.Drawing.Graphics;
    internal interface IButtonRenderer {
        void Draw(Graphics g, Rectangle rect, bool enabled, bool pressed, bool hot);
    }
}
