using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Supplies the data for the report.
    /// A DataSet references a specific DataSource.
    /// This class represents a top level non-joined data set in a report.
    /// </summary>
    [Serializable]
    [ToolboxItem(false)]
    public sealed class DataSet : IDataSet
    {
        private SharedDataSet _sharedDataSet;

        /// <summary>
        /// Never null, so validation can enumerate nested child datasets without a check.
        /// </summary>
        private ChildDataSetCollection _childDataSets = new ChildDataSetCollection(); //at least an empty list

        /// <summary>
        /// Initializes a new instance of the DataSet class.
        /// </summary>
        public DataSet()
        {
        }

        internal ChildDataSetCollection ChildDataSets => _childDataSets;

        /// <summary>
        /// Hierarchy of fields referred to by the the dataset
        /// </summary>
        private FieldCollection _fields = new FieldCollection();

        public FieldCollection Fields => _fields;

        /// <summary>
        /// Query that specifies the dataset data
        /// If DataSet references a SharedDataSet, take this from there instead.
        /// If this is null and SharedDataSetRef is null, then there is no dataset,
        /// and no data rows.
        /// </summary>
        private Query _query = new Query();

        /// <summary>
        /// Null is accepted. Validate then reports the query as missing and skips the query checks.
        /// </summary>
        public Query Query
        {
            get => _query;
            set => _query = value;
        }
        /// <summary>
        /// Optional reference to a SharedDataSet
        /// If this is null then DataQuery must be specified.
        /// </summary>
        public SharedDataSet SharedDataSet { get => _sharedDataSet; set => _sharedDataSet = value; }

        /// <summary>
        /// Indicates whether to perform case sensitive lookups. Values are Auto, True, or False.
        /// Used for hierarchical data path expressions and lookups.
        /// Default value is Auto.
        /// See spec in _Row doc.
        /// </summary>
        private CaseSensitivity _caseSensitivity = CaseSensitivity.Auto;

        /// <summary>
        /// The value is checked before it is stored, as for the other sensitivity settings.
        /// </summary>
        public CaseSensitivity CaseSensitivity { get => _caseSensitivity; set { Validator2.ValidateEnum(value, typeof(CaseSensitivity)); _caseSensitivity = value; } }

        /// <summary>
        /// The collation or sort order to use for string comparisons in case
        /// insensitive lookup.
        /// </summary>
        private string _collation = "";

        public string Collation
        {
            get => _collation;

            set
            {
                if (value == null)
                {
                    value = "";
                }
                _collation = value;
            }
        }

        /// <summary>
        /// Indicates whether accent sensitive string comparisons should be used
        /// in case insensitive lookups. Values are Auto, True, or False.
        /// Used for hierarchical data path expressions and lookups.
        /// Default value is Auto.
        /// See spec in _Row doc.
        /// </summary>
        private AccentSensitivity _accentSensitivity = AccentSensitivity.Auto;

        public AccentSensitivity AccentSensitivity { get => _accentSensitivity; set { Validator2.ValidateEnum(value, typeof(AccentSensitivity)); _accentSensitivity = value; } }

        /// <summary>
        /// Indicates whether to perform kanatype sensitive string comparisons
        /// in case insensitive lookups. Values are Auto, True, or False.
        /// Used for hierarchical data path expressions and lookups.
        /// Default value is Auto.
        /// See spec in _Row doc.
        /// </summary>
        private KanatypeSensitivity _kanatypeSensitivity = KanatypeSensitivity.Auto;

        public KanatypeSensitivity KanatypeSensitivity { get => _kanatypeSensitivity; set { Validator2.ValidateEnum(value, typeof(KanatypeSensitivity)); _kanatypeSensitivity = value; } }

        /// <summary>
        /// Indicates whether to perform width sensitive string comparisons
        /// in case insensitive lookups. Values are Auto, True, or False.
        /// Used for hierarchical data path expressions and lookups.
        /// Default value is Auto.
        /// See spec in _Row doc.
        /// </summary>
        private WidthSensitivity _widthSensitivity = WidthSensitivity.Auto;

        public WidthSensitivity WidthSensitivity { get => _widthSensitivity; set { Validator2.ValidateEnum(value, typeof(WidthSensitivity)); _widthSensitivity = value; } }

        private IList<Filter> _filters = new List<Filter>();
        public IList<Filter> Filters => _filters;

        /// <summary>
        /// The DataSet name.
        /// Optional.
        /// Name is required when the dataset is a child of a hierarchy dataset
        /// or has filters.
        /// </summary>
        private string _name = "";

        /// <summary>
        /// Null is stored as an empty string. An empty name is reported by Validate even though the
        /// name is described as optional.
        /// </summary>
        public string Name
        {
            get => _name;

            set
            {
                if (value == null)
                {
                    value = "";
                }
                _name = value;
            }
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <param name="context">
        /// validation context information
        /// </param>
        /// <returns>Returns an empty array if the object is valid, otherwise containing
        /// the validation entries for each problem detected.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000")]
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new System.ArgumentNullException(nameof(context));
            }

            List<ValidationEntry> entries = new List<ValidationEntry>();
            System.Collections.Specialized.StringCollection fieldNames = new System.Collections.Specialized.StringCollection();

            if (Name.Length == 0)
            {
                string error = string.Format(Rdl.AssemblyResources.Resources.bciq, "DataSet", "Name");
                entries.Add(new ValidationEntry(Severity.Error, error, new System.InvalidOperationException(error), this));
            }

            // A query counts as present only when it exists and names a data source.
            // Query.Validate also reports an empty DataSourceName, so one omission can give two
            // entries.
            bool dataSetIdPresent = Query != null && !string.IsNullOrEmpty(Query.DataSourceName);

            if (!dataSetIdPresent)
            {
                string error = string.Format(Rdl.AssemblyResources.Resources.bciq, "DataSet", "Query");
                entries.Add(new ValidationEntry(Severity.Error, error, new System.InvalidOperationException(error), this));
            }

            if (Query != null)
            {
                // An empty command text is an error only when the context supplies a DataSource
                // whose provider is ODBC, ORACLE, SQL or OLEDB, compared without regard to case.
                // Other providers may go without command text.
                if (Query.CommandText == null || Query.CommandText.IsEmptyString)
                {
                    var dataSource = context.ContextualInformation["DataSource"] as DataSource;
                    if (dataSource != null)
                    {
                        var dataProvider = dataSource.ConnectionProperties.DataProvider;
                        if (string.Compare("ODBC", dataProvider, true) == 0 ||
                            string.Compare("ORACLE", dataProvider, true) == 0 ||
                            string.Compare("SQL", dataProvider, true) == 0 ||
                            string.Compare("OLEDB", dataProvider, true) == 0)
                        {
                            string error = string.Format(Rdl.AssemblyResources.Resources.bciq, "DataSet", "Query");
                            entries.Add(new ValidationEntry(Severity.Error, error, new System.InvalidOperationException(error), this));
                        }
                    }
                }
            }

            // Fields with an empty name are reported and not validated further. Each repeat of a
            // name is reported, so three fields named "A" give two errors. Names are compared
            // case-sensitively.
            foreach (Field field in Fields)
            {
                if (field.Name.Length == 0)
                {
                    string error = Rdl.AssemblyResources.Resources.bcin;
                    entries.Add(new ValidationEntry(Severity.Error, error, new System.InvalidOperationException(error), this));
                }
                else
                {
                    if (fieldNames.Contains(field.Name))
                    {
                        string error = string.Format(Rdl.AssemblyResources.Resources.bcck, field.Name);
                        entries.Add(new ValidationEntry(Severity.Error, error, new System.InvalidOperationException(error), this));
                    }

                    fieldNames.Add(field.Name);
                    entries.AddRange(field.Validate(context));
                }
            }

            if (Query != null)
            {
                entries.AddRange(Query.Validate(context));
            }

            foreach (ChildDataSet childDataSet in ChildDataSets)
            {
                entries.AddRange(childDataSet.Validate(context));
            }

			// Marks the filters as belonging to a dataset. The key is removed once they are
			// checked.
			context.ContextualInformation.Add("FilterSource", "DataSet");
            foreach (var filter in Filters)
            {
                entries.AddRange(filter.Validate(context));
            }
            context.ContextualInformation.Remove("FilterSource");

            return entries.ToArray();
        }

        /// <summary>
        /// Holds only the reference. Setting it does not add this dataset to the container.
        /// </summary>
        IReportComponentContainer IReportComponent.Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        #region IComponent Members

        event System.EventHandler System.ComponentModel.IComponent.Disposed
        {
            add { _disposed += value; }
            remove { _disposed -= value; }
        }

        #endregion

        #region ISite Members

        System.ComponentModel.ISite System.ComponentModel.IComponent.Site
        {
            get { return _site; }
            set { _site = value; }
        }

        /// <summary>
        /// The live instance is changed too. After serializing, this dataset keeps only the
        /// name-bearing stub as its site.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        internal void OnSerializing(StreamingContext context)
        {
            // Site contains references to MS components. Don't serialize it.
            // Instead store only component name and create SiteStub object instead while deserializing.
            _site = _site == null ? null : new SiteStub { Name = _site.Name };
        }

        [System.Runtime.Serialization.OnDeserializing]
        internal void OnDeserializing(StreamingContext context)
        {
        }

        #endregion

        #region IReportComponent Members
        [System.Serializable]
        private class SiteStub : System.ComponentModel.ISite
        {
            #region IServiceProvider Members

            public object GetService(System.Type serviceType)
            {
                return null;
            }

            #endregion /IServiceProvider Members

            #region IComponent Members

            public System.ComponentModel.IComponent Component { get; private set; }

            public System.ComponentModel.IContainer Container { get; private set; }

            public bool DesignMode { get; private set; }

            public string Name { get; set; }

            #endregion /IComponent Members
        }

        private System.EventHandler _disposed;

        private bool _isDisposed;

        private System.ComponentModel.ISite _site;

        /// <summary>
        /// Later calls return early, so Disposed is raised at most once, unless a handler calls
        /// Dispose again before the flag is set.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            if (_isDisposed)
            {
                return;
            }
            _disposed?.Invoke(this, System.EventArgs.Empty);
            _isDisposed = true;
        }

        private IReportComponentContainer _parent;
        #endregion
    }
}
