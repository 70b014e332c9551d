/*
 * Finds records of a named data set by key, either by scanning or through cached indexes. Records
 * come from a function that maps a data set name to records. An index is built on the first
 * LookupRecord call for a given data set and index id, and is reused after that. Keys compare
 * through a comparer that treats equal integers of different integer types as equal.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    class LookupStore<TIndexKey> : ILookupStore<TIndexKey>
    {
        readonly Func<string, IEnumerable<Record>> _getRecordSet;

        /// <summary>
        /// Maps data set name to index id, index id to key, and key to the first matching record.
        /// </summary>
        Dictionary<string, Dictionary<TIndexKey,IDictionary<Variant, Record>>> _indexes 
            = new Dictionary<string, Dictionary<TIndexKey,IDictionary<Variant, Record>>>();

        public LookupStore(Func<string, IEnumerable<Record>> getRecordSet)
        {
            _getRecordSet = getRecordSet;
        }

        /// <summary>
        /// Scans the whole data set on each enumeration and yields every record whose key compares
        /// equal. A missing data set yields nothing.
        /// </summary>
        public IEnumerable<Record> LookupRecords(string dataSetName, Func<Record, Variant> keyFn, Variant key)
        {
            var recordset = _getRecordSet(dataSetName);
            if (recordset != null)
            {
                foreach (var r in recordset)
                {
                    if (VComparer.Equals(keyFn(r), key))
                    {
                        yield return r;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no record source, the data set is missing, or no record has
        /// the key.
        /// </summary>
        public Record LookupRecord(string dataSetName, TIndexKey indexId, Func<Record, Variant> keyFn, Variant key)
        {
            if (_getRecordSet == null)
                return null;

            var index = GetIndex(dataSetName, indexId, keyFn);

            Record row;
            return index != null && index.TryGetValue(key, out row) ? row : null;
        }

        private IDictionary<Variant, Record> GetIndex(string dataSetName, TIndexKey indexId, Func<Record, Variant> keyFn)
        {
            if (!_indexes.ContainsKey(dataSetName))
            {
                _indexes.Add(dataSetName,new Dictionary<TIndexKey,IDictionary<Variant,Record>>());
            }
            var dataSetIndexes = _indexes[dataSetName];

            // The index is built with the keyFn of the first call for this id; later calls with
            // the same id reuse it, whatever keyFn they pass. A missing data set is not cached, so
            // it is requested again on the next call.
            if (!dataSetIndexes.ContainsKey(indexId))
            {
                var recordset = _getRecordSet(dataSetName);
                if (recordset == null)
                {
                    return null;
                }

                var newIndex = new Dictionary<Variant, Record>(VComparer);
                foreach (var record in recordset)
                {
                    var key = keyFn(record);
                    // Null keys are left out, and the first record for each key wins, so later
                    // duplicates cannot be found through the index.
                    if (key.IsNull)
                    {
                        continue;
                    }
                    if (!newIndex.ContainsKey(key))
                    {
                        newIndex.Add(key, record);
                    }
                }
                dataSetIndexes.Add(indexId, newIndex);
            }
            return dataSetIndexes[indexId];
        }

        class VariantComparer : IEqualityComparer<Variant>
        {
            public bool Equals(Variant x, Variant y)
            {
                if (x.Type == y.Type)
                    return x.Equals(y);

                if (CheckEquals(x, y))
                    return true;
                if (CheckEquals(y, x))
                    return true;

                return false;
            }

            /// <summary>
            /// Int32 5 and Int64 5 compare equal, while a negative signed value never equals an
            /// unsigned one. Equals tries both argument orders because each rule covers only one
            /// order.
            /// </summary>
            private bool CheckEquals(Variant x, Variant y)
            {
                if (x.Type == VariantType.Int32 && y.Type == VariantType.Int64)
                    return (long) x == (long) y;
                if (x.Type == VariantType.Int32 && y.Type == VariantType.UInt64)
                    return (int) x >= 0 && (ulong) x == (ulong) y;
                if (x.Type == VariantType.Int64 && y.Type == VariantType.UInt64)
                    return (long) x >= 0 && (ulong) x == (ulong) y;
                return false;
            }

            /// <summary>
            /// The three integer types share one hash path, so values that compare equal across
            /// these types can hash alike. Float and Double hash as double.
            /// </summary>
            public int GetHashCode(Variant obj)
            {
                switch (obj.Type)
                {
                    case VariantType.Int32:
                    case VariantType.Int64:
                    case VariantType.UInt64:
                        return (int) obj;

                    case VariantType.Float:
                    case VariantType.Double:
                        return ((double) obj).GetHashCode();

                    case VariantType.Decimal:
                        return obj.GetHashCode();

                    default:
                        return obj.GetHashCode();
                }
            }
        }
        static VariantComparer VComparer = new VariantComparer();
    }
}
