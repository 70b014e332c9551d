/*
 * Wraps a marked-content reference dictionary (Type MCR) that ties a structure element to marked
 * content inside a form XObject (Stm), a stream owner (StmOwn) or a page. MergeInto decides
 * whether the link survives a document merge by checking each of these targets against the merge
 * data. CreateForMerge yields a fresh wrapper only when MergeInto returns true. ResolveStreamOwner
 * turns a stored indirect reference into a wrapper and writes it back into the dictionary, so
 * later reads skip the lookup. GetContentItem picks the content that holds the marked content,
 * falling back to the parent element's default page.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Structure
{
    internal class McrContentItemLink : RContentItemLink
    {
        internal McrContentItemLink(IPdfDict d)
            : base(d)
        {
        }

        public McrContentItemLink()
            : this(new PdfDict())
        {
            // Setting Type to MCR makes a newly created link a marked-content reference
            // dictionary.
            m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.MCR);
        }

        private protected override Wrappers.PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            // Null means the link has nothing to map into the merged document; otherwise the
            // result is a wrapper over a null dictionary.
            if (!MergeInto(data))
                return null;

            return new McrContentItemLink((IPdfDict)null);
        }

        internal override bool MergeInto(MergeDocumentsData c)
        {
            // Every target that is present must need mapping, and the first present target that
            // does not returns false. With no targets at all, has stays false and the result is
            // false. For example, a link with only a page that needs mapping returns true.
            bool has = false;

            var fo = this.FormXObject;
            if (fo != null)
            {
                if (!c.NeedsMapping(fo))
                    return false;
                has = true;
            }

            var contentStreamOwner = ResolveStreamOwner();
            if (contentStreamOwner != null)
            {
                if (!c.NeedsMapping(contentStreamOwner))
                    return false;
                has = true;
            }

            var page = this.Page;
            if (page != null)
            {
                if (!c.NeedsMapping(page))
                    return false;
                has = true;
            }
            return has;
        }

        internal PdfWrapperBase ResolveStreamOwner()
        {
            // Resolution order: a value already holding a wrapper is returned directly, and
            // anything other than a reference yields null. A reference to an object already loaded
            // in its document is used as is, except that an AcroForm field becomes its first
            // widget (null if it has none). Otherwise the reference is resolved to a dictionary,
            // and only an XObject is wrapped.
            if (!m_PdfObject.TryGetValue(PdfName.Std.StmOwn, out var obj))
                return null;

            PdfWrapperBase aorf;

            if (obj is PdfWrapperBase obje)
                return obje;

            if (obj is not IPdfRef pdfRef)
                return null;

            var r = pdfRef.Ref;
            var refObj = r.Doc.FindObject(r.ObjID);
            if (refObj != null)
            {
                aorf = null;
                if (refObj is AcroForms.Field refObjFelidOfAcroform)
                {
                    if (refObjFelidOfAcroform.Widgets.Count > 0)
                    {
                        aorf = refObjFelidOfAcroform.Widgets[0];
                    }
                }
                else
                    aorf = refObj as PdfWrapperBase;

                if (aorf != null)
                    m_PdfObject.SetSilent(PdfName.Std.StmOwn, aorf);

                return aorf;
            }

            //取得したレファレンスオブジェクトを再度取得
            if (!r.TryResolve(out IPdfDict pdfObj, out _, true))
                return null;

            aorf = null;
            // Only XObject dictionaries become wrappers here; any other resolved type gives null
            // and nothing is cached.
            if (pdfObj.TryGet(PdfName.Std.Type, out PdfName pdfType, true) && pdfType == PdfName.Std.XObject)
                aorf = PdfResolveHelpers.ResolveObject<PdfWrapperBase, PdfStreamObjectBase>(null, r, null, XObjectFactory.CreateXObject);

            if (aorf != null)
                m_PdfObject.SetSilent(PdfName.Std.StmOwn, aorf);

            return aorf;
        }

        internal override IContentItem GetContentItem()
        {
            // Order of preference: the form XObject, then the link's page, then the parent
            // element's DefaultPage. StmOwn is not consulted.
            var xf = this.FormXObject; 

            if (xf != null)
                return xf;

            var p = this.Page;

            if (p != null)
                return p;

            return this.StructElement?.DefaultPage;
        }

        /// <summary>
        /// Gets or sets the <see cref="GrapeCity.Documents.Pdf.Graphics.FormXObject"/> that specifies
        /// a content stream.
        /// </summary>
        public FormXObject FormXObject
        {
            get
            {
                return PdfResolveHelpers.GetDictWrapperInline<FormXObject, PdfStreamObjectBase>(m_PdfObject, PdfName.Std.Stm, null, FormXObject.Wrap);
            }
            set
            {
                m_PdfObject.Set(PdfName.Std.Stm, value);
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase"/>
        /// that specifies an annotation or field object in order to identify the object
        /// that owns the content stream.
        /// </summary>
        public PdfWrapperBase ContentStreamOwner
        {
            get
            {
                return this.ResolveStreamOwner();
            }
            set
            {
                m_PdfObject.Set(PdfName.Std.StmOwn, value);
            }
        }

        public int MCID
        {
            get
            {
                // Returns -1 when MCID is absent, so a missing id can be told apart from id 0.
                return m_PdfObject.GetInt(PdfName.Std.MCID, -1);
            }
            set
            {
                // An equal value returns early without rewriting the key.
                if (this.MCID == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.MCID, value, null);
            }
        }
    }
}
