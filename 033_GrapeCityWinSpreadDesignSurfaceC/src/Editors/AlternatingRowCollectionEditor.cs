/*
 * Supplies the designer's collection editor for AlternatingRows. A factory registered under the
 * editor's identifier creates the editor, and the editor creates a ViewModel. Whenever EditValue
 * changes, that ViewModel copies the edited collection into a private list of wrappers. Request
 * handlers routed under the same identifier read entries from that list as AlternatingRowItemData.
 * On OK they write the entries back into the Items array.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using FarPoint.Win.Spread;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Editors;

public class AlternatingRowCollectionEditor : CollectionEditor
{
    public AlternatingRowCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
        : base(serviceProvider, collectionType)
    {
    }

    /// <summary>
    /// Every AlternatingRow gets the same fixed type-name label, so entries are not told apart by
    /// their text. Any other value falls back to the base class's text.
    /// </summary>
    protected override string GetDisplayText(object value)
    {
        if (value is AlternatingRow alternatingRow)
        {
            return "FarPoint.Win.Spread.AlternatingRow";
        }

        return base.GetDisplayText(value);
    }

    protected override CollectionEditorViewModel CreateCollectionViewModel()
    {
        return new ViewModel(this);
    }

    /// <summary>
    /// The export string is the key the design tools use to find this factory. The handlers'
    /// request routes start with the same string followed by a slash and the operation.
    /// </summary>
    [ExportCollectionEditorFactory("FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor")]
    private class Factory : CollectionEditorFactory
    {
        protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
        {
            return new AlternatingRowCollectionEditor(serviceProvider, collectionType);
        }
    }

    internal class ViewModel : CollectionEditorViewModel
    {
        /// <summary>
        /// Working list in the same order as the edited collection. Its indexes are the ones the
        /// handlers pass to GetItem.
        /// </summary>
        private readonly List<AlternatingRowItem> _items;

        public ViewModel(CollectionEditor editor)
            : base(editor)
        {
            _items = new List<AlternatingRowItem>();
        }

        protected override void OnEditValueChanged()
        {
            // Clearing first means a new EditValue never mixes with entries from the previous one.
            _items.Clear();

            // A null or differently typed EditValue leaves the list empty, and GetItems then
            // returns a zero-length array.
            if (EditValue is not AlternatingRows alternatingRows)
            {
                return;
            }

            foreach (AlternatingRow alternatingRow in alternatingRows)
            {
                _items.Add(new AlternatingRowItem(alternatingRow));
            }
        }

        /// <summary>
        /// Builds a fresh array with one data object per wrapper, in list order.
        /// </summary>
        public GrapeCity.Win.Spread.Protocol.Endpoints.AlternatingRowItemData[] GetItems()
        {
            var data = new AlternatingRowItemData[_items.Count];
            for (int i = 0; i < _items.Count; i++)
            {
                data[i] = _items[i].ToData();
            }
            return data;
        }

        public GrapeCity.Win.Spread.Protocol.Endpoints.AlternatingRowItemData GetItem(int index)
        {
            return _items[index].ToData();
        }

        /// <summary>
        /// Writes each wrapped row back into the current Items array slot by slot instead of
        /// assigning a new array. It therefore relies on Items being an object[] at least as long
        /// as the working list.
        /// </summary>
        public void OKClick()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                ((object[])Items)[i] = _items[i].AlternatingRow;
            }
        }
    }

    private class AlternatingRowItem
    {
        public AlternatingRow AlternatingRow { get; }

        public AlternatingRowItem(AlternatingRow alternatingRow)
        {
            // Null is rejected at construction, so ToData always has a row to wrap.
            AlternatingRow = alternatingRow ?? throw new ArgumentNullException(nameof(AlternatingRow));
        }

        public AlternatingRowItemData ToData()
        {
            return new AlternatingRowItemData(AlternatingRow);
        }
    }
}
