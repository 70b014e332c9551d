using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS
{
    /// <summary>
    /// Reading and saving PCS [Product] rows: the commands take the columns of EscapedSelectFields
    /// by position, as SetParamsInsert and SetParamsUpdate fill them.
    /// </summary>
    public partial class DbPcsProduct
    {
        public static async Task<List<DbPcsProduct>> LoadAllAsync(SqlConnection conn, SqlTransaction trans = null)
        {
            var products = new List<DbPcsProduct>();
            using var cmd = new SqlCommand($"SELECT {string.Join(", ", EscapedSelectFields)} FROM [Product]", conn, trans) { CommandTimeout = SQLTIMEOUT };
            using var reader = await cmd.ExecuteReaderAsync();
            var ords = new Ordinals(reader);
            while (await reader.ReadAsync())
                products.Add(new DbPcsProduct(reader, ords));
            return products;
        }

        public static async Task SaveAsync(List<DbPcsProduct> records, SqlConnection conn, SqlTransaction trans)
        {
            foreach (var record in records)
                await record.SaveAsync(conn, trans);
        }

        /// <summary>
        /// Inserts a new product, updates a changed one (by its product code) and leaves an unchanged
        /// one as it is.
        /// </summary>
        public async Task SaveAsync(SqlConnection conn, SqlTransaction trans = null)
        {
            if (!_isNew && !_isDirty)
                return;
            var parameters = Enumerable.Range(0, EscapedSelectFields.Length).Select(i => "@p" + i).ToList();
            string sql = _isNew
                ? $"INSERT INTO [Product] ({string.Join(", ", EscapedSelectFields)}) VALUES ({string.Join(", ", parameters)})"
                : $"UPDATE [Product] SET {string.Join(", ", EscapedSelectFields.Select((f, i) => f + " = " + parameters[i]))} WHERE [fldProductCode] = @p0";
            using var cmd = new SqlCommand(sql, conn, trans) { CommandTimeout = SQLTIMEOUT };
            foreach (var parameter in parameters)
                cmd.Parameters.Add(new SqlParameter(parameter, null));
            if (_isNew)
                SetParamsInsert(cmd);
            else
                SetParamsUpdate(cmd);
            await cmd.ExecuteNonQueryAsync();
            _isNew = false;
            _isDirty = false;
        }
    }
}
