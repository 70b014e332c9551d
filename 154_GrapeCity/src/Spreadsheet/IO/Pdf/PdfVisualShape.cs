/*
 * Builds the PDF-side visual for a spreadsheet shape. It collects the paths made through
 * CreateGeometry, child visuals, the flips and rotation resolved against the parent shape, and a
 * laid-out block of text. DrawText turns the shape's text body into a GcPdf TextLayout: it maps
 * orientation to flow direction and alignment, applies insets, wrapping and clipping limits, and
 * works out an offset when the layout cannot place the text itself. The result is kept in a
 * PdfTextVisualElement, which TextVisualElement hands out wrapped in a fresh visual with no fill
 * or stroke. Many IVisualShape members return fixed values or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using System.Drawing;
using SD = System.Drawing;
using GrapeCity.Drawing.Effects;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Brush = GrapeCity.Drawing.Brush;
using Pen = GrapeCity.Drawing.Pen;
using ImageBrush = GrapeCity.Drawing.ImageBrush;
using TextFormat = GrapeCity.Drawing.TextFormat;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    #region PdfTextVisualElement
    /// <summary>
    /// Result of DrawText: the prepared layout, the shape that produced it, an optional position
    /// correction and the text effects.
    /// </summary>
    internal class PdfTextVisualElement
    {
        internal PdfTextVisualElement(PdfVisualShape pdfVisualShape)
        {
            PdfVisualShape = pdfVisualShape;
        }

        /// <summary>
        /// Shift applied to the layout inside the text rectangle. It is set only when
        /// DrawTextPrivate computes a centre/right or middle/bottom correction, and any axis that
        /// was not computed is 0.
        /// </summary>
        internal Point Offset { get; set; }

        internal PdfVisualShape PdfVisualShape { get; }

        /// <summary>
        /// Copied from paragraph 0's default format. It is null when there are no paragraphs or
        /// that format has no effects.
        /// </summary>
        internal Effect[] Effects { get; set; }

        internal TextLayout TextLayout { get; set; }
    }
    #endregion PdfTextVisualElement

    internal class PdfVisualShape : IVisualShape
    {
        /// <summary>
        /// Created on the first CreateGeometry or AddGeometry call and null until then. Entries
        /// keep the order they were added in.
        /// </summary>
        internal List<PdfGeometry> _geometries;
        private List<IVisualShape> _childElements;
        private GcGraphics _graphics;
        /// <summary>
        /// The constructor casts the incoming IShape to Shape, so any other IShape implementation
        /// throws InvalidCastException.
        /// </summary>
        internal Shape Shape;

        /// <summary>
        /// Set only by DrawText, and copied by reference into the visual returned from
        /// TextVisualElement.
        /// </summary>
        internal PdfTextVisualElement PdfTextVisualElement { get; private set; }

        public bool AntiAlias { get; set; } = true;

        public bool DpiAwareness { get; set; } = true;

        public PdfVisualShape(IShape drawingObject, GcGraphics graphics)
        {
            this.Shape = (Shape)drawingObject;
            _graphics = graphics;
            _childElements = new List<IVisualShape>(0);
        }

        public bool ShowOutline
        {
            get
            {
                return true;
            }
        }

        public Effect[] Effects
        {
            get;
            set;
        }

        public int ChildCount
        {
            get
            {
                if (_childElements != null)
                    return _childElements.Count;
                return 0;
            }
        }

        /// <summary>
        /// FlipH, FlipV and Rotation are written by ApplyTransform and hold values relative to the
        /// parent shape.
        /// </summary>
        internal bool FlipH { get; set; }

        internal bool FlipV { get; set; }

        internal double Rotation { get; set; }

        public Rectangle Bounds
        {
            get;
            set;
        }

        public Brush Fill
        {
            get;
            set;
        }

        public Pen Stroke
        {
            get;
            set;
        }

        public IVisualShape Parent
        {
            get;
            set;
        }

        public Rotation ThreeDRotation
        {
            get;
            set;
        }

        /// <summary>
        /// Always false; assignments are discarded.
        /// </summary>
        public bool PaintEffectsOnly
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool ClipToBounds
        {
            get;
            set;
        }

        /// <summary>
        /// Both text-support checks return true without looking at their input.
        /// </summary>
        public bool IsSupportedText()
        {
            return true;
        }

        public bool IsSupportRotatedText(IWorkbook workbook)
        {
            return true;
        }

        /// <summary>
        /// Each read builds a new visual that shares this one's text element, bounds and transform
        /// but has no fill or stroke, so two reads never return the same object. It returns null
        /// until DrawText has run. The setter ignores its value.
        /// </summary>
        public IVisualShape TextVisualElement
        {
            get
            {
                if (PdfTextVisualElement != null)
                {
                    return new PdfVisualShape(this.Shape, _graphics)
                    {
                        Bounds = this.Bounds,
                        Fill = null,
                        Stroke = null,
                        PdfTextVisualElement = PdfTextVisualElement,
                        FlipH = FlipH,
                        FlipV = FlipV,
                        Rotation = Rotation
                    };
                }
                return null;

            }
            set
            {
            }
        }

        /// <summary>
        /// Indexes the children in the order AddChild received them; an index outside
        /// 0..ChildCount-1 throws.
        /// </summary>
        public IVisualShape this[int index]
        {
            get
            {
                return _childElements[index];
            }
        }

        public bool HitTest(double x, double y, Shape shape, Rectangle shapeRect)
        {
            return false;
        }

        /// <summary>
        /// Combines this shape's flips with its parent shape's by XOR and expresses rotation
        /// relative to the parent. If the parent is mirrored on exactly one axis, the sign is
        /// reversed. Example: child 30°, parent 10° with only HorizontalFlip: 30-10=20, then -20.
        /// The parent adjustment needs both a visual parent and a Shape parent. The rect argument
        /// is not read.
        /// </summary>
        public void ApplyTransform(IShape shape, Rectangle rect)
        {
            Shape s = (Shape)shape;
            bool flipH = s.HorizontalFlip;
            bool flipV = s.VerticalFlip;
            double angle = s.Rotation;

            if (Parent != null)
            {
                Shape parentShape = s.Parent as Shape;
                if (parentShape != null)
                {
                    flipH = flipH ^ parentShape.HorizontalFlip;
                    flipV = flipV ^ parentShape.VerticalFlip;
                    angle -= parentShape.Rotation;
                    if (parentShape.HorizontalFlip ^ parentShape.VerticalFlip)
                        angle = -angle;
                }
            }
            FlipH = flipH;
            FlipV = flipV;
            Rotation = angle;
            // Taken from the shape's 3D settings. DrawText overwrites it for vertical text, so
            // whichever of the two runs last decides the value.
            ThreeDRotation = new GrapeCity.Spreadsheet.Drawing.Rotation(shape.ThreeD.RotationX, shape.ThreeD.RotationY, shape.ThreeD.RotationZ);

            // Each child is transformed against its own Shape and Bounds. Children are cast with
            // `as`, so they must be PdfVisualShape instances.
            if (ChildCount > 0)
            {
                for (int i = 0; i < ChildCount; i++)
                {
                    PdfVisualShape geo = this[i] as PdfVisualShape;
                    geo.ApplyTransform(geo.Shape, geo.Bounds);
                }
            }
        }

        /// <summary>
        /// Does nothing; text for this visual goes through DrawText.
        /// </summary>
        public void TextOut(IDrawingContext drawingContext, string text, bool cjk, Rectangle textRect, TextFormat format, bool wordWrap,
            TextAlign textAlign,
            VerticalAnchor verticalAnchor,
            TextOrientation textOrientation,
            TextOverflowType horizontalOverflow,
            TextOverflowType verticalOverflow, Workbook workbook)
        {
        }

        /// <summary>
        /// Setting Parent is what lets ApplyTransform on the child apply this shape's flips and
        /// rotation. The child must be a PdfVisualShape, or the cast throws.
        /// </summary>
        public void AddChild(IVisualShape geometryDrawing)
        {
            _childElements.Add(geometryDrawing);
            ((PdfVisualShape)geometryDrawing).Parent = this;
        }

        public void DrawClosedPath(params double[] points)
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// No GDI handles are produced; both handle getters return IntPtr.Zero.
        /// </summary>
        public IntPtr GetEnhanceMetafileHandle()
        {
            return IntPtr.Zero;
        }

        public IntPtr GetCompatibleBitmapHandle()
        {
            return IntPtr.Zero;
        }

        public ImageBrush ToBrush()
        {
            return null;
        }

        /// <summary>
        /// Painting bounds are never computed and are reported as Rectangle.Invalid.
        /// </summary>
        public Rectangle GetPaintingBounds()
        {
            return Rectangle.Invalid;
        }

        public void Reset()
        {
        }

        public bool IsCompatible(IDrawingContext drawingSurface)
        {
            return false;
        }

        /// <summary>
        /// The add flag is not read: every created geometry is appended to _geometries. Each
        /// geometry wraps a new path from the shared graphics object.
        /// </summary>
        public IGeometry CreateGeometry(bool add = true)
        {
            var geometry = new PdfGeometry(_graphics.CreatePath());
            if (_geometries == null)
                _geometries = new List<PdfGeometry>();
            _geometries.Add(geometry);
            return geometry;
        }

        /// <summary>
        /// Only PdfGeometry instances are accepted; any other IGeometry fails the cast.
        /// </summary>
        public void AddGeometry(IGeometry geometry)
        {
            if (_geometries == null)
                _geometries = new List<PdfGeometry>();
            _geometries.Add((PdfGeometry)geometry);
        }
        /// <summary>
        /// Draw the text in rect
        /// </summary>
        /// <param name="drawingContext">drawing context</param>
        /// <param name="txBody">text body to draw</param>
        /// <param name="textRect">text rect</param>
        public bool DrawText(IDrawingContext drawingContext, TextDocument txBody, Rectangle textRect)
        {
            // Replaces any earlier text element and always reports success.
            this.PdfTextVisualElement = DrawTextPrivate(drawingContext, txBody, textRect);
            return true;
        }

        /// <summary>
        /// Works in three stages. It resolves alignment and overflow for the text orientation,
        /// configures and lays out the TextLayout, and then computes an offset for any alignment
        /// the layout was not bounded enough to apply.
        /// </summary>
        private PdfTextVisualElement DrawTextPrivate(IDrawingContext drawingContext, TextDocument txBody, Rectangle textRect)
        {
            var drawCtx = ((PdfPrintingContext.PdfDrawingContext)drawingContext);
            var workbook = drawingContext.Workbook;
            var txBodyProp = txBody.BodyProperties;
            int paraCount = txBody.ParagraphCount;
            // The default format comes from paragraph 0, or is null when the body has no
            // paragraphs.
            TextFormat defaultTextFormat = paraCount > 0 ? txBody[0].DefaultFormat : null;
            // Only the two rotated far-east orientations count as rotated text. They are converted
            // with that flag and later use the shared vertical layout helper.
            bool rotatedText = txBodyProp.VerticalText == TextOrientation.HorizontalRotatedFarEast
                || txBodyProp.VerticalText == TextOrientation.HorizontalRotatedFarEastRTL;
            TextAlign horizontalAlignment;
            bool spHasTathlitha = false;
            // Horizontal alignment is read from paragraph 0 only. It falls back to Left when there
            // are no paragraphs or no paragraph properties.
            if (paraCount > 0)
            {
                var pa = txBody[0].ParagraphProperties;
                horizontalAlignment = pa != null ? pa.Alignment : TextAlign.Left;
            }
            else
                horizontalAlignment = TextAlign.Left;

            bool bAutoSizeText;
            float angle;
            TextAlign verticalAlignment;
            VerticalAnchor verticalAnchor;
            TextOverflowType verticalOverflow;
            TextOverflowType horizontalOverflow;

            // For vertical orientations, text runs along the shape's height, so the two overflow
            // settings swap. verticalAlignment (which later drives the x offset) then comes from
            // the anchor, and verticalAnchor (which drives the y offset) comes from the paragraph
            // alignment. Example: Downward with anchor Top gives verticalAlignment Right, so x is
            // pushed to the right edge.
            TextOrientation textOrientation = txBodyProp.VerticalText;
            switch (textOrientation)
            {
                //Vertical orientation, type 1
                case TextOrientation.HorizontalRotatedFarEast:
                case TextOrientation.HorizontalRotatedFarEastRTL:
                case TextOrientation.Downward:
                    bAutoSizeText = true;
                    angle = 0;
                    horizontalOverflow = txBodyProp.VerticalOverflow;
                    verticalOverflow = txBodyProp.HorizontalOverflow;
                    switch (txBodyProp.VerticalAnchor)
                    {
                        case VerticalAnchor.Top:
                            verticalAlignment = TextAlign.Right;
                            break;
                        case VerticalAnchor.Middle:
                            verticalAlignment = TextAlign.Center;
                            break;
                        default:
                            verticalAlignment = TextAlign.Left;
                            break;
                    }
                    switch (horizontalAlignment)
                    {
                        case TextAlign.Left:
                            verticalAnchor = VerticalAnchor.Top;
                            break;
                        case TextAlign.Center:
                            verticalAnchor = VerticalAnchor.Middle;
                            break;
                        case TextAlign.Right:
                            verticalAnchor = VerticalAnchor.Bottom;
                            break;
                        default: //HorizontalAlignment.Justify, HorizontalAlignment.Distributed
                            verticalAnchor = VerticalAnchor.Top;
                            break;
                    }
                    break;

                //Vertical orientation, type 2
                case TextOrientation.Upward:
                    bAutoSizeText = true;
                    angle = 180;
                    horizontalOverflow = txBodyProp.VerticalOverflow;
                    verticalOverflow = txBodyProp.HorizontalOverflow;
                    switch (txBodyProp.VerticalAnchor)
                    {
                        case VerticalAnchor.Middle:
                            verticalAlignment = TextAlign.Center;
                            break;
                        case VerticalAnchor.Bottom:
                            verticalAlignment = TextAlign.Right;
                            break;
                        default:
                            verticalAlignment = TextAlign.Left;
                            break;
                    }
                    switch (horizontalAlignment)
                    {
                        case TextAlign.Left:
                            verticalAnchor = VerticalAnchor.Bottom;
                            break;
                        case TextAlign.Center:
                            verticalAnchor = VerticalAnchor.Middle;
                            break;
                        default:
                            verticalAnchor = VerticalAnchor.Top;
                            break;
                    }
                    break;

                // Horizontal text keeps the overflow settings as they are and uses the paragraph
                // alignment and body anchor directly.
                default:
                    //no orientation
                    angle = 0;
                    bAutoSizeText = false;
                    horizontalOverflow = txBodyProp.HorizontalOverflow;
                    verticalOverflow = txBodyProp.VerticalOverflow;
                    verticalAlignment = horizontalAlignment;
                    verticalAnchor = txBodyProp.VerticalAnchor;
                    break;
            }

            // The fallback font comes from the workbook and shape properties. ConvertToPdf uses it
            // with the shape's default text fill to build the layout.
            TextFormat defaultFont = ShapeProperties.GetDefaultFont(workbook, Shape.ShapeProperties);
            TextLayout textLayout = drawCtx.ConvertToPdf(txBody, defaultFont, Shape, Shape.GetDefaultTextFill(), rotatedText, null);

            //Draw the text in Pdf graphics
            bool wrappingAllowed = txBodyProp.IsWrapEnabled();
            textLayout.WrapMode = wrappingAllowed ? GrapeCity.Documents.Text.WrapMode.WordWrap : GrapeCity.Documents.Text.WrapMode.NoWrap;

            // Fonts are scaled by the drawing context's zoom so the text matches the zoomed shape
            // geometry.
            textLayout.FontScaleFactor = (float)drawingContext.ZoomScale;
            float marginLeft = (float)txBodyProp.InsetLeft;
            float marginRight = (float)txBodyProp.InsetRight;
            float marginTop = (float)txBodyProp.InsetTop;
            float marginBottom = (float)txBodyProp.InsetBottom;

            // A non-positive width turns off wrapping and allows overflow, and the rectangle
            // shrinks to the insets rounded up. Example: 7.2 + 7.2 = 14.4 becomes 15.
            if (textRect.Width <= 0)
            {
                horizontalOverflow = TextOverflowType.Overflow;
                wrappingAllowed = false;
                textRect.Width = Math.Ceiling(marginLeft + marginRight);
                textLayout.WrapMode = GrapeCity.Documents.Text.WrapMode.NoWrap;
            }
            else
            {
                // When wrapping is enabled, horizontal overflow becomes clipping.
                if (wrappingAllowed && horizontalOverflow == TextOverflowType.Overflow)
                    horizontalOverflow = TextOverflowType.Clip;

                // A one-character clone of the body is measured so the rectangle is never narrower
                // than one character plus the insets. Example: width 10, character 6, insets 7.2
                // each gives width 20.4.
                TextDocument defaultTextDoc = txBody.CloneDocument(true, true);
                defaultTextDoc.Text = "a";
                TextLayout defaultTextPdfLayout = drawCtx.ConvertToPdf(defaultTextDoc, defaultFont, Shape, Shape.GetDefaultTextFill(), rotatedText, null);
                defaultTextPdfLayout.PerformLayout(true);
                textRect.Width = Math.Max(textRect.Width, defaultTextPdfLayout.ContentWidth + marginLeft + marginRight);
            }
            // A non-positive height allows vertical overflow, and the height becomes the top and
            // bottom insets rounded up.
            if (textRect.Height <= 0)
            {
                verticalOverflow = TextOverflowType.Overflow;
                textRect.Height = Math.Ceiling(marginTop + marginBottom);
            }

            // These flags say whether the text is held within the rectangle in each direction. An
            // unset vertical overflow is treated like Overflow.
            bool verticalWrap = true;
            bool horizontalWrap = true;
            if (horizontalOverflow == TextOverflowType.Overflow)
                horizontalWrap = false;

            if (verticalOverflow == TextBodyProperties.UnsetOverflow ||
                verticalOverflow == TextOverflowType.Overflow)
            {
                verticalWrap = false; //not applicable
            }

            textLayout.MarginLeft = marginLeft;
            textLayout.MarginTop = marginTop;
            textLayout.MarginRight = marginRight;
            textLayout.MarginBottom = marginBottom;

            // Vertical orientations set the Z rotation to the chosen angle, 0 for type 1 and 180
            // for Upward. Downward and Upward flow vertically: Upward is rotated sideways
            // counterclockwise and runs left to right, Downward runs right to left. For Bottom
            // anchors and Right paragraphs, the two use opposite ends. The rotated far-east cases
            // hand over to the shared helper, and the enum casts there convert by underlying
            // numeric value.
            if (bAutoSizeText)
            {
                ThreeDRotation = new GrapeCity.Spreadsheet.Drawing.Rotation(0, 0, angle);
                if (!rotatedText)
                {
                    textLayout.RotateSidewaysCounterclockwise = angle > 0;
                    textLayout.FlowDirection = angle > 0 ? GrapeCity.Documents.Text.FlowDirection.VerticalLeftToRight : FlowDirection.VerticalRightToLeft;

                    switch (txBodyProp.VerticalAnchor)
                    {
                        case VerticalAnchor.Middle:
                            textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Center;
                            break;
                        case VerticalAnchor.Bottom:
                            textLayout.TextAlignment = angle > 0 ? GrapeCity.Documents.Text.TextAlignment.Leading : GrapeCity.Documents.Text.TextAlignment.Trailing;
                            break;
                        default: //.Top
                            textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Leading;
                            break;
                    }
                    switch (horizontalAlignment)
                    {
                        case TextAlign.Center:
                            textLayout.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Center;
                            break;
                        case TextAlign.Right:
                            textLayout.ParagraphAlignment = angle > 0 ? ParagraphAlignment.Far : ParagraphAlignment.Near;
                            break;
                        default: //.Left
                            textLayout.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Near;
                            break;
                    }
                }
                else
                {
                    PdfPrintingContext.AdjustVerticalTextLayout(textLayout, (HorizontalAlignment)horizontalAlignment, (VerticalAlignment)txBodyProp.VerticalAnchor, spHasTathlitha);
                }
            }
            else
            {
                // The switch has no default, so alignments not listed keep the value ConvertToPdf
                // set.
                switch (horizontalAlignment)
                {
                    case TextAlign.Left:
                        textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Leading;
                        break;
                    case TextAlign.Center:
                        textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Center;
                        break;
                    case TextAlign.Right:
                        textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Trailing;
                        break;
                    case TextAlign.Justified:
                    case TextAlign.JustifiedLow:
                        textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Justified;
                        break;
                    case TextAlign.Distributed:
                    case TextAlign.ThaiDistributed:
                        textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Distributed;
                        break;
                }

                // Anchors not listed likewise keep the layout's existing paragraph alignment.
                switch (txBodyProp.VerticalAnchor)
                {
                    case VerticalAnchor.Middle:
                        textLayout.ParagraphAlignment = ParagraphAlignment.Center;
                        break;
                    case VerticalAnchor.Bottom:
                        textLayout.ParagraphAlignment = ParagraphAlignment.Far;
                        break;
                    case VerticalAnchor.Top:
                        textLayout.ParagraphAlignment = ParagraphAlignment.Near;
                        break;
                    case VerticalAnchor.Justify:
                        textLayout.ParagraphAlignment = ParagraphAlignment.Justified;
                        break;
                    case VerticalAnchor.Distributed:
                        textLayout.ParagraphAlignment = ParagraphAlignment.Distributed;
                        break;
                }
            }


            // When the text is held horizontally, trimming works per character. For Clip the
            // ellipsis code is zeroed, while other overflow types keep whatever ConvertToPdf set.
            if (horizontalWrap)
            {
                textLayout.TrimmingGranularity = TrimmingGranularity.Character;
                if (horizontalOverflow == TextOverflowType.Clip)
                    textLayout.EllipsisCharCode = 0;
            }

            // The first pass runs without limits so the natural content size can be compared with
            // the rectangle.
            textLayout.PerformLayout(true);

            // Measure the text
            var contentRect = textLayout.ContentRectangle;

            // A width limit applies when horizontal text may wrap, or when the text is held
            // horizontally and its content is narrower than the rectangle (&& binds before ||).
            // Example: content 50 wide, rectangle 100, held gives MaxWidth 100. Content 150 wide
            // with wrapping disabled gives no limit. Height follows the same rule for vertical
            // wrapping text.
            bool numbersChanged = false;
            bool shouldMeasureSingleLine = !bAutoSizeText && wrappingAllowed;
            bool shouldMeasureVerticalLine = bAutoSizeText && wrappingAllowed;
            //Adjust the font size to the width of textRect if needed
            if (shouldMeasureSingleLine || horizontalWrap && contentRect.Width < textRect.Width)
            {
                numbersChanged = true;
                textLayout.MaxWidth = (float)textRect.Width;
            }

            //Adjust the paragraph alignment
            if (shouldMeasureVerticalLine || verticalWrap && contentRect.Height < textRect.Height)
            {
                numbersChanged = true;
                textLayout.MaxHeight = (float)textRect.Height;
            }

            // A second layout pass runs only when a limit was added.
            if (numbersChanged)
            {
                textLayout.PerformLayout(true);
            }

            // Effects come from paragraph 0's default format, and are null when there is none or
            // it is empty.
            var textElement = new PdfTextVisualElement(this)
            {
                TextLayout = textLayout,
                Effects = defaultTextFormat == null || defaultTextFormat.Effects._size <= 0 ? null : defaultTextFormat.Effects.ToArray()
            };

            // Offsets are computed only where the layout has no MaxHeight or MaxWidth, because
            // without those bounds its own paragraph and text alignment have no extent to align
            // within. NaN marks an axis that needs no correction.
            double y = Double.NaN;
            double x = Double.NaN;
            if (verticalAnchor != VerticalAnchor.Top && !textLayout.MaxHeight.HasValue)
            {
                RectangleF paragraphRect = textLayout.ContentRectangle;
                switch (verticalAnchor)
                {
                    case VerticalAnchor.Middle:
                        // Example: height 100, content 40, insets 3.6 each gives Middle
                        // (100-47.2)/2 = 26.4 and Bottom 52.8. Content taller than the rectangle
                        // gives a negative shift.
                        y = (textRect.Height - (paragraphRect.Height + textLayout.MarginBottom + textLayout.MarginTop)) / 2;
                        break;
                    case VerticalAnchor.Bottom:
                        y = textRect.Height - (paragraphRect.Height + textLayout.MarginBottom + textLayout.MarginTop);
                        break;
                }
            }

            // verticalAlignment holds the horizontal placement here. Center and Right work like
            // the vertical case but use widths and left/right insets.
            if (!(verticalAlignment == TextAlign.Left) && !textLayout.MaxWidth.HasValue)
            {
                RectangleF workingContentRect = textLayout.ContentRectangle;

                switch (verticalAlignment)
                {
                    case TextAlign.Center:
                        x = (textRect.Width - (workingContentRect.Width + textLayout.MarginLeft + textLayout.MarginRight)) / 2;
                        break;
                    case TextAlign.Right:
                        x = textRect.Width - (workingContentRect.Width + textLayout.MarginLeft + textLayout.MarginRight);
                        break;
                }
            }

            // An offset is stored only if at least one axis was computed, and the other axis
            // becomes 0.
            if (!Double.IsNaN(x) || !Double.IsNaN(y))
            {
                var offsetCorrection = new Point(Double.IsNaN(x) ? 0 : x, Double.IsNaN(y) ? 0 : y);
                textElement.Offset = offsetCorrection;
            }
            return textElement;
        }

        /// <summary>
        /// Returns null; created geometries are kept in _geometries instead.
        /// </summary>
        public IGeometry[] GetGeometries()
        {
            return null;
        }
    }
}
