/*
 * Wraps an object reference dictionary (Type OBJR) whose Obj entry points a structure element at a
 * whole content item, such as a form widget or an XObject, rather than at marked content.
 * ResolveContentItem turns the stored entry into an IContentItem and writes it back into the
 * dictionary. GetContentItem, the Obj getter and MergeInto all go through ResolveContentItem. A
 * link is kept in a merge only when its item resolves and needs mapping.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Structure
{
    internal class ObjrContentItemLink : RContentItemLink
    {
        internal ObjrContentItemLink(IPdfDict d)
            : base(d)
        {
        }

        public ObjrContentItemLink()
            : this(new PdfDict())
        {
            m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.OBJR);
        }

        public ObjrContentItemLink(IContentItem contentItem)
            : this()
        {
            // Stores the item object itself under Obj, which ResolveContentItem returns unchanged
            // through its first type check.
            m_PdfObject.Set(PdfName.Std.Obj, contentItem);
        }

        private protected override Wrappers.PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            if (!MergeInto(data))
                return null;

            return new ObjrContentItemLink((IPdfDict)null);
        }

        internal override bool MergeInto(MergeDocumentsData c)
        {
            // An Obj that cannot be resolved drops the link from the merge, the same as an item
            // that needs no mapping.
            var acPdfObject = ResolveContentItem();
            if (acPdfObject == null)
                return false;

            if (!c.NeedsMapping(acPdfObject))
                return false;
            return true;
        }

        internal IContentItem ResolveContentItem()
        {
            // A loaded object that is neither an IContentItem nor an AcroForm field returns null
            // without caching. A field with no widgets also gives null.
            if (!m_PdfObject.TryGetValue(PdfName.Std.Obj, out var obj))
                return null;

            IContentItem acPdfObject;

            if (obj is IContentItem obje)
                return obje;

            if (obj is not IPdfRef pdfRef)
                return null;

            var r = pdfRef.Ref;
            var refObj = r.Doc.FindObject(r.ObjID);
            if (refObj != null)
            {
                // IContentItem is tested before the field case, so an object that is both is used
                // directly rather than through its first widget.
                if (refObj is IContentItem refObjIndirectField)
                {
                    acPdfObject = refObjIndirectField;
                }
                else if (refObj is AcroForms.Field refObjFelidOfAcroform)
                {
                    if (refObjFelidOfAcroform.Widgets.Count > 0)
                    {
                        acPdfObject = refObjFelidOfAcroform.Widgets[0];
                    }
                    else
                        acPdfObject = null;
                }
                else
                    return null;

                if (acPdfObject != null)
                    m_PdfObject.SetSilent(PdfName.Std.Obj, acPdfObject);

                return acPdfObject;
            }

            //取得したレファレンスオブジェクトを再度取得
            if (!r.TryResolve(out IPdfDict pdfObj, out _, true))
                return null;

            acPdfObject = null;
            // The XObject wrapper is cast to IContentItem; dictionaries of any other Type leave
            // the result null.
            if (pdfObj.TryGet(PdfName.Std.Type, out PdfName pdfType, true) && pdfType == PdfName.Std.XObject)
                acPdfObject = (IContentItem)PdfResolveHelpers.ResolveObject<PdfWrapperBase, PdfStreamObjectBase>(null, r, null, XObjectFactory.CreateXObject);

            if (acPdfObject != null)
                m_PdfObject.SetSilent(PdfName.Std.Obj, acPdfObject);

            return acPdfObject;
        }

        internal override IContentItem GetContentItem()
        {
            return ResolveContentItem();
        }

        public IContentItem Obj
        {
            get
            {
                return this.ResolveContentItem();
            }
            set
            {
                m_PdfObject.Set(PdfName.Std.Obj, value);
            }
        }
    }
}
