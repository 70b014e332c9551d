/*
 * Describes a rounded rectangle in points and turns it into a FreeformScaler with one closed path.
 * The path runs from the left edge across the top, down the right, back along the bottom and up
 * the left, with a quarter arc at each corner. The constructor sets the corner radius, line weight
 * and colours. Position, size and fill transparency are set afterwards through properties, and
 * BuildShape reads all of them, so those must be assigned first or they stay at 0.0. The line and
 * fill formats are built on a StubDrawingHost, and every path coordinate is converted from points
 * to EMU.
 */
using GrapeCity.Documents.Excel.ViewModel;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class ItemShape
    {
        /// <summary>
        /// OOXML measures angles in 1/60000 of a degree, so 5400000 is a quarter turn, which is the
        /// sweep of each corner arc.
        /// </summary>
        private const int QuarterArcAngle = 5400000;

        private double fillTransparency;

        private double cornerRadius;

        private double lineWeight;

        private double x;

        private double y;

        private double width;

        private double height;

        private Color2 lineColor;

        private Color2 fillColor;

        public double FillTransparency
        {
            get
            {
                return fillTransparency;
            }
            set
            {
                fillTransparency = value;
            }
        }

        public double CornerRadius
        {
            get
            {
                return cornerRadius;
            }
            set
            {
                cornerRadius = value;
            }
        }

        public double LineWeight
        {
            get
            {
                return lineWeight;
            }
            set
            {
                lineWeight = value;
            }
        }

        public double X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        public double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        public Color2 LineColor
        {
            get
            {
                return lineColor;
            }
            set
            {
                lineColor = value;
            }
        }

        public Color2 FillColor
        {
            get
            {
                return fillColor;
            }
            set
            {
                fillColor = value;
            }
        }

        /// <summary>
        /// X, Y, Width, Height and FillTransparency stay at 0.0 here; callers such as
        /// SlicerLayout.PlaceShape set them before calling BuildShape.
        /// </summary>
        public ItemShape(double cornerRadius, double lineWeight, Color2 lineColor, Color2 fillColor)
        {
            CornerRadius = cornerRadius;
            LineWeight = lineWeight;
            LineColor = lineColor;
            FillColor = fillColor;
        }

        public FreeformScaler BuildShape()
        {
            StubDrawingHost host = new StubDrawingHost();
            GrapeCity.Documents.Excel.Drawing.ILineFormat lineFormat = new GrapeCity.Documents.Excel.Drawing.LineFormatImpl(host, null, null);
            lineFormat.Color.RGB = (System.Drawing.Color)LineColor;
            lineFormat.Weight = LineWeight;
            GrapeCity.Documents.Excel.Drawing.IFillFormat fillFormat = new GrapeCity.Documents.Excel.Drawing.FillFormat(host, null, null, null);
            fillFormat.Color.RGB = (System.Drawing.Color)FillColor;
            fillFormat.Transparency = FillTransparency;
            // The host rectangle covers only the local size from the origin, and path points are
            // relative to the shape's own top-left corner; Translate moves the finished shape to
            // (X, Y) afterwards.
            FreeformScaler shape = new FreeformScaler
            {
                Host = new DoubleRect(0.0, 0.0, Width, Height),
                Line = lineFormat,
                Angle = lineFormat.Weight,
                Fill = fillFormat
            };
            List<ShapePath> paths = shape.Paths;
            ShapePath path = new ShapePath();
            List<PathCommand> commands = path.Commands;
            // With corner radius r the path starts at (0, r), arcs over the top-left corner, then
            // runs the top edge to (Width - r, 0), and so on round the shape. For Width 100,
            // Height 20 and r 3, the straight edges end at (97, 0), (100, 17) and (3, 20).
            AddMoveTo(commands, 0.0, CornerRadius);
            AddArc(commands, 180.0, CornerRadius, CornerRadius);
            AddLineTo(commands, Width - CornerRadius, 0.0);
            AddArc(commands, 270.0, CornerRadius, CornerRadius);
            AddLineTo(commands, Width, Height - CornerRadius);
            AddArc(commands, 0.0, CornerRadius, CornerRadius);
            AddLineTo(commands, CornerRadius, Height);
            AddArc(commands, 90.0, CornerRadius, CornerRadius);
            // The last arc ends at (0, Height - r), and Close joins that point back up the left
            // edge to the start at (0, r).
            AddClose(commands);
            paths.Add(path);
            shape.Translate(X, Y);
            return shape;
        }

        private void AddClose(List<PathCommand> commands)
        {
            commands.Add(new PathCloseCommand
            {
                Kind = PathCommand2.Close
            });
        }

        /// <summary>
        /// Coordinates arrive in points, and FormulaUtil.PointsToEmu converts them to the EMU
        /// values the path commands store.
        /// </summary>
        private void AddMoveTo(List<PathCommand> commands, double x, double y)
        {
            commands.Add(new PathPointCommand
            {
                X = FormulaUtil.PointsToEmu(x),
                Y = FormulaUtil.PointsToEmu(y),
                Kind = PathCommand2.MoveTo
            });
        }

        private void AddLineTo(List<PathCommand> commands, double x, double y)
        {
            commands.Add(new PathPointCommand
            {
                X = FormulaUtil.PointsToEmu(x),
                Y = FormulaUtil.PointsToEmu(y),
                Kind = PathCommand2.LnTo
            });
        }

        /// <summary>
        /// Each arc starts at the given angle, converted from degrees by
        /// FormulaUtil.DegreesToOoxml, and sweeps a fixed quarter turn from the current pen point;
        /// both radii are given in points and stored as EMU.
        /// </summary>
        private void AddArc(List<PathCommand> commands, double startAngle, double radiusX, double radiusY)
        {
            PathArcCommand item = new PathArcCommand
            {
                Kind = PathCommand2.ArcTo,
                StartAngle = FormulaUtil.DegreesToOoxml(startAngle),
                SwingAngle = 5400000.0,
                RadiusX = FormulaUtil.PointsToEmu(radiusX),
                RadiusY = FormulaUtil.PointsToEmu(radiusY)
            };
            commands.Add(item);
        }
    }
}
