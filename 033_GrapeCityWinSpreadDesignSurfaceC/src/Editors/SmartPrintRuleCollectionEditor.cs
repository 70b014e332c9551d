/*
 * Edits a collection of smart print rules at design time and offers exactly four rule types to
 * create. The ViewModel copies the SmartPrintRulesCollection in EditValue into a list of
 * SmartPrintRuleItem wrappers. The UI then adds, removes, reorders and reads entries by index as
 * SmartPrintRuleItemData. Nothing reaches the edited collection until OKClick, which passes the
 * rules in list order to the base editor's Items.
 */
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Editors
{
    public class SmartPrintRuleCollectionEditor : CollectionEditor
    {
        public SmartPrintRuleCollectionEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// These are the four types the base editor may offer for new entries; AddItem accepts the
        /// same four as plain names.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            Type[] result = new Type[]
            {
                typeof(BestFitColumnRule),
                typeof(LandscapeRule),
                typeof(ScaleRule),
                typeof(SmartPaperRule)
            };
            return result;
        }

        /// <summary>
        /// A rule is listed by the full name of its runtime type, so two rules of the same type
        /// show the same text.
        /// </summary>
        protected override string GetDisplayText(object value)
        {
            if (!(value is SmartPrintRule smartPrintRule))
            {
                return base.GetDisplayText(value);
            }
            return smartPrintRule.GetType().FullName;
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        /// <summary>
        /// The factory is exported under this name so the design tools can find it, and it builds a
        /// SmartPrintRuleCollectionEditor for the requested collection type.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new SmartPrintRuleCollectionEditor(serviceProvider, collectionType);
            }
        }

#pragma warning disable CS8765
        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Holds the working copy of the rules in display order, which is the only state edits
            /// change before OKClick.
            /// </summary>
            private readonly List<SmartPrintRuleItem> _items;

            public ViewModel(CollectionEditor editor) : base(editor)
            {
                _items = new List<SmartPrintRuleItem>();
            }

            protected override void OnEditValueChanged()
            {
                // Clearing first makes a new EditValue replace the list; a value that is not a
                // SmartPrintRulesCollection leaves the list empty.
                _items.Clear();
                if (!(EditValue is SmartPrintRulesCollection smartPrintRules))
                {
                    return;
                }

                foreach (SmartPrintRule smartPrintRule in smartPrintRules)
                {
                    _items.Add(new SmartPrintRuleItem(smartPrintRule));
                }
            }

            /// <summary>
            /// The type must be exactly "BestFitColumnRule", "LandscapeRule", "ScaleRule" or
            /// "SmartPaperRule", matched case-sensitively. Each call creates a new
            /// default-constructed rule and appends it at the end.
            /// </summary>
            public SmartPrintRuleItemData AddItem(string type)
            {
                SmartPrintRuleItem item = null;
                switch (type)
                {
                    case "BestFitColumnRule":
                        item = new SmartPrintRuleItem(new BestFitColumnRule());
                        break;

                    case "LandscapeRule":
                        item = new SmartPrintRuleItem(new LandscapeRule());
                        break;

                    case "ScaleRule":
                        item = new SmartPrintRuleItem(new ScaleRule());
                        break;

                    case "SmartPaperRule":
                        item = new SmartPrintRuleItem(new SmartPaperRule());
                        break;
                }

                _items.Add(item);
                return item.ToData();
            }

            /// <summary>
            /// Moves the entry at index up one place: for [A,B,C], MoveUp(1) takes A out and
            /// reinserts it at 1, giving [B,A,C]. Index must be from 1 to Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                SmartPrintRuleItem item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the entry at index down one place: for [A,B,C], MoveDown(1) gives [A,C,B].
            /// Index must be from 0 to Count-2.
            /// </summary>
            public void MoveDown(int index)
            {
                SmartPrintRuleItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public SmartPrintRuleItemData[] GetItems()
            {
                SmartPrintRuleItemData[] smartPrintRuleItemDatas = new SmartPrintRuleItemData[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    smartPrintRuleItemDatas[i] = _items[i].ToData();
                }
                return smartPrintRuleItemDatas;
            }

            public SmartPrintRuleItemData GetItem(int index)
            {
                return _items[index].ToData();
            }

            /// <summary>
            /// This only drops the entry from the working list; the rule leaves the collection when
            /// OKClick assigns Items.
            /// </summary>
            public void RemoveItem(int index)
            {
                _items.RemoveAt(index);
            }

            public void OKClick()
            {
                // The rules are copied in the current list order, so the moves made in the editor
                // decide their order in the committed collection.
                object[] items = new object[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    items[i] = _items[i].SmartPrintRule;
                }
                Items = items;
            }
        }
#pragma warning restore CS8765

        /// <summary>
        /// Wraps one rule for the list; the constructor rejects null, so ToData never wraps an
        /// empty entry.
        /// </summary>
        private class SmartPrintRuleItem
        {
            public SmartPrintRule SmartPrintRule { get; }

            public SmartPrintRuleItem(SmartPrintRule smartPrintRule)
            {
                SmartPrintRule = smartPrintRule ?? throw new ArgumentNullException(nameof(SmartPrintRule));
            }

            public SmartPrintRuleItemData ToData()
            {
                return new SmartPrintRuleItemData(SmartPrintRule);
            }
        }
    }
}
