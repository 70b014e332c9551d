/*
 * Answers a login form post with JSON and records the user in the session. Only POST form fields
 * are read, so other methods always fail. The name admin or user with its configured password
 * stores the name in Session["user"], which the report and command pages check, and writes
 * {"login":1}. Anything else writes {"login":0}.
 */
using System.Web;
using System.Web.SessionState;
using System.Data.Common;

namespace WebReport
{
    /// <summary>
    /// login 的摘要说明
    /// </summary>
    public class login : IHttpHandler, IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "application/json";      
            string name = "";
            string pwd = "";
            if (context.Request.HttpMethod == "POST")
            {
                name = context.Request.Form["form-username"];
                pwd = context.Request.Form["form-password"];
            }
            if(name=="admin" && pwd == Properties.Settings.Default.admin)
            {
                context.Session["user"] = name;
                context.Response.Write("{\"login\":1}");
            }
            else if (name == "user" && pwd == Properties.Settings.Default.user)
            {
                context.Session["user"] = name;
                context.Response.Write("{\"login\":1}");
            }
            else
            {
                context.Response.Write("{\"login\":0}");
            }

        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
