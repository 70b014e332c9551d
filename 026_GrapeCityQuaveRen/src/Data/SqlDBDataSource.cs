/*
 * Describes a SQL Server source with a connection string, SQL text and command timeout. When the
 * layer opens it, the SQL is always passed through parameter expansion. Credentials supplied at
 * open time go in as a SqlCredential rather than in the connection string. DefaultTimeout feeds
 * both the parameterless constructor and the designer's DefaultValue, so the two stay equal.
 * Layout XML uses a SqlDbDataSource element read and written by ProviderSerializer.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Creates new instances of a specific connection, command,
	/// and datareader object based on user settings.
	/// Can't be inherited, new will replace. No need for this to be inherited.
	/// </summary>
	[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.SqlDBDataSourceTypeConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
	public sealed class SqlDBDataSource : IARDataSource, IQueryParams, IXmlSerializable, IDataProvider
	{
		public SqlDBDataSource()
			: this(string.Empty, string.Empty, DefaultTimeout)
		{
		}

		public SqlDBDataSource(string connectionString, string sql, int timeout)
		{
			_connectionString = connectionString;
			_sql = sql;
			_commandTimeout = timeout;
		}

		/// <summary>
		/// Rejects anything but SqlCommand, though only after cmd.Connection has been read by the
		/// chained constructor.
		/// </summary>
		internal SqlDBDataSource(IDbCommand cmd)
			: this(cmd.Connection.ConnectionString, cmd.CommandText, cmd.CommandTimeout)
		{
			if (!(cmd is SqlCommand))
				throw new ArgumentException("cmd");
		}

		public string ConnectionString
		{
			get { return _connectionString; }
			set { _connectionString = value; }
		}

		/// <summary>
		/// Uses the same constant as the constructor, so a property left at 30 seconds counts as
		/// unchanged.
		/// </summary>
		[DefaultValue(DefaultTimeout)]
		public int CommandTimeout
		{
			get { return _commandTimeout; }
			set { _commandTimeout = value; }
		}

		public string SQL
		{
			get { return _sql; }
			set { _sql = value; }
		}

		#region IQueryParams Members
		string IQueryParams.ParamQuery { get { return _sql; } }
		#endregion

		/// <summary>
		/// Value in seconds, as used by SqlCommand.CommandTimeout.
		/// </summary>
		public const int DefaultTimeout = 30;
		private string _connectionString;
		private int _commandTimeout;
		private string _sql;

		#region IXmlSerializable Members

		void IXmlSerializable.XmlWrite(XmlDocument layoutDoc, XmlElement node)
		{
			// Writes through the IDataProvider members, so the serialized values match what
			// ConnectionString and SQL hold.
			var xDataSource = ProviderSerializer.Serialize(layoutDoc, this, "SqlDbDataSource");
			node.AppendChild(xDataSource);
		}

		void IXmlSerializable.XmlRead(XmlNode node)
		{
			ProviderSerializer.Deserialize(node, (IDataProvider)this);
		}
		#endregion

		#region IDataProvider Members
		string IDataProvider.SetCredentials(string connectionString, string userName, string password)
		{
			// Setting UserID and Password replaces any values already in the string, and the
			// result is returned without changing the stored ConnectionString.
			return new SqlConnectionStringBuilder(connectionString)
			{
				UserID = userName,
				Password = password
			}.ConnectionString;
		}

		IDbConnection IDataProvider.CreateConnection()
		{
			return new SqlConnection();
		}

		string IDataProvider.ConnectionString
		{
			get { return ConnectionString; }
			set { ConnectionString = value; }
		}

		string IDataProvider.CommandText
		{
			get { return SQL; }
			set { SQL = value; }
		}

		#endregion
	}
}
