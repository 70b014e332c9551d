using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.ViewModel;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using Font = GrapeCity.Documents.Text.Font;
using GroupShape = GrapeCity.Documents.Excel.ViewModel.GroupShape;
using ImageShape = GrapeCity.Documents.Excel.ViewModel.ImageShape;
using TextAlignment = GrapeCity.Documents.Text.TextAlignment;
using Brush = GrapeCity.Documents.Drawing.Brush;
using Pen = GrapeCity.Documents.Drawing.Pen;
using SolidBrush = GrapeCity.Documents.Drawing.SolidBrush;
using TextLine = GrapeCity.Documents.Excel.ViewModel.TextLine;
using DrawingContainer = GrapeCity.Documents.Excel.ViewModel.DrawingContainer;

namespace GrapeCity.Documents.Excel.PDF
{
    /// <summary>
    /// Draws the page view (the drawn elements of a rendered sheet page, a shape or a chart) onto
    /// a GcGraphics surface in points. The PDF writer, the SVG renderer and the bitmap renderer
    /// derive from it and replace the steps they draw otherwise. Written from its subclasses and
    /// from PdfExportHelper's calls.
    /// </summary>
    internal abstract class ViewModelRendererBase : IValueFactory
    {
        protected ViewModelRendererBase(GcGraphics graphics, IFontCollection fontCollection, IShrinkToFitSettings shrinkToFitSettings = null, bool supportComment = false)
        {
            Graphics = graphics;
            FontCollection = fontCollection;
            ShrinkToFitSettings = shrinkToFitSettings;
            SupportComment = supportComment;
        }

        public GcGraphics Graphics { get; }

        public IFontCollection FontCollection { get; }

        public IShrinkToFitSettings ShrinkToFitSettings { get; }

        /// <summary>Whether text shapes of comments are drawn as well (handed to DrawTextGroup).</summary>
        public bool SupportComment { get; }

        /// <summary>The font size of the last text drawn; the callers set -1 before each pass.</summary>
        public double LastFontSize { get; set; } = -1d;

        /// <summary>Clears the whole canvas (where its size is known) to the background colour.</summary>
        public void BeginRender(Color2 background)
        {
            RectangleF? bounds = CanvasBounds;
            if (bounds.HasValue && background.A != 0)
                Graphics.FillRectangle(bounds.Value, ToColor(background));
        }

        /// <summary>The drawing surface's bounds, when the renderer knows them.</summary>
        protected virtual RectangleF? CanvasBounds => null;

        /// <summary>Draws an element and, for a container, everything in it.</summary>
        public void DrawElement(DrawingElement element)
        {
            switch (element)
            {
                case null:
                    return;
                case DrawingContainer container:
                    DrawContainer(container);
                    return;
                case BackgroundFill fill:
                    DrawBackground(fill);
                    return;
                case GradientFillElement gradient:
                    DrawGradient(gradient);
                    return;
                case PatternShape pattern:
                    Graphics.FillRectangle(ToRectangleF(pattern.Bounds), new HatchBrush(ToHatchStyle(pattern.Pattern)) { ForeColor = ToColor(pattern.Foreground), BackColor = ToColor(pattern.Background) });
                    return;
                case TextElement text:
                    DrawTextElement(text);
                    return;
                case GroupShape group:
                    DrawTextGroup(group, SupportComment);
                    return;
                case StrokeShape stroke:
                    DrawBorderRectangle(stroke);
                    return;
                case LineShape line:
                    DrawLine(line);
                    return;
                case FreeformScaler freeform:
                    DrawPathElement(freeform);
                    return;
                case ImageShape image:
                    DrawImageElement(image);
                    return;
                case FormFieldModel field:
                    DrawShadowElement(field);
                    return;
                case ChartScaler chart:
                    DrawChart(chart);
                    return;
                case ShapeGroupScaler polygon:
                    Graphics.FillPolygon(ToPoints(polygon.Shapes), ToColor(polygon.Context));
                    return;
                case ShapeSetScaler outline:
                    Graphics.DrawPolygon(ToPoints(outline.Shapes), ToColor(outline.Context), 1f);
                    return;
                case ScaledShape circle:
                    if (circle.Filled)
                        Graphics.FillEllipse(ToRectangleF(circle.Host), ToColor(circle.Context));
                    else
                        Graphics.DrawEllipse(ToRectangleF(circle.Host), ToColor(circle.Context), (float)circle.LineWidth);
                    return;
            }
        }

        private void DrawContainer(DrawingContainer container)
        {
            IClipRegion clip = null;
            if (container.Clip.HasValue)
            {
                clip = Graphics.CreateClipRegion(ToRectangleF(container.Clip.Value));
                Graphics.PushClip(clip);
            }
            foreach (DrawingElement element in container.Elements)
                DrawElement(element);
            if (clip != null)
                Graphics.PopClip(clip);
        }

        private void DrawBackground(BackgroundFill fill)
        {
            Matrix3x2 transform = Graphics.Transform;
            ApplyTransformSteps(fill.Handles, transform);
            IClipRegion clip = null;
            if (fill.Clip.HasValue)
            {
                clip = Graphics.CreateClipRegion(ToRectangleF(fill.Clip.Value));
                Graphics.PushClip(clip);
            }
            Graphics.FillRectangle(ToRectangleF(fill.Bounds), ToColor(fill.Fill));
            if (clip != null)
                Graphics.PopClip(clip);
            Graphics.Transform = transform;
        }

