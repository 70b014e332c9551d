namespace SemanticModelDataProvider.ModelDataProvider
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GrapeCity.QuaveRen.Extensibility.Data;
    using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
    using Aggregates;
    using Query.Interfaces;

    /// <summary>
    /// The adapter class to adapt the behaviors of the IDataReader and IDataRecord interfaces.
    /// </summary>
    public sealed class NewSemanticModelDataReaderAdapter : IDataReader
    {
        /// <summary>
        /// The matched value separator.
        /// </summary>
        private const string ValuesSeparator = "|";

        /// <summary>
        /// The New Semantic Model reader.
        /// </summary>
        private readonly QuaveRen.DataModel.SemanticModeling.Data.IDataReader _semanticReader;

        /// <summary>
        /// The field info provider.
        /// </summary>
        private readonly IFieldInfoProvider _fieldInfoProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewSemanticModelDataReaderAdapter" /> class.
        /// </summary>
        /// <param name="semanticReader">A New Semantic Model reader.</param>
        /// <param name="fieldInfoProvider">A field info provider.</param>
        internal NewSemanticModelDataReaderAdapter(
            QuaveRen.DataModel.SemanticModeling.Data.IDataReader semanticReader,
            IFieldInfoProvider fieldInfoProvider)
        {
            if (semanticReader == null)
            {
                throw new ArgumentNullException("semanticReader");
            }

            if (fieldInfoProvider == null)
            {
                throw new ArgumentNullException("fieldInfoProvider");
            }

            this._semanticReader = semanticReader;
            this._fieldInfoProvider = fieldInfoProvider;
        }

        /// <summary>
        /// Gets the number of fields in object.
        /// </summary>
        public int FieldCount
        {
            get
            {
                // The count comes from the query's field list, not from the columns the semantic
                // reader returns.
                return this._fieldInfoProvider.FieldCount;
            }
        }

        /// <summary>
        /// Advances IDataReader to the next result.
        /// </summary>
        /// <returns>true if there are more rows; otherwise, false.</returns>
        public bool Read()
        {
            return this._semanticReader.Read();
        }

        /// <summary>
        /// Gets the type information corresponding to the type of Object that would be returned 
        /// from GetValue(Int32).
        /// </summary>
        /// <param name="fieldIndex">Ordinal index that identifies the column on which to perform the 
        /// <see cref="IDataReader.GetFieldType" /> request.</param>
        /// <returns>The type information corresponding to the type of Object that would be returned 
        /// from GetValue(Int32).</returns>
        public Type GetFieldType(int fieldIndex)
        {
            // Report field indexes are mapped to reader columns by name, because the two orderings
            // can differ.
            string fieldName = this.GetName(fieldIndex);
            int ordinal = this._semanticReader.GetOrdinal(fieldName);

            // An unknown column is typed as object instead of throwing.
            return ordinal >= 0 ? this._semanticReader.GetFieldType(ordinal) : typeof(object);
        }

        /// <summary>
        /// Gets the name of the field, given the zero-based field ordinal.
        /// </summary>
        /// <param name="fieldIndex">Ordinal index that identifies the column on which to perform 
        /// the <see cref="IDataReader.GetName" /> request.</param>
        /// <returns>Name of the field, or null if the fieldIndex does not exist.</returns>
        public string GetName(int fieldIndex)
        {
            return this._fieldInfoProvider.GetName(fieldIndex);
        }

        /// <summary>
        /// Gets the column ordinal, given the name of the column.
        /// </summary>
        /// <param name="fieldName">The name of the column.</param>
        /// <returns>The zero-based column ordinal.</returns>
        public int GetOrdinal(string fieldName)
        {
            return this._fieldInfoProvider.GetOrdinal(fieldName);
        }

        /// <summary>
        /// Gets the value of the specified column.
        /// </summary>
        /// <param name="fieldIndex">Ordinal index that identifies the column on which to perform the 
        /// <see cref="IDataReader.GetValue" /> request.</param>
        /// <returns>Value of specified column.</returns>
        public object GetValue(int fieldIndex)
        {
            string fieldName = this.GetName(fieldIndex);
            AggregateFunction aggregateFunction = this._fieldInfoProvider.GetAggregateFunction(fieldName);

            // Aggregated fields return an Aggregate built from their raw states, so the engine can
            // combine partial values. Other fields return the value itself.
            return aggregateFunction == AggregateFunction.Empty
                ? this.GetValues(fieldName)
                : AggregateFactory.CreateAggregate(aggregateFunction, this.GetStates(fieldName));
        }

        /// <summary>
        /// Gets value corresponding to field index.
        /// </summary>
        /// <param name="fieldIndex">Index of field.</param>
        /// <returns>A value corresponding to field index.</returns>
        public IDataReader GetData(int fieldIndex)
        {
            // The nested reader shares the parent's field info provider.
            return new 
                NewSemanticModelDataReaderAdapter(this._semanticReader.GetData(fieldIndex), this._fieldInfoProvider);
        }

        /// <summary>
        /// Disposes inner objects.
        /// </summary>
        public void Dispose()
        {
            if (this._semanticReader != null)
            {
                this._semanticReader.Dispose();
            }
        }

        /// <summary>
        /// Gets the values of the specified field name.
        /// </summary>
        /// <param name="fieldName">
        /// The name of column to look for in the New Semantic Model reader. The value is either the result value 
        /// for this column or a concatenation of values. For example "fieldName|fieldName." 
        /// </param>
        /// <returns>Result value of column or concatenation of values.</returns>
        private object GetValues(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }

            string[] relatedFieldNames = this._fieldInfoProvider.GetRelatedFields(fieldName);

            // A field with no related fields is read directly and keeps its own type.
            if (relatedFieldNames.Length == 0)
            {
                return this._semanticReader.GetValue(this._semanticReader.GetOrdinal(fieldName));
            }

            var values = new string[relatedFieldNames.Length];

            for (int i = 0; i < relatedFieldNames.Length; i++)
            {
                int fieldOrdinal = this._semanticReader.GetOrdinal(relatedFieldNames[i]);
                object value = this._semanticReader.GetValue(fieldOrdinal);
                // Null values become empty strings, so for example values A, null and B join as
                // "A||B".
                values[i] = value == null ? string.Empty : value.ToString();
            }

            return string.Join(ValuesSeparator, values);
        }

        /// <summary>
        /// Gets the states of the specified field name.
        /// </summary>
        /// <param name="fieldName">
        /// The name of column to look for in the New Semantic Model reader. The value is a collection 
        /// for this column. For example ["Value1, Value2"] 
        /// </param>
        /// <returns>Result value of column or concatenation of values.</returns>
        private object[] GetStates(string fieldName)
        {
            var states = new List<object>();

            string[] relatedFieldNames = this._fieldInfoProvider.GetRelatedFields(fieldName);

            if (relatedFieldNames.Length == 0)
            {
                // A field with no related fields gives a single state from its own column.
                // Otherwise there is one state per related field, in the order the related fields
                // are listed.
                states.Add(this._semanticReader.GetValue(this._semanticReader.GetOrdinal(fieldName)));
            }
            else
            {
                IEnumerable<object> relatedValues = from relatedField in relatedFieldNames
                                                    select
                                                        this._semanticReader.GetValue(
                                                            this._semanticReader.GetOrdinal(relatedField));
                states.AddRange(relatedValues);
            }

            return states.ToArray();
        }
    }
}
