using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Graphics
{
    public abstract class SoftMaskBase : PdfWrapperBase
    {
        internal static SoftMaskBase FromObject(EldeRaDocument doc, IPdfObject o)
        {
            // Chooses the wrapper by object kind: a name such as None, a dictionary, or anything
            // else, which is kept as it is.
            var n = o as PdfName;
            if (n != null)
                return new NameSoftMask(n);

            var d = o as IPdfDict;
            if (d != null)
                return new SoftMask(d);

            return new ObjectSoftMask(o);
        }

        protected SoftMaskBase() { }

        public static readonly SoftMaskBase None = new NameSoftMask(PdfName.Std.None);

        internal class NameSoftMask : SoftMaskBase, IPdfName, IPdfObject
        {
            public readonly PdfName name;

            public NameSoftMask(PdfName pn)
            {
                name = pn;
            }

            internal override IPdfObject CloneForMerge(MergeDocumentsData mergeData)
            {
                // A name is immutable and belongs to no document, so the same instance can serve
                // any merge target.
                return this;
            }

            /// <summary>
            /// Merge never needs to create a new name wrapper, because CloneForMerge returns the
            /// existing one.
            /// </summary>
            private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData md) => throw new System.InvalidOperationException();


            public override IPdfObject PdfObject
            {
                get => name;
                // The wrapped name is fixed, so assignment is ignored.
                internal set { }
            }

            PdfName IPdfName.Name
            {
                get { return name; }
            }
        }

        internal class ObjectSoftMask : SoftMaskBase
        {
            private IPdfObject m_PdfObject;

            public ObjectSoftMask(IPdfObject pdfObject)
            {
                m_PdfObject = pdfObject;
            }

            private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData md) => new ObjectSoftMask(null);

            public override IPdfObject PdfObject
            {
                get => m_PdfObject;
                internal set => m_PdfObject = value;
            }
        }
    }

    /// <summary>
    /// Represents a soft mask dictionary whose mask values are taken
    /// from a group XObject.
    /// </summary>
    class SoftMask : SoftMaskBase, IPdfDict, IPdfObject
    {
        private IPdfDict m_PdfObject;

        internal SoftMask(IPdfDict pdfObject)
        {
            m_PdfObject = pdfObject;
        }

        /// <summary>
        /// A new mask defaults to subtype Alpha; the subtype is stored in the dictionary's S entry.
        /// </summary>
        internal SoftMask() : this(new PdfDict())
        {
            m_PdfObject.Set(PdfName.Std.S, PdfName.Std.Alpha);
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData md) => new SoftMask(null);

        /// <summary>
        /// Gets or sets The IPdfDict itself.
        /// </summary>
        public override IPdfObject PdfObject
        {
            get => m_PdfObject;
            internal set => m_PdfObject = (IPdfDict)value;
        }

        /// <summary>
        /// Group XObject whose output shall be used as the source for mask values.
        /// </summary>
        public FormXObject FormXObject
        {
            // No document is passed, so the form it returns has no Doc, and the FormXObject
            // constructor throws on a null document.
            get => PdfResolveHelpers.GetDictWrapperInline<FormXObject, PdfStreamObjectBase>(m_PdfObject, PdfName.Std.G, null, FormXObject.Wrap);
            internal set => m_PdfObject.Set(PdfName.Std.G, value);
        }

        /// <summary>
        /// Gets or sets the soft-mask subtype.
        /// </summary>
        public PdfName Subtype
        {
            get => m_PdfObject.Get<PdfName>(PdfName.Std.S, true);
            internal set => m_PdfObject.Set(PdfName.Std.S, value);
        }

        /// <summary>
        /// Creates a new soft mask.
        /// </summary>
        /// <param name="doc">The document</param>
        /// <param name="bounds">The bounding box of the soft mask, in points.</param>
        public static SoftMask Create(EldeRaDocument doc, RectangleF bounds)
        {
            // The group's BBox starts at zero, and placement is done entirely through Matrix.
            var g = new FormXObject(doc, new RectangleF(0, 0, bounds.Width, bounds.Height));
            // An RGB transparency group gives the mask a defined color space in which it is
            // composited.
            g.GroupAttributes = new TransparencyGroupWrapper() { ColorSpace = global::GrapeCity.Documents.Core.GroupKind.RgbColorSpace };
            // in the PDF coordinate system, to make the mask drawn the same over the content,
            // we apply the offset by the y axis:
            g.Matrix = new Matrix3x2(1, 0, 0, -1, bounds.X, bounds.Y + bounds.Height);
            var sm = new SoftMask();
            sm.m_PdfObject.Set(PdfName.Std.G, g);
            return sm;
        }

        #region PDFObject delegate methods

        IDictionary<PdfName, IPdfObject> IPdfDict.Dict
        {
            get { return m_PdfObject.Dict; }
        }

        bool IPdfDict.Changed
        {
            get { return m_PdfObject.Changed; }
            set { m_PdfObject.Changed = value; }
        }

        #endregion
    }
}
