/*
 * Lets a dictionary of named expressions, the subfields of a complex field, be edited as a list in
 * the designer. Each entry is copied into a DictionaryItemWrapper, and each wrapper's
 * DictionaryWrapperDesigner writes renames and expression edits straight into the shared
 * dictionary. The collection keeps that same dictionary in step as items are added or deleted. New
 * entries are named FieldN with value ValueN, one past the highest numbers already used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    /// <summary>
    /// Mutable copy of one entry; the designer keeps the dictionary matching its key and value.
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
            this.AddProperty(x => Key);
            this.AddProperty(x => x.Expression, new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)));
        }

        [Browsable(false)]
        public DictionaryItemWrapper Component { get; }

        public string Key
        {
            get
            {
                return Component.Key;
            }
            set
            {
                // The entry is moved rather than renamed: its expression is taken out under the
                // old key and re-added under the new one. If the old key isn't in the dictionary,
                // only the wrapper is renamed.
                if (_expressions.ContainsKey(Component.Key))
                {
                    var expInfo = _expressions[Component.Key];
                    _expressions.Remove(Component.Key);
                    // On a clash with another entry, the old entry is put back before throwing, so
                    // a rejected rename leaves both dictionary and wrapper as they were. Renaming
                    // to the same key passes, because the old key was already removed.
                    if (_expressions.ContainsKey(value))
                    {
                        _expressions.Add(Component.Key, expInfo);
                        throw new ArgumentException(Resources.GetString(Resources.ResourceKey.CollectionEditorNotUniqueKey));
                    }
                    _expressions.Add(value, expInfo);
                }
                Component.Key = value;
            }
        }

        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Expression
        {
            get
            {
                return Component.Value;
            }
            set
            {
                if (Equals(Component.Value, value))
                {
                    return;
                }
                Component.Value = value;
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

        internal DesignDictionaryCollection(Dictionary<string, ExpressionInfo> expressions, ReportItem parent) : base("Value")
        {
            _expressions = expressions ?? throw new ArgumentNullException(nameof(expressions));
            _parent = parent;
            // Wrappers are built from a snapshot of the current entries, each expression turned
            // into its string form.
            Initialize(expressions.Select(v => new DictionaryItemWrapper(v.Key, (string)v.Value)).ToList(), true);
            ListChanged += OnListChanged;
        }

        /// <summary>
        /// Mirrors list edits into the dictionary: a deleted designer's key is removed, and an
        /// added designer's key is set to its expression. Items made by CreateItem are already in
        /// the dictionary, so for them the add rewrites the same value.
        /// </summary>
        private void OnListChanged(object sender, ListChangedEventArgs args)
        {
            if (args.ListChangedType == ListChangedType.ItemDeleted)
            {
                if (args is ListChangedEventArgsWithItem<DictionaryWrapperDesigner> removeArgs)
                {
                    if (_expressions.ContainsKey(removeArgs.Item.Key))
                        _expressions.Remove(removeArgs.Item.Key);
                }
            }
            if (args.ListChangedType == ListChangedType.ItemAdded)
            {
                if (args is ListChangedEventArgsWithItem<DictionaryWrapperDesigner> addArgs)
                {
                    _expressions[addArgs.Item.Key] = addArgs.Item.Expression;
                }
            }
        }

        /// <summary>
        /// The entry is written to the dictionary before its wrapper is returned, so the next
        /// naming scan already counts it.
        /// </summary>
        protected override DictionaryItemWrapper CreateItem(Type type)
        {
            GetNextComplexItemName(out var nextKey, out var nextValue, _expressions);
            _expressions.Add(nextKey, (ExpressionInfo)nextValue);
            return new DictionaryItemWrapper(nextKey, nextValue);
        }

        private void GetNextComplexItemName(out string nextKey, out string nextValue, Dictionary<string, ExpressionInfo> expressions)
        {
            var keyPrefix = "Field";
            var valuePrefix = "Value";
            // An empty dictionary starts numbering at zero, with Field0 and Value0.
            if (expressions.Count == 0)
            {
                nextKey = $"{keyPrefix}0";
                nextValue = $"{valuePrefix}0";
                return;
            }
            var indexKey = 0;
            var indexValue = 0;
            foreach (var expression in expressions)
            {
                var currentKey = expression.Key;
                if (currentKey.Length > keyPrefix.Length)
                {
                    // Only the prefix length is checked, not its text. Whatever follows the first
                    // five characters is parsed, and a failed parse counts as 0. Keys Field0 and
                    // Field3 give indexKey 3, while a key such as lower, no longer than the
                    // prefix, is skipped.
                    int.TryParse(currentKey.Substring(keyPrefix.Length), out int currentItemIndexKey);
                    indexKey = currentItemIndexKey > indexKey ? currentItemIndexKey : indexKey;
                }
                // Value numbers come from the expression text in the same way, independently of
                // the keys, so Value5 under key Field1 gives indexValue 5.
                var currentValue = expression.Value.Expression;
                if (currentValue.Length > valuePrefix.Length)
                {
                    int.TryParse(currentValue.Substring(valuePrefix.Length), out int currentItemIndexValue);
                    indexValue = currentItemIndexValue > indexValue ? currentItemIndexValue : indexValue;
                }
            }
            // Both results are one past the highest seen: Field3 and Value5 give Field4 and
            // Value6. A non-empty dictionary with no numbered names yields Field1 and Value1.
            nextKey = keyPrefix + (indexKey + 1);
            nextValue = valuePrefix + (indexValue + 1);
        }

        public override DictionaryWrapperDesigner CreateDesigner(DictionaryItemWrapper item)
        {
            return new DictionaryWrapperDesigner(_expressions, item);
        }
    }
}
