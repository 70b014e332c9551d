/*
 * Wraps a record sequence so it can be enumerated directly and disposed, and attaches an aggregate
 * data provider created on first access from an optional factory.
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
		private IAggregateDataProvider _aggregateDataProvider = null;

		/// <summary>
		/// A non-null provider from the factory is kept and reused. With no factory, or a null
		/// result, the field stays null, so later reads call the factory again.
		/// </summary>
		public IAggregateDataProvider AggregateDataProvider => _aggregateDataProvider ?? (_aggregateDataProvider = _getAggregateDataProvider?.Invoke());

		public RecordSet(IEnumerable<Record> records, Func<IAggregateDataProvider> getAggregateDataProvider = null)
		{
			_getAggregateDataProvider = getAggregateDataProvider;
			Records = records ?? Enumerable.Empty<Record>();
		}

		public IEnumerable<Record> Records { get; private set; }

		public IEnumerator<Record> GetEnumerator()
		{
			return Records.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public static readonly RecordSet Empty = new RecordSet(Enumerable.Empty<Record>());

		public void Dispose()
		{
			if (Records is IDisposable disposable)
				disposable.Dispose();
		}
	}
}
