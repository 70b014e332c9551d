/*
 * Builds the drawing content for the background pictures that fall inside one page's cell range.
 * OnUpdateLayout asks the page's layout engine for the range bounds and the shapes inside them.
 * Unless the page is in draft mode, AddPictures moves each picture into range-relative
 * coordinates, and AddPicture turns it into an image element plus an optional outline.
 * ApplyRotation gathers rotation and flip data for the picture and each ancestor, and that data is
 * copied onto every element created. Pictures with a nonzero format.Index get a rounded path from
 * CreateRoundRectPath, and ToPrintColor turns solid outlines black on black-and-white pages.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class ShapeLayerBuilder : ViewModelItem
    {
        /// <summary>
        /// Source of the layout engine, read on every layout update.
        /// </summary>
        private readonly PrintSheetPage page;
        /// <summary>
        /// The cell range whose bounds give the origin for all picture coordinates.
        /// </summary>
        private CellRange4 range;
        /// <summary>
        /// Draft suppresses pictures; BlackAndWhite changes the image fill flag and the solid
        /// outline color.
        /// </summary>
        private readonly PageSettings pageSettings;

        /// <summary>
        /// Sweep value given to every corner arc in CreateRoundRectPath.
        /// </summary>
        private const int EmuAngleFactor = 5400000;

        public ShapeLayerBuilder(PrintSheetPage page, CellRange4 range, PageSettings pageSettings)
        {
            this.HitTestEnabled = false;
            this.page = page;
            this.range = range;
            this.pageSettings = pageSettings;
        }

        /// <summary>
        /// Rebuilds the content from scratch on each layout pass. The clip to this item's Width and
        /// Height is set even when no pictures were added, and it cuts off any part of a picture
        /// outside the layer.
        /// </summary>
        protected override void OnUpdateLayout()
        {
            DrawingLayoutEngine engine = this.page.ViewModel;
            DoubleRect rangeBounds = engine.GetRangeBoundsFromCells(this.range);
            List<ShapeGeometry> shapes = engine.BackgroundPicturesIn(rangeBounds);
            DrawingContainer group = new DrawingContainer();
            // Draft pages get an empty container, and a null shape list is handled the same way.
            if (!this.pageSettings.Draft && shapes != null)
            {
                DoubleRect origin = engine.GetRangeBoundsFromCells(this.range);
                this.AddPictures(group, shapes, origin);
            }

            group.Clip = new DoubleRect?(new DoubleRect(0, 0, this.Width, this.Height));

            this.Content = group;
        }

        /// <summary>
        /// Only PictureShape entries are drawn; other shape kinds in the list are skipped. Example:
        /// a picture at (250, 130) with a range origin of (200, 100) ends up at (50, 30).
        /// </summary>
        private void AddPictures(DrawingContainer group, List<ShapeGeometry> shapes, DoubleRect origin)
        {
            foreach (ShapeGeometry shape in shapes)
            {
                DoubleRect bounds = shape.SourceBounds;
                bounds.Offset(-origin.X, -origin.Y);

                if (shape.Shape is GrapeCity.Documents.Excel.Drawing.PictureShape picture)
                {
                    GrapeCity.Documents.Excel.Drawing.PictureFormat format = (GrapeCity.Documents.Excel.Drawing.PictureFormat)picture.PictureFormat;
                    // The image rectangle starts at the shape position plus the crop offsets, and
                    // its size comes straight from the crop ratio getters; the uncropped bounds
                    // serve as both anchor and outline.
                    double left = bounds.X + format.GetCropOffsetX();
                    double top = bounds.Y + format.GetCropOffsetY();
                    double width = format.GetCropWidthRatio();
                    double height = format.GetCropHeightRatio();
                    DoubleRect imageBounds = new DoubleRect(left, top, width, height);
                    DoubleRect anchor = bounds;
                    this.AddPicture(group, bounds, imageBounds, new DoubleRect?(anchor), picture, origin);
                }
            }
        }

        /// <summary>
        /// Adds an ImageShape first and then, for solid or gradient lines, an outline element, so
        /// the outline follows the image in group.
        /// </summary>
        private void AddPicture(DrawingContainer group, DoubleRect bounds, DoubleRect imageBounds, DoubleRect? anchor, GrapeCity.Documents.Excel.Drawing.PictureShape picture, DoubleRect origin)
        {
            GrapeCity.Documents.Excel.Drawing.PictureFormat format = picture.PictureFormat as GrapeCity.Documents.Excel.Drawing.PictureFormat;

            // rotation
            // a tuple(angle,0 none 1 v 2 h 3 h&v,rotatecenter)
            var points = new List<Tuple<double, int, Vector2>>();
            // Collected first so that the image and its outline share the same rotation entries,
            // ordered from this shape out to its ancestors.
            ApplyRotation(points, picture, picture.BoundingBox, origin);

            // The outline straddles the picture edge, with half the line weight on each side:
            // bounds (10, 20, 100, 50) and weight 2 give (9, 19, 102, 52).
            DoubleRect outline = new DoubleRect(
                bounds.X - (picture.Line.Weight / 2),
                bounds.Y - (picture.Line.Weight / 2),
                bounds.Width + picture.Line.Weight,
                bounds.Height + picture.Line.Weight
            );

            List<ShapePath> pathList = new List<ShapePath>();
            // A nonzero Index gives rounded corners; Index is converted with PointsToPixels and
            // used as the corner radius.
            if (format.Index != 0)
            {
                double radius = FormulaUtil.PointsToPixels(format.Index, -1);
                pathList = ShapeLayerBuilder.CreateRoundRectPath(outline, radius);
            }

            // EMF and WMF pictures are dropped: neither the image nor its outline is added.
            if (format.Type == ImageType.EMF || format.Type == ImageType.WMF)
            {
                return;
            }

            ImageShape image = new ImageShape(imageBounds);
            image.Anchor = anchor;
            image.Outline = bounds;
            // Filled when the page prints in black and white or the picture's color type is
            // grayscale or black and white.
            image.IsFilled = this.pageSettings.BlackAndWhite ||
                format.ColorType == PictureColorType.Grayscale ||
                format.ColorType == PictureColorType.BlackAndWhite;
            image.ImageData = format.ImageData;
            image.Angle = picture.Rotation;
            image.FillFormat = picture.Fill;
            image.Opacity = format.Transparency;
            image.Layout = format.Layout;

            var imagePaths = new List<ShapePath>();
            // Cloning gives the image its own path objects, separate from the copies the outline
            // element receives below.
            foreach (ShapePath path in pathList)
            {
                imagePaths.Add(path.Clone());
            }
            image.Paths = imagePaths;

            // CreateRoundRectPath builds paths from (0, 0), so they are shifted by the outline's
            // top-left corner.
            image.ShiftPaths(outline.X, outline.Y);
            // Each element gets its own tuple instances rather than sharing those in points.
            foreach (var point in points)
            {
                image.Points.Add(new Tuple<double, int, Vector2>(
                    point.Item1, point.Item2, point.Item3));
            }
            if (picture.Hyperlink != null)
            {
                image.Label = picture.Hyperlink.Address;
            }
            group.Elements.Add(image);

            // Then, print lines
            switch (picture.Line.Type)
            {
                case FillType.Solid:
                    {
                        // A line color type of 0 means no outline is drawn.
                        if (picture.Line.Color.ColorType == 0)
                        {
                            break;
                        }

                        // Rounded pictures get a FreeformScaler that follows the rounded path
                        // instead of a rectangular stroke; it takes the line settings, the line
                        // weight in Angle and the picture's rotation.
                        if (format.Index != 0)
                        {
                            FreeformScaler scaler = new FreeformScaler();
                            scaler.Host = new DoubleRect(0, 0, outline.Width, outline.Height);
                            scaler.Line = picture.Line;
                            scaler.Angle = picture.Line.Weight;
                            scaler.Rotation = picture.Rotation;

                            var scalerPaths = new List<ShapePath>();
                            foreach (ShapePath path in pathList)
                            {
                                scalerPaths.Add(path.Clone());
                            }
                            scaler.Paths = scalerPaths;

                            // Host sits at (0, 0) with the outline's size, and Translate moves it
                            // to the outline's position.
                            scaler.Translate(outline.X, outline.Y);
                            scaler.IsLocked = true;

                            foreach (var point in points)
                            {
                                scaler.Handles.Add(new Tuple<double, int, Vector2>(
                                    point.Item1, point.Item2, point.Item3));
                            }

                            group.Elements.Add(scaler);

                            break;
                        }

                        // Rectangular outline around the padded bounds; ToPrintColor makes it
                        // black on black-and-white pages.
                        StrokeShape stroke = new StrokeShape(outline, this.ToPrintColor((Color2)picture.Line.Color.RGB), picture.Line.Weight);

                        stroke.CapStyle = picture.Line.CapStyle;
                        stroke.JoinStyle = picture.Line.JoinStyle;
                        stroke.DashStyle = picture.Line.DashStyle;
                        stroke.Angle = picture.Rotation;
                        foreach (var point in points)
                        {
                            stroke.Points.Add(new Tuple<double, int, Vector2>(
                                point.Item1, point.Item2, point.Item3));
                        }
                        group.Elements.Add(stroke);

                        break;
                    }
                case FillType.Gradient:
                    {
                        // Same rounded-corner handling as the solid case.
                        if (format.Index != 0)
                        {
                            FreeformScaler scaler = new FreeformScaler();
                            scaler.Host = new DoubleRect(0, 0, outline.Width, outline.Height);
                            scaler.Line = picture.Line;
                            scaler.Angle = picture.Line.Weight;
                            scaler.Rotation = picture.Rotation;

                            var scalerPaths = new List<ShapePath>();
                            foreach (ShapePath path in pathList)
                            {
                                scalerPaths.Add(path.Clone());
                            }
                            scaler.Paths = scalerPaths;

                            scaler.Translate(outline.X, outline.Y);
                            scaler.IsLocked = true;

                            foreach (var point in points)
                            {
                                scaler.Handles.Add(new Tuple<double, int, Vector2>(
                                    point.Item1, point.Item2, point.Item3));
                            }

                            group.Elements.Add(scaler);

                            break;
                        }

                        // The outline uses the first gradient stop's color as is, so the list must
                        // hold at least one stop.
                        StrokeShape stroke = new StrokeShape(outline, (Color2)picture.Line.GradientStops[0].Color.RGB, picture.Line.Weight);

                        stroke.CapStyle = picture.Line.CapStyle;
                        stroke.JoinStyle = picture.Line.JoinStyle;
                        stroke.DashStyle = picture.Line.DashStyle;
                        stroke.Angle = picture.Rotation;
                        foreach (var point in points)
                        {
                            stroke.Points.Add(new Tuple<double, int, Vector2>(
                                point.Item1, point.Item2, point.Item3));
                        }
                        group.Elements.Add(stroke);

                        break;
                    }
                // These line fill types add no outline.
                case FillType.Patterned:
                case FillType.Textured:
                case FillType.Picture:
                case FillType.Group:
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds one closed path tracing a rounded rectangle with its top-left corner at (0, 0),
        /// using only bounds.Width and Height and converting every coordinate with PointsToEmu.
        /// Trace for a 100 x 50 box with radius 8: start at (0, 8), corner arc, top edge to (92,
        /// 0), arc, right edge to (100, 42), arc, bottom edge to (8, 50), final arc, and then Close
        /// draws the left edge back to the start.
        /// </summary>
        internal static List<ShapePath> CreateRoundRectPath(DoubleRect bounds, double radius)
        {
            List<ShapePath> clip = new List<ShapePath>();
            ShapePath path = new ShapePath();

            List<PathCommand> commands = path.Commands;
            commands.Add(new PathPointCommand
            {
                X = FormulaUtil.PointsToEmu(0),
                Y = FormulaUtil.PointsToEmu(radius),
                Kind = PathCommand2.MoveTo,
            });

            // 2 TOP-LEFT arc
            PathArcCommand topLeft = new PathArcCommand
            {
                Kind = PathCommand2.ArcTo,
                StartAngle = FormulaUtil.DegreesToOoxml(180),
                SwingAngle = EmuAngleFactor,
                RadiusX = FormulaUtil.PointsToEmu(radius),
                RadiusY = FormulaUtil.PointsToEmu(radius),
            };
            commands.Add(topLeft);

            // 3 TOP Side
            commands.Add(new PathPointCommand
            {
                X = FormulaUtil.PointsToEmu(bounds.Width - radius),
                Y = FormulaUtil.PointsToEmu(0),
                Kind = PathCommand2.LnTo,
            });

            // 4 TOP-RIGHT arc
            PathArcCommand topRight = new PathArcCommand
            {
                Kind = PathCommand2.ArcTo,
                StartAngle = FormulaUtil.DegreesToOoxml(270),
                SwingAngle = EmuAngleFactor,
                RadiusX = FormulaUtil.PointsToEmu(radius),
                RadiusY = FormulaUtil.PointsToEmu(radius),
            };
            commands.Add(topRight);

            // 5 RIGHT Side
            commands.Add(new PathPointCommand
            {
                X = FormulaUtil.PointsToEmu(bounds.Width),
                Y = FormulaUtil.PointsToEmu(bounds.Height - radius),
                Kind = PathCommand2.LnTo,
            });

            // 6 BOTTOM-RIGHT arc
            PathArcCommand bottomRight = new PathArcCommand
            {
                Kind = PathCommand2.ArcTo,
                StartAngle = FormulaUtil.DegreesToOoxml(0),
                SwingAngle = EmuAngleFactor,
                RadiusX = FormulaUtil.PointsToEmu(radius),
                RadiusY = FormulaUtil.PointsToEmu(radius),
            };
            commands.Add(bottomRight);

            // 7 BOTTOM Side
            commands.Add(new PathPointCommand
            {
                X = FormulaUtil.PointsToEmu(radius),
                Y = FormulaUtil.PointsToEmu(bounds.Height),
                Kind = PathCommand2.LnTo,
            });

            // 8 BOTTOM-LEFT arc
            PathArcCommand bottomLeft = new PathArcCommand
            {
                Kind = PathCommand2.ArcTo,
                StartAngle = FormulaUtil.DegreesToOoxml(90),
                SwingAngle = EmuAngleFactor,
                RadiusX = FormulaUtil.PointsToEmu(radius),
                RadiusY = FormulaUtil.PointsToEmu(radius),
            };
            commands.Add(bottomLeft);

            // 9 Close the block
            commands.Add(new PathCloseCommand
            {
                Kind = PathCommand2.Close
            });

            clip.Add(path);
            return clip;
        }

        /// <summary>
        /// Adds one (rotation, flip code, center) entry for each rotated or flipped shape, then
        /// repeats for the parent chain, so the list runs from the shape outward to its top
        /// ancestor. The center is the middle of the box relative to origin: box (50, 30, 20, 10)
        /// with origin (40, 20) gives (20, 15).
        /// </summary>
        private void ApplyRotation(List<Tuple<double, int, Vector2>> points, ShapeBase shape, DoubleRect box, DoubleRect origin)
        {
            if (shape.Rotation != 0 || shape.IsFlippedHorizontal || shape.IsFlippedVertical)
            {
                double left = box.Left;
                double top = box.Top;
                double width = box.Width;
                double height = box.Height;

                Vector2 center;
                center = default(Vector2);
                center.X = (float)(left + width * 0.5 - origin.X);
                center.Y = (float)(top + height * 0.5 - origin.Y);

                int flip = 0;
                if (shape.IsFlippedVertical && shape.IsFlippedHorizontal)
                {
                    flip = 3;
                }
                else if (shape.IsFlippedVertical)
                {
                    flip = 1;
                }
                else if (shape.IsFlippedHorizontal)
                {
                    flip = 2;
                }

                // An entry is added only when the fill's PictureFill allows it; a shape that
                // doesn't allow it still lets its parents add theirs.
                if (((FillFormat)shape.Fill).PictureFill.AllowsFillValue)
                {
                    points.Add(new Tuple<double, int, Vector2>(shape.Rotation, flip, center));
                }
            }

            // Parents use their own bounding box but the same origin, so all centers share one
            // coordinate frame.
            if (shape.Parent != null)
            {
                this.ApplyRotation(points, shape.Parent, shape.Parent.BoundingBox, origin);
            }
        }

        /// <summary>
        /// Only the solid outline color passes through here.
        /// </summary>
        private Color2 ToPrintColor(Color2 color)
        {
            if (this.pageSettings.BlackAndWhite)
            {
                return Color2.Black;
            }

            return color;
        }
    }
}
