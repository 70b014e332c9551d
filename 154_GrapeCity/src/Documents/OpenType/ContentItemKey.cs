/*
 * Key that pairs a content item with a flag separating its whole-item structure-parent entry from
 * its marked-content entry. Its comparer methods match keys by item reference plus flag, so one
 * item can hold both kinds of entry at once.
 */
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.OpenType
{
    internal struct ContentItemKey : IEqualityComparer<ContentItemKey>
    {
        public readonly IContentItem ContentItem;
        public readonly bool IsPerItem;

        public ContentItemKey(IContentItem contentItem, bool isPerItem)
        {
            this.ContentItem = contentItem;
            this.IsPerItem = isPerItem;
        }

        public bool Equals(ContentItemKey x, ContentItemKey y)
        {
            return x.ContentItem == y.ContentItem && x.IsPerItem == y.IsPerItem;
        }

        public int GetHashCode(ContentItemKey x)
        {
            // Shifts the item hash left one bit and puts the flag in bit 0; for example, item hash
            // 6 gives 12 without the flag or 13 with it.
            return (x.ContentItem.GetHashCode() << 1) | (x.IsPerItem ? 1 : 0);
        }
    }
}
