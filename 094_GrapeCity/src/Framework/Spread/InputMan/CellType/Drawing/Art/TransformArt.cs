/*
 * Reshapes text outline paths: each subclass turns one GraphicsPath into another by rotating it,
 * bending its points vertically along the width, turning curve segments into straight ones, or
 * flattening curves. Some return a new path and leave the input intact, while BlockTranform edits
 * and returns the input itself. The static Transform runs one step and then moves the result so it
 * keeps the alignment of the input's bounds under the given StringFormat; PlaneTextArt.Draw uses
 * it, while PlaneTextArt.Measure calls the instance method directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Art
{
    [TypeConverter(typeof(TransformArtConverter))]
    internal abstract class TransformArt
    {
        protected TransformArt()
        {
        }

        public abstract GraphicsPath Transform(GraphicsPath path);

        public override string ToString()
        {
            base.ToString();
            return GetType().Name;
        }

        internal static GraphicsPath Transform(GraphicsPath path,
            TransformArt transform,
            StringFormat stringFormat)
        {
            // Near alignment lines up left or top edges, Center lines up the centres and Far lines
            // up right or bottom edges. Example: old bounds X 10 width 100, new X 0 width 80; Near
            // shifts by 10, Center by 20 (new box 20..100, centre 60 as before), Far by 30 (right
            // edge back at 110).
            RectangleF oldBounds = path.GetBounds();
            path = transform.Transform(path);
            RectangleF bounds = path.GetBounds();
            Matrix translate = new Matrix();
            float deltaX = oldBounds.X - bounds.X;
            float deltaY = oldBounds.Y - bounds.Y;
            if (stringFormat.Alignment == StringAlignment.Center)
            {
                deltaX += (oldBounds.Width - bounds.Width) / 2;
            }
            else if (stringFormat.Alignment == StringAlignment.Far)
            {
                deltaX += (oldBounds.Width - bounds.Width);
            }

            if (stringFormat.LineAlignment == StringAlignment.Center)
            {
                deltaY += (oldBounds.Height - bounds.Height) / 2;
            }
            else if (stringFormat.LineAlignment == StringAlignment.Far)
            {
                deltaY += (oldBounds.Height - bounds.Height);
            }

            translate.Translate(deltaX, deltaY);
            // This moves the returned path in place, so for BlockTranform the caller's own path is
            // shifted.
            path.Transform(translate);
            return path;
        }
    }

    internal class InclineTranform : TransformArt
    {
        /// <summary>
        /// Rotation in degrees about the path's first point; GDI+ turns positive angles clockwise
        /// on a y-down surface, so the default tilts the text counterclockwise.
        /// </summary>
        public float Angle = -20F;

        public InclineTranform()
        {

        }

        public override GraphicsPath Transform(GraphicsPath path)
        {
            if (path.PointCount == 0)
            {
                return path;
            }
            // Works on a clone, so the input path is left as it was.
            GraphicsPath newPath = path.Clone() as GraphicsPath;

            Matrix matrix = new Matrix();
            matrix.RotateAt(Angle, newPath.PathPoints[0]);
            newPath.Transform(matrix);
            return newPath;
        }
    }

    internal class WaveTranform : TransformArt
    {
        public override GraphicsPath Transform(GraphicsPath path)
        {
            if (path.PointCount == 0)
            {
                return path;
            }

            PointF[] points = path.PathPoints;
            byte[] types = path.PathTypes;
            RectangleF bounds = path.GetBounds();
            for (int i = 0; i < points.Length; i++)
            {
                // sqrt(x * (W - x)) is a semicircle over the width: 0 at both ends and W/2 in the
                // middle. Quartered and subtracted from H/2, every point drops by H/2 at the ends
                // and less toward the middle; with W 80 and H 20 the ends move down 10 and the
                // middle does not move, giving an arch.
                float x = points[i].X - bounds.Left;
                float xn = bounds.Width;
                float halfbc = (float)Math.Sqrt(x * (xn - x));
                halfbc = halfbc / 4.0F;
                points[i].Y += bounds.Height / 2.0F - halfbc;
            }
            return new GraphicsPath(points, types);
        }
    }

    internal class DeflateTranform : TransformArt
    {
        public override GraphicsPath Transform(GraphicsPath path)
        {
            PointF[] points = path.PathPoints;
            byte[] types = path.PathTypes;
            RectangleF bounds = path.GetBounds();
            for (int i = 0; i < points.Length; i++)
            {
                float centery = bounds.Top + bounds.Height / 2.0F;
                float x = points[i].X - bounds.Left;
                float xn = bounds.Width;
                // The offset is (W/2 - semicircle) / 4: zero at the centre column and W/8 at both
                // ends, pushing points above the vertical centre up and the rest down, so the ends
                // grow taller while the middle stays; with W 80 each end gains 10 above and 10
                // below.
                float halfbc = (float)(Math.Sqrt(x * (xn - x)));
                halfbc = xn / 2 - halfbc;
                halfbc = halfbc / 4.0F;
                if (points[i].Y < centery)
                {
                    points[i].Y -= halfbc;
                }
                else
                {
                    points[i].Y += halfbc;
                }
            }
            return new GraphicsPath(points, types);
        }
    }

    internal class InflateTranform : TransformArt
    {
        public override GraphicsPath Transform(GraphicsPath path)
        {
            PointF[] points = path.PathPoints;
            byte[] types = path.PathTypes;
            RectangleF bounds = path.GetBounds();
            for (int i = 0; i < points.Length; i++)
            {
                float centery = bounds.Top + bounds.Height / 2.0F;
                float x = points[i].X - bounds.Left;
                float xn = bounds.Width;
                // Here the offset is the semicircle / 4, zero at the ends and W/8 in the middle,
                // so the middle swells; with W 80 the centre column gains 10 above and 10 below.
                float halfbc = (float)(Math.Sqrt(x * (xn - x)));
                halfbc = halfbc / 4.0F;
                if (points[i].Y < centery)
                {
                    points[i].Y -= halfbc;
                }
                else
                {
                    points[i].Y += halfbc;
                }
            }
            return new GraphicsPath(points, types);
        }
    }

    internal class QuadTranform : TransformArt
    {
        public override GraphicsPath Transform(GraphicsPath path)
        {
            PointF[] points = path.PathPoints;
            byte[] types = path.PathTypes;
            for (int i = 0; i < points.Length; i++)
            {
                // In GDI+ point types the low bits 3 mark a Bezier point; clearing the 2 bit turns
                // it into a line point (1), so curves become straight segments through their
                // control points, while flag bits such as close-subpath are kept.
                if ((types[i] & (byte)3) == (byte)3)
                {
                    types[i] = (byte)(types[i] & ~2);
                }
            }
            return new GraphicsPath(points, types);
        }
    }

    internal class BlockTranform : TransformArt
    {
        public override GraphicsPath Transform(GraphicsPath path)
        {
            // Flatten replaces curves with line segments that may stray up to 5 units from the
            // curve, giving a coarse, faceted outline; it edits this path and returns the same
            // object.
            path.Flatten(new Matrix(), 5);
            return path;
        }
    }
}
