/*
 * Turns sort options into sort definitions. _SortDefinitionBuilder picks a field-based definition
 * when the option names a field or aggregate, and a plain direction-only definition otherwise. A
 * field definition takes a base field and aggregate from the caller for anything the option leaves
 * out, looks the field up in the data schema, and falls back to Aggregate.first. Equality always
 * compares direction, and field definitions also compare aggregate and field.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _FieldSortDefinition : _SortDefinition, IFieldSortDefinition
    {
        
        public IDataField _dataField { get; private set; }
        public Aggregate _aggregate { get; private set; }
        
        public _FieldSortDefinition(IDataField field, bool ascending, Aggregate aggregate) : base(ascending)
        {
            this._dataField = field;
            this._aggregate = aggregate;
        }

        /// <summary>
        /// The base check handles null, the same instance and direction. This override also
        /// requires the other side to be a field sort with the same aggregate and a field that the
        /// field's own equalsWith accepts.
        /// </summary>
        public override bool equalsWith(ISortDefinition other)
        {
            return base.equalsWith(other)
                && (other is IFieldSortDefinition)
                && (this._aggregate == (other as IFieldSortDefinition)._aggregate)
                && this._dataField.equalsWith((other as IFieldSortDefinition)._dataField);
        }
    }

    public class _FieldSortDefinitionBuilder
    {
        public static readonly _FieldSortDefinitionBuilder _fieldSortDefinitionBuilder = new _FieldSortDefinitionBuilder();

        public IFieldSortDefinition buildFieldSortDefinition(ISortEncodingOption option, IDataSchema dataSchema, string baseField = null, Aggregate? baseAggregate = null)
        {

            // A missing option and an order of none both give null, the same result as having no
            // sort at all.
            if (option == null || option.order == OrderType.none)
            {
                return null;
            }

            // The option's own field and aggregate win, and the base values only fill gaps. For
            // example, an option with aggregate sum and no field, plus baseField "x", sorts on "x"
            // by sum.
            string fieldName = option.field != null ? option.field : baseField;
            Aggregate? aggregate = option.aggregate != null ? option.aggregate : baseAggregate;

            if (fieldName == null && aggregate == null)
            {
                return null;
            }
            // A field name absent from the schema gives null rather than a definition pointing at
            // no field.
            var field = dataSchema._fields.get(fieldName);
            if (field == null)
            {
                return null;
            }
            // When neither the option nor the caller gave an aggregate, Aggregate.first is stored.
            return new _FieldSortDefinition(field, option.order == OrderType.ascending, aggregate._toNonNullEnum(Aggregate.first));
        }
    }

    public class _SimpleSortDefinition : _SortDefinition
    {
        public _SimpleSortDefinition(bool ascending) : base(ascending)
        {
        }
    }

    public class _SimpleSortDefinitionBuilder
    {
        public static readonly _SimpleSortDefinitionBuilder _simpleSortDefinitionBuilder = new _SimpleSortDefinitionBuilder();

        /// <summary>
        /// Precondition: option must not be null; _buildSortDefinition calls this only after its
        /// own null check.
        /// </summary>
        public _SimpleSortDefinition buildSimpleSortDefinition(ISortEncodingOption option)
        {
            if (option.order == OrderType.none)
            {
                return null;
            }
            else
            {
                return new _SimpleSortDefinition(option.order == OrderType.ascending);
            }
        }

        public _SimpleSortDefinition buildSimpleSortDefinitionByOrderType(OrderType orderType)
        {
            if (orderType == OrderType.none)
            {
                return null;
            }
            else
            {
                return new _SimpleSortDefinition(orderType == OrderType.ascending);
            }
        }
    }

    public class _SortDefinition : ISortDefinition
    {
        public _SortDefinition(bool ascending)
        {
            this._isAscending = ascending;
        }

        public bool _isAscending { get; private set; }

        /// <summary>
        /// When called on a plain _SortDefinition, any definition with the same direction counts as
        /// equal, whatever its field or aggregate.
        /// </summary>
        public virtual bool equalsWith(ISortDefinition other)
        {
            if (other == null) return false;
            if (this == other) return true;
            return (this._isAscending == other._isAscending);
        }
    }

    public class _SortDefinitionBuilder : ISortDefinitionGenerator
    {
        public static readonly _SortDefinitionBuilder _sortDefinitionBuilder = new _SortDefinitionBuilder();

        /// <summary>
        /// Naming a field or aggregate routes to the field builder, which can still return null.
        /// Otherwise only the direction is kept.
        /// </summary>
        public ISortDefinition _buildSortDefinition(ISortEncodingOption sortOption, IDataSchema dataSchema, string baseField, Aggregate? baseAggregate = null)
        {
            ISortDefinition sortDefinition = null;
            if (sortOption == null)
            {
                sortDefinition = null;
            }
            else if (sortOption.field != null || sortOption.aggregate != null)
            {
                sortDefinition = _FieldSortDefinitionBuilder._fieldSortDefinitionBuilder.buildFieldSortDefinition(sortOption, dataSchema, baseField, baseAggregate);
            }
            else
            {
                sortDefinition = _SimpleSortDefinitionBuilder._simpleSortDefinitionBuilder.buildSimpleSortDefinition(sortOption);
            }

            return sortDefinition;
        }
    }

    public class _SortDefinitionEqualityComparer : _ObjectEqualityComparer<ISortDefinition>
    {
        public static readonly _SortDefinitionEqualityComparer _sortDefinitionEqualityComparer = new _SortDefinitionEqualityComparer();
    }
}
