/*
 * Keeps a per-data-set cache of schema views for the report being designed. On the first GetSchema
 * or SetSchema call it seeds the cache from the report behind the designer host's root component,
 * adding one entry per data set. Each seeded field keeps its name and gets the type object. Later
 * callers replace entries with SetSchema and drop them with Remove or Clear. Every dictionary
 * access happens under one lock object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;

using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
	/// <summary>
	/// DataSourceSchemaCacheService class is intended for caching a schema of data sources.
	/// </summary>
	internal sealed class DataSourceSchemaCacheService : IDataSourceSchemaCacheService
	{
		#region Private fields

		/// <summary>
		/// Held only to look up the designer host lazily in DesignerHost.
		/// </summary>
		private readonly IServiceProvider _serviceProvider;

		/// <summary>
		/// Filled on first access to DesignerHost; while the service returns null, each later
		/// access asks again.
		/// </summary>
		private IDesignerHost _designerHost;

		/// <summary>
		/// Keyed by data set instance, so lookups depend on the equality that IDataSet
		/// implementations provide.
		/// </summary>
		private readonly Dictionary<IDataSet, ISchemaView> _schemaViewCache = new Dictionary<IDataSet, ISchemaView>();

		/// <summary>
		/// Taken around every read and write of _schemaViewCache.
		/// </summary>
		private readonly Object SyncRoot = new object();

		/// <summary>
		/// Set by Initialize after its first call and read without the lock.
		/// </summary>
		private bool _isInitalized;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceSchemaCacheService"/> class.
		/// </summary>
		public DataSourceSchemaCacheService(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			_serviceProvider = serviceProvider;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Builds one schema view per data set of the report, listing each field name with type
		/// object; for example, a data set with fields A and B gets a view of two object-typed
		/// fields. An entry already in the cache for that data set is kept.
		/// </summary>
		private void InitializeCache()
		{
			Report report = GetReport();
			if (report == null)
			{
				return;
			}
			foreach (var dataSet in report.DataSets)
			{
				// The field list is built outside the lock; only the dictionary insert is guarded.
				List<ISchemaField> fields = new List<ISchemaField>();
				foreach (var field in dataSet.Fields)
				{
					fields.Add(new SchemaFieldImp(field.Name, typeof(object)));
				}

				lock (SyncRoot)
				{
					if (!_schemaViewCache.ContainsKey(dataSet))
					{
						_schemaViewCache.Add(dataSet, new SchemaViewImp(fields.ToArray()));
					}
				}
			}
		}

		private Report GetReport()
		{
			var pageReport = DesignerHost.RootComponent as PageReport;
			// A root component that is not a PageReport yields null, which leaves the cache
			// unseeded.
			return pageReport != null ? pageReport.Report : null;
		}

		#endregion

		#region Nested types

		/// <summary>
		/// Read-only wrapper over the array built in InitializeCache.
		/// </summary>
		private sealed class SchemaViewImp : ISchemaView
		{
			private readonly System.Collections.ObjectModel.ReadOnlyCollection<ISchemaField> _fields;

			public SchemaViewImp(ISchemaField[] fields)
			{
				_fields = new System.Collections.ObjectModel.ReadOnlyCollection<ISchemaField>(fields);
			}

			public System.Collections.ObjectModel.ReadOnlyCollection<ISchemaField> Fields
			{
				get
				{
					return _fields;
				}
			}
		}

		/// <summary>
		/// Immutable name and type pair used for seeded fields.
		/// </summary>
		private sealed class SchemaFieldImp : ISchemaField
		{
			private readonly String _name;
			private readonly Type _dataType;

			public SchemaFieldImp(string name, Type dataType)
			{
				_name = name;
				_dataType = dataType;
			}

			public string Name
			{
				get
				{
					return _name;
				}
			}

			public Type DataType
			{
				get
				{
					return _dataType;
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Runs initialization before the null check, so even a null argument seeds the cache.
		/// Returns null for a null data set or one with no entry.
		/// </summary>
		public ISchemaView GetSchema(IDataSet dataSet)
		{
			Initialize();
			if (dataSet == null)
			{
				return null;
			}

			ISchemaView result;
			lock (SyncRoot)
			{
				_schemaViewCache.TryGetValue(dataSet, out result);
			}

			return result;
		}

		/// <summary>
		/// Replaces any existing entry with the given view; initialization runs first so the
		/// seeding pass cannot later overwrite this value.
		/// </summary>
		public void SetSchema(IDataSet dataSet, ISchemaView schemaView)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException("dataSet");
			}
			Initialize();           
			lock (SyncRoot)
			{
				if (_schemaViewCache.ContainsKey(dataSet))
				{
					_schemaViewCache.Remove(dataSet);
				}
				_schemaViewCache.Add(dataSet, schemaView);
			}
		}

		/// <summary>
		/// Does not run initialization, so removing an entry before the first Get or Set lets the
		/// later seeding pass add it again.
		/// </summary>
		public void Remove(IDataSet dataSet)
		{
			lock (SyncRoot)
			{
				_schemaViewCache.Remove(dataSet);
			}
		}

		/// <summary>
		/// Leaves the initialized flag set, so cleared entries are not reseeded and GetSchema
		/// returns null until SetSchema is called.
		/// </summary>
		public void Clear()
		{
			lock (SyncRoot)
			{
				_schemaViewCache.Clear();
			}
		}

		private IDesignerHost DesignerHost
		{
			get
			{
				if (_designerHost == null)
				{
					_designerHost = _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
				}

				return _designerHost;
			}
		}

		/// <summary>
		/// The flag is set even when no report was found, so seeding is never retried for this
		/// instance.
		/// </summary>
		private void Initialize()
		{
			if (!_isInitalized)
			{
				InitializeCache();
			}

			_isInitalized = true;
		}

		#endregion
	}
}
