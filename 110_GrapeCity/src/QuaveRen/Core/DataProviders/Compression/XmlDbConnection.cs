/*
 * ADO.NET connection for XML data. It builds commands from the parsed connection string and
 * answers schema queries from a schema description that is read once and then cached on the
 * instance. Command creation picks its source from the connection string: a file path comes first,
 * then inline XML. GetSchema serves the metadata, dataset, column and relation collections itself
 * and passes any other collection name to the base class.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net.Http;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using GrapeCity.BI.Data.DataProviders.Xml;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    /// <summary>
    /// Represents a connection used for retrieving data from Xml files.
    /// </summary>
    internal sealed class XmlDbConnection : TextDbConnection, IResourceLocatorEnabled
    {
        private Func<string, Stream> resourceLocator;
        /// <summary>
        /// Filled on the first GetSchema call and reused by every later call.
        /// </summary>
        private DataReaderSchema.SchemaDescriptor schema;

        /// <summary>
        /// Constructs XmlDbConnection.
        /// </summary>
        public XmlDbConnection()
        {
        }

        /// <summary>
        /// Creates a command object that is associated with this connection.
        /// </summary>
        protected override DbCommand CreateDbCommand()
        {
            XmlConnectionString connString = XmlConnectionString.FromString(ConnectionString);
            // No transform URI is built unless the transform path is non-empty.
            Uri xsltUri = !string.IsNullOrEmpty(connString.XsltUri) ? new Uri(connString.XsltUri, UriKind.RelativeOrAbsolute) : null;

            XmlCommand command = null;
            // A document path wins over inline data. Without one, inline transform data is
            // preferred over a transform path, so "xmldata=<r/>;transformationdata=<x/>" takes the
            // second branch.
            if (string.IsNullOrEmpty(connString.Uri))
            {
                if (string.IsNullOrEmpty(connString.XsltData))
                {
                    command = new XmlCommand(connString.Data, xsltUri);
                    command.Connection = this;
                }
                else
                {
                    command = new XmlCommand(connString.Data, connString.XsltData);
                }
            }
            else
            {
                command = new XmlCommand(new Uri(connString.Uri, UriKind.RelativeOrAbsolute), xsltUri);
            }
            // Every branch ends with the command bound to this connection.
            command.Connection = this;

            return command;
        }

        [Obsolete]
        public Func<string, Stream> ResourceLocator
        {
            get { return this.resourceLocator;  }
            set { this.resourceLocator = value; }
        }
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            // Reads the schema from this connection only when no cached copy exists yet.
            var dsDefinition = this.schema ?? (this.schema = DataReaderSchema.ReadSchema(this));

            switch (collectionName)
            {
                // Lists the metadata, dataset and column collections as one-column rows.
                case DataSchema.MetaCollections:
                    {
                        var table = new DataTable();
                        table.Columns.Add(SchemaColumn.CollectionName);
                        table.Rows.Add(new object[] { DataSchema.MetaCollections });
                        table.Rows.Add(new object[] { DataSchema.Datasets });
                        table.Rows.Add(new object[] { DataSchema.Columns });
                        return table;
                    }
                case DataSchema.Datasets:
                    {
                        var table = new DataTable();
                        table.Columns.Add(SchemaColumn.DatasetName);
                        foreach (var ds in dsDefinition.Tables)
                        {
                            table.Rows.Add(new object[] { ds.Name });
                        }
                        return table;
                    }
                case DataSchema.Columns:
                    {
                        // restrictionValues[0] must hold the dataset name whose columns are
                        // requested.
                        if (restrictionValues.Length < 1) throw new ArgumentOutOfRangeException(nameof(restrictionValues), nameof(restrictionValues) + " must contain at least DatasetName.");

                        var restrictedDatasetName = restrictionValues[0];
                        // Dataset names are matched exactly, with case-sensitive string equality.
                        var restrictedDataset = dsDefinition.Tables.FirstOrDefault(ds => ds.Name == restrictedDatasetName);
                        if (restrictedDataset == null)
                            throw new ArgumentOutOfRangeException(nameof(restrictionValues), "Cannot find Dataset.");

                        var table = new DataTable();
                        table.Columns.Add(SchemaColumn.DatasetName);
                        table.Columns.Add(SchemaColumn.ColumnName);
                        // Typed as Type so each row holds the column's CLR type rather than its
                        // name.
                        table.Columns.Add(SchemaColumn.DataType, typeof(Type));
                        foreach (var column in restrictedDataset.Columns)
                        {
                            table.Rows.Add(new object[] { restrictedDatasetName, column.Name, column.Type });
                        }
                        return table;
                    }
                case DataSchema.Relations:
                    {
                        var table = new DataTable();
                        table.Columns.Add(SchemaColumn.ParentDatasetName);
                        table.Columns.Add(SchemaColumn.ChildDatasetName);
                        table.Columns.Add(SchemaColumn.ColumnName);
                        foreach (var relation in dsDefinition.Relations)
                        {
                            // The relation's name is stored under the ColumnName column.
                            table.Rows.Add(new object[] { relation.ParentTable.Name, relation.ChildTable.Name, relation.RelationName });
                        }
                        return table;
                    }
                default:
                    return base.GetSchema(collectionName, restrictionValues);
            }
        }
    }
}
