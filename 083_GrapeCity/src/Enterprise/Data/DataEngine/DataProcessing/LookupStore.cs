/*
 * Finds a record by key in a named data set, using indexes built on first use and cached per data
 * set and index id. The first lookup for a pair reads all records and maps each non-null key to
 * the first record carrying it. Later lookups reuse that index, so a different keyFn passed for
 * the same pair has no effect.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal class LookupStore<TIndexKey> : ILookupStore<TIndexKey>
	{
		private readonly Func<string, IEnumerable<Record>> _getRecordSet;
		private Dictionary<string, Dictionary<TIndexKey, IDictionary<Variant, Record>>> _indexes = new Dictionary<string, Dictionary<TIndexKey, IDictionary<Variant, Record>>>();
		public LookupStore(Func<string, IEnumerable<Record>> getRecordSet)
		{
			this._getRecordSet = getRecordSet;
		}

		public Record LookupRecord(string dataSetName, TIndexKey indexId, Func<Record, Variant> keyFn, Variant key)
		{
			// With no record-set source, every lookup yields null.
			if (_getRecordSet == null)
				return null;
			var index = this.GetIndex(dataSetName, indexId, keyFn);
			if (index != null && index.ContainsKey(key))
				return index[key];
			return null;
		}

		private class VariantComparer : IEqualityComparer<Variant>
		{
			/// <summary>
			/// Same types use Variant.Equals. Otherwise both argument orders are tried, because
			/// CheckEquals handles only the narrower type first, so Int32 5 equals Int64 5 either
			/// way round.
			/// </summary>
			public bool Equals(Variant x, Variant y)
			{
				if (x.Type == y.Type)
					return x.Equals(y);
				//some conversion.
				if (CheckEquals(x, y))
					return true;
				if (CheckEquals(y, x))
					return true;
				return false;
			}
			private bool CheckEquals(Variant x, Variant y)
			{
				if (x.Type == VariantType.Int32 && y.Type == VariantType.Int64)
					return ((long)x) == ((long)y);
				if (x.Type == VariantType.Int32 && y.Type == VariantType.UInt64)
				{
					// A negative signed value can never equal a UInt64, so this is checked before
					// the cast.
					if ((int)x >= 0)
						return (ulong)x == (ulong)y;
					return false;
				}
				if (x.Type == VariantType.Int64 && y.Type == VariantType.UInt64)
				{
					if ((long)x >= 0)
						return (ulong)x == (ulong)y;
					return false;
				}
				return false;
			}
			/// <summary>
			/// All three integer types hash through an int cast, so an Int32 5 and an Int64 5 land
			/// in the same bucket, as Equals requires.
			/// </summary>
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
						double d = (double)obj;
						return d.GetHashCode();
					case VariantType.Decimal:
						return obj.GetHashCode();
					default:
						return obj.GetHashCode();
				}
			}
		}

		private IDictionary<Variant, Record> GetIndex(string dataSetName, TIndexKey indexId, Func<Record, Variant> keyFn)
		{
			if (!this._indexes.ContainsKey(dataSetName))
				this._indexes.Add(dataSetName, new Dictionary<TIndexKey, IDictionary<Variant, Record>>());
			var map = this._indexes[dataSetName];
			if (!map.ContainsKey(indexId))
			{
				var src = this._getRecordSet(dataSetName);
				// A missing record set returns null without caching an index, so the next lookup
				// asks again.
				if (src == null)
					return null;

				var dic = new Dictionary<Variant, Record>(new VariantComparer());
				foreach (var item in src)
				{
					var key = keyFn(item);
					// Null keys are skipped, and for duplicate keys the first record wins.
					if (!key.IsNull && !dic.ContainsKey(key))
						dic.Add(key, item);
				}
				map.Add(indexId, dic);
			}
			return map[indexId];
		}
	}
}
