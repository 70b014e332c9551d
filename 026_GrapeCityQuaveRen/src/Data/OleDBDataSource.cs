/*
 * Describes an OLE DB source as a connection string, SQL text and command timeout. The layer's
 * data code builds an OleDbConnection from these, merges in user credentials when both user id and
 * password are given, and runs the SQL, expanded for report parameters where parameter queries
 * exist. Layout XML uses an OleDbDataSource element handled by ProviderSerializer through the
 * explicit IDataProvider members.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Creates new instances of a specific connection, command,
	/// and datareader object based on user settings.
	/// Can't be inherited, new will replace. No need for this to be inherited.
	/// </summary>
	[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.OleDBDataSourceTypeConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
	public sealed class OleDBDataSource : IARDataSource, IQueryParams, IXmlSerializable, IDataProvider
	{
		private string _connectionString;
		private int _commandTimeout;
		private string _sql;

		/// <summary>
		/// Defaults are empty strings and a 30-second timeout.
		/// </summary>
		public OleDBDataSource()
			: this(string.Empty, string.Empty, 30)
		{

		}

		public OleDBDataSource(string connectionString, string sql, int timeout)
		{
			_connectionString = connectionString;
			_sql = sql;
			_commandTimeout = timeout;
		}

		/// <summary>
		/// The chained constructor reads cmd.Connection before the provider type is checked.
		/// </summary>
		internal OleDBDataSource(System.Data.IDbCommand cmd)
			: this(cmd.Connection.ConnectionString, cmd.CommandText, cmd.CommandTimeout)
		{
			if (!(cmd is System.Data.OleDb.OleDbCommand))
				throw new ArgumentException("cmd");
		}

		public string ConnectionString
		{
			get { return _connectionString; }
			set { _connectionString = value; }
		}

		/// <summary>
		/// Copied to the command's CommandTimeout, in seconds.
		/// </summary>
		[DefaultValue(30)]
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

		#region IXmlSerializable Members
		void IXmlSerializable.XmlWrite(XmlDocument layoutDoc, XmlElement node)
		{
			// The element name here differs in case from the class name.
			XmlNode xDataSource = ProviderSerializer.Serialize(layoutDoc, this, "OleDbDataSource");
			node.AppendChild(xDataSource);
		}

		void IXmlSerializable.XmlRead(XmlNode node)
		{
			ProviderSerializer.Deserialize(node, (IDataProvider)this);
		}
		#endregion

		#region IQueryParams Members
		/// <summary>
		/// Unexpanded SQL, before parameters are substituted.
		/// </summary>
		string IQueryParams.ParamQuery { get { return _sql; } }
		#endregion

		#region IDataProvider Members
		System.Data.IDbConnection IDataProvider.CreateConnection()
		{
			return new System.Data.OleDb.OleDbConnection();
		}

		string IDataProvider.SetCredentials(string connectionString, string userName, string password)
		{
			// Returns a new string carrying User ID and Password entries and leaves the stored
			// ConnectionString as it is.
			return new System.Data.OleDb.OleDbConnectionStringBuilder(connectionString) { { "User ID", userName }, { "Password", password } }.ConnectionString;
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
