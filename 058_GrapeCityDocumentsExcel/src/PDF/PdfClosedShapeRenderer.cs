/*
 * Renders freeform shapes for PDF output by turning each stored path command into GcGraphics
 * figure segments, then filling and stroking the figures. DrawFreeformPath walks each shape path's
 * commands in order and keeps a current point, because arc end points are computed from it.
 * Segments are grouped into figures that a Close command or the end of the command list finishes.
 * A figure still open after the last command is ended open, closed as a path and collected with
 * the others. StyleKey is a separate value-equality key over two strings and two flags.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Text;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Numerics;
using System.Linq;
using GrapeCity.Documents.Excel.PDF;
using GrapeCity.Documents.Excel.ViewModel;

namespace GrapeCity.Documents.Excel.PDF
{
    /// <summary>
    /// Overrides only freeform drawing; the constructor passes every argument straight to
    /// ViewModelRendererBase.
    /// </summary>
    class PdfClosedShapeRenderer : ViewModelRendererBase
    {
        private static readonly ILogger Logger = GrapeCity.Documents.Excel.LogHelper.GetLogger<PdfShapeRenderer>();

        public PdfClosedShapeRenderer(GcGraphics graphics, IFontCollection fontCollection, IShrinkToFitSettings shrinkToFitSettings = null, bool flag = false) : base(graphics, fontCollection, shrinkToFitSettings, flag)
        {
        }

        /// <summary>
        /// Builds and paints one path set per entry in shape.Paths, each with its own figure list
        /// and current point, so nothing carries over from one shape path to the next.
        /// </summary>
        protected override void DrawFreeformPath(FreeformScaler shape)
        {
            // Saved before ApplyTransformSteps changes it for locked shapes and restored at the
            // end, so the shape's transform does not leak into later drawing.
            var transform = base.Graphics.Transform;
            if((shape).IsLocked)
            {
                this.ApplyTransformSteps((shape).Handles, transform);
            }
            foreach(var shapePath in (shape).Paths)
            {
                // figures holds finished paths to paint, figure is the path being built, and
                // current is the pen position that arcs start from.
                var figures = new List<IPath>();
                var figure = base.Graphics.CreatePath();
                var current = System.Drawing.PointF.Empty;
                var index = 0;
                foreach(var command in (shapePath).Commands)
                {
                    // Counting from 1 makes index equal Commands.Count on the last command, which
                    // the Close handling below relies on.
                    index += 1;
                    switch((command).Kind)
                    {
                    case PathCommand2.MoveTo:
                    var moveTo= (PathPointCommand)command;
                        current = new PointF((float)(FormulaUtil.EmuToPoints((long)(moveTo).X)), (float)(FormulaUtil.EmuToPoints((long)(moveTo).Y)));
                    // A MoveTo after a finished path starts a fresh path; one after an unfinished
                    // figure that already has segments ends that figure open, so a bare MoveTo
                    // followed by another MoveTo just restarts the figure.
                    if(figure.IsClosed)
                    {
                            figure = base.Graphics.CreatePath();
                        }
                    else if(figure.FigureStarted && figure.FigureHasSegments)
                    {
                            figure.EndFigure(FigureEnd.Open);
                    }
                        figure.BeginFigure(current);
                        continue;
                    case PathCommand2.ArcTo:
                    var arc= (PathArcCommand)command;
                    // Angles are stored in 60000ths of a degree, so a SwingAngle of 5400000
                    // becomes 90 degrees.
                    var startAngle = arc.StartAngle / 60000.0;
                    var swingAngle = arc.SwingAngle / 60000.0;
                    // A full turn is shortened to 359.9 degrees so the computed end point differs
                    // from the start; an end-point arc whose ends coincide would draw nothing.
                    if(swingAngle == 360)
                    {
                            swingAngle = 359.9;
                        }
                    if(swingAngle == -360)
                    {
                            swingAngle = -359.9;
                        }
                    var startRadians = (FormulaUtil.DegreesToRadians(startAngle));
                    var swingRadians = (FormulaUtil.DegreesToRadians(swingAngle));
                    var radiusX = (FormulaUtil.EmuToPoints((long)(arc).RadiusX));
                    var radiusY = (FormulaUtil.EmuToPoints((long)(arc).RadiusY));
                    // A zero radius gives no arc, so the command is skipped and current stays
                    // where it was.
                    if(radiusX == 0 || radiusY == 0){
                            continue;
                        }
                    var segment = new ArcSegment();
                    segment.RotationAngle=(float)arc.EndAngle;
                    // Positive swings run clockwise; ArcSize picks the large arc only past 180
                    // degrees, so a swing of 270 gives Large and one of 180 gives Small.
                    segment.SweepDirection=swingAngle >= 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                    segment.Size=new SizeF((float)(radiusX), (float)(radiusY));
                    segment.ArcSize=(Math.Abs(swingAngle) <= 180 ? ArcSize.Small : ArcSize.Large);
                    // The end point is derived from the current point, both radii, the rotation
                    // and the start and swing angles, and it becomes the next current point.
                    var arcEnd = ComputeArcPoint(current.X, current.Y, radiusX, radiusY, FormulaUtil.DegreesToRadians(segment.RotationAngle), startRadians, swingRadians);
                    segment.Point=arcEnd;
                    figure.AddArc(segment);
                    current = arcEnd;
                        continue;
                    case PathCommand2.LnTo:
                    var lineTo= (PathPointCommand)command;
                        current = new PointF((float)(FormulaUtil.EmuToPoints((long)(lineTo).X)), (float)(FormulaUtil.EmuToPoints((long)(lineTo).Y)));
                    figure.AddLine(current);
                        continue;
                    case PathCommand2.QuadBezTo:
                    var quad= (PathCurveCommand)command;
                        // Points[0] is the control point and Points[1] the end point, so the
                        // command needs at least two entries.
                        var controlTuple = quad.Points[0];
                        var controlPoint = new PointF((float)(FormulaUtil.EmuToPoints((long)(controlTuple).Item1)), (float)(FormulaUtil.EmuToPoints((long)(controlTuple).Item2)));
                        var quadEndTuple = quad.Points[1];
                        var quadEnd = new PointF((float)(FormulaUtil.EmuToPoints((long)(quadEndTuple).Item1)), (float)(FormulaUtil.EmuToPoints((long)(quadEndTuple).Item2)));
                        figure.AddQuadraticBezier(controlPoint, quadEnd);
                        current = (quadEnd);
                        continue;
                    case PathCommand2.CubicBezTo:
                    var cubic= (PathCurveCommand)command;
                        // Points[0] and Points[1] are the two control points and Points[2] the end
                        // point; three entries are needed.
                        var firstTuple = cubic.Points[0];
                        var firstPoint = new PointF((float)(FormulaUtil.EmuToPoints((long)(firstTuple).Item1)), (float)(FormulaUtil.EmuToPoints((long)(firstTuple).Item2)));
                        var secondTuple = cubic.Points[1];
                        var secondPoint = new PointF((float)(FormulaUtil.EmuToPoints((long)(secondTuple).Item1)), (float)(FormulaUtil.EmuToPoints((long)(secondTuple).Item2)));
                        var cubicEndTuple = cubic.Points[2];
                        var cubicEnd = new PointF((float)(FormulaUtil.EmuToPoints((long)(cubicEndTuple).Item1)), (float)(FormulaUtil.EmuToPoints((long)(cubicEndTuple).Item2)));
                        figure.AddBezier(firstPoint, secondPoint, cubicEnd);
                        current = cubicEnd;
                        continue;
                    case PathCommand2.Close:
                        // Only Close leaves the switch to reach the figure-ending code below;
                        // every other handled kind continues to the next command.
                        break;
                    default:
                        // Command kinds not listed here are ignored and do not move the current
                        // point.
                        continue;
                    }
                    // A Close on the last command finishes the path and queues it; a Close earlier
                    // only ends the figure closed and keeps the same path, so later figures are
                    // added to it.
                    if(index == shapePath.Commands.Count)
                    {
                            figure.EndFigure(FigureEnd.Closed);
                        figure.Close();
                        figures.Add(figure);
                        }
                    else
                    {
                            figure.EndFigure(FigureEnd.Closed);
                        }
                    }
                // Catches a path the commands left unfinished, such as one with no trailing Close;
                // a path already finished by a final Close is not added twice.
                if(!figure.IsClosed)
                {
                        figure.EndFigure(FigureEnd.Open);
                    figure.Close();
                    figures.Add(figure);
                        }
                foreach(var figurePath in figures)
                {
                    // Filling needs a non-zero fill mode, a closed path and a visible fill; an
                    // open path is only stroked.
                    if((shapePath.FillMode) != 0 && figurePath.IsClosed && shape.Fill != null && (shape.Fill).Visible)
                    {
                        // Picture and texture fills go through the image path only when EndHead is
                        // set; otherwise they fall through to the brush built from the host's
                        // width and height.
                        if(shape.EndHead != null && ((shape.Fill).Type == FillType.Textured || (shape.Fill).Type == FillType.Picture))
                        {
                            base.FillFreeformWithImage(shape, figurePath);
                        }
                        else
                        {
                            var brush = CreateFillBrush(shape.Fill, shapePath.FillMode, shape.Host.Width, shape.Host.Height, false);
                            // Radial gradient brushes get their stop list rebuilt before use; a
                            // null brush means nothing is filled.
                            if(brush != null && brush is RadialGradientBrush)
                            {
                                    this.CopyGradientStops(brush as RadialGradientBrush);
                            }
                            if(brush != null)
                            {
                                    base.Graphics.FillPath(figurePath, brush);
                            }
                        }
                    }
                    // CreateStrokePen may return null, in which case the path is filled but not
                    // outlined.
                    if((shapePath).IsStroked && (shape).Line.Visible)
                    {
                            var strokePen = CreateStrokePen(shape.Line, shape.Angle, shapePath.IsHidden);
                        if(strokePen != null)
                        {
                                base.Graphics.DrawPath(figurePath, strokePen);
                        }
                    }
                }
            }
            base.Graphics.Transform=(transform);
        }

        /// <summary>
        /// Replaces the brush's stops with new GradientStop objects holding the same colour and
        /// offset; a null or empty list is left untouched.
        /// </summary>
        private void CopyGradientStops(RadialGradientBrush brush)
        {
            if(brush.GradientStops == null || brush.GradientStops.Count == 0)
            {
                return;
            }
            var stops = new System.Collections.Generic.List<GradientStop>();
            foreach(var stop in brush.GradientStops)
            {
                stops.Add(new GradientStop((stop.Color), (stop.Offset)));
            }
            brush.GradientStops=(stops);
        }
    }

    /// <summary>
    /// Value key compared by both strings and both flags rather than by reference.
    /// </summary>
    class StyleKey
    {
        public string FirstValue;

        public string SecondValue;

        public bool FirstFlag;

        public bool SecondFlag;

        public StyleKey(string firstValue, string secondValue, bool firstFlag, bool secondFlag)
        {
            this.FirstValue = firstValue;
            this.SecondValue = secondValue;
            this.FirstFlag = firstFlag;
            this.SecondFlag = secondFlag;
        }

        /// <summary>
        /// Anything that is not a StyleKey, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as StyleKey;
            if(other == null)
            {
                return false;
            }
            return this.FirstValue == other.FirstValue && this.SecondValue == other.SecondValue && this.FirstFlag == other.FirstFlag && this.SecondFlag == other.SecondFlag;
        }

        public override int GetHashCode()
        {
            // XOR of the four hashes; both strings must be non-null here, since GetHashCode is
            // called on each.
            return this.FirstValue.GetHashCode() ^ this.SecondValue.GetHashCode() ^ this.FirstFlag.GetHashCode() ^ this.SecondFlag.GetHashCode();
        }
    }
}