        /// <summary>
        /// A cell's gradient: linear along its angle (degrees, clockwise) through the rectangle's
        /// centre, or a path gradient from the focus point (fractions of the rectangle) outwards.
        /// </summary>
        private void DrawGradient(GradientFillElement gradient)
        {
            if (gradient.Stops == null || gradient.Stops.Count == 0)
                return;
            var stops = new List<GradientStop>();
            foreach (LayoutOffset stop in gradient.Stops)
                stops.Add(new GradientStop(ToColor(stop.Context), (float)stop.Length));
            Brush brush;
            if (gradient.FillType == GradientFillType.Path)
            {
                brush = new RadialGradientBrush(stops[0].Color, stops[stops.Count - 1].Color)
                {
                    GradientStops = stops,
                    CenterOfStartCircle = new PointF((float)gradient.Focus.X, (float)gradient.Focus.Y),
                    CenterOfEndCircle = new PointF((float)gradient.Focus.X, (float)gradient.Focus.Y),
                    CoverRectangle = true,
                };
            }
            else
            {
                double radians = FormulaUtil.DegreesToRadians(gradient.Angle);
                float dx = (float)(Math.Cos(radians) / 2), dy = (float)(Math.Sin(radians) / 2);
                brush = new LinearGradientBrush(stops[0].Color, new PointF(0.5f - dx, 0.5f - dy), stops[stops.Count - 1].Color, new PointF(0.5f + dx, 0.5f + dy)) { GradientStops = stops };
            }
            Graphics.FillRectangle(ToRectangleF(gradient.Bounds), brush);
        }

        /// <summary>
        /// Cell text: laid out in its rectangle with the cell's font, alignment and wrapping,
        /// shrunk down to the shrink-to-fit minimum when asked, turned by its rotation (degrees,
        /// counter-clockwise; 255 = stacked letters) and clipped to its clip rectangle.
        /// </summary>
        protected virtual void DrawTextElement(TextElement cmd)
        {
            if (string.IsNullOrEmpty(cmd.Text) || cmd.TextBounds.Width <= 0 || cmd.TextBounds.Height <= 0)
                return;
            string text = cmd.Text;
            double rotation = cmd.Rotation;
            if (rotation == 255d || cmd.IsVertical)
            {
                text = string.Join("\n", text.ToCharArray());
                rotation = 0d;
            }
            DoubleRect bounds = cmd.TextBounds;
            var format = CreateTextFormat(cmd.Format, cmd.FontSize, ToColor(cmd.Foreground));
            TextLayout layout = CreateLayout(text, format, cmd, bounds, rotation);
            if (cmd.ShrinkToFit && (!cmd.IsWrapped || ShrinkToFitSettings == null || ShrinkToFitSettings.CanShrinkToFitWrappedText))
            {
                double minimum = ShrinkToFitSettings != null ? ShrinkToFitSettings.MinimumFont : 1d;
                float size = format.FontSize;
                while (size > minimum && (layout.ContentWidth > bounds.Width || layout.ContentHeight > bounds.Height))
                {
                    size = (float)Math.Max(minimum, size * bounds.Width / Math.Max(layout.ContentWidth, 1f) - 0.25);
                    format.FontSize = size;
                    layout = CreateLayout(text, format, cmd, bounds, rotation);
                }
            }
            LastFontSize = format.FontSize;

            Matrix3x2 transform = Graphics.Transform;
            IClipRegion clip = null;
            if (cmd.ClipBounds.HasValue)
            {
                clip = Graphics.CreateClipRegion(ToRectangleF(cmd.ClipBounds.Value));
                Graphics.PushClip(clip);
            }
            PointF origin = new PointF((float)bounds.X, (float)bounds.Y);
            if (rotation != 0d)
            {
                var center = new Vector2((float)(bounds.X + bounds.Width / 2), (float)(bounds.Y + bounds.Height / 2));
                Graphics.Transform = Matrix3x2.CreateRotation((float)FormulaUtil.DegreesToRadians(-rotation), center) * transform;
                // The layout box of turned text is the rectangle turned a quarter the other way.
                if (Math.Abs(rotation) == 90d)
                    origin = new PointF(center.X - (float)bounds.Height / 2, center.Y - (float)bounds.Width / 2);
            }
            Graphics.DrawTextLayout(layout, origin);
            Graphics.Transform = transform;
            if (clip != null)
                Graphics.PopClip(clip);
        }

        private TextLayout CreateLayout(string text, TextFormat format, TextElement cmd, DoubleRect bounds, double rotation)
        {
            TextLayout layout = Graphics.CreateTextLayout();
            if (FontCollection is FontCollection fonts)
                layout.FontCollection = fonts;
            bool quarterTurn = Math.Abs(rotation) == 90d;
            float width = (float)(quarterTurn ? bounds.Height : bounds.Width);
            float height = (float)(quarterTurn ? bounds.Width : bounds.Height);
            layout.MaxWidth = width;
            layout.MaxHeight = height;
            layout.WrapMode = cmd.IsWrapped ? WrapMode.WordWrap : WrapMode.NoWrap;
            layout.TrimmingGranularity = cmd.Trimming;
            layout.TextAlignment = ToTextAlignment(cmd.HorizontalAlign, cmd.JustifyLastLine);
            layout.ParagraphAlignment = ToParagraphAlignment(cmd.VerticalAlign);
            if (cmd.Indent > 0)
            {
                // An indent level is three character widths of the cell's font.
                float indent = (float)(cmd.Indent * 3 * cmd.FontSize * 0.5);
                if (cmd.HorizontalAlign == HorizontalAlignment.Right)
                    layout.MarginRight = indent;
                else
                    layout.MarginLeft = indent;
            }
            layout.Append(text, format);
            layout.PerformLayout(true);
            return layout;
        }

