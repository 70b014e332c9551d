/*
 * Holds application-wide state and classifies each new session by its browser. The static license
 * key is built once, when the class is first used. ReadCount is one counter shared by every
 * request. Session_Start stores the result of IsMoblie in Session["mobile"], which ReportView
 * reads.
 */
using System;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;

namespace WebReport
{
    public class Global : System.Web.HttpApplication
    {

        public static Softkey licenseKey = new Softkey();

        public static int ReadCount = 0;

        protected void Application_Start(object sender, EventArgs e)
        {

        }

        protected void Session_Start(object sender, EventArgs e)
        {
            // With no user agent the key is never set and stays null, which ReportView treats as
            // not mobile.
            if (!string.IsNullOrEmpty(Context.Request.UserAgent))
            {
                if (IsMoblie(Context.Request.UserAgent))
                {
                     Session["mobile"] = true;
                }
                else
                {
                    Session["mobile"] = false;
                } 
            }           
        }

        public static bool IsMoblie(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Matching is case-insensitive and by substring, so a token counts anywhere in the
                // string. For example, a user agent containing "Android" lowercases to include
                // "android" and returns true.
                string sub = str.ToLower().Trim();
                if (sub == "" ||
                    sub.IndexOf("mobile") != -1 ||
                    sub.IndexOf("mobi") != -1 ||
                    sub.IndexOf("samsung") != -1 ||
                    sub.IndexOf("sonyericsson") != -1 ||
                    sub.IndexOf("mot") != -1 ||
                    sub.IndexOf("blackberry") != -1 ||
                    sub.IndexOf("lg") != -1 ||
                    sub.IndexOf("htc") != -1 ||
                    sub.IndexOf("j2me") != -1 ||
                    sub.IndexOf("ucweb") != -1 ||
                    sub.IndexOf("opera mini") != -1 ||
                    sub.IndexOf("mobi") != -1 ||
                    sub.IndexOf("android") != -1 ||
                    sub.IndexOf("iphone") != -1)
                {
                    return true; 
                }
            }
            return false;
        }
 

    }
}
