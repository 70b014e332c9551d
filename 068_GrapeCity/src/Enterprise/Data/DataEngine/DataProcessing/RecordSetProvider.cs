/*
 * Hands out record sets by data set name and parameter list through a caller-supplied loader,
 * keyed by RecordSetKey, which compares names and parameter arrays by value. It also lazily
 * creates a lookup store and resolves aggregate data providers; both fetch data sets with an empty
 * parameter array. Disposal covers only the record set passed in as Data.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using static GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.Expressions;


namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	public sealed class RecordSetProvider : IDisposable
	{
		#region RecordSetKey

		public struct RecordSetKey : IEquatable<RecordSetKey>
		{
			public readonly string Name;
			public readonly DataParameter[] Parameters;

			public RecordSetKey(string name, DataParameter[] parameters)
			{
				// Both fields are rejected when null, which GetHashCode relies on when it calls
				// Name.GetHashCode.
				Name = name ?? throw new ArgumentNullException(nameof(name));
				Parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
			}

			public bool Equals(RecordSetKey other)
			{
				return string.Equals(Name, other.Name) && EqualityImp.ArrEq(Parameters, other.Parameters);
			}

			public override bool Equals(object obj)
			{
				if (obj == null) return false;
				return obj is RecordSetKey && Equals((RecordSetKey)obj);
			}

			public override int GetHashCode()
			{
				// Multiplication binds tighter than XOR, so this is (name hash * 397) XOR
				// parameter hash.
				return Name.GetHashCode() * 397 ^ EqualityImp.EvalHashCode(Parameters);
			}

			public static bool operator ==(RecordSetKey left, RecordSetKey right)
			{
				return left.Equals(right);
			}

			public static bool operator !=(RecordSetKey left, RecordSetKey right)
			{
				return !left.Equals(right);
			}

		}
		#endregion

		private readonly Func<RecordSetKey, RecordSet> _getDataSet;
		private readonly Func<string, IAggregateDataProvider> _agg;
		private ILookupStore<ExpressionInfo> _lookupStore;

		public RecordSetProvider(Func<RecordSetKey, RecordSet> getDataSet, RecordSet data = null, Func<string, IAggregateDataProvider> agg = null)
		{
			_getDataSet = getDataSet;
			_agg = agg;
			Data = data;
		}

		public RecordSet Data { get; private set; }
		public RecordSet GetDataSet(string name, DataParameter[] parameters) => _getDataSet(new RecordSetKey(name, parameters));
		public void Dispose()
		{
			Data?.Dispose();
		}

		/// <summary>
		/// Created on first read. Its loader always requests the named set with no parameters, so
		/// lookups cannot reach a parameterised variant of a data set.
		/// </summary>
		internal ILookupStore<ExpressionInfo> LookupStore => _lookupStore ?? (_lookupStore = new LookupStore<ExpressionInfo>(x => _getDataSet(new RecordSetKey(x, Array.Empty<DataParameter>()))));
		public IAggregateDataProvider GetAggregateDataProvider(string dataSetName)
		{
			try
			{
				// A dedicated aggregate factory takes precedence. Otherwise the provider attached
				// to the parameterless data set is used. An InvalidOperationException from either
				// path yields null.
				if (_agg != null)
				{
					return _agg(dataSetName);
				}
				else
				{
					var ds = _getDataSet(new RecordSetKey(dataSetName, Array.Empty<DataParameter>()));
					if (ds?.AggregateDataProvider != null)
						return ds.AggregateDataProvider;
				}
			}
			catch (InvalidOperationException)
			{
				return null;
			}
			return null;
		}
	}
}
