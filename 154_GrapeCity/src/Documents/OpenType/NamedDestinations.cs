/*
 * Keeps named PDF destinations in a sorted, observable list keyed by PdfString, built from a names
 * dictionary with DocAction.GetDestination resolving each value. The list is a
 * SyncingDestinationList, which copies each add, set, remove and clear into the document core's
 * destination dictionary. BeginLoad and EndLoad raise and lower IsLoading; while it is set,
 * changes stay in the list only.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType;

internal class NamedDestinations : IdentMatrixOperator<IDestination>
{
    private protected const int ModifiedFlag = 16;
    private protected const int LoadedFlag = 16;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static NamedDestinations FromDictionary(EldeRaDocument doc, IPdfDict namesDict) =>
        IndexOperator<PdfString, IDestination>.LoadNode<NamedDestinations, PdfString, IDestination, IPdfObject>(doc, namesDict, DocAction.GetDestination);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static NamedDestinations FromDictionaryEntry(EldeRaDocument doc, IPdfDict namesDict, PdfName treeName) =>
        IndexOperator<PdfString, IDestination>.GetOrLoadNode<NamedDestinations, PdfString, IDestination, IPdfObject>(doc, namesDict, treeName, DocAction.GetDestination);

    /// <summary>
    /// A merge gets a new, empty instance, and the merge data is ignored.
    /// </summary>
    private protected override IndexOperator<PdfString, IDestination> CreateForMerge(MergeDocumentsData _) => new NamedDestinations();

    private protected override void BeginLoad() => IsLoading = true;

    private protected override void EndLoad() => IsLoading = false;

    internal bool IsLoading
    {
        get => BitFlags.IsSet(flags, LoadedFlag);
        // IsLoading is one bit of the inherited flags field, so it shares storage with the other
        // flag bits.
        set => BitFlags.Set(ref flags, LoadedFlag, value);
    }

    protected override ObservableSortedList<PdfString, IDestination> CreateEntries() =>
        new SyncingDestinationList(this);

    private class SyncingDestinationList : ObservableSortedList<PdfString, IDestination>
    {
        public readonly NamedDestinations Owner;

        public SyncingDestinationList(NamedDestinations owner) => Owner = owner;

        public DocumentCore Catalog => Owner.Document.Core;

        public DocumentCore.NamedDestinationDictionary Writer => Catalog.destinationDictionary;

        protected override void AddItem(PdfString key, IDestination value)
        {
            base.AddItem(key, value);
            if (!Owner.IsLoading)
                Writer.AddStringEntry(key, value);
        }

        protected override void SetItem(PdfString key, IDestination value)
        {
            base.SetItem(key, value);
            // A replaced value is passed on through LoadStringEntry, not AddStringEntry.
            if (!Owner.IsLoading)
                Writer.LoadStringEntry(key, value);
        }

        protected override bool RemoveItem(PdfString key)
        {
            bool removed = base.RemoveItem(key);
            // The writer is called only when the base list really removed the key, so removing a
            // missing key changes nothing.
            if (removed && !Owner.IsLoading) Writer.RemoveStringEntry(key);
            return removed;
        }

        protected override void ClearItems()
        {
            // The keys go to the writer before base.ClearItems empties the list; in the other
            // order the writer would get no keys.
            if (!Owner.IsLoading) Writer.RemoveStringEntries(Keys);
            base.ClearItems();
        }
    }
}
