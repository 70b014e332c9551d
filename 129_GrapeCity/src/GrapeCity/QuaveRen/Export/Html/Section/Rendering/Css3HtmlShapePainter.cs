/*
 * Writes ellipses and rounded rectangles as CSS3 HTML. Each shape becomes an absolutely positioned
 * div sized to the item's Bounds, containing an empty span sized to OriginalBounds that carries
 * the border, corner radius and colors. Pen thickness is given in report units of 1/144 inch and
 * is written as an inch border width of at least MinBorderThickness. When the pen thickness is
 * positive, each drawing method shrinks the item's Bounds and OriginalBounds and stores them back
 * on the item, so an item must be drawn only once. When clipping is active, margins shift the span
 * inside the div, and the div hides overflow, so only the clipped part shows.
 */
using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Html.Section.Rendering
{
    internal class Css3HtmlShapePainter : IHtmlShapePainter
    {
        /// <summary>
        /// PenThickness 1 converts to 1/144 ≈ 0.00694in, which is raised to this value; any
        /// thickness below about 1.49 report units is raised the same way.
        /// </summary>
        private const float MinBorderThickness = 0.01032f;
        /// <summary>
        /// Converts a border thickness in the report unit to CSS inch 
        /// </summary>
        /// <param name="thickness">In report unit</param>
        /// <returns>CSS inch</returns>
        private float ConvertToInch(short thickness)
        {
            // 1 inch == 144 report unit
            return thickness / 144f;
        }

        /// <summary>
        /// Keeps a period as the decimal separator in CSS lengths regardless of the current
        /// culture.
        /// </summary>
        private static readonly NumberFormatInfo invariantNumberFormat =
                CultureInfo.InvariantCulture.NumberFormat;

        public void DrawEllipse(PageItemEllipse ellipse, HtmlTextWriter writer)
        {
            string strSize;

            // Padding of twice the raw thickness in pixels goes on the div. Both rectangles lose
            // twice the inch thickness in width and height, so that with content-box sizing the
            // content plus a border on each side adds back up to the original size. For example,
            // PenThickness 3 is about 0.020833in, so width and height each shrink by about
            // 0.041667in and the padding is 6px.
            if(ellipse.Style.PenThickness > 0)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingBottom,

                (ellipse.Style.PenThickness * 2).ToString(invariantNumberFormat) + "px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight,

                (ellipse.Style.PenThickness * 2).ToString(invariantNumberFormat) + "px");

                RectangleF bounds = ellipse.Bounds;
                RectangleF originalBounds = ellipse.OriginalBounds;

                // Convert to inch
                var widthThickness = ConvertToInch(ellipse.Style.PenThickness);
                var heightThickness = ConvertToInch(ellipse.Style.PenThickness);
                bounds.Width -= widthThickness * 2;
                bounds.Height -= heightThickness * 2;
                // Stored on the item, so calling this method again would shrink it a second time.
                ellipse.Bounds = bounds;

                originalBounds.Width -= widthThickness * 2;
                originalBounds.Height -= heightThickness * 2;
                ellipse.OriginalBounds = originalBounds;
            }

            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "hidden");
            strSize = ellipse.Bounds.Top.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Top, strSize + "in");
            strSize = ellipse.Bounds.Left.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Left, strSize + "in");
            strSize = ellipse.Bounds.Width.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, strSize + "in");
            strSize = ellipse.Bounds.Height.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, strSize + "in");

            writer.AddStyleAttribute(HtmlTextWriterStyle.BoxSizing, "content-box");
            // Styles added before this call go on the div; those added next go on the span.
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            if(ellipse.Style.IsClipActive)
            {
                // The margin is the Bounds height minus the OriginalBounds height. It is zero when
                // the two match and negative when OriginalBounds is taller, which shifts the span
                // up inside the div.
                if(ellipse.Style.ClipRect.Top > ellipse.OriginalBounds.Top)
                {
                    strSize = (ellipse.Bounds.Height - ellipse.OriginalBounds.Height)
                              .

                              ToString(invariantNumberFormat);
                    writer.AddStyleAttribute(HtmlTextWriterStyle.MarginTop,

                    strSize + "in");
                }

                if(ellipse.Style.ClipRect.Left > ellipse.OriginalBounds.Left)
                {
                    strSize = (ellipse.Bounds.Width - ellipse.OriginalBounds.Width)
                              .

                              ToString(invariantNumberFormat);
                    writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft,

                    strSize + "in");
                }
            }

            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "block");
            strSize = ellipse.OriginalBounds.Width.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, strSize + "in");
            strSize = ellipse.OriginalBounds.Height.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, strSize + "in");
            writer.AddStyleAttribute(HtmlTextWriterStyle.BorderRadius, "50%");
            writer.AddStyleAttribute(HtmlTextWriterStyle.BoxSizing, "content-box");

            // The background is omitted only when BackColor equals Color.Transparent;
            // BackStyleTransparent is not consulted here.
            if(ellipse.Style.BackColor != Color.Transparent)
            {
                ARGBColorTranslator.WriteColor(writer,
                    HtmlTextWriterStyle.BackgroundColor,
                    ellipse.Style.BackColor);
            }

            if(ellipse.Style.ForeColor != Color.Transparent)
            {
                ARGBColorTranslator.WriteColor(writer,
                    HtmlTextWriterStyle.BorderColor,
                    ellipse.Style.ForeColor);
            }

            if(ellipse.Style.PenThickness > 0)
            {
                //add a limit for the minimum border thickness
                //value of 0.01032in would equal to 1px of 96dpi
                writer.AddStyleAttribute(HtmlTextWriterStyle.BorderWidth,
                    Math.Max(ConvertToInch(ellipse.Style.PenThickness), MinBorderThickness).ToString(invariantNumberFormat) + "in");

                writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, FixLineStyle(ellipse.Style.PenStyle.ToString()));
            }

            // The empty span takes every style added since the div opened. Closing the span and
            // then the div returns the writer to the level where it started.
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.RenderEndTag();

            writer.RenderEndTag();
        }

        public void DrawRoundRectEx(PageItemRoundRectEx roundRect,
                    HtmlTextWriter writer)
        {
            string strSize;

            if(roundRect.Style.PenThickness > 0)
            {
                // Textboxes and checkboxes get inch padding of twice the thickness plus
                // MinBorderThickness, while other shapes get twice the raw thickness in pixels.
                // For example, PenThickness 3 gives 0.041667 + 0.01032 = 0.051987in, compared with
                // 6px.
                if(roundRect.Style.ControlType == ControlType.Textbox ||
                    roundRect.Style.ControlType ==

                    ControlType.Checkbox)
                {
                    //Fix Inconsistent border thickness when converting to html report.
                    //value of 0.01032in would equal to 1px of 96dpi
                    writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingBottom,
                        ((ConvertToInch(roundRect.Style.PenThickness) * 2f) + MinBorderThickness).ToString(invariantNumberFormat) + "in");

                    writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight,
                        ((ConvertToInch(roundRect.Style.PenThickness) * 2f) + MinBorderThickness).ToString(invariantNumberFormat) + "in");
                }
                else
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingBottom,
                    (roundRect.Style.PenThickness * 2).ToString(invariantNumberFormat) + "px");


                    writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight,

                    (roundRect.Style.PenThickness * 2).ToString(invariantNumberFormat) + "px");
                }

                RectangleF bounds = roundRect.Bounds;
                RectangleF originalBounds = roundRect.OriginalBounds;

                // Convert to inch
                var widthThickness = ConvertToInch(roundRect.Style.PenThickness);
                var heightThickness = ConvertToInch(roundRect.Style.PenThickness);

                // If any corner is rounded, both rectangles shrink by the full thickness on each
                // side, as ellipses do. If all corners are square, they move up and left by half
                // the thickness and shrink by one thickness, which centers the border on the
                // original edge. For example, PenThickness 4 (about 0.027778in) moves X and Y by
                // 0.013889in and shrinks width and height by 0.027778in.
                if(roundRect.RoundRectEx.BottomLeftCornerHeight > 0 ||
                    roundRect.RoundRectEx.BottomLeftCornerWidth > 0 ||
                    roundRect.RoundRectEx.BottomRightCornerHeight > 0 ||
                    roundRect.RoundRectEx.BottomRightCornerWidth > 0 ||
                    roundRect.RoundRectEx.TopLeftCornerHeight > 0 ||
                    roundRect.RoundRectEx.TopLeftCornerWidth > 0 ||
                    roundRect.RoundRectEx.TopRightCornerWidth > 0 ||
                    roundRect.RoundRectEx.TopRigthCornerHeight > 0)
                {
                    bounds.Width -= widthThickness * 2;
                    bounds.Height -= heightThickness * 2;

                    originalBounds.Width -= widthThickness * 2;
                    originalBounds.Height -= heightThickness * 2;
                }
                else
                {
                    bounds.X -= widthThickness / 2;
                    bounds.Y -= heightThickness / 2;
                    bounds.Width -= widthThickness;
                    bounds.Height -= heightThickness;

                    originalBounds.X -= widthThickness / 2;
                    originalBounds.Y -= heightThickness / 2;
                    originalBounds.Width -= widthThickness;
                    originalBounds.Height -= heightThickness;

                    if(roundRect.Style.ControlType == ControlType.Textbox ||
                       roundRect.Style.ControlType == ControlType.Checkbox)
                    {
                        writer.AddStyleAttribute(HtmlTextWriterStyle.PointerEvents, "none");

                        // These checks compare against roundRect.OriginalBounds, which still holds
                        // its value from before this call, because the local copies are stored
                        // back only later. Only the local bounds change here. The comparisons are
                        // strict, so a clip top equal to the item top leaves the height unchanged.
                        if(roundRect.Style.IsClipActive)
                        {
                            // If top edge is outside
                            if(roundRect.Style.ClipRect.Top < roundRect.OriginalBounds.Top)
                            {
                                // If bottom of control is exceeding clip region boundaries
                                if(roundRect.Style.ClipRect.Bottom < roundRect.OriginalBounds.Bottom)
                                {
                                    // Half-stroke width - pen thickness should be adjusted. Textbox or checkbox is in outside clip region
                                    bounds.Height -= (heightThickness / 2f);
                                }
                            }

                            // If top edge is inside
                            if(roundRect.Style.ClipRect.Top > roundRect.OriginalBounds.Top)
                            {
                                // If bottom of control is exceeding clip region boundaries
                                if(roundRect.Style.ClipRect.Bottom < roundRect.OriginalBounds.Bottom)
                                {
                                    // Full-stroke width - pen thickness is adjusted and move y location. Textbox or checkbox is in inside clip region
                                    bounds.Y += heightThickness / 2f;
                                    bounds.Height -= (heightThickness);
                                }
                            }

                            // If top edge is inside
                            if(roundRect.Style.ClipRect.Top > roundRect.OriginalBounds.Top)
                            {
                                // If bottom of control is within clip region boundaries
                                if(roundRect.Style.ClipRect.Bottom > roundRect.OriginalBounds.Bottom)
                                {
                                    // Half-stroke width - pen thickness and move y location. Textbox or checkbox is in inside clip region
                                    bounds.Y += heightThickness / 2f;
                                    bounds.Height -= (heightThickness / 2f);
                                }
                            }
                        }
                    }
                }
                // From here on, everything works from the shrunk values stored on the item.
                roundRect.Bounds = bounds;
                roundRect.OriginalBounds = originalBounds;
            }

            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");

            // Unlike the ellipse div, overflow is hidden only when clipping is active.
            if(roundRect.Style.IsClipActive)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "hidden");
            }

            var cssTop = roundRect.Bounds.Top.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Top, cssTop + "in");

            var cssLeft = roundRect.Bounds.Left.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Left, cssLeft + "in");

            var cssWidth = roundRect.Bounds.Width.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, cssWidth + "in");

            strSize = roundRect.Bounds.Height.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, strSize + "in");

            writer.AddStyleAttribute(HtmlTextWriterStyle.BoxSizing, "content-box");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);


            if(roundRect.Style.IsClipActive)
            {
                // If the clip is taller than the item, the top margin is Bounds height minus
                // OriginalBounds height. Otherwise it is OriginalBounds.Top minus ClipRect.Top,
                // which is negative in this branch. For example, an item top of 1.0 and a clip top
                // of 1.25 give a margin of -0.25in, pulling the span's first quarter inch above
                // the div, where it is hidden.
                if(roundRect.Style.ClipRect.Top > roundRect.OriginalBounds.Top)
                {
                    if(roundRect.Style.ClipRect.Height > roundRect.OriginalBounds.Height)
                    {
                        var marginTop = (roundRect.Bounds.Height - roundRect.OriginalBounds.Height)
                                  .ToString(invariantNumberFormat);

                        writer.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, marginTop + "in");
                    }
                    else
                    {
                        var marginTop = (roundRect.OriginalBounds.Top - roundRect.Style.ClipRect.Top)
                                  .ToString(invariantNumberFormat);

                        writer.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, marginTop + "in");
                    }
                }

                // Applies the same rule horizontally, using widths and left edges.
                if(roundRect.Style.ClipRect.Left > roundRect.OriginalBounds.Left)
                {
                    if(roundRect.Style.ClipRect.Width > roundRect.OriginalBounds.Width)
                    {
                        var marginLeft = (roundRect.Bounds.Width - roundRect.OriginalBounds.Width)
                              .ToString(invariantNumberFormat);

                        writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, marginLeft + "in");
                    }
                    else
                    {
                        var marginLeft = (roundRect.OriginalBounds.Left - roundRect.Style.ClipRect.Left)
                                  .ToString(invariantNumberFormat);

                        writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, marginLeft + "in");
                    }
                }
            }

            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "block");
            cssWidth = roundRect.OriginalBounds.Width.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, cssWidth + "in");

            strSize = roundRect.OriginalBounds.Height.ToString(invariantNumberFormat);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, strSize + "in");

            // corners
            var borderRadius = (roundRect.RoundRectEx.TopLeftCornerWidth / 2f).ToString(invariantNumberFormat) + "in "
                    + (roundRect.RoundRectEx.TopRightCornerWidth / 2f).ToString(invariantNumberFormat) + "in "
                    + (roundRect.RoundRectEx.BottomRightCornerWidth / 2f).ToString(invariantNumberFormat) + "in "
                    + (roundRect.RoundRectEx.BottomLeftCornerWidth / 2f).ToString(invariantNumberFormat) + "in";

            // Corners are listed in CSS order: top-left, top-right, bottom-right, bottom-left.
            // Each radius is half that corner's width, and corner heights are not used. For
            // example, widths 0.5, 0, 0, 0.5 give "0.25in 0in 0in 0.25in".
            writer.AddStyleAttribute(HtmlTextWriterStyle.BorderRadius, borderRadius);
            writer.AddStyleAttribute(HtmlTextWriterStyle.BoxSizing, "content-box");

            // The background is skipped when the color is Transparent or when BackStyleTransparent
            // is set.
            if(roundRect.Style.BackColor != Color.Transparent && !roundRect.Style.BackStyleTransparent)
            {
                ARGBColorTranslator.WriteColor(writer,
                    HtmlTextWriterStyle.BackgroundColor,
                    roundRect.Style.BackColor);
            }

            if(roundRect.Style.ForeColor != Color.Transparent)
            {
                ARGBColorTranslator.WriteColor(writer,
                    HtmlTextWriterStyle.BorderColor,
                    roundRect.Style.ForeColor);
            }

            if(roundRect.Style.PenThickness > 0)
            {
                //add a limit for the minimum border thickness
                //value of 0.01032in would equal to 1px of 96dpi
                var intPenThickessInch = Math.Max(ConvertToInch(roundRect.Style.PenThickness), MinBorderThickness);
                var inchBorder = intPenThickessInch.ToString(invariantNumberFormat) + "in";
                writer.AddStyleAttribute(HtmlTextWriterStyle.BorderWidth, inchBorder);

                writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, FixLineStyle(roundRect.Style.PenStyle.ToString()));
            }

            if(roundRect.Style.ControlType == ControlType.Textbox)
            {
                // For textboxes with a solid pen, a transparent border color and a solid border
                // style are added after the ones written above.
                if(roundRect.Style.PenStyle == PenStyles.Solid)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.BorderColor, "transparent");
                    writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "solid");
                }
            }

            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.RenderEndTag();

            writer.RenderEndTag();
        }

        /// <summary>
        /// Maps a PenStyles name to a CSS border-style keyword, ignoring case. Null or empty gives
        /// solid, Transparent gives none, Dash, DashDot and DashDotDot give dashed, and Dot gives
        /// dotted. Any other name is returned as it is, for example Solid, which CSS accepts
        /// because its keywords are case-insensitive.
        /// </summary>
        private static string FixLineStyle(string lineStyle)
        {
            if(string.IsNullOrEmpty(lineStyle))
            {
                return "solid";
            }

            if(string.Equals(lineStyle, "Transparent", StringComparison.InvariantCultureIgnoreCase))
            {
                return "none";
            }

            if(string.Equals(lineStyle, "Dash", StringComparison.InvariantCultureIgnoreCase) ||
               string.Equals(lineStyle, "DashDot", StringComparison.InvariantCultureIgnoreCase) ||
               string.Equals(lineStyle, "DashDotDot", StringComparison.InvariantCultureIgnoreCase))
            {
                return "dashed";
            }

            if(string.Equals(lineStyle, "Dot", StringComparison.InvariantCultureIgnoreCase))
            {
                return "dotted";
            }

            return lineStyle;
        }
    }
}
