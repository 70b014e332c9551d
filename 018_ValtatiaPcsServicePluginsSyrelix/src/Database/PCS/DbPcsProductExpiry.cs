using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS
{
    /// <summary>
    /// A PCS [ProductExpiry] row: a product's best-before offset per fresh flag and package.
    /// </summary>
    public class DbPcsProductExpiry : SqlTableRecord
    {
        public string fldProductCode { get; set; }
        public bool fldProductFresh { get; set; }
        public string fldPackageCode { get; set; }
        public int fldProductBestBeforeOffset { get; set; }

        protected override string TableName => "ProductExpiry";
        protected override string[] KeyColumns => new[] { "fldProductCode", "fldProductFresh", "fldPackageCode" };

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("fldProductCode", fldProductCode), ("fldProductFresh", fldProductFresh), ("fldPackageCode", fldPackageCode), ("fldProductBestBeforeOffset", fldProductBestBeforeOffset)
        };

        public static Task<List<DbPcsProductExpiry>> LoadAllAsync(SqlConnection conn, SqlTransaction trans = null) =>
            LoadAsync("SELECT [fldProductCode], [fldProductFresh], [fldPackageCode], [fldProductBestBeforeOffset] FROM [ProductExpiry]", r => new DbPcsProductExpiry
            {
                fldProductCode = Get<string>(r, "fldProductCode"),
                fldProductFresh = Get<bool>(r, "fldProductFresh"),
                fldPackageCode = Get<string>(r, "fldPackageCode"),
                fldProductBestBeforeOffset = Get<int>(r, "fldProductBestBeforeOffset")
            }, conn, trans);

        public static Task SaveAsync(List<DbPcsProductExpiry> records, SqlConnection conn, SqlTransaction trans) => SaveAsync<DbPcsProductExpiry>(records, conn, trans);
    }
}
