/*
 * Draws a filled black triangle over a normal button, pointing up or down by the flag set in the
 * constructor. The points scale with the button size. For a 40×20 up button they are (20,5),
 * (10,15) and (30,15).
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class UpDownButton : Button
    {
        private bool _isUp;

        public UpDownButton(bool isUp)
        {
            _isUp = isUp;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Point[] intArrow = new Point[3];
            intArrow[0] = new Point((int)(Width * 0.5), (int)(Height * (_isUp ? 0.25 : 0.75)));
            intArrow[1] = new Point((int)(Width * 0.25), (int)(Height * (_isUp ? 0.75 : 0.25)));
            // Down buttons swap the 0.25 and 0.75 heights, so the tip is at the bottom.
            intArrow[2] = new Point((int)(Width * 0.75), (int)(Height * (_isUp ? 0.75 : 0.25)));

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            e.Graphics.FillPolygon(Brushes.Black, intArrow);
        }
    }
}
