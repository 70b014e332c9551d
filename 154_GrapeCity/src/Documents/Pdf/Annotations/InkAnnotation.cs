/*
 * Keeps an ink annotation's freehand paths, stored under InkList, in step with how they are drawn.
 * Paths and PdfPaths read and write the same InkList through rotated and reversed point-path
 * helpers, and every setter invalidates the appearance. ClearAppearance rebuilds the stored normal
 * appearance: it bounds the paths, pads the bounds by half the line width, resizes the annotation
 * rectangle to fit, and redraws the ink. OnDraw skips the stored appearance and draws the same ink
 * straight onto a page graphics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Annotations
{
    internal class InkAnnotation : MarkupAnnotation
    {
        /// <summary>
        /// Bit in m_PdfFlags that is passed with InkList to every point-path get, set and rotate
        /// call in this class.
        /// </summary>
        private protected const int c_flgTopLeftPaths = 32;
        private protected const int c_flgMax = 32;

        internal InkAnnotation(IPdfDict w) : base(w)
        {
        }

        /// <summary>
        /// Creates default instance of InkAnnotation class.
        /// </summary>
        public InkAnnotation() : base(PdfName.Std.Ink)
        {
        }

        /// <summary>
        /// After the base class saves the rectangle, InkList is also passed through
        /// RotatePointPaths with the same flag bit and the current page.
        /// </summary>
        private protected override void SaveRectAndRd()
        {
            base.SaveRectAndRd();
            m_PdfObject.RotatePointPaths(PdfName.Std.InkList, ref m_PdfFlags, c_flgTopLeftPaths, Page);
        }

        /// <summary>
        /// A merge starts from a wrapper with no dictionary behind it.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeDocumentsData)
        {
            return new InkAnnotation(null);
        }

        private PointF[][] PdfPathsTopLeft
        {
            get
            {
                return m_PdfObject.GetPointPathsReversed(PdfName.Std.InkList, m_PdfFlags, c_flgTopLeftPaths, Page);
            }
        }

        internal override void ClearAppearance()
        {
            // Replies keep whatever appearance they already have.
            if (ReferenceAnnotation != null && ReferenceType == AnnotationReferenceType.Reply)
                return;

            // Opacity is folded into the colour's alpha. An invisible colour or a width of zero or
            // less returns early, so the existing appearance is left unchanged.
            var color = DocumentUtilities.WithAlpha(Opacity, Color);
            float lw = LineWidth;

            // leave default appearance
            if (!ColorVisibilityExtensions.IsVisible(color) || lw <= 0)
                return;
            
            var paths = Paths;
            if (paths == null || paths.Count == 0)
                return;

            PointF p;
            float xMin = float.MaxValue;
            float yMin = float.MaxValue;
            float xMax = float.MinValue;
            float yMax = float.MinValue;
            foreach (PointF[] pa in paths)
            {
                // Null paths and paths with fewer than two points add nothing to the bounds.
                if (pa != null && pa.Length >= 2)
                {
                    // A two-point path is a straight segment, so its two ends bound it. Longer
                    // paths are expanded by CreateBezierPoints at 0.5f, and every point it returns
                    // is taken into the bounds.
                    if (pa.Length == 2)
                    {
                        p = pa[0];
                        xMin = Math.Min(xMin, p.X);
                        yMin = Math.Min(yMin, p.Y);
                        xMax = Math.Max(xMax, p.X);
                        yMax = Math.Max(yMax, p.Y);
                        p = pa[1];
                        xMin = Math.Min(xMin, p.X);
                        yMin = Math.Min(yMin, p.Y);
                        xMax = Math.Max(xMax, p.X);
                        yMax = Math.Max(yMax, p.Y);
                    }
                    else
                    {
                        var pp = DocumentUtilities.CreateBezierPoints(pa, 0.5f);
                        foreach (var point in pp)
                        {
                            xMin = Math.Min(xMin, point.X);
                            yMin = Math.Min(yMin, point.Y);
                            xMax = Math.Max(xMax, point.X);
                            yMax = Math.Max(yMax, point.Y);
                        }
                    }
                }
            }

            // lineWidth/2 (±lineWidth/2)
            float pad = lw / 2;
            // Half the stroke extends past each point. For example, with lw = 2 and x running from
            // 10 to 50, the rectangle spans 9 to 51.
            xMin -= pad;
            yMin -= pad;
            xMax += pad;
            yMax += pad;

            // update annotation's rectangle
            SetRectRaw(RectangleF.FromLTRB(xMin, yMin, xMax, yMax));
            
            // prepare
            var ap = GetNormalAppearance();
            // The first call creates a form XObject sized to the new rectangle. Later calls empty
            // the existing one, and the ink is then drawn shifted by -xMin and -yMin so the padded
            // corner sits at the form's origin.
            if (ap == null)
            {
                ap = CreateFormXObjectForRect();
                SetNormalAppearance(ap);
            }
            else
                ap.SetContent(null, false);

            // set content
            ap.Graphics.DrawInk(paths, -xMin, -yMin, color, lw, LineDashPattern);
        }

        /// <summary>
        /// The same visibility and empty-path checks apply here. The page matrix is multiplied into
        /// the transform only for this drawing and restored afterwards.
        /// </summary>
        internal override void OnDraw(Page page, GcGraphics graphics, Matrix3x2 pdfPageMatrix, Matrix3x2 cropBoxMatrix)
        {
            var color = DocumentUtilities.WithAlpha(Opacity, Color);
            float lw = LineWidth;

            // leave default appearance
            if (!ColorVisibilityExtensions.IsVisible(color) || lw <= 0)
                return;

            var inkList = PdfPathsTopLeft;
            if (inkList == null || inkList.Length == 0)
                return;
            
            var savedMtx = graphics.GetTransformInternal();
            graphics.SetTransformInternal(Matrix3x2.Multiply(pdfPageMatrix, savedMtx));
            // The result is not captured, so the flip acts on the inkList arrays themselves before
            // they are drawn at offset zero.
            DocumentUtilities.FlipPointArraysForPage(page, inkList);
            
            // set content
            graphics.DrawInk(inkList, 0, 0, color, lw, LineDashPattern);
            
            graphics.SetTransformInternal(savedMtx);
        }

        /// <summary>
        /// Gets or sets the border line width.
        /// </summary>
        public float LineWidth
        {
            get => BorderInfo.Width;
            set => BorderInfo.Width = value;
        }

        /// <summary>
        ///	Gets or sets a dash pattern for border line. This array contains an even number of floating point numbers.
        /// </summary>
        public float[] LineDashPattern
        {
            get => BorderInfo.DashPattern;
            set
            {
                BorderInfo.DashPattern = value;
                // A null or empty dash array selects a solid border, and any other array selects a
                // dashed one.
                BorderInfo.Style = (value == null || value.Length == 0) ? BorderStyle.Solid : BorderStyle.Dashed;
            }
        }

        /// <summary>
        /// Gets or sets the ink paths in device coordinate space.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<PointF>> Paths
        {
            // Paths gives InkList in device space through the rotated helpers, while PdfPaths
            // gives the same key in PDF space through the reversed helpers.
            get => m_PdfObject.GetPointPathsRotated(PdfName.Std.InkList, m_PdfFlags, c_flgTopLeftPaths, Page);
            set
            {
                m_PdfObject.SetPointPathsRotated(PdfName.Std.InkList, value, ref m_PdfFlags, c_flgTopLeftPaths);
                InvalidateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the ink paths in PDF coordinate space.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<PointF>> PdfPaths
        {
            get => PdfPathsTopLeft;
            set
            {
                m_PdfObject.SetPointPathsReversed(PdfName.Std.InkList, value, ref m_PdfFlags, c_flgTopLeftPaths);
                InvalidateAppearance();
            }
        }
    }
}
