/*
 * Renders shapes for PDF output through GcGraphics: freeform paths, single lines and stroked
 * border rectangles. DrawFreeformPath converts each stored path command into figure segments while
 * tracking the current point, splits figures at MoveTo and Close commands, then fills closed
 * figures and strokes stroked paths. DrawLine and DrawBorderRectangle each build an opaque pen
 * from the shape's stroke colour and a width rounded to a whole number no smaller than 1. Each
 * then draws inside a clip or transform that is undone before returning, so no drawing state is
 * left behind for the next shape.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.PDF;
using GrapeCity.Documents.Excel.ViewModel;
using GrapeCity.Documents.Text;
using Microsoft.Extensions.Logging;
using System.Numerics;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Excel.PDF
{
    /// <summary>
    /// Overrides freeform, line and border-rectangle drawing; the constructor passes every argument
    /// straight to ViewModelRendererBase.
    /// </summary>
    class PdfShapeRenderer:ViewModelRendererBase
    {
        public PdfShapeRenderer(GcGraphics graphics, IFontCollection fontCollection, IShrinkToFitSettings shrinkToFitSettings = null, bool flag = false) : base(graphics, fontCollection, shrinkToFitSettings, flag)
        {
        }

        /// <summary>
        /// Each entry in shape.Paths gets its own figure list and current point, so nothing carries
        /// over from one shape path to the next.
        /// </summary>
        protected override void DrawFreeformPath(FreeformScaler shape)
        {
            // Saved before a locked shape's transform steps are applied and restored after all
            // paths are painted.
            var transform = base.Graphics.Transform;
            if((shape).IsLocked)
            {
                this.ApplyTransformSteps((shape).Handles, transform);
            }
            foreach(var shapePath in (shape).Paths)
            {
                // figures holds paths ready to paint, figure is the one being built, and current
                // is the pen position arcs start from.
                var figures = new System.Collections.Generic.List<IPath>();
                var figure = base.Graphics.CreatePath();
                var current = System.Drawing.PointF.Empty;
                var index = 0;
                foreach(var command in (shapePath).Commands)
                {
                    // Counting from 1 makes index equal Commands.Count on the last command, which
                    // the Close handling checks.
                    index += 1;
                    switch((command).Kind)
                    {
                    case PathCommand2.MoveTo:
                    var moveTo= (PathPointCommand)command;
                        current = new PointF((float)(FormulaUtil.EmuToPoints((long)(moveTo).X)), (float)(FormulaUtil.EmuToPoints((long)(moveTo).Y)));
                    // A MoveTo after a finished path starts a new one; after an unfinished figure
                    // with segments it ends that figure open in the same path before beginning the
                    // next.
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
                    // Stored angles are in 60000ths of a degree, so a SwingAngle of 10800000
                    // becomes 180 degrees.
                    var startAngle = arc.StartAngle / 60000.0;
                    var swingAngle = arc.SwingAngle / 60000.0;
                    // A full turn of plus or minus 360 degrees is cut to 359.9 so the arc's end
                    // point differs from its start and the arc still draws.
                    if(swingAngle == 360) {
                            swingAngle = 359.9;
                        }
                    if(swingAngle == -360) {
                            swingAngle = -359.9;
                        }
                    var startRadians = (FormulaUtil.DegreesToRadians(startAngle));
                    var swingRadians = (FormulaUtil.DegreesToRadians(swingAngle));
                    var radiusX = (FormulaUtil.EmuToPoints((long)(arc).RadiusX));
                    var radiusY = (FormulaUtil.EmuToPoints((long)(arc).RadiusY));
                    // Zero-radius arcs are skipped without moving the current point.
                    if(radiusX == 0 || radiusY == 0)
                    {
                            continue;
                        }
                    var segment = new ArcSegment();
                    segment.RotationAngle=(float)arc.EndAngle;
                    // The sign of the swing picks the direction; only swings past 180 degrees use
                    // the large arc, so -200 gives Counterclockwise and Large.
                    segment.SweepDirection=swingAngle >= 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                    segment.Size=new SizeF((float)(radiusX), (float)(radiusY));
                    segment.ArcSize=Math.Abs(swingAngle) <= 180 ? ArcSize.Small : ArcSize.Large;
                    // The computed end point closes the segment and becomes the next current
                    // point.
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
                        // Points[0] is the control point and Points[1] the end point.
                        var controlTuple = quad.Points[0];
                        var controlPoint = new PointF((float)(FormulaUtil.EmuToPoints((long)(controlTuple).Item1)), (float)(FormulaUtil.EmuToPoints((long)(controlTuple).Item2)));
                        var quadEndTuple = quad.Points[1];
                        var quadEnd = new PointF((float)(FormulaUtil.EmuToPoints((long)(quadEndTuple).Item1)), (float)(FormulaUtil.EmuToPoints((long)(quadEndTuple).Item2)));
                        figure.AddQuadraticBezier(controlPoint, quadEnd);
                        current = (quadEnd);
                        continue;
                    case PathCommand2.CubicBezTo:
                    var cubic= (PathCurveCommand)command;
                        // Points[0] and Points[1] are control points and Points[2] is the end
                        // point.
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
                        // Only Close reaches the figure-ending code after the switch; unknown
                        // kinds are skipped by the default branch.
                        break;
                    default:
                        continue;
                    }
                    // A final Close finishes and queues the path; an earlier Close only ends the
                    // figure closed, so following figures share the path.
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
                // A path the commands left unfinished is ended open and queued without calling
                // Close, so it is stroked but fails the IsClosed test for filling.
                if(!figure.IsClosed)
                {
                    figure.EndFigure(FigureEnd.Open);
                        figures.Add(figure);
                    }
                foreach(var figurePath in figures)
                {
                    // Fill needs a non-zero fill mode, a closed path and a visible fill.
                    if((shapePath.FillMode) != 0 && figurePath.IsClosed && shape.Fill != null && (shape.Fill).Visible)
                    {
                        // Picture or texture fills use the image routine only when EndHead is set;
                        // otherwise a brush sized to the host is used.
                        if(shape.EndHead != null && ((shape.Fill).Type == FillType.Textured || (shape.Fill).Type == FillType.Picture))
                        {
                            base.FillFreeformWithImage(shape, figurePath);
                        }
                        else
                        {
                            var brush = CreateFillBrush(shape.Fill, shapePath.FillMode, shape.Host.Width, shape.Host.Height, false);
                            // Radial gradient brushes get their stops rebuilt before filling; a
                            // null brush skips the fill.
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
                    // A null pen from CreateStrokePen leaves the path unstroked.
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
            base.Graphics.Transform=transform;
        }

        /// <summary>
        /// Rebuilds the stop list with new GradientStop objects of the same colour and offset; null
        /// or empty lists are left as they are.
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
                stops.Add(new GradientStop(((stop).Color), (stop).Offset));
            }
            brush.GradientStops=(stops);
        }

        /// <summary>
        /// Draws one straight segment, clipped to the anchor rectangle when one is present.
        /// </summary>
        protected override void DrawLine(LineShape line)
        {
            // Weights under 1 become 1; others are rounded with Math.Round's default to-even rule,
            // so 2.5 gives 2 and 3.5 gives 4.
            var width = line.Weight < 1 ? 1 : (int)Math.Round(line.Weight);
            // Alpha is fixed at 255, so only the stroke's red, green and blue reach the pen.
            var pen = new GrapeCity.Documents.Drawing.Pen(System.Drawing.Color.FromArgb(255, (int)(line).Stroke.R, (int)(line).Stroke.G, (int)(line).Stroke.B), (float)(width));
            // With a dash list the pen uses flat caps, takes its dash offset from Thickness and
            // copies each dash entry in order; with none it stays solid.
            if(line.Dash != null)
            {
                pen.DashOffset=(float)(line.Thickness);
                pen.LineCap=PenLineCap.Flat;
                pen.DashPattern=(new float[(line).Dash.Count]);
                for(var m = 0; m < line.Dash.Count; m++)
                {
                    pen.DashPattern[m] = (float)((line).Dash[m]);
                }
            }
            // The clip is pushed only around this draw and popped straight after, and the early
            // return keeps the line from being drawn a second time unclipped.
            if((line).Anchor != null)
            {
                var bounds = line.Anchor.Value;
                var clip = base.Graphics.CreateClipRegion(new System.Drawing.RectangleF((float)(bounds).X, (float)(bounds).Y, (float)(bounds).Width, (float)(bounds).Height));
                base.Graphics.PushClip(clip);
                // End points are truncated to whole units before drawing, so 3.7 becomes 3 and
                // -3.7 becomes -3.
                base.Graphics.DrawLine(new PointF((float)((int)(line).Start.X), (float)((int)(line).Start.Y)), new PointF((float)((int)(line).End.X), (float)((int)(line).End.Y)), pen);
                base.Graphics.PopClip(clip);
                return;
            }
            // Unanchored lines are drawn without any clip, using the same truncated end points.
            base.Graphics.DrawLine(new PointF((float)((int)(line).Start.X), (float)((int)(line).Start.Y)), new PointF((float)((int)(line).End.X), (float)((int)(line).End.Y)), pen);
        }

        /// <summary>
        /// Strokes the Geometry rectangle with a pen built from the shape's colour, dash, join and
        /// cap settings, under the transform set by the shape's Points.
        /// </summary>
        protected override void DrawBorderRectangle(StrokeShape shape)
        {
            var rectangle = new System.Drawing.RectangleF((float)(shape.Geometry.X), (float)(shape.Geometry.Y), (float)(shape.Geometry.Width), (float)(shape.Geometry.Height));
            // Same width rule as DrawLine: values under 1 give 1, others are rounded to a whole
            // number.
            var width = shape.Rotation < 1 ? 1 : (int)Math.Round(shape.Rotation);
            var pen = new GrapeCity.Documents.Drawing.Pen(System.Drawing.Color.FromArgb(255, (int)(shape).Stroke.R, (int)(shape).Stroke.G, (int)(shape).Stroke.B), (float)(width));
            // Several dash styles share one pen style, and a style not listed leaves the pen's
            // default dash style in place.
            switch(shape.DashStyle)
            {
            case LineDashStyle.Solid:
                pen.DashStyle=DashStyle.Solid;
                break;
            case LineDashStyle.SquareDot:
                pen.DashStyle=DashStyle.Dot;
                break;
            case LineDashStyle.RoundDot:
                pen.DashStyle=DashStyle.Dot;
                break;
            case LineDashStyle.Dash:
                pen.DashStyle=DashStyle.Dash;
                break;
            case LineDashStyle.DashDot:
                pen.DashStyle=DashStyle.DashDot;
                break;
            case LineDashStyle.DashDotDot:
                pen.DashStyle=DashStyle.DashDotDot;
                break;
            case LineDashStyle.LongDash:
                pen.DashStyle=DashStyle.Dash;
                break;
            case LineDashStyle.LongDashDot:
                pen.DashStyle=DashStyle.DashDot;
                break;
            case LineDashStyle.LongDashDotDot:
                pen.DashStyle=DashStyle.DashDotDot;
                break;
            case LineDashStyle.SysDash:
                pen.DashStyle=DashStyle.Dash;
                break;
            case LineDashStyle.SysDot:
                pen.DashStyle=DashStyle.Dot;
                break;
            case LineDashStyle.SysDashDot:
                pen.DashStyle=DashStyle.DashDot;
                break;
            }
            // A join style not listed leaves the pen's default join.
            switch(shape.JoinStyle)
            {
            case LineJoinStyle.Miter:
                pen.LineJoin=PenLineJoin.Miter;
                break;
            case LineJoinStyle.Round:
                pen.LineJoin=PenLineJoin.Round;
                break;
            case LineJoinStyle.Bevel:
                pen.LineJoin=PenLineJoin.Bevel;
                break;
            }
            // Both Flat and Square map to square caps; other values keep the pen's default cap.
            switch(shape.CapStyle)
            {
            case LineCapStyle.Flat:
                pen.LineCap=PenLineCap.Square;
                break;
            case LineCapStyle.Square:
                pen.LineCap=PenLineCap.Square;
                break;
            case LineCapStyle.Round:
                pen.LineCap=PenLineCap.Round;
                break;
            }
            // The current transform is saved, changed by the shape's transform steps for the
            // rectangle draw, then put back.
            var transform = base.Graphics.Transform;
            this.ApplyTransformSteps((shape).Points, transform);
            base.Graphics.DrawRectangle(rectangle, pen);
            base.Graphics.Transform=(transform);
        }


        /// <summary>
        /// Static logger shared by all instances of this renderer.
        /// </summary>
        private static readonly ILogger Logger = GrapeCity.Documents.Excel.LogHelper.GetLogger<PdfShapeRenderer>();
    }
}
