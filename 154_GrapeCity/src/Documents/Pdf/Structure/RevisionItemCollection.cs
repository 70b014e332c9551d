/*
 * Base for collections stored as a PDF array in which each item may be followed by its revision
 * number. ReadItems builds a collection from the array, SaveToDict writes it back only when
 * changed, and CopyForMerge clones every item into a new collection. The owner is exposed as a
 * StructElement.
 */
using System;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Structure
{
    public abstract class RevisionItemCollection<TItem> : OwnedCollection<TItem> where TItem : RevisionItem
    {
        /// <summary>
        /// Items that fail to convert are logged and skipped. For example, [a 1 b c 2] yields a
        /// with revision 1, b with none and c with revision 2.
        /// </summary>
        private protected static C ReadItems<C>(EldeRaDocument doc, IPdfDict dict, PdfName name, Func<IPdfObject, TItem> revisonItem) where C : RevisionItemCollection<TItem>, new()
        {
            var res = new C();

            // With no array under the name, an empty collection is returned.
            if (dict.TryGetArray(name, out IPdfObject[] arr, true))
            {
                res.BeginUpdate();

                for (int i = 0, cnt = arr.Length; i < cnt; i++)
                {
                    // A number that follows an item is its revision number and is consumed
                    // below, so it never reaches the converter.
                    var rev = revisonItem(arr[i]);
                    if (rev == null)
                    {
                        EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(arr[i], typeof(TItem)));
                        continue;
                    }

                    if (i < cnt - 1)
                    {
                        if (arr[i + 1] is IPdfNumber r)
                        {
                            rev.revisionNumber = r;
                            i++;
                        }
                    }

                    res.Add(rev);
                }
                res.EndUpdate();
            }

            return res;
        }

        internal void SaveToDict(IPdfDict dict, PdfName name)
        {
            // An unchanged collection leaves the dictionary untouched.
            if (!Changed)
                return;

            // An empty collection removes the key instead of writing an empty array.
            if (this.Count <= 0)
            {
                dict.Remove(name);
                return;
            }

            if (!dict.TryGet(name, out IPdfArray pdfArr, true))
            {
                pdfArr = new PdfArray();
                dict.Set(name, pdfArr);
            }

            // The existing array object is cleared and refilled in place rather than replaced.
            pdfArr.Clear();

            foreach (RevisionItem v in this)
            {
                pdfArr.Add(v.ToPdfObject());

                if (v.Revision != 0)
                    pdfArr.Add(v.revisionNumber);
            }
        }

        private protected C CopyForMerge<C>(MergeDocumentsData data) where C : RevisionItemCollection<TItem>, new()
        {
            // The copy is owned by the element that the merge mapped this collection's owner to.
            data.TryGetMappedObject(Owner, out StructElement se);

            var res = new C();
            res.Owner = se;
            res.BeginUpdate();

            foreach (TItem v in this)
            {
                res.Add((TItem)v.CloneForMerge2(data));
            }
            res.EndUpdate();

            return res;
        }

        public new StructElement Owner
        {
            get
            {
                return (StructElement)base.Owner;
            }
            internal set
            {
                base.Owner = value;
            }
        }
    }
}