        /// <summary>
        /// The text of a shape (or comment): one paragraph a line, runs in their own fonts,
        /// aligned as each paragraph's first run says, in the shape's text rectangle and turned
        /// with the shape.
        /// </summary>
        protected virtual void DrawTextGroup(GroupShape cmd, bool supportComment)
        {
            if (cmd == null || cmd.Figures.Count == 0)
                return;
            Matrix3x2 transform = Graphics.Transform;
            ApplyTransformSteps(cmd.Points, transform);
            IClipRegion clip = null;
            if (cmd.Anchor.HasValue)
            {
                clip = Graphics.CreateClipRegion(ToRectangleF(cmd.Anchor.Value));
                Graphics.PushClip(clip);
            }
            TextLayout layout = Graphics.CreateTextLayout();
            if (FontCollection is FontCollection fonts)
                layout.FontCollection = fonts;
            layout.MaxWidth = (float)cmd.Transform.Width;
            layout.MaxHeight = (float)cmd.Transform.Height;
            layout.WrapMode = WrapMode.WordWrap;
            CellAlignment2 first = cmd.Figures[0].Start?.Paint;
            if (first != null)
            {
                layout.TextAlignment = ToTextAlignment(first.HorizontalAlign, first.JustifyLastLine);
                layout.ParagraphAlignment = ToParagraphAlignment(first.VerticalAlign);
            }
            for (int index = 0; index < cmd.Figures.Count; index++)
            {
                TextLine line = cmd.Figures[index];
                foreach (GrapeCity.Documents.Excel.ViewModel.TextSpan span in line.Runs)
                {
                    FontStyle2 style = span.Format?.CharFormat ?? line.Start?.Font;
                    layout.Append(span.Text, CreateTextFormat(style, cmd.ScaleY));
                }
                if (index < cmd.Figures.Count - 1)
                    layout.Append("\n", CreateTextFormat(line.Start?.Font, cmd.ScaleY));
            }
            layout.PerformLayout(true);
            Graphics.DrawTextLayout(layout, new PointF((float)cmd.Transform.X, (float)cmd.Transform.Y));
            if (clip != null)
                Graphics.PopClip(clip);
            Graphics.Transform = transform;
        }

        /// <summary>
        /// A form control as drawn on the page (outside a PDF form): its background and border.
        /// The PDF writer makes AcroForm fields instead.
        /// </summary>
        protected virtual void DrawShadowElement(FormFieldModel cmd)
        {
            if (!cmd.Visible)
                return;
            RectangleF bounds = ToRectangleF(cmd.PaintingBounds);
            if (cmd.BackColor.A != 0)
                Graphics.FillRectangle(bounds, cmd.BackColor);
            if (cmd.BorderWidth > 0 && cmd.BorderColor.A != 0)
                Graphics.DrawRectangle(bounds, cmd.BorderColor, (float)cmd.BorderWidth);
        }

        /// <summary>The renderer measures text as the PDF output lays it out.</summary>
        public ExportFormat Metrics => ExportFormat.Pdf;

        /// <summary>
        /// The measure of a font's widest digit (the spreadsheet's column width unit) and of its
        /// line height, in points.
        /// </summary>
        public DoubleSize CreateNumberValue(string fontName, double fontSize, bool bold, bool italic)
        {
            var style = new FontStyle2 { Name = fontName, Bold = bold, Italic = italic };
            TextFormat format = CreateTextFormat(style, 1d);
            format.FontSize = (float)fontSize;
            double width = 0d, height = 0d;
            for (char digit = '0'; digit <= '9'; digit++)
            {
                TextLayout layout = Graphics.CreateTextLayout();
                if (FontCollection is FontCollection fonts)
                    layout.FontCollection = fonts;
                layout.Append(digit.ToString(), format);
                layout.PerformLayout(true);
                width = Math.Max(width, layout.ContentWidth);
                height = Math.Max(height, layout.ContentHeight);
            }
            return new DoubleSize(width, height);
        }

        /// <summary>
        /// The size of a text in a cell font, wrapped at the width when one is given (0: one
        /// line per paragraph). Rich text runs are measured in the cell font.
        /// </summary>
        public DoubleSize CreateTypedValue(string text, FontStyle2 font, object runs = null, bool wrap = false, double width = 0d)
        {
            if (string.IsNullOrEmpty(text))
                return new DoubleSize(0d, 0d);
            TextLayout layout = Graphics.CreateTextLayout();
            if (FontCollection is FontCollection fonts)
                layout.FontCollection = fonts;
            if (width > 0d)
            {
                layout.MaxWidth = (float)width;
                layout.WrapMode = WrapMode.WordWrap;
            }
            else
            {
                layout.WrapMode = WrapMode.NoWrap;
            }
            layout.Append(text, CreateTextFormat(font, 1d));
            layout.PerformLayout(true);
            return new DoubleSize(layout.ContentWidth, layout.ContentHeight);
        }

        /// <summary>A shape's outline paths, then the text it holds.</summary>
        protected virtual void DrawPathElement(FreeformScaler lcmd)
        {
            DrawFreeformPath(lcmd);
            if (lcmd.StartHead != null)
                DrawTextGroup(lcmd.StartHead, SupportComment);
        }

        /// <summary>
        /// Fills each closed figure of each path and strokes the stroked ones; a trailing open
        /// figure is stroked only.
        /// </summary>
        protected virtual void DrawFreeformPath(FreeformScaler shape)
        {
            Matrix3x2 transform = Graphics.Transform;
            if (shape.IsLocked)
                ApplyTransformSteps(shape.Handles, transform);
            foreach (ShapePath shapePath in shape.Paths)
            {
                IPath figure = BuildFigurePath(shapePath);
                if (shapePath.FillMode != ColorModification.none && figure.IsClosed && shape.Fill != null && shape.Fill.Visible)
                {
                    if (shape.EndHead != null && (shape.Fill.Type == FillType.Textured || shape.Fill.Type == FillType.Picture))
                    {
                        FillFreeformWithImage(shape, figure);
                    }
                    else
                    {
                        Brush brush = CreateFillBrush(shape.Fill, shapePath.FillMode, shape.Host.Width, shape.Host.Height, false);
                        if (brush != null)
                            Graphics.FillPath(figure, brush);
                    }
                }
                if (shapePath.IsStroked && shape.Line != null && shape.Line.Visible)
                {
                    Pen pen = CreateStrokePen(shape.Line, shape.Angle, shapePath.IsHidden);
                    if (pen != null)
                        Graphics.DrawPath(figure, pen);
                }
            }
            Graphics.Transform = transform;
        }

