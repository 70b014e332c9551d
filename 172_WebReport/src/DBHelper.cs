/*
 * Provides the data access used by the pages. It resolves a provider factory from the
 * "DataConnectionString" configuration entry and builds connections from it. GetDBConnection
 * caches the factory and the connection string in static fields, so later calls reuse them.
 * AddCommand and GetUnitList each open, use and dispose their own connection, and they turn any
 * failure into a zero count or a partial list instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.Common;
using System.Data.Sql;
using System.Configuration;
using System.Web.UI.WebControls;

namespace WebReport
{
    /// <summary>
    /// 数据库的一些操作类
    /// </summary>
    public class DBHelper
    {
        /// <summary>
        /// An empty string means the value is not loaded yet; the getter fills it once from
        /// configuration.
        /// </summary>
        private static string m_connectionString = "";

        /// <summary>
        /// Stays null until a provider lookup succeeds, so a failed lookup is tried again on the
        /// next GetDBConnection call.
        /// </summary>
        private static DbProviderFactory m_dbfac = null;

        /// <summary>
        /// 数据库连接
        /// </summary>
        public static string SqlConnectionString
        {
            get
            {
                if (m_connectionString == "")
                {
                    m_connectionString = ConfigurationManager.ConnectionStrings["DataConnectionString"].ConnectionString;                
                }
                return m_connectionString;
            }
        }

        /// <summary>
        /// 增加一个命令，
        /// </summary>
        public static int AddCommand(string CN,string MN,DateTime time)
        {
            int r = 0;
            using (DbConnection conn = GetDBConnection())
            {
                try
                {
                    conn.Open();
                    // Month and day have no leading zeros and hours use the 24-hour clock. The
                    // same text is used for both the lookup and the insert.
                    string ts = time.ToString("yyyy-M-d HH:mm:ss");
                    DbCommand cmd = conn.CreateCommand();
                    DbParameter pMN = cmd.CreateParameter();
                    pMN.ParameterName = "@MN";
                    pMN.Value = MN ?? "";
                    cmd.Parameters.Add(pMN);
                    DbParameter pCN = cmd.CreateParameter();
                    pCN.ParameterName = "@CN";
                    pCN.Value = CN ?? "";
                    cmd.Parameters.Add(pCN);
                    // Only a matching command that is still pending (Execed=0) blocks the insert;
                    // one that has already run does not.
                    cmd.CommandText = "Select [id] from [Command] where ([time]='"+ ts + "' AND [MN]=@MN AND [CN]=@CN AND [Execed]=0)";
                    object v = cmd.ExecuteScalar();
                    // r becomes 1 for a new row. It stays 0 when a pending duplicate exists or
                    // when anything throws, including a null connection whose Open call fails
                    // inside the try.
                    if (v == null)
                    {                   
                        cmd.CommandText = "Insert into [Command]([time],[MN],[CN]) VALUES('" + ts + "',@MN,@CN)";
                        r = cmd.ExecuteNonQuery();
                    }
                    cmd.Dispose();
                }
                catch { }
            }
            return r;
        }

        public static string ProviderName
        {
            get
            {
                return ConfigurationManager.ConnectionStrings["DataConnectionString"].ProviderName;
            }
        }

        /// <summary>
        /// 得到单位的列表
        /// </summary>
        public static ListItem[] GetUnitList()
        {
            List<ListItem> li = new List<ListItem>();

            using (DbConnection conn = GetDBConnection())
            {
                try
                {
                    conn.Open();
                    DbCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "Select [MN],[UnitName] from [UnitNames]";
                    DbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        ListItem item = new ListItem();
                        // Shows UnitName and keeps MN as the value that SendCommand later passes
                        // to AddCommand.
                        item.Text = reader["UnitName"].ToString();
                        item.Value = reader["MN"].ToString();
                        li.Add(item);
                    }
                    cmd.Dispose();
                }
                catch { }
            }
            // After an error, the items read before the failure are still returned.
            return li.ToArray();
        }

        /// <summary>
        /// 获取数据库链接.
        /// </summary>
        /// <returns>返回数据库连接</returns>
        public static DbConnection GetDBConnection()
        {
            try
            {
                
                if (m_dbfac == null)
                {
                    m_dbfac = DatabaseFactory.Get(ProviderName);
                }

                if (null != m_dbfac)
                {
                    // Returns an unopened connection, which the caller must open and dispose. Null
                    // comes back when no provider matches the configured name or when creation
                    // throws.
                    DbConnection conn = m_dbfac.CreateConnection();
                    conn.ConnectionString = SqlConnectionString;
                    return conn;
                }
                else
                {
                    return null;
                }                            
            }
            catch
            {
                return null;
            }
        }
        

    }
}
