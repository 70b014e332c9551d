/*
 * Fills a combo box with the catalog or schema names that an OLE DB connection built from a
 * connection builder's settings reports. Construction and every connection string or property
 * change call InvalidateInitialCatalogList. That method clears the items, gets a connection from
 * GetConnection and opens it synchronously, then adds names read from the provider's schema
 * metadata. GetConnection builds its own connection string from the builder's Provider, Data
 * Source and credential keys instead of using the builder's full string. Failures are swallowed,
 * which leaves the list empty or partly filled. The connection is closed and the cursor is
 * restored in every case.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class InitialCatalogComboBox : ComboBoxEx
	{
		private IAdvancedConnectionBuilder _connectionBuilder;

		/// <summary>
		/// These are column names in the OLE DB schema rowsets that are read below.
		/// </summary>
		private const string CatalogName = "CATALOG_NAME";
		private const string SchemaName = "SCHEMA_NAME";
		/// <summary>
		/// Values are inserted as they are, without quoting, into these two formats. Which format
		/// is used depends on whether Integrated Security is set.
		/// </summary>
		private const string CnnStringIntegratedSecurity = "Provider={0};Data Source={1};Integrated Security=SSPI;";
		private const string CnnStringUserIDPassword = "Provider={0};Data Source={1};User Id={2};Password={3};";

		public InitialCatalogComboBox(IServiceProvider serviceProvider, IAdvancedConnectionBuilder connectionBuilder)
			: base(serviceProvider, null)
		{
			if (connectionBuilder == null)
			{
				throw new ArgumentNullException("connectionBuilder");
			}

			_connectionBuilder = connectionBuilder;
			_connectionBuilder.ConnectionStringChanged += new EventHandler(ConnectionStringChangedHandler);
			_connectionBuilder.ConnectionPropertyChanged += new EventHandler(ConnectionPropertyChangedHandler);

			// Runs once at construction, so the list shows the initial settings. This opens a
			// database connection on the calling thread.
			InvalidateInitialCatalogList();
		}

		protected override void Dispose(bool disposing)
		{
			if (_connectionBuilder != null)
			{
				_connectionBuilder.ConnectionStringChanged -= new EventHandler(ConnectionStringChangedHandler);
				_connectionBuilder.ConnectionPropertyChanged -= new EventHandler(ConnectionPropertyChangedHandler);
			}

			base.Dispose(disposing);
		}

		private void ConnectionStringChangedHandler(object? sender, EventArgs e)
		{
			InvalidateInitialCatalogList();
		}

		void ConnectionPropertyChangedHandler(object? sender, EventArgs e)
		{
			InvalidateInitialCatalogList();
		}

		private void InvalidateInitialCatalogList()
		{
			// When the converted string is null or empty, the method stops after clearing the
			// items.
			string? cs = (string?)_connectionBuilder.ConnectionString;
			OleDbConnection? connection = null;
			DataTable? schemaTable = null;
			Cursor cursor = this.Cursor;
			try
			{
				// The original cursor was saved above and is put back in the finally block.
				this.Cursor = Cursors.AppStarting;
				base.Items.Clear();

				if (cs == null || cs.Length == 0)
				{
					return;
				}

				connection = GetConnection();

				if (connection == null)
				{
					return;
				}

				try
				{
					connection.Open();
					if (connection.State == ConnectionState.Open)
					{
						schemaTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Schemata, new object[] { null });

						// Only the first Schemata row is checked. Catalogs are listed when there
						// are no rows or that row has a catalog name, and schemas only when its
						// catalog name is empty. DBNull.ToString() returns "", so a null catalog
						// counts as empty.
						if (schemaTable.Rows.Count == 0 || schemaTable.Rows[0][CatalogName].ToString() != "")
						{
							// if the given data source doesn't support schemata we fill the combo with catalogs
							using (DataTable catalogs = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, new object[] { null }))
							{
								foreach (DataRow row in catalogs.Rows)
								{
									base.Items.Add(row[CatalogName].ToString());
								}
							}
						}
						else
						{
							// if the given data source supports schemata we find schemes the current user has right to see
							string? user = _connectionBuilder["User Id"];

							// Without a user name the schema list stays empty.
							if (user == null || user.Length == 0)
							{
								return;
							}

							// The user name goes in as the second restriction value, and
							// SCHEMA_NAME is read from each returned row.
							schemaTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Schemata, new object[] { null, user });
							foreach (DataRow row in schemaTable.Rows)
							{
								base.Items.Add(row[SchemaName].ToString());
							}
						}
					}
				}
				catch (Exception)
				{
					// Any failure ends the refresh quietly, and names added before the failure
					// stay in the list.
					return;
				}
			}
			finally
			{
				if (schemaTable != null)
				{
					schemaTable.Dispose();
				}

				// Close is called only on an open connection, which covers both the early returns
				// and the failures.
				if (connection != null && connection.State == ConnectionState.Open)
				{
					connection.Close();
				}

				this.Cursor = cursor;
			}
		}

		private OleDbConnection? GetConnection()
		{
			// Any non-empty value selects SSPI, including "False".
			string? integratedSecurity = _connectionBuilder["Integrated Security"];
			bool sspi = false;
			if (integratedSecurity != null)
			{
				if (integratedSecurity.Length > 0)
				{
					sspi = true;
				}
			}
			string provider = _connectionBuilder["Provider"];
			string dataSource = _connectionBuilder["Data Source"];
			string user = _connectionBuilder["User Id"];
			string password = _connectionBuilder["Password"];

			// When either value is empty, null is returned and the caller leaves the list empty.
			if (provider.Length == 0 || dataSource.Length == 0)
			{
				return null;
			}

			// For example, with provider P, data source S and SSPI, the result is "Provider=P;Data
			// Source=S;Integrated Security=SSPI;".
			string cs = sspi ? string.Format(CnnStringIntegratedSecurity, provider, dataSource) : string.Format(CnnStringUserIDPassword, provider, dataSource, user, password);

			OleDbConnection? result = null;
			try
			{
				// The constructor throws on a malformed string. That exception is caught, and null
				// is returned.
				result = new OleDbConnection(cs);
			}
			catch (Exception) { }

			return result;
		}
	}
}
