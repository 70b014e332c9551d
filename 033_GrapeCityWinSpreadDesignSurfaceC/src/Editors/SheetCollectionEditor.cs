/*
 * Edits a spread's sheets at design time through a working list of SheetItem wrappers, which the
 * ViewModel refills from the edited SheetViewCollection whenever EditValue changes. The UI adds,
 * removes, reorders and selects entries by list index, and reads them back as SheetItemData built
 * from each sheet and its name. AddItem creates the new sheet through the collection's owner at
 * once, but removals and moves change only the list until OKClick. OKClick destroys every sheet
 * whose name is no longer listed and writes the list back as Items. CancelClick instead removes
 * from the owner's Sheets any sheet that has no Site.
 */
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Editors
{
    public class SheetCollectionEditor : CollectionEditor
    {
        public SheetCollectionEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// A SheetView is listed by its SheetName; any other value falls back to the base editor's
        /// text.
        /// </summary>
        protected override string GetDisplayText(object value)
        {
            if (!(value is SheetView sheet))
            {
                return base.GetDisplayText(value);
            }
            return sheet.SheetName;
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        /// <summary>
        /// The factory is exported under this name so the design tools can find it, and it builds a
        /// SheetCollectionEditor for the requested collection type.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Spread.Design.SheetCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new SheetCollectionEditor(serviceProvider, collectionType);
            }


        }

#pragma warning disable CS8765
        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Holds the working copy of the sheets in display order; it can differ from the real
            /// collection until OKClick commits it.
            /// </summary>
            private readonly List<SheetItem> _items;

            public ViewModel(CollectionEditor editor) : base(editor)
            {
                _items = new List<SheetItem>();
            }

            protected override void OnEditValueChanged()
            {
                // Clearing first makes a new EditValue replace the list instead of adding to it; a
                // value that is not a SheetViewCollection leaves the list empty.
                _items.Clear();
                if (!(EditValue is SheetViewCollection sheets))
                {
                    return;
                }

                foreach (SheetView sheet in sheets as IEnumerable)
                {
                    _items.Add(new SheetItem(sheet));
                }
            }

            public SheetItemData AddItem()
            {
                // The cast assumes EditValue is a SheetViewCollection and throws otherwise; the
                // new sheet is created by the collection's owner and then appended at the end of
                // the working list.
                SheetViewCollection sheets = (SheetViewCollection)EditValue;
                RalraNo spread = sheets.SpreadView.Owner;
                SheetView sheet = spread.AddNewSheetView(-1, null, -1, -1, true, false);
                SheetItem item = new SheetItem(sheet);
                _items.Add(item);
                return item.ToData();
            }

            public SheetItemData[] GetItems()
            {
                SheetItemData[] sheetItemDatas = new SheetItemData[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    sheetItemDatas[i] = _items[i].ToData();
                }
                return sheetItemDatas;
            }

            /// <summary>
            /// A negative index is ignored. The list position is turned into the sheet's position
            /// in the owner's Sheets through IndexOf, because moves in the list do not reorder that
            /// collection before OKClick.
            /// </summary>
            public void SelectedSheet(int index)
            {
                if (index >= 0)
                {
                    SheetViewCollection sheets = (SheetViewCollection)EditValue;
                    RalraNo spread = sheets.SpreadView.Owner;
                    spread.ActiveSheetIndex = spread.Sheets.IndexOf(_items[index].SheetView);
                }
            }

            public SheetItemData GetItem(int index)
            {
                return _items[index].ToData();
            }

            public void RemoveItem(int index)
            {
                _items.RemoveAt(index);
            }

            /// <summary>
            /// Moves the entry at index up one place: for [A,B,C], MoveUp(2) takes B out, leaving
            /// [A,C], then reinserts it at 2, giving [A,C,B]. Index must be from 1 to Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                SheetItem item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the entry at index down one place: for [A,B,C], MoveDown(0) gives [B,A,C].
            /// Index must be from 0 to Count-2, because after the removal index+1 must still fit
            /// the shortened list.
            /// </summary>
            public void MoveDown(int index)
            {
                SheetItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public void OKClick()
            {
                SheetViewCollection sheets = (SheetViewCollection)EditValue;
                RalraNo spread = sheets.SpreadView.Owner;
                SheetCollectionEditor editor = (SheetCollectionEditor)Editor;

                spread.UpdateDesignTime();
                bool old = sheets.ClearInnerListOnly;
                // The flag is switched on only while the list is non-empty. It is restored from
                // old after Items is assigned, so it affects just this replacement.
                sheets.ClearInnerListOnly = (_items.Count > 0);
                SheetView[] items = new SheetView[_items.Count];
                // The active position is captured before any sheet is destroyed or reordered, so
                // the same position can be reselected afterwards.
                int oriActiveIndex = spread.ActiveSheetIndex;
                // The table is keyed by SheetName, so listed sheets are matched against the
                // collection by name and not by reference. Hashtable.Add throws ArgumentException
                // if two listed sheets share a name.
                Hashtable sheetTable = new Hashtable();
                for (int i = 0; i < _items.Count; i++)
                {
                    SheetView sheet = _items[i].SheetView;
                    items[i] = sheet;
                    sheetTable.Add(sheet.SheetName, sheet);
                }

                // The walk runs backwards so that destroying a sheet cannot shift indexes still to
                // be visited; each sheet whose name is missing from the table is destroyed through
                // the editor.
                for (int i = sheets.Count - 1; i >= 0; i--)
                {
                    SheetView sheet = sheets[i];
                    if (!sheetTable.ContainsKey(sheet.SheetName))
                    {
                        editor.DestroyInstance(sheet);
                    }
                }
                // The listed sheets go to the base editor's Items in list order.
                Items = items;

                sheets.ClearInnerListOnly = old;
                // A position past the remaining sheets stays on the last one.
                if (oriActiveIndex < sheets.Count)
                    spread.ActiveSheetIndex = oriActiveIndex;
            }

            public void CancelClick()
            {
                SheetViewCollection sheets = (SheetViewCollection)EditValue;
                RalraNo spread = sheets.SpreadView.Owner;

                //remove remaining not sited sheets
                for (int i = spread.Sheets.Count - 1; i >= 0; i--)
                {
                    // Counting down keeps RemoveAt from shifting sheets that have not been checked
                    // yet.
                    SheetView view = spread.Sheets[i];
                    if (view.Site == null)
                    {
                        spread.Sheets.RemoveAt(i);
                    }
                }
            }
        }
#pragma warning restore CS8765

        /// <summary>
        /// Pairs a SheetView with its display name. The constructor rejects null, so ToString and
        /// ToData can read SheetName without checks.
        /// </summary>
        private class SheetItem
        {
            public SheetView SheetView { get; }

            public SheetItem(SheetView sheet)
            {
                SheetView = sheet ?? throw new ArgumentNullException(nameof(sheet));
            }

            public override string ToString()
            {
                return SheetView.SheetName;
            }

            public SheetItemData ToData()
            {
                return new SheetItemData(SheetView, ToString());
            }
        }
    }
}
