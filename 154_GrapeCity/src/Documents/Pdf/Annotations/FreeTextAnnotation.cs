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
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// Free-text annotation whose callout line is kept in the CL entry; bounds, appearance and
    /// on-page drawing all take the callout line and its line ending into account.
    /// </summary>
    internal class FreeTextAnnotation : MarkupAnnotation
    {
        /// <summary>
        /// Bit in m_PdfFlags that records which orientation the CL points are stored in; it shares
        /// the value 32 with c_flgMax.
        /// </summary>
        private protected const int c_flgTopLeftCalloutLine = 32;
        private protected const int c_flgMax = 32;
        private const VariableTextJustification c_defaultJustification = VariableTextJustification.LeftJustified;
        private const float c_defaultLineWidth = 1f;
        private const LineEndingStyle c_defaultLineEndStyle = LineEndingStyle.None;

        internal FreeTextAnnotation(IPdfDict w) : base(w)
        {
        }

        /// <summary>
		/// Creates default instance of FreeTextAnnotation class.
		/// </summary>
		public FreeTextAnnotation()
            : base(PdfName.Std.FreeText)
        {
        }

        private protected override void SaveRectAndRd()
        {
            base.SaveRectAndRd();
            // Runs after the base has saved Rect and RD, so that the CL points are rotated against
            // the same page state as the rectangle.
            m_PdfObject.RotatePointArray(PdfName.Std.CL, ref m_PdfFlags, c_flgTopLeftCalloutLine, Page);
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeDocumentsData)
        {
            // A merge copy starts with no wrapped dictionary; the merge fills it in afterwards.
            return new FreeTextAnnotation(null);
        }

        internal override void UpdateAppearance()
        {
            base.UpdateAppearance();

            // Marks the annotation with intent FreeTextCallout only when a callout line exists;
            // without CL the intent entry is left as it is.
            if (m_PdfObject.ContainsKey(PdfName.Std.CL))
            {
                m_PdfObject.Set(PdfName.Std.IT, PdfName.Std.FreeTextCallout);
            }
        }

        private PointF[] PdfPathTopLeft
        {
            get
            {
                // Returns the callout in PDF coordinates, or null when there is no CL entry, which
                // OnDraw checks for.
                return m_PdfObject.GetPointArrayReversed(PdfName.Std.CL, m_PdfFlags, c_flgTopLeftCalloutLine, Page);
            }
        }

        private struct FreeTextBounds
        {
            public float Left;
            public float Top;
            public float Right;
            public float Bottom;
        }

        internal override void ClearAppearance()
        {
            // Replies do not get their own appearance rebuilt here.
            if (ReferenceAnnotation != null && ReferenceType == AnnotationReferenceType.Reply)
                return;

            // if PDF already has rich text appearance stream, and EldeRaDocument.BuildRichTextAppearanceStreams
            // flag is not set, we must not change the appearance stream either, because changing the
            // appearance stream without actually supporting rich text formatting will lead to garbled
            // output.
            var richText = RichText;
            if (!EldeRaDocument.BuildRichTextAppearanceStreams && !string.IsNullOrEmpty(richText))
                return;

            // calculate bbox of everything that will be drawn
            var calloutLine = CalloutLine; // in absolute coordinates
            var rect = GetRect();
            var lw = LineWidth;
            var textOffsets = TextOffsets;
            var le = LineEndStyle;

            FreeTextBounds bbox;
            bbox.Left = rect.Left;
            bbox.Top = rect.Top;
            bbox.Right = rect.Right;
            bbox.Bottom = rect.Bottom;

            // Without a callout line, bbox stays equal to the rectangle and neither Rect nor RD
            // changes.
            if (calloutLine != null && calloutLine.Count > 0)
            {
                foreach (PointF p in calloutLine)
                    AddToBBox(p, ref bbox);

                // margin for the line width and the line ending
                float max = le != LineEndingStyle.None ? DocumentUtilities.ScaleSize(lw) : LineWidth;
                foreach (PointF p in calloutLine)
                {
                    AddToBBox(new PointF(p.X - max, p.Y - max), ref bbox);
                    AddToBBox(new PointF(p.X + max, p.Y - max), ref bbox);
                    AddToBBox(new PointF(p.X + max, p.Y + max), ref bbox);
                    AddToBBox(new PointF(p.X - max, p.Y + max), ref bbox);
                }

                // offsets
                var offsets = textOffsets ?? new Offsets();
                offsets.Left += rect.Left - bbox.Left;
                offsets.Top += rect.Top - bbox.Top;
                offsets.Right += bbox.Right - rect.Right;
                offsets.Bottom += bbox.Bottom - rect.Bottom;
                // RD is written only when some offset is non-zero, so a callout lying inside the
                // rectangle leaves the dictionary unchanged.
                if (offsets.Left != 0 || offsets.Top != 0 || offsets.Right != 0 || offsets.Bottom != 0)
                {
                    SetRectDifferences(offsets);
                    textOffsets = offsets;
                }

                // update annotation rectangle
                rect = RectangleF.FromLTRB(bbox.Left, bbox.Top, bbox.Right, bbox.Bottom);
                SetRectRaw(rect);
            }

            // prepare
            var ap = GetNormalAppearance();
            if (ap == null)
            {
                ap = CreateFormXObjectForRect();
                SetNormalAppearance(ap);
            }
            else
                ap.SetContent(null, false);

            // set content
            var mtx = Matrix3x2.Identity;
            mtx.M31 -= bbox.Left;
            mtx.M32 -= bbox.Top;
            ap.Graphics.SetTransformInternal(mtx);

            ap.Graphics.DrawTextField(rect, DefaultAppearance, Opacity, Color, textOffsets, lw, LineDashPattern, Justification,
                calloutLine, le, Contents, richText, StyleString, Rotate);
        }

        /// <summary>
        /// Widens bbox in place to include p; bbox may only grow, never shrink.
        /// </summary>
        private static void AddToBBox(PointF p, ref FreeTextBounds bbox)
        {
            bbox.Left = Math.Min(bbox.Left, p.X);
            bbox.Top = Math.Min(bbox.Top, p.Y);
            bbox.Right = Math.Max(bbox.Right, p.X);
            bbox.Bottom = Math.Max(bbox.Bottom, p.Y);
        }

        internal override void OnDraw(Page page, GcGraphics graphics, Matrix3x2 pdfPageMatrix, Matrix3x2 cropBoxMatrix)
        {
            var savedMtx = graphics.GetTransformInternal();
            // The page matrix is applied before the caller's transform, and the caller's transform
            // is restored at the end.
            graphics.SetTransformInternal(Matrix3x2.Multiply(pdfPageMatrix, savedMtx));

            var rect = DocumentUtilities.FlipRectForPage(page, PdfRect);
            var pdfPathTopLeft = PdfPathTopLeft;
            // The flip is done in place on the array from PdfPathTopLeft.
            if (pdfPathTopLeft != null)
                DocumentUtilities.FlipPointsForPage(page, pdfPathTopLeft);

            graphics.DrawTextField(rect, DefaultAppearance, Opacity, Color, GetRectDifferences(), LineWidth, LineDashPattern, Justification,
                pdfPathTopLeft, LineEndStyle, Contents, RichText, StyleString, Rotate);

            graphics.SetTransformInternal(savedMtx);
        }

        /// <summary>
        /// Gets the fonts used by text in the Contents.
        /// This key's value may be ignored by products that can show a rich text appearance stream directly.
        /// </summary>
        public DefaultAppearance DefaultAppearance => DefaultAppearanceSettings;

        /// <summary>
        /// Gets or sets the text offsets in user space units.
        /// </summary>
        public Offsets? TextOffsets
        {
            get => GetRectDifferences();
            set
            {
                // Rebuilds the appearance only when SetRectDifferences reports a change.
                if (SetRectDifferences(value))
                    InvalidateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets opacity in range [0, 100].
        /// </summary>
        public new float Opacity
        {
            get => base.Opacity;
            set => base.Opacity = value;
        }

        /// <summary>
        /// Gets or sets justification of the freetext.
        /// </summary>
        public VariableTextJustification Justification
        {
            get => (VariableTextJustification)m_PdfObject.GetInt(PdfName.Std.Q, (int)VariableTextJustification.LeftJustified);
            set
            {
                if (Justification == value)
                    return;

                // When the value equals the left-justified default, the Q entry is presumably left
                // out of the dictionary.
                m_PdfObject.SetInt(PdfName.Std.Q, (int)value, (int)VariableTextJustification.LeftJustified);
                InvalidateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public new Color Color
        {
            get => base.Color;
            set => base.Color = value;
        }

        /// <summary>
        /// Gets or sets the default style sting.
        /// This key's value may be ignored by products that can show a rich text appearance stream directly.
        /// </summary>
        public string StyleString
        {
            get => m_PdfObject.GetString(PdfName.Std.DS, null);
            set
            {
                if (StyleString == value)
                    return;

                // An empty string is not stored, so an empty value and null both mean that DS is
                // absent.
                m_PdfObject.SetStringNotEmpty(PdfName.Std.DS, value);
                InvalidateAppearance();
            }
        }

        /// <summary>
        /// Gets or set the callout line in device coordinate space.
        /// </summary>
        public IReadOnlyList<PointF> CalloutLine
        {
            get => m_PdfObject.GetPointArrayRotated(PdfName.Std.CL, m_PdfFlags, c_flgTopLeftCalloutLine, Page);
            set
            {
                // A callout needs 2 or 3 points; null removes it. Any other count throws.
                if (value != null && value.Count != 2 && value.Count != 3)
                    throw (new ArgumentException("CalloutLine"));

                m_PdfObject.SetPointArrayRotated(PdfName.Std.CL, value, ref m_PdfFlags, c_flgTopLeftCalloutLine);
                InvalidateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the callout line in PDF coordinate space.
        /// </summary>
        public IReadOnlyList<PointF> PdfCalloutLine
        {
            get => PdfPathTopLeft;
            set
            {
                if (value != null && value.Count != 2 && value.Count != 3)
                    throw (new ArgumentException("CalloutLine"));

                m_PdfObject.SetPointArrayReversed(PdfName.Std.CL, value, ref m_PdfFlags, c_flgTopLeftCalloutLine);
                InvalidateAppearance();
            }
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
                // An empty or null pattern goes back to a solid border, so the style always agrees
                // with the pattern.
                BorderInfo.Style = (value == null || value.Length == 0) ? BorderStyle.Solid : BorderStyle.Dashed;
            }
        }

        /// <summary>
        /// Gets or sets a line ending style for callout line.
        /// </summary>
        public LineEndingStyle LineEndStyle
        {
            get
            {
                return m_PdfObject.GetStruct(PdfName.Std.LE, lineEndingStyleMap, LineEndingStyle.None);
            }
            set
            {
                if (LineEndStyle == value)
                    return;

                m_PdfObject.SetStruct(PdfName.Std.LE, value, lineEndingStyleMap);
                InvalidateAppearance();
            }
        }
    }
}
