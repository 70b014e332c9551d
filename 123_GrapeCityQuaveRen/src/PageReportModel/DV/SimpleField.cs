using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    /// A type of EncodingField holding a list of field items.
    /// </summary>
    public class SimpleField : EncodingField
    {
        ///<summary>
        /// Constructor
        ///</summary>
        public SimpleField()
        {
            _items = new Collection<FieldItem>();
            _Values = new ExpressionInfoCollection();
        }
        private Collection<FieldItem> _items;
        public Collection<FieldItem> Items
        {
            get
            {
                // Once the expression list has been taken or has gained or lost entries, the items
                // are rebuilt from it first; an item keeps its Caption while its expression stays.
                if (updateFieldItems)
                    UpdateEncodingItems();
                return _items;
            }
            set
            {
                _items = value;
                // Assigning the list rebuilds the expression list from each item's Value, in the
                // same order.
                UpdateValues();
            }
        }
        private ExpressionInfoCollection _Values;
        /// <summary>
        /// The field's expressions. Whoever takes the list may change it in place (the designer adds, sets and
        /// clears its entries), so Items is rebuilt from it on its next read.
        /// </summary>
        public ExpressionInfoCollection Value
        {
            get { updateFieldItems = true; return _Values; }
            set { _Values = value; updateFieldItems = true; }
        }

        private bool updateFieldItems;

        public override FieldType Type
        {
            get
            {
                return FieldType.Simple;
            }
        }

        private void UpdateEncodingItems()
        {
            var temp = new Collection<FieldItem>();
            foreach (var item in _Values.Select((x, i) => new FieldItem(x, i < _items.Count && Equals(_items[i].Value, x) ? _items[i].Caption : string.Empty)))
                temp.Add(item);
            this._items = temp;

        }

        private void UpdateValues()
        {
            var temp = new ExpressionInfoCollection();
            foreach (var item in _items.Select(x => x.Value))
                temp.Add(item);
            this._Values = temp;
            // The handlers sit only on the collection built here; the constructor's collection is
            // reached only through Value, which sets the flag itself.
            _Values.ItemAdded += (arg1, arg2) => updateFieldItems = true;
            _Values.ItemRemoved += (arg1, arg2) => updateFieldItems = true;
        }


        public override bool Equals(object obj)
        {
            return Equals(obj as SimpleField);
        }

        private bool Equals(SimpleField other)
        {
            if (base.Equals(other))
            {
                if (Type == other.Type)
                {
                    return EqualItems(Items, other.Items);
                }
            }
            return false;
        }

        private static bool EqualItems(Collection<FieldItem> items1, Collection<FieldItem> items2)
        {
            if (items1.Count != items2.Count)
                return false;
            for (var i = 0; i < items1.Count; i++)
            {
                // Order matters: the same items in another order compare unequal.
                if (!items1[i].Equals(items2[i]))
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A type of EncodingField holding named sub-fields.
    /// </summary>
    public class ComplexField : EncodingField
    {
        ///<summary>
        /// Constructor
        ///</summary>
        public ComplexField()
        {
            _Items = new Dictionary<string, FieldItem>();
            _Subfields = new Dictionary<string, ExpressionInfo>();
        }
        private Dictionary<string, FieldItem> _Items;
        public Dictionary<string, FieldItem> Items
        {
            get
            {
                if (updateFieldItems)
                    UpdateEncodingSubfields();
                return _Items;
            }
            set
            {
                _Items = value;
                UpdateSubfields();
            }
        }

        private Dictionary<string, ExpressionInfo> _Subfields;
        /// <summary>
        /// The field's named expressions. Whoever takes the dictionary may change it in place, so
        /// Items is rebuilt from it on its next read, each key keeping its caption; while Items
        /// holds the field (as a loaded report's does), the dictionary is first taken from it.
        /// </summary>
        public Dictionary<string, ExpressionInfo> Subfields
        {
            get
            {
                if (!updateFieldItems)
                    _Subfields = _Items.ToDictionary(item => item.Key, item => item.Value.Value);
                updateFieldItems = true;
                return _Subfields;
            }
            set { _Subfields = value; updateFieldItems = true; }
        }

        private bool updateFieldItems;

        private void UpdateEncodingSubfields()
        {
            var temp = new Dictionary<string, FieldItem>();
            foreach (var key in _Subfields.Keys)
            {
                temp.Add(key, new FieldItem(_Subfields[key], _Items.TryGetValue(key, out var item) ? item.Caption : string.Empty));
            }
            this._Items = temp;
        }

        private void UpdateSubfields()
        {
            var temp = new Dictionary<string, ExpressionInfo>();
            // This reads through the Items getter, so a pending rebuild from the subfields runs
            // before the copy.
            foreach (var key in Items.Keys)
            {
                // Each subfield is parsed anew from the item's Value cast to string.
                temp.Add(key, ExpressionInfo.Parse((string)Items[key].Value));
            }
            this._Subfields = temp;
        }

        public override FieldType Type
        {
            get
            {
                return FieldType.Complex;
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ComplexField);
        }

        private bool Equals(ComplexField other)
        {
            if (base.Equals(other))
            {
                if (Type == other.Type)
                {
                    return EqualItems(Items, other.Items);
                }
            }
            return false;
        }

        private static bool EqualItems(Dictionary<string, FieldItem> items1, Dictionary<string, FieldItem> items2)
        {
            if (items1.Count != items2.Count)
                return false;
            // Lookup is by key, so the key order in either dictionary does not matter.
            foreach (var pair in items1)
            {
                FieldItem item;
                if (!items2.TryGetValue(pair.Key, out item))
                    return false;
                if (!pair.Value.Equals(item))
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// An expression paired with a caption; two items are equal only when both match.
    /// </summary>
    public class FieldItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">expression</param>
        public FieldItem(ExpressionInfo value)
        {
            Value = value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">expression</param>
        /// <param name="name">Specific name</param>
        public FieldItem(ExpressionInfo value, string name) : this(value)
        {
            Caption = name;
        }

        /// <summary>
        /// Name for this item.
        /// </summary>
        public string Caption { get; set; } = string.Empty;

        /// <summary>
        /// Expression for this item
        /// </summary>
        public ExpressionInfo Value { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as FieldItem);
        }

        public bool Equals(FieldItem other)
        {
            // Captions compare with ordinal, case-sensitive string equality; Value must not be
            // null on this item.
            return other != null
                && Caption == other.Caption && Value.Equals(other.Value);
        }

        public override int GetHashCode()
        {
            // Concatenation lets Caption "a" with expression "bc" and Caption "ab" with "c" share
            // a hash, which is allowed because Equals still tells them apart. Value must not be
            // null here either.
            return (Caption + Value.Expression).GetHashCode();
        }
    }
}
