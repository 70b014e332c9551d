/*
 * Supplies named record sets to data processing by packing each request's name and parameters into
 * a RecordSetKey and passing it to the caller's delegate. The provider also holds an optional
 * primary RecordSet, which it disposes. It builds a lookup store on first use. It resolves
 * aggregate providers either through a dedicated delegate or from a fetched record set.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    public sealed class RecordSetProvider : IDisposable
    {
        private readonly Func<RecordSetKey, RecordSet> _getDataSet;
        private readonly Func<string, IAggregateDataProvider> _agg;
        private ILookupStore<ExpressionInfo> _lookupStore;
        /// <summary>
        /// Two keys are equal when their names match ordinally and EqualityImp.ArrEq accepts their
        /// parameter arrays. The hash mixes the same two parts, so equal keys hash alike.
        /// </summary>
        public struct RecordSetKey : IEquatable<RecordSetKey>
        {
            public readonly string Name;
            public readonly DataParameter[] Parameters;
            public RecordSetKey(string name, DataParameter[] parameters)
            {
                // Rejecting nulls here keeps Equals and GetHashCode from meeting a null name or
                // parameter array on keys built through this constructor.
                Name = name ?? throw new ArgumentNullException(nameof(name));
                Parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
            }

            public bool Equals(RecordSetKey other)
            {
                return string.Equals(Name, other.Name) && EqualityImp.ArrEq(Parameters, other.Parameters);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                return obj is RecordSetKey && Equals((RecordSetKey)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // unchecked lets the multiply by 397 wrap on overflow instead of throwing when
                    // overflow checking is on.
                    return Name.GetHashCode() * 397 ^ EqualityImp.EvalHashCode(Parameters);
                }
            }
            public static bool operator ==(RecordSetKey left, RecordSetKey right) => left.Equals(right);
            public static bool operator !=(RecordSetKey left, RecordSetKey right) => !left.Equals(right);
        }

        public RecordSetProvider(Func<RecordSetKey, RecordSet> getDataSet, RecordSet data = null, Func<string, IAggregateDataProvider> agg = null)
        {
            _getDataSet = getDataSet;
            _agg = agg;
            Data = data;
        }

        public RecordSet Data { get; private set; }
        public RecordSet GetDataSet(string name, DataParameter[] parameters)
        {
            return _getDataSet(new RecordSetKey(name, parameters));
        }

        /// <summary>
        /// Only Data is disposed; record sets returned by the getDataSet delegate are not.
        /// </summary>
        public void Dispose()
        {
            if (Data != null)
            {
                Data.Dispose();
            }
        }

        internal ILookupStore<ExpressionInfo> LookupStore
        {
            get
            {
                // Created on first access and reused after that. Lookups fetch record sets by name
                // with an empty parameter array.
                return _lookupStore ?? (_lookupStore = new LookupStore<ExpressionInfo>(name => _getDataSet(new RecordSetKey(name, new DataParameter[0]))));
            }
        }

        public IAggregateDataProvider GetAggregateDataProvider(string dataSetName)
        {
            try
            {
                // A supplied aggregate delegate takes precedence over the record set's own
                // provider.
                if (_agg != null)
                {
                    return _agg(dataSetName);
                }
                var recordSet = _getDataSet(new RecordSetKey(dataSetName, new DataParameter[0]));
                return recordSet?.AggregateDataProvider;
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from either path becomes null, the same result as a
                // missing record set.
                return null;
            }
        }
    }
}
