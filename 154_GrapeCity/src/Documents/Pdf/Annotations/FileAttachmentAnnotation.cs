/*
 * Draws a file attachment annotation's icon and maps the icon choice to and from the dictionary's
 * Name entry. The icon is drawn either into the normal appearance stream or straight onto a page,
 * using metrics chosen from the Icon value, with the annotation's colour and opacity. Icon reads
 * and writes the Name entry through a name table with PushPin as its default, and each change
 * invalidates the appearance so it is drawn again with the new shape. File reads and writes the FS
 * entry as a file specification.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Wrappers;
using System;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Annotations
{
    internal class FileAttachmentAnnotation : MarkupAnnotation
    {
        /// <summary>
        /// Lookup table that Icon's getter and setter use to convert between the enum values and
        /// the standard PDF names.
        /// </summary>
        internal static readonly EnumNameMap<FileAttachmentAnnotationIcon> IconNameTable = new EnumNameMap<FileAttachmentAnnotationIcon>(null,
            new Tuple<FileAttachmentAnnotationIcon, IPdfObject>[]
            {
                new Tuple<FileAttachmentAnnotationIcon, IPdfObject>(FileAttachmentAnnotationIcon.Paperclip, PdfName.Std.Paperclip),
                new Tuple<FileAttachmentAnnotationIcon, IPdfObject>(FileAttachmentAnnotationIcon.PushPin, PdfName.Std.PushPin),
                new Tuple<FileAttachmentAnnotationIcon, IPdfObject>(FileAttachmentAnnotationIcon.Tag, PdfName.Std.Tag),
                new Tuple<FileAttachmentAnnotationIcon, IPdfObject>(FileAttachmentAnnotationIcon.Graph, PdfName.Std.Graph)
            });

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            return new FileAttachmentAnnotation(null);
        }

        internal FileAttachmentAnnotation(IPdfDict obj) : base(obj)
        {
        }

        public FileAttachmentAnnotation() : base(PdfName.Std.FileAttachment)
        {
            SetColor(Color.White);
        }
        /// <summary>
        /// Any value other than Graph, Tag or PushPin, Paperclip included, falls to the paperclip
        /// metrics.
        /// </summary>
        internal static AnnotationIconMetrics GetIconMetrics(FileAttachmentAnnotationIcon icon)
        {
            switch (icon)
            {
                case FileAttachmentAnnotationIcon.Graph:
                    return AnnotationIconMetrics.FileAttachmentGraph;
                case FileAttachmentAnnotationIcon.Tag:
                    return AnnotationIconMetrics.FileAttachmentTag;
                case FileAttachmentAnnotationIcon.PushPin:
                    return AnnotationIconMetrics.FileAttachmentPin;
                default:
                    return AnnotationIconMetrics.FileAttachmentPaperclip;
            }
        }

        internal override void OnDraw(Page page, GcGraphics g, Matrix3x2 baseXf, Matrix3x2 matrix)
        {
            var oldXf = g.GetTransformInternal();

            // baseXf goes in front of the current transform so the flipped page rect is drawn in
            // page coordinates; the old transform is restored afterwards.
            g.SetTransformInternal(Matrix3x2.Multiply(baseXf, oldXf)); // paint to the full page

            var rect = DocumentUtilities.FlipRectForPage(page, PdfRect);
            var icon = GetIconMetrics(Icon);
            GcGraphicsExt.DrawCheckIcon(g, icon, rect, Color, Opacity);

            g.SetTransformInternal(oldXf);
        }

        internal override void ClearAppearance()
        {
            // A reply to another annotation gets no drawn appearance, and any existing appearance
            // is left as it is.
            if (ReferenceAnnotation != null && ReferenceType == AnnotationReferenceType.Reply)
            {
                return;
            }

            var icon = GetIconMetrics(Icon);

            var rect = GetRect();
            // A width or height of zero or less is replaced by the chosen icon's size, so the new
            // form's bounds fit that icon.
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
                // not drawn over the old drawing.
                apObj.SetContent(null, false);
            }

            GcGraphicsExt.DrawCheckIcon(apObj.Graphics, icon, apObj.Bounds, Color, Opacity);
        }

        /// <summary>
        /// Gets or sets the icon that represents the attached file.
        /// </summary>
        /// <remarks>Default value is <see cref="FileAttachmentAnnotationIcon.PushPin"/>.</remarks>
        public FileAttachmentAnnotationIcon Icon
        {
            get
            {
                // PushPin is passed as the default, so it is the value returned when the entry
                // supplies no icon.
                return m_PdfObject.GetStruct(PdfName.Std.Name, IconNameTable, FileAttachmentAnnotationIcon.PushPin);
            }
            set
            {
                m_PdfObject.SetStructOrRemove(PdfName.Std.Name, value, IconNameTable, FileAttachmentAnnotationIcon.PushPin);
                // The icon shape depends on this value, so the appearance is invalidated to be
                // drawn again with the new icon.
                InvalidateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the file attachment.
        /// </summary>
        /// <remarks>The method does not clone the given file specification object for setting, so one file specification object should be set to only one annotation.</remarks>
        public FileSpecification File
        {
            get
            {
                // The FS entry is wrapped as a FileSpecification through FileSpecification.Wrap,
                // with Doc passed for resolving it.
                return PdfResolveHelpers.GetDictWrapperInline<FileSpecification, IPdfObject>(m_PdfObject, PdfName.Std.FS, Doc, FileSpecification.Wrap);
            }
            set
            {
                m_PdfObject.Set(PdfName.Std.FS, value);
            }
        }
    }
}
