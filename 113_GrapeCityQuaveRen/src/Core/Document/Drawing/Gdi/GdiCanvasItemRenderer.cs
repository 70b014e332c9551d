/*
 * Draws a stream of canvas items onto a System.Drawing Graphics, converting inch-based positions
 * into device pixels. Render first hands each item to the base class and then switches on its
 * type. Pen, color and width items only mark the cached Pen or Brush dirty, so the next shape
 * rebuilds them from State. Shapes fill with Brush and stroke with Pen, while text items build an
 * RText from State and draw through a GraphicsCache. Origin is added to item positions before
 * conversion, and a table moves Origin to its own location and calls Render again for each cell
 * page's items. The Graphics setter must run before any rendering, because it creates the cache
 * and DeviceInfo that every conversion uses.
 */
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
    using GrapeCity.Documents.Imaging;
    using GrapeCity.Documents.Svg;
    using SD = System.Drawing;
    using GDI = System.Drawing.Text;
    using System.Drawing.Drawing2D;
    using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
    using GrapeCity.QuaveRen.Document.Drawing.Text;
    using GrapeCity.QuaveRen.Document.Section;
    using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;
    using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters;
    using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Document;
    using GrapeCity.QuaveRen.Core.Document.Utility;
    using System.Drawing;
    using Drawing = GrapeCity.QuaveRen.Document.Drawing;
    using TabStop = GrapeCity.QuaveRen.Document.Section.TabStopsItem.TabStop;
    using TextAlignment = GrapeCity.QuaveRen.Document.Section.TextAlignment;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Exactly one of the two dictionaries is non-null, because each constructor sets one and
    /// throws on null. The image branch in Render checks both and works with either.
    /// </summary>
    public sealed class GdiCanvasItemRenderer : CanvasItemRenderer
    {
        /// <summary>
        /// Used in place of the Graphics DPI whenever Printing is true: in DeviceInfo, in
        /// ToDeviceThickness and in the table border math.
        /// </summary>
        private const float printingDeviceXAndY = 100; // for printing we take a fixed resolution
        /// <summary>
        /// Cached drawing objects, rebuilt lazily from State by the Pen and Brush properties
        /// whenever their dirty flag is set.
        /// </summary>
        private System.Drawing.Brush brush;
        private System.Drawing.Pen pen;
        /// <summary>
        /// Null until the Graphics setter runs, so the Graphics getter returns null before then.
        /// </summary>
        private Text.GraphicsCache graphicsCache;
        /// <summary>
        /// Corner sizes in RoundRectEx must exceed this many device units on both axes to get an
        /// arc; smaller corners are drawn square.
        /// </summary>
        private const float Precision = .01f;
        /// <summary>
        /// Filled lazily with loaded images keyed by the item's InnerKey. A null result from
        /// loading is stored too, so that key is not loaded again.
        /// </summary>
        private readonly IDictionary<int, System.Drawing.Image> _images = null;
        private readonly IDictionary<int, IDisposable> _resources = null;
        private bool _printing;
        /// <summary>
        /// Both flags start true so the first read of Pen or Brush builds the object from the
        /// current State.
        /// </summary>
        private bool brushDirty = true;
        private bool penDirty = true;
        /// <summary>
        /// Holds the clip regions saved by BeginClipRect items, restored last-in first-out by the
        /// matching end items. It is non-generic, so popped values are cast back to Region.
        /// </summary>
        private readonly Stack stkClipRegions = new Stack();
        /// <summary>
        /// The caller owns the dictionary. Images added here stay in it for later renders and are
        /// not disposed by this class.
        /// </summary>
        [Obsolete]
        public GdiCanvasItemRenderer( Dictionary<int, System.Drawing.Image> images)
        {
            _images = images ?? throw new ArgumentNullException(nameof(images));
        }
        /// <summary>
        /// Images loaded on a cache miss are stored in the caller's dictionary under InnerKey. An
        /// existing entry is cast back to Image when used.
        /// </summary>
        public GdiCanvasItemRenderer(Dictionary<int, IDisposable> resources)
        {
            _resources = resources ?? throw new ArgumentNullException(nameof(resources));
        }

        /// <summary>
        /// Negates State.TextAngle after dividing it by 10, so a State angle of 900 gives -90 for
        /// RText.
        /// </summary>
        private int TextAngle
        {
            get
            {
                return -(this.State.TextAngle / 10);
            }
        }

        /// <summary>
        /// Setting Printing after Graphics rebuilds DeviceInfo, switching conversions between the
        /// fixed 100 dpi and the Graphics DPI. If Graphics is not set yet, its setter picks the
        /// flag up later.
        /// </summary>
        public bool Printing
        {
            get { return _printing; }
            set
            {
                _printing = value;
                if (Graphics != null)
                {
                    DeviceInfo = new DeviceInfo(
                        Printing ? printingDeviceXAndY : Graphics.DpiX,
                        Printing ? printingDeviceXAndY : Graphics.DpiY,
                        Graphics.PageScale);
                }
            }
        }

        /// <summary>
        /// Each assignment creates a fresh GraphicsCache and recomputes DeviceInfo from the new
        /// Graphics DPI and PageScale, unless Printing forces 100 on both axes.
        /// </summary>
        public System.Drawing.Graphics Graphics
        {
            get => graphicsCache?.Graphics; 
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                graphicsCache = new Text.GraphicsCache(value);
                DeviceInfo = new DeviceInfo(
                   Printing ? printingDeviceXAndY: value.DpiX,
                   Printing ? printingDeviceXAndY :value.DpiY, value.PageScale);
            }
        }

        /// <summary>
        /// Built from ForeColor, with PenThickness converted by ToDeviceThickness and the dash
        /// pattern taken from PenStyle. Callers that change Alignment put it back to Center
        /// afterwards, because this one object is shared by every shape until the next rebuild.
        /// </summary>
        private System.Drawing.Pen Pen
        {
            get
            {
                if (penDirty)
                {
                    pen = new System.Drawing.Pen(this.State.ForeColor, ToDeviceThickness(this.State.PenThickness));
                    if (pen != null)
                    {
                        pen.DashStyle = this.State.PenStyle.ToPenDashStyle();
                    }
                    penDirty = false;
                }
                return pen;
            }
        }

        /// <summary>
        /// Solid brush in State.BackColor, shared by all fills until a BackColor item marks it
        /// dirty.
        /// </summary>
        private System.Drawing.Brush Brush
        {
            get
            {
                if (brushDirty)
                {
                    brush = new System.Drawing.SolidBrush(this.State.BackColor);
                    brushDirty = false;
                }
                return brush;
            }
        }

        /// <summary>
        /// Multiplies by the resolution and divides by 144. For example, a thickness of 3 gives 2
        /// pixels at 96 dpi and about 2.08 when printing at 100. It reads graphicsCache, so
        /// Graphics must already be set.
        /// </summary>
        private float ToDeviceThickness(float thickness)
        {
            return thickness * (Printing ? printingDeviceXAndY : graphicsCache.DpiY) / 144;
        }

        /// <summary>
        /// Offset in the same units as item bounds, added before every inch-to-device conversion.
        /// Table rendering replaces it temporarily with the table's location.
        /// </summary>
        public System.Drawing.PointF Origin = System.Drawing.PointF.Empty;

        /// <summary>
        /// Reassigning Printing to itself rebuilds DeviceInfo from the current Graphics after
        /// base.Reset. A null region clears the clip, and an ArgumentException from applying the
        /// clip is ignored so Reset still completes.
        /// </summary>
        public void Reset(System.Drawing.Region clipRegion)
        {
            base.Reset();
            this.Printing = this.Printing; //update DeviceInfo, dirty but saves code lines

            if (graphicsCache != null && graphicsCache.Graphics != null)
            {
                try
                {
                    if (clipRegion != null)
                    {
                        graphicsCache.Graphics.Clip = clipRegion;
                    }
                    else
                    {
                        graphicsCache.Graphics.ResetClip();
                    }
                }
                catch (ArgumentException) { }
            }
        }

        /// <summary>
        /// For a horizontal scale, X, Width and the left and right padding are divided by ScaleX
        /// before the transform stretches them back. With ScaleX 2, a box at X 1 and width 3
        /// becomes 0.5 and 1.5, which the transform draws at 1 and 3. Padding is truncated to whole
        /// numbers. A ScaleX of zero, below zero or exactly 1 renders unscaled.
        /// </summary>
        private void RenderWithScale(RectangleF rect, RText rText)
        {
            if (this.State.ScaleX > 0 && this.State.ScaleX != 1)
            {
                // The transform is cloned first so the ScaleTransform below can be undone exactly
                // after rendering.
                var matrix = Graphics.Transform.Clone();
                rect.X = rect.X / this.State.ScaleX;
                rect.Width /= this.State.ScaleX;
                this.Graphics.ScaleTransform(this.State.ScaleX, 1);
                rText.Padding =
                    new GrapeCity.QuaveRen.PaddingEx((int)(rText.Padding.Left / this.State.ScaleX),
                        rText.Padding.Top,
                        (int)(rText.Padding.Right / this.State.ScaleX),
                        rText.Padding.Bottom).ToGdiPadding();
                rText.Render(this.graphicsCache, rect);
                Graphics.Transform = matrix;
            }
            else
            {
                rText.Render(this.graphicsCache, rect);
            }
        }

        /// <summary>
        /// Same layout as other text, except that page hyperlink preferences can replace the fore
        /// and back colors. When the underline preference differs from the current font, a new font
        /// is built with Underline added to its style.
        /// </summary>
        private void RenderDrawTextLink(DrawTextLink canvasItem)
        {
            if (string.IsNullOrEmpty(canvasItem.Text))
                return;

            var textColor = this.State.ForeColor;
            var backColor = this.State.BackColor;
            var font = this.State.Font;

            var pref = canvasItem.Page.UserPreferences;
            if (pref != null && pref.UseHyperLinkSettings)
            {
                textColor = pref.HyperLinkForeColor;
                backColor = pref.HyperLinkBackColor;
                if (pref.HyperLinkUnderline != this.State.Font.Underline)
                {
                    var style = Drawing.FontStyle.Underline | this.State.Font.Style;
                    font = new Drawing.Font(this.State.Font, style);
                }
            }
            var renderer = new RText(canvasItem.Text, font.ToGdi(), textColor)
            {
                BackColor = backColor,
                Printing = this.Printing,
                TextAngle = this.TextAngle,
                VerticalText = this.State.VerticalText,
                WrapMode = this.State.WrapMode,
                Kinsoku = this.State.EnableKinsoku,
                Alignment = this.State.TextAlignment,
                TextJustify = this.State.TextJustify,
                VertAlignment = this.State.VerticalTextAlignment,
                RightToLeft = this.State.RightToLeft,
                CharacterSpacing = this.State.CharacterSpacing,
                LineSpacing = State.LineSpacing,
                Padding = this.State.Padding.ToGdiPadding()
            };

            // An offset of -1 means no selection. Any other value gives the renderer a selection
            // range and the search highlight colors.
            if (-1 != canvasItem.SelectionOffset)
            { 
                renderer.Selection = new RText.SelectionRange(canvasItem.SelectionOffset, canvasItem.SelectionLength);
                this.State.ApplySearchHighlightColors(canvasItem, renderer);
            }

            // RectangleF is a struct, so offsetting this copy leaves the item's own Bounds
            // unchanged.
            var rect = canvasItem.Bounds;
            rect.Offset(this.Origin);
            RenderWithScale(rect, renderer);
        }

        /// <summary>
        /// Grows the box so it is at least as large as the measured string, converted by DPI. A
        /// measured width of 192 at DpiX 96 gives a minimum width of 2. This path applies no
        /// padding and no horizontal scale.
        /// </summary>
        private void RenderDrawText(DrawText canvasItem)
        {
            if (string.IsNullOrEmpty(canvasItem.Text))
                return;

            var rect = canvasItem.Bounds;
            rect.Offset(this.Origin);

            var measuredSize = Graphics.MeasureString(canvasItem.Text, this.State.Font.ToGdi());
            rect.Width = Math.Max(rect.Width, measuredSize.Width / Graphics.DpiX);
            rect.Height = Math.Max(rect.Height, measuredSize.Height / Graphics.DpiY);

            // in case of alignment set to right need to correct rect coordinates
            if (this.State.TextAlignment == TextAlignment.Right)
            {
                rect.X = rect.Right - rect.Width;
            }
            var renderer = new RText(canvasItem.Text, this.State.Font.ToGdi(), this.State.ForeColor)
            {
                Printing = this.Printing,
                TextAngle = this.TextAngle,
                WrapMode = this.State.WrapMode,
                Kinsoku = this.State.EnableKinsoku,
                Alignment = this.State.TextAlignment,
                TextJustify = this.State.TextJustify,
                VertAlignment = this.State.VerticalTextAlignment,
                RightToLeft = this.State.RightToLeft,
                CharacterSpacing = this.State.CharacterSpacing,
                LineSpacing = State.LineSpacing
            };

            if (-1 != canvasItem.SelectionOffset)
            {
                renderer.Selection = new RText.SelectionRange(canvasItem.SelectionOffset, canvasItem.SelectionLength);
                this.State.ApplySearchHighlightColors(canvasItem, renderer);
            }

            renderer.Render(this.graphicsCache, rect);
        }

        /// <summary>
        /// The background, check mark and border use device bounds. Text gets the inch bounds that
        /// RText.Render takes. Bounds are already offset, so the base conversion is used here,
        /// because the private overload would add Origin a second time. The border is drawn last so
        /// it sits on top of the content.
        /// </summary>
        private void RenderInputField(InputFieldItem inputFieldItem)
        {
            var bounds = inputFieldItem.Bounds;
            bounds.Offset(this.Origin);

            var deviceBounds = base.InchesToDevice(bounds);
            // draw background
            if (this.State.BackColor != System.Drawing.Color.Transparent && this.State.BackColor != System.Drawing.Color.Empty)
            {
                Graphics.FillRectangle(Brush, deviceBounds.X, deviceBounds.Y, deviceBounds.Width, deviceBounds.Height);
            }
            // draw entered text or mark
            switch (inputFieldItem)
            {
                case InputFieldTextItem textItem:
                    RenderInputFieldTextItem(textItem, bounds);
                    break;
                case InputFieldCheckBoxItem checkBox:
                    RenderInputFieldCheckBoxItem(checkBox, deviceBounds);
                    break;
            }
            // draw border
            RenderInputBorder(inputFieldItem, deviceBounds);
        }

        /// <summary>
        /// BorderWidth is divided by 72 to turn points into inches, and each side shrinks by that
        /// amount before the text is laid out.
        /// </summary>
        private void RenderInputFieldTextItem(InputFieldTextItem canvasItem, RectangleF bounds)
        {
            if (string.IsNullOrEmpty(canvasItem.Text))
                return;

            if (canvasItem.BorderStyle != InputBorderStyle.None) // reduce bounds by border width
            {
                bounds.Inflate(-canvasItem.BorderWidth / 72, -canvasItem.BorderWidth / 72);
            }

            var gdiFont = this.State.Font.ToGdi();
            // This renderer gets no formatting reuse, only the font, color, wrap and alignment
            // settings, and is limited to a single paragraph.
            var renderer = new RText(canvasItem.Text, gdiFont, this.State.ForeColor)
            {
                m_bFormatted = false,
                Font = gdiFont,
                TextColor = this.State.ForeColor,
                WrapMode = this.State.WrapMode,
                Alignment = this.State.TextAlignment,
                VertAlignment = this.State.VerticalTextAlignment,
                Text = canvasItem.Text,
                MultiParagraphProcessing = false
            };
            RenderWithScale(bounds, renderer);
        }

        /// <summary>
        /// Bounds here are in device units and CheckSize is compared against them directly. The
        /// size check runs both before and after removing the border, so a box too small for the
        /// mark draws nothing.
        /// </summary>
        private void RenderInputFieldCheckBoxItem(InputFieldCheckBoxItem canvasItem, RectangleF bounds)
        {
            // do not need to draw if check box property is false
            if (!canvasItem.Checked || bounds.Width < canvasItem.CheckSize || bounds.Height < canvasItem.CheckSize)
                return;

            if (canvasItem.BorderStyle != InputBorderStyle.None) // reduce bounds by border width
            {
                bounds.Inflate(-canvasItem.BorderWidth, -canvasItem.BorderWidth);
            }

            if (bounds.Width < canvasItem.CheckSize || bounds.Height < canvasItem.CheckSize)
                return;
            // Despite its name, this is the top-left corner of a CheckSize square centered in the
            // bounds. For bounds 0,0,30,30 and CheckSize 12 it is (9, 9).
            var center = new PointF();
            center.X = bounds.Left + bounds.Width / 2 - canvasItem.CheckSize / 2;
            center.Y = bounds.Top + bounds.Height / 2 - canvasItem.CheckSize / 2;
            //start drawing
            var middle = canvasItem.CheckSize / 2;
            // The tick goes from the left middle down to a point near the bottom and then up to
            // the top right. With CheckSize 12 at (9, 9), the points are (11.4, 15), (13, 18.6)
            // and (18.6, 11.4).
            var mathBegin = canvasItem.CheckSize / 3.0f;
            var mathEnd = canvasItem.CheckSize / 5.0f;
            var startPoint = new PointF(center.X + mathEnd, center.Y + canvasItem.CheckSize - middle);
            var middlePoint = new PointF(center.X + mathBegin, center.Y + canvasItem.CheckSize - mathEnd);
            var endPoint = new PointF(center.X + canvasItem.CheckSize - mathEnd, center.Y + mathEnd);

            // A local pen with the raw PenThickness, disposed after the two strokes. The cached
            // Pen is not touched.
            using (var pen = new Pen(State.ForeColor, State.PenThickness))
            {
                Graphics.DrawLine(pen, startPoint, middlePoint);
                Graphics.DrawLine(pen, middlePoint, endPoint);
            }
        }

        /// <summary>
        /// Nothing is drawn for style None, zero width, or a transparent or empty color. Width is
        /// in points converted through inches to pixels, so a width of 72 is one inch, or 96 pixels
        /// at DpiX 96.
        /// </summary>
        private void RenderInputBorder(InputFieldItem inputFieldItem, RectangleF bounds)
        {
            if (inputFieldItem.BorderStyle != InputBorderStyle.None
                && inputFieldItem.BorderWidth != 0
                && inputFieldItem.BorderColor != Color.Transparent
                && inputFieldItem.BorderColor != Color.Empty)
            {
                // 72 - 1 inch
                using(var br = new Pen(inputFieldItem.BorderColor, inputFieldItem.BorderWidth / 72 * DeviceInfo.DpiX))
                {
                    br.DashStyle = inputFieldItem.BorderStyle.ToDashStyle();
                    // Ceiling on the location and truncation on the size snap the rectangle to
                    // whole pixels inside the bounds. A location of 10.3 becomes 11, and a size of
                    // 20.7 becomes 20.
                    var rect = new Rectangle(Point.Ceiling(bounds.Location), Size.Truncate(bounds.Size));
                    Graphics.DrawRectangle(br, rect);
                }
            }
        }

        /// <summary>
        /// Any anti-alias grid-fit bit in the rendering hint, with no rotation, selects the
        /// auto-fit renderer, which takes no tab stops. Otherwise tab stops are passed only when
        /// the array is non-null and non-empty, because a null array makes the comparison false.
        /// </summary>
        private void RenderDrawText2(DrawText2 canvasItem)
        {
            if (string.IsNullOrEmpty(canvasItem.Text))
                return;

            var baseFont = this.State.Font.ToGdi();
            var renderer = (TextRenderingHint.AntiAliasGridFit & this.State.TextRenderingHint) != 0 && this.State.TextAngle == 0
                ? (RText)new RTextWithAutoFit(canvasItem.Text, baseFont, this.State.ForeColor)
                : this.State.TabStops?.Length > 0
                    ? new RText(canvasItem.Text, baseFont, this.State.ForeColor,
                        this.State.TabStops.Select(t => new RText.TabStop(t.Position, (RText.TabType)t.Type, t.Leading)))
                    : new RText(canvasItem.Text, baseFont, this.State.ForeColor);
            
            // A one-time measurement: the flag is cleared so later renders skip it. Height can
            // only grow to fit the measured paragraph at the item's width. ClearRuns drops the
            // runs built while measuring before the real layout.
            if (canvasItem.MeasureTextHeight)
            {
                canvasItem.MeasureTextHeight = false;

                renderer.TextAngle = this.TextAngle;
                renderer.WrapMode = this.State.WrapMode;
                renderer.Kinsoku = this.State.EnableKinsoku;
                renderer.Alignment = this.State.TextAlignment;
                renderer.VertAlignment = this.State.VerticalTextAlignment;
                renderer.TextJustify = this.State.TextJustify;
                renderer.CharacterSpacing = this.State.CharacterSpacing;
                renderer.LineSpacing = State.LineSpacing;
                renderer.Padding = this.State.Padding.ToGdiPadding();
                
                var textSize = renderer.GetParagraphSize(this.graphicsCache, canvasItem.Width);
                canvasItem.Height = Math.Max(textSize.Height, canvasItem.Height);
                renderer.ClearRuns();
            }

            // Bounds are read after the height update so the rendered box uses the grown height.
            var rect = canvasItem.Bounds;
            rect.Offset(this.Origin);

            // Clearing the formatted flag and setting every property again forces a fresh layout,
            // after any measurement, with the full settings including vertical text and
            // right-to-left.
            renderer.m_bFormatted = false;
            renderer.Font = baseFont;
            renderer.TextColor = this.State.ForeColor;
            renderer.Printing = this.Printing;
            renderer.TextAngle = this.TextAngle;
            renderer.WrapMode = this.State.WrapMode;
            renderer.Kinsoku = this.State.EnableKinsoku;
            renderer.VerticalText = this.State.VerticalText;
            renderer.Alignment = this.State.TextAlignment;
            renderer.TextJustify = this.State.TextJustify;
            renderer.VertAlignment = this.State.VerticalTextAlignment;
            renderer.Text = canvasItem.Text;
            renderer.RightToLeft = this.State.RightToLeft;
            renderer.CharacterSpacing = this.State.CharacterSpacing;
            renderer.LineSpacing = State.LineSpacing;
            renderer.Padding = this.State.Padding.ToGdiPadding();
            
            if (-1 != canvasItem.SelectionOffset)
            {
                renderer.Selection = new RText.SelectionRange(canvasItem.SelectionOffset, canvasItem.SelectionLength);
                this.State.ApplySearchHighlightColors(canvasItem, renderer);
            }

            renderer.MultiParagraphProcessing = false;
            RenderWithScale(rect, renderer);
        }

        /// <summary>
        /// Only an anchor point is known, so the text gets a 10000 by 10000 box starting there. The
        /// selection is passed without search highlight colors and without horizontal scaling.
        /// </summary>
        private void RenderTextOut(TextOut canvasItem)
        {
            if (string.IsNullOrEmpty(canvasItem.Text))
                return;
            var rect = new RectangleF(canvasItem.X, canvasItem.Y, 10000, 10000);
            rect.Offset(this.Origin);

            var renderer = new RText(canvasItem.Text, this.State.Font.ToGdi(), this.State.ForeColor)
            {
                m_bFormatted = false,
                Printing = this.Printing,
                TextAngle = this.TextAngle,
                WrapMode = this.State.WrapMode,
                Kinsoku = this.State.EnableKinsoku,
                Alignment = this.State.TextAlignment,
                VertAlignment = this.State.VerticalTextAlignment,
                RightToLeft = this.State.RightToLeft
            };

            if (-1 != canvasItem.SelectionOffset)
            {
                renderer.Selection = new RText.SelectionRange(canvasItem.SelectionOffset, canvasItem.SelectionLength);
            }

            renderer.Render(this.graphicsCache, rect);
        }

        /// <summary>
        /// These overloads add Origin before converting positions. Sizes such as corner radii use
        /// the base conversion directly, because a size must not be offset.
        /// </summary>
        private RectangleF InchesToDevice(RectangleF value)
        {
            value.Offset(this.Origin);
            return base.InchesToDevice(value);
        }

        private PointF InchesToDevice(PointF value)
        {
            return base.InchesToDevice(new PointF(value.X + this.Origin.X, value.Y + this.Origin.Y));
        }

        /// <summary>
        /// The state items only set dirty flags and rely on State being current when Pen or Brush
        /// is next read. In this type switch the first matching case wins.
        /// </summary>
        public override void Render(CanvasItem item)
        {
            base.Render(item);

            switch (item)
            {
                case ResetContext _:
                    Reset(null);
                    break;

                case PenStyle _:
                case ForeColor _:
                    penDirty = true;
                    break;

                case BackColor _:
                    brushDirty = true;
                    break;

                case PenWidth _:
                    penDirty = true;
                    break;

                // Narrows the current clip. It is widened again only by a ClipRect end restoring a
                // saved region, or by a Reset.
                case IntersectClip ixclip:
                    {
                        var r = InchesToDevice(ixclip.Bounds);
                        Graphics.IntersectClip(r);
                        break;
                    }

                // Inset alignment keeps the outline inside the ellipse bounds. Alignment goes back
                // to Center afterwards because Pen is shared with later shapes.
                case Ellipse ellipse:
                    {
                        var bounds = InchesToDevice(ellipse.Bounds);

                        if (!this.State.BackStyleTransparent)
                            Graphics.FillEllipse(this.Brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);

                        if (this.State.PenStyleTransparent)
                            break;

                        Pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                        Graphics.DrawEllipse(this.Pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                        Pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                    }
                    break;

                // Corner sizes are the full width and height of the corner ellipse and are clamped
                // to the bounds. When both are zero, a plain rectangle is drawn instead of a path.
                case RoundRect roundRect:
                    {
                        var bounds = InchesToDevice(roundRect.Bounds);
                        var size = base.InchesToDevice(new SizeF(roundRect.R1, roundRect.R2));
                        if (bounds.Width < size.Width)
                            size.Width = bounds.Width;
                        if (bounds.Height < size.Height)
                            size.Height = bounds.Height;

                        if (size.IsEmpty)
                        {
                            if (!this.State.BackStyleTransparent)
                                Graphics.FillRectangle(this.Brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);

                            if (this.State.PenStyleTransparent)
                                break;

                            Pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                            Graphics.DrawRectangle(this.Pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                            Pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                        }
                        else
                        {
                            // Arcs are added clockwise, starting at the top right at 270 degrees.
                            // Each arc joins the next with a straight edge, and CloseFigure joins
                            // the last one back to the first. For bounds 100 by 50 with 20 by 20
                            // corners, the first arc's box sits at (80, 0).
                            var path = new System.Drawing.Drawing2D.GraphicsPath();
                            path.StartFigure();

                            path.AddArc(bounds.Right - size.Width, bounds.Top, size.Width, size.Height, 270, 90);
                            path.AddArc(bounds.Right - size.Width, bounds.Bottom - size.Height, size.Width, size.Height, 360, 90);
                            path.AddArc(bounds.Left, bounds.Bottom - size.Height, size.Width, size.Height, 90, 90);
                            path.AddArc(bounds.Left, bounds.Top, size.Width, size.Height, 180, 90);

                            path.CloseFigure();

                            if (!this.State.BackStyleTransparent)
                                Graphics.FillPath(Brush, path);

                            if (!this.State.PenStyleTransparent)
                            {
                                Pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                                Graphics.DrawPath(this.Pen, path);
                                Pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                            }

                            path.Dispose();
                        }
                    }
                    break;

                // Each corner is converted and clamped on its own. Only when all four are empty
                // does it fall back to a plain rectangle.
                case RoundRectEx roundRect:
                    {
                        var bounds = InchesToDevice(roundRect.Bounds);
                        var topLeftSize = base.InchesToDevice(new SizeF(roundRect.TopLeftCornerWidth, roundRect.TopLeftCornerHeight));
                        var bottomLeftSize = base.InchesToDevice(new SizeF(roundRect.BottomLeftCornerWidth, roundRect.BottomLeftCornerHeight));
                        var topRightSize = base.InchesToDevice(new SizeF(roundRect.TopRightCornerWidth, roundRect.TopRigthCornerHeight));
                        var bottomRightSize = base.InchesToDevice(new SizeF(roundRect.BottomRightCornerWidth, roundRect.BottomRightCornerHeight));
                        topLeftSize.Width = Math.Min(topLeftSize.Width, bounds.Width);
                        topLeftSize.Height = Math.Min(topLeftSize.Height, bounds.Height);
                        bottomLeftSize.Width = Math.Min(bottomLeftSize.Width, bounds.Width);
                        bottomLeftSize.Height = Math.Min(bottomLeftSize.Height, bounds.Height);
                        topRightSize.Width = Math.Min(topRightSize.Width, bounds.Width);
                        topRightSize.Height = Math.Min(topRightSize.Height, bounds.Height);
                        bottomRightSize.Width = Math.Min(bottomRightSize.Width, bounds.Width);
                        bottomRightSize.Height = Math.Min(bottomRightSize.Height, bounds.Height);

                        if (topLeftSize.IsEmpty && bottomLeftSize.IsEmpty && topRightSize.IsEmpty && bottomRightSize.IsEmpty)
                        {
                            if (!this.State.BackStyleTransparent)
                                Graphics.FillRectangle(this.Brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);

                            if (this.State.PenStyleTransparent)
                                break;

                            Pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                            Graphics.DrawRectangle(this.Pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                            Pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                        }
                        else
                        {
                            var path = new System.Drawing.Drawing2D.GraphicsPath();
                            path.StartFigure();

                            // A corner at or below Precision on either axis gets a zero-length
                            // line at the exact corner point. This keeps the path passing through
                            // the square corner, so its straight edges still meet there.
                            if (topRightSize.Width > Precision && topRightSize.Height > Precision)
                                path.AddArc(bounds.Right - topRightSize.Width, bounds.Top, topRightSize.Width, topRightSize.Height, 270, 90);
                            else
                                path.AddLine(bounds.Right, bounds.Top, bounds.Right, bounds.Top); 

                            if (bottomRightSize.Width > Precision && bottomRightSize.Height > Precision)
                                path.AddArc(bounds.Right - bottomRightSize.Width, bounds.Bottom - bottomRightSize.Height, bottomRightSize.Width, bottomRightSize.Height, 360, 90);
                            else
                                path.AddLine(bounds.Right, bounds.Bottom, bounds.Right, bounds.Bottom);

                            if (bottomLeftSize.Width > Precision && bottomLeftSize.Height > Precision)
                                path.AddArc(bounds.Left, bounds.Bottom - bottomLeftSize.Height, bottomLeftSize.Width, bottomLeftSize.Height, 90, 90);
                            else
                                path.AddLine(bounds.Left, bounds.Bottom, bounds.Left, bounds.Bottom);

                            if (topLeftSize.Width > Precision && topLeftSize.Height > Precision)
                                path.AddArc(bounds.Left, bounds.Top, topLeftSize.Width, topLeftSize.Height, 180, 90);
                            else
                                path.AddLine(bounds.Left, bounds.Top, bounds.Left, bounds.Top);

                            path.CloseFigure();

                            if (!this.State.BackStyleTransparent)
                                Graphics.FillPath(Brush, path);

                            if (!this.State.PenStyleTransparent)
                            {
                                Pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                                Graphics.DrawPath(this.Pen, path);
                                Pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                            }

                            path.Dispose();
                        }
                    }
                    break;

                // A begin item pushes the current clip. An end item pops and replaces it, and an
                // end item with nothing saved is ignored.
                case ClipRect clip:
                    if (CanvasType.BeginClipRect == clip.Type)
                    {
                        var region = Graphics.Clip;
                        stkClipRegions.Push(region);
                    }
                    else if (stkClipRegions.Count > 0)
                    {
                        var region = (SD.Region)stkClipRegions.Pop();
                        Graphics.SetClip(region, System.Drawing.Drawing2D.CombineMode.Replace);
                    }
                    break;

                // Unlike the other shapes, the outline uses Center alignment, so the stroke
                // straddles the edge of the bounds.
                case Rect rect:
                    {
                        var bounds = InchesToDevice(rect.Bounds);

                        if (this.State.BackStyleTransparent == false)
                            Graphics.FillRectangle(this.Brush, bounds);

                        if (this.State.PenStyleTransparent)
                            break;

                        Pen.Alignment = PenAlignment.Center;
                        Graphics.DrawRectangle(Pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                        Pen.Alignment = PenAlignment.Center;
                    }
                    break;

                // A cache miss in either dictionary loads the image and stores it under InnerKey.
                // In the resource branch, an existing entry is cast to Image and replaces any
                // result from the image branch. A null image is skipped, and the image is
                // stretched to the converted bounds.
                case ResourcedCanvasItem resourcedCanvasItem:
                    {
                        System.Drawing.Image image = null;
                        // load image
                        if (_images != null && !_images.TryGetValue(resourcedCanvasItem.InnerKey, out image))
                        {
                            image = Utility.ImageUtils.LoadImage(resourcedCanvasItem);
                            _images[resourcedCanvasItem.InnerKey] = image;
                        }
                        // check resources
                        if (_resources != null)
                        {
                            IDisposable resource;
                            if (!_resources.TryGetValue(resourcedCanvasItem.InnerKey, out resource))
                            {
                                image = Utility.ImageUtils.LoadImage(resourcedCanvasItem);
                                _resources[resourcedCanvasItem.InnerKey] = image;
                            }
                            else
                            {
                                image = (System.Drawing.Image)resource;
                            }
                        }
                        if (image == null)
                            break;

                        Graphics.DrawImage(image, InchesToDevice(resourcedCanvasItem.Bounds));
                    }
                    break;

                // Both endpoints are offset by Origin and converted to device units, then drawn
                // with the shared Pen.
                case LineItem line:
                    {
                        if (this.State.PenStyleTransparent)
                            break;

                        var p1 = InchesToDevice(new PointF(line.X1, line.Y1));
                        var p2 = InchesToDevice(new PointF(line.X2, line.Y2));

                        Graphics.DrawLine(this.Pen, p1, p2);
                    }
                    break;

                // The border gets the offset inch rectangle and the Printing flag, not device
                // coordinates.
                case BorderItem rect:
                    {
                        var rectangle = rect.Bounds;
                        rectangle.Offset(this.Origin);                        
                        BorderRenderer.Render(rect.InternalBorder, Graphics, rectangle, rect.TopBorderWidth, 
                            rect.LeftBorderWidth, rect.BottomBorderWidth, rect.RightBorderWidth, Printing);
                    }
                    break;

                // Fills regardless of BackStyleTransparent.
                case FillRect fillRect:
                    Graphics.FillRectangle(this.Brush, InchesToDevice(fillRect.Bounds));
                    break;

                // The SVG is rasterized at 96 pixels per inch into an in-memory PNG, so a 2 by 1
                // inch item becomes a 192 by 96 bitmap, with fractions truncated. The PNG is then
                // decoded and stretched to the device bounds.
                case SVG svgItem:
                    var ms = new MemoryStream();
                    using (var gcBitmap = new GcBitmap((int) (svgItem.Bounds.Width * 96), (int) (svgItem.Bounds.Height * 96),
                        false, 96, 96))
                    {
                        gcBitmap.ApplyLicenseKey("YOUR-LICENSE-KEY");
                        using (var gcGraphics = gcBitmap.CreateGraphics(SD.Color.Transparent))
                        {
                            var rect = new RectangleF(0, 0, gcBitmap.Width, gcBitmap.Height);
                            using (var svg = GcSvgDocument.FromString(svgItem.SvgData))
                                gcGraphics.DrawSvg(svg, rect);
                        }

                        gcBitmap.SaveAsPng(ms);
                    }

                    // The stream is rewound so Image.FromStream reads the PNG from its start.
                    ms.Position = 0;
                    var SVGrect = InchesToDevice(svgItem.Bounds);
                    using (var svgImage = SD.Image.FromStream(ms))
                    {
                        // Three points give the target's top-left, top-right and bottom-left
                        // corners. The whole source image in pixels is mapped onto that
                        // parallelogram.
                        Graphics.DrawImage(svgImage, new[] {
                                new PointF(SVGrect.X, SVGrect.Y),
                                new PointF(SVGrect.X + SVGrect.Width, SVGrect.Y),
                                new PointF(SVGrect.X, SVGrect.Y + SVGrect.Height)
                            }, new RectangleF(0, 0, svgImage.Width, svgImage.Height),
                            GraphicsUnit.Pixel);
                    }

                    break;

                // Saves Origin and the graphics state, then sets Origin to the table's location so
                // cell items and borders are placed relative to it. Both are restored in the
                // finally block even if a cell throws.
                case Table tableItem:
                    {
                        var currentOrigin = this.Origin;
                        var gstate = Graphics.Save();
                        try
                        {
                            this.Origin = tableItem.Bounds.Location;
                            var rows = tableItem.Rows;
                            
                            var nRows = rows.Count;
                            for (var i = 0; i < nRows; i++)
                            {
                                var row = rows[i];
                                // Each cell page receives this page's user preferences, so
                                // hyperlink settings apply inside cells too.
                                foreach (object cellObj in row.Cells)
                                {
                                    if (cellObj is PageCell cell) cell.Page.UserPreferences = this.Page.UserPreferences;
                                }
                                var cells = row.Cells;
                                var nCells = cells.Count;
                                for (var j = 0; j < nCells; j++)
                                {
                                    var cell = cells[j] as PageCell;
                                    if (cell != null && cell.Visible)
                                    {
                                        // The Page is switched to the cell's page around the cell
                                        // items and switched back afterwards. Graphics state and a
                                        // clone of State are restored in the finally block. Both
                                        // caches are marked dirty because the cell items may have
                                        // changed colors or pen settings.
                                        var parentPage = this.Page;
                                        var cellGraphicsState = Graphics.Save();
                                        var savedState = this.State.Clone();
                                        try
                                        {
                                            EndPage();
                                            BeginPage(cell.Page);
                                            foreach (var canvasItem in cell.Page.CanvasItems)
                                            {
                                                Render(canvasItem);
                                            }
                                            EndPage(); // flushes resource cache
                                        }
                                        finally
                                        {
                                            Graphics.Restore(cellGraphicsState);
                                            BeginPage(parentPage);
                                            this.State = savedState;
                                            penDirty = true;
                                            brushDirty = true;
                                        }
                                    }
                                }
                            }

                            // Border coordinates are in inches, scaled by DPI or by 100 when
                            // printing, then shifted by the Origin converted the same way. With
                            // Origin (1, 2) at 96 dpi, the shift is (96, 192), so a border
                            // starting at x 0.5 starts at 144.
                            var dpiX = Graphics.DpiX;
                            var dpiY = Graphics.DpiY;
                            var start = PointF.Empty;
                            var end = PointF.Empty;
                            var deltaX = Origin.X * (_printing ? printingDeviceXAndY : dpiX);
                            var deltaY = Origin.Y * (_printing ? printingDeviceXAndY : dpiY);
                            // One pen serves every border line, taking each line's color, width
                            // and dash. Square caps make lines meet at corners, and the previous
                            // smoothing mode is restored afterwards.
                            var gdiPen = new SD.Pen(SD.Color.Black);
                            var smoothing = Graphics.SmoothingMode;
                            try
                            {
                                gdiPen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
                                Graphics.SmoothingMode = SmoothingMode.HighQuality; 

                                var borders = tableItem.BorderLines;
                                var borderCount = borders.Count;
                                for (var i = 0; i < borderCount; i++)
                                {
                                    var border = borders[i] as BorderLine;
                                    start.X = border.StartPoint.X * (_printing ? printingDeviceXAndY : dpiX);
                                    start.Y = border.StartPoint.Y * (_printing ? printingDeviceXAndY : dpiY);
                                    start.X += deltaX;
                                    start.Y += deltaY;
                                    end.X = border.EndPoint.X * (_printing ? printingDeviceXAndY : dpiX);
                                    end.Y = border.EndPoint.Y * (_printing ? printingDeviceXAndY : dpiY);
                                    end.X += deltaX;
                                    end.Y += deltaY;

                                    gdiPen.Color = border.Color;
                                    // Thickness is in inches and is scaled by the horizontal
                                    // resolution for both directions.
                                    gdiPen.Width = border.Thickness * (_printing ? printingDeviceXAndY : dpiX);
                                    gdiPen.DashStyle = border.Style.ToGdi();
                                    Graphics.DrawLine(gdiPen, start, end);
                                }
                            }
                            finally
                            {
                                Graphics.SmoothingMode = smoothing;
                                gdiPen.Dispose();
                            }
                        }
                        finally
                        {
                            this.Origin = currentOrigin;
                            Graphics.Restore(gstate);
                        }
                    }
                    break;

                // The text item types are handed to their own methods, which read their settings
                // from State.
                case DrawText2 drawTextItem2: RenderDrawText2(drawTextItem2); break;
                case InputFieldItem textItem: RenderInputField(textItem); break;
                case DrawTextLink drawTextLinkItem: RenderDrawTextLink(drawTextLinkItem); break;
                case DrawText drawTextItem: RenderDrawText(drawTextItem); break;
                case TextOut textOutItem: RenderTextOut(textOutItem); break;
            }
        }
    }
}
