/*
 * Edits a list of float snap points at design time. The ViewModel copies the List<float> in
 * EditValue into TouchZoomSnapPointItem wrappers. The UI then adds, updates, removes, reorders and
 * reads entries by index as TouchZoomSnapPointData. Changes stay in the working list until OKClick
 * passes the values in list order to the base editor's Items.
 */
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Editors
{
    public class TouchZoomSnapPointsEditor : CollectionEditor
    {
        public TouchZoomSnapPointsEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        {
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        [ExportCollectionEditorFactory("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new TouchZoomSnapPointsEditor(serviceProvider, collectionType);
            }
        }

#pragma warning disable CS8765
        internal class ViewModel : CollectionEditorViewModel
        {
            private readonly List<TouchZoomSnapPointItem> _items;

            public ViewModel(CollectionEditor editor) : base(editor)
            {
                _items = new List<TouchZoomSnapPointItem>();
            }

            protected override void OnEditValueChanged()
            {
                _items.Clear();
                // Clearing first makes a new EditValue replace the list; any value that is not a
                // List<float> leaves it empty.
                if (!(EditValue is List<float> floats))
                {
                    return;
                }

                foreach (float value in floats)
                {
                    _items.Add(new TouchZoomSnapPointItem(value));
                }
            }

            public TouchZoomSnapPointData AddItem()
            {
                // A new point starts at 0 and is appended at the end.
                TouchZoomSnapPointItem item = new TouchZoomSnapPointItem(0);
                _items.Add(item);
                return item.ToData();
            }

            public TouchZoomSnapPointData[] GetItems()
            {
                TouchZoomSnapPointData[] touchZoomSnapPointDatas = new TouchZoomSnapPointData[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    touchZoomSnapPointDatas[i] = _items[i].ToData();
                }
                return touchZoomSnapPointDatas;
            }

            public TouchZoomSnapPointData GetItem(int index)
            {
                return _items[index].ToData();
            }

            public void RemoveItem(int index)
            {
                _items.RemoveAt(index);
            }

            /// <summary>
            /// Value is read-only, so an update replaces the wrapper at index with a new one. The
            /// index must already exist, because the list indexer does not append.
            /// </summary>
            public void UpdateItem(int index, float value)
            {
                _items[index] = new TouchZoomSnapPointItem(value);
            }

            public void OKClick()
            {
                object[] items = new object[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    // Each float is boxed into the object array in list order.
                    items[i] = _items[i].Value;
                }
                Items = items;
            }

            /// <summary>
            /// Moves the entry at index up one place: for [1,2,3], MoveUp(1) gives [2,1,3]. Index
            /// must be from 1 to Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                TouchZoomSnapPointItem item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the entry at index down one place: for [1,2,3], MoveDown(1) gives [1,3,2].
            /// Index must be from 0 to Count-2.
            /// </summary>
            public void MoveDown(int index)
            {
                TouchZoomSnapPointItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }
        }
#pragma warning restore CS8765

        private class TouchZoomSnapPointItem
        {
            public float Value { get; }

            public TouchZoomSnapPointItem(float value)
            {
                Value = value;
            }

            /// <summary>
            /// float.ToString() formats the value with the current culture.
            /// </summary>
            public override string ToString()
            {
                return Value.ToString();
            }

            public TouchZoomSnapPointData ToData()
            {
                return new TouchZoomSnapPointData(Value);
            }
        }
    }
}
