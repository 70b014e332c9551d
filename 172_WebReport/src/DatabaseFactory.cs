/*
 * Maps a provider invariant name to an ADO.NET DbProviderFactory by searching the table of
 * registered providers, and lists the registered names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.Common;

namespace WebReport
{
    /// <summary>
    /// 通过ProviderName  取得数据的Provider工厂
    /// </summary>
    public static class DatabaseFactory
    {
        public static DbProviderFactory Get(string invariantName)
        {
            if (!string.IsNullOrEmpty(invariantName))
            {
                DataTable table = GetAvailableDB();
                // Only an exact InvariantName match yields a row. No match returns null, and so
                // does a null or empty name.
                var rows = table.Select(string.Format("InvariantName = '{0}'", invariantName));
                if (rows.Count() == 0)
                {
                    return null;
                }
                return DbProviderFactories.GetFactory(rows[0]);
            }
            return null;
        }

        public static DataTable GetAvailableDB()
        {
            DataTable table = DbProviderFactories.GetFactoryClasses();
            return table;
        }

        public static List<String> GetAvailableDBProvider()
        {
            List<String> ret = new List<string>();
            DataTable    table = DbProviderFactories.GetFactoryClasses();
            foreach (DataRow r in table.Rows)
            {
                string pn = r["InvariantName"].ToString();
                // Names containing System.Data.SqlServerCe are left out of the list.
                if(!pn.Contains("System.Data.SqlServerCe"))
                    ret.Add(pn);
            }
            return ret;
        }
    }
}
