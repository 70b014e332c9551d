/*
 * Wraps a structure element dictionary and manages its kids (K) as a StructTreeItemCollection,
 * from which the Children and ContentItems views are built on demand. OnAddedToTree reads K from
 * the dictionary and notifies every kid. OnRemovedFromTree writes the attribute and class
 * revisions back and then notifies the kids. SetDocId passes the MCID offset down the same way.
 * Merging runs CreateForMerge, gated by MergeInto, and then CopyFromForMerge, which copies the
 * dictionary without its parent link.
 */
using System.Collections.Generic;
using System.ComponentModel;

using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Structure
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class StructElement : StructTreeItem, IStructTreeNode, IPdfDict
    {
        private IPdfDict m_PdfObject;
        /// <summary>
        /// Set by the public constructor, OnAddedToTree or CopyFromForMerge; HasItems, HasChildren
        /// and HasContentItems check it for null.
        /// </summary>
        private StructTreeItemCollection m_ContentItems;
        /// <summary>
        /// The Children and ContentItems views are created on first access and wrap the Items
        /// collection current at that moment.
        /// </summary>
        private StructElementCollection m_Children;
        private ContentItemLinkCollection m_ContentItemLinks;
        /// <summary>
        /// Loaded on first access from the A and C entries, and written back to the dictionary in
        /// OnRemovedFromTree.
        /// </summary>
        private AttrRevisionCollection m_AttrRevisions;
        private AttrClsRevisionCollection m_AttrClsRevisions;

        internal StructElement(IPdfDict d)
        {
            m_PdfObject = d;
        }

        public StructElement()
            : this(new PdfDictObject())
        {
            // A new element starts with an empty kids collection owned by itself, stored directly
            // as the K value.
            m_ContentItems = new StructTreeItemCollection()
            {
                OwnerRoot = this
            };
            m_PdfObject.Set(PdfName.Std.K, m_ContentItems);
        }

        public StructElement(string type)
            : this()
        {
            m_PdfObject.SetName(PdfName.Std.S, type, null);
        }

        internal override void SetDocId(int mcidOffset)
        {
            // The offset is applied to this element first and then to each kid, so nested elements
            // and links all receive it.
            base.SetDocId(mcidOffset);

            if (HasItems)
            {
                foreach (StructTreeItem item in m_ContentItems)
                {
                    item.SetDocId(mcidOffset);
                }
            }
        }

        internal override void OnAddedToTree()
        {
            // The kids are re-read from K each time the element joins a tree, replacing any
            // existing collection.
            m_ContentItems = StructTreeItemCollection.CreateCollectionFromDict(Doc, m_PdfObject, PdfName.Std.K, this, true);

            // Walking backwards keeps the remaining indices valid during removal. An MCID link is
            // dropped when FindObjrLink finds a link for its MCID in the same collection.
            for (int i = m_ContentItems.Count - 1; i >= 0; i--)
            {
                var mcrOj = m_ContentItems[i];
                if (mcrOj is McidContentItemLink &&
                    m_ContentItems.FindObjrLink(((McidContentItemLink)mcrOj).MCID) != null)
                {
                    m_ContentItems.RemoveAt(i);
                }
            }

            foreach (StructTreeItem item in m_ContentItems)
            {
                item.OnAddedToTree();
            }
        }

        internal override void OnRemovedFromTree()
        {
            base.OnRemovedFromTree();
            // Owner must be non-null here. P is pointed at the root of the collection that held
            // this element.
            m_PdfObject.SetSilent(PdfName.Std.P, Owner.OwnerRoot);

            if (m_AttrRevisions != null)
            {
                m_AttrRevisions.SaveToDict(m_PdfObject, PdfName.Std.A);
            }
            if (m_AttrClsRevisions != null)
            {
                m_AttrClsRevisions.SaveToDict(m_PdfObject, PdfName.Std.C);
            }

            if (HasItems)
            {
                foreach (StructTreeItem item in m_ContentItems)
                {
                    item.OnRemovedFromTree();
                }
            }
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            if (!MergeInto(data))
                return null;

            return new StructElement((IPdfDict)null);
        }

        private protected override void CopyFromForMerge(PdfWrapperBase i_Original, MergeDocumentsData data)
        {
            var os = (StructElement)i_Original;

            // P is excluded from the copy, so the merged element does not keep the source parent.
            m_PdfObject = os.m_PdfObject.CopyForMerge(data, (n, v) => n != PdfName.Std.P);

            m_AttrRevisions = os.m_AttrRevisions?.CopyForMerge(data);
            m_AttrClsRevisions = os.m_AttrClsRevisions?.CopyForMerge(data);
            // The kids collection is whatever the dictionary copy holds under K, and the cast
            // requires a StructTreeItemCollection.
            m_ContentItems = (StructTreeItemCollection)m_PdfObject.Get<IPdfObject>(PdfName.Std.K, true);
        }

        internal override bool MergeInto(MergeDocumentsData c)
        {
            // Returns false when a default page exists but needs no mapping. Otherwise it returns
            // true as soon as one kid merges, and false if none does or there are no kids.
            var dp = DefaultPage;
            if (dp != null && !c.NeedsMapping(dp))
                return false;

            if (HasItems)
            {
                foreach (StructTreeItem v in m_ContentItems)
                {
                    if (v.MergeInto(c))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Assigning PdfObject casts to IPdfDict, so any other object type throws.
        /// </summary>
        public override IPdfObject PdfObject { get => m_PdfObject; internal set => m_PdfObject = (IPdfDict)value; }

        /// <summary>
        /// Gets the file attachments associated with the structure element or the content item.
        /// </summary>
        public AssociatedFiles AssociatedFiles
        {
            get
            {
                return AssociatedFiles.FromDict(Doc, m_PdfObject, PdfName.Std.AF, true);
            }
        }

        /// <summary>
        /// Target standard structure type.
        /// </summary>
        public string Type
        {
            get
            {
                return m_PdfObject.GetName(PdfName.Std.S, null);
            }
            set
            {
                if (this.Type == value)
                    return;
                m_PdfObject.SetName(PdfName.Std.S, value, null);
            }
        }

        public StructElement Parent
        {
            get
            {
                // Null when detached, or when the owning collection's root is not a StructElement,
                // such as for a top-level element.
                return Owner?.OwnerRoot as StructElement;
            }
        }

        public IPdfString ID
        {
            get
            {
                return m_PdfObject.Get<IPdfString>(PdfName.Std.ID, true);
            }
            set
            {
                // An equal ID skips both the ID-tree update and the write.
                if (IPdfStringExt.AreEqual(this.ID, value))
                    return;

                var root = this.StructTreeRoot;

                // When attached, the new ID is also registered in the root's ID tree before the
                // key is stored.
                if (root != null)
                    root.idTree.InsertElement(value.String, this);
                m_PdfObject.Set(PdfName.Std.ID, value);
            }
        }

        public Page DefaultPage
        {
            get
            {
                return PdfResolveHelpers.GetDictWrapperInline<Page, IPdfDict>(m_PdfObject, PdfName.Std.Pg, null, (_, _) => null);
            }
            set
            {
                if (this.DefaultPage == value)
                    return;
                m_PdfObject.Set(PdfName.Std.Pg, value);
            }
        }

        public bool HasItems => this.m_ContentItems != null && m_ContentItems.Count > 0;

        public StructTreeItemCollection Items => m_ContentItems;

        public bool HasContentItems => this.m_ContentItems != null && m_ContentItems.HasContentItemLinks();

        public ContentItemLinkCollection ContentItems

        {
            get
            {
                if (m_ContentItemLinks == null)
                    m_ContentItemLinks = new ContentItemLinkCollection(Items);
                return m_ContentItemLinks;
            }
        }

        public bool HasChildren => this.m_ContentItems != null && m_ContentItems.HasStructElements();

        public StructElementCollection Children
        {
            get
            {
                if (m_Children == null)
                    m_Children = new StructElementCollection(Items);
                return m_Children;
            }
        }

        public bool HasAttrs
        {
            get
            {
                // Counts entries under A without creating the Attrs collection.
                return PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.A, true) > 0;
            }
        }

        public AttrRevisionCollection Attrs
        {
            get
            {
                // Wrap reads A once; changes made through the collection reach the dictionary when
                // OnRemovedFromTree saves them.
                if (m_AttrRevisions == null)
                    m_AttrRevisions = AttrRevisionCollection.Wrap(Doc, m_PdfObject, PdfName.Std.A);
                return m_AttrRevisions;
            }
        }

        public bool HasAttrClasses
        {
            get
            {
                return PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.C, true) > 0;
            }
        }

        public AttrClsRevisionCollection AttrClasses
        {
            get
            {
                if (m_AttrClsRevisions == null)
                    m_AttrClsRevisions = AttrClsRevisionCollection.Wrap(Doc, m_PdfObject, PdfName.Std.C);
                return m_AttrClsRevisions;
            }
        }

        public int Revision
        {
            get
            {
                // R reads as 0 when absent, and 0 is also the default passed to SetInt.
                return m_PdfObject.GetInt(PdfName.Std.R, 0);
            }
            set
            {
                if (this.Revision == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.R, value, 0);
            }
        }

        public string Title
        {
            get
            {
                return m_PdfObject.GetString(PdfName.Std.T, null);
            }
            set
            {
                if (this.Title == value)
                    return;
                m_PdfObject.SetString(PdfName.Std.T, value, null);
            }
        }

        public string AlternateDescription
        {
            get
            {
                return m_PdfObject.GetString(PdfName.Std.Alt, null);
            }
            set
            {
                if (this.AlternateDescription == value)
                    return;
                m_PdfObject.SetString(PdfName.Std.Alt, value, null);
            }
        }

        public string ExpandedAbbreviation
        {
            get
            {
                return m_PdfObject.GetString(PdfName.Std.E, null);
            }
            set
            {
                if (this.ExpandedAbbreviation == value)
                    return;
                m_PdfObject.SetString(PdfName.Std.E, value, null);
            }
        }

        public string ActualText
        {
            get
            {
                return m_PdfObject.GetString(PdfName.Std.ActualText, null);
            }
            set
            {
                if (this.ActualText == value)
                    return;
                m_PdfObject.SetString(PdfName.Std.ActualText, value, null);
            }
        }

        #region IStructTreeNode

        StructTreeRoot IStructTreeNode.GetStructTreeRoot()
        {
            // Null when detached; otherwise the tree root is found through the owning collection's
            // root.
            return Owner?.OwnerRoot.GetStructTreeRoot();
        }

        #endregion

        #region IPdfDict

        IDictionary<PdfName, IPdfObject> IPdfDict.Dict
        {
            get
            {
                return m_PdfObject.Dict;
            }
        }

        bool IPdfDict.Changed
        {
            get
            {
                return m_PdfObject.Changed;
            }

            set
            {
                m_PdfObject.Changed = value;
            }
        }

        #endregion
    }
}
