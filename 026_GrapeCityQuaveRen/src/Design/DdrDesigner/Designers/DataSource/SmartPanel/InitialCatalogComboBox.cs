/*
 * Fills a combo box with the catalog names, or with schema names, of the OLE DB server that a
 * ConnectionBuilder describes. The constructor subscribes to the builder's two change events and
 * loads the list once. Each later change reruns InvalidateInitialCatalogList, which clears the
 * items, opens a connection that GetConnection assembles from the builder's Provider, Data Source
 * and credential values, and reads OLE DB schema tables. Any failure leaves the list empty or
 * partial and restores the cursor. Dispose removes both subscriptions.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    /// <summary>
    /// Represents a combo box that lists the initial catalogs available for the current data source connection.
    /// </summary>
    internal sealed class InitialCatalogComboBox : GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ComboBoxEx
    {
        /// <summary>
        /// Every change event it raises rebuilds the item list.
        /// </summary>
        private ConnectionBuilder _connectionBuilder;

        // Name of catalog column
        private const string CatalogName = "CATALOG_NAME";
        /// <summary>
        /// Column read from Schemata rows when the list falls back to schema names.
        /// </summary>
        private const string SchemaName = "SCHEMA_NAME";
       
        // Integrated security template
        private const string CnnStringIntegratedSecurity =
            "Provider={0};" +
            "Data Source={1};" +
            "Integrated Security=SSPI;";

        // UserID password template
        private const string CnnStringUserIDPassword =
            "Provider={0};" +
            "Data Source={1};" +
            "User Id={2};" +
            "Password={3};";

        /// <summary>
        /// Initializes a new instance of the InitialCatalogComboBox class with the specified provider and connection builder.
        /// </summary>
        /// <param name="serviceProvider">The service provider for this combo box.</param>
        /// <param name="connectionBuilder">The connection builder to use for connection string information.</param>
        public InitialCatalogComboBox(IServiceProvider serviceProvider, ConnectionBuilder connectionBuilder)
            : base(serviceProvider, null)
        {
            if (connectionBuilder == null)
                throw new ArgumentNullException("connectionBuilder");

            _connectionBuilder = connectionBuilder;

            _connectionBuilder.ConnectionStringChanged +=
                new EventHandler(ConnectionStringChangedHandler);

            _connectionBuilder.ConnectionPropertyChanged +=
                new EventHandler(ConnectionPropertyChangedHandler);

            // Loads the list for the connection state at construction time.
            InvalidateInitialCatalogList();
        }

        /// <summary>
        /// Disposes of the resources (other than memory) used by the InitialCatalogComboBox.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (_connectionBuilder != null)
            {
                // Removing a fresh delegate works because delegate equality compares the target
                // and the method.
                _connectionBuilder.ConnectionStringChanged -=
                    new EventHandler(ConnectionStringChangedHandler);

                _connectionBuilder.ConnectionPropertyChanged -=
                    new EventHandler(ConnectionPropertyChangedHandler);
            }

            base.Dispose(disposing);
        }

        private void ConnectionStringChangedHandler(object sender, System.EventArgs e)
        {
            // A connection string or property change both trigger a full reload.
            InvalidateInitialCatalogList();
        }

        private void ConnectionPropertyChangedHandler(object sender, System.EventArgs e)
        {
            InvalidateInitialCatalogList();
        }

        // Refresh the initial catalog list
        private void InvalidateInitialCatalogList()
        {
            // Only tested for emptiness; the actual connection is built from individual builder
            // properties in GetConnection.
            string fullString = (string)_connectionBuilder.BuildConnectionString();
            OleDbConnection con = null;
            DataTable dbTable = null;
            Cursor previousCursor = this.Cursor;

            try
            {
                this.Cursor = Cursors.AppStarting;

                // Items are cleared first, so every early return below leaves the box empty.
                Items.Clear();

                if (fullString == null || fullString.Length == 0)
                {
                    return;
                }

                con = GetConnection();

                if (con == null)
                {
                    return;
                }

                try
                {
                    // Get Initial Catalog names from the database
                    con.Open();
                    if (con.State == ConnectionState.Open)
                    {
                        // A restriction array holding a single null means no catalog filter.
                        dbTable = con.GetOleDbSchemaTable(OleDbSchemaGuid.Schemata, new object[] { null });
                        // Catalogs are listed when Schemata returns no rows or the first row has a
                        // non-empty catalog name; otherwise the list falls back to schema names.
                        if (dbTable.Rows.Count == 0 || dbTable.Rows[0][CatalogName].ToString() != "")
                        {//SQLOLEDB return for Schema.Rows[0]["CATALOG_NAME"] = ""
                            using (DataTable tbl = con.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, new object[] { null }))
                            {
                                foreach (DataRow row in tbl.Rows)
                                {
                                    Items.Add(row[CatalogName].ToString());
                                }
                            }
                        }
                        else
                        {
                            // The schema fallback needs a user id; without one the list stays
                            // empty.
                            string user = this._connectionBuilder["User Id"];
                            if (user == null || user.Length == 0)
                                return;
                            // The second restriction value is set to the user id, limiting which
                            // Schemata rows come back.
                            dbTable = con.GetOleDbSchemaTable(OleDbSchemaGuid.Schemata, new object[] { null, user });
                            foreach (DataRow row in dbTable.Rows)
                            {
                                Items.Add(row[SchemaName].ToString());
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Open or query failures are swallowed; items added before the failure stay in
                    // the list.
                    return;
                }
            }
            finally
            {
                // Runs on every path, including early returns: disposes the last schema table,
                // closes an open connection and restores the cursor.
                if (dbTable != null)
                {
                    dbTable.Dispose();
                }

                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }
                }

                this.Cursor = previousCursor;
            }
        }

        // Return a specialty connection
        private OleDbConnection GetConnection()
        {
            // Get the data from the ConnectionBuilder
            string integratedSecurity = this._connectionBuilder["Integrated Security"];
            // Any non-empty Integrated Security value selects the SSPI template, and then User Id
            // and Password are ignored.
            bool isIntegrated = false;
            if (integratedSecurity != null && integratedSecurity.Length > 0)
            {
                isIntegrated = true;
            }
            string provider = this._connectionBuilder["Provider"];
            string srcName = this._connectionBuilder["Data Source"];
            string userid = this._connectionBuilder["User Id"];
            string password = this._connectionBuilder["Password"];

            // Without a provider or a data source no connection is made and the caller leaves the
            // list empty.
            if (provider.Length == 0 ||
                srcName.Length == 0)
            {
                return null;
            }

            string cnnString = isIntegrated ?
                string.Format(CnnStringIntegratedSecurity, provider, srcName) :
                string.Format(CnnStringUserIDPassword, provider, srcName, userid, password);

            OleDbConnection conn = null;
            try
            {
                // If the constructor throws, null is returned, which InvalidateInitialCatalogList
                // treats as no list.
                conn = new OleDbConnection(cnnString);
            }
            catch (System.Exception)
            {
            }
            return conn;
        }
    }
}
