/*
 * Gives data-processing code access to named record sets, a lookup store over them and aggregate
 * providers. The optional Data record set is owned and disposed with the provider, while named
 * sets come from the callback. The lookup store is built on first access and uses the same
 * callback.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	public sealed class RecordSetProvider : IDisposable
	{
		private readonly Func<string, RecordSet> _getDataSet;
		private readonly Func<string, IAggregateDataProvider> _agg;
		private ILookupStore<ExpressionInfo> _lookupStore;

		public RecordSetProvider(Func<string, RecordSet> getDataSet, RecordSet data = null, Func<string, IAggregateDataProvider> agg = null)
		{
			this._getDataSet = getDataSet;
			this._agg = agg;
			Data = data;
		}

		public RecordSet Data
		{
			get; private set;
		}

		public RecordSet GetDataSet(string name)
		{
			return _getDataSet(name);
		}

		public void Dispose()
		{
			// Only Data is disposed; sets returned by the callback are not.
			if (Data != null)
				Data.Dispose();
		}

		internal ILookupStore<ExpressionInfo> LookupStore
		{
			get
			{
				// Created once and reused, so its cached indexes last as long as this provider.
				return this._lookupStore ?? (this._lookupStore = new LookupStore<ExpressionInfo>(x => this._getDataSet(x)));
			}
		}

		/// <summary>
		/// An agg callback takes precedence over the data set's own provider. A missing set or an
		/// InvalidOperationException from either path gives null.
		/// </summary>
		public GrapeCity.Enterprise.Data.DataEngine.Aggregates.IAggregateDataProvider GetAggregateDataProvider(string dataSetName)
		{
			try
			{
				if (_agg != null)
				{
					var result = _agg(dataSetName);
					return result;
				}
				var ds = this._getDataSet(dataSetName);
				if (ds != null && ds.AggregateDataProvider != null)
				{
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
