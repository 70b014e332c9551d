#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Wrappers;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Pdf.Annotations
{
    // re 12.7.6.6 Redaction Annotations
    public class RedactAnnotation : MarkupAnnotation
    {
        internal static readonly Color DefaultOverlayFillColor = Color.White;
        internal const float BorderWidth = 2;
        internal const bool DefaultOverlayRepeat = false;

        internal const VariableTextJustification DefaultJustification = VariableTextJustification.LeftJustified;

        /// <summary>
        /// This bit in m_PdfFlags records how the stored QuadPoints are oriented. The rotate, get
        /// and set quad helpers below all read or update it.
        /// </summary>
        private protected const int c_flgTopLeftArea = 1 << 5;
        /// <summary>
        /// This hides the base c_flgMax, so subclasses place any further flags above bit 5.
        /// </summary>
        private protected new const int c_flgMax = 1 << 5;

        internal RedactAnnotation(IPdfDict dict) : base(dict)
        {
        }

        public RedactAnnotation() : base(PdfName.Std.Redact) { }

        internal bool UseTopLeftArea
        {
            get { return BitFlags.GetFlag(m_PdfFlags, c_flgTopLeftArea); }
            set { BitFlags.SetFlag(ref m_PdfFlags, c_flgTopLeftArea, value); }
        }

        private protected override void SaveRectAndRd()
        {
            base.SaveRectAndRd();

            // The quad points are rotated after the base has saved Rect and Rd, and the
            // orientation bit is updated to match.
            m_PdfObject.RotateQuadArray(PdfName.Std.QuadPoints, ref m_PdfFlags, c_flgTopLeftArea, Page);
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            // The merge wrapper starts without a dictionary; the merge process supplies the
            // content.
            return new RedactAnnotation(null);
        }

        /// <summary>
        /// Returns bounding Rectangle for list of polygons
        /// </summary>
        /// <param name="areas"></param>
        /// <returns></returns>
        private RectangleF GetBoundingRect(
            IReadOnlyList<Quadrilateral> areas)
        {
            // The caller must pass at least one area, because the first one seeds the bounds;
            // UpdateRectFromArea checks this before calling.
            var r = areas[0].ToRect();
            float x = r.Left;
            float y = r.Top;
            float x1 = r.Right;
            float y1 = r.Bottom;

            for (int i = 1; i < areas.Count; i++)
            {
                r = areas[i].ToRect();
                x = Math.Min(x, r.Left);
                y = Math.Min(y, r.Top);
                x1 = Math.Max(x1, r.Right);
                y1 = Math.Max(y1, r.Bottom);
            }

            // A border is stroked with width BorderWidth (2) centred on the edge, so it reaches 1
            // unit outside each area. For example, x from 10 to 50 becomes 9 to 51, a width of 42.
            if (MarkBorderColor != null)
            {
                x--;
                y--;
                x1++;
                y1++;
            }

            return new RectangleF(x, y, x1 - x, y1 - y);
        }

        private void UpdateRectFromArea()
        {
            var polygons = Area;
            if (polygons != null && polygons.Count > 0)
            {
                var rect = GetBoundingRect(polygons);
                SetRectRaw(rect);
            }
        }


        private Quadrilateral[] GetPdfArea()
        {
            return m_PdfObject.GetQuadArrayReversed(PdfName.Std.QuadPoints, m_PdfFlags, c_flgTopLeftArea, Page);
        }

        internal override void ClearAppearance()
        {
            // An annotation that refers to another one by XRef keeps its current appearance and is
            // not regenerated.
            if (ReferenceAnnotation != null)
            {
                if (ReferenceType == AnnotationReferenceType.Reply)
                    return;
            }
            var rect = Rect;
            var area = Area;
            var areas = area?.ToArray();
            // With no areas, the whole Rect is treated as the single marked area.
            if (areas == null || areas.Length == 0)
                areas = new[] { new Quadrilateral(rect) };

            for (int i = 0; i < areas.Length; i++)
            {
                // Areas are moved into the form's own space, whose origin is the Rect's top-left.
                // For example, an area at (100,200) with Rect at (90,190) is drawn at (10,10).
                areas[i] = Quadrilateral.Offset(areas[i], -rect.Left, -(rect.Top));
            }

            var formNormal = CreateFormXObjectForRect();

            // Opacity is mapped to 0..255 with rounding and then clamped. For example, 0.5 gives
            // (int)(127.5 + 0.5) = 128, and 1.2 is clamped to 255.
            int alpha = Math.Max(Math.Min(255, (int)(Opacity * 255 + 0.5f)), 0);
            Color? fillColor = MarkFillColor;
            Color? borderColor = MarkBorderColor;
            for (int i = 0; i < areas.Length; i++)
            {
                var area1 = areas[i];
                if (fillColor != null)
                    formNormal.Graphics.FillPolygon(area1, Color.FromArgb(alpha, fillColor.Value));
                if (borderColor != null)
                    formNormal.Graphics.DrawPolygon(area1, borderColor.Value, BorderWidth, DashStyle.Solid);
            }

            ClearAppearanceDict();
            SetAppearanceStream(PdfName.Std.N, null, formNormal);
            // The normal and down appearances share one form showing only the mark.
            SetAppearanceStream(PdfName.Std.D, null, formNormal);

            // The overlay uses a separate form, so the overlay text and fill do not end up in the
            // mark appearance.
            formNormal = CreateFormXObjectForRect();

            DefaultAppearance overlayAppearance = OverlayAppearance;
            // Unset overlay font settings fall back to the standard font, size 0 and black.
            overlayAppearance.ResolveDefaults(out Font overlayTextFont, out float overlayTextFontSize, out Color fontColor, AppearanceRendererBase.StandardFont, 0f, Color.Black);

            Redactor.DrawOverlayText(formNormal.Graphics, areas, OverlayFillColor, OverlayText,
                overlayTextFont, overlayTextFontSize, fontColor, OverlayTextRepeat, Justification);

            // The same overlay form is stored both as RO and as the R appearance.
            m_PdfObject.SetSilent(PdfName.Std.RO, formNormal);
            SetAppearanceStream(PdfName.Std.R, null, formNormal);
        }

        #region override of drawAnnotationInGc rendering 
        internal override void OnDraw(Page page, GcGraphics g, System.Numerics.Matrix3x2 displayMatrix, System.Numerics.Matrix3x2 renderMatrix)
        {
            var borderColor = MarkBorderColor;
            var fillColor = MarkFillColor;

            //defind colors for both null cases - redaction annotation is not visible

            Color colorBorder = borderColor != null ? borderColor.Value : Color.Transparent;
            Color colorFill = fillColor != null ? fillColor.Value : Color.Transparent;

            // When neither colour is set or visible, nothing is drawn and the transform is left
            // untouched.
            if (!ColorVisibilityExtensions.IsVisible(colorBorder) && !ColorVisibilityExtensions.IsVisible(colorFill))
                return;

            var areas = this.GetPdfArea();
            if (areas == null || areas.Length == 0)
                areas = [new Quadrilateral(PdfRect)]; //default rect
            var m0 = g.GetTransformInternal();
            // Display coordinates are applied on top of the current transform; m0 is restored
            // after drawing.
            g.SetTransformInternal(System.Numerics.Matrix3x2.Multiply(displayMatrix, m0));

            // Quads are flipped to suit the page before they are drawn under the combined
            // transform.
            DocumentUtilities.FlipQuadsForPage(page, areas);

            int alpha = Math.Max(Math.Min(255, (int)(Opacity * 255 + 0.5f)), 0);

            for (int i = 0; i < areas.Length; i++)
            {
                var area1 = areas[i];
                if (ColorVisibilityExtensions.IsVisible(colorFill))
                    g.FillPolygon(area1, Color.FromArgb(alpha, colorFill));
                if (ColorVisibilityExtensions.IsVisible(colorBorder))
                    g.DrawPolygon(area1, Color.FromArgb(alpha, colorBorder), BorderWidth, DashStyle.Solid);
            }
            g.SetTransformInternal(m0);

        }

        #endregion


        #region public API

        /// <summary>
        /// Gets or sets the array of areas define the annotation.
        /// which is possibly redacted.Each  element of the array defines one Area.
        /// if transformations (e.g. rotation) applied to PDF shold define areas already in tarnformed coordinats.
        /// </summary>
        public IReadOnlyList<Quadrilateral> Area
        {
            get
            {
                return m_PdfObject.GetQuadArrayRotated(PdfName.Std.QuadPoints, m_PdfFlags, c_flgTopLeftArea, Page);
            }
            set
            {
                // The quads are stored first, because the Rect is recomputed from them. The
                // appearance is invalidated last, once both are up to date.
                m_PdfObject.SetQuadArrayRotated(PdfName.Std.QuadPoints, value, ref m_PdfFlags, c_flgTopLeftArea);
                UpdateRectFromArea();
                InvalidateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the array of areas define the annotation.
        /// which is possibly redacted.Each  element of the array defines one  Area.
        /// if transformations (e.g. rotation) applied to PDF 
        /// shold define areas already in tarnformed coordinats.
        /// According to PDF spec the areas shoud go in the PDF
        /// refersing to the x,y coordinates in PDF content stream
        /// (i.e with Y axis going from rigth to left)
        /// </summary>
        public IReadOnlyList<Quadrilateral> PdfArea
        {
            get
            {
                return GetPdfArea();
            }
            set
            {
                // PdfArea writes the quads in reversed order, whereas Area writes them rotated;
                // both keep the orientation bit in sync.
                m_PdfObject.SetQuadArrayReversed(PdfName.Std.QuadPoints, value, ref m_PdfFlags, c_flgTopLeftArea);
                UpdateRectFromArea();
                InvalidateAppearance();
            }
        }


        /// <summary>
        ///  Gets or sets the color used to fill the overlay areas.
        ///  Initial value: White
        /// </summary>
        public Color OverlayFillColor
        {
            get { return GetInteriorColor(DefaultOverlayFillColor); }
            // The appearance is rebuilt only when SetInteriorColor reports a change.
            set { if (SetInteriorColor(value, DefaultOverlayFillColor)) InvalidateAppearance(); }
        }

        /// <summary>
        /// Gets or sets the overlay text, which is drawn in the overlay areas.
        ///  </summary>
        public string OverlayText
        {
            get
            {
                return m_PdfObject.GetString(PdfName.Std.OverlayText,null);
            }
            set
            {
                // Setting the same text skips invalidating the appearance.
                if (OverlayText == value)
                    return;
                // An empty string is passed to SetStringNotEmpty rather than being stored as
                // given.
                m_PdfObject.SetStringNotEmpty(PdfName.Std.OverlayText, value);
                InvalidateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets whether the overlay text can be repeated.
        /// </summary>
        public bool OverlayTextRepeat
        {
            get
            {
                return m_PdfObject.GetBool(PdfName.Std.Repeat, false);
            }
            set
            {
                if (OverlayTextRepeat == value)
                    return;
                m_PdfObject.SetBool(PdfName.Std.Repeat, value, false);
                InvalidateAppearance();
            }
        }


        /// <summary>
        /// Gets the  <see cref="DefaultAppearance"/>, which may contain font type, font size, and color for the overlay text.
        /// </summary>
        public DefaultAppearance OverlayAppearance
        {
            get
            {
                return this.DefaultAppearanceSettings;
            }
        }

        /// <summary>
        /// Gets or sets <see cref = "VariableTextJustification">text justification</see> (alignment in the vertical axis) for overlay text.
        /// </summary>
        public VariableTextJustification Justification
        {
            get
            {
                // Stored under Q, with 0 as the default when the key is absent.
                return (VariableTextJustification)(m_PdfObject.GetInt(PdfName.Std.Q, 0));
            }
            set
            {
                if (Justification == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.Q, (int)value, 0);
                InvalidateAppearance();
            }
        }

        /// <summary>
        ///  Gets or sets the color of the strokes (BorderColor) of the marked area;
        ///  null value means no BorderColor.
        /// </summary>
        public Color? MarkBorderColor
        {
            get
            {
                return m_PdfObject.GetColor(PdfName.Std.OC, null);
            }
            set
            {
                var oldValue = MarkBorderColor;
                if (oldValue == value)
                    return;
                m_PdfObject.SetColor(PdfName.Std.OC, value, null);
                // The Rect is recomputed because its 1-unit margin depends on whether a border
                // colour is set.
                UpdateRectFromArea();
                InvalidateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the color which is used to fill the marked areas;
        /// null value means no fill.
        /// </summary>
        public Color? MarkFillColor
        {
            get
            {
                return m_PdfObject.GetColor(PdfName.Std.AFC, null);
            }
            set
            {
                var oldValue = MarkFillColor;
                if (oldValue == value)
                    return;
                m_PdfObject.SetColor(PdfName.Std.AFC, value, null);
                // The Rect is recomputed here as well, keeping it in step with the current areas.
                UpdateRectFromArea();
                InvalidateAppearance();
            }
        }


        /// <summary>
        /// Gets or sets an explicit [overlay] appearance stream override.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public FormXObject OverlayAppearanceStream
        {
            get
            {
                return PdfResolveHelpers.GetDictWrapperInline<FormXObject, DocumentStreamObject>(
                    this.m_PdfObject,
                    PdfName.Std.RO,
                    Doc, FormXObject.Wrap);
            }
            set
            {
                if (OverlayAppearanceStream == value)
                    return;
                this.m_PdfObject.Set(PdfName.Std.RO, value);
                // Auto appearance is disabled so that regenerating the appearance does not replace
                // the explicitly set RO stream.
                DisableAutoAppearance();
            }
        }

        /// <summary>
        /// Adds a polygon to the annotation <see cref="Area"/>.
        /// This method only works with convex and monotonic polygons.
        /// </summary>
        /// <param name="points">An array of <see cref="PointF"/> that represent the vertices of a polygon.</param>
        /// <param name="fillMode"></param>
        /// <exception cref="ArgumentNullException"><paramref name="points"/> is null.</exception>
        public void AddPolygon(
            PointF[] points,
            FillMode fillMode = FillMode.Alternate)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            // The polygon is split into triangles, and each triangle becomes one quadrilateral in
            // Area.
            var tg = new PolygonTriangulator(points, fillMode);
            var triangles = tg.Triangulate();
            // If triangulation yields no triangles, Area and Rect stay unchanged.
            if (triangles.Any())
            {
                var oldArea = Area;
                // The new triangles are appended to any existing areas, not used in place of them.
                var area = oldArea != null
                    ? new List<Quadrilateral>(oldArea.Count + triangles.Count)
                    : new List<Quadrilateral>(triangles.Count);
                if (oldArea != null)
                    area.AddRange(oldArea);
                foreach (var triangle in triangles)
                {
                    area.Add(PolygonTriangulator.TriangleToQuadrilateral(triangle));
                }
                // Assigning Area also updates Rect and invalidates the appearance.
                Area = area;
            }
        }

        #endregion

    }
}
