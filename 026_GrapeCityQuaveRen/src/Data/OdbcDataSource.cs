/*
 * Holds the connection string, SQL and command timeout that describe an ODBC source, in the same
 * form as the other provider sources. The layer's data code opens an OdbcConnection with these
 * values and runs the SQL, after expanding report parameters when parameter queries exist. Layout
 * XML is written under an OdbcDataSource element and read back through ProviderSerializer.
 */
using System;
using System.ComponentModel;
using System.Xml;
#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Creates new instances of a specific connection, command,
	/// and datareader object based on user settings.
	/// Can't be inherited, new will replace. No need for this to be inherited.
	/// </summary>
	[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.OdbcDataSourceTypeConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
	public sealed class OdbcDataSource : IARDataSource, IQueryParams, IXmlSerializable, IDataProvider
	{
		/// <summary>
		/// Defaults are empty strings and a 30-second command timeout.
		/// </summary>
		public OdbcDataSource() : this(string.Empty, string.Empty, 30)
		{
		}

		public OdbcDataSource(string connectionString, string sql, int timeout)
		{
			ConnectionString = connectionString;
			SQL = sql;
			CommandTimeout = timeout;
		}

		/// <summary>
		/// The type check runs only after the chained constructor has read the command's connection
		/// string, text and timeout.
		/// </summary>
		internal OdbcDataSource(System.Data.IDbCommand cmd)
			: this(cmd.Connection.ConnectionString, cmd.CommandText, cmd.CommandTimeout)
		{
			if (!(cmd is System.Data.Odbc.OdbcCommand))
				throw new ArgumentException("cmd");
		}

		public string ConnectionString { get; set; }

		/// <summary>
		/// Passed to the command's CommandTimeout, in seconds.
		/// </summary>
		[DefaultValue(30)]
		public int CommandTimeout { get; set; }

		public string SQL { get; set; }

        #region IXmlSerializable Members
		void IXmlSerializable.XmlWrite(XmlDocument layoutDoc, XmlElement node)
		{
			// ProviderSerializer reads and writes these values through the IDataProvider members.
			XmlNode xDataSource = ProviderSerializer.Serialize(layoutDoc, this, "OdbcDataSource");
			node.AppendChild(xDataSource);
		}

		void IXmlSerializable.XmlRead(XmlNode node)
		{
			ProviderSerializer.Deserialize(node, (IDataProvider)this);
		}
		#endregion

		#region IQueryParams Members
		/// <summary>
		/// The SQL before parameter expansion.
		/// </summary>
		string IQueryParams.ParamQuery { get { return SQL; } }
		#endregion

		#region IDataProvider Members
		string IDataProvider.SetCredentials(string connectionString, string userName, string password)
		{
			// Adds uid and pwd entries to the given string and returns the result; the source's
			// own ConnectionString is not changed.
			return new System.Data.Odbc.OdbcConnectionStringBuilder(connectionString) {{"uid", userName}, {"pwd", password}}.ConnectionString;
		}

		System.Data.IDbConnection IDataProvider.CreateConnection()
		{
			// The connection is created without a connection string, which the caller sets.
			return new System.Data.Odbc.OdbcConnection();
		}

		string IDataProvider.CommandText
		{
			get { return SQL; }
			set { SQL = value; }
		}
		#endregion
	}
}
