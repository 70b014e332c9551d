/*
 * Represents a PDF square annotation, drawn as a bordered and optionally filled rectangle. New
 * instances start red with a border of width 2 and zero corner radii. OnDraw and ClearAppearance
 * first resolve colors with opacity applied, skip drawing when neither stroke nor fill is visible,
 * and then draw inset by the rect differences. Those differences are kept in step with LineWidth
 * and with the lazily created border effect, whose changes call back into UpdateRectDifferences.
 */
using System;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Annotations
{
    internal class SquareAnnotation : MarkupAnnotation
    {
        private BorderEffect borderEffect;

        internal SquareAnnotation(IPdfDict d)
            : base(d) { }

        public SquareAnnotation()
            : base(PdfName.Std.Square)
        {
            SetColor(Color.Red);
            m_PdfObject.Set(PdfName.Std.Border, new PdfArray(new IPdfObject[]
            {
                // Horizontal corner radius: 0
                // Vertical corner radius: 0
                // Border width: 2
                PdfNumber.Std.V0, PdfNumber.Std.V0, PdfNumber.Std.V2
            }));
        }
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mc)
        {
            return new SquareAnnotation(null);
        }

        internal static readonly Color DefaultFillColor = Color.Transparent;

        /// <summary>
        /// When a border effect is active, every side is padded by the same amount, derived from
        /// the line width and the effect; with no effect the rect differences are removed.
        /// </summary>
        private void UpdateRectDifferences()
        {
            var effect = borderEffect;
            if (effect.Type != BorderEffectType.None)
            {
                var padding = BorderEffect.e(LineWidth, effect);
                SetRectDifferences(new Offsets(padding, padding, padding, padding));
            }
            else
            {
                SetRectDifferences(null);
            }
        }

        /// <summary>
        /// Opacity is folded into the alpha of each visible color. The result is false only when
        /// both stroke and fill are invisible, which callers treat as nothing to draw.
        /// </summary>
        private protected bool ResolveColors(out Color color, out Color fillColor)
        {
            var opacity = Opacity;
            color = Color;
            if (ColorVisibilityExtensions.IsVisible(color))
                color = DocumentUtilities.WithAlpha(opacity, color);
            fillColor = FillColor;
            if (ColorVisibilityExtensions.IsVisible(fillColor))
                fillColor = DocumentUtilities.WithAlpha(opacity, fillColor);
            return ColorVisibilityExtensions.IsVisible(color) || ColorVisibilityExtensions.IsVisible(fillColor);
        }

        internal override void OnDraw(Page p, GcGraphics g, Matrix3x2 pageToGraphicsMatrix, Matrix3x2 _)
        {
            if (!ResolveColors(out var color, out var fillColor))
                return;

            var origin = g.GetTransformInternal();
            g.SetTransformInternal(Matrix3x2.Multiply(pageToGraphicsMatrix, origin));

            var r = DocumentUtilities.FlipRectForPage(p, PdfRect);
            GcGraphicsExt.DrawBorderRectangle(g, r, GetRectDifferences(), color, fillColor, LineWidth, LineDashPattern, BorderEffect);
            g.SetTransformInternal(origin);
        }

        internal override void ClearAppearance()
        {
            if (ReferenceAnnotation != null && ReferenceType == AnnotationReferenceType.Reply)
                return;

            // When nothing is visible, the method returns before touching the existing appearance
            // stream and leaves it as it was.
            if (!ResolveColors(out var color, out var fillColor))
                return;

            var appCS = GetNormalAppearance();
            if (appCS == null)
            {
                appCS = CreateFormXObjectForRect();
                SetNormalAppearance(appCS);
            }
            else
                appCS.SetContent(null, false);

            GcGraphicsExt.DrawBorderRectangle(appCS.Graphics, appCS.Bounds, GetRectDifferences(), color, fillColor, LineWidth, LineDashPattern, BorderEffect);
        }

        /// <summary>
        /// Created on first access with UpdateRectDifferences as its change callback, so changes to
        /// the effect resize the rect differences.
        /// </summary>
        public BorderEffect BorderEffect
        {
            get
            {
                if (borderEffect == null)
                    borderEffect = new BorderEffect(this, UpdateRectDifferences);
                return borderEffect;
            }
        }

        public float LineWidth
        {
            get { return BorderInfo.Width; }
            set
            {
                BorderInfo.Width = value;
                // The padding depends on line width, so it is recomputed only while an effect is
                // active.
                if (BorderEffect.Type != BorderEffectType.None)
                    UpdateRectDifferences();
            }
        }

        public float[] LineDashPattern
        {
            get { return BorderInfo.DashPattern; }
            set
            {
                BorderInfo.DashPattern = value;
                // A null or empty pattern means a solid border; any other pattern switches the
                // style to dashed.
                BorderInfo.Style = value == null || value.Length == 0 ? BorderStyle.Solid : BorderStyle.Dashed;
            }
        }

        public Color FillColor
        {
            get
            {
                return m_PdfObject.GetColor(PdfName.Std.IC, DefaultFillColor);
            }
            set
            {
                // Assigning the current color returns early, so the appearance is not invalidated
                // needlessly.
                if (FillColor == value)
                    return;
                m_PdfObject.SetColor(PdfName.Std.IC, value, DefaultFillColor);
                InvalidateAppearance();
            }
        }
    }
}
