/*
 * Represents a PDF sound annotation. The icon name stored under the Name key selects icon metrics
 * through ParseIcon. ClearAppearance draws that icon into the normal appearance form, and OnDraw
 * draws it straight onto a page graphics, both using the annotation's color and opacity. Setting
 * Icon invalidates the appearance so it is rebuilt.
 */
using System.Numerics;
using System.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Annotations
{
    internal class SoundAnnotation : MarkupAnnotation
    {
        internal SoundAnnotation(IPdfDict d)
            : base(d) { }

        public SoundAnnotation()
            : base(PdfName.Std.Sound)
        {

        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mc)
        {
            return new SoundAnnotation(null);
        }

        /// <summary>
        /// Only the exact, case-sensitive names "Ear" and "Mic" are matched; any other value,
        /// including null, falls through to the Speaker metrics.
        /// </summary>
        internal static AnnotationIconMetrics ParseIcon(string name)
        {
            if (name == "Ear")
                return AnnotationIconMetrics.l;
            if (name == "Mic")
                return AnnotationIconMetrics.m;
            return AnnotationIconMetrics.n; // Speaker
        }

        internal override void ClearAppearance()
        {
            // Annotations that are replies to another annotation return here without a regenerated
            // appearance.
            if (ReferenceAnnotation != null && ReferenceType == AnnotationReferenceType.Reply)
                return;

            var ss = SoundAnnotation.ParseIcon(Icon);
            var r = GetRect();
            // A zero or negative width or height, such as the 0×0 rect of a new annotation, is
            // replaced by the size from the icon metrics so the icon has room.
            if (r.Width <= 0 || r.Height <= 0)
            {
                r.Width = ss.q;
                r.Height = ss.r;
                SetRectRaw(r);
            }

            var f = GetNormalAppearance();
            // An existing appearance form is reused with its content cleared rather than replaced.
            if (f == null)
            {
                f = CreateFormXObjectForRect();
                SetNormalAppearance(f);
            }
            else
                f.SetContent(null, false);

            GcGraphicsExt.DrawCrossIcon(f.Graphics, ss, f.Bounds, Color, Opacity);
        }

        internal override void OnDraw(Page p, GcGraphics g, Matrix3x2 pageToGraphicsMatrix, Matrix3x2 _)
        {
            var origin = g.GetTransformInternal();
            // Page coordinates are mapped into the current graphics space, and the saved transform
            // is restored after drawing.
            g.SetTransformInternal(Matrix3x2.Multiply(pageToGraphicsMatrix, origin));
            var i = SoundAnnotation.ParseIcon(Icon);
            var r = DocumentUtilities.FlipRectForPage(p, PdfRect);
            GcGraphicsExt.DrawCrossIcon(g, i, r, Color, Opacity);
            g.SetTransformInternal(origin);
        }

        public string Icon
        {
            get { return m_PdfObject.GetName(PdfName.Std.Name, "Speaker"); }
            set
            {
                m_PdfObject.SetName(PdfName.Std.Name, value, "Speaker");
                InvalidateAppearance();
            }
        }

        public SoundObject Sound
        {
            get { return PdfResolveHelpers.GetDictWrapperInline<SoundObject, DocumentStreamObject>(m_PdfObject, PdfName.Std.Sound, Doc, SoundObject.Wrap); }
            set { m_PdfObject.Set(PdfName.Std.Sound, value); }
        }
    }
}
