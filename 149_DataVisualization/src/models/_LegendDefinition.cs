/*
 * Builds legend definitions from color, size and shape encoding options, resolving field specs
 * against the shared field dictionary and returning null whenever an option does not fit a
 * variant. Range legends accept a number field, or a binned number field with bin settings. Value
 * legends accept one discrete or bin-enabled field. The hierarchical legend takes a ">"-separated
 * path of fields, and the values-name legend matches one fixed field constant. Single-field
 * variants keep an optional simple sort and an aggregate, and compare equal only when sort, field
 * definition and aggregate all match; labels never take part in equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.options;
using DataVisualization.core.collections;
namespace DataVisualization.models
{
    /// <summary>
    /// Every legend supplies a display label. Name is null unless a subclass overrides it, and each
    /// subclass here does, some with an empty string.
    /// </summary>
    abstract class _LegendDefinition
    {
        public abstract String _label();

        public virtual String name {
            get { return null; }
        }
    }

    /// <summary>
    /// Range legend over a binned number field. Parsing accepts it only when the bin field info
    /// carries bin settings, and the aggregate defaults to List.
    /// </summary>
    class _BinItemizedRangeLegendDefinition : _LegendDefinition
    {
        private _BinNumberFieldDefinition ___fieldDefinition;

        private _SortDefinition ___sortDefinition;

        public readonly Aggregate _aggregate;

        public _BinItemizedRangeLegendDefinition(_BinNumberFieldDefinition fieldDefinition, Aggregate aggregate, _SortDefinition sortDefinition)
        {
            this.___fieldDefinition = fieldDefinition;
            this._aggregate = aggregate;
            this.___sortDefinition = sortDefinition;
        }

        /// <summary>
        /// Reports the name of the field the bin was derived from, through the bin field info's
        /// _originalField, rather than the bin field's own name.
        /// </summary>
        public override string name { get {
                return (this._fieldDefinition()._field() as _BinNumberFieldInfo)._originalField()._name;
            } }

        public override String _label()
        {
            // The field definition's label already falls back to its field's name; the ?? adds the
            // source field name only when that read returns null.
            return this._fieldDefinition()._label() ?? name;
        }

        public static _BinItemizedRangeLegendDefinition _parse(IColorEncodingOption option, Dictionary<string, _FieldInfo> fields)
        {
            if (option.field != null)
            {
                // The sort comes from the option's order alone, so a missing order leaves a null
                // sort, and equality matches a null sort only against another null sort.
                _SortDefinition sortDefinition = _SimpleSortDefinition._parse(option.sort);
                _BinNumberFieldDefinition fieldDefinition = _BinNumberFieldDefinition._parse(option.field, fields);
                if (fieldDefinition != null)
                {
                    // The label is stored on the field definition itself, where _label() above
                    // reads it.
                    fieldDefinition._label(option.label);
                    // ReferenceEquals tests the bin value for a null reference directly, bypassing
                    // any equality operators its type may define. A field whose option has no bin
                    // value is rejected even though it parsed as a binned number field.
                    var bin = (fieldDefinition._field() as _BinNumberFieldInfo)._option().bin;
                    if (!ReferenceEquals(bin, null))
                    {
                        return new _BinItemizedRangeLegendDefinition(fieldDefinition, option.aggregate == null ? Aggregate.List : option.aggregate.Value, sortDefinition);
                    }
                }
            }

            return null;
        }

        public _BinNumberFieldDefinition _fieldDefinition()
        {
            return this.___fieldDefinition;
        }

        public _SortDefinition _sortDefinition()
        {
            return this.___sortDefinition;
        }

        /// <summary>
        /// Takes the base legend type so any legend can be passed in, but a legend of another class
        /// is never equal. Sorts must both be absent or be equal before the field and aggregate are
        /// checked.
        /// </summary>
        public bool _equals(_LegendDefinition obj)
        {
            if (this == obj) return true;
            _BinItemizedRangeLegendDefinition legendDefinition = obj as _BinItemizedRangeLegendDefinition;
            if (legendDefinition != null)
            {
                if (this._sortDefinition() == null && legendDefinition._sortDefinition() != null) return false;
                if (this._sortDefinition() != null && legendDefinition._sortDefinition() == null) return false;
                if (this._sortDefinition() != null && legendDefinition._sortDefinition() != null && !this._sortDefinition()._equals(legendDefinition._sortDefinition())) return false;
                return this._fieldDefinition()._equals(legendDefinition._fieldDefinition()) && this._aggregate == legendDefinition._aggregate;
            }
            return false;
        }

        private double _aggregateItems(List<Object> items)
        {
            // Aggregates over a collection view built from exactly the given records, passing null
            // as its second argument. The field is looked up by the bin field info's own _name,
            // not by the source name that name reports.
            CollectionView collectionView = new CollectionView(items, null);
            return collectionView.getAggregate(this._aggregate, this._fieldDefinition()._field()._name, false);
        }
    }

    /// <summary>
    /// Range legend over a plain number field, parsed from either a color or a size encoding
    /// option, with an optional simple sort and an aggregate that defaults to List.
    /// </summary>
    class _ItemizedRangeLegendDefinition : _LegendDefinition
    {
        private _NumberFieldDefinition ___fieldDefinition;

        private _SortDefinition ___sortDefinition;

        public readonly Aggregate _aggregate;

        public _ItemizedRangeLegendDefinition(_NumberFieldDefinition fieldDefinition, Aggregate aggregate, _SortDefinition sortDefinition)
        {
            this.___fieldDefinition = fieldDefinition;
            this._aggregate = aggregate;
            this.___sortDefinition = sortDefinition;
        }

        public override string name
        {
            get
            {
                return this._fieldDefinition()._name();
            }
        }

        public override String _label()
        {
            return this._fieldDefinition()._label();
        }

        /// <summary>
        /// The MultiType holds one concrete encoding option. A color option is checked first, then
        /// a size option; any other content yields null without consulting the fields.
        /// </summary>
        public static _ItemizedRangeLegendDefinition _parse(MultiType option, Dictionary<String, _FieldInfo> fields)
        {
            if (option.IsType<_ColorEncodingOption>())
            {
                var colorEncodingOption = option.GetValue<_ColorEncodingOption>();
                if (colorEncodingOption != null)
                {
                    _SortDefinition sortDefinition = _SimpleSortDefinition._parse(colorEncodingOption.sort);
                    // Only a field whose info is a number field info is accepted; an unknown name
                    // or a field of any other info type makes this branch return null.
                    _NumberFieldDefinition fieldDefinition = _NumberFieldDefinition._parse(colorEncodingOption.field, fields);
                    if (fieldDefinition != null)
                    {
                        // The label is passed as a single string. A null label on the option
                        // therefore stores null, and later _label() calls fall back to the field
                        // name; a non-null label replaces the stored one.
                        fieldDefinition._label(colorEncodingOption.label);
                        return new _ItemizedRangeLegendDefinition(fieldDefinition, colorEncodingOption.aggregate == null ? Aggregate.List : colorEncodingOption.aggregate.Value, sortDefinition);
                    }
                }
            }
            else if (option.IsType<_SizeEncodingOption>())
            {
                // Same steps as the color branch, reading the sort, field, label and aggregate
                // from the size option instead.
                var sizeEncodingOption = option.GetValue<_SizeEncodingOption>();
                if (sizeEncodingOption != null)
                {
                    _SortDefinition sortDefinition = _SimpleSortDefinition._parse(sizeEncodingOption.sort);
                    _NumberFieldDefinition fieldDefinition = _NumberFieldDefinition._parse(sizeEncodingOption.field, fields);
                    if (fieldDefinition != null)
                    {
                        fieldDefinition._label(sizeEncodingOption.label);
                        return new _ItemizedRangeLegendDefinition(fieldDefinition, sizeEncodingOption.aggregate == null ? Aggregate.List : sizeEncodingOption.aggregate.Value, sortDefinition);
                    }
                }
            }

            return null;
        }

        public _NumberFieldDefinition _fieldDefinition()
        {
            return this.___fieldDefinition;
        }

        public _SortDefinition _sortDefinition()
        {
            return this.___sortDefinition;
        }

        public bool _equals(_LegendDefinition obj)
        {
            if (this == obj) return true;
            _ItemizedRangeLegendDefinition legendDefinition = obj as _ItemizedRangeLegendDefinition;
            if (legendDefinition != null)
            {
                if (this._sortDefinition() == null && legendDefinition._sortDefinition() != null) return false;
                if (this._sortDefinition() != null && legendDefinition._sortDefinition() == null) return false;
                if (this._sortDefinition() != null && legendDefinition._sortDefinition() != null && !this._sortDefinition()._equals(legendDefinition._sortDefinition())) return false;
                return this._fieldDefinition()._equals(legendDefinition._fieldDefinition()) && this._aggregate == legendDefinition._aggregate;
            }
            return false;
        }

        /// <summary>
        /// Reduces the records with the stored aggregate, looking the number field up by its name
        /// in a collection view over those records.
        /// </summary>
        private double _aggregateItems(List<Object> items)
        {
            CollectionView collectionView = new CollectionView(items, null);
            return collectionView.getAggregate(this._aggregate, this._fieldDefinition()._field()._name, false);
        }
    }

    /// <summary>
    /// Legend over an ordered path of fields, kept in the order they appear in the path, each with
    /// its own optional label on its field definition. The legend's own name and label are empty
    /// strings.
    /// </summary>
    class _HierarchicalLegendDefinition : _LegendDefinition
    {
        private List<_FieldDefinition> ___fieldDefinitions;

        public _HierarchicalLegendDefinition(List<_FieldDefinition> fieldDefinitions)
        {
            this.___fieldDefinitions = fieldDefinitions;
        }

        public override string name {
            get { return ""; }
        }

        public override String _label()
        {
            return "";
        }

        public static _HierarchicalLegendDefinition _parse(IColorEncodingOption option, Dictionary<String, _FieldInfo> fields)
        {
            if (option.field == null)
            {
                return null;
            }
            List<_FieldDefinition> fieldDefinitions = new List<_FieldDefinition>();
            // Levels are split on ">" while labels are split on commas and matched by position:
            // field "Region>Country" with label "Area,Nation" labels Region "Area" and Country
            // "Nation".
            String[] values = option.field.Split(">", StringSplitOptions.None);
            String[] labels = new String[0];
            if (!String.IsNullOrEmpty(option.label))
            {
                labels = option.label.Split(",", StringSplitOptions.None);
            }
            for (int i = 0; i < values.Length; i++)
            {
                // Each level may resolve to any field type, and the parsers trim it, so "Region >
                // City" also works. A level that fails to resolve is dropped, but labels stay tied
                // to their original positions: "Region>Bogus>City" with labels "A,B,C" gives
                // Region "A" and City "C", and "B" goes unused.
                _FieldDefinition fieldInfo = _FieldDefinition._parse(values[i], fields);
                if (fieldInfo != null)
                {
                    if (i < labels.Length)
                    {
                        fieldInfo._label(labels[i]);
                    }
                    fieldDefinitions.Add(fieldInfo);
                }
            }
            // If no level resolves, null is returned instead of an empty legend.
            if (fieldDefinitions.Count > 0)
            {
                return new _HierarchicalLegendDefinition(fieldDefinitions);
            }
            return null;
        }

        public List<_FieldDefinition> _fieldDefinitions()
        {
            return this.___fieldDefinitions;
        }

        public bool _equals(_LegendDefinition obj)
        {
            if (this == obj) return true;
            _HierarchicalLegendDefinition legendDefinition = obj as _HierarchicalLegendDefinition;
            if (legendDefinition != null)
            {
                // The same list instance, including two null lists, is equal. Otherwise both lists
                // must be non-null, of equal length, and equal element by element in order.
                if (this._fieldDefinitions() == legendDefinition._fieldDefinitions()) return true;
                if (this._fieldDefinitions() != null && legendDefinition._fieldDefinitions() != null)
                {
                    if (this._fieldDefinitions().Count == legendDefinition._fieldDefinitions().Count)
                    {
                        for (int i = 0; i < this._fieldDefinitions().Count; i++)
                        {
                            if (!this._fieldDefinitions()[i]._equals(legendDefinition._fieldDefinitions()[i])) return false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Legend over a single string, boolean, number, date or bin-enabled binned number field from a
    /// color or shape option. Unlike the range legends, its aggregate defaults to Sum.
    /// </summary>
    class _ItemizedValueLegendDefinition : _LegendDefinition
    {
        private _FieldDefinition ___fieldDefinition;

        private _SortDefinition ___sortDefinition;

        public readonly Aggregate _aggregate;

        public _ItemizedValueLegendDefinition(_FieldDefinition fieldDefinition, Aggregate aggregate, _SortDefinition sortDefinition)
        {
            this.___fieldDefinition = fieldDefinition;
            this._aggregate = aggregate;
            this.___sortDefinition = sortDefinition;
        }

        public override string name
        {
            get
            {
                // Binned fields report the name of their source field, as the binned range legend
                // does; every other field type reports its own name.
                _BinNumberFieldDefinition _binNumberField = this._fieldDefinition() as _BinNumberFieldDefinition;
                if (_binNumberField != null) {
                    return (_binNumberField._field() as _BinNumberFieldInfo)._originalField()._name;
                }
                return this._fieldDefinition()._name();
            }
        }

        public override String _label()
        {
            return this._fieldDefinition()._label();
        }

        /// <summary>
        /// Accepts a MultiType holding a color or a shape encoding option; other contents, or a
        /// null option value, give null.
        /// </summary>
        public static _ItemizedValueLegendDefinition _parse(MultiType option, Dictionary<String, _FieldInfo> fields)
        {
            if (option.IsType<_ColorEncodingOption>())
            {
                var colorEncodingOption = option.GetValue<_ColorEncodingOption>();
                if (colorEncodingOption != null)
                {
                    _SortDefinition sortDefinition = _SimpleSortDefinition._parse(colorEncodingOption.sort);
                    // Types are tried in a fixed order: string, boolean, number, date, then binned
                    // number. The first parser that accepts the spec decides the field type, and
                    // each one parses the same spec against the dictionary again.
                    _StringFieldDefinition stringField = _StringFieldDefinition._parse(colorEncodingOption.field, fields);
                    if (stringField != null)
                    {

                        stringField._label(colorEncodingOption.label);
                        // Each accepted type builds the definition with the same sort, the
                        // option's label and a Sum default aggregate.
                        return new _ItemizedValueLegendDefinition(stringField, colorEncodingOption.aggregate == null ? Aggregate.Sum : colorEncodingOption.aggregate.Value, sortDefinition);
                    }
                    _BooleanFieldDefinition booleanField = _BooleanFieldDefinition._parse(colorEncodingOption.field, fields);
                    if (booleanField != null)
                    {
                        booleanField._label(colorEncodingOption.label);
                        return new _ItemizedValueLegendDefinition(booleanField, colorEncodingOption.aggregate == null ? Aggregate.Sum : colorEncodingOption.aggregate.Value, sortDefinition);
                    }
                    _NumberFieldDefinition numberField = _NumberFieldDefinition._parse(colorEncodingOption.field, fields);
                    if (numberField != null)
                    {
                        numberField._label(colorEncodingOption.label);
                        return new _ItemizedValueLegendDefinition(numberField, colorEncodingOption.aggregate == null ? Aggregate.Sum : colorEncodingOption.aggregate.Value, sortDefinition);
                    }
                    _DateFieldDefinition dateField = _DateFieldDefinition._parse(colorEncodingOption.field, fields);
                    if (dateField != null)
                    {
                        dateField._label(colorEncodingOption.label);
                        return new _ItemizedValueLegendDefinition(dateField, colorEncodingOption.aggregate == null ? Aggregate.Sum : colorEncodingOption.aggregate.Value, sortDefinition);
                    }
                    _BinNumberFieldDefinition binNumberField = _BinNumberFieldDefinition._parse(colorEncodingOption.field, fields);
                    if (binNumberField != null)
                    {
                        binNumberField._label(colorEncodingOption.label);
                        var bin = (binNumberField._field() as _BinNumberFieldInfo)._option().bin;
                        // A binned number is accepted only when its bin option holds the boolean
                        // true. Any other bin value makes this branch fall through to null, after
                        // the label has already been set on the discarded definition.
                        if (bin.IsType<bool>() && bin.GetValue<bool>())
                        {
                            return new _ItemizedValueLegendDefinition(binNumberField, colorEncodingOption.aggregate == null ? Aggregate.Sum : colorEncodingOption.aggregate.Value, sortDefinition);
                        }
                    }
                }
            }
            else if (option.IsType<_ShapeEncodingOption>())
            {
                var shapeEncodingOption = option.GetValue<_ShapeEncodingOption>();
                if (shapeEncodingOption != null)
                {
                    _SortDefinition sortDefinition = _SimpleSortDefinition._parse(shapeEncodingOption.sort);
                    // Mirrors the color branch for shape options, with the same type order, label
                    // handling, bin rule and Sum default.
                    _StringFieldDefinition stringField = _StringFieldDefinition._parse(shapeEncodingOption.field, fields);
                    if (stringField != null)
                    {

                        stringField._label(shapeEncodingOption.label);
                        return new _ItemizedValueLegendDefinition(stringField, shapeEncodingOption.aggregate == null ? Aggregate.Sum : shapeEncodingOption.aggregate.Value, sortDefinition);
                    }
                    _BooleanFieldDefinition booleanField = _BooleanFieldDefinition._parse(shapeEncodingOption.field, fields);
                    if (booleanField != null)
                    {
                        booleanField._label(shapeEncodingOption.label);
                        return new _ItemizedValueLegendDefinition(booleanField, shapeEncodingOption.aggregate == null ? Aggregate.Sum : shapeEncodingOption.aggregate.Value, sortDefinition);
                    }
                    _NumberFieldDefinition numberField = _NumberFieldDefinition._parse(shapeEncodingOption.field, fields);
                    if (numberField != null)
                    {
                        numberField._label(shapeEncodingOption.label);
                        return new _ItemizedValueLegendDefinition(numberField, shapeEncodingOption.aggregate == null ? Aggregate.Sum : shapeEncodingOption.aggregate.Value, sortDefinition);
                    }
                    _DateFieldDefinition dateField = _DateFieldDefinition._parse(shapeEncodingOption.field, fields);
                    if (dateField != null)
                    {
                        dateField._label(shapeEncodingOption.label);
                        return new _ItemizedValueLegendDefinition(dateField, shapeEncodingOption.aggregate == null ? Aggregate.Sum : shapeEncodingOption.aggregate.Value, sortDefinition);
                    }
                    _BinNumberFieldDefinition binNumberField = _BinNumberFieldDefinition._parse(shapeEncodingOption.field, fields);
                    if (binNumberField != null)
                    {
                        binNumberField._label(shapeEncodingOption.label);
                        var bin = (binNumberField._field() as _BinNumberFieldInfo)._option().bin;
                        if (bin.IsType<bool>() && bin.GetValue<bool>())
                        {
                            return new _ItemizedValueLegendDefinition(binNumberField, shapeEncodingOption.aggregate == null ? Aggregate.Sum : shapeEncodingOption.aggregate.Value, sortDefinition);
                        }
                    }
                }
            }

            return null;
        }

        public _FieldDefinition _fieldDefinition()
        {
            return this.___fieldDefinition;
        }

        public _SortDefinition _sortDefinition()
        {
            return this.___sortDefinition;
        }

        public MultiType _toItem(List<Object> items)
        {
            // A non-List aggregate reduces the records to one number wrapped in a MultiType; List
            // leaves the conversion of the whole record list to the field info.
            if (this._aggregate != Aggregate.List)
            {
                return new MultiType(this._aggregateItems(items));
            }
            return this._fieldDefinition()._field()._toItem(items);
        }

        /// <summary>
        /// Follows the same split as _toItem but returns the plain number.
        /// </summary>
        public double _toValue(List<Object> items)
        {
            if (this._aggregate != Aggregate.List)
            {
                return this._aggregateItems(items);
            }
            return this._fieldDefinition()._field()._toValue(items).Value;
        }

        public bool _equals(_LegendDefinition obj)
        {
            if (this == obj) return true;
            _ItemizedValueLegendDefinition legendDefinition = obj as _ItemizedValueLegendDefinition;
            if (legendDefinition != null)
            {
                if (this._sortDefinition() == null && legendDefinition._sortDefinition() != null) return false;
                if (this._sortDefinition() != null && legendDefinition._sortDefinition() == null) return false;
                if (this._sortDefinition() != null && legendDefinition._sortDefinition() != null && !this._sortDefinition()._equals(legendDefinition._sortDefinition())) return false;
                return this._fieldDefinition()._equals(legendDefinition._fieldDefinition()) && this._aggregate == legendDefinition._aggregate;
            }
            return false;
        }

        /// <summary>
        /// The collection view spans exactly the given records and looks the field up by the field
        /// info's own name. For a binned field that is the bin field info's name, not the
        /// _originalField name that name reports.
        /// </summary>
        private double _aggregateItems(List<Object> items)
        {
            CollectionView collectionView = new CollectionView(items, null);
            return collectionView.getAggregate(this._aggregate, this._fieldDefinition()._field()._name, false);
        }
    }

    /// <summary>
    /// Legend selected by a fixed field constant rather than a data field. It holds no state, and
    /// its name and label are empty strings.
    /// </summary>
    class _ValuesNameLegendDefinition : _LegendDefinition
    {

        public override string name {
            get { return ""; }
        }

        public override String _label()
        {
            return "";
        }

        public static _ValuesNameLegendDefinition _parse(MultiType option, Dictionary<String, _FieldInfo> fields)
        {
            // Only a MultiType holding a plain encoding option is considered. A null field yields
            // null, and only a field equal to the values-name constant produces a legend.
            if (option.IsType<_EncodingOption>())
            {
                var encodingOption = option.GetValue<_EncodingOption>();
                if (encodingOption.field == null)
                {
                    return null;
                }
                if (encodingOption.field == Utils.___Constant_Core_Color_Field_VALUESNAME)
                {
                    return new _ValuesNameLegendDefinition();
                }
            }
            return null;
        }

        public bool _equals(_LegendDefinition obj)
        {
            if (this == obj) return true;
            // With no state to compare, every values-name legend equals every other one.
            if (obj is _ValuesNameLegendDefinition) return true;
            return false;
        }
    }
}