        /// <summary>Fills a figure with the shape's picture (its EndHead), clipped to the figure.</summary>
        protected void FillFreeformWithImage(FreeformScaler shape, IPath figure)
        {
            IClipRegion clip = Graphics.CreateClipRegion(figure);
            Graphics.PushClip(clip);
            DrawImageElement(shape.EndHead);
            Graphics.PopClip(clip);
        }

        /// <summary>A picture stretched over its rectangle, clipped to its outline path.</summary>
        protected virtual void DrawImageElement(ImageShape cmd)
        {
            if (cmd.Geometry.Width <= 0 || cmd.Geometry.Height <= 0 || (cmd.ImageData == null && cmd.ImageStream == null))
                return;
            IImage image = cmd.ImageStream != null ? (IImage)GrapeCity.Documents.Drawing.Image.FromStream(cmd.ImageStream, false) : GrapeCity.Documents.Drawing.Image.FromBytes(cmd.ImageData);
            Matrix3x2 transform = Graphics.Transform;
            ApplyTransformSteps(cmd.Points, transform);
            IClipRegion clip = null;
            if (cmd.Paths.Count > 0)
            {
                clip = Graphics.CreateClipRegion(BuildFigurePath(cmd.Paths[0]));
                Graphics.PushClip(clip);
            }
            RectangleF? source = cmd.Anchor.HasValue ? ToRectangleF(cmd.Anchor.Value) : (RectangleF?)null;
            var align = cmd.IsTiled
                ? new ImageAlign(ImageAlignHorz.Left, ImageAlignVert.Top, false, false, true, true, true)
                : ImageAlign.StretchImage;
            Graphics.DrawImage(image, ToRectangleF(cmd.Geometry), source, align, 1f - (float)cmd.Opacity);
            if (clip != null)
                Graphics.PopClip(clip);
            Graphics.Transform = transform;
        }

        /// <summary>The largest frame of an icon picture as a bitmap (null when it holds none).</summary>
        protected GrapeCity.Documents.Imaging.GcBitmap LoadIconBitmap(ImageShape cmd)
        {
            using (var icon = new GrapeCity.Documents.Imaging.GcIco(cmd.ImageData))
            {
                GrapeCity.Documents.Imaging.IcoFrame largest = null;
                foreach (GrapeCity.Documents.Imaging.IcoFrame frame in icon.Frames)
                {
                    if (largest == null || frame.Width * frame.Height > largest.Width * largest.Height)
                        largest = frame;
                }
                return largest?.ToGcBitmap(true);
            }
        }

        /// <summary>An SVG picture drawn into a bitmap of the picture's size (whole pixels, at least 1).</summary>
        protected GrapeCity.Documents.Imaging.GcBitmap RenderSvgBitmap(ImageShape cmd)
        {
            int width = Math.Max(1, (int)Math.Ceiling(cmd.Geometry.Width));
            int height = Math.Max(1, (int)Math.Ceiling(cmd.Geometry.Height));
            var bitmap = new GrapeCity.Documents.Imaging.GcBitmap(width, height, false, 96f, 96f, false);
            using (var svg = GrapeCity.Documents.Svg.GcSvgDocument.FromStream(new System.IO.MemoryStream(cmd.ImageData)))
            using (var graphics = bitmap.CreateGraphics(Color.Transparent))
            {
                graphics.DrawSvg(svg, new RectangleF(0, 0, width, height));
            }
            return bitmap;
        }

        protected virtual void DrawLine(LineShape line)
        {
            var pen = new Pen(ToColor(line.Stroke), (float)Math.Max(line.Weight, 1d));
            if (line.Dash != null && line.Dash.Count > 0)
            {
                pen.DashPattern = new float[line.Dash.Count];
                for (int index = 0; index < line.Dash.Count; index++)
                    pen.DashPattern[index] = (float)line.Dash[index];
                pen.DashOffset = (float)line.Thickness;
            }
            IClipRegion clip = null;
            if (line.Anchor.HasValue)
            {
                clip = Graphics.CreateClipRegion(ToRectangleF(line.Anchor.Value));
                Graphics.PushClip(clip);
            }
            Graphics.DrawLine(new PointF((float)line.Start.X, (float)line.Start.Y), new PointF((float)line.End.X, (float)line.End.Y), pen);
            if (clip != null)
                Graphics.PopClip(clip);
        }

        /// <summary>A rectangle outline; its Rotation holds the line weight.</summary>
        protected virtual void DrawBorderRectangle(StrokeShape shape)
        {
            Matrix3x2 transform = Graphics.Transform;
            ApplyTransformSteps(shape.Points, transform);
            var pen = new Pen(ToColor(shape.Stroke), (float)Math.Max(shape.Rotation, 0.5d));
            pen.DashStyle = ToDashStyle(shape.DashStyle);
            Graphics.DrawRectangle(ToRectangleF(shape.Geometry), pen);
            Graphics.Transform = transform;
        }

        /// <summary>A chart: the chart engine lays out and renders its options into the box.</summary>
        protected virtual void DrawChart(ChartScaler chart)
        {
            if (chart.Options == null || chart.Host.Width <= 0 || chart.Host.Height <= 0)
                return;
            var plugins = new GrapeCity.DataVisualization.Chart.PluginCollection();
            plugins.register(chart.Filters);
            plugins.register(chart.StringFormatting);
            plugins.register(chart.DateParsing);
            plugins.register(chart.CalculationEngine);
            var engine = new PdfRenderEngine(Graphics, FontCollection, chart.Host);
            Matrix3x2 transform = Graphics.Transform;
            Graphics.Transform = Matrix3x2.CreateTranslation((float)chart.Host.X, (float)chart.Host.Y) * transform;
            var view = new GrapeCity.DataVisualization.Chart.FlexDV(chart.Options, new GrapeCity.DataVisualization.Chart._Size(chart.Host.Width, chart.Host.Height), engine, plugins);
            view.Paint();
            Graphics.Transform = transform;
        }

