/*
 * Symbols that each draw one shape inside a given rectangle through IRender, sized by the
 * rectangle's shorter side. Each render call builds a base style from the symbol's color and
 * merges the caller's style into it with core.Utils.merge. Filled shapes use color as fill with
 * stroke width 0; line shapes use color as stroke, and _DashSymbol, _PlusSymbol and _XSymbol set
 * stroke width 2 on the merged style after merging.
 */
using System.Collections.Generic;
using System.Linq;
using DataVisualization.core;
using DataVisualization.plugins;

namespace DataVisualization.models
{
    class _BoxSymbol:ISymbol
    {
        public string color { get; set; }
        public void render(IRender render, System.Drawing.RectangleF rectangle, object style = null)
        {
            // The square is centred horizontally but placed at the rectangle's top: for a 40 by 20
            // rectangle at the origin, side is 20 and the square starts at x 10, y 0.
            float side = rectangle.Width < rectangle.Height ? rectangle.Width : rectangle.Height;
            render.drawRect((rectangle.Right + rectangle.Left) / 2 - side / 2, rectangle.Top, side, side, null,
            core.Utils.merge(new tFillStrokeStrokewidth { fill = color, strokeWidth = 0D }, style));
        }
    }

    class _DashSymbol:ISymbol
    {
        public string color { get; set; }
        public void render(IRender render, System.Drawing.RectangleF rectangle, object style = null)
        {
            float side = rectangle.Width < rectangle.Height ? rectangle.Width : rectangle.Height;
            // The dash runs horizontally through the centre with length equal to the shorter side.
            tXY center = new tXY
            {
                X = (rectangle.Left + rectangle.Right) * 0.5,
                Y = (rectangle.Top + rectangle.Bottom) * 0.5
            };
           
            object finalStyle = core.Utils.merge(new tStrokeStrokewidthStrokedasharray
            {
                stroke = color,
                strokeWidth = 2D,
                strokeDasharray = "2,2"
            },
            style);
            // Written after the merge, so these values replace whatever the merged style held for
            // the two properties.
            ReflectionExtends.SetProperty(finalStyle, "strokeWidth", 2);
            ReflectionExtends.SetProperty(finalStyle, "strokeDasharray", 2.2);
            render.drawLine(center.X - side * 0.5, center.Y, center.X + side * 0.5, center.Y, null, finalStyle);
        }
    }

    class _DiamondSymbol:ISymbol
    {
        public string color { get; set; }
        public void render(IRender render, System.Drawing.RectangleF rectangle, object style = null)
        {
            float side = rectangle.Width < rectangle.Height ? rectangle.Width : rectangle.Height;
            tXY center = new tXY
            {
                X = (rectangle.Left + rectangle.Right) * 0.5,
                Y = (rectangle.Top + rectangle.Bottom) * 0.5
            };
            // Vertices go top, right, bottom, left around the centre, each half a side away.
            List<double> xs = new double[] { center.X, center.X + side * 0.5, center.X, center.X - side * 0.5 }.ToList();
            List<double> ys = new double[] { center.Y - side * 0.5, center.Y, center.Y + side * 0.5, center.Y }.ToList();
            render.drawPolygon(xs, ys, null, 
            core.Utils.merge(new tFillStrokeStrokewidth { fill = color, strokeWidth = 0D}, style));
        }
    }

    class _DotSymbol:ISymbol
    {
        public string color { get; set; }
        public void render(IRender render, System.Drawing.RectangleF rectangle, object style = null)
        {
            // The same radius is passed for both axes, so the dot is a circle touching the shorter
            // sides.
            float radius = rectangle.Width < rectangle.Height ? rectangle.Width / 2 : rectangle.Height / 2;
            // A dictionary style sets both fill and stroke to the color.
            render.drawEllipse((rectangle.Right + rectangle.Left) / 2, (rectangle.Top + rectangle.Bottom) / 2, radius, radius, null,
            core.Utils.merge(new Dictionary<string, dynamic> { { "fill", color }, { "stroke", color }, { "strokeWidth", 0 } }, style));
        }
    }

