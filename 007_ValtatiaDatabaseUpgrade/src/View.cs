/*
 * Describes a database view by its name and the SQL of its body. LoadAllForDatabase reads the dbo
 * schema views not shipped by the system from SQL Server's catalog, inside the caller's
 * transaction. It passes each definition through RemoveViewHeader so ViewSql keeps only the text
 * after the CREATE VIEW ... AS header, then groups the results by lowercased name. Save and Load
 * move a view to and from an XML "View" element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.DatabaseUpgrade
{
    public class View
    {
        public string ViewName;
        public string ViewSql;

        /// <summary>
        /// The match is lazy and Singleline, so it stops at the first whole word "AS" after CREATE
        /// VIEW, even on a later line. Letters inside a longer name do not end the header.
        /// </summary>
        static readonly Regex __headerRegex = new Regex(@"CREATE\s+VIEW\s+.+?\bAS\b", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// Characters stripped from both ends of the body, so a body ending in ";\r\n" is stored
        /// without them.
        /// </summary>
        static readonly char[] __viewTrimChars = { ' ', '\r', '\n', ';', '\t' };

        public View()
        {
        }

        internal XmlElement Save(XmlDocument xmlDocument)
        {
            var elemThis = xmlDocument.CreateElement("View");

            var attr = xmlDocument.CreateAttribute("name");
            attr.Value = this.ViewName;
            elemThis.Attributes.Append(attr);

            // With no SQL, no Sql element is written, and Load then leaves ViewSql null.
            if (ViewSql != null)
            {
                var elemSql = xmlDocument.CreateElement("Sql");
                elemSql.AppendChild(xmlDocument.CreateTextNode(ViewSql));
                elemThis.AppendChild(elemSql);
            }

            return elemThis;
        }

        internal static View Load(XmlElement xmlElement)
        {
            var view = new View();

            foreach (XmlAttribute attr in xmlElement.Attributes)
            {
                if (attr.Name.ToLower() == "name")
                {
                    view.ViewName = attr.Value;
                }
            }

            foreach (XmlNode node in xmlElement.ChildNodes)
            {
                if (node is XmlElement)
                {
                    // The name is matched without regard to case; if there are several Sql
                    // elements, the last one wins.
                    if (node.Name.ToLower() == "sql")
                    {
                        view.ViewSql = node.InnerText;
                    }
                }
            }

            return view;
        }

        public View Clone()
        {
            return new View()
            {
                ViewName = this.ViewName,
                ViewSql = this.ViewSql,
            };
        }

        public override string ToString()
        {
            return this.ViewName;
        }

        /// <summary>
        /// Names compare case-sensitively, but the SQL is compared only when both sides have it, so
        /// a view with null ViewSql equals any view of the same name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is View)) return false;

            var oView = (View)obj;

            if (!object.Equals(this.ViewName, oView.ViewName))
                return false;

            if (this.ViewSql != null && oView.ViewSql != null)
            {
                if (!object.Equals(this.ViewSql, oView.ViewSql))
                    return false;
            }

            return true;
        }

        internal static Lookup<String, View> LoadAllForDatabase(SqlConnection conn, SqlTransaction trans, int timeoutSecs)
        {
            var views = new List<View>();

            var sql = @"SELECT v.[name], m.[definition]
FROM [sys].[views] v
INNER JOIN [sys].[sql_modules] m ON m.[object_id] = v.[object_id]
INNER JOIN [sys].[schemas] s ON s.[schema_id] = v.[schema_id]
WHERE v.[type] = 'V'
AND v.[is_ms_shipped] = 0
AND s.[name] = 'dbo'";

            using (var cmd = new SqlCommand(sql, conn, trans))
            {
                cmd.CommandTimeout = timeoutSecs;

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // sys.sql_modules gives a NULL definition for encrypted modules; such
                        // views are left out rather than failing in GetString.
                        if (!reader.IsDBNull(1))
                            views.Add(BuildView(reader.GetString(0), reader.GetString(1)));
                    }
                }
            }

            // The key is lowercased so lookups ignore case; the cast holds because
            // Enumerable.ToLookup returns a Lookup instance.
            return (Lookup<String, View>)views.ToLookup(x => x.ViewName.ToLower());
        }

        static View BuildView(string viewName, string viewSql)
        {
            return new View()
            {
                ViewName = viewName,
                ViewSql = RemoveViewHeader(viewSql),
            };
        }

        static string RemoveViewHeader(string sql)
        {
            if (sql == null) return null;

            // remove the "CREATE VIEW blah AS" leading
            var m = __headerRegex.Match(sql);
            // The match is not anchored, so any text before CREATE VIEW, such as leading comments,
            // is dropped with the header: "CREATE VIEW dbo.V AS\r\nSELECT 1;" leaves "\r\nSELECT
            // 1;", which is trimmed to "SELECT 1".
            if (m.Success)
            {
                return sql.Substring(m.Index + m.Length).Trim(__viewTrimChars);
            }
            else
            {
                // Without a header the whole text is kept and only trimmed.
                return sql.Trim(__viewTrimChars);
            }
        }
    }
}
