/*
 * Keeps a document's ordered list of pages and tracks which collection owns each page. Inserts,
 * replacements and removals go through the overridden Collection hooks. These hooks set or clear a
 * page's Owner, flush the content streams of pages that leave, and set the modified bit. While the
 * document's save stage is InProgress, only appending is allowed: an append first writes the
 * current last page's content to the document writer, and the other edits throw. Helper methods
 * create pages, reorder them, and clone a page together with its fields and annotations.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;

using S = GrapeCity.Documents.Pdf.Localization.Strings;

namespace GrapeCity.Documents.Pdf
{
    public class PageCollection : Collection<Page>
    {
        internal const int DefaultFlag = 0x01;
        internal const int ModifiedFlag = 0x01;

        /// <summary>
        /// Bit set behind IsModified; only ModifiedFlag is read or written here.
        /// </summary>
        int Flags;
        internal readonly DocumentHost host;

        internal PageCollection(DocumentHost Doc) => this.host = Doc;

        internal bool IsModified
        {
            get { return (Flags & ModifiedFlag) != 0;  }
            set { BitFlags.SetFlags(ref Flags, ModifiedFlag, value); }
        }

        /// <summary>
        /// Throws every time; callers decide when by checking the save stage first.
        /// </summary>
        internal void ThrowIfRestricted()
        {
            throw new InvalidOperationException(S.EldeRaDocument_InStreamMode_Page);
        }

        protected override void ClearItems()
        {
            if (Doc.SaveStage == DocumentState.InProgress)
                ThrowIfRestricted();

            // Each page flushes its streams and drops its Owner before the list empties, so the
            // pages can later be added to a collection again.
            foreach (var p in this)
            {
                p.FlushContentStreams();
                p.Owner = null;
            }
            base.ClearItems();
            IsModified = true;
        }

        protected override void InsertItem(int index, Page item)
        {
            // A page can belong to only one collection; removal clears Owner, so a removed page
            // can be re-added.
            if (item.Owner != null)
                throw new ArgumentException(string.Format(S.ArgumentException_PageAlreadyInCollection, typeof(Page).Name));
            if (Doc.SaveStage == DocumentState.InProgress)
            {
                // During a streaming save only appends pass: with Count 3, index 3 is accepted and
                // index 1 throws. The current last page is written before the new page joins.
                if (index != Count)
                    ThrowIfRestricted();

                Last?.WriteContent(Doc.Writer);
            }

            item.Owner = this;
            base.InsertItem(index, item);
            IsModified = true;
        }

        protected override void RemoveItem(int index)
        {
            if (Doc.SaveStage == DocumentState.InProgress)
                ThrowIfRestricted();

            this[index].FlushContentStreams();
            this[index].Owner = null;

            base.RemoveItem(index);
            IsModified = true;
        }

        protected override void SetItem(int index, Page item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            if (Doc.SaveStage == DocumentState.InProgress)
                ThrowIfRestricted();

            // The outgoing page is flushed and released before the incoming page takes ownership.
            this[index].FlushContentStreams();
            this[index].Owner = null;

            item.Owner = this;
            base.SetItem(index, item);
            IsModified = true;
        }

        public void ClonePage(int sourceIndex, int destinationIndex, bool cloneAnnotations = true, bool cloneFields = true)
        {
            var sourcePage = this[sourceIndex];
            var doc = Doc;

            foreach (var h in doc.FontHandlers)
            {
                h.ReleaseFontData();
            }

            // Source and target are the same document, so the clone stays inside it.
            var mergeData = new MergeDocumentsData()
            {
                Options = new MergeDocumentOptions(),
                SourceDoc = doc,
                Doc = doc,
                IsMerging = false
            };

            mergeData.CachedPages = sourcePage.ResourceDictionary;
            var clonedPage = mergeData.CloneObj(sourcePage);
            if (cloneFields || cloneAnnotations)
            {
                // The count is taken before the loop, so clones appended to Fields are not visited
                // again; with 4 fields, only indexes 0 to 3 are checked. A field is cloned when
                // any of its widgets lies on the source page.
                var count = doc.AcroForm.Fields.Count;
                for (int i = 0; i < count; i++)
                {
                    var sourceField = doc.AcroForm.Fields[i];
                    var w = sourceField.Widgets.FirstOrDefault(a => a.Pages.Contains(sourcePage));
                    if (w != null)
                    {
                        var clonedField = mergeData.CloneObj(sourceField);
                        if (clonedField != null)
                        {
                            mergeData.AddFieldHierarchy(clonedField, doc.AcroForm.Fields);
                            doc.AcroForm.Fields.Add(clonedField);
                        }
                    }
                }
            }
            // With cloneAnnotations every annotation is copied; with only cloneFields, just widget
            // annotations are copied. Null clones are dropped.
            if ((cloneAnnotations || cloneFields))
                foreach (var annotation in sourcePage.Annotations)
                {
                    if (cloneAnnotations || annotation is Annotations.WidgetAnnotation)
                    {
                        var a = mergeData.CloneObj(annotation);

                        if (a != null)
                        {
                            clonedPage.Annotations.Add(a);
                        }
                    }
                }

            // base.Insert still runs the overridden InsertItem, which sets the clone's Owner and
            // marks the collection modified.
            base.Insert(destinationIndex, clonedPage);
        }

        public void Swap(int index1, int index2)
        {
            var tmp = this[index1];
            // base.SetItem skips the overridden SetItem, so nothing is flushed and both pages keep
            // their Owner, since they stay in this collection.
            base.SetItem(index1, this[index2]);
            base.SetItem(index2, tmp);

            IsModified = true;
        }

        public void Move(int curIndex, int newIndex)
        {
            // newIndex counts after removal: pages A,B,C with Move(0,2) become B,C,A. Both steps
            // go through the hooks, so this throws during a streaming save.
            if (curIndex == newIndex)
                return;

            var page = this[curIndex];
            RemoveAt(curIndex);
            base.Insert(newIndex, page);
        }

        public Page Add()
        {
            // The new page takes the document's PageSize, PaperKind and Landscape settings.
            var p = Page.CreateCustom(Doc.PageSize, Doc.PaperKind, Doc.Landscape);
            Add(p);
            return p;
        }

        public Page Add(SizeF pageSize)
        {
            var p = Page.CreateFromSize(pageSize);
            Add(p);
            return p;
        }

        public Page Add(PaperKind paperKind)
        {
            var p = Page.CreateFromPaperKind(paperKind);
            Add(p);
            return p;
        }

        public Page Insert(int index)
        {
            var p = Page.CreateCustom(Doc.PageSize, Doc.PaperKind, Doc.Landscape);
            Insert(index, p);
            return p;
        }

        public Page Insert(int index, SizeF pageSize)
        {
            var p = Page.CreateFromSize(pageSize);
            Insert(index, p);
            return p;
        }

        public Page Insert(int index, PaperKind paperKind)
        {
            var p = Page.CreateFromPaperKind(paperKind);
            Insert(index, p);
            return p;
        }

        public EldeRaDocument Doc => host.TheDocument;

        /// <summary>
        /// Null when empty, which InsertItem's Last?. call relies on.
        /// </summary>
        public Page Last => Count > 0 ? this[Count - 1] : null;
    }
}