    class _PlusSymbol : ISymbol
    {
        public string color { get; set; }
        public void render(IRender render, System.Drawing.RectangleF rectangle, object style = null)
        {
            float side = rectangle.Width < rectangle.Height ? rectangle.Width : rectangle.Height;
            tXY center = new tXY
            {
                X = (rectangle.Left + rectangle.Right) * 0.5,
                Y = (rectangle.Top + rectangle.Bottom) * 0.5
            };
            // Only stroke is set on the base style; fill is left to the caller's style.
            object finalStyle = core.Utils.merge(new tFillStrokeStrokewidth { stroke = color, strokeWidth = 2D }, style);
            ReflectionExtends.SetProperty(finalStyle, "strokeWidth", 2);
            // Vertical arm first, then horizontal, each one side long through the centre.
            render.drawLine(center.X, center.Y - side * 0.5, center.X, center.Y + side * 0.5, null, finalStyle);
            render.drawLine(center.X - side * 0.5, center.Y, center.X + side * 0.5, center.Y, null, finalStyle);
        }
    }

    class _TriangleSymbol:ISymbol{
        public string color { get; set; }
        public void render(IRender render, System.Drawing.RectangleF rectangle, object style = null)
        {
            float side = rectangle.Width < rectangle.Height ? rectangle.Width : rectangle.Height;
            // Shrinks the longer dimension to side and centres it, leaving a square inside the
            // rectangle.
            System.Drawing.RectangleF newRectangle = rectangle.clone();
            if (rectangle.Width > rectangle.Height)
            {
                newRectangle.X = newRectangle.Left + (rectangle.Width - side) / 2;
                newRectangle.Width = side;
            }

            if (rectangle.Height > rectangle.Width)
            {
                newRectangle.Y = newRectangle.Top + (rectangle.Height - side) / 2;
                newRectangle.Height = side;
            }

            // Tangent of 30 degrees, so half the width divided by it gives the height of an
            // equilateral triangle: for side 20, about 17.32.
            double tanLength = 0.5773502691896257;
            // The apex sits at the top centre of the square and the base below it, so the triangle
            // is top-aligned, not vertically centred.
            System.Drawing.PointF vertex0 = new System.Drawing.PointF(newRectangle.Left + newRectangle.Width / 2, newRectangle.Top);
            System.Drawing.PointF vertex1 = new System.Drawing.PointF(newRectangle.Left, (float)newRectangle.Width / 2 / (float)tanLength + (float)newRectangle.Top);
            System.Drawing.PointF vertex2 = new System.Drawing.PointF(newRectangle.Right, vertex1.Y);
            List<double> xs = new List<double>();
            List<double> ys = new List<double>();
            xs.Add(vertex0.X);
            xs.Add(vertex1.X);
            xs.Add(vertex2.X);
            ys.Add(vertex0.Y);
            ys.Add(vertex1.Y);
            ys.Add(vertex2.Y);
            render.drawPolygon(xs, ys, null, core.Utils.merge(new tFillStrokeStrokewidth { fill = color, strokeWidth = 0 }, style));
        }
    }

    class _XSymbol:ISymbol
    {
        public string color { get; set; }
        public void render(IRender render, System.Drawing.RectangleF rectangle, object style = null)
        {
            float side = rectangle.Width < rectangle.Height ? rectangle.Width : rectangle.Height;
            tXY center = new tXY
            {
                X = (rectangle.Left + rectangle.Right) * 0.5,
                Y = (rectangle.Top + rectangle.Bottom) * 0.5
            };

            // The two diagonals of a square of the shorter side centred in the rectangle form the
            // X.
            object finalStyle = core.Utils.merge(new tFillStrokeStrokewidth
            {
                stroke = color,
                strokeWidth = 2D
            },
            style);
            ReflectionExtends.SetProperty(finalStyle, "strokeWidth", 2);
            render.drawLine(center.X - side * 0.5, center.Y - side * 0.5, center.X + side * 0.5, center.Y + side * 0.5, null, finalStyle);
            render.drawLine(center.X + side * 0.5, center.Y - side * 0.5, center.X - side * 0.5, center.Y + side * 0.5, null, finalStyle);
        }
    }
}
