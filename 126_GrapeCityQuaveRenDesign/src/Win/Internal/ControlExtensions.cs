/*
 * Holds two control helpers: one builds a closed GraphicsPath around a rectangle, and one walks a
 * control tree. The path rounds each corner on its own with an elliptical arc whose box is
 * 2*xradius by 2*yradius. It is traced clockwise from the upper-left corner, and each corner's arc
 * end is the start of the straight edge to the next corner.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal static class ControlExtensions
    {

        internal static System.Drawing.Drawing2D.GraphicsPath MakeRoundedRect(System.Drawing.RectangleF rect, float xradius, float yradius, bool round_ul, bool round_ur, bool round_lr, bool round_ll)
        {
            System.Drawing.Drawing2D.GraphicsPath path;
            System.Drawing.PointF from;
            System.Drawing.PointF to;
            path = new GraphicsPath();
            if (round_ul)
            {
                // Sweeps from 180 to 270 degrees, from the left side up to the top; with rect
                // (0,0,100,50) and radii 10, the box is (0,0,20,20) and the arc ends at (10,0).
                path.AddArc(new System.Drawing.RectangleF(rect.X, rect.Y, 2f * xradius, 2f * yradius), 180, 90);
                from = new System.Drawing.PointF(rect.X + xradius, rect.Y);
            }
            else
            {
                from = new System.Drawing.PointF(rect.X, rect.Y);
            }
            // The top edge stops where the upper-right arc will start, or at the corner itself; in
            // the example it runs from (10,0) to (90,0).
            to = round_ur ? new System.Drawing.PointF(rect.Right - xradius, rect.Y) : new System.Drawing.PointF(rect.Right, rect.Y);
            path.AddLine(from, to);
            if (round_ur)
            {
                path.AddArc(new System.Drawing.RectangleF(rect.Right - 2f * xradius, rect.Y, 2f * xradius, 2f * yradius), 270, 90);
                from = new System.Drawing.PointF(rect.Right, rect.Y + yradius);
            }
            else
            {
                from = new System.Drawing.PointF(rect.Right, rect.Y);
            }
            to = round_lr ? new System.Drawing.PointF(rect.Right, rect.Bottom - yradius) : new System.Drawing.PointF(rect.Right, rect.Bottom);
            path.AddLine(from, to);
            if (round_lr)
            {
                // Sweeps from 0 to 90 degrees, from the right side down to the bottom edge.
                path.AddArc(new System.Drawing.RectangleF(rect.Right - 2f * xradius, rect.Bottom - 2f * yradius, 2f * xradius, 2f * yradius), 0, 90);
                from = new System.Drawing.PointF(rect.Right - xradius, rect.Bottom);
            }
            else
            {
                from = new System.Drawing.PointF(rect.Right, rect.Bottom);
            }
            to = round_ll ? new System.Drawing.PointF(rect.X + xradius, rect.Bottom) : new System.Drawing.PointF(rect.X, rect.Bottom);
            path.AddLine(from, to);
            if (round_ll)
            {
                // Sweeps from 90 to 180 degrees and ends on the left side, yradius above the
                // bottom.
                path.AddArc(new System.Drawing.RectangleF(rect.X, rect.Bottom - 2f * yradius, 2f * xradius, 2f * yradius), 90, 90);
                from = new System.Drawing.PointF(rect.X, rect.Bottom - yradius);
            }
            else
            {
                from = new System.Drawing.PointF(rect.X, rect.Bottom);
            }
            // The left edge ends where the upper-left arc began, so CloseFigure only has to join
            // matching points.
            if (round_ul)
            {
                to = new System.Drawing.PointF(rect.X, rect.Y + yradius);
            }
            else
            {
                to = new System.Drawing.PointF(rect.X, rect.Y);
            }
            path.AddLine(from, to);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Depth-first, parent before children; a null control does nothing, so the recursion also
        /// stops on null children.
        /// </summary>
        public static void VisitAllControls(this Control c, Action<Control> handle)
        {
            if (c == null) return;
            handle(c);
            foreach (var child in c.Controls) VisitAllControls((Control)child, handle);
        }

    }
}
