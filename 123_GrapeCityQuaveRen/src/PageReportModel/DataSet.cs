using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Defines a dataset that can be bound to a data-bound report item, such as a table. 
	/// The dataset contains data fields and a query that supplies data to the report.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DebuggerDisplay("DataSet:{Name} DataSource: {Query.DataSourceName}")]
	public sealed class DataSet : IDataSet
	{	
		/// <summary>
		/// Null by default. Validate never reads it, so a shared dataset reference is not checked
		/// here.
		/// </summary>
		private SharedDataSet _sharedDataSet;
		private FieldCollection _fields = new FieldCollection();
		private Query _query = new Query();
		private CaseSensitivity _caseSensitivity = CaseSensitivity.Auto;
		private string _collation = "";
		private KanatypeSensitivity _kanatypeSensitivity = KanatypeSensitivity.Auto;
		private WidthSensitivity _widthSensitivity = WidthSensitivity.Auto;
		private AccentSensitivity _accentSensitivity = AccentSensitivity.Auto;
		private IList<Filter> _filters = new List<Filter>();
		private string _name = "";
		private ChildDataSetCollection _childDataSets = new ChildDataSetCollection();
		private IReportComponentContainer _parent;
		private bool _isDisposed;
		private EventHandler _disposed;
		private ISite _site;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSet" /> class.
		/// </summary>
		public DataSet()
		{
		}

		/// <summary>
		/// Internal, and validated together with this dataset.
		/// </summary>
		internal ChildDataSetCollection ChildDataSets
		{
			get
			{
				return _childDataSets;
			}
		}

		/// <summary>
		/// Gets the set of Field objects that represents the columns that are returned by Query. 
		/// The returned fields can then be bound to placeholders in a report, 
		/// such as a column in a table or a placeholder in the Textbox control.
		/// </summary>
		public FieldCollection Fields
		{
			get
			{
				return _fields;
			}
		}

		/// <summary>
		/// Gets or sets the query that retrieves the data for the dataset.
		/// </summary>
		public Query Query
		{
			get { return _query; }
			set
			{
				_query = value;
			}
		}

		/// <summary>
		/// Gets or sets reference to a <see cref="T:GrapeCity.QuaveRen.PageReportModel.SharedDataSet" />, 
		/// which defines the query and the declared parameters that the report uses.
		/// </summary>
		public SharedDataSet SharedDataSet
		{
			get { return _sharedDataSet; }
			set { _sharedDataSet = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the query results should be case-sensitive when combined together.
		/// </summary>
		public CaseSensitivity CaseSensitivity
		{
			get
			{
				return _caseSensitivity;
			}
			set
			{
				// Only defined enum values are accepted. The same guard applies to the other
				// sensitivity setters.
				ArgumentValidator.ValidateEnum(value, typeof(CaseSensitivity));

				_caseSensitivity = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the collation (sort order) that is used to compare strings data type results 
		/// when the query is issued to the report datasource.
		/// </summary>
		public String Collation
		{
			get
			{
				return _collation;
			}
			set
			{
				// Null is stored as an empty string so that callers and Validate can use Length
				// without a null check.
				if (value == null)
					value = "";

				_collation = value;
			}
		}

		/// <summary>
		/// Gets or sets a value describing whether query results should be accent-sensitive when combined together.
		/// </summary>
		public AccentSensitivity AccentSensitivity
		{
			get
			{
				return _accentSensitivity;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(AccentSensitivity));

				_accentSensitivity = value;
			}
		}

		/// <summary>
		/// Gets or sets a value describing whether query results should be kanatype-sensitive when combined together.
		/// </summary>
		public KanatypeSensitivity KanatypeSensitivity
		{
			get
			{
				return _kanatypeSensitivity;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(KanatypeSensitivity));

				_kanatypeSensitivity = value;
			}
		}

		/// <summary>
		/// Gets or sets a value describing whether query results should be width-sensitive when combined together.
		/// </summary>
		public WidthSensitivity WidthSensitivity
		{
			get
			{
				return _widthSensitivity;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(WidthSensitivity));

				_widthSensitivity = value;
			}
		}

		/// <summary>
		/// Gets the list of filters that apply to the dataset.
		/// </summary>
		public IList<Filter> Filters
		{
			get
			{
				return _filters;
			}
		}

		/// <summary>
		/// Gets or sets dataset name. This value is used to reference a dataset by another RdlObject.
		/// </summary>
		public String Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Null becomes an empty string, so Validate's Name.Length check cannot throw and
				// reports a missing name instead.
				if (value == null)
					value = "";

				_name = value;
			}
		}

		/// <summary>
		/// Validates definition structure.
		/// </summary>
		/// <param name="context">Validation context.</param>
		/// <returns>Errors for current level found during validation.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			// Validation collects every problem at this level and below instead of stopping at the
			// first one.
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> ret = new List<ValidationEntry>();
			// StringCollection.Contains compares exactly, so "Id" and "id" do not count as
			// duplicates.
			StringCollection fieldNames = new StringCollection();

			if (Name.Length == 0)
			{
				ValidationReportException e = ValidationReportException.MissingRequiredElement("DataSet", "Name");
				ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}

			// An empty DataSourceName is also reported by Query.Validate, so one missing name
			// yields two entries.
			if ((Query == null) || (Query.DataSourceName == null) || (Query.DataSourceName.Length == 0))
			{
				ValidationReportException e = ValidationReportException.MissingRequiredElement("DataSet", "Query");
				ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}
			// Empty command text is an error only for these providers, compared
			// case-insensitively. It is checked only when the context holds a DataSource object
			// under "DataSource"; other providers may leave the text empty.
			if (Query != null && (Query.CommandText == null || Query.CommandText.IsEmptyString))
			{
				DataSource ds = context.ContextualInformation["DataSource"] as DataSource;
				if (ds != null)
				{
					string provider = ds.ConnectionProperties.DataProvider;
					if (String.Compare("ODBC", provider, true) == 0 || String.Compare("ORACLE", provider, true) == 0 || String.Compare("SQL", provider, true) == 0 || String.Compare("OLEDB", provider, true) == 0)
					{
						ValidationReportException e = ValidationReportException.MissingRequiredElement("DataSet", "Query");
						ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
					}
				}
			}

			// An unnamed field is reported and skipped. It joins no duplicate check and gets no
			// field-level validation.
			foreach (Field f in Fields)
			{
				if (f.Name.Length == 0)
				{
					string error = Resources.DataSet_Validation_UnnamedField;
					ret.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
					continue;
				}

				// The first occurrence of a name passes. Each repeat adds an error but is still
				// validated, so fields "A", "A", "A" give two duplicate errors.
				if (fieldNames.Contains(f.Name))
				{
					string error = string.Format(Resources.DataSet_Validation_DuplicateField, f.Name);
					ret.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
				}

				fieldNames.Add(f.Name);
				ret.AddRange(f.Validate(context));
			}

			if (Query != null)
				ret.AddRange(Query.Validate(context));
			foreach (ChildDataSet childDataSet in ChildDataSets)
			{
				ret.AddRange(childDataSet.Validate(context));
			}
			// The "DataSet" source tells Filter.Validate to reject aggregates. The key is removed
			// after the loop so later filter checks read their own source.
			context.ContextualInformation.Add("FilterSource", "DataSet");
			foreach (Filter f in Filters)
				ret.AddRange(f.Validate(context));
			context.ContextualInformation.Remove("FilterSource");

			return ret.ToArray();
		}

		IReportComponentContainer IReportComponent.Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}

		event EventHandler IComponent.Disposed
		{
			add
			{
				_disposed += value;
			}
			remove
			{
				_disposed -= value;
			}
		}

		ISite IComponent.Site
		{
			get
			{
				return _site;
			}
			set
			{
				_site = value;
			}
		}

		/// <summary>
		/// This replaces the live _site with a stub that keeps only Name, and the replacement stays
		/// on this object after serialization.
		/// </summary>
		[OnSerializing]
		internal void OnSerializing(StreamingContext context)
		{
			_site = _site != null ? new SiteStub { Name = _site.Name } : null;
		}

		[OnDeserializing]
		internal void OnDeserializing(StreamingContext context)
		{
		}

		/// <summary>
		/// After the first call, further calls return without raising Disposed again.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (_isDisposed)
				return;

			// A local copy keeps a handler that unsubscribes after the null check from leaving a
			// null delegate to call.
			EventHandler eventHandler = _disposed;
			if (eventHandler != null)
				eventHandler(this, EventArgs.Empty);

			_isDisposed = true;
		}

		/// <summary>
		/// A serializable site that offers no services. Component and Container stay null and
		/// DesignMode is false.
		/// </summary>
		[Serializable]
		private class SiteStub : ISite
		{
			public object GetService(Type serviceType)
			{
				return null;
			}

			public IComponent Component { get; private set; }
			public IContainer Container { get; private set; }
			public bool DesignMode { get; private set; }
			public string Name { get; set; }
		}
	}
}
