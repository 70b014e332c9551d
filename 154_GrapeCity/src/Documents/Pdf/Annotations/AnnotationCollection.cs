/*
 * Keeps a page's annotation list and each annotation's own list of pages in step. Every insert,
 * remove, replace or clear made here also adds or removes the owning page in the annotation's
 * pageList and raises its change notification, except while IsUpdating() reports an update in
 * progress. Two static helpers build the collection, one from a PDF object and one from a named
 * dictionary entry, and the second uses LoadAnnotations as its factory. Items are checked for
 * null, duplicates and belonging to another document before they are stored.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Localization;

namespace GrapeCity.Documents.Pdf.Annotations
{
    public class AnnotationCollection : PdfOwnedCollectionBase<AnnotationBase>
    {
		private protected override PdfCollection<AnnotationBase> CreateEmpty(MergeDocumentsData data)
        {
            return new AnnotationCollection();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static AnnotationCollection LoadAnnotations(EldeRaDocument doc, IPdfObject obj, Page page, bool soft)
        {
            // Builds the list from obj for the given page, passing Page.FindAnnotation as the
            // callback the shared loader uses with each document and object; soft and the literal
            // false are forwarded unchanged.
            return CreateOwnedCollection<AnnotationCollection, AnnotationBase, IPdfDict, Page>(doc, obj, page, soft, false, (d, o) => Page.FindAnnotation(d, o));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static AnnotationCollection LoadAnnotationsByName(EldeRaDocument doc, IPdfDict dict, PdfName entryName, Page page, bool cache)
        {
            // Gets the collection stored under entryName in dict, with LoadAnnotations supplied as
            // the loader when one has to be built; cache is forwarded to the shared helper.
            return GetOrCreateOwnedCollection<AnnotationCollection, Page>(doc, dict, entryName, page, cache, LoadAnnotations);
        }

        protected override void ClearItems()
        {
            // Before the base clears the list, each annotation drops this page from its pageList,
            // so no annotation keeps pointing at a page it no longer sits on; during an update
            // only the list itself is cleared.
            if (!IsUpdating())
            {
                foreach (var anno in this)
                {
                    ((OwnedCollectionBase<Page>)anno.pageList).RemoveInternal(this.Owner);
                    anno.pageList.OnChanged();
                }
            }
            base.ClearItems();
        }

        protected override void InsertItem(int index, AnnotationBase item)
        {
            if (item == null)
                throw new ArgumentNullException();

            // Rejects an annotation already in this list before any link is changed.
            if (Contains(item))
                throw new Exception(GrapeCity.Documents.Common.Localization.Strings.ItemAlreadyExistsInTheCollection);

            // This check applies only when both sides have a document; an annotation with no
            // document, or a collection whose owner page has none, passes.
            if (Doc != null && item.Doc != null && Doc != item.Doc)
            {
                throw new Exception(string.Format(Strings.ItemBelongsToDifferentDocument, item.GetType().ToString()));
            }

            // The reverse link is added before the base insert; while IsUpdating() is true the
            // annotation's page list is left alone.
            if(!IsUpdating())
            {
                item.pageList.AddInternal(this.Owner);
                item.pageList.OnChanged();
            }
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before base.RemoveItem because afterwards the index no longer
            // refers to it.
            var item = this[index];
            base.RemoveItem(index);
            if (!IsUpdating())
            {
                ((OwnedCollectionBase<Page>)item.pageList).RemoveInternal(this.Owner);
                item.pageList.OnChanged();
            }
        }

        protected override void SetItem(int index, AnnotationBase item)
        {
            if (item == null)
                throw new ArgumentNullException();

            // Unlike InsertItem, this also throws when this collection has a document and the new
            // item has none, since Doc then differs from item.Doc.
            if(Doc != null && Doc != item.Doc)
            {
                throw new Exception(string.Format(Strings.ItemBelongsToDifferentDocument, item.GetType().ToString()));
            }

            // The replaced annotation is captured first and is unlinked from the owner page only
            // after the base has stored the new item.
            var prev = this[index];
            if (!IsUpdating())
            {
                item.pageList.AddInternal(this.Owner);
                item.pageList.OnChanged();
            }

            base.SetItem(index, item);
            if (!IsUpdating())
            {
                ((OwnedCollectionBase<Page>)prev.pageList).RemoveInternal(this.Owner);
                prev.pageList.OnChanged();
            }
        }

        /// <summary>
        /// Gets the <see cref="Page"/> the annotation belongs to.
        /// </summary>
        /// <remarks>
        /// If the annotation does not belong to a page, the property value is null.
        /// </remarks>
        public Page Owner
        {
            // The internal setter accepts only a Page, and the getter casts the untyped base value
            // back to Page.
            get { return (Page)base.Owner; }
            internal set { base.Owner = value; }
        }

        /// <summary>
        /// Gets the <see cref="EldeRaDocument"/> the annotation belongs to.
        /// </summary>
        /// <remarks>
        /// If the annotation does not belong to a document, the property value is null.
        /// </remarks>
        public EldeRaDocument Doc => Owner?.Doc;
    }
    
}
