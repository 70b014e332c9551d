/*
 * Supplies the designer's collection editor for GroupInfoCollection. The registered factory
 * creates the editor, and the editor's ViewModel copies the edited collection into a private list
 * of GroupInfo wrappers whenever EditValue changes. Request handlers under the same route prefix
 * add, remove, reorder and read entries by index in that working list only. OKClick then replaces
 * Items with a new array built in list order, so Items changes only there.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using FarPoint.Win.Spread;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Editors;

public class GroupInfoCollectionEditor : CollectionEditor
{
    public GroupInfoCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
        : base(serviceProvider, collectionType)
    {
    }

    protected override string GetDisplayText(object value)
    {
        // Every GroupInfo shows one fixed type-name label. Other values use the base class's text.
        if (value is GroupInfo groupInfo)
        {
            return "FarPoint.Win.Spread.GroupInfo";
        }

        return base.GetDisplayText(value);
    }

    protected override CollectionEditorViewModel CreateCollectionViewModel()
    {
        return new ViewModel(this);
    }

    [ExportCollectionEditorFactory("FarPoint.Win.Spread.Design.GroupInfoCollectionEditor")]
    private class Factory : CollectionEditorFactory
    {
        protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
        {
            return new GroupInfoCollectionEditor(serviceProvider, collectionType);
        }
    }

    internal class ViewModel : CollectionEditorViewModel
    {
        /// <summary>
        /// Indexes in this list are the ones every handler request refers to. Adding, removing and
        /// moving all shift them.
        /// </summary>
        private readonly List<GroupInfoItem> _items;

        public ViewModel(CollectionEditor editor)
            : base(editor)
        {
            _items = new List<GroupInfoItem>();
        }

        protected override void OnEditValueChanged()
        {
            _items.Clear();

            // A null or differently typed EditValue leaves the working list empty.
            if (EditValue is not GroupInfoCollection groupInfos)
            {
                return;
            }

            foreach (GroupInfo groupInfo in groupInfos)
            {
                _items.Add(new GroupInfoItem(groupInfo));
            }
        }

        /// <summary>
        /// Appends a default GroupInfo and returns its data. The new entry's index is the Count
        /// from before the call.
        /// </summary>
        public GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoItemData AddItem()
        {
            var item = new GroupInfoItem(new GroupInfo());
            _items.Add(item);
            return item.ToData();
        }

        /// <summary>
        /// Swaps the entry at index with the one above it by moving that upper neighbour down one
        /// place. With [A,B,C] and index 2, B is taken out, giving [A,C], then inserted at 2,
        /// giving [A,C,B]. Index must be 1 to Count-1, because 0 reads index -1 and throws.
        /// </summary>
        public void MoveUp(int index)
        {
            var item = _items[index - 1];
            _items.RemoveAt(index - 1);
            _items.Insert(index, item);
        }

        /// <summary>
        /// With [A,B,C] and index 0, A is removed, giving [B,C], and put back at 1, giving [B,A,C].
        /// Index must be 0 to Count-2. For the last index the Insert position exceeds the shortened
        /// list and throws.
        /// </summary>
        public void MoveDown(int index)
        {
            var item = _items[index];
            _items.RemoveAt(index);
            _items.Insert(index + 1, item);
        }

        public GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoItemData[] GetItems()
        {
            var data = new GroupInfoItemData[_items.Count];
            for (int i = 0; i < _items.Count; i++)
            {
                data[i] = _items[i].ToData();
            }
            return data;
        }

        public GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoItemData GetItem(int index)
        {
            return _items[index].ToData();
        }

        /// <summary>
        /// Later entries shift up by one, so their indexes drop by one.
        /// </summary>
        public void RemoveItem(int index)
        {
            _items.RemoveAt(index);
        }

        /// <summary>
        /// A new array is built, so additions, removals and moves all take effect together.
        /// </summary>
        public void OKClick()
        {
            object[] groups = new object[_items.Count];
            for (int i = 0; i < _items.Count; i++)
            {
                groups[i] = _items[i].GroupInfo;
            }
            Items = groups;
        }
    }

    private class GroupInfoItem
    {
        public GroupInfo GroupInfo { get; }

        public GroupInfoItem(GroupInfo groupInfo)
        {
            GroupInfo = groupInfo ?? throw new ArgumentNullException(nameof(groupInfo));
        }

        public GroupInfoItemData ToData()
        {
            return new GroupInfoItemData(GroupInfo);
        }
    }
}
