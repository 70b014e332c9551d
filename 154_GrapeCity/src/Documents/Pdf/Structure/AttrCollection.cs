/*
 * Wraps PDF structure attribute dictionaries, plus the revision-numbered lists of attribute
 * objects and attribute class names that a structure element carries. AttrCollection builds Attr
 * wrappers for a parent dictionary entry through the shared collection factory. The two revision
 * collections read raw entries through ReadItems, turning each PDF name or dictionary into a
 * revision item and returning null for any other object type. The item setters mark the owning
 * collection as Changed only when the value really differs. Merge copies go through CopyForMerge
 * and CloneForMerge2, which rebuild each item with its current revision number.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Structure
{
    public class AttrCollection : PdfCollection<Attr>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static AttrCollection Create(EldeRaDocument doc, IPdfObject obj, bool isIndirect)
        {
            // Each raw element is turned into an Attr by Attr.Create. The third type argument is
            // the raw PDF type that every item is wrapped from.
            return CreateCollection<AttrCollection, Attr, IPdfDict>(doc, obj, isIndirect, false, Attr.Create); 
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static AttrCollection Wrap(EldeRaDocument doc, IPdfDict parent, PdfName key)
        {
            // Gets or builds the collection that wraps the value stored under key in parent, with
            // Create as the factory when a new wrapper is needed.
            return GetOrCreateCollection<AttrCollection>(doc, parent, key, true, Create);
        }

        /// <summary>
        /// A merge starts from a fresh empty collection; the merge data is not consulted here.
        /// </summary>
        private protected override PdfCollection<Attr> CreateEmpty(MergeDocumentsData data) { return new AttrCollection(); }
    }

    public class Attr : PdfDictWrapper
    {
        internal Attr(IPdfDict dict) : base(dict) {}
        public Attr() : this(new PdfDict()) {}

        internal static Attr Create(EldeRaDocument doc, IPdfDict dict)
        {
            return new Attr(dict);
        }

        /// <summary>
        /// The merge copy starts with a null dictionary rather than a new PdfDict, and the merge
        /// data is not consulted here.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data) { return new Attr((IPdfDict)null); }
    }

    public class AttrClsRevision : RevisionItem
    {
        private IPdfName m_PdfName;

        internal AttrClsRevision(IPdfName pdfName, IPdfNumber rev) : base(rev)
        {
            m_PdfName = pdfName;
        }

        /// <summary>
        /// The class name is obtained through PdfName.GetOrCreate, and the revision defaults to 0
        /// when not given.
        /// </summary>
        public AttrClsRevision(string attrClsName, int revision = 0) : base(revision)
        {
            this.m_PdfName = PdfName.GetOrCreate(attrClsName);
        }

        /// <summary>
        /// The clone reuses the same name object and keeps the current revisionNumber.
        /// </summary>
        internal override RevisionItem CloneForMerge2(MergeDocumentsData data) { return new AttrClsRevision(m_PdfName, revisionNumber); }

        /// <summary>
        /// In PDF form this item is just the class name object.
        /// </summary>
        internal override IPdfObject ToPdfObject() { return m_PdfName; }

        /// <summary>
        /// Gets owner collection.
        /// </summary>
        public AttrClsRevisionCollection Owner => (AttrClsRevisionCollection)m_Owner;

        /// <summary>
        /// Gets the owner structure element object.
        /// </summary>
        public StructElement StructElement => Owner?.Owner;

        /// <summary>
        /// Gets or sets the name of an attribute class name. 
        /// </summary>
        public string AttrClsName {
            get => m_PdfName?.AsString();
            set {
                // The comparison goes through the string getter, so assigning the name already
                // held returns early and leaves the owner's Changed flag untouched.
                if (AttrClsName == value)
                    return;

                this.m_PdfName = PdfName.GetOrCreate(value);
                // An item that has not yet been added to a collection has no owner, so only the
                // name is updated.
                if (this.m_Owner != null)
                    this.m_Owner.Changed = true;
            }
        }
    }

    public class AttrClsRevisionCollection : RevisionItemCollection<AttrClsRevision>
    {
        private static AttrClsRevision CreateItem(IPdfObject pdfObj)
        {
            if (pdfObj is IPdfName pdfName)
            {
                // Only PDF name objects become items. They are created with a null revision number
                // object, unlike AttrRevisionCollection, which passes 0.
                return new AttrClsRevision(pdfName, null);
            }
            return null;
        }

        internal static AttrClsRevisionCollection Wrap(EldeRaDocument doc, IPdfDict parent, PdfName key)
        {
            return ReadItems<AttrClsRevisionCollection>(doc, parent, key, CreateItem);
        }

        internal AttrClsRevisionCollection CopyForMerge(MergeDocumentsData data)
        {
            return CopyForMerge<AttrClsRevisionCollection>(data);
        }

        public AttrClsRevision Add(string attrCls)
        {
            // The new item gets revision 0 and is appended, and it is returned so the caller can
            // set its revision afterwards.
            var rev = new AttrClsRevision(attrCls);
            this.Add(rev);
            return rev;
        }
    }

    public class AttrRevision : RevisionItem
    {
        private Attr m_Attr;

        internal AttrRevision(Attr attr, IPdfNumber rev) : base(rev)
        {
            m_Attr = attr;
        }

        public AttrRevision(Attr attr, int revision = 0) : base(revision)
        {
            m_Attr = attr;
        }

        /// <summary>
        /// The attribute is cloned through its own CloneForMerge (a null attribute stays null), and
        /// the revision number is carried over.
        /// </summary>
        internal override RevisionItem CloneForMerge2(MergeDocumentsData data) { return new AttrRevision((Attr)m_Attr?.CloneForMerge(data), revisionNumber); }

        /// <summary>
        /// The Attr wrapper itself serves as the PDF object for this item.
        /// </summary>
        internal override IPdfObject ToPdfObject() { return m_Attr; }

        /// <summary>
        /// Gets owner collection.
        /// </summary>
        public AttrRevisionCollection Owner => (AttrRevisionCollection)m_Owner;

        /// <summary>
        /// Gets the owner structure element object.
        /// </summary>
        public StructElement StructElement => Owner?.Owner;

        /// <summary>
        /// Gets or sets the attribute object. 
        /// </summary>
        public Attr Attr {
            get => m_Attr;
            set {
                // Assigning the value already held is a no-op, so Changed is not raised without
                // need.
                if (m_Attr == value)
                    return;

                this.m_Attr = value;
                if (this.m_Owner != null)
                    this.m_Owner.Changed = true;
            }
        }
    }

    public class AttrRevisionCollection : RevisionItemCollection<AttrRevision>
    {
        private static AttrRevision CreateItem(IPdfObject pdfObj)
        {
            if (pdfObj is IPdfDict pdfDict)
            {
                // Every dictionary read from the file is wrapped as an attribute with revision 0;
                // other object types give null.
                return new AttrRevision(new Attr(pdfDict), 0);
            }
            return null;
        }

        internal static AttrRevisionCollection Wrap(EldeRaDocument doc, IPdfDict parent, PdfName key)
        {
            return ReadItems<AttrRevisionCollection>(doc, parent, key, CreateItem);
        }

        internal AttrRevisionCollection CopyForMerge(MergeDocumentsData data)
        {
            return CopyForMerge<AttrRevisionCollection>(data);
        }

        public AttrRevision Add()
        {
            // The new attribute is backed by a fresh empty PdfDict.
            var rev = new AttrRevision(new Attr(), 0);
            this.Add(rev);
            return rev;
        }

        public AttrRevision Add(Attr attr)
        {
            // The given attribute is wrapped with revision 0 and appended.
            var rev = new AttrRevision(attr, 0);
            this.Add(rev);
            return rev;
        }
    }
}
