using Valtatia.BusinessCentral.Api;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// Represents a product record in the SMS_Product table.
    /// </summary>
    public partial class DbSmsProduct : INotifyPropertyChanged
    {
        #region Methods

        #region Collections

        /// <summary>
        /// Loads all SmsProduct records asynchronously and returns a dictionary
        /// with <see cref="ProductPLUCode"/> as the key and <see cref="DbSmsProduct"/> as the value.
        /// Each record also has <see cref="DbPcsProduct"/> loaded from the database
        /// by calling <see cref="DbPcsProduct.LoadByIDAsync(string, SqlConnection, SqlTransaction?)"/>.
        /// </summary>
        /// <param name="connection">An open <see cref="SqlConnection"/> used to load the SmsProduct records.</param>
        /// <param name="pcsConnection">An open <see cref="SqlConnection"/> used to load the <see cref="DbPcsProduct"/> records.</param>
        /// <param name="transaction">The active <see cref="SqlTransaction"/>.</param>
        /// <returns>A dictionary of <see cref="DbSmsProduct"/> with <see cref="ProductPLUCode"/> as key.</returns>
        public static async Task<Dictionary<string, DbSmsProduct>> LoadAllWithPcsProductAsync( SqlConnection connection, SqlConnection pcsConnection, SqlTransaction? transaction )
        {
            // Reads every product through LoadAllAsync on the first connection; the PCS product
            // for each record is then read one at a time through the second connection.
            var List = await LoadAllAsync( connection, transaction );

            foreach ( var item in List )
            {
                // One awaited query runs per product, in sequence, so the time grows with the
                // number of products. The PLU code is the ID passed to the PCS lookup.
                item.PcsProduct = await DbPcsProduct.LoadByIDAsync( item.ProductPLUCode, pcsConnection, null );
            }

            // ToDictionary throws ArgumentException when two records share a PLU code, and
            // ArgumentNullException when a code is null, so the PLU codes must be unique and
            // non-null.
            return List.ToDictionary( x => x.ProductPLUCode );
        }

        /// <summary>
        /// Executes the command and returns the first column of the first row.
        /// </summary>
        /// <returns>The scalar value returned by the command.</returns>
        public async static Task<object> LoadScalarFromCommandAsync( SqlCommand command )
        {
            // ExecuteScalarAsync returns null when there are no rows and DBNull.Value when the
            // first column is NULL, so callers must handle both.
            return await command.ExecuteScalarAsync();
        }

        /// <summary>
        /// Loads the first row returned by the command.
        /// </summary>
        /// <returns>The loaded <see cref="DbSmsProduct"/>, or null if no row was returned.</returns>
        public async static Task<DbSmsProduct?> LoadFromCommandOneAsync( SqlCommand command )
        {
            DbSmsProduct? item = null;
            // Disposing the reader closes it before the method returns, so the command's
            // connection is free for the next query.
            using ( var reader = await command.ExecuteReaderAsync() )
            {
                // Only the first row is read. Any further rows are ignored, and when there are no
                // rows the method returns null.
                if ( await reader.ReadAsync() )
                {
                    item = new DbSmsProduct( reader );
                }
            }
            return item;
        }

        /// <summary>
        /// Loads all rows returned by the command.
        /// </summary>
        /// <returns>A list of <see cref="DbSmsProduct"/>.</returns>
        public async static Task<List<DbSmsProduct>> LoadFromCommandListAsync( SqlCommand command )
        {
            var list = new List<DbSmsProduct>();
            using ( var reader = await command.ExecuteReaderAsync() )
            {
                while ( await reader.ReadAsync() )
                {
                    list.Add( new DbSmsProduct( reader ) );
                }
            }
            return list;
        }

        /// <summary>
        /// Loads all SmsProduct records that are not marked as inactive.
        /// </summary>
        /// <param name="connection">A connection to use.</param>
        /// <param name="transaction">The active <see cref="SqlTransaction"/>.</param>
        /// <returns>A list of the active <see cref="DbSmsProduct"/> records.</returns>
        public static async Task<List<DbSmsProduct>> LoadNotInactiveAsync( SqlConnection? connection, SqlTransaction? transaction )
        {
            // Only the filter is given. The two nulls and the connection and transaction are
            // passed through to CreateSelect unchanged.
            using ( SqlCommand cmd = CreateSelect( [ "ProductInactive = 0" ], null, null, connection, transaction ) )
            {
                return await LoadFromCommandListAsync( cmd );
            }
        }

        /// <summary>
        /// Creates the temporary #Source table holding product IDs.
        /// </summary>
        /// <param name="connection">An open connection to use.</param>
        /// <param name="transaction">The active transaction.</param>
        public static async Task CreateSourceTableAsync( SqlConnection connection, SqlTransaction transaction )
        {
            // A single-# table lives only for the session that created it, so later commands that
            // use #Source must run on this same connection.
            string createTempTable = "CREATE TABLE [#Source] ([ProductID] INT)";

            using SqlCommand createCommand = new SqlCommand( createTempTable, connection, transaction );
            createCommand.CommandTimeout = SQLTIMEOUT;
            await createCommand.ExecuteNonQueryAsync();
        }

        /// <summary>
        /// Drops the temporary #Source table.
        /// </summary>
        /// <param name="connection">An open connection to use.</param>
        /// <param name="transaction">The active transaction.</param>
        public static async Task DropSourceTableAsync( SqlConnection connection, SqlTransaction transaction )
        {
            // DROP TABLE fails if #Source does not exist, so this must run only after
            // CreateSourceTableAsync has succeeded on the same connection.
            string dropTempTable = "DROP TABLE [#Source]";

            using SqlCommand dropCommand = new SqlCommand( dropTempTable, connection, transaction );
            dropCommand.CommandTimeout = SQLTIMEOUT;
            await dropCommand.ExecuteNonQueryAsync();
        }

        /// <summary>
        /// Loads all SmsProduct records asynchronously and returns a dictionary
        /// with the trimmed, lower-case <see cref="ProductPLUCode"/> as the key and <see cref="DbSmsProduct"/> as the value.
        /// </summary>
        /// <param name="connection">An open <see cref="SqlConnection"/> to use.</param>
        /// <param name="transaction">The active <see cref="SqlTransaction"/>.</param>
        /// <returns>A dictionary of <see cref="DbSmsProduct"/> with the trimmed, lower-case <see cref="ProductPLUCode"/> as key.</returns>
        public static async Task<Dictionary<string, DbSmsProduct>> LoadAllAsDictionaryAsync( SqlConnection connection, SqlTransaction? transaction )
        {
            var List = await LoadAllAsync( connection, transaction );
            // The key is trimmed and lower-cased, so codes such as " AB1" and "ab1" map to the
            // same key and throw on the duplicate. Callers must normalise their lookup key the
            // same way. ToLower uses the current culture, so the keys can differ between machines
            // with different culture settings.
            return List.ToDictionary( x => x.ProductPLUCode.Trim().ToLower() );
        }

        #endregion

        #endregion
    }

}
