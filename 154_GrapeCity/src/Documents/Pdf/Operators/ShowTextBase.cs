/*
 * Shared base for text-showing operators. It holds the run of positioned glyphs (Font) and the
 * graphics state captured when the text was shown, and derives size, bounds, text and per-glyph
 * boxes from them. Subclasses supply the operand form through ToPdfArray and WriteOperands.
 * Equality walks both glyph runs in step, comparing char codes, or advances for entries without a
 * glyph. GetGlyphBoxes rotates the run onto its own baseline, measures how far each glyph moves
 * along it, and returns boxes of equal height laid end to end, plus the overall box and the
 * rotation angle.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Common;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.OpenType;
using TextRunBase = GrapeCity.Documents.Pdf.Text.Font.TextRunBase;
using GlyphPosition = GrapeCity.Documents.Pdf.Text.Font.GlyphPosition;
using VerticalTextRun = GrapeCity.Documents.Pdf.Text.Font.VerticalTextRun;

namespace GrapeCity.Documents.Pdf.Operators
{
    internal abstract class ShowTextBase : OperatorBase, IVisualOperator
    {
        /// <summary>
        /// The glyph run, read through Count and the indexer. It may be null, and each method
        /// checks for that.
        /// </summary>
        internal TextRunBase Font;

        internal ContentStreamRenderer.GraphicsState TextState;

        internal ShowTextBase(TextRunBase textInfo, ContentStreamRenderer.GraphicsState textRenderPar)
        {
            Font = textInfo;
            TextState = textRenderPar;
        }

        /// <summary>
        /// The operand in array form, used so callers can treat every text operator alike.
        /// </summary>
        internal abstract PdfArray ToPdfArray();

        /// <summary>
        /// Sums the advances over the glyphs from startArray to startArray + length, counting all
        /// glyphs and those whose Glyph.IsSpace is set, and hands the totals to TextState. For
        /// example, advances 500, 250 and 500 with one space pass 1250, 3 and 1. The range must lie
        /// inside Font.Count. With no glyphs, both outputs stay 0.
        /// </summary>
        internal void MeasureText(int startArray, int length, out float width, out float height)
        {
            width = 0f;
            height = 0f;
            if (Font == null || Font.Count <= 0)
            {
                return;
            }
            
            var num = 0;
            var num2 = 0;
            var num3 = startArray + length;
            var num4 = 0f;
            for (var i = startArray; i < num3; i++)
            {
                GlyphPosition textInfoItem = Font[i];
                num4 += textInfoItem.Advance;
                if (textInfoItem.Glyph != null && textInfoItem.Glyph.IsSpace)
                {
                    num2++;
                }
                num++;
            }
            // A VerticalTextRun yields only a height through ComputeLinear. Any other run yields
            // only a width through ComputeGray, and the other output stays 0.
            if (IsType3Font())
            {
                height = TextState.ComputeLinear(num4, num, num2);
            }
            else
            {
                width = TextState.ComputeGray(num4, num, num2);
            }
        }

        /// <summary>
        /// True only when Font is a VerticalTextRun.
        /// </summary>
        internal bool IsType3Font()
        {
            return Font is VerticalTextRun;
        }

        public RectangleF? GetBounds()
        {
            GetBoundsEx(out Quadrilateral? bounds);

            if (bounds != null)
                return ((Quadrilateral)bounds).ToRect();

            return null;
        }

        /// <summary>
        /// A null Font gives null bounds. Otherwise the run's own quadrilateral is used.
        /// </summary>
        public void GetBoundsEx(out Quadrilateral? bounds)
        {
            if (Font == null)
            {
                bounds = null;
                return;
            }
            
            bounds = Font.GetQuadrilateral();
        }

        /// <summary>
        /// Two null fonts match, and one null font fails. Otherwise counts must match, and each
        /// position must either have glyphs on both sides with equal CharCode, or no glyph on both
        /// sides with nearly equal Advance. For example, a glyph facing a glyphless entry fails at
        /// once. Advances of entries that do have glyphs are not compared.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (!base.IsSame(other))
            {
                return false;
            }
            
            var showTextBase = other as ShowTextBase;

            if (showTextBase != null)
            {
                if (Font == null && showTextBase.Font == null)
                    return true;

                if (Font != null && showTextBase.Font != null)
                {
                    if (Font.Count != showTextBase.Font.Count)
                        return false;

                    for (int i = 0; i < Font.Count; i++)
                    {
                        GlyphPosition textInfoItem = Font[i];
                        GlyphPosition textInfoItem2 = showTextBase.Font[i];
                        if (textInfoItem.Glyph != null && textInfoItem2.Glyph != null)
                        {
                            if (textInfoItem.Glyph.CharCode != textInfoItem2.Glyph.CharCode)
                                return false;
                        }
                        else if (textInfoItem.Glyph == null && textInfoItem2.Glyph == null)
                        {
                            if (!FloatCompare.NearlyEqual(textInfoItem.Advance, textInfoItem2.Advance))
                                return false;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Null when Font is null.
        /// </summary>
        public string GetText()
        {
            return Font?.GetText();
        }

        /// <summary>
        /// Calculates the bounding boxes of each letter.
        /// </summary>
        internal TextBounds GetGlyphBoxes()
        {
            var fontInfo = Font;
            
            // Returns no boxes when there is no run, no state, or the rendering mode is Clip.
            if (fontInfo == null || TextState == null || TextState.TextRenderingMode == TextRenderingMode.Clip)
                return null;

            var fontMatrix = Font.Matrix;
            
            // The font matrix must decompose into a DMatrix with nonzero X and Y scales. Otherwise
            // there is nothing measurable and null is returned.
            if (!DMatrix.TryCreate(fontMatrix, out DMatrix matrix))
                return null;
            
            if (matrix.ScaleX == 0 || matrix.ScaleY == 0)
                return null;

            var scaleX = Math.Abs(matrix.ScaleX);
            var scaleY = Math.Abs(matrix.ScaleY);

            bool isVertical = fontInfo is VerticalTextRun;

            // The rotation is moved into the range 0 to 2π, so -π/2 becomes 3π/2. Vertical runs
            // then add π/2 plus SkewX, wrapping once if the sum passes 2π, so a rotation of π
            // becomes 3π/2.
            var angle = matrix.Rotation;

            if (angle < 0)
                angle += (float)Math.PI * 2;

            if (isVertical)
            {
                angle += (float)Math.PI / 2 + matrix.SkewX;

                if (angle > (Math.PI * 2))
                    angle -= (float)Math.PI * 2;
            }

            // Rotating by -angle lays the text direction along +X, so differences in transformed X
            // are glyph advances along the baseline.
            var textMatrix = System.Numerics.Matrix3x2.CreateRotation(-angle);

            var minY = float.MaxValue;
            var maxY = float.MinValue;

            // The run origin after rotation. Its X starts the box, and its Y is the baseline that
            // glyph tops are measured from.
            var point1 = fontMatrix.Transform(0, 0);
            var point2 = textMatrix.Transform(point1);

            var prevX = point2.X;
            float currentTextLocation = 0;

            var data = new TextBounds
            {
                Angle = angle,
                Box = new RectangleF()
                {
                    X = point2.X,
                },
            };

            // Distance each glyph advances along the baseline, which later becomes its box width.
            var widths = new float[fontInfo.Count];

            for (int i = 0; i < fontInfo.Count; i++)
            {
                GlyphPosition charItem = fontInfo[i];
                var box = charItem.Glyph?.GlyphBounds ?? RectangleF.Empty;

                PointF newPoint;
                float newPointY;
                float charHeight;

                // Vertical runs advance along font-space Y and take their extent from the glyph
                // box's horizontal span scaled by scaleX. Horizontal runs advance along X and use
                // Top and Height scaled by scaleY.
                if (isVertical)
                {
                    newPoint = textMatrix.Transform(fontMatrix.Transform(0, currentTextLocation + charItem.Advance));
                    if (charItem.Glyph == null)
                    {
                        newPointY = point2.Y;
                    }
                    else
                    {
                        newPointY = point2.Y + (charItem.Glyph.VerticalOrigin - box.Right) * scaleX;
                    }
                    charHeight = box.Width * scaleX;
                }
                else
                {
                    newPoint = textMatrix.Transform(fontMatrix.Transform(currentTextLocation + charItem.Advance, 0));
                    newPointY = point2.Y - box.Top * scaleY;
                    charHeight = box.Height * scaleY;
                }

                // Offset is added only after this glyph's end point is taken, so it widens the
                // next glyph's box. For example, with identity matrices, advances 10 and 10 and a
                // first offset of 2 give end points 10 and 22, and so widths 10 and 12.
                currentTextLocation += charItem.Advance + charItem.Offset;

                widths[i] = newPoint.X - prevX;
                prevX = newPoint.X;

                minY = Math.Min(minY, newPointY);
                maxY = Math.Max(maxY, newPointY + charHeight);
            }

            // Total width runs from the run origin to the last glyph's end point.
            data.Box.Width = prevX - data.Box.X;

            // Pads the vertical extent by 10% on each side. For example, a height of 10 gives a
            // box starting 1 below minY with height 12.
            var heightTotal = maxY - minY;
            var heightCorrection = heightTotal * 0.1f;

            data.Box.Y = minY - heightCorrection;
            data.Box.Height = heightTotal + heightCorrection * 2;

            // Lays the glyph boxes end to end from the start X, all sharing the padded Y and
            // height.
            currentTextLocation = data.Box.X;

            for (var i = 0; i < widths.Length; i++)
            {
                data.Add(new RectangleF(currentTextLocation, data.Box.Y, widths[i], data.Box.Height));
                currentTextLocation += widths[i];
            }

            return data;
        }

        /// <summary>
        /// Per-glyph rectangles in the rotated frame. Box is the whole run, and Angle is the
        /// rotation whose negative produced these coordinates.
        /// </summary>
        internal class TextBounds : List<RectangleF>
        {
            public float Angle;

            public RectangleF Box;
        }
    }
}
