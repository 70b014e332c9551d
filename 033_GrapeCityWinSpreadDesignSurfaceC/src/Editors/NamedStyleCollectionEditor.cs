/*
 * Supplies the designer's collection editor for NamedStyleCollection and shows each style by its
 * Name. The registered factory creates the editor. Its ViewModel copies the edited collection into
 * a private list of wrappers whenever EditValue changes. Requests add, remove, move and read
 * entries in that list by index, and the data sent for each entry carries the style together with
 * its Name. Only OKClick hands the list back, as a new Items array in list order.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using FarPoint.Win.Spread;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Editors;

public class NamedStyleCollectionEditor : CollectionEditor
{
    public NamedStyleCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
        : base(serviceProvider, collectionType)
    {
    }

    protected override string GetDisplayText(object value)
    {
        if (value is NamedStyle namedStyle)
        {
            // Styles are labelled by their own Name, the same text the wrapper's ToString and data
            // use.
            return namedStyle.Name;
        }

        return base.GetDisplayText(value);
    }

    protected override CollectionEditorViewModel CreateCollectionViewModel()
    {
        return new ViewModel(this);
    }

    [ExportCollectionEditorFactory("FarPoint.Win.Spread.Design.NamedStyleCollectionEditor")]
    private class Factory : CollectionEditorFactory
    {
        protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
        {
            return new NamedStyleCollectionEditor(serviceProvider, collectionType);
        }
    }

    internal class ViewModel : CollectionEditorViewModel
    {
        /// <summary>
        /// Holds the pending order and membership. Indexes given to MoveUp, MoveDown, GetItem and
        /// RemoveItem refer to this list.
        /// </summary>
        private readonly List<NamedStyleItem> _items;

        public ViewModel(CollectionEditor editor)
            : base(editor)
        {
            _items = new List<NamedStyleItem>();
        }

        protected override void OnEditValueChanged()
        {
            _items.Clear();

            // A null or differently typed EditValue leaves the list empty.
            if (EditValue is not NamedStyleCollection namedStyles)
            {
                return;
            }

            foreach (NamedStyle namedStyle in namedStyles)
            {
                _items.Add(new NamedStyleItem(namedStyle));
            }
        }

        /// <summary>
        /// Like the group editor, the new style is appended to the working list only. The edited
        /// NamedStyleCollection gets it when OKClick assigns Items, so Cancel leaves it out.
        /// </summary>
        public GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleItemData AddItem()
        {
            NamedStyle newItem = new NamedStyle();

            var item = new NamedStyleItem(newItem);
            _items.Add(item);
            return item.ToData();
        }

        /// <summary>
        /// Moves the entry at index up one place by taking its upper neighbour out and reinserting
        /// it at index. With [S0,S1,S2] and index 1 the list becomes [S1,S0,S2]. Index 0 throws.
        /// </summary>
        public void MoveUp(int index)
        {
            var item = _items[index - 1];
            _items.RemoveAt(index - 1);
            _items.Insert(index, item);
        }

        /// <summary>
        /// Moves the entry at index down one place. With [S0,S1,S2] and index 1 the list becomes
        /// [S0,S2,S1]. The last index throws on Insert.
        /// </summary>
        public void MoveDown(int index)
        {
            var item = _items[index];
            _items.RemoveAt(index);
            _items.Insert(index + 1, item);
        }

        public GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleItemData[] GetItems()
        {
            var data = new NamedStyleItemData[_items.Count];
            for (int i = 0; i < _items.Count; i++)
            {
                data[i] = _items[i].ToData();
            }
            return data;
        }

        public GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleItemData GetItem(int index)
        {
            return _items[index].ToData();
        }

        /// <summary>
        /// The index must exist. The style is dropped from the list only, and the collection loses
        /// it on OK.
        /// </summary>
        public void RemoveItem(int index)
        {
            _items.RemoveAt(index);
        }

        /// <summary>
        /// Replaces Items with a new array in list order, so styles removed from the list are
        /// absent from it.
        /// </summary>
        public void OKClick()
        {
            object[] styles = new object[_items.Count];
            for (int i = 0; i < _items.Count; i++)
            {
                styles[i] = _items[i].NamedStyle;
            }
            Items = styles;
        }
    }

    private class NamedStyleItem
    {
        public NamedStyle NamedStyle { get; }

        public NamedStyleItem(NamedStyle namedStyle)
        {
            // Null is rejected, so ToString and ToData can read Name without a null check on the
            // style.
            NamedStyle = namedStyle ?? throw new ArgumentNullException(nameof(NamedStyle));
        }

        public override string ToString()
        {
            return NamedStyle.Name;
        }

        /// <summary>
        /// Name is read anew on each call, so renaming the style changes the data returned next
        /// time.
        /// </summary>
        public NamedStyleItemData ToData()
        {
            return new NamedStyleItemData(NamedStyle, NamedStyle.Name);
        }
    }
}
