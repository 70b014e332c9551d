/*
 * Lets a property grid edit a string-keyed dictionary of expressions as a list. Each entry is
 * copied into a DictionaryItemWrapper and shown through a DictionaryWrapperDesigner that writes
 * key renames and expression changes back into the shared dictionary. The collection mirrors item
 * additions and deletions into the same dictionary. New entries get a key and a value numbered one
 * past the highest numbers found after the Field and Value prefixes.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    /// <summary>
    /// A detached copy of one dictionary entry, so every change must also be pushed into the
    /// dictionary by the designer.
    /// </summary>
    internal class DictionaryItemWrapper
    {
        public string Key { get; set; } = string.Empty;
        public ExpressionInfo Value { get; set; } = (ExpressionInfo)string.Empty;

        public DictionaryItemWrapper(string key, string value)
        {
            Key = key;
            Value = (ExpressionInfo)value;
        }
    }

    internal sealed class DictionaryWrapperDesigner : ItemDesignerBase, IItemDesigner<DictionaryItemWrapper>
    {
        private readonly Dictionary<string, ExpressionInfo> _expressions;
        public DictionaryWrapperDesigner(Dictionary<string, ExpressionInfo> expressions, DictionaryItemWrapper expression)
        {
            _expressions = expressions;
            Component = expression;
            this.AddProperty(this, x => x.Key);
            this.AddProperty(this, x => x.Expression,
                new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)));
        }

        [Browsable(false)]
        public DictionaryItemWrapper Component { get; }

        public string Key
        {
            get { return Component.Key; }
            set
            {
                // A rename moves the stored expression from the old key to the new one; if the old
                // key is absent, only the wrapper changes. Removing first lets a key be renamed to
                // itself.
                if (_expressions.ContainsKey(Component.Key))
                {
                    ExpressionInfo oldExp = _expressions[Component.Key];
                    _expressions.Remove(Component.Key);
                    // On a clash, the entry goes back under its old key before the exception, so
                    // the dictionary and the wrapper both keep the old key.
                    if (_expressions.ContainsKey(value))
                    {
                        _expressions.Add(Component.Key, oldExp);
                        throw new ArgumentException(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.CollectionEditorNotUniqueKey));
                    }
                    _expressions.Add(value, oldExp);
                }
                Component.Key = value;
            }
        }

        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Expression
        {
            get { return Component.Value; }
            set
            {
                if (Equals(Component.Value, value))
                {
                    return;
                }

                Component.Value = value;
                // The indexer adds the entry when the key is missing and replaces it otherwise.
                _expressions[Component.Key] = value;
            }
        }

        public override string ToString()
        {
            return new KeyValuePair<string, ExpressionInfo>(Key, Expression).DisplayName();
        }
    }

    internal sealed class DesignDictionaryCollection : DesignCollection<DictionaryItemWrapper, DictionaryWrapperDesigner>
    {
        private readonly Dictionary<string, ExpressionInfo> _expressions;
        private readonly ReportItem _parent;

        internal DesignDictionaryCollection(Dictionary<string, ExpressionInfo> expressions, ReportItem parent)
            : base("Value")
        {
            _expressions = expressions ?? throw new ArgumentNullException(nameof(expressions));
            _parent = parent;
            // Each dictionary entry is copied into a new wrapper by way of the expression's string
            // form.
            Initialize(
                expressions.Select(v => new DictionaryItemWrapper(v.Key, (string)v.Value)).ToList(),
                true);
            ListChanged += OnListChanged;
        }

        private void OnListChanged(object sender, ListChangedEventArgs args)
        {
            if (args.ListChangedType == ListChangedType.ItemDeleted
                && args is ListChangedEventArgsWithItem<DictionaryWrapperDesigner> removedArgs)
            {
                // Uses the designer's current Key, so an entry renamed earlier is removed under
                // its new name.
                if (_expressions.ContainsKey(removedArgs.Item.Key))
                {
                    _expressions.Remove(removedArgs.Item.Key);
                }
            }

            if (args.ListChangedType == ListChangedType.ItemAdded
                && args is ListChangedEventArgsWithItem<DictionaryWrapperDesigner> addedArgs)
            {
                // The indexer overwrites an existing entry instead of throwing, which covers items
                // that CreateItem has already inserted.
                _expressions[addedArgs.Item.Key] = addedArgs.Item.Expression;
            }
        }

        protected override DictionaryItemWrapper CreateItem(Type type)
        {
            GetNextComplexItemName(out var newKey, out var newValue, _expressions);
            // The entry is inserted here, and the ItemAdded handler later writes the same key
            // again.
            _expressions.Add(newKey, newValue);
            return new DictionaryItemWrapper(newKey, newValue);
        }

        private void GetNextComplexItemName(out string nextKey, out string nextValue, Dictionary<string, ExpressionInfo> expressions)
        {
            var keyPrefix = "Field";
            var valuePrefix = "Value";
            if (expressions.Count == 0)
            {
                nextKey = keyPrefix + 0;
                nextValue = valuePrefix + 0;
                return;
            }

            // The text after the prefix's length is parsed without checking that the prefix itself
            // matches. Unparsable suffixes count as 0, and strings no longer than the prefix are
            // skipped. Example: keys Field0 and Field3 with values Value2 and Value7 give Field4
            // and Value8; keys such as lower and upper give Field1.
            int maxKey = 0, maxValue = 0;
            foreach (var item in expressions)
            {
                string subKey = item.Key;
                if (subKey.Length > keyPrefix.Length)
                {
                    int.TryParse(subKey.Substring(keyPrefix.Length), out var keyIndex);
                    maxKey = keyIndex > maxKey ? keyIndex : maxKey;
                }

                string subValue = item.Value.Expression;
                if (subValue.Length > valuePrefix.Length)
                {
                    int.TryParse(subValue.Substring(valuePrefix.Length), out var valueIndex);
                    maxValue = valueIndex > maxValue ? valueIndex : maxValue;
                }
            }

            nextKey = keyPrefix + (maxKey + 1);
            nextValue = valuePrefix + (maxValue + 1);
        }

        public override DictionaryWrapperDesigner CreateDesigner(DictionaryItemWrapper item)
        {
            // Each designer gets the collection's own dictionary, so its edits land there.
            return new DictionaryWrapperDesigner(_expressions, item);
        }
    }
}
