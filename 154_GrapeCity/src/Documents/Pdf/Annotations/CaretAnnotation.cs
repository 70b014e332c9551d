/*
 * Draws a caret annotation's icon, either by rebuilding its normal appearance stream or by
 * painting straight onto a page. Both paths use the same caret icon metrics, colour and opacity,
 * so the stored appearance and the direct rendering look alike. Before drawing into the stream,
 * the appearance path gives a rectangle with no width or height the icon's own size.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Wrappers;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Annotations
{
    internal class CaretAnnotation : MarkupAnnotation
    {
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            return new CaretAnnotation(null);
        }

        internal CaretAnnotation(IPdfDict obj) : base(obj)
        {
        }

        public CaretAnnotation() : base(PdfName.Std.Caret)
        {
            Color = Color.Blue;
        }

        internal override void ClearAppearance()
        {
            // When the annotation is a reply to another annotation, nothing is drawn and any
            // existing appearance is left as it is.
            if (ReferenceAnnotation != null && ReferenceType == AnnotationReferenceType.Reply)
            {
                return;
            }

            var icon = AnnotationIconMetrics.Caret;

            var rect = GetRect();
            // A width or height of zero or less is replaced by the icon size at the same origin,
            // so a 0 by 0 rect becomes icon.Width by icon.Height; SetRectRaw stores it before the
            // form is created from the rect.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                rect.Width = icon.Width;
                rect.Height = icon.Height;
                SetRectRaw(rect);
            }

            var apObj = GetNormalAppearance();
            if (apObj == null)
            {
                apObj = CreateFormXObjectForRect();
                SetNormalAppearance(apObj);
            }
            else
            {
                // An existing normal appearance is reused with its content reset, so the icon is
                // drawn onto an empty stream rather than over the old drawing.
                apObj.SetContent(null, false);
            }

            GcGraphicsExt.DrawCircleIcon(apObj.Graphics, icon, apObj.Bounds, Color, Opacity);
        }

        internal override void OnDraw(Page page, GcGraphics g, Matrix3x2 baseXf, Matrix3x2 matrix)
        {
            var oldXf = g.GetTransformInternal();

            // baseXf is put in front of the current transform so the rect can be given in page
            // coordinates; the old transform is restored at the end so later drawing on g is
            // unaffected.
            g.SetTransformInternal(Matrix3x2.Multiply(baseXf, oldXf)); // paint to the full page

            var icon = AnnotationIconMetrics.Caret;
            var rect = DocumentUtilities.FlipRectForPage(page, PdfRect);
            GcGraphicsExt.DrawCircleIcon(g, icon, rect, Color, Opacity);

            g.SetTransformInternal(oldXf);
        }
    }
}
