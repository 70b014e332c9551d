/*
 * Represents an image or filled shape as geometry, outline and optional anchor rectangles, image
 * bytes or a stream, fill and tiling settings, a list of positioned points and a list of ShapePath
 * outlines. Clone copies the settings, copies the tile values only for tiled shapes, and gives the
 * copy its own point list and cloned paths. Offset moves every rectangle, the path commands
 * (through ShiftPaths, in EMU) and the points. Scale multiplies positions by the axis factors and
 * scales widths, heights and arc radii through ScaleLength along the shape's Angle.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class ImageShape : DrawingElement
    {
        public DoubleRect Geometry;
        public DoubleRect? Anchor;
        public DoubleRect Outline;
        public bool IsFilled;
        public byte[] ImageData;
        public Stream ImageStream;
        public double Angle;
        public IFillFormat FillFormat;
        public double Opacity;
        public bool IsTiled;
        public TextureAlignment TextureAlign;
        public double OffsetX;
        public double OffsetY;
        public double ScaleX;
        public double ScaleY;
        public string Label;
        public bool IsRotated;
        public ImageType ImageKind;
        public bool IsTransparent;
        /// <summary>
        /// Only Item3, the position, is changed by Offset and Scale; Item1 and Item2 are carried
        /// along as they are.
        /// </summary>
        public List<Tuple<double, int, Vector2>> Points = new List<Tuple<double, int, Vector2>>();
        public ImageLayout Layout = ImageLayout.Stretch;
        public List<ShapePath> Paths = new List<ShapePath>();

        /// <summary>
        /// Only Geometry is set here; Points and Paths start empty and Layout starts as Stretch.
        /// </summary>
        public ImageShape(DoubleRect geometry) : base(false)
        {
            Geometry = geometry;
        }

        public override DrawingElement Clone()
        {
            var clone = new ImageShape(Geometry);
            clone.Anchor = Anchor;
            clone.Outline = Outline;
            clone.IsFilled = IsFilled;
            clone.ImageStream = ImageStream;
            clone.ImageData = ImageData;
            clone.Angle = Angle;
            clone.FillFormat = FillFormat;
            clone.Opacity = Opacity;
            clone.IsTiled = IsTiled;
            // For an untiled shape, the clone's alignment, scale and offset values stay at their
            // defaults.
            if (IsTiled)
            {
                clone.TextureAlign = TextureAlign;
                clone.ScaleX = ScaleX;
                clone.ScaleY = ScaleY;
                clone.OffsetX = OffsetX;
                clone.OffsetY = OffsetY;
            }
            // The image data is shared by reference; Points and Paths are copied, so ShiftPaths,
            // Offset or Scale on the clone leave this shape as it is.
            clone.Points = new List<Tuple<double, int, Vector2>>(Points);
            clone.Label = Label;
            clone.IsRotated = IsRotated;
            clone.Layout = Layout;
            // Each path is cloned, so ShiftPaths and Scale on the copy change only its own
            // commands.
            foreach (ShapePath path in Paths)
                clone.Paths.Add(path.Clone());
            clone.ImageKind = ImageKind;
            clone.IsTransparent = IsTransparent;
            return clone;
        }

        #region Location / Size
        protected override void Offset(double x, double y)
        {
            Geometry.Offset(x, y);
            Outline.Offset(x, y);
            if (Anchor.HasValue)
            {
                var siz = Anchor.Value;
                siz.Offset(x, y);
                Anchor = siz;
            }
            // Path commands are in EMU, so ShiftPaths converts the point offsets before adding
            // them.
            ShiftPaths(x, y);
            for (int ix = 0; ix < Points.Count; ix++)
            {
                var value = new Vector2(Points[ix].Item3.X + (float)x, Points[ix].Item3.Y + (float)y);
                Points[ix] = Tuple.Create(Points[ix].Item1, Points[ix].Item2, value);
            }
        }

        /// <summary>
        /// Moves the move-to, line-to and Bezier commands of every path by x and y points,
        /// converted to EMU. Other command kinds, such as ArcTo, are left unchanged. It is public,
        /// so a caller can shift the paths alone without moving the rectangles or points.
        /// </summary>
        public void ShiftPaths(double x, double y)
        {
            foreach (ShapePath path in Paths)
            {
                foreach (PathCommand command in path.Commands)
                {
                    if (command.Kind == PathCommand2.MoveTo || command.Kind == PathCommand2.LnTo)
                    {
                        var point = (PathPointCommand)command;
                        point.X += FormulaUtil.PointsToEmu(x);
                        point.Y += FormulaUtil.PointsToEmu(y);
                    }
                    if (command.Kind == PathCommand2.CubicBezTo || command.Kind == PathCommand2.QuadBezTo)
                    {
                        var curve = (PathCurveCommand)command;
                        for (int ix = 0; ix < curve.Points.Count; ix++)
                        {
                            var p = curve.Points[ix];
                            // Tuples are immutable, so each control point is replaced with a new
                            // tuple.
                            curve.Points[ix] = Tuple.Create(p.Item1 + FormulaUtil.PointsToEmu(x), p.Item2 + FormulaUtil.PointsToEmu(y));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Positions scale by the plain axis factor, while each width goes to ScaleLength with the
        /// direction Angle and each height with Angle plus 90 degrees. For an Angle of 30, those
        /// directions are about 0.524 and 2.094 radians.
        /// </summary>
        protected override void Scale(double scaleX, double scaleY)
        {
            double radians = FormulaUtil.DegreesToRadians(Angle);
            Geometry.X *= scaleX;
            Geometry.Y *= scaleY;
            Geometry.Width = ScaleLength(radians, Geometry.Width, scaleX, scaleY);
            Geometry.Height = ScaleLength(radians + Math.PI / 2, Geometry.Height, scaleX, scaleY);
            Outline.X *= scaleX;
            Outline.Y *= scaleY;
            Outline.Width = ScaleLength(radians, Outline.Width, scaleX, scaleY);
            Outline.Height = ScaleLength(radians + Math.PI / 2, Outline.Height, scaleX, scaleY);
            if (Anchor.HasValue)
            {
                var siz = Anchor.Value;
                siz.X *= scaleX;
                siz.Y *= scaleY;
                siz.Width = ScaleLength(radians, siz.Width, scaleX, scaleY);
                siz.Height = ScaleLength(radians + Math.PI / 2, siz.Height, scaleX, scaleY);
                Anchor = siz;
            }
            foreach (ShapePath path in Paths)
            {
                foreach (PathCommand command in path.Commands)
                {
                    if (command.Kind == PathCommand2.MoveTo || command.Kind == PathCommand2.LnTo)
                    {
                        var point = (PathPointCommand)command;
                        point.X *= scaleX;
                        point.Y *= scaleY;
                    }
                    // For an arc, only the radii change, measured along EndAngle and along the
                    // direction 90 degrees past it; the arc's angles stay as they are.
                    if (command.Kind == PathCommand2.ArcTo)
                    {
                        var arc = (PathArcCommand)command;
                        double arcRadians = FormulaUtil.DegreesToRadians(arc.EndAngle);
                        arc.RadiusX = ScaleLength(arcRadians, arc.RadiusX, scaleX, scaleY);
                        arc.RadiusY = ScaleLength(arcRadians + Math.PI / 2, arc.RadiusY, scaleX, scaleY);
                    }
                    // Scaling needs no EMU conversion, since multiplying by a factor gives the
                    // same result in any unit.
                    if (command.Kind == PathCommand2.CubicBezTo || command.Kind == PathCommand2.QuadBezTo)
                    {
                        var curve = (PathCurveCommand)command;
                        for (int ix = 0; ix < curve.Points.Count; ix++)
                        {
                            var p = curve.Points[ix];
                            curve.Points[ix] = Tuple.Create(p.Item1 * scaleX, p.Item2 * scaleY);
                        }
                    }
                }
            }
            for (int ix = 0; ix < Points.Count; ix++)
            {
                // Point positions are floats, so the factors are cast to float before multiplying.
                var value = new Vector2(Points[ix].Item3.X * (float)scaleX, Points[ix].Item3.Y * (float)scaleY);
                Points[ix] = Tuple.Create(Points[ix].Item1, Points[ix].Item2, value);
            }
        }
        #endregion
    }
}
