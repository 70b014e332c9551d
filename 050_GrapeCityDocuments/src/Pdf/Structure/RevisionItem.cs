/*
 * Stores items that may each carry a revision number and reads and writes them as PDF arrays in
 * which a value can be followed by an optional number. A revision of 0 means none: it is stored as
 * null and is never written. Changing an item's Revision marks its owning collection as changed,
 * and SaveToDict rewrites the array only when the collection is changed. CloneForMerge copies the
 * collection for a merged document and attaches it to the merged owner element.
 */
using System;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Structure
{
  /// <summary>
  /// Defines a container for a revision number and its value.
  /// </summary>
  public abstract class RevisionItem : IOwnedObject
  {
    private protected IObservableCollectionEx m_Owner;

    internal abstract RevisionItem CloneForMerge(MergeDocumentsData data);
    internal abstract IPdfObject ToPdfObject();

    internal IPdfNumber revisionNumber;

    private protected RevisionItem(IPdfNumber revisions)
    {
      revisionNumber = revisions;
    }

    private protected RevisionItem(int revisions)
    {
      // Zero becomes null so that a new item written by SaveToDict gets no trailing number.
      revisionNumber = revisions == 0 ? null : new PdfNumber(revisions);
    }

    /// <summary>
    /// Returns or sets the revision number of the attribute value.
    /// </summary>
    public int Revision
    {
      get => revisionNumber?.AsInt() ?? 0;
      set
      {
        // Returning early keeps an unchanged value from marking the owner as changed.
        if (Revision == value)
          return;
        revisionNumber = new PdfNumber(value);
        // Flags the owning collection so that SaveToDict writes the new number.
        if (m_Owner != null)
          m_Owner.Changed = true;
      }
    }


    object IOwnedObject.Owner
    {
      get => m_Owner;
      set => m_Owner = (IObservableCollectionEx)value;
    }
  }

    /// <summary>
    /// Represents a collection of <see cref="RevisionItem"/> objects.
    /// </summary>
    public abstract class RevisionItemCollection<TItem> : OwnedCollection<TItem> where TItem : RevisionItem
    {
        private protected static TCol LoadFromDict<TCol>(EldeRaDocument doc, IPdfDict dict, PdfName key, Func<IPdfObject, TItem> parser) where TCol : RevisionItemCollection<TItem>, new()
        {
            var res = new TCol();
            if (dict.TryGetArray(key, out IPdfObject[] a1))
            {
                res.BeginUpdate();
                for (int i = 0, n = a1.Length; i < n; i++)
                {
                    var item = parser(a1[i]);
                    // An entry that cannot be parsed is logged and skipped without consuming the
                    // next element, so a number after it is parsed as an item on the next pass.
                    if (item == null)
                    {
                        EldeRaDocument.ParserLog?.AddItem(Log.LogEntryInvalidPdfObject.CantConvert(a1[i], typeof(TItem)));
                        continue;
                    }
                    // For example, the array [v1, 2, v2, v3, 5] loads as v1 with revision 2, v2
                    // with revision 0, and v3 with revision 5.
                    if (i < n - 1) // check maybe there's a revision number
                    {
                        // The number is consumed here and is not passed to the parser.
                        if (a1[i + 1] is IPdfNumber num)
                        {
                            item.revisionNumber = num;
                            i++;
                        }
                    }
                    res.Add(item);
                }
                res.EndUpdate();
            }
            return res;
        }

        internal void SaveToDict(IPdfDict dict, PdfName key)
        {
            if (!base.Changed)
                return;
            if (Count > 0)
            {
                // An existing array is cleared and refilled in place; an empty collection removes
                // the key entirely.
                if (!dict.TryGet(key, out IPdfArray arr))
                {
                    arr = new PdfArray();
                    dict.Set(key, arr);
                }
                else
                    arr.Clear();
                foreach (RevisionItem item in this)
                {
                    arr.Add(item.ToPdfObject());
                    // Only non-zero revisions are written, so the array round-trips with what
                    // LoadFromDict reads.
                    if (item.Revision != 0)
                        arr.Add(item.revisionNumber);
                }
            }
            else
                dict.Remove(key);
        }


        private protected TCol CloneForMerge<TCol>(MergeDocumentsData data) where TCol : RevisionItemCollection<TItem>, new()
        {
            // The new collection's Owner is the merged document's counterpart of this collection's
            // owner, obtained from data.
            data.ResolveReference(Owner, out StructElement owner);
            var res = new TCol();
            res.Owner = owner;
            res.BeginUpdate();
            foreach (var item in this)
            {
                res.Add((TItem)item.CloneForMerge(data));
            }
            res.EndUpdate();
            return res;
        }

        /// <summary>
        /// Returns or sets the <see cref="StructElement"/> that owns the collection.
        /// </summary>
        public StructElement Owner
        {
            // The cast throws if the base owner has been set to something other than a
            // StructElement.
            get => (StructElement)base.Owner;
            internal set => base.Owner = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RevisionItemCollection{TItem}"/> class.
        /// </summary>
        protected RevisionItemCollection()
        {
        }
    }
}
