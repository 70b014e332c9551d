/*
 * Backs a designer collection editor for a chart's label areas. The view model copies each
 * LabelArea of the edited LabelAreaCollection into a working list. Reordering and removal touch
 * only that list, and OKClick writes the areas back as the editor's Items. Adding works
 * differently: the new LabelArea is appended both to the edited collection itself and to the
 * working list.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using Microsoft.DotNet.DesignTools.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    public class LabelAreaCollectionEditor : CollectionEditor
    {
        public LabelAreaCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            : base(serviceProvider, collectionType)
        {
        }

        protected override string GetDisplayText(object value)
        {
            // Every LabelArea shows the fixed text "LabelArea"; any other value gets the base
            // text.
            if (value is LabelArea)
            {
                return "LabelArea";
            }
            return base.GetDisplayText(value);
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.LabelAreaCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new LabelAreaCollectionEditor(serviceProvider, collectionType);
            }
        }

        internal class ViewModel : CollectionEditorViewModel
        {
            private readonly List<LabelAreaItem> _items;

            public ViewModel(CollectionEditor editor)
                : base(editor)
            {
                _items = new List<LabelAreaItem>();
            }

            protected override void OnEditValueChanged()
            {
                _items.Clear();

                // If the edit value is not a LabelAreaCollection, the list stays empty.
                if (!(this.EditValue is LabelAreaCollection labelareas))
                    return;

                foreach (var labelarea in labelareas)
                {
                    _items.Add(new LabelAreaItem(labelarea));
                }
            }

            /// <summary>
            /// Needs EditValue to be a LabelAreaCollection, because the new area is added to it
            /// directly before OKClick runs. The same instance then goes into the working list, so
            /// both refer to one object.
            /// </summary>
            public LabelAreaItemData AddItem()
            {
                var labelArea = new LabelArea();
                var labelAreas = this.EditValue as LabelAreaCollection;
                labelAreas.Add(labelArea);

                var item = new LabelAreaItem(labelArea);
                _items.Add(item);
                return item.ToData();
            }

            /// <summary>
            /// Moves the item at index up one place; index must be 1 through Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                var item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the item at index down one place; index must be 0 through Count-2.
            /// </summary>
            public void MoveDown(int index)
            {
                var item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public LabelAreaItemData[] GetItems()
            {
                var items = new LabelAreaItemData[_items.Count];
                for (var i = 0; i < _items.Count; i++)
                {
                    items[i] = _items[i].ToData();
                }
                return items;
            }

            public LabelAreaItemData GetItem(int index)
            {
                return _items[index].ToData();
            }

            public void RemoveItem(int index)
            {
                _items.RemoveAt(index);
            }

            /// <summary>
            /// Writes the LabelArea objects back in the order of the working list, replacing the
            /// editor's items in one assignment.
            /// </summary>
            public void OKClick()
            {
                var values = new object[_items.Count];
                for (var i = 0; i < _items.Count; i++)
                {
                    values[i] = _items[i].LabelArea;
                }

                this.Items = values;
            }
        }

        private class LabelAreaItem
        {
            public LabelArea LabelArea { get; }

            public LabelAreaItem(LabelArea labelArea)
            {
                // Every item holds a non-null area; a null one throws ArgumentNullException, whose
                // parameter name is "LabelArea".
                this.LabelArea = labelArea ?? throw new ArgumentNullException(nameof(LabelArea));
            }
            public override string ToString()
            {
                return "LabelArea";
            }

            public LabelAreaItemData ToData()
            {
                return new LabelAreaItemData(this.LabelArea);
            }
        }
    }
}
