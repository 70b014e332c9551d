using System;
using System.Data;
using System.Data.Odbc;
using System.Data.Common;
using System.ComponentModel;
using System.Xml;

namespace GrapeCity.QuaveRen.Data
{
    /// <summary>
    /// Represents an ODBC data source.
    /// </summary>
    [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.OdbcDataSourceTypeConverter, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
    public sealed class OdbcDataSource : IARDataSource
        , IQueryParams
        , IXmlSerializable
        , IDataProvider
    {
        /// <summary>
        /// Initializes an instance of the <see cref="OdbcDataSource"/>.
        /// </summary>
        public OdbcDataSource() : this(string.Empty, string.Empty, 30) { }

        /// <summary>
        /// Initializes an instance of the <see cref="OdbcDataSource"/>.
        /// </summary>
        /// <param name="connectionString">Connection string to a ODBC data source.</param>
        /// <param name="sql">SQL string to a ODBC data source.</param>
        /// <param name="timeout">Query execute timeout (seconds).</param>
        public OdbcDataSource(string connectionString, string sql, int timeout)
        {
            ConnectionString = connectionString;
            SQL = sql;
            CommandTimeout = timeout;
        }

        /// <summary>
        /// The chained constructor reads cmd.Connection.ConnectionString before the type check
        /// below runs, so a command with a null Connection fails with NullReferenceException rather
        /// than ArgumentException.
        /// </summary>
        internal OdbcDataSource(IDbCommand cmd)
            : this(cmd.Connection.ConnectionString, cmd.CommandText, cmd.CommandTimeout)
        {
            // Only OdbcCommand instances are accepted; any other IDbCommand is rejected after its
            // values have already been copied.
            if (!(cmd is OdbcCommand))
                throw new ArgumentException("cmd");
        }

        /// <summary>
        /// Gets or sets connection string to a ODBC data source.
        /// </summary>
        public string ConnectionString
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets query execution timeout.
        /// </summary>
        [DefaultValue(30)]
        public int CommandTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the SQL string to the Odbc data source.
        /// </summary>
        public string SQL
        {
            get;
            set;
        }

        void IXmlSerializable.XmlWrite(XmlDocument layoutDoc, XmlElement node)
        {
            // The child element is named "OdbcDataSource", and XmlRead receives that same element
            // when the layout is loaded.
            var child = ProviderSerializer.Serialize(layoutDoc, this, "OdbcDataSource");
            node.AppendChild(child);
        }

        void IXmlSerializable.XmlRead(XmlNode node)
        {
            // The cast selects the IDataProvider overload, so reading fills the same members that
            // XmlWrite saved.
            ProviderSerializer.Deserialize(node, (IDataProvider)this);
        }

        string IQueryParams.ParamQuery => SQL;

        IDbConnection IDataProvider.CreateConnection()
        {
            // The connection is returned without a connection string; the caller has to assign
            // ConnectionString before opening it.
            return new OdbcConnection();
        }


        /// <summary>
        /// CommandText and SQL share one stored value, so setting either one changes what
        /// ParamQuery returns.
        /// </summary>
        string IDataProvider.CommandText
        {
            get { return SQL; }
            set { SQL = value; }
        }
    }
}