        /// <summary>
        /// Applies the flips and turns of a shape and its groups (angle in degrees, flip bits 1
        /// vertical and 2 horizontal, centre in points), innermost first, on top of the given
        /// transform.
        /// </summary>
        protected void ApplyTransformSteps(List<Tuple<double, int, Vector2>> steps, Matrix3x2 transform)
        {
            Matrix3x2 result = Matrix3x2.Identity;
            if (steps != null)
            {
                foreach (Tuple<double, int, Vector2> step in steps)
                {
                    Vector2 center = step.Item3;
                    if (step.Item2 != 0)
                    {
                        float sx = (step.Item2 & 2) != 0 ? -1f : 1f;
                        float sy = (step.Item2 & 1) != 0 ? -1f : 1f;
                        result *= Matrix3x2.CreateScale(sx, sy, center);
                    }
                    if (step.Item1 != 0d)
                        result *= Matrix3x2.CreateRotation((float)FormulaUtil.DegreesToRadians(step.Item1), center);
                }
            }
            Graphics.Transform = result * transform;
        }

        /// <summary>
        /// The end of an elliptic arc (radii rx/ry, turned by rotation) that starts at (x, y) at
        /// the start angle and sweeps by swing (radians).
        /// </summary>
        protected static PointF ComputeArcPoint(double x, double y, double radiusX, double radiusY, double rotation, double startAngle, double swingAngle)
        {
            double cos = Math.Cos(rotation), sin = Math.Sin(rotation);
            // The centre lies back from the start point along the start angle.
            double ux = radiusX * Math.Cos(startAngle), uy = radiusY * Math.Sin(startAngle);
            double cx = x - (ux * cos - uy * sin);
            double cy = y - (ux * sin + uy * cos);
            double end = startAngle + swingAngle;
            double vx = radiusX * Math.Cos(end), vy = radiusY * Math.Sin(end);
            return new PointF((float)(cx + vx * cos - vy * sin), (float)(cy + vx * sin + vy * cos));
        }

        /// <summary>A path's commands (EMU) as one figure path in points.</summary>
        protected IPath BuildFigurePath(ShapePath shapePath)
        {
            IPath figure = Graphics.CreatePath();
            PointF current = PointF.Empty;
            foreach (PathCommand command in shapePath.Commands)
            {
                switch (command.Kind)
                {
                    case PathCommand2.MoveTo:
                        var move = (PathPointCommand)command;
                        if (figure.FigureStarted)
                            figure.EndFigure(FigureEnd.Open);
                        current = new PointF((float)FormulaUtil.EmuToPoints((long)move.X), (float)FormulaUtil.EmuToPoints((long)move.Y));
                        figure.BeginFigure(current);
                        break;
                    case PathCommand2.LnTo:
                        var lineTo = (PathPointCommand)command;
                        current = new PointF((float)FormulaUtil.EmuToPoints((long)lineTo.X), (float)FormulaUtil.EmuToPoints((long)lineTo.Y));
                        figure.AddLine(current);
                        break;
                    case PathCommand2.ArcTo:
                        var arc = (PathArcCommand)command;
                        double radiusX = FormulaUtil.EmuToPoints((long)arc.RadiusX), radiusY = FormulaUtil.EmuToPoints((long)arc.RadiusY);
                        if (radiusX == 0 || radiusY == 0)
                            break;
                        double swing = arc.SwingAngle / 60000.0;
                        var segment = new ArcSegment
                        {
                            RotationAngle = (float)arc.EndAngle,
                            SweepDirection = swing >= 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise,
                            Size = new SizeF((float)radiusX, (float)radiusY),
                            ArcSize = Math.Abs(swing) <= 180 ? ArcSize.Small : ArcSize.Large,
                        };
                        current = ComputeArcPoint(current.X, current.Y, radiusX, radiusY, FormulaUtil.DegreesToRadians(segment.RotationAngle), FormulaUtil.DegreesToRadians(arc.StartAngle / 60000.0), FormulaUtil.DegreesToRadians(Math.Max(-359.9, Math.Min(359.9, swing))));
                        segment.Point = current;
                        figure.AddArc(segment);
                        break;
                    case PathCommand2.QuadBezTo:
                        var quad = (PathCurveCommand)command;
                        current = ToPoint(quad.Points[1]);
                        figure.AddQuadraticBezier(ToPoint(quad.Points[0]), current);
                        break;
                    case PathCommand2.CubicBezTo:
                        var cubic = (PathCurveCommand)command;
                        current = ToPoint(cubic.Points[2]);
                        figure.AddBezier(ToPoint(cubic.Points[0]), ToPoint(cubic.Points[1]), current);
                        break;
                    case PathCommand2.Close:
                        figure.EndFigure(FigureEnd.Closed);
                        break;
                }
            }
            if (figure.FigureStarted)
                figure.EndFigure(FigureEnd.Open);
            figure.Close();
            return figure;
        }

