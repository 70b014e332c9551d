/*
 * Wraps a sequence of records as an enumerable that also supplies an aggregate data provider on
 * demand. A null sequence becomes an empty one, and disposal passes on to the sequence when it is
 * disposable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    public sealed class RecordSet : IEnumerable<Record>, IDisposable
    {
        private readonly Func<IAggregateDataProvider> _getAggregateDataProvider;
        private IAggregateDataProvider _aggregateDataProvider;

        public IAggregateDataProvider AggregateDataProvider
        {
            get
            { 
                // Created from the factory on first access and then cached. If there is no
                // factory, or it returns null, the result is null and the factory is called again
                // on the next access.
                return _aggregateDataProvider ?? (_aggregateDataProvider = _getAggregateDataProvider?.Invoke());
            }
        }

        public RecordSet(IEnumerable<Record> records, Func<IAggregateDataProvider> getAggregateDataProvider = null)
        {
            _getAggregateDataProvider = getAggregateDataProvider;
            Records = records ?? Enumerable.Empty<Record>();
        }

        public static readonly RecordSet Empty=new RecordSet(Enumerable.Empty<Record>());

        public IEnumerable<Record> Records { get; private set; }

        public IEnumerator<Record> GetEnumerator()
        {
            return Records.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            (Records as IDisposable)?.Dispose();
        }
    }
}
