/*
 * Finds records of a named data set whose key, computed per record by a caller-supplied function,
 * matches a given Variant. LookupRecords rescans the data set on every call and yields all
 * matches. LookupRecord builds a dictionary index the first time it sees a data set name and index
 * id, caches it in _indexes, and answers later calls from that cache. Both paths compare keys
 * through VariantComparer, which treats equal integer values of different widths as equal.
 */
using System;
using System.Collections.Generic;
using static GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal class LookupStore<TIndexKey> : ILookupStore<TIndexKey>
	{
		private readonly Func<string, IEnumerable<Record>> _getRecordSet;
		/// <summary>
		/// Cache keyed first by data set name, then by index id. Once an index id is stored, its
		/// key function is not applied again, so one index id must always stand for one key
		/// function.
		/// </summary>
		private readonly Dictionary<string, Dictionary<TIndexKey, IDictionary<Variant, Record>>> _indexes = new Dictionary<string, Dictionary<TIndexKey, IDictionary<Variant, Record>>>();
		public LookupStore(Func<string, IEnumerable<Record>> getRecordSet)
		{
			_getRecordSet = getRecordSet;
		}

		public IEnumerable<Record> LookupRecords(string dataSetName, Func<Record, Variant> keyFn, Variant key)
		{
			IEnumerable<Record> records = _getRecordSet.Invoke(dataSetName);
			if (records == null)
				yield break;
			foreach (Record rec in records)
			{
				Variant v = keyFn(rec);
				if (VComparer.Equals(v, key))
					yield return rec;
			}
		}

		public Record LookupRecord(string dataSetName, TIndexKey indexId, Func<Record, Variant> keyFn, Variant key)
		{
			if (_getRecordSet == null)
				return null;
			IDictionary<Variant, Record> index = GetIndex(dataSetName, indexId, keyFn);
			if (index != null && index.TryGetValue(key, out Record rec))
				return rec;
			return null;
		}

		private IDictionary<Variant, Record> GetIndex(string dataSetName, TIndexKey indexId, Func<Record, Variant> keyFn)
		{
			if (!_indexes.ContainsKey(dataSetName))
				_indexes.Add(dataSetName, new Dictionary<TIndexKey, IDictionary<Variant, Record>>());

			var collection = _indexes[dataSetName];
			if (!collection.ContainsKey(indexId))
			{

				IEnumerable<Record> dataset = _getRecordSet.Invoke(dataSetName);
				// When the loader returns null, nothing is cached for this index id, so the next
				// call loads again. The empty per-name dictionary added above stays.
				if (dataset == null)
					return null;

				var indexData = new Dictionary<Variant, Record>(new VariantComparer());
				foreach (Record rec in dataset)
				{
					Variant v = keyFn(rec);
					// Null keys are left out, and for duplicate keys the first record in data set
					// order wins; two records keyed 7 leave only the earlier one reachable.
					if (!v.IsNull && !indexData.ContainsKey(v))
						indexData.Add(v, rec);
				}

				collection.Add(indexId, indexData);
			}
			return collection[indexId];
		}


		private class VariantComparer : IEqualityComparer<Variant>
		{
			public bool Equals(Variant x, Variant y)
			{
				if (x.Type == y.Type)
				{
					return x.Equals(y);
				}
				else
				{
					if (CheckEquals(x, y))
						return true;
					if (CheckEquals(y, x))
						return true;
					return false;
				}
			}

			private bool CheckEquals(Variant x, Variant y)
			{
				if (x.Type == VariantType.Int32 && y.Type == VariantType.Int64)
				{
					return (long)x == (long)y;
				}
				else if (x.Type == VariantType.Int32 && y.Type == VariantType.UInt64)
				{
					// The non-negative guard keeps a negative signed value, such as Int32 -1, from
					// being matched against an unsigned value after conversion.
					return (int)x >= 0 && (ulong)x == (ulong)y;
				}
				else if (x.Type == VariantType.Int64 && y.Type == VariantType.UInt64)
				{
					return (long)x >= 0 && (ulong)x == (ulong)y;
				}
				return false;
			}

			public int GetHashCode(Variant obj)
			{
				switch (obj.Type)
				{
					case VariantType.Int32:
					case VariantType.Int64:
					case VariantType.UInt64:
						return (int)obj;
					case VariantType.Float:
					case VariantType.Double:
						return ((double)obj).GetHashCode();
					case VariantType.Decimal:
					default:
						return obj.GetHashCode();
				}
			}
		}
		private static VariantComparer VComparer = new VariantComparer();
	}
}