        /// <summary>
        /// The brush of a shape fill: solid (with transparency), gradient (linear along the
        /// gradient angle, or radial for path gradients) or pattern; lightened or darkened as the
        /// path's fill mode asks. Null when the fill draws nothing.
        /// </summary>
        protected Brush CreateFillBrush(IFillFormat fill, ColorModification fillMode, double width, double height, bool grayscale)
        {
            if (fill == null || !fill.Visible || fillMode == ColorModification.none)
                return null;
            switch (fill.Type)
            {
                case FillType.Solid:
                    return new SolidBrush(Modify(ToColor(fill.Color, fill.Transparency), fillMode, grayscale));
                case FillType.Gradient:
                    var stops = new List<GradientStop>();
                    IGradientStops source = fill.GradientStops;
                    for (int index = 0; source != null && index < source.Count; index++)
                        stops.Add(new GradientStop(Modify(ToColor(source[index].Color, source[index].Transparency), fillMode, grayscale), (float)source[index].Position));
                    if (stops.Count == 0)
                        return null;
                    if (fill.GradientPathType != PathShapeType.Linear)
                    {
                        return new RadialGradientBrush(stops[0].Color, stops[stops.Count - 1].Color) { GradientStops = stops };
                    }
                    double radians = FormulaUtil.DegreesToRadians(fill.GradientAngle);
                    float dx = (float)(Math.Cos(radians) / 2), dy = (float)(Math.Sin(radians) / 2);
                    return new LinearGradientBrush(stops[0].Color, new PointF(0.5f - dx, 0.5f - dy), stops[stops.Count - 1].Color, new PointF(0.5f + dx, 0.5f + dy)) { GradientStops = stops };
                case FillType.Patterned:
                    return new HatchBrush(ToHatchStyle((GrapeCity.Documents.Excel.PatternType)(int)fill.Pattern))
                    {
                        ForeColor = Modify(ToColor(fill.Color, fill.Transparency), fillMode, grayscale),
                        BackColor = Modify(ToColor(fill.PatternColor, fill.Transparency), fillMode, grayscale),
                    };
                default:
                    return null;
            }
        }

        /// <summary>
        /// The pen of a shape line; weight is the outline weight the view builder passed (-1:
        /// the line's own). Open arrow heads (hidden paths) are always drawn solid.
        /// </summary>
        protected Pen CreateStrokePen(ILineFormat line, double weight, bool arrowHead)
        {
            if (line == null || !line.Visible)
                return null;
            Color color;
            if (line.Type == FillType.Gradient && line.GradientStops != null && line.GradientStops.Count > 0)
                color = ToColor(line.GradientStops[0].Color, line.GradientStops[0].Transparency);
            else
                color = ToColor(line.Color, line.Transparency);
            var pen = new Pen(color, (float)(weight >= 0 ? weight : line.Weight));
            pen.DashStyle = arrowHead ? DashStyle.Solid : ToDashStyle(line.DashStyle);
            switch (line.JoinStyle)
            {
                case LineJoinStyle.Round: pen.LineJoin = PenLineJoin.Round; break;
                case LineJoinStyle.Bevel: pen.LineJoin = PenLineJoin.Bevel; break;
                default: pen.LineJoin = PenLineJoin.Miter; break;
            }
            switch (line.CapStyle)
            {
                case LineCapStyle.Round: pen.LineCap = PenLineCap.Round; break;
                case LineCapStyle.Square: pen.LineCap = PenLineCap.Square; break;
                default: pen.LineCap = PenLineCap.Flat; break;
            }
            return pen;
        }

