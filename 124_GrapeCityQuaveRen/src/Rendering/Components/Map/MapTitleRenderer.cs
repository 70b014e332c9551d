/*
 * Sizes and draws a map title, the text block placed at one of the map's edge positions. Measure
 * returns the text size, or the bounding box of the rotated text when the angle is non-zero, and
 * stretches docked titles along their edge. Render paints the shadow, backdrop, text and border in
 * that order inside an interactive area. When the angle is NaN, both paths derive the same default
 * angle from the title's position. All state is read from the one IMapTitle held by the renderer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapTitleRenderer : IMapItemRenderer
    {
        /// <summary>
        /// Names are parsed case-insensitively from the style's TextAlign string. General and
        /// Justify exist so that parsing accepts them, and both fall through to centred alignment.
        /// </summary>
        private enum TextAlign
        {
            Left,
            Center,
            Right,
            General,
            Justify
        }

        /// <summary>
        /// Parsed from the style's VerticalAlign string. Middle maps to the centred line alignment.
        /// </summary>
        private enum LineAlign
        {
            Top,
            Middle,
            Bottom
        }

        /// <summary>
        /// Measured in degrees and shared by Measure and DrawText, so both take the same rotated or
        /// plain path.
        /// </summary>
        private const float DrawingTolerance = 0.1f;

        private readonly IMapTitle _title;

        public MapTitleRenderer(IMapTitle title)
        {
            if (title == null)
                throw new ArgumentNullException(nameof(title));

            _title = title;
        }

        #region Layout

        private IStyle Style => _title.Style;
        private string Text => _title.Text;

        /// <summary>
        /// True for the six left and right positions. Measure uses it to pick the axis that docks,
        /// and DrawText passes it on to the angled-text transform.
        /// </summary>
        private bool IsVertical
        {
            get
            {
                var position = _title.Position;
                return position == MapPosition.LeftBottom ||
                    position == MapPosition.LeftCenter ||
                    position == MapPosition.LeftTop ||
                    position == MapPosition.RightBottom ||
                    position == MapPosition.RightCenter ||
                    position == MapPosition.RightTop;
            }
        }

        /// <summary>
        /// Null or empty text measures as an empty size, so the title takes no space.
        /// </summary>
        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
        {
            if (string.IsNullOrEmpty(Text))
                return new SizeF();

            var size = Style.MeasureString(tm, Text);

            var width = size.Width;
            var height = size.Height;
            // The 0.1-degree tolerance treats tiny angles as unrotated, so layout and drawing take
            // the plain path together. A NaN angle is first resolved by EvaluateAngle.
            if (Math.Abs(EvaluateAngle(_title.Angle) - 0.0) > DrawingTolerance)
            {
                // The angle is negated here, as it is for GetTransformForAngledText, so the
                // measured box matches the drawn rotation.
                var rad = (-EvaluateAngle(_title.Angle) * Math.PI / 180);

                var rotatedX = width * Math.Sin(rad);
                var rotatedY = height * Math.Cos(rad);
                // Axis-aligned bounding box of the rotated rectangle. For example, 100×20 at 90
                // degrees gives newHeight = |100·sin|+|20·cos| = 100 and newWidth =
                // |100·cos|+|20·sin| = 20, so the sides swap.
                var newHeight = Math.Abs(rotatedX) + Math.Abs(rotatedY);

                rotatedX = width * Math.Cos(rad);
                rotatedY = height * Math.Sin(rad);
                var newWidth = Math.Abs(rotatedX) + Math.Abs(rotatedY);

                height = (float)newHeight;
                width = (float)newWidth;
            }

            // A docked title fills the whole constraint along its edge: the height for left and
            // right titles, the width for top and bottom ones.
            if (_title.IsDocked())
            {
                return IsVertical ? new SizeF(width, constraints.Height) : new SizeF(constraints.Width, height);
            }

            return new SizeF(width, height);
        }
        #endregion

        #region Rendering
        /// <summary>
        /// The backdrop is painted over the shadow and the border last, over the text. The second
        /// argument to TrackInteractiveArea says whether the title's resolved action is empty.
        /// </summary>
        public void Render(IMapRenderDevice device, RectangleF bounds)
        {
            var canvas = device.Canvas;
            using (device.TrackInteractiveArea(_title, Map.ResolveElementAction(_title).IsActionEmpty(), new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height)))
            {
                canvas.RenderShadow(Style, bounds, _title.ShadowIntensity);
                canvas.RenderBackdrop(Style, bounds);
                // Measurement is passed as a delegate so it runs only on the rotated path. A
                // missing metrics provider yields an empty size.
                DrawText(
                    canvas,
                    bounds,
                    () =>
                    {
                        var tm = device.TextMetricsProvider;
                        if (tm == null)
                            return SizeF.Empty;

                        return Style.MeasureString(tm, Text);
                    });
                canvas.RenderBorder(Style, bounds);
            }
        }
        #endregion


        private void DrawText(IDrawingCanvas canvas, RectangleF rect, Func<SizeF> measureText)
        {
            using (var backBrush = canvas.CreateSolidBrush(Style.Color.ToColor()))
            {
                var font = Style.CreateFontInfo();
                var stringFormat = new StringFormatEx
                {
                    Alignment = HorizontalAlignment(_title.Style.TextAlign),
                    LineAlignment = LineAlignment(_title.Style.VerticalAlign),
                    WrapMode = Style.WrapMode.WrapModeFromString()
                };

                if (Math.Abs(EvaluateAngle(_title.Angle) - 0.0) > DrawingTolerance)
                {
                    try
                    {
                        // PopState in the finally block restores the canvas state, including its
                        // transform, even if drawing throws.
                        canvas.PushState();

                        var textSize = measureText();
                        var transform = GraphicalUtils.GetTransformForAngledText(
                            (float)(-EvaluateAngle(_title.Angle)),
                            stringFormat.Alignment,
                            stringFormat.LineAlignment,
                            new RectangleF(rect.X, rect.Y, rect.Width, rect.Height),
                            textSize,
                            IsVertical);

                        // The rectangle shrinks to the measured text size because the transform
                        // already places the text within the original bounds. rect is a struct
                        // parameter, so the caller's bounds stay unchanged.
                        rect.Width = textSize.Width;
                        rect.Height = textSize.Height;
                        DrawTextShadow(
                            canvas,
                            font,
                            rect,
                            stringFormat);
                        // The angled-text transform is combined with the canvas's current
                        // transform rather than replacing it, so any outer transform still
                        // applies.
                        canvas.Transform = transform * canvas.Transform;
                        canvas.DrawString(Text, font, backBrush, rect, stringFormat);
                    }
                    finally
                    {
                        canvas.PopState();
                    }
                }
                else
                {
                    DrawTextShadow(
                            canvas,
                            font,
                            rect,
                            stringFormat);
                    canvas.DrawString(Text, font, backBrush, rect, stringFormat);
                }
            }
        }

        /// <summary>
        /// The shadow is a black copy of the text, drawn before the text itself so the text paints
        /// over it.
        /// </summary>
        private void DrawTextShadow(
            IDrawingCanvas canvas,
            FontInfo font,
            RectangleF rect,
            StringFormatEx stringFormat)
        {
            var textShadowOffset = _title.TextShadowOffset.ToTwips();
            // The offset in twips moves the copy equally on both axes. A zero or negative offset
            // draws no shadow.
            if (textShadowOffset <= 0)
                return;

            // ShadowIntensity is treated as a percentage for alpha. For example, 50 gives
            // 50·255/100 = 127.5, which the cast truncates to 127.
            var color = Color.FromArgb((byte)((_title.ShadowIntensity * 255d) / 100d), 0, 0, 0);
            using (var foreBrush = canvas.CreateSolidBrush(color))
            {
                rect.Offset(
                    textShadowOffset,
                    textShadowOffset);
                canvas.DrawString(Text, font, foreBrush, rect, stringFormat);
            }
        }

        /// <summary>
        /// NaN means no angle was set. Any other value, including one past 360, is used as given.
        /// </summary>
        private double EvaluateAngle(double angle)
        {
            if (double.IsNaN(angle))
                return ResolveDefaultAngle(_title.Position);

            return angle;
        }

        /// <summary>
        /// Left positions read upward at 270 degrees, right positions downward at 90, and top and
        /// bottom positions stay horizontal. A position outside these throws.
        /// </summary>
        private static double ResolveDefaultAngle(MapPosition position)
        {
            switch (position)
            {
                case MapPosition.TopCenter:
                case MapPosition.TopLeft:
                case MapPosition.TopRight:
                case MapPosition.BottomRight:
                case MapPosition.BottomCenter:
                case MapPosition.BottomLeft:
                    return 0;
                case MapPosition.LeftTop:
                case MapPosition.LeftCenter:
                case MapPosition.LeftBottom:
                    return 270;
                case MapPosition.RightTop:
                case MapPosition.RightCenter:
                case MapPosition.RightBottom:
                    return 90;
                default:
                    throw new ArgumentOutOfRangeException(nameof(position));
            }
        }

        /// <summary>
        /// Enum.Parse throws on a null string or an unrecognised name, so a bad style value fails
        /// the whole draw.
        /// </summary>
        private static StringAlignmentEx HorizontalAlignment(string textAlignment)
        {
            var alignment = (TextAlign)Enum.Parse(typeof(TextAlign), textAlignment, true);
            switch (alignment)
            {
                case TextAlign.Left:
                    return StringAlignmentEx.Near;
                case TextAlign.Right:
                    return StringAlignmentEx.Far;
                default:
                    return StringAlignmentEx.Center;
            }
        }

        private static StringLineAlignmentEx LineAlignment(string verticalAlign)
        {
            var alignment = (LineAlign)Enum.Parse(typeof(LineAlign), verticalAlign, true);
            switch (alignment)
            {
                case LineAlign.Top:
                    return StringLineAlignmentEx.Near;
                case LineAlign.Bottom:
                    return StringLineAlignmentEx.Far;
                default:
                    return StringLineAlignmentEx.Center;
            }
        }
    }
}
