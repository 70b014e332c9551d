/*
 * Serves the report viewer by turning the query string into an inline script that sets client-side
 * globals. On every load Page_Load checks login and the license read limit. On the first load
 * only, it sorts the query keys into a report file name, two display flags and a list of free
 * parameters. The report name is kept only when IsInsideFolder places it under ~/Reports/ and the
 * file exists. The script is written into the js literal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace WebReport
{
    public partial class ReportView : System.Web.UI.Page
    {

        /// <summary>
        /// 报表参数
        /// </summary>
        class ReportParam
        {
            // 参数名
            public string name = "";
            // 参数值
            public string value = "";
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            // Login is enforced only when the Login setting is true; Response.Redirect ends the
            // response here.
            if ((Session["user"] == null) && WebReport.Properties.Settings.Default.Login)
            {
                Response.Redirect("login.html");
            }

            // The count covers loads by all users. Without a valid license, the eleventh and every
            // later load go to Status.aspx.
            Global.ReadCount++;
            if (!Global.licenseKey.ReportKey && Global.ReadCount > 10)
            {
                Response.Redirect("Status.aspx");
            }
            
            
            bool renderMode = false;
            bool hideToolbar = false;
            string reportname = "";
            string root = Server.MapPath("~/Reports/");

            if (!IsPostBack)
            {

                List<ReportParam> rp = new List<ReportParam>();

                foreach (string key in Request.QueryString.Keys)
                {
                    // A query part without a name gives a null key, which is skipped.
                    if (!string.IsNullOrEmpty(key))
                    {
                        if (key.Equals("Report", StringComparison.OrdinalIgnoreCase))
                        {
                            reportname = Request.QueryString[key];
                            string report = Path.Combine(root, reportname);
                            // Clearing the name later suppresses both the report and param
                            // assignments.
                            if (!IsInsideFolder(root, report) || !File.Exists(report))
                            {
                                reportname = "";
                            }
                        }

                        else if (key.Equals("hideToolbar", StringComparison.OrdinalIgnoreCase))
                        {
                            // Only the presence of the key matters; its value is ignored.
                            hideToolbar = true;
                        }

                        else if (key.Equals("renderMode", StringComparison.OrdinalIgnoreCase))
                        {
                            renderMode = true;
                        }

                        else
                        {
                            ReportParam par = new ReportParam();
                            par.name = key;
                            par.value = Request.QueryString[key];
                            rp.Add(par);
                        }
                    }
                }

                StringBuilder str = new StringBuilder();
                str.AppendLine("<script>");
                if (hideToolbar)
                {
                    str.AppendLine("hideToolbar=true;");
                }
                if (renderMode)
                {
                    str.AppendLine("renderMode='Galley';");
                }

                if(Session["mobile"]!=null)
                {
                    bool ismob = (bool)Session["mobile"];
                    if (ismob)
                    {
                        str.Append("isMobile=true;\n");
                    }
                }
 
                if (reportname != "")
                {
                    string rpjson = JsonConvert.SerializeObject(rp, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
                    str.AppendLine("report='" + HttpUtility.JavaScriptStringEncode(reportname) + "';");
                    str.AppendLine("param="+rpjson+";");
                }

                str.AppendLine("</script>");                
                
                js.Text = str.ToString();
            }
         }

        /// <summary>
        /// Resolves both paths to absolute form and compares their prefixes case-insensitively. The
        /// added separator stops a sibling folder such as Reports2 from passing. A name like
        /// ../x.json resolves outside root and fails. Paths that throw return false.
        /// </summary>
        private static bool IsInsideFolder(string root, string path)
        {
            try
            {
                string fullRoot = Path.GetFullPath(root);
                if (!fullRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    fullRoot += Path.DirectorySeparatorChar;
                }
                return Path.GetFullPath(path).StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
    }
}