        /// <summary>
        /// The font of the given name, bold and italic from the collection (else the installed
        /// fonts); the same family in another style, and Helvetica when the family is missing.
        /// </summary>
        public static Font FindFontOrFallback(IFontCollection fonts, string name, bool bold, bool italic)
        {
            Font sameFamily = null;
            if (fonts != null && !string.IsNullOrEmpty(name))
            {
                foreach (Font font in fonts)
                {
                    if (!string.Equals(font.FontFamilyName, name, StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (font.FontBold == bold && font.FontItalic == italic)
                        return font;
                    sameFamily = sameFamily ?? font;
                }
            }
            if (sameFamily != null)
                return sameFamily;
            Font installed = string.IsNullOrEmpty(name) ? null : GrapeCity.Documents.Text.FontCollection.SystemFonts.FindFamilyName(name, bold, italic);
            if (installed != null)
                return installed;
            if (bold && italic)
                return GrapeCity.Documents.Pdf.StandardFonts.HelveticaBoldItalic;
            if (bold)
                return GrapeCity.Documents.Pdf.StandardFonts.HelveticaBold;
            return italic ? GrapeCity.Documents.Pdf.StandardFonts.HelveticaItalic : GrapeCity.Documents.Pdf.StandardFonts.Helvetica;
        }

        /// <summary>The hatch of a cell fill pattern (the gray shares are the nearest percent hatches).</summary>
        public static HatchStyle ToHatchStyle(FillPattern pattern)
        {
            switch (pattern)
            {
                case FillPattern.DarkGray: return HatchStyle.Percent75;
                case FillPattern.MediumGray: return HatchStyle.Percent50;
                case FillPattern.LightGray: return HatchStyle.Percent25;
                case FillPattern.Gray125: return HatchStyle.Percent12;
                case FillPattern.Gray0625: return HatchStyle.Percent6;
                case FillPattern.DarkHorizontal: return HatchStyle.DarkHorizontalStripes;
                case FillPattern.DarkVertical: return HatchStyle.DarkVerticalStripes;
                case FillPattern.DarkDown: return HatchStyle.DarkDownwardDiagonalStripes;
                case FillPattern.DarkUp: return HatchStyle.DarkUpwardDiagonalStripes;
                case FillPattern.DarkGrid: return HatchStyle.SmallCheckerBoard;
                case FillPattern.DarkTrellis: return HatchStyle.Trellis;
                case FillPattern.LightHorizontal: return HatchStyle.LightHorizontal;
                case FillPattern.LightVertical: return HatchStyle.LightVertical;
                case FillPattern.LightDown: return HatchStyle.LightDownwardDiagonalStripes;
                case FillPattern.LightUp: return HatchStyle.LightUpwardDiagonalStripes;
                case FillPattern.LightGrid: return HatchStyle.SmallGrid;
                case FillPattern.LightTrellis:
                default: return HatchStyle.Diagonal;
            }
        }

        /// <summary>The hatch of a spreadsheet fill pattern (Solid and None have none: Horizontal).</summary>
        public static HatchStyle ToHatchStyle(GrapeCity.Documents.Excel.PatternType pattern)
        {
            switch (pattern)
            {
                case GrapeCity.Documents.Excel.PatternType.Percent5: return HatchStyle.Percent6;
                case GrapeCity.Documents.Excel.PatternType.Percent10: return HatchStyle.Dotted10;
                case GrapeCity.Documents.Excel.PatternType.Percent20: return HatchStyle.Dotted20;
                case GrapeCity.Documents.Excel.PatternType.Percent25: return HatchStyle.Percent25;
                case GrapeCity.Documents.Excel.PatternType.Percent30: return HatchStyle.Dotted30;
                case GrapeCity.Documents.Excel.PatternType.Percent40: return HatchStyle.Dotted40;
                case GrapeCity.Documents.Excel.PatternType.Percent50: return HatchStyle.Percent50;
                case GrapeCity.Documents.Excel.PatternType.Percent60: return HatchStyle.Dotted60;
                case GrapeCity.Documents.Excel.PatternType.Percent70: return HatchStyle.Dotted70;
                case GrapeCity.Documents.Excel.PatternType.Percent75: return HatchStyle.Percent75;
                case GrapeCity.Documents.Excel.PatternType.Percent80: return HatchStyle.Dotted80;
                case GrapeCity.Documents.Excel.PatternType.Percent90: return HatchStyle.Dotted90;
                case GrapeCity.Documents.Excel.PatternType.Vertical: return HatchStyle.Vertical;
                case GrapeCity.Documents.Excel.PatternType.LightHorizontal: return HatchStyle.LightHorizontal;
                case GrapeCity.Documents.Excel.PatternType.LightVertical: return HatchStyle.LightVertical;
                case GrapeCity.Documents.Excel.PatternType.DarkHorizontal: return HatchStyle.DarkHorizontalStripes;
                case GrapeCity.Documents.Excel.PatternType.DarkVertical: return HatchStyle.DarkVerticalStripes;
                case GrapeCity.Documents.Excel.PatternType.NarrowHorizontal: return HatchStyle.NarrowHorizontalStripes;
                case GrapeCity.Documents.Excel.PatternType.NarrowVertical: return HatchStyle.NarrowVerticalStripes;
                case GrapeCity.Documents.Excel.PatternType.DashedHorizontal: return HatchStyle.AlternatingHorizontalLines;
                case GrapeCity.Documents.Excel.PatternType.DashedVertical: return HatchStyle.AlternatingVerticalLines;
                case GrapeCity.Documents.Excel.PatternType.DownwardDiagonal: return HatchStyle.ForwardDiagonal;
                case GrapeCity.Documents.Excel.PatternType.UpwardDiagonal: return HatchStyle.BackwardDiagonal;
                case GrapeCity.Documents.Excel.PatternType.LightDownwardDiagonal: return HatchStyle.LightDownwardDiagonalStripes;
                case GrapeCity.Documents.Excel.PatternType.LightUpwardDiagonal: return HatchStyle.LightUpwardDiagonalStripes;
                case GrapeCity.Documents.Excel.PatternType.DarkDownwardDiagonal: return HatchStyle.DarkDownwardDiagonalStripes;
                case GrapeCity.Documents.Excel.PatternType.DarkUpwardDiagonal: return HatchStyle.DarkUpwardDiagonalStripes;
                case GrapeCity.Documents.Excel.PatternType.WideDownwardDiagonal: return HatchStyle.WideDownwardDiagonalStripes;
                case GrapeCity.Documents.Excel.PatternType.WideUpwardDiagonal: return HatchStyle.WideUpwardDiagonalStripes;
                case GrapeCity.Documents.Excel.PatternType.DashedDownwardDiagonal: return HatchStyle.Slashes;
                case GrapeCity.Documents.Excel.PatternType.DashedUpwardDiagonal: return HatchStyle.Backslashes;
                case GrapeCity.Documents.Excel.PatternType.Cross: return HatchStyle.LargeGrid;
                case GrapeCity.Documents.Excel.PatternType.DiagonalCross: return HatchStyle.Diagonal;
                case GrapeCity.Documents.Excel.PatternType.SmallCheckerBoard: return HatchStyle.SmallCheckerBoard;
                case GrapeCity.Documents.Excel.PatternType.LargeCheckerBoard: return HatchStyle.LargeCheckerBoard;
                case GrapeCity.Documents.Excel.PatternType.SmallGrid: return HatchStyle.SmallGrid;
                case GrapeCity.Documents.Excel.PatternType.LargeGrid: return HatchStyle.LargeGrid;
                case GrapeCity.Documents.Excel.PatternType.DottedGrid: return HatchStyle.DottedGrid;
                case GrapeCity.Documents.Excel.PatternType.SmallConfetti: return HatchStyle.SmallConfetti;
                case GrapeCity.Documents.Excel.PatternType.LargeConfetti: return HatchStyle.LargeConfetti;
                case GrapeCity.Documents.Excel.PatternType.HorizontalBrick: return HatchStyle.HorizontalBrick;
                case GrapeCity.Documents.Excel.PatternType.DiagonalBrick: return HatchStyle.DiagonalBrick;
                case GrapeCity.Documents.Excel.PatternType.SolidDiamond: return HatchStyle.SolidDiamondGrid;
                case GrapeCity.Documents.Excel.PatternType.OutlinedDiamond: return HatchStyle.OutlinedDiamondGrid;
                case GrapeCity.Documents.Excel.PatternType.DottedDiamond: return HatchStyle.DottedDiamondGrid;
                case GrapeCity.Documents.Excel.PatternType.Plaid: return HatchStyle.Plaid;
                case GrapeCity.Documents.Excel.PatternType.Sphere: return HatchStyle.Sphere;
                case GrapeCity.Documents.Excel.PatternType.Weave: return HatchStyle.Weave;
                case GrapeCity.Documents.Excel.PatternType.Divot: return HatchStyle.Divot;
                case GrapeCity.Documents.Excel.PatternType.Shingle: return HatchStyle.Shingle;
                case GrapeCity.Documents.Excel.PatternType.Wave: return HatchStyle.Wave;
                case GrapeCity.Documents.Excel.PatternType.Trellis: return HatchStyle.Trellis;
                case GrapeCity.Documents.Excel.PatternType.ZigZag: return HatchStyle.ZigZag;
                default: return HatchStyle.Horizontal;
            }
        }

        protected RectangleF ToRectangleF(DoubleRect rect)
        {
            return new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }

        private static PointF ToPoint(Tuple<double, double> emu)
        {
            return new PointF((float)FormulaUtil.EmuToPoints((long)emu.Item1), (float)FormulaUtil.EmuToPoints((long)emu.Item2));
        }

        private static PointF[] ToPoints(DoublePoint[] points)
        {
            var result = new PointF[points.Length];
            for (int index = 0; index < points.Length; index++)
                result[index] = new PointF((float)points[index].X, (float)points[index].Y);
            return result;
        }

        private static Color ToColor(Color2 color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        private static Color ToColor(IColorFormat color, double transparency)
        {
            Color rgb = color != null ? color.RGB : Color.Black;
            return Color.FromArgb((int)Math.Round(255 * (1 - Math.Max(0d, Math.Min(1d, transparency)))), rgb.R, rgb.G, rgb.B);
        }

        /// <summary>The lighten/darken fill modes of a path (DrawingML's fill attribute), then grey.</summary>
        private static Color Modify(Color color, ColorModification mode, bool grayscale)
        {
            double factor = 1d;
            switch (mode)
            {
                case ColorModification.lighten: factor = 1.4; break;
                case ColorModification.lightenLess: factor = 1.2; break;
                case ColorModification.darken: factor = 0.6; break;
                case ColorModification.darkenLess: factor = 0.8; break;
            }
            int r = color.R, g = color.G, b = color.B;
            if (factor > 1d)
            {
                r = (int)(r + (255 - r) * (factor - 1d)); g = (int)(g + (255 - g) * (factor - 1d)); b = (int)(b + (255 - b) * (factor - 1d));
            }
            else if (factor < 1d)
            {
                r = (int)(r * factor); g = (int)(g * factor); b = (int)(b * factor);
            }
            if (grayscale)
            {
                int gray = (int)Math.Round(0.299 * r + 0.587 * g + 0.114 * b);
                r = g = b = gray;
            }
            return Color.FromArgb(color.A, r, g, b);
        }

        private static DashStyle ToDashStyle(LineDashStyle style)
        {
            switch (style)
            {
                case LineDashStyle.SquareDot:
                case LineDashStyle.RoundDot:
                case LineDashStyle.SysDot:
                    return DashStyle.Dot;
                case LineDashStyle.Dash:
                case LineDashStyle.LongDash:
                case LineDashStyle.SysDash:
                    return DashStyle.Dash;
                case LineDashStyle.DashDot:
                case LineDashStyle.LongDashDot:
                case LineDashStyle.SysDashDot:
                    return DashStyle.DashDot;
                case LineDashStyle.DashDotDot:
                case LineDashStyle.LongDashDotDot:
                    return DashStyle.DashDotDot;
                default:
                    return DashStyle.Solid;
            }
        }

        private static TextAlignment ToTextAlignment(HorizontalAlignment alignment, bool justifyLastLine)
        {
            switch (alignment)
            {
                case HorizontalAlignment.Right: return TextAlignment.Trailing;
                case HorizontalAlignment.Center:
                case HorizontalAlignment.CenterContinuous: return TextAlignment.Center;
                case HorizontalAlignment.Justify: return TextAlignment.Justified;
                case HorizontalAlignment.Distributed: return justifyLastLine ? TextAlignment.Distributed : TextAlignment.Justified;
                default: return TextAlignment.Leading;
            }
        }

        private static ParagraphAlignment ToParagraphAlignment(VerticalAlignment alignment)
        {
            switch (alignment)
            {
                case VerticalAlignment.Top: return ParagraphAlignment.Near;
                case VerticalAlignment.Center: return ParagraphAlignment.Center;
                case VerticalAlignment.Justify: return ParagraphAlignment.Justified;
                case VerticalAlignment.Distributed: return ParagraphAlignment.Distributed;
                default: return ParagraphAlignment.Far;
            }
        }

        private TextFormat CreateTextFormat(FontStyleKey key, double fontSize, Color color)
        {
            string name = key?.FontName ?? "Calibri";
            bool bold = key != null && key.Bold, italic = key != null && key.Italic;
            return new TextFormat
            {
                Font = FindFontOrFallback(FontCollection, name, bold, italic),
                FontBold = bold,
                FontItalic = italic,
                FontSize = (float)fontSize,
                ForeColor = color,
                Underline = key != null && key.Underline != UnderlineType.None,
                Strikethrough = key != null && key.Strikethrough,
            };
        }

        private TextFormat CreateTextFormat(FontStyle2 style, double scale)
        {
            string name = style?.Name ?? "Calibri";
            bool bold = style != null && style.Bold, italic = style != null && style.Italic;
            Color color = style != null && style.Color.Kind == ColorKind.RGB ? Color.FromArgb(style.Color.Value) : Color.Black;
            return new TextFormat
            {
                Font = FindFontOrFallback(FontCollection, name, bold, italic),
                FontBold = bold,
                FontItalic = italic,
                FontSize = (float)((style != null && style.Size > 0 ? style.Size : 11d) * (scale > 0 ? scale : 1d)),
                ForeColor = color,
                Underline = style != null && style.Underline != UnderlineType.None,
                Strikethrough = style != null && style.Strike,
            };
        }
    }
}
