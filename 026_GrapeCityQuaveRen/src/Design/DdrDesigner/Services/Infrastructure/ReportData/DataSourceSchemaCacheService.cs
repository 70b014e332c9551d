/*
 * Caches one schema view per report data set. The first call to GetSchema or SetSchema seeds the
 * cache from the designer's root report, giving each data set a schema of its declared field names
 * typed as object. Later SetSchema calls replace those entries. All dictionary access happens
 * under one lock, and Remove and Clear never trigger seeding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
	internal sealed class DataSourceSchemaCacheService : IDataSourceSchemaCacheService
	{
		private readonly IServiceProvider _serviceProvider;
		private readonly Dictionary<IDataSet, ISchemaView> _schemaViewCache = new Dictionary<IDataSet, ISchemaView>();
		private readonly object SyncRoot = new object();

		/// <summary>
		/// Resolved on first access. A null lookup is retried on the next access.
		/// </summary>
		private IDesignerHost _designerHost;
		private bool _isInitalized;

		public DataSourceSchemaCacheService(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");
			_serviceProvider = serviceProvider;
		}

		private void InitializeCache()
		{
			var report = GetReport();
			if (report == null)
				return;

			foreach (var dataSet in report.DataSets)
			{
				var fieldList = new List<ISchemaField>();
				foreach (var field in dataSet.Fields)
				{
					fieldList.Add(new SchemaFieldImp(field.Name, typeof(object)));
				}
				lock (SyncRoot)
				{
					// Entries already present are kept, so seeding a second time neither throws on
					// a duplicate key nor overwrites a stored schema.
					if (!_schemaViewCache.ContainsKey(dataSet))
					{
						_schemaViewCache.Add(dataSet, new SchemaViewImp(fieldList.ToArray()));
					}
				}
			}
		}

		private Report GetReport()
		{
			// A root component that is not a PageReport yields no report, and seeding then adds
			// nothing.
			var pageReport = DesignerHost.RootComponent as PageReport;
			if (pageReport == null)
				return null;
			return pageReport.Report;
		}

		private sealed class SchemaViewImp : ISchemaView
		{
			private readonly ReadOnlyCollection<ISchemaField> _fields;

			public SchemaViewImp(ISchemaField[] fields)
			{
				_fields = new ReadOnlyCollection<ISchemaField>(fields);
			}

			public ReadOnlyCollection<ISchemaField> Fields
			{
				get { return _fields; }
			}
		}

		private sealed class SchemaFieldImp : ISchemaField
		{
			private readonly string _name;
			private readonly Type _dataType;

			public SchemaFieldImp(string name, Type dataType)
			{
				_name = name;
				_dataType = dataType;
			}

			public string Name
			{
				get { return _name; }
			}

			public Type DataType
			{
				get { return _dataType; }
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

		public ISchemaView GetSchema(IDataSet dataSet)
		{
			Initialize();
			if (dataSet == null)
				return null;
			ISchemaView dataSource;
			lock (SyncRoot)
			{
				// An unknown data set gives null.
				_schemaViewCache.TryGetValue(dataSet, out dataSource);
			}
			return dataSource;
		}

		public void SetSchema(IDataSet dataSet, ISchemaView schemaView)
		{
			if (dataSet == null)
				throw new ArgumentNullException("dataSet");
			Initialize();
			lock (SyncRoot)
			{
				if (_schemaViewCache.ContainsKey(dataSet))
				{
					// Removing and then adding acts as an overwrite. A null schemaView is stored
					// as given.
					_schemaViewCache.Remove(dataSet);
				}
				_schemaViewCache.Add(dataSet, schemaView);
			}
		}

		public void Remove(IDataSet dataSet)
		{
			lock (SyncRoot)
			{
				_schemaViewCache.Remove(dataSet);
			}
		}

		public void Clear()
		{
			lock (SyncRoot)
			{
				_schemaViewCache.Clear();
			}
		}

		/// <summary>
		/// The flag is set even when no report was found, and Clear does not reset it, so the cache
		/// is not seeded again later.
		/// </summary>
		private void Initialize()
		{
			if (!_isInitalized)
			{
				InitializeCache();
			}
			_isInitalized = true;
		}
	}
}
