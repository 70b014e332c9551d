/*
 * Draws a circle annotation as an ellipse border and fill, either into its normal appearance
 * stream or straight onto a page. Both paths first resolve the stroke and fill colours and stop
 * when that fails. They then pass the same rect differences, line width, dash pattern and border
 * effect to DrawBorderEllipse, so the stored appearance and the direct rendering match.
 */
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Annotations
{
    internal class CircleAnnotation : SquareAnnotation
    {
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            // The merge copy starts as a new annotation built on no dictionary.
            return new CircleAnnotation(null);
        }

        internal CircleAnnotation(IPdfDict obj) : base(obj)
        {
        }

        /// <summary>
        /// The base SquareAnnotation constructor runs first, so the subtype written here replaces
        /// any subtype it stored.
        /// </summary>
        public CircleAnnotation()
        {
            // Setting Subtype of the default dictionary to Circle.
            m_PdfObject.Set(PdfName.Std.Subtype, PdfName.Std.Circle);
        }
        internal override void ClearAppearance()
        {
            // When ResolveColors returns false, the method returns before the appearance stream is
            // read or changed.
            if (!ResolveColors(out var stroke, out var fill))
                return;

            var apObj = GetNormalAppearance();
            if (apObj == null)
            {
                apObj = CreateFormXObjectForRect();
                SetNormalAppearance(apObj);
            }
            else
            {
                // An existing normal appearance is reused with its content reset, so the ellipse
                // is drawn onto an empty stream.
                apObj.SetContent(null, false);
            }
            GcGraphicsExt.DrawBorderEllipse(apObj.Graphics, apObj.Bounds, GetRectDifferences(), stroke, fill,
                LineWidth, LineDashPattern, BorderEffect);
        }

        /// <summary>
        /// The page specific draw method.
        /// </summary>
        internal override void OnDraw(Page page, GcGraphics g, Matrix3x2 baseXf, Matrix3x2 matrix)
        {
            if (!ResolveColors(out var stroke, out var fill))
                return;

            var oldXf = g.GetTransformInternal();

            // baseXf goes in front of the current transform so the flipped page rect lands in the
            // right place; the saved transform is restored after drawing.
            g.SetTransformInternal(Matrix3x2.Multiply(baseXf, oldXf)); // paint to the full page
            var rect = DocumentUtilities.FlipRectForPage(page, PdfRect);
            GcGraphicsExt.DrawBorderEllipse(g, rect, GetRectDifferences(), stroke, fill, LineWidth, LineDashPattern, BorderEffect);
            g.SetTransformInternal(oldXf);
        }
    }
}
