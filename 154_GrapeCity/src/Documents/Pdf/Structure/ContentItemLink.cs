/*
 * Models the links from structure elements to their marked content. ContentItemLink treats a link
 * as Empty when its content item can't be resolved or belongs to another document, and SetDocId
 * skips such links. McidContentItemLink wraps a bare MCID number that is resolved against the
 * owning element's default page. RContentItemLink wraps a dictionary that may carry a /Pg page
 * entry. Both forward the raw PDF interfaces they implement to the wrapped object, so either link
 * can stand in for its underlying number or dictionary.
 */
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Structure
{
    public class ContentItemLinkCollection : StructTreeItemCollectionWrapper<ContentItemLink>
    {
        internal ContentItemLinkCollection(StructTreeItemCollection col) : base(col) {  }

        /// <summary>
        /// Gets the owner structure element object.
        /// </summary>
        public StructElement Owner => (StructElement)m_Owner.OwnerRoot;
    }

    public abstract class ContentItemLink : StructTreeItem
    {
        internal abstract IContentItem GetContentItem();

        internal override void SetDocId(int docId)
        {
            // Empty links keep their current document id.
            if (Empty)
                return;

            base.SetDocId(docId);
        }

        internal override bool Empty {
            get {
                var item = GetContentItem();
                var tree = StructTreeRoot;
                // A link is empty when there is no content item or no tree, or when the item's
                // DocID differs from the tree's document. An item with DocID int.MaxValue is never
                // counted as foreign, so tree DocId 5 with item DocID 3 is empty, while item DocID
                // int.MaxValue is not.
                return item == null ||
                    tree  == null ||
                    tree.Doc.DocId != item.DocID && item.DocID != int.MaxValue
                    ;
            }
        }

        /// <summary>
        /// Gets the owner structure element object.
        /// </summary>
        public StructElement StructElement => Owner?.OwnerRoot as StructElement;
    }

    internal class McidContentItemLink : ContentItemLink, IPdfNumber
    {
        private IPdfNumber m_PdfNumber;

        internal McidContentItemLink(IPdfNumber number)
        {
            m_PdfNumber = number;
        }

        public McidContentItemLink(int mcid) : this(new PdfNumber(mcid)) { }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            // No merge copy is made unless MergeInto approves. The copy starts without a number
            // object.
            if (!MergeInto(data))
                return null;

            return new McidContentItemLink((IPdfNumber)null);
        }

        internal override bool MergeInto(MergeDocumentsData data)
        {
            // This is true only when the owning element has a default page and the merge data
            // needs that page mapped.
            var page = StructElement?.DefaultPage;
            return page != null && data.NeedsMapping(page);
        }

        /// <summary>
        /// An MCID is meaningful only relative to a page, so the element's default page serves as
        /// the content item.
        /// </summary>
        internal override IContentItem GetContentItem() { return StructElement?.DefaultPage; }

        public override IPdfObject PdfObject {
            get => m_PdfNumber;
            internal set => m_PdfNumber = (IPdfNumber)value;
        }

        public int MCID => m_PdfNumber.AsInt();

        PdfNumber IPdfNumber.Number => m_PdfNumber.Number;
    }

    internal abstract class RContentItemLink : ContentItemLink, IPdfDict
    {
        private protected IPdfDict m_PdfObject;

        private protected RContentItemLink(IPdfDict dict) => this.m_PdfObject = dict;

        public override IPdfObject PdfObject {
            get => m_PdfObject;
            internal set => m_PdfObject = (IPdfDict)value;
        }

        public Page Page {
            get {
                // Reads /Pg as a Page wrapper. When /Pg is absent, the fallback yields null.
                return PdfResolveHelpers.GetDictWrapperInline<Page, IPdfDict>(m_PdfObject, PdfName.Std.Pg, null,
                (doc, obj) => {
                    return null; // Attempt to set default page to MCR causes writing of directly referenced /Pg objects, which surprises users. 
                });
            }
            set {
                // Assigning the page already stored skips the write to the dictionary.
                if (Page == value)
                    return;

                m_PdfObject.Set(PdfName.Std.Pg, value);
            }
        }
        
        /// <summary>
        /// The IPdfDict members forward to the wrapped dictionary, so the link can be used wherever
        /// its raw dictionary is expected.
        /// </summary>
        IDictionary<PdfName, IPdfObject> IPdfDict.Dict => m_PdfObject.Dict;

        bool IPdfDict.Changed { get => m_PdfObject.Changed; set => m_PdfObject.Changed = value; }
    }
}
